/*
 * Upload of a full path, with a bool result and an UploadEventArgs callback.
 */
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface IUploadOperation
	{
		bool Upload(string pFullPath, Action<UploadEventArgs> pCallback);
	}
}
