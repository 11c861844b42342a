/*
 * Names of document transfer stages; EnumMember gives the display strings, two members share the
 * same markup string, and Uploading, Downloading and None have no EnumMember value.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions
{
	public enum DocumentTransferNameEnum
	{
		Uploading,
		Downloading,
		[EnumMember(Value = "Downloading Markups...")]
		DownloadingMarkups,
		[EnumMember(Value = "Downloading Markups...")]
		DownloadingMarkupResources,
		[EnumMember(Value = "Downloading Tiles...")]
		DownloadingTiles,
		[EnumMember(Value = "Waiting to download")]
		WaitingDownload,
		[EnumMember(Value = "Download failed")] //must match static string in JS
		DownloadFailed,
		None
	}
}
