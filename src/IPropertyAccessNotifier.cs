/*
 * Receives getter reads from proxies and supplies the current navigation prefix.
 */
using System;

namespace OX.Strongbind
{
    internal interface IPropertyAccessNotifier
    {
        void NotifyGetProperty(Guid identity, String property);
        String GetLastNavigationPath();
    }
}
