/*
 * Makes proxies for MarshalByRefObject types by registering each as a well-known singleton under a
 * fresh Guid URI on a private IPC server channel and returning a client proxy for that URL. Calls
 * through the proxy come back to this generator via the intercepting sink, which calls
 * SetProperty; the roots and paths maps turn the URI into the source Guid and the path prefix in
 * force when the proxy was made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace OX.Strongbind.Remoting
{
    internal class RemotingProxyGenerator : MarshalByRefObject, IProxyGenerator, IDisposable
    {
        private readonly String channelName;
        private readonly IpcChannel clientChannel;
        private readonly IpcServerChannel serverChannel;
        private readonly Dictionary<String, Guid> roots;
        private readonly Dictionary<String, String> paths;

        private IPropertyAccessNotifier notifier;

        public RemotingProxyGenerator()
        {
            paths = new Dictionary<string, string>();
            roots = new Dictionary<String, Guid>();
            // Fresh Guid channel names keep several generators in one process from colliding on
            // the port and channel names.
            channelName = Guid.NewGuid().ToString();
            IServerChannelSinkProvider provider = new InterceptingServerChannelSinkProvider(this);
            serverChannel = new IpcServerChannel(channelName, channelName, provider);
            // The server channel is registered, and listens from its construction on, before any
            // proxy URI can be resolved against it.
            ChannelServices.RegisterChannel(serverChannel, false);
            Hashtable clientProperties = new Hashtable();
            clientProperties["name"] = Guid.NewGuid().ToString();
            // A unique name lets this client channel be registered beside other generators'
            // channels in the same process.
            clientChannel = new IpcChannel(clientProperties, null, null);
            ChannelServices.RegisterChannel(clientChannel, false);
        }

        public T For<T>(Guid sourceIdentifier, IPropertyAccessNotifier notifier)
        {
            if (!typeof(MarshalByRefObject).IsAssignableFrom(typeof(T)))
                throw new InvalidOperationException("Type must inherit MarshalByRefObject");

            if (this.notifier == null)
                this.notifier = notifier;

            String uri = Guid.NewGuid().ToString();
            roots.Add(uri, sourceIdentifier);
            paths.Add(uri, notifier.GetLastNavigationPath());
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(T), uri, WellKnownObjectMode.Singleton);
            return (T)Activator.GetObject(typeof(T), String.Format("ipc://{0}/{1}", channelName, uri));
        }

        public void Dispose()
        {
            ChannelServices.UnregisterChannel(this.clientChannel);
            this.serverChannel.StopListening(null);
            ChannelServices.UnregisterChannel(this.serverChannel);
        }


        internal void SetProperty(string identifier, string property)
        {
            Guid key = this.roots[identifier];
            // E.g. a null prefix and getter Name report "Name"; prefix "Address" and getter City
            // report "Address.City".
            notifier.NotifyGetProperty(key, string.IsNullOrEmpty(paths[identifier]) ? property : string.Format("{0}.{1}", paths[identifier], property));
        }
    }
}
