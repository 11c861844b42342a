/*
 * Accepts TCP connections on a background thread and hands them to Connect subscribers from a
 * Windows Forms timer. accepter adds each client to the locked connections list; every 100 ms
 * ConHandler raises Connect for each queued client on the timer's thread, then empties the list.
 * Stop closes the clients still queued and clears the listener, after which Start may run again.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mirilix.Utilities.Server;

using System.Windows.Forms;

namespace PortMonitor
{
	public delegate void NetworkEventHandler (object sender, NetworkConnectionEventArgs e);
	public delegate void NetworkDelegate (object sender, EventArgs e);
	public delegate void NetworkReadDelegate (object sender, NetworkReadEventArgs e);
	
	public class Server
	{
		private int port;
		private TcpListener listener;
		private System.Windows.Forms.Timer conlistener;
		private System.Threading.Thread listenthread;
		private NetworkEventHandler ConnectEvent;
		private System.Collections.ArrayList connections = new ArrayList ();
		
		public Server (int pPort)
		{
			port = pPort;
		}
		
		/// <summary>
		/// Synchronized add and remove keep subscriber changes from interleaving.
		/// </summary>
		public event NetworkEventHandler Connect
		{
			[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				ConnectEvent += value;
			}
			[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				ConnectEvent -= value;
			}
		}
		
		/// <summary>
		/// With no subscribers, the client is still removed from the queue by ConHandler but is not
		/// closed.
		/// </summary>
		protected virtual void OnConnect (TcpClient client)
		{
			if (ConnectEvent != null)
			{
				ConnectEvent (this, new NetworkConnectionEventArgs (client));
			}
		}
		
		public void Start ()
		{
			if (listener != null)
			{
				throw new Exception ("Attempt to start a previously started object");
			}
			// Binds only to the first address that the local host name resolves to.
			listener = new TcpListener(Dns.GetHostEntry(Dns.GetHostName()).AddressList[0], port);
			listener.Start ();
			conlistener = new System.Windows.Forms.Timer ();
			conlistener.Interval = 100;
			conlistener.Tick += new System.EventHandler (ConHandler);
			conlistener.Start ();
			listenthread = new Thread (new ThreadStart (accepter));
			listenthread.Name = "acceptThread:Port" + port;
			listenthread.IsBackground = true;
			listenthread.Start ();
		}
		
		public void Stop ()
		{
			if (listener != null)
			{
				conlistener.Stop ();
				listener.Stop ();
				lock (connections)
				{
					foreach (TcpClient pending in connections)
					{
						pending.Close ();
					}
					connections.Clear ();
				}
				// Clearing listener lets ConHandler stop its timer and allows Start to be called
				// again.
				listener = null;
				conlistener = null;
			}
		}
		
		private void ConHandler (object e, EventArgs ignored)
		{
			if (conlistener == null || listener == null)
			{
				((System.Windows.Forms.Timer) e).Stop ();
				return;
			}
			lock (connections)
			{
				for (int i = 0; i < connections.Count; i++)
				{
					TcpClient client = (TcpClient) connections[i];
					OnConnect (client);
				}
				connections.Clear ();
			}
		}
		
		/// <summary>
		/// After Stop, AcceptTcpClient throws, and the empty catch ends the loop and the thread.
		/// </summary>
		private void accepter ()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient ();
					lock (connections)
					{
						connections.Add (client);
					}
				}
			}
			catch {}
		}
	}
}
