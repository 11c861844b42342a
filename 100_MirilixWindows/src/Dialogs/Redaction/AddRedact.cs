/*
 * Turns page selections into redaction annotations. A dragged rectangle goes through CreateRedact
 * in screen coordinates and is snapped. A text selection is handed to the shared
 * mark-for-redaction feature. A double-click finds the image rectangles under the pointer on the
 * active page and redacts each one without snapping. Each new annotation is copied from the
 * temporary annotation that BuildTempAnnotation prepares on the temp page, and when more than one
 * rectangle is added, the additions are grouped into a single undo batch.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.Security;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Units;
using BBRectangleF = Mirilix.Core.Graphics.BBRectangleF;

namespace Mirilix.Windows.Dialogs.Redaction
{
    public class AddRedact : SelectText, IAddAnnotation
    {
        public AddRedact(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager,
            pBatchAnnotationManager, pKey)
        {
        }


        /// <summary>
        /// Null flags deny the tool; otherwise it is allowed only when the document permits
        /// commenting.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags?.CanComment ?? false;
        }

        public override string Message => CoreLoc.Translated.StrAddRedactMsg;

        public override void Init()
        {
            // Clears any existing text selection before the base class initializes, so the tool
            // starts with nothing selected.
            DeselectAllText(true);
            base.Init();
        }

        /// <summary>
        /// Rectangle dragging is enabled, but annotations can't be selected and there is no text
        /// cursor or text context menu while this tool is active.
        /// </summary>
        public override bool GenericSelectionSupported => true;
        public override bool UseTextBoxAsDefault => false;
        public override bool SupportSnapToGrid => true;
        public override bool InterceptShift => false;
        public override bool IsCursorSupported => false;
        public override bool AllowAnnotationSelection => false;
        public override bool SupportTextContextMenu => false;

        protected override void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
        {
            // A generic selection arrives in screen coordinates, so it is converted to PDF space.
            // Because it is neither text nor image, it is snapped to the grid.
            CreateRedact(new List<BBRectangleF> {pRectangle}, true, false, false);
        }

        protected override void OnSelectText(List<BBRectangleF> pSelectedText)
        {
            // The feature is enabled before it runs. The feature itself marks the selected text,
            // so CreateRedact isn't called on this path.
            Redline.Core.FeatureManager["SelectedText.MarkForRedaction"].CanEnable = true;
            Redline.Core.FeatureManager["SelectedText.MarkForRedaction"].Execute();
        }

        public override void DoubleClick(MouseEventArgs e)
        {
            Page page = Redline.Core.ActivePage;
            PDFImageData imageData = page?.ImageData;

            // Double-clicks do nothing when there is no active page or the page has no image data.
            if (imageData == null)
                return;

            // The click point is converted to PDF space before the image hit-test, so the returned
            // rectangles are already in PDF units and need no conversion or snapping.
            if (imageData.FindImageRectangles(ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB()), out List<BBRectangleF> rectangles))
            {
                CreateRedact(rectangles, false, false, true);
            }
        }

        protected override bool RefreshAfterDoubleClick => false;

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            var aActiveDocView = pDocumentCanvas.DocumentContext;
            if (aActiveDocView == null)
                return;

            Page aActivePage = aActiveDocView.ActivePage;
            var aTriggerArgs = new TriggerItem(pDocumentCanvas.ScreenToPDF(e.Location.ToBB()),
                TriggerItem.TriggerItemEnu.POINTERMOVED, e.ToBB(), false);
            // Hit-tests the page annotations with a pointer-moved trigger. The scale passed is the
            // view scale multiplied by the base scale on each axis. The annotation found replaces
            // the one the caller supplied when the event goes to the base class.
            Annotation aHotAnnot = aActivePage.Annotations.ProcessTrigger(aTriggerArgs, aActiveDocView.Rotation,
                aActiveDocView.Scale * Redline.BaseScaleX, aActiveDocView.Scale * Redline.BaseScaleY,
                Redline.BaseScaleX, Redline.BaseScaleY,
                SHIFTDown, CTRLDown, ALTDown, null);
            base.MouseMove(pDocumentCanvas, e, aHotAnnot);
        }

        /// <summary>
        /// Adds one redact annotation per rectangle on the active page. The three flags choose
        /// whether rectangles are converted from screen space, whether they are snapped, and which
        /// undo label the batch gets. The view is refreshed once at the end.
        /// </summary>
        private void CreateRedact(List<BBRectangleF> pRectangles, bool pScreenSpace, bool pRepresentsText,
            bool pRepresentsImage)
        {
            DocumentCanvas aActiveDocumentCanvas = ActiveDocumentCanvas;

            DocumentContext aActiveDocView = aActiveDocumentCanvas.DocumentContext;
            if (aActiveDocView == null)
                return;

            int aCount = pRectangles.Count;
            // An empty list returns here, before any batch is opened, so a batch is never left
            // empty.
            if (aCount == 0)
                return;

            // Marking text or image for more than one piece can make the undo stack come out as confusing to the user.
            // So batch it up for undo purposes.
            bool aBatchUpdate = aCount > 1;
            if (aBatchUpdate)
            {
                if (pRepresentsText)
                    BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, CoreLoc.Translated.StrFeatureMarkTextForRedaction,
                        aActiveDocView.GetPagePosition());
                else if (pRepresentsImage)
                    BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, CoreLoc.Translated.StrMarkImageForRedaction,
                        aActiveDocView.GetPagePosition());
                else
                    BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, CoreLoc.Translated.StrFeatureMarkForRedaction,
                        aActiveDocView.GetPagePosition());
            }

            // The finally block ends the batch even if adding or rebuilding an annotation throws
            // partway through the list.
            try
            {
                foreach (BBRectangleF aRectangle in pRectangles)
                {
                    // Each redact is created from the current temporary annotation, so it picks up
                    // the properties set there.
                    var aRedact =
                        aActiveDocView.ActivePage.Annotations.Add(
                            AnnotationTypeEnu.Redact, Redline.Core.TempAnnotation as AnnotationRedact) as
                            AnnotationRedact;

                    BBRectangleF aTempBBRect = aRectangle;
                    if (pScreenSpace)
                        aTempBBRect = aActiveDocumentCanvas.ScreenToPDF(aRectangle);

                    // Every rectangle is inflated by 0.5 on both axes, whatever its source, before
                    // it is assigned.
                    aTempBBRect.Inflate(0.5f, 0.5f);
                    // Text and image rectangles keep their exact bounds. Only hand-drawn
                    // rectangles go through grid snapping.
                    if (pRepresentsText || pRepresentsImage)
                        aRedact.RectangleF = aTempBBRect;
                    else
                        aRedact.RectangleF = UnitsManager.GetSnapRectanglePDF(aActiveDocumentCanvas, aTempBBRect);

                    // Rebuild runs after the rectangle is set, so the appearance reflects the
                    // final bounds.
                    aRedact.Rebuild();

                    // With dynamic defaults on, each new redact becomes the default annotation for
                    // the ones after it.
                    if (Revu.Application.DynamicDefault)
                        Revu.Application.DefaultsManager.SetDefaultAnnotation(aRedact, true);
                }
            }
            finally
            {
                // End the batch update if we started it
                if (aBatchUpdate)
                    BatchAnnotationManager.End(Redline.Core.ActiveDocument);
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(aActiveDocView.Document, RefreshFlags.Flatten);
        }

        /// <summary>
        /// Recreates the redact template on the temp page only when CheckCleanTempAnnotation
        /// returns true. CreateRedact passes that template to every Add.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (CheckCleanTempAnnotation<AnnotationRedact>())
            {
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations
                    .Add(AnnotationTypeEnu.Redact, null);
                Redline.Core.TempAnnotation.Rebuild();
            }
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
