/*
 * Adds redaction annotations to the active page from three kinds of input. A dragged rectangle
 * becomes one redaction snapped to the grid. A text selection is handed to the
 * "SelectedText.MarkForRedaction" feature. A double-click over an image redacts every image
 * rectangle found under the pointer. CreateRedact is the shared path: it converts screen
 * rectangles to PDF space and inflates them, snaps only plain rectangles, and wraps
 * multi-rectangle adds in a BatchAnnotationManager Begin/End pair before refreshing the view. Each
 * redaction is added with Redline.Core.TempAnnotation, which BuildTempAnnotation prepares on the
 * temp page.
 */
using Mirilix;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.Security;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input.Select;
using System.Collections.Generic;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.Redaction
{
    using Redline = Mirilix.Framework.Redline;

    public class AddRedact : SelectText, IAddAnnotation
    {
        public AddRedact(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) :
            base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        /// <summary>
        /// A null flags object yields false, because null == true is false, so the tool is refused
        /// when no security flags are known.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) => pDocSecurityFlags?.CanComment == true;

        public override string Message => CoreLoc.Translated.StrAddRedactMsg;

        public override void Init()
        {
            // Clears any existing text selection before the base class initializes, so none is
            // carried into redaction mode.
            DeselectAllText(true);
            base.Init();
        }

        public override bool GenericSelectionSupported => true;
        public override bool UseTextBoxAsDefault => false;
        public override bool SupportSnapToGrid => true;
        public override bool InterceptShift => false;
        public override bool IsCursorSupported => false;
        public override bool AllowAnnotationSelection => false;
        public override bool SupportTextContextMenu => false;

        protected override void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
        {
            // A generic selection arrives in screen coordinates, so pScreenSpace is true; because
            // it is neither text nor image, it is snapped to the grid, and a single rectangle
            // never starts a batch.
            CreateRedact(new List<BBRectangleF> { pRectangle }, true, false, false);
        }

        protected override void OnSelectText(List<BBRectangleF> pSelectedText)
        {
            // The rectangles passed in are not used; the feature is enabled and then executed so
            // that it acts on the current text selection.
            Redline.Core.FeatureManager["SelectedText.MarkForRedaction"].Enabled = true;
            Redline.Core.FeatureManager["SelectedText.MarkForRedaction"].Execute();
        }

        public override void DoubleClick(System.Windows.Forms.MouseEventArgs e)
        {
            // The null-conditional also lands here when there is no active page.
            PDFImageData imageData = Redline.Core.ActivePage?.ImageData;
            if (imageData == null)
                return; // no valid page

            List<BBRectangleF> imagesFound;
            // The click is converted to PDF space before the search, so the rectangles found are
            // already in PDF space (pScreenSpace false), and pRepresentsImage keeps them
            // unsnapped.
            if (imageData.FindImageRectangles(ActiveDocumentCanvas.ScreenToPDF((BBPointF)e.Location.ToBB()), out imagesFound))
                CreateRedact(imagesFound, false, false, true);
        }

        /// <summary>
        /// CreateRedact refreshes the view itself whenever it adds redactions.
        /// </summary>
        protected override bool RefreshAfterDoubleClick => false;

        /// <summary>
        /// On mouse move to display cursors if over other annotations
        /// </summary>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
        {
            DocumentContext dc = pDocumentCanvas.DocumentContext;
            if (dc == null)
                return;
            Page lActivePage = dc.ActivePage;

            // Hit-tests the page annotations with a MouseMove trigger at the pointer, using the
            // view rotation and scale times base scale. The annotation reported here replaces the
            // caller's pAnnotation when calling the base method.
            Annotation overAnnotation = lActivePage.Annotations.ProcessTrigger(new DradeZa.Actions.TriggerItem(pDocumentCanvas.ScreenToPDF((BBPointF)e.Location.ToBB()), DradeZa.Actions.TriggerItem.TriggerItemEnu.MouseMove, e.ToBB(), false), dc.Rotation, dc.Scale * Redline.BaseScaleX, dc.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, null);
            base.MouseMove(pDocumentCanvas, e, overAnnotation);
        }

        private void CreateRedact(List<BBRectangleF> pRectangles, bool pScreenSpace, bool pRepresentsText, bool pRepresentsImage)
        {
            DocumentCanvas dsCanvas = ActiveDocumentCanvas;
            DocumentContext dc = dsCanvas.DocumentContext;

            if (dc == null)
                return;

            // An empty list returns before any batch is begun, so Begin and End stay paired.
            int count = pRectangles.Count;
            if (count == 0)
                return;

            // Only multiple rectangles are batched; for example, a double-click that finds three
            // images makes one batch labelled for images, while a single rectangle is added on its
            // own.
            bool isBatch = count > 1;

            if (isBatch)
            {
                // The batch label follows the source, and text takes priority if both flags are
                // set.
                if (pRepresentsText)
                {
                    BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, CoreLoc.Translated.StrFeatureMarkTextForRedaction, dc.GetPagePosition());
                }
                else if (pRepresentsImage)
                {
                    BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, CoreLoc.Translated.StrMarkImageForRedaction, dc.GetPagePosition());

                }
                else
                {
                    BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, CoreLoc.Translated.StrFeatureMarkForRedaction, dc.GetPagePosition());
                }
            }

            // The finally block closes the batch even when adding or rebuilding a redaction
            // throws.
            try
            {
                foreach (BBRectangleF rectangle in pRectangles)
                {
                    AnnotationRedact rect = dc.ActivePage.Annotations.Add(AnnotationTypeEnu.Redact, Redline.Core.TempAnnotation as AnnotationRedact) as AnnotationRedact;

                    BBRectangleF rectangleF = rectangle;
                    if (pScreenSpace)
                        rectangleF = dsCanvas.ScreenToPDF(rectangle);
                    // Inflate grows each side by half a point, so a 100 by 20 rectangle becomes
                    // 101 by 21 before any snapping.
                    rectangleF.Inflate(.5f, .5f); //inflate by a half point so we will not see green lines around the edge of the red at print
                    // for text redaction, the redaction has to fit exactly around the text so let it not be adjusted
                    rect.RectangleF = (pRepresentsText | pRepresentsImage) ? rectangleF : UnitsManager.GetSnapRectanglePDF(dsCanvas, rectangleF);
                    // Rebuild runs after RectangleF is assigned, so it works from the final
                    // bounds.
                    rect.Rebuild();

                    if (Revu.Application.DynamicDefault)
                        Revu.Application.DefaultsManager.SetDefaultAnnotation(rect);
                }
            }
            finally
            {
                // The view refresh after this block runs only when no exception escapes the loop.
                if (isBatch)
                    BatchAnnotationManager.End(Redline.Core.ActiveDocument);
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.AnnotationsChanged);
        }

        /// <summary>
        /// Build a temporary annotation for us in "AddAnnotation" mode
        /// </summary>
        public void BuildTempAnnotation()
        {
            // A new temp redaction is added to the temp page, with no template, only when this
            // check returns true.
            if (CheckCleanTempAnnotation<AnnotationRedact>())
            {
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Redact, null);
                Redline.Core.TempAnnotation.Rebuild();
            }
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
