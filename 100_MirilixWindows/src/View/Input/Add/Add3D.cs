/*
 * Runs the interaction that places new 3D annotations and reopens existing ones for editing. A
 * double-click on the page looks for image rectangles under the cursor and passes the first one,
 * as a screen rectangle, to OnSelectGeneric. OnSelectGeneric shows Dialog3DAddContent for that
 * area, filled from U3D clipboard data when such data is available. A double-click on an existing
 * 3D annotation reopens the dialog with that annotation's scene. Both paths wrap the dialog in a
 * BatchAnnotationManager batch that is ended on OK and cancelled otherwise, and both then refresh
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Core.PDF;
using Mirilix.Windows.View;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    public class Add3D : AddField
    {
        private readonly IShowMessage _messageManager;

        public Add3D(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _messageManager = messageManager;
        }

        /// <summary>
        /// Denies the interaction when the flags or their document are missing; otherwise it needs
        /// comment permission and a document that is not remote.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }
            Document lDocument = pDocSecurityFlags.Document;
            if (lDocument == null)
            {
                return false;
            }
            return pDocSecurityFlags.CanComment && !lDocument.IsRemote;
        }

        /// <summary>
        /// Works together with AllowEditMode, which admits only Annotation3D instances into this
        /// edit mode.
        /// </summary>
        protected override string EditMode
        {
            get
            {
                return "Edit3D";
            }
        }

        protected override bool AllowEditMode(Annotation pAnn)
        {
            return pAnn is Annotation3D;
        }

        /// <summary>
        /// Text selection is turned off while this interaction is active.
        /// </summary>
        protected override bool AllowTextSelect
        {
            get
            {
                return false;
            }
        }

        public override bool SelectMarkupAfterPaste
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Makes 3D annotations selectable on the active canvas for as long as the mode lasts;
        /// ExitMode turns this back off, so the two calls must stay paired.
        /// </summary>
        protected override void EnterMode()
        {
            this.ActiveDocumentCanvas.Annotation3DSelectabilityChanged(true);
        }

        protected override void ExitMode()
        {
            this.ActiveDocumentCanvas.Annotation3DSelectabilityChanged(false);
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            return pAnnotation is Annotation3D;
        }

        public override string Message
        {
            get
            {
                return CoreLoc.Translated.StrAdd3DMsg;
            }
        }

        /// <summary>
        /// Runs the base handling first, then, only for 3D annotations, opens an edit batch and
        /// shows the dialog with the annotation's current scene.
        /// </summary>
        internal override void ProcessFieldDoubleClick(MouseEventArgs e, DocumentContext pPDFTabInfo, Annotation pAnnotation)
        {
            base.ProcessFieldDoubleClick(e, pPDFTabInfo, pAnnotation);
            var lAnnotation3D = pAnnotation as Annotation3D;
            if (lAnnotation3D != null)
            {
                var lSuccess = false;
                // The finally block closes the batch even if the dialog throws. If Init fails, the
                // dialog is never shown, lSuccess stays false and the batch is cancelled.
                try
                {
                    BatchAnnotationManager.Begin(lAnnotation3D.Document, CoreLoc.Translated.StrAdd3DMsg, false, default(BatchAnnotationManager.BatchRebuildType), pPDFTabInfo.GetPagePosition(), false);
                    using (var lDialog = new Dialog3DAddContent())
                    {
                        if (lDialog.Init(lAnnotation3D.Scene))
                        {
                            lSuccess = lDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK;
                        }
                    }
                }
                finally
                {
                    if (lSuccess)
                    {
                        BatchAnnotationManager.End(lAnnotation3D.Document);
                    }
                    else
                    {
                        BatchAnnotationManager.Cancel(lAnnotation3D.Document);
                    }
                }

                // After the dialog closes, this interaction is made current again if a different
                // one became active, and then the document view is refreshed.
                if (this.InputManager.CurrentInteraction.Key != "Add3D")
                {
                    this.InputManager.SetCurrentInteraction("Add3D");
                }
                (Redline.Core as IRefreshView).DoViewRefresh(lAnnotation3D.Document, Core.Utilities.GraphicsUtil.RefreshFlags.MarkupNoUpdate);
            }
        }

        /// <summary>
        /// Hit-tests the page's image data at the click point in PDF coordinates and converts the
        /// first rectangle found back to screen space, because OnSelectGeneric expects a screen
        /// rectangle.
        /// </summary>
        public override void DoubleClick(MouseEventArgs e)
        {
            var lDocumentCanvas = this.ActiveDocumentCanvas;
            if (lDocumentCanvas != null)
            {
                var lImageData = lDocumentCanvas.DocumentContext.ActivePage.ImageData;
                List<BBRectangleF> lRects;
                // The null check on ImageData and the count check protect the FindImageRectangles
                // call and the lRects[0] access.
                if (lImageData != null && lImageData.FindImageRectangles(lDocumentCanvas.ScreenToPDF(e.Location.ToBB()), out lRects) && lRects.Count > 0)
                {
                    BBRectangleF lRect = lDocumentCanvas.PDFToScreen(lRects[0]);
                    OnSelectGeneric(lRect, false);
                }
            }

            // Reset runs whether or not an image rectangle was found.
            this.Reset();
        }

        protected override void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
        {
            var lActiveDocumentCanvas = this.ActiveDocumentCanvas;
            DocumentContext lContext = lActiveDocumentCanvas.DocumentContext;
            // Returns before any batch is opened, so no End or Cancel call is needed on this path.
            if (lContext is null)
            {
                return;
            }

            Page lPage = lContext.ActivePage;
            var lPdfRect = lActiveDocumentCanvas.ScreenToPDF(pRectangle);
            var lSuccess = false;

            // Begin is called before the try, so the finally only ever closes a batch that was
            // actually begun.
            BatchAnnotationManager.Begin(lContext.Document, CoreLoc.Translated.StrAdd3DMsg, false, default(BatchAnnotationManager.BatchRebuildType), lContext.GetPagePosition(), false);
            try
            {
                using (var lDialog = new Dialog3DAddContent())
                {
                    // The pattern match succeeds only when the clipboard data carries view data.
                    // The dialog then starts with the copied background colour, render mode,
                    // lighting scheme and view dictionary; in every other case the plain Init
                    // overload is used.
                    if (Mirilix.Windows.Utilities.Redline.U3DClipboardUtil.CanPasteU3D() && Mirilix.Windows.Utilities.Redline.U3DClipboardUtil.GetPasteU3DData()
                        is Mirilix.Windows.Utilities.Redline.U3DClipboardUtil.U3DClipboardDataWithViewData clipboard)
                    {
                        if (lDialog.Init(lContext.Document, lPage.Index, Dialog3DAddContent.Dialog3DType.NewAnnotation, lPdfRect, string.Empty,
                            clipboard.BackgroundColor, clipboard.RenderMode, clipboard.LightingScheme, clipboard.ViewDict))
                        {
                            lSuccess = lDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK;
                        }
                    }
                    else
                    {
                        if (lDialog.Init(lContext.Document, lPage.Index, Dialog3DAddContent.Dialog3DType.NewAnnotation, lPdfRect, string.Empty))
                        {
                            lSuccess = lDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK;
                        }
                    }
                }
            }
            finally
            {
                if (lSuccess)
                {
                    BatchAnnotationManager.End(lContext.Document);
                }
                else
                {
                    BatchAnnotationManager.Cancel(lContext.Document);
                }
            }

            // The default interaction is restored whether the dialog was confirmed or cancelled.
            this.InputManager.SetDefaultInteraction();
            (Redline.Core as IRefreshView).DoViewRefresh(lPage.Document, Core.Utilities.GraphicsUtil.RefreshFlags.MarkupNoUpdate);
        }
    }
}
