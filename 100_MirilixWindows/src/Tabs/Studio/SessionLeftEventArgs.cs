/*
 * Event payload holding the project ID string linked to a session that was left, stored exactly as
 * passed, null included.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public class SessionLeftEventArgs : EventArgs
	{
		private readonly string mProjectIDLinkedToSession;

		public SessionLeftEventArgs(string pProjectIDLinkedToSession)
		{
			mProjectIDLinkedToSession = pProjectIDLinkedToSession;
		}

		public string ProjectIDLinkedToSession
		{
			get { return mProjectIDLinkedToSession; }
		}
	}
}
