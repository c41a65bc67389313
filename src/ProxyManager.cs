/*
 * Picks a proxy generator for each source or target type, remembers the real instance under a
 * fresh Guid, and routes every proxy's getter reads into one shared NavigationPathHolder.
 * GetBindingPair then turns the last recorded read back into the real instance and its property
 * path, clearing the path so the next read starts a new pair. Dispose releases the remoting
 * channels and unloads the proxy domain.
 */
using System;
using System.Collections.Generic;

namespace OX.Strongbind
{
    internal class ProxyManager : IBindingPairProvider, IDisposable
    {
        private readonly bool useSeparateAppDomain;
        private readonly bool allowProxiesInCurrentAppDomain;
        private readonly Dictionary<Guid, object> objects;

        private Dynamic.DynamicProxyGenerator dynamicProxyGenerator;
        private Remoting.RemotingProxyGenerator remotingProxyGenerator;
        private NavigationPathHolder navigationPathHolder;

        private Dynamic.CrossDomainProxyGenerator crossDomainGenerator;
        private AppDomain proxyDomain;
        
        internal ProxyManager(bool useSeparateAppDomain, bool allowProxiesInCurrentAppDomain)
        {
            this.useSeparateAppDomain = useSeparateAppDomain;
            this.allowProxiesInCurrentAppDomain = allowProxiesInCurrentAppDomain;

            navigationPathHolder = new NavigationPathHolder();

            remotingProxyGenerator = new Remoting.RemotingProxyGenerator();
            dynamicProxyGenerator = new Dynamic.DynamicProxyGenerator();
            objects = new Dictionary<Guid, object>();

            if (useSeparateAppDomain)
            {
                // The new domain reuses this domain's evidence and setup so it can load this
                // assembly; CreateInstanceAndUnwrap returns a cross-domain reference to the
                // generator living there.
                proxyDomain = AppDomain.CreateDomain("StrongbindProxies", AppDomain.CurrentDomain.Evidence, AppDomain.CurrentDomain.SetupInformation);
                crossDomainGenerator = (Dynamic.CrossDomainProxyGenerator)proxyDomain.CreateInstanceAndUnwrap(typeof(Dynamic.CrossDomainProxyGenerator).Assembly.FullName, typeof(Dynamic.CrossDomainProxyGenerator).FullName);
            }
        }

        public T CreateProxy<T>(T instance)
        {
            Guid guid = Guid.NewGuid();
            Type type = typeof(T);
            T proxy;
            // MarshalByRefObject types are checked first and always use remoting; interfaces go
            // cross-domain only when that option is set, and anything else needs proxies allowed
            // in the current domain. With default options, a plain class reaches the throw.
            if (typeof(MarshalByRefObject).IsAssignableFrom(type))
            {
                proxy = remotingProxyGenerator.For<T>(guid, navigationPathHolder);
            }
            else if(useSeparateAppDomain && type.IsInterface)
            {
                proxy = (T)crossDomainGenerator.For(type, guid, navigationPathHolder);
            }
            else if(allowProxiesInCurrentAppDomain)
            {
                proxy = dynamicProxyGenerator.For<T>(guid, navigationPathHolder);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Cannot generate a proxy for {0}. The proxy is not an interface and does not inherit System.MarshalByRefObject, and the binding scope does not allow proxies in the current application domain.", type.FullName));
            }
            // Recorded only after a proxy was made, so a failing generator adds no entry.
            objects.Add(guid, instance);
            return proxy;
        }

        /// <summary>
        /// This method can only yield one instance from an instantiation of BindingScope.
        /// </summary>
        /// <returns>A BindingPair containing delay loaded source and target.</returns>
        public BindingPair GetBindingPair()
        {
            Guid guid = navigationPathHolder.GetIdentity();
            string property = navigationPathHolder.GetLastNavigationPath();

            // Null means no getter has been read since the last clear, so a second call without a
            // new read returns null.
            if (String.IsNullOrEmpty(property))
                return null;

            navigationPathHolder.ClearNavigationPath();
            // Nested reads keep the root Guid, so the pair always refers to the instance passed to
            // CreateProxy. Every proxy kind records the path by property name, e.g. "Address.City".
            return new BindingPair(objects[guid], property);
        }

        public void Dispose()
        {
            // Disposing the remoting generator unregisters its IPC channels; unloading the domain
            // discards the cross-domain generator and its proxies.
            remotingProxyGenerator.Dispose();
            this.remotingProxyGenerator = null;
            this.dynamicProxyGenerator = null;
            this.crossDomainGenerator = null;
            if (this.proxyDomain != null)
            {
                AppDomain.Unload(this.proxyDomain);
                this.proxyDomain = null;
            }
        }
    }
}
