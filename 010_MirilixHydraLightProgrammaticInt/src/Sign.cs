/*
 * Lets a remote side ping the client. Callers elsewhere reach a MarshalByRefObject through a
 * proxy, and echo reports whether every subscribed handler answers in time.
 */
using System;
using System.Security.Cryptography;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// Demonstrates echo/acknowledgement scenario.
	/// </summary>
	public class Sign : MarshalByRefObject
	{
		private EventHandler echoHandler;
		public Sign(EventHandler pEchoEvent)
		{
			echoHandler = pEchoEvent;
		}

		public event EventHandler echoEvent
		{
			add
			{
				echoHandler += value;
			}
			remove
			{
				echoHandler -= value;
			}
		}

		public bool echo()
		{
			if (echoHandler != null)
			{
				foreach (EventHandler handler in echoHandler.GetInvocationList())
				{
					IAsyncResult async = handler.BeginInvoke(this, null, null, null);
					// The timeout works out to -1*0+1000 = 1000 ms per handler. The first handler
					// that misses it makes echo return false without running the rest.
					if (!async.AsyncWaitHandle.WaitOne(System.Threading.Timeout.Infinite * 0 + 1000, false))
						return false;
					handler.EndInvoke(async);
				}
				return true;
			}
			return false;
		}
	}
}
