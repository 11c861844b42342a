/*
 * Zoom modes: fit page, width or height, actual size, or custom.
 */
using System.Windows.Forms;

namespace Mirilix.Redline.View.DocumentTab.PDFTab {
    #region ENUMERATION

    public enum ZoomFitEnu {
        Page,
        Width,
        Height,
        Actual,
        Custom,
    }

    #endregion
}
