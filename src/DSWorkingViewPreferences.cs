using System;
using System.ComponentModel;
using System.Xml;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Encapsulates the usage of preferences in the scalar signal path, base class for user and workspace preferences
    /// </summary>
    public class DSWorkingViewPreferencesBase : ISerialize, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// String representing the highlight mode
        /// </summary>
        protected string       m_strHighlight;
        /// <summary>
        /// String representing the port filter mode
        /// </summary>
        protected string       m_strPortFilter;
        /// <summary>
        /// String representing the layout mode
        /// </summary>
        protected string       m_strLayout;
        /// <summary>
        /// Name of the preferences set
        /// </summary>
        protected string       m_propName;
        /// <summary>
        /// Zoom factor
        /// </summary>
        protected float           m_zoomFactor;
        /// <summary>
        /// Autofit to width
        /// </summary>
        protected bool            m_autofitToWidth;
        /// <summary>
        /// Default preferences
        /// </summary>
        protected bool         m_isDefault;
        /// <summary>
        /// Constructor of DSWorkingViewPreferences
        /// </summary>
        public DSWorkingViewPreferencesBase()
        {
            // These defaults stay in effect on a base instance, because only IsDefaultSet has a
            // working setter here.
            m_strHighlight = "Warnings";
            m_strPortFilter = "Default";
            m_strLayout = "AlignBlocksMode";
            m_propName = Properties.Resources.NameForDefaultPreferences;
            m_zoomFactor = 1.0f;
            m_autofitToWidth = true;
            m_isDefault = true;
        }
        /// <summary>
        /// Internal used method for cloning of preferences given by reference
        /// </summary>
        /// <param name="source">Original preferenes</param>
        internal void CloneFrom(DSWorkingViewPreferencesBase source)
        {
            // Copies through the virtual setters, so the target's type decides what sticks. On a
            // base instance only IsDefaultSet changes. A null source throws
            // NullReferenceException.
            PreferencesSetName = source.PreferencesSetName;
            CurrentLayout = source.CurrentLayout;
            CurrentHighlight = source.CurrentHighlight;
            CurrentPortFilter = source.CurrentPortFilter;
            AutofitToWidth = source.AutofitToWidth;
            ZoomFactor = source.ZoomFactor;
            IsDefaultSet = source.IsDefaultSet;
        }
        /// <summary>
        /// Name of the preferences set to be displayed in the file property box in the scalar signal path
        /// </summary>
        [DisplayName("Preferences name"), Description("PreferencesNameDescription"), Category("Preferences"), ReadOnly(true)]
        public virtual string PreferencesSetName
        {
            get
            {
                return m_propName;
            }
            // The value is discarded. The property is ReadOnly in the property grid, and
            // DSWorkingViewPreferences overrides it with a storing setter.
            set
            {
            }
        } 
        /// <summary>
        /// Current layout mode to be displayed in the preferences box in the scalar signal path
        /// </summary>
        [DisplayName("Current layout mode"), Description("LayoutModeDescription"), Category("Layout"), TypeConverter(typeof(WVPropertiesConverterLayout)), ReadOnly(true)]
        public virtual string CurrentLayout
        {
            get
            {
                return m_strLayout;
            }
            set
            {
            }
        }

        /// <summary>
        /// Current highlight mode to be displayed in the preferences box in the scalar signal path
        /// </summary>
        [DisplayName("Current highlight mode"), Description("HighlightModeDescription"), Category("Highlight"), TypeConverter(typeof(WVPropertiesConverterHighlight)), ReadOnly(true)]
        public virtual string CurrentHighlight
        {
            get
            {
                return m_strHighlight;
            }
            set
            {
            }
        }
        /// <summary>
        /// Current port filter mode to be displayed in the preferences box in the scalar signal path
        /// </summary>
        [DisplayName("Current port filter mode"), Description("PortFilterModeDescription"), Category("Port filter"), TypeConverter(typeof(WVPropertiesConverterPortFilter)), ReadOnly(true)]
        public virtual string CurrentPortFilter
        {
            get
            {
                return m_strPortFilter;
            }
            set
            {
            }
        }
         /// <summary>
        /// Current autofit to width mode to be displayed in the preferences box in the scalar signal path
        /// </summary>
        [DisplayName("Autofit to Width"), Description("AutofitToWidthDescription"), Category("Size"), ReadOnly(true)]
        public virtual bool AutofitToWidth
        {
            get
            {
                return m_autofitToWidth;
            }
            set
            {
            }
        }
        /// <summary>
        /// Current zoom factor to be displayed in the preferences box in the scalar signal path
        /// </summary>
        [DisplayName("Zoom factor"), Description("ZoomFactorDescription"), Category("Zoom"), TypeConverter(typeof(WVPropertiesConverterZoomFactor)), ReadOnly(true)]
        public virtual float ZoomFactor
        {
            get
            {
                return m_zoomFactor;
            }
            set
            {
            }
        }
        /// <summary>
        /// Whether this is the default preferences set
        /// </summary>
        [DisplayName("Is default set"), Description("IsDefaultSetDescription"), Category("Global"), ReadOnly(true)]
        public virtual bool IsDefaultSet
        {
            get
            {
                return m_isDefault;
            }
            set
            {
                // This is the only base property that can be changed after construction. It
                // notifies so a bound property grid refreshes.
                m_isDefault = value;
                OnPropertyChanged("IsDefaultSet");
            }
        }
        /// <summary>
        /// implementation of INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// implementation of INotifyPropertyChanged
        /// </summary>
        /// <param name="prop"></param>
        protected virtual void OnPropertyChanged(string prop)
        {
            // support data binding with the property grid
            if (PropertyChanged != null)
            {
                // support data binding with the property grid
                PropertyChangedEventHandler handler = PropertyChanged;
                // Calls through a local copy, so an unsubscribe after the null check cannot leave
                // a null delegate to invoke.
                if (handler != null) handler(this, new PropertyChangedEventArgs(prop));
            }
        }
        /// <summary>
        /// Method for serialization of preferences
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(XmlWriter writer)
        {
            // A null writer writes nothing.
            if (writer == null) return;   
            // The attribute names written here must match the ones DeSerialize looks for. Renaming
            // one makes stored files lose that value on load.
            writer.WriteStartElement("Prs");  // 'Prs' for 'Preferences'
            
            writer.WriteStartAttribute("Psn");  // 'Psn' for 'Preferences set name'
            writer.WriteValue(PreferencesSetName);
            writer.WriteEndAttribute();
            
            writer.WriteStartAttribute("Plm");  // 'Plm' for 'Preferences layout mode'
            writer.WriteValue(CurrentLayout);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Phm");  // 'Phm' for 'Preferences highlight mode'
            writer.WriteValue(CurrentHighlight);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Ppm");  // 'Ppm' for 'Preferences port filter mode'
            writer.WriteValue(CurrentPortFilter);
            writer.WriteEndAttribute();
            
            writer.WriteStartAttribute("Pafw");  // 'Pafw' for 'Preferences autofit to width'
            // WriteValue uses XML Schema formatting, so booleans are written as true/false and the
            // float is culture-independent. This matches the ReadContentAs calls in DeSerialize.
            writer.WriteValue(AutofitToWidth);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Pzf");  // 'Pzf' for 'Preferences zoom factor'
            writer.WriteValue(ZoomFactor);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Pdf");  // 'Pdf' for 'Preferences default'
            writer.WriteValue(IsDefaultSet);
            writer.WriteEndAttribute();

            writer.WriteEndElement();
        }
        /// <summary>
        /// Method for de-serialization of preferences
        /// </summary>
        /// <param name="reader"></param>
        public void DeSerialize(XmlReader reader)
        {
            // the reader sits on the 'Prs' tag
            if (reader == null) return;
            
            // A missing attribute leaves the current value untouched. After the last attribute is
            // found, the reader stays on that attribute rather than on the element.
            if (reader.MoveToAttribute("Psn"))  // 'Psn' for 'Preferences set name'
                PreferencesSetName = reader.ReadContentAsString();

            if (reader.MoveToAttribute("Plm"))  // 'Plm' for 'Preferences layout mode'
                CurrentLayout = reader.ReadContentAsString();
            
            if (reader.MoveToAttribute("Phm"))  // 'Phm' for 'Preferences highlight mode'
                CurrentHighlight = reader.ReadContentAsString();

            if (reader.MoveToAttribute("Ppm"))  // 'Ppm' for 'Preferences port filter mode'
                CurrentPortFilter = reader.ReadContentAsString();

            if (reader.MoveToAttribute("Pafw"))  // 'Pafw' for 'Preferences autofit to width'
                AutofitToWidth = reader.ReadContentAsBoolean();
            
            if (reader.MoveToAttribute("Pzf"))  // 'Pzf' for 'Preferences zoom factor'
                ZoomFactor = reader.ReadContentAsFloat();
            
            // On a base instance this is the only attribute that takes effect, because the other
            // setters are empty.
            if (reader.MoveToAttribute("Pdf"))  // 'Pdf' for 'Preferences default'
                IsDefaultSet = reader.ReadContentAsBoolean();
        }

        /// <summary>
        /// Method for cloning of preferences
        /// </summary>
        /// <returns>cloned preferences</returns>
        public virtual object Clone()
        {
            // On a base instance the initializer goes through empty setters. The copy therefore
            // keeps the constructor defaults, except for IsDefaultSet.
            return new DSWorkingViewPreferencesBase()
            {
                PreferencesSetName = PreferencesSetName,
                CurrentLayout = CurrentLayout,
                CurrentHighlight = CurrentHighlight,
                CurrentPortFilter = CurrentPortFilter,
                AutofitToWidth = AutofitToWidth,
                ZoomFactor = ZoomFactor,
                IsDefaultSet = IsDefaultSet
            };
        }
    }

#region Subclass "DSWorkingViewPreferences"
    /// <summary>
    /// Editable preferences set of the scalar signal path
    /// </summary>
    public class DSWorkingViewPreferences : DSWorkingViewPreferencesBase
    {
        /// <summary>
        /// The base constructor has already set the layout, highlight, port filter, zoom and
        /// autofit defaults. Only the name and the default flag differ.
        /// </summary>
        public DSWorkingViewPreferences()
        {
            m_propName = string.Empty;
            IsDefaultSet = false;
        }

        /// <summary>
        /// ReadOnly(false) makes these properties editable in the property grid. Each setter stores
        /// the value and raises PropertyChanged.
        /// </summary>
        [DisplayName("Preferences name"), Description("PreferencesNameDescription"), Category("Preferences"), ReadOnly(false)]
        public override string PreferencesSetName
        {
            get { return m_propName; }
            set
            {
                m_propName = value;
                OnPropertyChanged("PreferencesSetName");
            }
        }
        [DisplayName("Current layout mode"), Description("LayoutModeDescription"), Category("Layout"), TypeConverter(typeof(WVPropertiesConverterLayout)), ReadOnly(false)]
        public override string CurrentLayout
        {
            get
            {
                return m_strLayout;
            }
            set
            {
                m_strLayout = value;
                OnPropertyChanged("CurrentLayout");
            }
        }
        [DisplayName("Current highlight mode"), Description("HighlightModeDescription"), Category("Highlight"), TypeConverter(typeof(WVPropertiesConverterHighlight)), ReadOnly(false)]
        public override string CurrentHighlight
        {
            get
            {
                return m_strHighlight;
            }
            set
            {
                m_strHighlight = value;
                OnPropertyChanged("CurrentHighlight");
            }
        }
        [DisplayName("Current port filter mode"), Description("PortFilterModeDescription"), Category("Port filter"), TypeConverter(typeof(WVPropertiesConverterPortFilter)), ReadOnly(false)]
        public override string CurrentPortFilter
        {
            get
            {
                return m_strPortFilter;
            }
            set
            {
                m_strPortFilter = value;
                OnPropertyChanged("CurrentPortFilter");
            }
        }
        [DisplayName("Autofit to Width"), Description("AutofitToWidthDescription"), Category("Size"), ReadOnly(false)]
        public override bool AutofitToWidth
        {
            get
            {
                return m_autofitToWidth;
            }
            set
            {
                m_autofitToWidth = value;
                OnPropertyChanged("AutofitToWidth");
            }
        }
        [DisplayName("Zoom factor"), Description("ZoomFactorDescription"), Category("Zoom"), TypeConverter(typeof(WVPropertiesConverterZoomFactor)), ReadOnly(false)]
        public override float ZoomFactor
        {
            get
            {
                return m_zoomFactor;
            }
            set
            {
                m_zoomFactor = value;
                OnPropertyChanged("ZoomFactor");
            }
        }
        /// <summary>
        /// Settable from code but kept ReadOnly in the grid, so users cannot flag a set as default
        /// there.
        /// </summary>
        [DisplayName("Is default set"), Description("IsDefaultSetDescription"), Category("Global"), ReadOnly(true)]
        public override bool IsDefaultSet
        {
            get
            {
                return m_isDefault;
            }
            set
            {
                m_isDefault = value;
                OnPropertyChanged("IsDefaultSet");
            }
        }

        public override object Clone()
        {
            // The constructor first clears the name and the default flag, and the initializer then
            // overwrites all seven values. PropertyChanged subscribers are not carried over.
            return new DSWorkingViewPreferences()
            {
                PreferencesSetName = PreferencesSetName,
                CurrentLayout = CurrentLayout,
                CurrentHighlight = CurrentHighlight,
                CurrentPortFilter = CurrentPortFilter,
                AutofitToWidth = AutofitToWidth,
                ZoomFactor = ZoomFactor,
                IsDefaultSet = IsDefaultSet
            };
        }
    }
    #endregion
}
