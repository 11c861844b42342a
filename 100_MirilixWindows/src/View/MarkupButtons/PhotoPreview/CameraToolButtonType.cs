/*
 * Internal enum of camera tool buttons, from Snapshot through Settings.
 */
namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
  internal enum CameraToolButtonType {
    Snapshot,
    Keep,
    Discard,
    NextCamera,
    MediaType,
    Settings
  }
}
