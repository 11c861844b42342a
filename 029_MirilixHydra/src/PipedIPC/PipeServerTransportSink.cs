/*
 * Server channel sink that keeps a reference to the next sink in the chain but handles no messages
 * itself.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Collections;
using System.Runtime.Serialization.Formatters;

namespace Mirilix.Hydra.PipedIPC
{
	//Server Sink
	internal class PipeServerTransportSink : IServerChannelSink, IChannelSinkBase
	{
		/// <summary>
		/// Returned unchanged by NextChannelSink; the constructor stores whatever it is given.
		/// </summary>
		private IServerChannelSink _next;
		
		public PipeServerTransportSink(IServerChannelSink next) 
		{
			_next = next;
		}
		
		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders, System.IO.Stream requestStream, out IMessage msg, out ITransportHeaders responseHeaders, out System.IO.Stream responseStream)
		{
			// Synchronous processing is not supported, so any request routed to this sink ends in
			// NotSupportedException.
			throw new NotSupportedException();
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, System.IO.Stream stream)
		{
			throw new NotSupportedException();
		}
		
		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
		{
			// Returns null rather than a stream, so this sink supplies no response stream.
			return null;
		}
		
		public IServerChannelSink NextChannelSink 
		{
			get { return _next; }
		}

		public IDictionary Properties 
		{
			// No sink properties are exposed; callers get null, not an empty dictionary.
			get { return null; }
		}
	}	
}
