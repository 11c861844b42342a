/*
 * Provides editor commands for the main window, all working through the shared InputManager, the
 * active document context and the named DockTabs. GetControlPointCursor picks the cursor for a
 * hovered control point, and SwitchToNextLikeRichTextAnnotation moves focus to the next annotation
 * of the same type on the page. Space, destination and file-attachment commands change the
 * document inside a transaction or batch. Each one is ended on success and cancelled or closed in
 * a finally block. AttachPhotoFromFileToMarkup collects image paths, attaches them under
 * BatchAnnotationManager Begin and End (or Cancel), then runs the success callback and tracks each
 * image. GetManualAlignmentPoints walks a list of documents, activating each one in turn and
 * collecting three alignment points from it.
 */
using PDF = DradeZa;
using Mirilix.Core.Utilities.IO;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Spaces;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;

using BannerInfo = Mirilix.Windows.View.Banner.Info;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs.Markup.Summary;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Revu.Model.Core.ApplicationModel;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using CameraDropDownMode = Mirilix.Framework.View.MarkupButtons.PhotoPreview.CameraDropDownMode;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using static Mirilix.Windows.View.Banner;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    public partial class Revu : Redline, Mirilix.Types.Core.Interfaces.IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        /// <summary>
        /// Checks run in priority order: polygon point subtract and convert cursors, then free-text
        /// leader add and subtract cursors, then the direction-specific move cursors. The first
        /// match wins, so a held modifier key overrides the direction cursor.
        /// </summary>
        internal Cursor GetControlPointCursor(ControlPoint pControlPoint)
        {
            AnnotationPolyBase oAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
            // Point editing cursors apply to a polygon only when it is ungrouped or its
            // Cloud9Friend is set.
            if (oAnnPoly != null)
            {
                if (!oAnnPoly.IsGrouped || oAnnPoly.Cloud9Friend != null)
                {
                    // Subtract is tested before convert, so if SHIFT and CTRL both qualify, the
                    // subtract cursor is shown.
                    if (EditPoly.CanSubtractPoint(ActiveDocumentCanvas, pControlPoint, InputManager.SHIFTDown, false, InputManager))
                        return CursorManager.PointSubtract;

                    if (EditPoly.CanConvertPoint(pControlPoint, InputManager.CTRLDown, false, InputManager))
                        return CursorManager.PointConvert;
                }
            }

            // Both leader checks use the SHIFT state, and add is tested first, so when both pass
            // the add cursor wins.
            if (pControlPoint.Annotation is AnnotationFreeText)
            {
                if (EditFreeTextBox.CanAddLeader(pControlPoint, InputManager.SHIFTDown))
                    return CursorManager.PointAdd;
                if (EditFreeTextBox.CanSubtractLeader(pControlPoint, InputManager.SHIFTDown))
                    return CursorManager.PointSubtract;
            }

            // The 45-degree cases map to the unsuffixed diagonal cursors, and any cursor type not
            // listed falls through to the generic move cursor below.
            switch (pControlPoint.CursorType)
            {
                case ControlPoint.CursorTypeEnum.LeftRight:
                    return CursorManager.MovePointLeftRight;
                case ControlPoint.CursorTypeEnum.UpDown:
                    return CursorManager.MovePointUpDown;
                case ControlPoint.CursorTypeEnum.NE_SW_15:
                    return CursorManager.MovePointNeSw15;
                case ControlPoint.CursorTypeEnum.NE_SW_30:
                    return CursorManager.MovePointNeSw30;
                case ControlPoint.CursorTypeEnum.NE_SW_45:
                    return CursorManager.MovePointNeSw;
                case ControlPoint.CursorTypeEnum.NE_SW_60:
                    return CursorManager.MovePointNeSw60;
                case ControlPoint.CursorTypeEnum.NE_SW_75:
                    return CursorManager.MovePointNeSw75;
                case ControlPoint.CursorTypeEnum.NW_SE_15:
                    return CursorManager.MovePointNwSe15;
                case ControlPoint.CursorTypeEnum.NW_SE_30:
                    return CursorManager.MovePointNwSe30;
                case ControlPoint.CursorTypeEnum.NW_SE_45:
                    return CursorManager.MovePointNwSe;
                case ControlPoint.CursorTypeEnum.NW_SE_60:
                    return CursorManager.MovePointNwSe60;
                case ControlPoint.CursorTypeEnum.NW_SE_75:
                    return CursorManager.MovePointNwSe75;
                case ControlPoint.CursorTypeEnum.Rotation:
                    return CursorManager.MovePointRotation;
            }
            return AInteraction.CURSOR_MOVE_POINT_ALL;
        }

        /// <summary>
        /// Cycles to the next annotation on the same page whose runtime type matches the current
        /// one exactly, wrapping past the end of the list. It then makes that annotation the active
        /// and input annotation. Popups cycle only among the page's popups, and when a popup is
        /// chosen, its parent markup is activated instead.
        /// </summary>
        internal void SwitchToNextLikeRichTextAnnotation(Annotation pCurrentAnnot)
        {
            List<Annotation> oAllAnnotationsOrPopups = null;
            // Only the page's popups go into the list when starting from a popup, so other
            // annotation types never interrupt the cycle.
            if(pCurrentAnnot is AnnotationPopup)
            {
                oAllAnnotationsOrPopups = new List<Annotation>();
                foreach(AnnotationPopup oAnnPopup in pCurrentAnnot.Page.Annotations.Popups)
                    oAllAnnotationsOrPopups.Add(oAnnPopup);
            }
            else
                oAllAnnotationsOrPopups = new List<Annotation>(pCurrentAnnot.Page.Annotations);

            // If the annotation is not in the list, IndexOf gives -1 and nothing changes.
            int nCurrBasedOnTypeIndex = oAllAnnotationsOrPopups.IndexOf(pCurrentAnnot);
            if (nCurrBasedOnTypeIndex >= 0)
            {
                Annotation oNextAnnotationBasedOnType = null;
                // The loop stops on an exact GetType match, so subclasses do not count. For
                // example, with [A:Line, B:Text, C:Line], starting at C goes to index 3, wraps to
                // 0 and stops at A. Starting at B visits C and A and comes back to B, which yields
                // null.
                do
                {
                    nCurrBasedOnTypeIndex++;
                    if (nCurrBasedOnTypeIndex >= oAllAnnotationsOrPopups.Count)
                        nCurrBasedOnTypeIndex = 0;
                    oNextAnnotationBasedOnType = oAllAnnotationsOrPopups[nCurrBasedOnTypeIndex];
                    if (oNextAnnotationBasedOnType == pCurrentAnnot)
                    {
                        oNextAnnotationBasedOnType = null;
                        break;
                    }
                } while (oNextAnnotationBasedOnType.GetType() != pCurrentAnnot.GetType());

                // Null means no other annotation of the same type exists, and the active
                // annotation is left as it was.
                if (oNextAnnotationBasedOnType != null)
                {
                    bool bPopup = false;
                    if (oNextAnnotationBasedOnType is AnnotationPopup)
                    {
                        // The popup is swapped for its PopupParent so the document activates the
                        // owning markup, and ShowPopup then opens that markup's popup.
                        oNextAnnotationBasedOnType = (oNextAnnotationBasedOnType as AnnotationPopup).PopupParent;
                        bPopup = true;
                    }
                    DocumentContext oDC = ActiveDocumentCanvas.DocumentContext;
                    if (oDC != null)
                    {
                        oDC.ActiveAnnotation = oNextAnnotationBasedOnType;
                        InputManager.CurrentInputAnnotation = oNextAnnotationBasedOnType;
                        if (bPopup)
                        {
                            InputManager.SetDefaultInteraction();
                            ShowPopup(oNextAnnotationBasedOnType as AnnotationMarkup);
                        }
                        else
                        {
                            // The current interaction is reset before jumping and initialized
                            // again afterwards, so it starts fresh on the newly active markup.
                            InputManager.CurrentInteraction.Reset();
                            oDC.JumpToMarkup(oNextAnnotationBasedOnType);
                            InputManager.CurrentInteraction.Init();
                            AnnotationMarkup oAnnMarkup = oNextAnnotationBasedOnType as AnnotationMarkup;
                            if (oAnnMarkup != null)
                            {
                                // The rich text's character count is passed as the cursor
                                // position, placing the edit cursor at the end index of the text.
                                int nRichTextCharCount = oAnnMarkup.RichText.Count;
                                EditTextManager.ActiveEditor.UpdateCursor(nRichTextCharCount, -1, true);
                            }
                        }
                    }
                }
            }
        }

        public void Activate()
        {
            m_oRevuControl.Activate();
        }

        /// <summary>
        /// Runs only for documents backed by a DMS document. It refreshes that document's tab
        /// headers and then the file, bookmark, layer and property tabs. The Properties tab reloads
        /// its file properties from ActiveDocument, not from pDocument.
        /// </summary>
        internal void RefreshDMSStatus(DradeZa.Document pDocument)
        {
            if (pDocument != null && pDocument.DMSDocument != null)
            {
                foreach (PDFTabHeaderControl oTabHeader in GetPDFTabHeaders(pDocument))
                {
                    oTabHeader.Refresh();
                }

                DockTabs["File Manager"].Refresh();
                (DockTabs["Bookmarks"] as Mirilix.Framework.Tabs.DockTabBookmarks).RefreshDisplay();
                (DockTabs["Layers"] as Mirilix.Framework.Tabs.DockTabLayers).RefreshDisplay();
                (DockTabs["Properties"] as DockTabProperties).LoadFileProperties(ActiveDocument);
                (DockTabs["Properties"] as DockTabProperties).RefreshDisplay();                
                // Signatures and Stitching are checked with IsLoaded first, so they are refreshed
                // only when already loaded.
                if (DockTabs.IsLoaded("Signatures"))
                    (DockTabs["Signatures"] as Mirilix.Framework.Tabs.DockTabSignatures).RefreshDocument(pDocument);

                if (DockTabs.IsLoaded("Stitching"))
                    (DockTabs["Stitching"] as Tabs.DockTabStitching).RefreshDocument(pDocument);

                RefreshDisplay();
            }
        }

        internal async Task CreateAreaMeasurementFromSpace()
        {
            // Uses the spaces currently selected through SpacesClipboardUtil together with the
            // active page and the active context and scale models. The two true flags are passed
            // through as they are.
            await SpacesMeasurement.CreateAreaMeasurement(SpacesClipboardUtil.GetSelectedSpaces(),
                ActivePage, RevuContextModel.ActiveDocumentContextModel, RevuContextModel.ActiveScaleModel,
                true, true, InputManager);
        }

        /// <summary>
        /// Works only when spaces are editable and the Spaces tab is selected. It gathers the
        /// selected spaces of every page in the selected space's document and shows the properties
        /// dialog. On OK, it applies only the fields the dialog marks as set, inside one batch
        /// space transaction per page.
        /// </summary>
        internal void SpaceProperties()
        {
            Mirilix.Framework.Tabs.DockTabSpaces spacesTab = DockTabs["Spaces"] as Mirilix.Framework.Tabs.DockTabSpaces;
            if (CanEditSpaces() && IsSelected(spacesTab))
            {
                DocumentContext dc = ActiveDocumentContext;
                if (dc == null)
                    return;

                Space selectedSpace = GetSelectedSpace(spacesTab);
                if (selectedSpace != null)
                {
                    // Every page gets an entry, even with an empty list, so pages without a
                    // selection still open and close an empty batch transaction.
                    Dictionary<Page, List<Space>> pageAndSpaceSelectedList = new Dictionary<Page, List<Space>>();
                    foreach (Page page in selectedSpace.Document.DocCatalog.Pages)
                    {
                        List<Space> spaceSelectedList = GetSelectedSpacesInPage(spacesTab, page);
                        pageAndSpaceSelectedList[page] = spaceSelectedList;
                    }

                    Tabs.Spaces.DialogSpaceProperties dsp = new Tabs.Spaces.DialogSpaceProperties(pageAndSpaceSelectedList, _messageManager);
                    if (dsp.ShowDialog(ParentWindow) == DialogResult.OK)
                    {
                        foreach (Page page in pageAndSpaceSelectedList.Keys)
                        {
                            List<Space> spaces = pageAndSpaceSelectedList[page];
                            try
                            {
                                // nameChanged is reset for each page, but once it turns true it
                                // stays true. Captions are then updated after that space and every
                                // later space on the same page.
                                var nameChanged = false;
                                page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);
                                foreach (Space space in spaces)
                                {
                                    if (dsp.NameSet)
                                    {
                                        if (!String.Equals(space.Title, dsp.SpaceName))
                                        {
                                            nameChanged = true;
                                        }

                                        // The title is assigned whenever the name is set, even
                                        // when it is unchanged; the comparison only drives the
                                        // caption update.
                                        space.Title = dsp.SpaceName;
                                    }
                                    if (dsp.ColorSet)
                                        space.Color = dsp.Color.ToBBColor();
                                    if (dsp.OpacitySet)
                                        space.Opacity = dsp.SpaceOpacity;
                                    // Each space is rebuilt right after its own edits, before the
                                    // next space is changed.
                                    space.Rebuild();

                                    // If name changed, then update space name in measurement captions
                                    if (nameChanged) MeasurementHelpers.UpdateSpaceNamesInCaptions(page);
                                }
                            }
                            finally
                            {
                                // The transaction is closed in finally, so a failure on one space
                                // still ends the page's batch before the exception leaves the
                                // loop.
                                page.EndBatchSpaceTransaction();
                            }
                        }
                        // The viewport is refreshed once, after all pages are written.
                        DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.Viewport);
                    }
                }
            }
        }

        /// <summary>
        /// A missing Spaces tab counts as not selected.
        /// </summary>
        private bool IsSelected(Mirilix.Framework.Tabs.DockTabSpaces dts)
        {
            return dts?.IsSelected ?? false;
        }

        /// <summary>
        /// Never returns null: a null tab or page gives an empty list. Each of the page's spaces is
        /// handed to the tab together with the same list, so results gather across the whole page.
        /// </summary>
        private static List<Space> GetSelectedSpacesInPage(Mirilix.Framework.Tabs.DockTabSpaces dts, Page page)
        {
            List<Space> spaceSelectedList = new List<Space>();
            if (dts == null || page == null)
                return spaceSelectedList;

            foreach (Space space in page.Spaces)
            {
                dts.ProcessFindSelectedSpaces(space, spaceSelectedList);
            }

            return spaceSelectedList;
        }

        /// <summary>
        /// Returns null when the default interaction cannot be restored or there is no active
        /// document. The dialog runs inside a transaction, which is ended when it reports success
        /// and cancelled otherwise, including when it throws. The view is refreshed either way.
        /// </summary>
        internal string AddDestination()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return null;
            Document oDoc = ActiveDocument;
            if (oDoc == null)
                return null;

            string sDestName = null;
            bool bSuccess = false;
            try
            {
                oDoc.TransactionStart(CoreLoc.Translated.StrAddDestination, DocTransRebuildEnum.none, null);
                bSuccess = DialogDestination.GetDestination(oDoc, out sDestName, _messageManager);
            }
            finally
            {
                if (bSuccess)
                    oDoc.TransactionEnd();
                else
                    oDoc.TransactionCancel(true);
                DoViewRefresh(oDoc, GraphicsUtil.RefreshFlags.None);
            }
            // The name is whatever the dialog's out parameter produced, and it is returned even
            // when bSuccess is false.
            return sDestName;
        }

        internal void AttachPhotoFromCameraToMarkup(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, Action pOnSuccess, Action pOnClose)
        {
            // All four handlers are subscribed before Begin, so any capture raised after the
            // window opens is handled. Images, videos and audio are each attached to pAnnMarkup
            // through CameraCapture's static helpers, which receive pOnSuccess.
            CameraCapture cameraCapture = new CameraCapture(pAnnMarkup);
            cameraCapture.OnClose += () =>
            {
                // pOnClose is optional; the null-conditional call skips it when no callback was
                // given.
                pOnClose?.Invoke();
            };

            cameraCapture.OnImageCaptured += (image) =>
            {
                CameraCapture.AttachImage(image, pAnnMarkup, pDocumentContext, pOnSuccess);
            };

            cameraCapture.OnVideoCaptured += (filepath) =>
            {
                CameraCapture.AttachVideo(filepath, pAnnMarkup, pDocumentContext, pOnSuccess);
            };
            
            cameraCapture.OnAudioCaptured += (filepath) =>
            {
                CameraCapture.AttachAudio(filepath, pAnnMarkup, pDocumentContext, pOnSuccess);
            };

            // The capture window's file dialogs use the program's document manager (Redline.Core's, this one).
            cameraCapture.Begin(CameraDropDownMode.Capture);
        }

        /// <summary>
        /// isCanceled is shared by the outer method, the progress dialog's cancel handler and the
        /// processing lambda. The outer finally calls pOnCanceled whenever it ends up true,
        /// including the early returns from the dialogs.
        /// </summary>
        internal void AttachPhotoFromFileToMarkup(IWin32Window pOwner, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, Action pOnSuccess, Action pOnCanceled)
        {
            bool isCanceled = false;
            try
            {
                List<string> imagePaths = new List<string>();

                // Allow user to select one or more image from file system or Mirilix Studio
                List<ADMSDocument> oSelectedDocs = null;
                // OK takes the local file names of the chosen DMS documents. Retry falls back to
                // the standard file dialog, and Cancel stops. Any other result, or OK with no
                // documents, leaves imagePaths empty and continues, so an empty batch runs and
                // pOnSuccess still fires.
                DialogResult selectMethodResult = this.DMSManager.OpenFilesDialog(pOwner, null, true, true, false, false, Mirilix.Framework.DMS.DMSFileFilterType.Image, out oSelectedDocs);
                switch (selectMethodResult)
                {
                    case DialogResult.OK:
                        if (oSelectedDocs != null && oSelectedDocs.Count > 0)
                        {
                            foreach (var doc in oSelectedDocs)
                                imagePaths.Add(doc.LocalFileName);
                        }
                        break;
                    case DialogResult.Retry:
                        // The shared dialog's file name is cleared and its filter is swapped for
                        // image files. The original filter is restored in finally, so other users
                        // of the dialog get it back even after cancel or an error.
                        OpenFileDialog openDialog = OpenFileDialog;
                        openDialog.FileName = String.Empty;
                        string currentFilter = openDialog.Filter;
                        try
                        {
                            openDialog.Filter = CoreLoc.Translated.StrFilterImageFiles;
                            if (openDialog.ShowDialog(pOwner) == DialogResult.OK)
                            {
                                imagePaths.AddRange(openDialog.FileNames);
                            }
                            else
                            {
                                isCanceled = true;
                                // Returning from inside the try still runs the outer finally,
                                // which raises pOnCanceled.
                                return;
                            }
                        }
                        finally
                        {
                            openDialog.Filter = currentFilter;
                        }
                        break;
                    case DialogResult.Cancel:
                        isCanceled = true;
                        return;
                }

                List<ProcessedImage> processedImageList = new List<ProcessedImage>();

                DialogProgressViewModel dialogProgress = new DialogProgressViewModel(String.Empty, true, 0, 100);
                dialogProgress.Owner = pOwner;
                // Cancelling only sets the flag; the loop checks it before each image, so the
                // image being processed at that moment still finishes.
                dialogProgress.OnProgressCancel += (DialogProgressViewModel pDialogProgress) =>
                {
                    isCanceled = true;
                };

                // Opens one batch annotation operation for the document, puts the markup into
                // edit, attaches each image in order and rebuilds the markup once. The finally
                // step ends or cancels the batch and warns about 360 images.
                DialogProgressViewModel.ProgressProcess progressProcessing = (DialogProgressViewModel pDialogProgress) =>
                {
                    bool is360 = false;
                    try
                    {
                        this.BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrCapture, pDocumentContext.GetPagePosition());
                        pAnnMarkup.Edit();

                        int index = 1;
                        int imageCount = imagePaths.Count;
                        // Each image adds 1/(count+1), so the loop stops short of full progress
                        // and the finalizing step supplies the last share. For example, with 3
                        // images each adds 0.25, reaching 0.75 before Progress is set to 1.
                        float incValue = (float)1 / (float)(imagePaths.Count + 1);
                        float progress = 0f;
                        foreach (var imagePath in imagePaths)
                        {
                            if (isCanceled)
                                break;

                            // Post-increment shows "1 of N" for the first image.
                            pDialogProgress.Message = String.Format(CoreLoc.Translated.StrPageXofY, index++, imageCount);
                            ProcessedImage processedImage = ProcessAndAttachImage(pAnnMarkup, imagePath);
                            processedImageList.Add(processedImage);
                            // Is360 is nullable; IsNotNullAndTrue treats null as false, and the OR
                            // keeps is360 true once any image qualifies.
                            is360 |= processedImage.Is360.IsNotNullAndTrue();

                            progress += incValue;
                            pDialogProgress.Progress = progress;
                        }

                        pAnnMarkup.Rebuild();
                    }
                    finally
                    {
                        pDialogProgress.Message = CoreLoc.Translated.StrFinalizing;
                        // A cancel undoes the whole batch, including images attached before the
                        // cancel. An exception that is not a cancel still reaches End, keeping the
                        // images attached before it.
                        if (isCanceled)
                            this.BatchAnnotationManager.Cancel(pDocumentContext.Document);
                        else
                            this.BatchAnnotationManager.End(pDocumentContext.Document);

                        pDialogProgress.Progress = 1;

                        // The warning runs even after a cancel or an error, and it is based only
                        // on the images processed so far.
                        this.WarnNonEntitled360Images(pOwner, is360);
                    }
                };

                // A single image is processed directly on the calling thread without starting the
                // progress task; any other count goes through RunProgressTask.
                if (imagePaths.Count == 1)
                {
                    progressProcessing.Invoke(dialogProgress);
                }
                else
                {
                    dialogProgress.OnProgressProcess += progressProcessing;
                    dialogProgress.RunProgressTask();
                }
                if (isCanceled)
                    return;
                // The success callback runs before tracking, and tracking covers only the images
                // actually processed when no cancel occurred.
                pOnSuccess?.Invoke();
                foreach (var i in processedImageList)
                    TrackImageAttachment(i);
            }
            finally
            {
                if (isCanceled) pOnCanceled?.Invoke();
            }
        }

        internal void CaptureSummary()
        {
            // Returns without a dialog when the default interaction cannot be restored or no
            // document is active; the dialog result is ignored.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;
            DocumentContext docContext = ActiveDocumentContext;
            if (docContext == null)
                return;
            DialogCaptureSummary dlg = new DialogCaptureSummary(docContext.Document);
            dlg.ShowDialog(ParentWindow);
        }

        /// <summary>
        /// Processes an image that has been selected to be attached as an image to a camera markup.
        /// Because of this any process must be done in a way that we can easily detect and read
        /// processing happening on the original image and the metadata it contains.  This essentially
        /// means before the image is downsized.
        /// </summary>
        private ProcessedImage ProcessImageForAttachment(string pFileName)
        {
            // Defaults describe the untouched source: width and height of -1 mean not read, Is360
            // null means unknown, and Downsample is Original. On failure, Exception holds the
            // exception's type name instead of rethrowing.
            ProcessedImage oProcessedImage = new ProcessedImage
            {
                IsTemporary = false,
                ImagePath = pFileName,
                Is360 = null,
                Width = -1,
                Height = -1,
                Downsample = APreferences.CameraToolResolutionEnu.Original,
                Exception = null
            };

            // Use source may need to just return until we detect if it is a 360 image.
            if (WinPreferencesBase.Keg.CaptureImageResolution == APreferences.CameraToolResolutionEnu.Original)
            {
                // In this branch the file is only read, through a read-only stream with embedded
                // colour management and image validation turned off. The source path is always
                // returned, and no copy is made.
                try
                {
                    using (System.IO.Stream oStream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName).OpenFile(BBFileMode.Open, BBFileAccess.Read))
                    {
                        using (Image oBitmap = Image.FromStream(oStream, false, false))
                        {
                            oProcessedImage.Is360 = oBitmap.Is360Image();
                            oProcessedImage.Width = oBitmap.Width;
                            oProcessedImage.Height = oBitmap.Height;
                            oProcessedImage.PixelFormat = oBitmap.PixelFormat;
                        }
                    }
                }
                catch (Exception oException)
                {
                    // A read failure is reported and recorded, and the result still points at the
                    // source file with -1 dimensions.
                    PDFUtil.Report.Err("Revu.API", "Failed to detect image resolution", oException);
                    oProcessedImage.Exception = oException.GetType().ToString();
                }

                return oProcessedImage;
            }

            // Open image and resize if needed
            try
            {
                // Only these extensions enter the resize path; anything else, ".tif" included,
                // returns the source path with -1 dimensions and Is360 null.
                string sExtension = Path.GetExtension(pFileName).ToLower();
                if (sExtension == ".bmp" || sExtension == ".gif" || sExtension == ".png" || sExtension == ".tiff" || sExtension == ".jpg" || sExtension == ".jpeg")
                {
                    // Image.FromFile keeps the source file locked until the image is disposed, and
                    // the using block releases it before any return.
                    using (Image oBitmap = Image.FromFile(pFileName))
                    {
                        oProcessedImage.Width = oBitmap.Width;
                        oProcessedImage.Height = oBitmap.Height;
                        oProcessedImage.Is360 = oBitmap.Is360Image();
                        oProcessedImage.PixelFormat = oBitmap.PixelFormat;

                        // Bitmap resize doesn't preserve indexed pixel formats nor does it preserve 'unknown'.  Both will
                        // potentially change the resultant picture if we continue.
                        switch (oBitmap.PixelFormat)
                        {
                            // These formats return with their dimensions filled in but the source
                            // path kept, because resizing would change them.
                            case PixelFormat.Undefined:
                            case PixelFormat.Indexed:
                            case PixelFormat.Format1bppIndexed:
                            case PixelFormat.Format4bppIndexed:
                            case PixelFormat.Format8bppIndexed:
                            case PixelFormat.Format16bppArgb1555:
                            case PixelFormat.Format16bppGrayScale:
                                return oProcessedImage;
                            default:
                                // No further processing if it is within the current threshold
                                int imageWidth = oBitmap.Width;
                                int imageHeight = oBitmap.Height;
                                // Any resolution other than Medium or High keeps the 320 pixel
                                // limit. Only width is compared, so a narrow but very tall image
                                // is not resized.
                                int maxWidth = 320;
                                switch (APreferences.Keg.CaptureImageResolution)
                                {
                                    case APreferences.CameraToolResolutionEnu.Medium:
                                        maxWidth = 640;
                                        break;
                                    case APreferences.CameraToolResolutionEnu.High:
                                        maxWidth = 1280;
                                        break;
                                }

                                // Images at or below the limit are used as they are.
                                if (imageWidth <= maxWidth)
                                    return oProcessedImage;

                                // The copy keeps the source file name, in its own new folder
                                // under the temp folder.
                                string tempImageDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                                // A fresh GUID folder per copy lets two sources with the same file
                                // name be resized without overwriting each other.
                                System.IO.Directory.CreateDirectory(tempImageDir);
                                string tempImagePath = Path.Combine(tempImageDir, Path.GetFileName(pFileName));

                                // Create resized copy in temp folder
                                float sizingRatio = (float)maxWidth / (float)imageWidth;
                                // Height keeps the aspect ratio and is truncated. For example, a
                                // 4000x3000 image at High gives a ratio of 1280/4000 = 0.32 and a
                                // size of 1280x960.
                                int newHeight = ((int)(imageHeight * sizingRatio));
                                // The copy keeps the source pixel format. Graphics.FromImage
                                // cannot draw onto indexed formats, which is one more reason those
                                // formats returned earlier.
                                using (Bitmap newBitmap = new Bitmap(maxWidth, newHeight, oBitmap.PixelFormat))
                                {
                                    using (Graphics gr = Graphics.FromImage(newBitmap))
                                    {
                                        // Bicubic high-quality interpolation is used because the
                                        // image is always being shrunk at this point.
                                        gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                        gr.DrawImage(oBitmap, 0, 0, maxWidth, newHeight);
                                    }
                                    newBitmap.Save(tempImagePath);
                                }

                                // Copy properties
                                System.IO.File.SetCreationTime(tempImagePath, System.IO.File.GetCreationTime(pFileName));
                                // Creation, last-write and last-access times are copied from the
                                // source so the copy's file times match it.
                                System.IO.File.SetLastWriteTime(tempImagePath, System.IO.File.GetLastWriteTime(pFileName));
                                System.IO.File.SetLastAccessTime(tempImagePath, System.IO.File.GetLastAccessTime(pFileName));

                                // Resized image is used
                                oProcessedImage.IsTemporary = true;
                                // IsTemporary marks ImagePath as a copy in the temp folder, and
                                // Downsample records the resolution level that produced it.
                                oProcessedImage.ImagePath = tempImagePath;
                                oProcessedImage.Downsample = APreferences.Keg.CaptureImageResolution;

                                return oProcessedImage;
                        }
                    }
                }

                return oProcessedImage; // Do nothing
            }
            catch (Exception oException)
            {
                // The result fields are replaced only after the copy is complete, so after any
                // failure ImagePath still names the source file.
                PDFUtil.Report.Err(oException);
                oProcessedImage.Exception = oException.GetType().ToString();
                return oProcessedImage;
            }
        }

        /// <summary>
        /// Returns true when there is no session or after leaving it, and false when a session
        /// exists but its leave command cannot run. The leave runs under the progress dialog with a
        /// 2000 ms timeout, and the outcome of leaving does not change the returned true.
        /// </summary>
        public bool CheckClosingSession()
        {
            if (StudioManager.Instance.StudioViewModel.SessionViewModel.Session != null)
            {
                if (StudioManager.Instance.StudioViewModel.SessionViewModel.LeaveSessionCommand.CanExecute(null))
                {
                    DialogStudioProgress.RunProgress(CoreLoc.Translated.StrLeaveSession, false, delegate
                    {
                        // Continue to await this task for up to two seconds, but do not block.
                        StudioManager.Instance.StudioViewModel.SessionViewModel.LeaveSessionCommand.ExecuteAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    }, this.DMSManager, iTimeoutMS: 2000);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public bool HasActiveProjects()
        {
            // True when the Studio view model lists at least one active project.
            return Mirilix.Windows.Tabs.Studio.StudioManager.Instance.StudioViewModel.ActiveProjects.Any();
        }

        /// <summary>
        /// Success is judged by whether ActiveProjects is empty after the leave call finishes, not
        /// by anything the call returns.
        /// </summary>
        public async Task<bool> LeaveActiveProjects()
        {
            await Mirilix.Windows.Tabs.Studio.StudioManager.Instance.StudioViewModel.LeaveActiveProjects(false);
            return Mirilix.Windows.Tabs.Studio.StudioManager.Instance.StudioViewModel.ActiveProjects.Count == 0;
        }

        /// <summary>
        /// Visits each document item in order, activates its tab and page, shows an instruction
        /// banner and asks for three points. The first document's points and page rotation are
        /// passed to later GetPoints calls. A cancel at any document clears AlignPoints on every
        /// item. It returns false only when a tab is missing or an exception occurs, and true
        /// otherwise.
        /// </summary>
        public bool GetManualAlignmentPoints(List<IPageRangeAlignedDocItem> pPageRangeDocs, bool pShowInstructions, out string oMessage)
        {
            bool bDocsDiffer = false;
            oMessage = null;
            bool bCanceled = false;
            int nFirstDocRotation = 0;
            List<BBPointF> oFirstDocPointsList = null;
            foreach (IPageRangeAlignedDocItem oPRADocItem in pPageRangeDocs)
            {
                DocumentContext oCurrDC = Core.ActiveDocumentContext;
                if (oCurrDC == null || oCurrDC.Document != oPRADocItem.Document)
                {
                    // If the item's document is not active, its first visible tab is found and
                    // activated, switching workspace only when needed; without a tab the method
                    // fails with the generic error.
                    PDFTabHeaderControl oTabHeader = Application.MainWorkspaceContainerControl.TryGetTabFirstVisible(oPRADocItem.Document);
                    if (oTabHeader == null)
                    {
                        oMessage = CoreLoc.Translated.ErrStrUnexpectedError;
                        return false;
                    }
                    if (oTabHeader.WorkspaceControl != Application.ActiveWorkspaceControl)
                        Application.MainWorkspaceContainerControl.DoActivate(oTabHeader.WorkspaceControl);
                    oTabHeader.WorkspaceControl.ActiveTabHeader = oTabHeader;
                }

                DocumentContext oDC = Core.ActiveDocumentContext;
                // A preview page selects that page when needed; without one, page 0 is used.
                if (oPRADocItem?.PreviewPage != null)
                {
                    if (oDC.ActivePageIndex != oPRADocItem.PreviewPage.Index)
                        oDC.SetActivePageIndex(oPRADocItem.PreviewPage.Index);
                }
                else
                {
                    // only if the page is not a preview and we are attempting to get anchor points for legacy
                    oDC.SetActivePageIndex(0);
                }

                // The banner's ESC button resets InputManager to the default interaction.
                BannerInfo bannerToShow = new BannerInfo()
                {
                    buttons = ButtonsEnu.None,
                    closeButtonText = CoreLoc.Translated.StrESC,
                    closeButtonEventHandler = (object sender, EventArgs eventArgs) =>
                    {
                        InputManager.SetDefaultInteraction();
                    }
                };
                bannerToShow.message = pShowInstructions ? CoreLoc.Translated.StrManualCompareInstructions : CoreLoc.Translated.StrManualCompareInstructions2;
                oDC.BannerInfo = bannerToShow;
                oDC.ShowBanner = true;

                oDC.DocumentView.DocumentCanvas.LightRefresh(true);
                // Cleared after the first document, so later documents show the second message.
                // With two documents and true passed in, the first shows
                // StrManualCompareInstructions and the second shows StrManualCompareInstructions2.
                pShowInstructions = false;
                try
                {
                    DradeZa.Page oPage;
                    BBPointF[] pPoints;
                    // Three points are requested; on the first document the reference list is
                    // still null and the rotation is 0.
                    if (Application.GetPoints(3, false, out oPage, oFirstDocPointsList, nFirstDocRotation, oPRADocItem.IsTarget, out pPoints, true))
                    {
                        if (oFirstDocPointsList == null)
                        {
                            // The reference list is copied from pPoints before RotatePoints is
                            // called on the array, and the first page's Rotate value is stored
                            // with it.
                            oFirstDocPointsList = new List<BBPointF>(pPoints);
                            nFirstDocRotation = oPage.Rotate;
                        }

                        if (!oPRADocItem.IsTarget)
                            oPage.RotatePoints(pPoints, true);
                        // Set once any item's range was anything other than exactly the picked
                        // page. For example, a range of pages [0, 1] with page 0 picked has a
                        // count of 2, so it differs.
                        bDocsDiffer = bDocsDiffer || (oPRADocItem.Pages.Count != 1 || oPRADocItem.Pages[0] != oPage.Index);
                        oPRADocItem.AlignPoints = pPoints;
                        // The item's range is narrowed to the page where its points were picked.
                        oPRADocItem.ForceRangeToSinglePage(oPage.Index);
                    }
                    else
                    {
                        bCanceled = true;
                        break;
                    }
                }
                catch (Exception oException)
                {
                    PDFUtil.Report.Err(oException, "Unexpected error during manual alignment points interaction");
                    oMessage = CoreLoc.Translated.ErrStrUnexpectedError;
                    return false;
                }
                finally
                {
                    // The banner is hidden after each document whether points were picked,
                    // cancelled or failed.
                    oDC.DocumentView.HideAllSimilarBanners();
                }
            }

            // A cancel clears the points and returns true with no message; if the ranges differ,
            // the reset message is returned for the caller to show.
            if (bCanceled)
            {
                foreach (IPageRangeAlignedDocItem oPRADocItem in pPageRangeDocs)
                    oPRADocItem.AlignPoints = null;
            }
            else if (bDocsDiffer)
            {
                oMessage = CoreLoc.Translated.StrManualAlignResetPageRangeMessage;
                return true; // message emitted to caller
            }

            return true;
        }
    }
}
