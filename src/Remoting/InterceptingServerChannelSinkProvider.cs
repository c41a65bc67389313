/*
 * Builds the server sink chain for the interception channel: a binary formatter sink that turns
 * requests into messages, followed by the intercepting sink.
 */
using System.Runtime.Remoting.Channels;

namespace OX.Strongbind.Remoting
{
    internal class InterceptingServerChannelSinkProvider : IServerChannelSinkProvider
    {
        private RemotingProxyGenerator proxyGenerator;
        private IServerChannelSinkProvider next;

        public InterceptingServerChannelSinkProvider(RemotingProxyGenerator generator)
        {
            proxyGenerator = generator;
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            InterceptingServerChannelSink sink = new InterceptingServerChannelSink(proxyGenerator);
            // The formatter is the head of the chain and is what the channel receives; the
            // intercepting sink sits behind it.
            BinaryServerFormatterSink formatterSink = new BinaryServerFormatterSink(BinaryServerFormatterSink.Protocol.Other, sink, channel);

            if (next != null)
            {
                // Any further provider's sink is attached after the intercepting sink.
                sink.NextChannelSink = next.CreateSink(channel);
            }
            return formatterSink;
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSinkProvider Next
        {
            get
            {
                return this.next;
            }
            set
            {
                this.next = value;
            }
        }
    }
}
