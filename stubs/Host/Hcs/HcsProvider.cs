// Stand-in for torneTec.ConfigurationDesk.HcsProvider (the host's core component provider): serves the plug-in loader component.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using torneTec.HostCoreServer;

namespace torneTec.ConfigurationDesk.HcsProvider
{
    public class HCSProvider
    {
        private static readonly Dictionary<string, object> s_Components = new Dictionary<string, object>();

        public static object CoreComponent(string name)
        {
            lock (s_Components)
            {
                object component;
                if (!s_Components.TryGetValue(name, out component) && name == "PluginLoader")
                {
                    component = new PluginLoader();
                    s_Components[name] = component;
                }
                return component;
            }
        }

        private class PluginLoader : IPluginLoaderCoreComponent
        {
            public object ShowInstalledPlugins()
            {
                return new torneTec.ConfigurationDesk.HCSProvider.InstalledPlugins(AppDomain.CurrentDomain.GetAssemblies());
            }
        }
    }
}

namespace torneTec.ConfigurationDesk.HCSProvider
{
    /// <summary> The loaded assemblies as read-only properties (name = version) for a property grid. </summary>
    public class InstalledPlugins : CustomTypeDescriptor
    {
        private readonly PropertyDescriptorCollection m_Properties = new PropertyDescriptorCollection(null);

        public InstalledPlugins(IEnumerable<Assembly> assemblies)
        {
            List<AssemblyName> names = new List<AssemblyName>();
            foreach (Assembly assembly in assemblies)
            {
                if (!assembly.IsDynamic && !assembly.GlobalAssemblyCache && assembly != typeof(object).Assembly)
                {
                    names.Add(assembly.GetName());
                }
            }
            names.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            foreach (AssemblyName name in names)
            {
                m_Properties.Add(new VersionProperty(name.Name, name.Version.ToString()));
            }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return m_Properties;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return m_Properties;
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        private class VersionProperty : PropertyDescriptor
        {
            private readonly string m_Version;

            public VersionProperty(string name, string version) : base(name, new Attribute[] { new CategoryAttribute("Installed"), ReadOnlyAttribute.Yes })
            {
                m_Version = version;
            }

            public override Type ComponentType { get { return typeof(InstalledPlugins); } }
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType { get { return typeof(string); } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return m_Version; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
