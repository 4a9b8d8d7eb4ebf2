// Stand-in for torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper (the host's storage paths of
// the plug-in's settings files).
using System;
using System.Collections.Generic;
using System.IO;

namespace torneTec.ConfigurationDesk.HCSAccess.DataModelAccess
{
    public static class SerializeHelper
    {
        private static readonly Dictionary<string, string> s_FileNames = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_Folders = new Dictionary<string, string>();
        private static string s_DefaultFileName;

        /// <summary> The folder of the application's settings (set by the plug-in's host). </summary>
        public static string ApplicationPath { get; set; }

        public static void SetFileName(string section, string fileName)
        {
            s_FileNames[section] = fileName;
        }

        public static void SetDefaultFileName(string fileName)
        {
            s_DefaultFileName = fileName;
        }

        public static void SetStoragePath(object section, string path)
        {
            s_Folders[section.ToString()] = path;
        }

        public static string GetStoragePath(string section)
        {
            string folder;
            if (!s_Folders.TryGetValue(section, out folder) || string.IsNullOrEmpty(folder))
            {
                folder = string.IsNullOrEmpty(ApplicationPath) ? GetTornetecWorkingDirectoryPath() : ApplicationPath;
            }
            string fileName;
            if (!s_FileNames.TryGetValue(section, out fileName))
            {
                fileName = s_DefaultFileName ?? section + ".xml";
            }
            return Path.Combine(folder, fileName);
        }

        public static bool FileExists(string section)
        {
            return File.Exists(GetStoragePath(section));
        }

        public static string GetCurrentProjectApplicationPath()
        {
            return ApplicationPath;
        }

        public static string GetTornetecWorkingDirectoryPath()
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string folder = Path.Combine(string.IsNullOrEmpty(documents) ? Path.GetTempPath() : documents, "torneTec");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
