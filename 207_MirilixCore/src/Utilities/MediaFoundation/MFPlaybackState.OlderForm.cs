/*
 * Media playback states; Closed is zero, so it is the default value.
 */
namespace Mirilix.Core.Utilities.MediaFoundation
{
	public enum MFPlaybackState
	{
		Closed,
		Opened,
		Playing,
		Stopped,
		Paused
	}
}
