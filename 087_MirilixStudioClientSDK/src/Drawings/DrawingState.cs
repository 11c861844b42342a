/*
 * Load states of a drawing; default(DrawingState) is Failed, the first member.
 */
namespace Mirilix.Studio.Client.SDK.Drawings
{
    public enum DrawingState
    {
        Failed,
        Missing,
        Queued,
        Loading,
        Ready
    }
}
