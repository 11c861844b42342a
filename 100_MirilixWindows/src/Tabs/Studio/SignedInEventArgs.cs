/*
 * Event payload carrying the StudioClientMode value supplied when a sign-in is reported.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public class SignedInEventArgs : EventArgs
	{
		private readonly StudioClientMode mMode;

		public SignedInEventArgs(StudioClientMode pMode)
		{
			mMode = pMode;
		}

		public StudioClientMode Mode
		{
			get { return mMode; }
		}
	}
}
