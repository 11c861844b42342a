/*
 * Carries the name of a deleted group to handlers of an EventArgs-based event.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public class DeletedGroupEventArgs : EventArgs
	{
		private readonly string mGroupName;

		public DeletedGroupEventArgs(string groupName)
		{
			mGroupName = groupName;
		}

		public string GroupName
		{
			get { return mGroupName; }
		}
	}
}
