using System;
using Castle.DynamicProxy;

namespace OX.Strongbind.Dynamic
{
    internal class DynamicProxyGenerator : IProxyGenerator
    {
        public T For<T>(Guid identity, IPropertyAccessNotifier notifier)
        {
            return (T)For(typeof(T), identity, notifier);
        }

        /// <summary>
        /// The type instanceType is proxied as an interface if it is one, otherwise as a class.
        /// </summary>
        /// <param name="instanceType"></param>
        /// <param name="identity"></param>
        /// <param name="notifier"></param>
        /// <returns></returns>
        internal object For(Type instanceType, Guid identity, IPropertyAccessNotifier notifier)
        {
            // A new ProxyGenerator per call means generated types are not shared between calls.
            DynamicProxyInterceptor interceptor = new DynamicProxyInterceptor(this, identity, notifier);

            ProxyGenerator generator = new ProxyGenerator();
            object proxy;
            if (instanceType.IsInterface)
            {
                proxy = generator.CreateInterfaceProxyWithoutTarget(instanceType, interceptor);
            }
            else
            {
                // Class proxies need an accessible constructor and intercept only virtual members;
                // failures propagate to the caller.
                proxy = generator.CreateClassProxy(instanceType, interceptor);
            }
            return proxy;
        }
    }
}
