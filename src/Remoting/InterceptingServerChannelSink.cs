/*
 * Serves as the last sink on the IPC server channel that RemotingProxyGenerator registers, so
 * every call made through a remoting proxy arrives here already deserialized. It answers the call
 * itself with a default result and, for getters, reports the property to the generator under the
 * proxy's URI.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
namespace OX.Strongbind.Remoting
{
    internal class InterceptingServerChannelSink : IServerChannelSink
    {
        private RemotingProxyGenerator proxyGenerator;
        private IServerChannelSink next;
        private string identifier;
        private string property;
       
        public InterceptingServerChannelSink(RemotingProxyGenerator generator)
        {
            proxyGenerator = generator;
        }

        /// <summary>
        /// ProcessMessage always returns Complete, so there is no asynchronous response to finish
        /// here.
        /// </summary>
        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
        {
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
        {
            return null;
        }

        /// <summary>
        /// Every remoted call ends here: the URI's last segment names the proxy and a getter is
        /// recorded by property name, e.g. "Name". The real object is never invoked; the call
        /// returns the default of its return type.
        /// </summary>
        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            responseStream = null;
            responseHeaders = null;
            IMethodCallMessage call = (IMethodCallMessage) requestMsg;
            Type returnType = ((MethodInfo) call.MethodBase).ReturnType;
            // void and reference types answer null, other value types their zero value, e.g. 0 for
            // int, false for bool.
            object returnValue = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            responseMsg = new ReturnMessage(returnValue, null, 0, call.LogicalCallContext, call);
            // Splitting on '/' and keeping the last segment yields the Guid URI under which For
            // registered the proxy, with or without a leading slash.
            string[] segments = ((string) requestMsg.Properties["__Uri"]).Split(new char[] {'/'});
            identifier = segments[segments.Length - 1];
            if (!MethodMatchHelper.IsGetter(call.MethodBase))
                return ServerProcessing.Complete;
            property = MethodMatchHelper.PropertyNameFromGetter(call.MethodBase);
            // The identifier must be a key registered by For, or the generator's lookup throws.
            proxyGenerator.SetProperty(identifier, property);
            return ServerProcessing.Complete;

        }

        public IServerChannelSink NextChannelSink
        {
            get
            {
                // The next sink is stored, but ProcessMessage does not pass calls on to it.
                return this.next;
            }
            set
            {
                this.next = value;
            }
        }

        public IDictionary Properties
        {
            get
            {
               return null;
            }
        }
    }
}
