/*
 * Intercepts calls on a proxy built in the current application domain, returning defaults and
 * recording getter reads as dotted paths under the root proxy's Guid.
 */
using System;
using Castle.DynamicProxy;

namespace OX.Strongbind.Dynamic
{
    internal class DynamicProxyInterceptor : IInterceptor
    {
        private Guid identity;
        private DynamicProxyGenerator proxyGenerator;
        private IPropertyAccessNotifier notifier;
        private String navigationPath;

        public DynamicProxyInterceptor(DynamicProxyGenerator generator, Guid identity, IPropertyAccessNotifier notifier)
        {
            this.identity = identity;
            // Read once, so a proxy made for a getter's result inherits that getter's path as its
            // prefix.
            this.navigationPath = notifier.GetLastNavigationPath();
            this.notifier = notifier;
            this.proxyGenerator = generator;
        }

        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.ReturnType.IsValueType)
                invocation.ReturnValue = Activator.CreateInstance(invocation.Method.ReturnType);
            else
                invocation.ReturnValue = null;

            if (!MethodMatchHelper.IsGetter(invocation.Method))
                return;

            String propertyName = MethodMatchHelper.PropertyNameFromGetter(invocation.Method);
            // Recording must come before the nested proxy is built, because the nested
            // interceptor's constructor reads this path.
            notifier.NotifyGetProperty(identity, string.IsNullOrEmpty(navigationPath) ? propertyName : string.Format("{0}.{1}", navigationPath, propertyName));
            try
            {
                // Any return type is tried, class or interface, so chained reads through
                // class-typed properties also yield proxies.
                invocation.ReturnValue = proxyGenerator.For(invocation.Method.ReturnType, identity, notifier);
            }
            catch
            {
                // Ignore - but set a default value
                try
                {
                    // A type the generator cannot proxy falls back to a parameterless instance,
                    // and to null when even that fails.
                    invocation.ReturnValue = Activator.CreateInstance(invocation.Method.ReturnType);
                }
                catch
                {
                    invocation.ReturnValue = null;
                }
            }
        }
    }
}
