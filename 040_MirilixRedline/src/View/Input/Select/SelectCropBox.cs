namespace Mirilix.Redline.View.Input.Select
{
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using Mirilix.Redline.Dialogs.PagesManagement;
    using Mirilix.Redline.Support;
    using Mirilix.Redline.View;
    using Mirilix.Redline.Properties;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Crop tool built on the rectangle selection: the dragged rectangle is passed to the crop
    /// pages dialog rather than drawn as an annotation.
    /// </summary>
    public class SelectCropBox : SelectRectangle
    {
        private Cursor m_oCursor;

        public SelectCropBox(Redline pRedline) : base(pRedline)
        {
            this.m_oCursor = Mirilix.Redline.View.Input.DefaultInteraction.LoadCursor("Crop.cur");
            base.OnSelectRectangle += new Mirilix.Redline.View.Input.Select.SelectRectangle.SelectRectangleHandler(this.OnCropRectangle);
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

        /// <summary>
        /// The rectangle is converted to PDF coordinates before the mode switch. The crop dialog
        /// then opens on the active page with the rectangle preset.
        /// </summary>
        private void OnCropRectangle(Rectangle pRectangle, bool pState)
        {
            RectangleF ef = (RectangleF) base.ActiveDocumentView.ScreenToPDF(pRectangle);
            // The tool goes back to the default interaction mode before the dialog opens, so one
            // crop drag never leaves the crop tool active.
            base.m_oRedline.CurrentInteractionMode = base.m_oRedline.EditControlTab.DefaultInterractionMode;
            base.m_oRedline.DocumentCropPageSetup(base.m_oRedline.ActivePage, null, DialogCropPages.DialogCropPagesTab.CropPagesWindow, ef);
        }
    }
}
