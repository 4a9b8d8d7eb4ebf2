// Stand-in for torneTec.Common.ServiceProvider (the maker's service locator): GetService(iid) returns one shared
// instance of the stand-in class that implements the interface with that GUID (settings, feature manager, ...),
// or null when there is none. Also the namespace torneTec.Common.Services.ServiceProvider, imported but unused.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace torneTec.Common.ServiceProvider
{
    public class ServiceProvider
    {
        private static readonly Dictionary<Type, object> s_services = new Dictionary<Type, object>();

        public object GetService(Guid iid)
        {
            if (iid == Guid.Empty)
            {
                return null;
            }
            lock (s_services)
            {
                foreach (Type type in typeof(ServiceProvider).Assembly.GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && Implements(type, iid))
                    {
                        object service;
                        if (!s_services.TryGetValue(type, out service))
                        {
                            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                            if (ctor == null)
                            {
                                continue;
                            }
                            service = ctor.Invoke(null);
                            s_services[type] = service;
                        }
                        return service;
                    }
                }
            }
            return null;
        }

        private static bool Implements(Type type, Guid iid)
        {
            foreach (Type itf in type.GetInterfaces())
            {
                if (itf.GUID == iid)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class ServiceProviderClass : ServiceProvider
    {
    }
}

namespace torneTec.Common.Services.ServiceProvider
{
    internal static class NamespaceMarker
    {
    }
}
