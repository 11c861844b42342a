/*
 * Callbacks raised by a media playback session on setup, scrubbing and session end.
 */
namespace Mirilix.Core.Utilities.MediaFoundation
{
	public interface IMFPlaybackEventHandler
	{
		void OnInitialized();
		void OnScrub();
		void OnScrubComplete();
		void OnSessionEnded();
	}
}
