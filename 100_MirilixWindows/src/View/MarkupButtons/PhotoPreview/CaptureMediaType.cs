/*
 * Capture media kinds; None is -1, so Photo is 0, Video 1, Audio 2.
 */
namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
  public enum CaptureMediaType {
    None = -1,
    Photo,
    Video,
    Audio
  }
}
