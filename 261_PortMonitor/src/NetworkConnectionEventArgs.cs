/*
 * Carries the accepted TcpClient that Server passes to its Connect handlers.
 */
using System;
using System.Net.Sockets;

namespace PortMonitor
{
	public class NetworkConnectionEventArgs : EventArgs
	{
		private TcpClient client;
		public TcpClient Client
		{
			get
			{
				return client;
			}
			set
			{
				client = value;
			}
		}
		
		public NetworkConnectionEventArgs(TcpClient tc)
		{
			client = tc;
		}
	}
}
