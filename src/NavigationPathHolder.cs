/*
 * Holds the single most recent getter read, as root Guid and dotted path, shared by all proxies of
 * one ProxyManager; MarshalByRefObject lets interceptors in another domain call this same
 * instance.
 */
using System;

namespace OX.Strongbind
{
    internal class NavigationPathHolder : MarshalByRefObject, IPropertyAccessNotifier
    {
        private Guid identity;
        private string navigationPath;

        public NavigationPathHolder()
        {
            this.navigationPath = null;
        }

        public void NotifyGetProperty(Guid identity, String property)
        {
            this.identity = identity;
            this.navigationPath = property;
        }
        
        public Guid GetIdentity()
        {
            return this.identity;
        }

        public String GetLastNavigationPath()
        {
            if (string.IsNullOrEmpty(this.navigationPath))
                return null;
            return this.navigationPath;
        }

        public void ClearNavigationPath()
        {
            // The identity is left in place; only the empty path marks that nothing is pending.
            this.navigationPath = null;
        }
    }
}
