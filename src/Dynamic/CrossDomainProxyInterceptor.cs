/*
 * Answers every call on a cross-domain interface proxy with a default value and, for property
 * getters, reports the dotted path read so far to the notifier.
 */
using System;
using Castle.DynamicProxy;

namespace OX.Strongbind.Dynamic
{
    internal class CrossDomainProxyInterceptor : IInterceptor
    {
        private CrossDomainProxyGenerator proxyGenerator;
        private Guid identity;
        private IPropertyAccessNotifier notifier;
        private String navigationPath;

        public CrossDomainProxyInterceptor(CrossDomainProxyGenerator generator, Guid identity, IPropertyAccessNotifier notifier)
        {
            this.identity = identity;
            // Captured once at construction: a nested proxy is built right after its parent getter
            // was recorded, so this holds that getter's path, which then prefixes every read below
            // it.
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
            notifier.NotifyGetProperty(identity, string.IsNullOrEmpty(navigationPath) ? propertyName : string.Format("{0}.{1}", navigationPath, propertyName));
            // Only interface results are proxied here; e.g. reading Address then City records
            // "Address" then "Address.City", while other reference results stay null.
            if (invocation.Method.ReturnType.IsInterface)
                invocation.ReturnValue = proxyGenerator.For(invocation.Method.ReturnType, identity, notifier);
        }
    }
}
