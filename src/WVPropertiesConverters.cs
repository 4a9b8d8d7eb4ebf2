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
            // The array is stored by reference and handed to every StandardValuesCollection.
            m_modes = modes;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Exclusive values make the property grid offer a drop-down list only, with no free text.
        /// </summary>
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
        /// <summary>
        /// The standard values are the enum's member names, so renaming a LayoutMode member changes
        /// the accepted strings.
        /// </summary>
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
    /// Zoom factor of the working areas, written with a point as in the preferences file
    /// </summary>
    public class WVPropertiesConverterZoomFactor : SingleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The passed culture is ignored, so "1.5" parses as one and a half even under a
            // culture with a decimal comma.
            return base.ConvertFrom(context, CultureInfo.InvariantCulture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is float)
            {
                // The result has at most two decimals and no trailing zeros: 1.5 gives "1.5", 2
                // gives "2" and 1.256 gives "1.26".
                return ((float)value).ToString("0.##", CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
