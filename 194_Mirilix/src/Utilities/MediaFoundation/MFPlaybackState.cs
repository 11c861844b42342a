/*
 * Player states, implicitly numbered 0 to 5 from Closed to Ended.
 */
namespace Mirilix.Utilities.MediaFoundation
{
	public enum MFPlaybackState
	{
		Closed,
		Opened,
		Playing,
		Stopped,
		Paused,
		Ended
	}
}
