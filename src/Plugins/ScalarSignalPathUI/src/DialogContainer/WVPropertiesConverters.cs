using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Offers a fixed list of mode names as the standard values of a preferences property
    /// </summary>
    public abstract class WVPropertiesConverterModes : StringConverter
    {
        private readonly string[] m_modes;

        protected WVPropertiesConverterModes(string[] modes)
        {
            m_modes = modes;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(m_modes);
        }
    }

    /// <summary>
    /// Layout modes of the column schematic
    /// </summary>
    public class WVPropertiesConverterLayout : WVPropertiesConverterModes
    {
        public WVPropertiesConverterLayout()
            : base(Enum.GetNames(typeof(torneTec.Common.ColumnSchematic.LayoutMode)))
        {
        }
    }

    /// <summary>
    /// Highlight modes of the working areas
    /// </summary>
    public class WVPropertiesConverterHighlight : WVPropertiesConverterModes
    {
        public WVPropertiesConverterHighlight()
            : base(new string[] { "None", "Warnings", "Errors" })
        {
        }
    }

    /// <summary>
    /// Port filters of the working areas
    /// </summary>
    public class WVPropertiesConverterPortFilter : WVPropertiesConverterModes
    {
        public WVPropertiesConverterPortFilter()
            : base(new string[] { "Default", "Connected", "Unconnected" })
        {
        }
    }

    /// <summary>
    /// Zoom factor of the working areas, within the zoom range of the working areas (0.25 to 2.0)
    /// </summary>
    public class WVPropertiesConverterZoomFactor : SingleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            float zoom = (float)base.ConvertFrom(context, CultureInfo.InvariantCulture, value);
            if (zoom < 0.25f || zoom > 2.0f)
            {
                throw new ArgumentOutOfRangeException("value", zoom, "The zoom factor lies between 0.25 and 2.0.");
            }
            return zoom;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is float)
            {
                return ((float)value).ToString("0.##", CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
