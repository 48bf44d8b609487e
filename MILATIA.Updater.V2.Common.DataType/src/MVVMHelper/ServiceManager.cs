using System;
using System.Collections.Generic;

namespace MILATIA.Updater.V2.Common.DataType.MVVMHelper
{
    /// <summary>
    /// Holds one instance per service type; the application registers them at start-up.
    /// </summary>
    public static class ServiceManager
    {
        private static readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

        /// <summary>
        /// Returns the registered service, or null when none is registered for T.
        /// </summary>
        public static T GetService<T>() where T : IService
        {
            lock (services)
            {
                IService service;
                return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
            }
        }

        public static void RegisterService<T>(T service) where T : IService
        {
            lock (services)
            {
                services[typeof(T)] = service;
            }
        }
    }
}
