// Stand-in for torneTec.Common.Configuration (the maker's settings library): integer settings kept in an XML file
// in the folder named by TORNETEC_SETTINGS_DIR, or else in torneTec under the user's application-data folder.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace torneTec.Common.Configuration
{
    [Guid("4e0d573f-0eb3-493d-8cd5-b22d003a4d2f")]
    public interface IReadSettings
    {
        int ReadInt32(string section, string name, int defaultValue);
    }

    [Guid("53ace002-1cd2-401b-8d87-2ded7c30174d")]
    public interface IWriteSettings
    {
        void WriteInt32(string section, string name, int value);
    }

    [Guid("10eac51c-4ce0-4387-934e-16a8cc4a4449")]
    public interface IEnvironmentAccessor
    {
        string ApplicationSettingsPath { get; }
    }

    internal sealed class SettingsStore : IReadSettings, IWriteSettings, IEnvironmentAccessor
    {
        private static readonly object s_lock = new object();

        public string ApplicationSettingsPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("TORNETEC_SETTINGS_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "torneTec");
                }
                return dir;
            }
        }

        private string FilePath
        {
            get { return Path.Combine(ApplicationSettingsPath, "Settings.xml"); }
        }

        public int ReadInt32(string section, string name, int defaultValue)
        {
            int value;
            string text = ReadString(section, name);
            return int.TryParse(text, out value) ? value : defaultValue;
        }

        public void WriteInt32(string section, string name, int value)
        {
            WriteString(section, name, value.ToString());
        }

        internal string ReadString(string section, string name)
        {
            lock (s_lock)
            {
                XmlElement entry = Find(Load(), section, name, false);
                return entry == null ? null : entry.InnerText;
            }
        }

        internal void WriteString(string section, string name, string value)
        {
            lock (s_lock)
            {
                XmlDocument doc = Load();
                Find(doc, section, name, true).InnerText = value;
                Directory.CreateDirectory(ApplicationSettingsPath);
                doc.Save(FilePath);
            }
        }

        private XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(FilePath))
            {
                doc.Load(FilePath);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("Settings"));
            }
            return doc;
        }

        private static XmlElement Find(XmlDocument doc, string section, string name, bool create)
        {
            XmlElement sectionElement = Child(doc.DocumentElement, "Section", section, create);
            return sectionElement == null ? null : Child(sectionElement, "Value", name, create);
        }

        private static XmlElement Child(XmlElement parent, string tag, string name, bool create)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == tag && element.GetAttribute("name") == name)
                {
                    return element;
                }
            }
            if (!create)
            {
                return null;
            }
            XmlElement created = parent.OwnerDocument.CreateElement(tag);
            created.SetAttribute("name", name);
            parent.AppendChild(created);
            return created;
        }
    }
}
