namespace Mirilix.Core.Utilities.MediaFoundation;

/// <summary>
/// Receives playback session notifications, from initialization to session end.
/// </summary>
public interface IMFPlaybackEventHandler
{
    void OnInitialized();
    void OnScrub();
    void OnScrubComplete();
    void OnSessionEnded();
}
