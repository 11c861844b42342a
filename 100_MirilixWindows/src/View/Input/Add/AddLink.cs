/*
 * Runs the input mode for adding and editing hyperlink annotations. Entering the mode turns on
 * hyperlink outline display and shows an instruction banner; leaving the mode turns the outlines
 * off and hides the banner. A dragged rectangle, or an image rectangle hit by a double-click, goes
 * to OnSelectGeneric, which creates a link on the active page inside an annotation batch.
 * Double-clicking an existing link goes to ProcessFieldDoubleClick, which replaces that link's
 * click action inside its own batch. Each batch is begun before the work and then ended or
 * cancelled in a finally block, depending on whether an action was obtained.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.Security;
using Mirilix.Windows.Dialogs.Actions;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Support.Annotations;
using ButtonsEnu = Mirilix.Windows.View.Banner.ButtonsEnu;
using Info = Mirilix.Windows.View.Banner.Info;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows;
using Mirilix.Windows.View;
namespace Mirilix.Windows.View.Input.Add
{
    using static Mirilix.Framework.Redline;
    public class AddLink : AddField,IAddAnnotation
    {
        private readonly IShowMessage _messageManager;

        public AddLink(InputManager pInputManager,UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _messageManager = messageManager;
        }

        /// <summary>
        /// Returns false when the flags or their document are null; otherwise the user needs
        /// comment permission and the document must not be remote.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null) return false;
            var document = pDocSecurityFlags.Document;
            if (document == null) return false;
            return pDocSecurityFlags.CanComment && !document.IsRemote;
        }

        protected override string EditMode
        {
            get { return "EditLink"; }
        }

        /// <summary>
        /// Only hyperlinks whose QuadPoints collection is empty qualify for edit mode, so links
        /// with quad points are excluded.
        /// </summary>
        protected override bool AllowEditMode(Annotation pAnn)
        {
            return (pAnn is AnnotationHyperlink && ((pAnn as AnnotationHyperlink).QuadPoints.Count == 0));
        }

        protected override bool AllowMultiSelect
        {
            get { return true; }
        }

        protected override bool AllowTextSelect
        {
            get { return true; }
        }

        public override bool SelectMarkupAfterPaste => false;

        protected override void EnterMode()
        {
            // The flag is static, so it applies to all hyperlink annotations until ExitMode clears
            // it.
            AnnotationHyperlink.SHOW_OUTLINE_MODE = true;
            ShowBanner(Core.ActiveDocumentContext);
        }

        protected override void ExitMode()
        {
            AnnotationHyperlink.SHOW_OUTLINE_MODE = false;
            Core.ActiveDocumentContext.DocumentView.HideAllSimilarBanners();
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            return pAnnotation is AnnotationHyperlink;
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrAddLinkMsg; }
        }

        internal override void ProcessFieldDoubleClick(MouseEventArgs e, DocumentContext pPDFTabInfo, Annotation pAnnotation)
        {
            base.ProcessFieldDoubleClick(e, pPDFTabInfo, pAnnotation);

            var annot = pAnnotation as AnnotationHyperlink;
            if (annot == null) return;
            // Locked or read-only links are skipped, but only after the base double-click handling
            // has already run.
            if (annot.Locked || annot.ReadOnly) return;
            // Declared outside the try so the finally block can choose: a null result, including
            // the early return when the dialog yields no action, cancels the batch instead of
            // ending it.
            AAction updatedAction = null;
            try
            {
                BatchAnnotationManager.Begin(annot.Document, CoreLoc.Translated.StrEditHyperlinkAction, false, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, pPDFTabInfo.GetPagePosition());
                var existingAction = annot.ActionClick;
                updatedAction = ActionsViewModel.GetAction(annot.Document, existingAction, _messageManager);
                if (updatedAction == null) return;
                // Edit is called before the action is replaced, and Rebuild follows the
                // assignment.
                annot.Edit();
                annot.ActionClick = updatedAction;
                annot.Rebuild();
            }
            finally
            {
                if (updatedAction != null)
                    BatchAnnotationManager.End(annot.Document);
                else
                    BatchAnnotationManager.Cancel(annot.Document);
            }
            // These lines run only when an action was applied, because the early return inside the
            // try exits the method after the finally block.
            if (InputManager.CurrentInteraction.Key != "AddLink")
            {
                InputManager.SetCurrentInteraction("AddLink");
            }
            Core.DoViewRefresh(annot.Document);
        }

        /// <summary>
        /// Delete is passed to the clipboard manager; the empty invalid rectangle and the false
        /// result leave any redraw to that call.
        /// </summary>
        protected override bool DeleteKey(out BBRectangleF pInvalidRectPDF)
        {
            Revu.Application.ClipboardManager.DeleteItem();
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }

        /// <summary>
        /// Hit-tests image rectangles on the active page at the click point in PDF coordinates; the
        /// first hit is converted back to screen space, so the new link covers that image. Reset
        /// runs whether or not anything was hit.
        /// </summary>
        public override void DoubleClick(MouseEventArgs e)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            if (canvas != null)
            {
                DradeZa.PDFGraphics.PDFImageData imageData = canvas.DocumentContext.ActivePage.ImageData;
                if (imageData != null && imageData.FindImageRectangles(canvas.ScreenToPDF(e.Location.ToBB()), out List<BBRectangleF> rects) && rects.Count > 0)
                {
                    BBRectangleF rectScreen = canvas.PDFToScreen(rects[0]);
                    OnSelectGeneric(rectScreen, false);
                }
            }
            this.Reset();
        }

        /// <summary>
        /// Text selections do not create the link here; the "SelectedText.Hyperlink" feature is
        /// executed after features are refreshed, and the AddLink interaction stays checked.
        /// </summary>
        protected override void OnSelectText(List<BBRectangleF> pSelectedText)
        {
            Core.RefreshFeatures();
            Core.ActiveDocumentContext.DocumentView.HideAllSimilarBanners();
            Core.FeatureManager["SelectedText.Hyperlink"].Execute();
            InputManager.SetCurrentInteractionChecked("AddLink");
        }

        protected override void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext documentContext = canvas.DocumentContext;
            if (documentContext == null) return;

            Page page = documentContext.ActivePage;
            BBRectangleF pdfRectangle = canvas.ScreenToPDF(pRectangle);
            // The action is read from the temporary annotation before the batch starts; a null
            // here means the user must pick one in the dialog.
            AAction existingAction = (Core.TempAnnotation as AnnotationHyperlink)?.ActionClick;

            BatchAnnotationManager.Begin(documentContext.Document, CoreLoc.Translated.StrAddHyperlink, false, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, documentContext.GetPagePosition());
            try
            {
                AnnotationHyperlink tempAnnot = Core.TempAnnotation as AnnotationHyperlink;
                bool getActionFromDialog = false;
                if (existingAction == null)
                {
                    // The banner is hidden while the dialog is open and shown again only if
                    // AddLink is still the current interaction afterwards.
                    Core.ActiveDocumentContext.DocumentView.HideAllSimilarBanners();
                    existingAction = ActionsViewModel.GetAction(documentContext.Document, existingAction, _messageManager );
                    getActionFromDialog = true;
                    if (InputManager.CurrentInteraction is AddLink)
                    {
                        ShowBanner(Core.ActiveDocumentContext);
                    }
                }
                // Leaving here with no action sends the finally block to Cancel and skips the
                // interaction and refresh steps below.
                if (existingAction == null) return;
                AnnotationHyperlink newAnnot = page.Annotations.Add(AnnotationTypeEnu.Link, tempAnnot) as AnnotationHyperlink;
                // An action taken from the temporary annotation is not assigned here; only an
                // action chosen in the dialog is set explicitly on the new link.
                if (getActionFromDialog)
                {
                    newAnnot.ActionClick = existingAction;
                }

                // Without a temporary annotation, the new link is made borderless.
                if (tempAnnot == null)
                {
                    newAnnot.BorderWidth = 0.0f;
                }

                // The rectangle is set in PDF space, converted from the screen rectangle before
                // the batch began.
                newAnnot.RectangleF = pdfRectangle;
                newAnnot.Rebuild();
                // With dynamic defaults on, each newly created link becomes the default
                // annotation.
                if (Revu.Application.DynamicDefault)
                    Revu.Application.DefaultsManager.SetDefaultAnnotation(newAnnot);
            }
            finally 
            { 
                if (existingAction != null)
                    BatchAnnotationManager.End(documentContext.Document);
                else
                    BatchAnnotationManager.Cancel(documentContext.Document);
            }
           
            InputManager.SetCurrentInteractionChecked("AddLink");
            Core.DoViewRefresh(page.Document);
        }

        /// <summary>
        /// Adds a borderless hyperlink to the temporary page and stores it as Core.TempAnnotation,
        /// but only when CheckCleanTempAnnotation returns true. OnSelectGeneric later reads that
        /// stored annotation for its action and passes it to Add.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (CheckCleanTempAnnotation<AnnotationHyperlink>())
            {
                AnnotationHyperlink annot = Core.TempPage.Annotations.Add(AnnotationTypeEnu.Link, null) as AnnotationHyperlink;
                annot.BorderWidth = 0;
                Core.TempAnnotation = annot;
                annot.Rebuild();
            }
        }

        public bool ShowTempAnnotationInProperties
        {
            get
            {
                DocumentContext documentContext = Core.ActiveDocumentContext;
                // True when there is no active document context, its active annotations are null,
                // or the collection is empty.
                return (documentContext == null || documentContext.ActiveAnnotations == null || documentContext.ActiveAnnotations.Count <= 0);
            }
        }

        /// <summary>
        /// The banner has no buttons, only a close button labelled with the escape text; clicking
        /// it sets the default interaction. The canvas is refreshed afterwards so the banner is
        /// drawn.
        /// </summary>
        private void ShowBanner(DocumentContext documentContext)
        {
            Info info = new Info
            {
                buttons = ButtonsEnu.None,
                closeButtonText = CoreLoc.Translated.StrESC,
                closeButtonEventHandler = (object sender, System.EventArgs eventArgs) =>
                {
                    this.InputManager.SetDefaultInteraction();
                },
                message = CoreLoc.Translated.StrSelectHyperlinkInstructions
            };
           
            documentContext.BannerInfo = info;
            documentContext.ShowBanner = true;
            documentContext.DocumentView.DocumentCanvas.LightRefresh(true);
        }
        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            base.OnBeforeDocumentContextSwitch(pDocumentContextOld, pDocumentContextNew);
            DocumentContext newDC = pDocumentContextNew as DocumentContext;
            // A new context that already shows a banner is left alone; otherwise the old context's
            // banners are hidden and the link banner is shown on the new one.
            if (newDC != null && !newDC.ShowBanner)
            {
                DocumentContext oldDC = pDocumentContextOld as DocumentContext;
                if (oldDC != null)
                {
                    oldDC.DocumentView.HideAllSimilarBanners();
                }
                ShowBanner(newDC);
            }
        }
    }
}
