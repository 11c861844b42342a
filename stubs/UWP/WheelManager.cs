using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.Support;
using Mirilix.Windows.View;

namespace Mirilix.Windows.UWP.WheelManager
{
    /// <summary>
    /// Stand-in for the wheel-device manager over the Windows Runtime's radial controller (UWP's
    /// Windows.UI.Input, bound to the main window through its interop factories), which cannot be
    /// had here. Only the members the program calls. No device is bound: no menu is built, no wheel
    /// function is active, so syncing is allowed and nothing is drawn.
    /// </summary>
    public class WheelManager : IWheelManager
    {
        public bool SyncAllowed => true;

        public void RefreshDisplay()
        {
        }

        public void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
        }
    }
}
