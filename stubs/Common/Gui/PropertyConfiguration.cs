// Stand-in for torneTec.Common.PropertyConfiguration (the maker's property configurator): a modal form with a
// PropertyGrid on the object's browsable properties; edits go to the object and raise ConfigurationDirty. Help (button
// or F1) goes to the help provider.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.Common.PropertyConfiguration
{
    public enum ConfigureState
    {
        NotReadyForConfiguration,
        NoProperties,
        IncorrectProperties,
        ModalReadOnly,
        ModalEditable,
        Configured
    }

    public interface IHelpProvider
    {
        void DisplayHelp(int helpContextId, string helpFile, IntPtr parentWindow);
    }

    public class ConfigurationDirtyEventArgs : EventArgs
    {
        internal ConfigurationDirtyEventArgs(object dataSource)
        {
            DataSource = dataSource;
        }

        public object DataSource { get; }
    }

    public delegate void ConfigurationDirtyEventHandler(object sender, ConfigurationDirtyEventArgs e);

    public class PropertyConfiguratorModal : IDisposable
    {
        private readonly IHelpProvider m_helpProvider;
        private Form m_form;
        private PropertyGrid m_grid;
        private Label m_path;
        private object m_dataSource;

        public PropertyConfiguratorModal(IHelpProvider helpProvider)
        {
            m_helpProvider = helpProvider;
        }

        public event ConfigurationDirtyEventHandler ConfigurationDirty;

        /// <summary>Gives the parent of a data source; the dialog shows the chain of parents above the grid.</summary>
        public Converter<object, object> DataSourceIterator { get; set; }

        public bool ReadOnlyStatus { get; set; }

        public ConfigureState GetConfigureState(object obj)
        {
            if (obj == null)
            {
                return ConfigureState.NotReadyForConfiguration;
            }
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(obj, new Attribute[] { BrowsableAttribute.Yes });
            if (properties.Count == 0)
            {
                return ConfigureState.NoProperties;
            }
            bool editable = false;
            foreach (PropertyDescriptor property in properties)
            {
                try
                {
                    property.GetValue(obj);
                }
                catch (Exception)
                {
                    return ConfigureState.IncorrectProperties;
                }
                editable |= !property.IsReadOnly;
            }
            return editable ? ConfigureState.ModalEditable : ConfigureState.ModalReadOnly;
        }

        public void ShowDialog(object dataSource, object owner, string title)
        {
            if (m_form == null)
            {
                CreateForm();
            }
            m_dataSource = dataSource;
            m_form.Text = title;
            m_path.Text = PathOf(dataSource);
            m_grid.SelectedObject = ReadOnlyStatus && dataSource != null ? new ReadOnlyView(dataSource) : dataSource;
            try
            {
                m_form.ShowDialog(owner as IWin32Window);
            }
            finally
            {
                m_grid.SelectedObject = null;
                m_dataSource = null;
            }
        }

        public void Dispose()
        {
            if (m_form != null)
            {
                m_form.Dispose();
                m_form = null;
            }
        }

        private string PathOf(object dataSource)
        {
            List<string> names = new List<string>();
            object current = dataSource;
            while (current != null && names.Count < 32)
            {
                names.Insert(0, current.ToString());
                current = DataSourceIterator == null ? null : DataSourceIterator(current);
            }
            return string.Join(" / ", names);
        }

        private void CreateForm()
        {
            m_form = new Form();
            m_form.Name = "PropertyConfiguratorModal";
            m_form.Size = new Size(420, 480);
            m_form.StartPosition = FormStartPosition.CenterParent;
            m_form.ShowInTaskbar = false;
            m_form.MinimizeBox = false;

            m_path = new Label();
            m_path.Dock = DockStyle.Top;
            m_path.AutoEllipsis = true;

            m_grid = new PropertyGrid();
            m_grid.Name = "PropertyGrid";
            m_grid.Dock = DockStyle.Fill;
            m_grid.PropertyValueChanged += (s, e) =>
            {
                ConfigurationDirty?.Invoke(this, new ConfigurationDirtyEventArgs(m_dataSource));
            };

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button help = new Button();
            help.Text = "Help";
            help.Click += (s, e) =>
            {
                if (m_helpProvider != null)
                {
                    m_helpProvider.DisplayHelp(0, string.Empty, m_form.Handle);
                }
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = ok.Height + 8;
            buttons.Controls.Add(help);
            buttons.Controls.Add(ok);

            m_form.Controls.Add(m_grid);
            m_form.Controls.Add(m_path);
            m_form.Controls.Add(buttons);
            m_form.AcceptButton = ok;
            m_form.CancelButton = ok;
            m_form.KeyPreview = true;
            m_form.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F1)
                {
                    help.PerformClick();
                }
            };
        }

        /// <summary>Shows an object's properties as read-only.</summary>
        private sealed class ReadOnlyView : CustomTypeDescriptor
        {
            private readonly object m_target;

            public ReadOnlyView(object target) : base(TypeDescriptor.GetProvider(target).GetTypeDescriptor(target))
            {
                m_target = target;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                List<PropertyDescriptor> result = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(m_target, attributes))
                {
                    result.Add(new ReadOnlyProperty(property));
                }
                return new PropertyDescriptorCollection(result.ToArray(), true);
            }

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return m_target;
            }

            public override string ToString()
            {
                return m_target.ToString();
            }
        }

        private sealed class ReadOnlyProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor m_inner;

            public ReadOnlyProperty(PropertyDescriptor inner) : base(inner)
            {
                m_inner = inner;
            }

            public override Type ComponentType
            {
                get { return m_inner.ComponentType; }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return m_inner.PropertyType; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            /// <summary>A value shown with its own properties is shown read-only as well.</summary>
            public override object GetValue(object component)
            {
                object value = m_inner.GetValue(component);
                return value != null && Converter.GetPropertiesSupported() ? new ReadOnlyView(value) : value;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                throw new NotSupportedException("read-only");
            }

            public override bool ShouldSerializeValue(object component)
            {
                return m_inner.ShouldSerializeValue(component);
            }
        }
    }
}
