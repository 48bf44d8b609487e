namespace MILATIA.WPF.Service
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds one service per type for the whole application.
    /// </summary>
    public static class ServiceManager
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the service under T, replacing an earlier one, and returns it.
        /// </summary>
        public static T RegisterService<T>(T service)
        {
            lock (services)
            {
                services[typeof(T)] = service;
            }

            return service;
        }

        /// <summary>
        /// Returns the service registered under T, or default when there is none.
        /// </summary>
        public static T GetService<T>()
        {
            lock (services)
            {
                return services.TryGetValue(typeof(T), out var service) ? (T)service : default(T);
            }
        }
    }
}
