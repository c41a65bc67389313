/*
 * Builds interface-only proxies inside the separate application domain that ProxyManager creates
 * and reaches by a cross-domain reference. Each proxy gets its own CrossDomainProxyInterceptor,
 * which reports getter reads to the shared notifier and calls back into For to build nested
 * proxies.
 */
using System;
using System.Collections.Generic;
using Castle.DynamicProxy;

namespace OX.Strongbind.Dynamic
{
    internal class CrossDomainProxyGenerator : MarshalByRefObject, IProxyGenerator
    {
        private ProxyGenerator generator;
        private Dictionary<object, CrossDomainProxyInterceptor> interceptors;

        public CrossDomainProxyGenerator()
        {
            generator = new ProxyGenerator();
            interceptors = new Dictionary<object, CrossDomainProxyInterceptor>();
        }

        public T For<T>(Guid identity, IPropertyAccessNotifier notifier)
        {
            return (T)For(typeof(T), identity, notifier);
        }

        public object For(Type type, Guid identity, IPropertyAccessNotifier notifier)
        {
            if (type.IsInterface)
            {
                ProxyGenerationOptions options = new ProxyGenerationOptions();
                // Deriving the interface proxy from MarshalByRefObject lets it be handed back to
                // the calling domain by reference rather than serialized.
                options.BaseTypeForInterfaceProxy = typeof(MarshalByRefObject);
                CrossDomainProxyInterceptor interceptor = new CrossDomainProxyInterceptor(this, identity, notifier);
            
                object proxy = generator.CreateInterfaceProxyWithoutTarget(type, new Type[0], options, interceptor);

                // Keyed by the proxy object, so every interceptor stays referenced for as long as
                // this generator lives.
                interceptors.Add(proxy, interceptor);
                return proxy;
            }
            throw new InvalidOperationException("The object to proxy must be an interface");
        }
        
    }
}
