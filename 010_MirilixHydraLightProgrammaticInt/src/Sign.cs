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
				IAsyncResult async = echoHandler.BeginInvoke(this, null, null, null);
				return async.AsyncWaitHandle.WaitOne(System.Threading.Timeout.Infinite * 0 + 1000, false);
			}
			return false;
		}
	}
}
