namespace Mirilix.Utilities.MediaFoundation
{
	/// <summary>
	/// Player lifecycle states, starting at Closed. Ended: the session played to its end.
	/// </summary>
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
