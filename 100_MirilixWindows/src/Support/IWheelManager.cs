/*
 * Refreshes the display, paints onto a document canvas with given graphics, and reports whether
 * syncing is allowed.
 */
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Support
{
    public interface IWheelManager
    {
        void RefreshDisplay();
        void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics);
        bool SyncAllowed { get; }
    }
}
