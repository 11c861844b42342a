namespace Mirilix.Core.Utilities.MediaFoundation;
/// <summary>
/// Closed is 0, so a default value means nothing is open.
/// </summary>
public enum MFPlaybackState
{
    Closed = 0,
    Opened = 1,
    Playing = 2,
    Stopped = 3,
    Paused = 4
}
