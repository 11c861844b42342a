/*
 * Two modes for the camera drop-down: capture and preview.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
  public enum CameraDropDownMode {
    Capture, Preview
  }
}
