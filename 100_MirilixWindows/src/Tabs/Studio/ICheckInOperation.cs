/*
 * Check-in by comment and full path, with a bool result and a CheckInEventArgs callback.
 */
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface ICheckInOperation
	{
		bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback);
	}
}
