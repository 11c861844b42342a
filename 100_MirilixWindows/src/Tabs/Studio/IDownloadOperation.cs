/*
 * Download of a full path, with a bool result and a DownloadEventArgs callback.
 */
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface IDownloadOperation
	{
		bool Download(string pFullPath, Action<DownloadEventArgs> pCallback);
	}
}
