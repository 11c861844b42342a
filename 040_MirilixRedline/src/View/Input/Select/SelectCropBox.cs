/*
 * Lets the user drag a rectangle and uses it as the crop area for the crop pages dialog. The
 * constructor loads the crop cursor once and subscribes to the base class's rectangle event. When
 * a rectangle is selected, it is converted from screen to PDF coordinates, the default interaction
 * is restored, and the dialog opens on the active page's crop tab with that rectangle.
 */
namespace Mirilix.Redline.View.Input.Select
{
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using Mirilix.Core.Graphics;
    using Mirilix.Framework.Support.Annotations;
    using Mirilix.Framework.Support.Units;
    using Mirilix.Framework.View.Input;
    using Mirilix.Framework.View.Input.Select;
    using Mirilix.Redline.Dialogs.PagesManagement;
    using Mirilix.Redline.Support;
    using Mirilix.Redline.View;
    using Mirilix.Redline.Properties;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Redline = Mirilix.Framework.Redline;

    public class SelectCropBox : SelectRectangle
    {
        private Cursor m_oCursor;

        public SelectCropBox(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
        {
            // Loaded once and returned by the Cursor property, so the file is not read again each
            // time the cursor is shown.
            this.m_oCursor = LoadCursor("Crop.cur");
            base.OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(this.OnCropRectangle);
        }

        public override Cursor Cursor
        {
            get
            {
                return this.m_oCursor;
            }
        }

        public override string Message
        {
            get
            {
                return Resources.SelectCropBoxMessage;
            }
        }

        private void OnCropRectangle(BBRectangleF pRectangle, bool pState)
        {
            BBRectangleF ef = base.ActiveDocumentCanvas.ScreenToPDF(pRectangle);
            // The default interaction is restored before the dialog opens, so after the dialog
            // closes the crop mode is no longer active. The pState flag is ignored.
            base.InputManager.SetDefaultInteraction();
            Mirilix.Windows.Revu.Application.DocumentCropPageSetup(Redline.Core.ActivePage, null, DialogCropPages.DialogCropPagesTab.CropPagesWindow, ef);
        }
    }
}
