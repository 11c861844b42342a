using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;

namespace Mirilix.Windows.View.Input
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Deskew tool built on the line selection: the drawn line is handed to the crop pages
    /// dialog's deskew tab, which turns the page so the line becomes level.
    /// </summary>
    public class SelectDeskewLine : SelectLine
    {
        public SelectDeskewLine(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            OnSelectLine += OnDeskewLine;
        }

        public override string Message => CoreLoc.Translated.StrSelectDeskewLine;

        /// <summary>
        /// The line arrives in screen coordinates and is passed on in PDF coordinates. The dialog
        /// call returns the program to the default interaction before it opens.
        /// </summary>
        private void OnDeskewLine(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            Revu.Application.DocumentCropPageSetupDeskew(Redline.Core.ActivePage, canvas.ScreenToPDF(pStartPoint), canvas.ScreenToPDF(pEndPoint));
        }
    }
}
