/*
 * Playback notifications for initialization, scrub start and end, and session end.
 */
namespace Mirilix.Utilities.MediaFoundation
{
	public interface IMFPlaybackEventHandler
	{
		void OnInitialized();
		void OnScrub(); 
		void OnScrubComplete();
		void OnSessionEnded();
	}
}
