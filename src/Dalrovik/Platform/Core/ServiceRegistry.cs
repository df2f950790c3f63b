using System;
using System.Collections.Generic;

namespace Dalrovik.Platform.Core
{
    /// <summary>
    /// One service per interface type; a later registration of the same type replaces the earlier one.
    /// </summary>
    public static class ServiceRegistry
    {
        private static Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void RegisterService<T>(T service)
        {
            services[typeof(T)] = service;
        }

        /// <summary>
        /// Returns null when no service is registered for T.
        /// </summary>
        public static T GetService<T>() where T : class
        {
            object service;
            return services.TryGetValue(typeof(T), out service) ? service as T : null;
        }
    }
}
