// Stand-in for torneTec.HostCoreServer (the host core's root namespace): the steerer the core reports through,
// consistent values, the plug-in loader interface and the assembly loader that hands out core objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace torneTec.HostCoreServer
{
    public interface ISteerer
    {
        void Error(ISteerer parentSteerer, string name, params object[] args);
        void Warning(ISteerer parentSteerer, string name, params object[] args);
        void Info(ISteerer parentSteerer, string name, params object[] args);
        void Trace(ISteerer parentSteerer, string name, params object[] args);
        object Query(string name, params object[] args);
        object QueryValue(ISteerer parentSteerer, string name, ICollection args);
    }

    public interface IConsistentValue
    {
        object Value { get; }
    }

    public interface IPluginLoaderCoreComponent
    {
        object ShowInstalledPlugins();
    }

    public static class AssemblyLoader
    {
        private static readonly Dictionary<Type, object> s_objects = new Dictionary<Type, object>();

        /// <summary>Creates (once) the core object that implements the interface named by the last part of <paramref name="name"/>.</summary>
        public static T CreateObject<T>(string name)
        {
            string interfaceName = name.Substring(name.LastIndexOf('.') + 1);
            lock (s_objects)
            {
                foreach (Type type in typeof(AssemblyLoader).Assembly.GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type) && type.GetInterface(interfaceName) != null)
                    {
                        object obj;
                        if (!s_objects.TryGetValue(type, out obj))
                        {
                            obj = Activator.CreateInstance(type, true);
                            s_objects[type] = obj;
                        }
                        return (T)obj;
                    }
                }
            }
            throw new TypeLoadException("No core object implements " + name);
        }
    }
}

namespace torneTec.HostCoreServer.HWSystem.Configuration.Action
{
    public interface IModelActions
    {
        string ReferencedModel { get; }
        string RelativeModelPath { get; }
        bool AnalyzeModel();
        void ClearModel();
        void SetModel(string modelPath, object steerer);
        string GetModelInitializationCommand();
        void SetModelInitializationCommand(string command);
    }
}
