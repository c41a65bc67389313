    using System;
    
    namespace OX.Strongbind
    {
        /// <summary>
        /// Something that can generate a proxy for the specified type with the specified property access listener.
        /// </summary>
        internal interface IProxyGenerator
        {
            /// <summary>
            /// Creates a proxy for a specific type.
            /// Method must be capable of supporting various types of proxy generation:
            /// - Interface-only proxying using System.Reflection.Emit or proxying across application domains.
            /// - Full class proxying using DynamicProxy.
            /// - Remoting-compatible proxying using transparent proxies.
            /// </summary>
            /// <typeparam name="T">The type to create a proxy for.</typeparam>
            /// <param name="identity">A unique Guid instance identifying the object being proxied.</param>
            /// <param name="notifier">A notification target to notify when identifiable members of the generated
            ///   proxy are get or set.</param>
            /// <returns>A proxy instance that implements T.</returns>
            T For<T>(Guid identity, IPropertyAccessNotifier notifier);
        }
    }
