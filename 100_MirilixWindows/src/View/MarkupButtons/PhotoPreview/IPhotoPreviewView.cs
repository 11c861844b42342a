using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
  /// <summary>
  /// Surface the preview model draws on and controls.
  /// </summary>
  public interface IPhotoPreviewView {
    Font Font { get; }
    /// <summary>
    /// Area used for the media preview itself, as distinct from Bounds.
    /// </summary>
    Rectangle PreviewBounds { get; }
    Rectangle Bounds { get; }
    void CloseDropDown();
    /// <summary>
    /// Starts loading the preview, and StopPreview ends it.
    /// </summary>
    void LoadPreview();
    void StopPreview();
    /// <summary>
    /// Repaints only the given rectangle, and the overload without arguments repaints everything.
    /// </summary>
    void Invalidate(Rectangle pInvalidRect);
		void Invalidate();
    /// <summary>
    /// Runs the action in a dialog context.
    /// </summary>
    void ShowDialog(Action pAction);
    /// <summary>
    /// Shows a context menu connected to a media preview window.
    /// </summary>
    /// <param name="cm">Context menu to display.</param>
    /// <param name="point">Location to display it at.</param>
    void ShowContextMenu(ToolStripDropDown cm, Point point);

    /// <summary>
    /// Switches the model from markup preview to camera capture mode.
    /// </summary>
    void SwitchToCapture();
  }
}
