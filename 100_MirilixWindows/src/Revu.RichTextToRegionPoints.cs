/*
 * Partial part of Revu that holds editor commands run against the active document and the shared
 * InputManager. The commands cover cycling to the next annotation of the same type, refreshing
 * dock tabs after a DMS change, batch-editing selected spaces, adding a destination inside a
 * document transaction, and attaching camera or file images to a markup. Many commands first reset
 * input with SetDefaultInteractionAndClearInputFlags and stop if that fails. File attachments go
 * from a picker, through a progress batch wrapped in BatchAnnotationManager Begin/End or Cancel,
 * to a success callback and then TrackImageAttachment. The last group leaves studio sessions and
 * collects alignment points or a region for page-range items by activating each document's tab and
 * showing a banner while the user picks.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.Dialogs.Markup.Summary;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Spaces;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Banner;
using Mirilix.Windows.View.Input.Spaces;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Windows
{
    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        /// <summary>
        /// Cycles to the next annotation on the same page whose runtime type exactly equals the
        /// current one's, wrapping past the end. Popups are searched only among the page's popups.
        /// Other annotations are searched among all page annotations. Example: with five
        /// candidates, the current one at index 3 and the next match at index 1, the loop visits 4,
        /// wraps to 0, then stops at 1.
        /// </summary>
        internal void SwitchToNextLikeRichTextAnnotation(Annotation pCurrentAnnot)
        {
            var list = (List<Annotation>)null;
            if (pCurrentAnnot is AnnotationPopup pCurrentAnnot1)
            {
                // Popups are copied into a list typed as Annotation so IndexOf and the type
                // comparison below work on one list type.
                list = new List<Annotation>();
                foreach (var item in pCurrentAnnot1.Page.Annotations.Popups)
                {
                    var annotation = (Annotation)item;
                    list.Add(annotation);
                }
            }
            else
            {
                list = new List<Annotation>(pCurrentAnnot.Page.Annotations);
            }
            var index1 = list.IndexOf(pCurrentAnnot);
            // An annotation missing from its own page's list has no position to step from, so
            // nothing changes.
            if (index1 < 0)
                return;
            Annotation target = (Annotation)null;
            // GetType equality matches only the exact runtime type, not subclasses. Reaching the
            // current annotation again means a full lap found no match. If the list holds only the
            // current annotation, the first step wraps straight back to it.
            do
            {
                index1++;
                if (index1 >= list.Count)
                {
                    index1 = 0;
                }
                target = list[index1];
                if (target == pCurrentAnnot)
                {
                    target = (Annotation)null;
                    break;
                }
            } while (!target.GetType().Equals(pCurrentAnnot.GetType()));
            if (target == null)
                return;
            var flag = target is AnnotationPopup;
            if (flag)
            {
                // A popup cannot be the active annotation here. Its parent markup is made active
                // and used for display instead.
                target = (target as AnnotationPopup).PopupParent;
            }
            var activeDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            // Returning here leaves the active annotation and input state untouched.
            if (activeDocumentContext == null)
                return;
            activeDocumentContext.ActiveAnnotation = target;
            this.InputManager.CurrentInputAnnotation = target;
            if (flag)
            {
                // For popups, input goes back to the default interaction and the parent's popup is
                // shown, with no jump to the markup.
                this.InputManager.SetDefaultInteraction();
                this.ShowPopup(target as AnnotationMarkup, false);
            }
            else
            {
                // The current interaction is reset before the view jumps and initialised again
                // after, so it restarts on the new target.
                this.InputManager.CurrentInteraction.Reset();
                activeDocumentContext.JumpToMarkup(target);
                this.InputManager.CurrentInteraction.Init();
                if (target is AnnotationMarkup annotationMarkup)
                {
                    // Passes the count of rich-text entries, putting the edit cursor after the
                    // last one. For example, 12 entries puts it at 12.
                    var length = annotationMarkup.RichText.Count;
                    EditTextManager.ActiveEditor.UpdateCursor(length, -1, true);
                }
            }
        }

        /// <summary>
        /// Delegates activation to the hosted m_oRevuControl.
        /// </summary>
        public void Activate()
        {
            this.m_oRevuControl.Activate();
        }

        /// <summary>
        /// Only documents with a DMS document get a refresh. Every tab header showing the document
        /// is redrawn, then a fixed set of dock tabs. Properties are reloaded from ActiveDocument,
        /// which can differ from pDocument.
        /// </summary>
        internal void RefreshDMSStatus(Document pDocument)
        {
            if (pDocument == null || pDocument.DMSDocument == null)
                return;
            foreach (var tabHeader in this.GetPDFTabHeaders(pDocument))
            {
                tabHeader.Refresh();
            }
            this.DockTabs["File Manager"].Refresh();
            (this.DockTabs["Bookmarks"] as DockTabBookmarks).RefreshDisplay();
            (this.DockTabs["Layers"] as DockTabLayers).RefreshDisplay();
            (this.DockTabs["Properties"] as DockTabProperties).LoadFileProperties(ActiveDocument);
            (this.DockTabs["Properties"] as DockTabProperties).RefreshDisplay();
            // Signatures is refreshed only when already loaded; the other tabs are looked up
            // directly by name.
            if (this.DockTabs.IsLoaded("Signatures"))
            {
                (this.DockTabs["Signatures"] as DockTabSignatures).RefreshDocument(pDocument);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Builds an area measurement from the spaces SpacesClipboardUtil reports as selected, on
        /// the active page, using the active document and scale models.
        /// </summary>
        internal async Task CreateAreaMeasurementFromSpace()
        {
            await SpacesMeasurement.CreateAreaMeasurement(SpacesClipboardUtil.GetSelectedSpaces(), ActivePage, RevuContextModel.ActiveDocumentContextModel, RevuContextModel.ActiveScaleModel, true, true, this.InputManager);
        }

        /// <summary>
        /// Runs only when spaces are editable and the Spaces dock tab is selected. Gathers the
        /// tab's selected spaces for every page of the chosen space's document, shows the
        /// properties dialog, and on OK applies the set fields page by page inside batch space
        /// transactions.
        /// </summary>
        internal void SpaceProperties()
        {
            DockTabSpacesOld dts = (DockTabs["Spaces"] as DockTabSpacesOld);
            if (this.CanEditSpaces() && this.IsSelected(dts))
            {
                DocumentContext dc = this.ActiveDocumentContext;
                if (dc == null)
                {
                    return;
                }
                Space space = this.GetSelectedSpace(dts);
                if (space != null)
                {
                    // Every page gets an entry, even with an empty selection, so the apply loop
                    // below opens and ends a batch on pages with nothing to change.
                    Dictionary<Page, List<Space>> selected = new Dictionary<Page, List<Space>>();
                    foreach (Page page in space.Document.DocCatalog.Pages)
                    {
                        List<Space> pageSelection = Revu.GetSelectedSpacesInPage(dts, page);
                        selected[page] = pageSelection;
                    }
                    DialogSpaceProperties dlg = new DialogSpaceProperties(selected, this._messageManager);
                    if (dlg.ShowDialog(this.ParentWindow) == System.Windows.Forms.DialogResult.OK)
                    {
                        foreach (Page page in selected.Keys)
                        {
                            List<Space> pageSelection = selected[page];
                            try
                            {
                                // The flag is per page and stays true once set. If the first of
                                // three spaces is renamed, captions are updated after each of the
                                // three.
                                bool updateSpaceDisplayNames = false;
                                page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);
                                foreach (Space selectedSpace in pageSelection)
                                {
                                    // Only fields the dialog reports as set are applied. A name
                                    // assigned equal to the current title does not trigger a
                                    // caption update.
                                    if (dlg.NameSet)
                                    {
                                        if (!String.Equals(selectedSpace.Title, dlg.SpaceName))
                                        {
                                            updateSpaceDisplayNames = true;
                                        }
                                        selectedSpace.Title = dlg.SpaceName;
                                    }
                                    if (dlg.ColorSet)
                                    {
                                        selectedSpace.Color = dlg.Color.ToBBColor();
                                    }
                                    if (dlg.OpacitySet)
                                    {
                                        selectedSpace.Opacity = dlg.SpaceOpacity;
                                    }
                                    // Each space is rebuilt after its properties change, inside
                                    // the page's batch.
                                    selectedSpace.Rebuild();
                                    if (updateSpaceDisplayNames)
                                    {
                                        MeasurementHelpers.UpdateSpaceNamesInCaptions(page);
                                    }
                                }
                            }
                            finally
                            {
                                // The batch always ends, even if applying a property throws
                                // partway through the page.
                                page.EndBatchSpaceTransaction();
                            }
                        }
                        // One drawing-only refresh runs after all pages, not one per page.
                        this.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.UpdateDrawingsOnly);
                    }
                }
            }
        }

        /// <summary>
        /// A missing Spaces tab counts as not selected.
        /// </summary>
        private bool IsSelected(DockTabSpacesOld dts)
        {
            return dts?.IsSelected ?? false;
        }

        /// <summary>
        /// Returns an empty list when the tab or page is null. Otherwise each top-level space on
        /// the page is handed to the tab, which appends the selected ones to the shared list.
        /// </summary>
        private static List<Space> GetSelectedSpacesInPage(DockTabSpacesOld dts, Page page)
        {
            List<Space> selection = new List<Space>();
            if (dts == null || page == null)
            {
                return selection;
            }
            foreach(Space s in page.Spaces)
            {
                dts.ProcessFindSelectedSpaces(s, selection);
            }
            return selection;
        }

        /// <summary>
        /// Returns the link text chosen in the destination dialog, or null when input can't be
        /// reset or no document is active. The dialog runs inside a page-only-rebuild transaction
        /// that is kept only if the dialog reports completion.
        /// </summary>
        internal string AddDestination()
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return null;
            }
            Document activeDocument = ActiveDocument;
            if (activeDocument == null)
            {
                return null;
            }
            var pLinkText = (string)null;
            // Starting false means an exception from TransactionStart or the dialog takes the
            // cancel path in the finally block.
            var complete = false;
            try
            {
                activeDocument.TransactionStart(CoreLoc.Translated.StrAddDestination, DocTransRebuildEnum.PageOnly);
                complete = DialogDestination.GetDestination(activeDocument, out pLinkText, _messageManager);
            }
            finally
            {
                if (complete)
                {
                    activeDocument.TransactionEnd();
                }
                else
                {
                    activeDocument.TransactionCancel(true);                    
                }
                // The view is refreshed whether the transaction was kept or cancelled.
                DoViewRefresh(activeDocument);
            }
            return pLinkText;
        }

        /// <summary>
        /// Wires each capture result to the matching CameraCapture attach helper for the same
        /// markup and context. pOnSuccess is passed on to them, and closing the capture window
        /// calls pOnClose.
        /// </summary>
        internal void AttachPhotoFromCameraToMarkup(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, Action pOnSuccess, Action pOnClose)
        {
            var cam = new CameraCapture(pAnnMarkup);
            cam.OnClose += () => { pOnClose?.Invoke(); };
            cam.OnImageCaptured += (System.Drawing.Image pImage) => { CameraCapture.AttachImage(pImage, pAnnMarkup, pDocumentContext, pOnSuccess); };
            cam.OnVideoCaptured += (string pFilepath) => { CameraCapture.AttachVideo(pFilepath, pAnnMarkup, pDocumentContext, pOnSuccess); };
            cam.OnAudioCaptured += (string pFilepath) => { CameraCapture.AttachAudio(pFilepath, pAnnMarkup, pDocumentContext, pOnSuccess); };
            cam.Begin(CameraDropDownMode.Capture, DMSManager);
        }

        /// <summary>
        /// Lets the user pick images, attaches them to the markup in one annotation batch, then
        /// calls pOnSuccess and tracks each result. pOnCanceled runs from the outer finally on any
        /// cancel path: a Cancel result, dismissing the fallback dialog, or cancelling the progress
        /// dialog.
        /// </summary>
        internal void AttachPhotoFromFileToMarkup(System.Windows.Forms.IWin32Window pOwner, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, Action pOnSuccess, Action pOnCanceled)
        {
            var isCanceled = false;
            try
            {
                // The DMS dialog's result picks the branch: OK uses the returned documents' local
                // files, Retry falls back to the shared OpenFileDialog, and Cancel aborts. Any
                // other result continues with an empty path list.
                var result = this.DMSManager.OpenFilesDialog(pOwner, null, true, true, false, false, DMSFileFilterType.Image, out var selectedFiles);
                var imagePaths = new List<string>();
                switch (result)
                {
                    case System.Windows.Forms.DialogResult.OK:
                        {
                            // OK with no files still runs the batch below over an empty list.
                            if (selectedFiles != null && selectedFiles.Count > 0)
                            {
                                foreach (ADMSDocument selectedFile in selectedFiles)
                                {
                                    imagePaths.Add(selectedFile.LocalFileName);
                                }
                            }
                            break;
                        }
                    case System.Windows.Forms.DialogResult.Retry:
                        {
                            System.Windows.Forms.OpenFileDialog dlg = this.OpenFileDialog;
                            // Clears any file name left over from an earlier use of the shared
                            // dialog.
                            dlg.FileName = string.Empty;
                            var initialFilter = dlg.Filter;
                            try
                            {
                                dlg.Filter = Mirilix.Core.Localization.CoreLoc.Translated.StrFilterImageFiles;
                                if (dlg.ShowDialog(pOwner) != System.Windows.Forms.DialogResult.OK)
                                {
                                    isCanceled = true;
                                    return;
                                }
                                imagePaths.AddRange(dlg.FileNames);
                            }
                            finally
                            {
                                // The shared dialog's filter is restored whether the user picked
                                // files or cancelled.
                                dlg.Filter = initialFilter;
                            }

                            break;
                        }
                    case System.Windows.Forms.DialogResult.Cancel:
                        {
                            isCanceled = true;
                            return;
                        }
                }

                List<ProcessedImage> processedImageList = new List<ProcessedImage>();
                var progress = new DialogProgressViewModel("")
                {
                    Owner = pOwner
                };
                // Cancelling sets the captured flag. The loop checks it before each file, and the
                // finally block uses it to choose Cancel over End.
                progress.OnProgressCancel += (DialogProgressViewModel pDialogProgress) =>
                {
                    isCanceled = true;
                };
                // The whole selection becomes one BatchAnnotationManager batch: the markup enters
                // edit mode, each file goes through ProcessAndAttachImage, and the markup is
                // rebuilt once after the loop.
                var processBatch = new DialogProgressViewModel.ProgressProcess((DialogProgressViewModel pDialogProgress) =>
                {
                    var containsSpherical = false;
                    try
                    {
                        this.BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrCapture, pDocumentContext.GetPagePosition());
                        pAnnMarkup.Edit();
                        int pageNum = 1;
                        int fileCount = imagePaths.Count;
                        // Divides progress into n + 1 steps so the bar doesn't reach full before
                        // finalising. With 3 files each step is 0.25, the loop ends at 0.75, and
                        // the finally block sets 1.
                        float progressIncrement = 1f / (imagePaths.Count + 1);
                        float progressValue = 0f;
                        foreach (var file in imagePaths)
                        {
                            if (isCanceled) break;
                            pDialogProgress.Message = String.Format(CoreLoc.Translated.StrPageXofY, pageNum++, fileCount);
                            var imageResult = ProcessAndAttachImage(pAnnMarkup, file);
                            processedImageList.Add(imageResult);
                            // Stays true once any result reports a 360 image, so one warning call
                            // covers the batch.
                            containsSpherical = containsSpherical || imageResult.Is360.IsNotNullAndTrue();

                            progressValue += progressIncrement;
                            pDialogProgress.Progress = progressValue;
                        }
                        pAnnMarkup.Rebuild();
                    }
                    finally
                    {
                        pDialogProgress.Message = CoreLoc.Translated.StrFinalizing;
                        // An exception thrown in the loop leaves isCanceled false, so the batch is
                        // ended and keeps files attached before the failure.
                        if (isCanceled)
                        {
                            this.BatchAnnotationManager.Cancel(pDocumentContext.Document);
                        }
                        else
                        {
                            this.BatchAnnotationManager.End(pDocumentContext.Document);
                        }
                        pDialogProgress.Progress = 1f;
                        // Called after every batch with whether any 360 image was seen.
                        this.WarnNonEntitled360Images(pOwner, containsSpherical);
                    }
                });
                // A single file runs inline without starting the progress task; several files run
                // through RunProgressTask.
                if (imagePaths.Count == 1)
                {
                    processBatch(progress);
                }
                else
                {
                    progress.OnProgressProcess += processBatch;
                    progress.RunProgressTask(false);
                }
                // The success callback runs only when the batch was not cancelled. Attachments are
                // tracked only after it returns.
                if (!isCanceled)
                {
                    pOnSuccess?.Invoke();
                    foreach (var processedImage in processedImageList)
                    {
                        TrackImageAttachment(processedImage);
                    }
                }
            }
            finally
            {
                // This check also runs when the attach path throws, so a cancel flag set before
                // the exception still reaches the caller.
                if (isCanceled)
                {
                    pOnCanceled?.Invoke();
                }
            }
        }

        /// <summary>
        /// Resets input, then shows the capture summary dialog modally for the active document with
        /// the Analytics object.
        /// </summary>
        internal void CaptureSummary()
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            DocumentContext activeDocumentContext = this.ActiveDocumentContext;
            if (activeDocumentContext == null)
            {
                return;
            }
            var dlg = new DialogCaptureSummary(activeDocumentContext.Document, Analytics);
            dlg.ShowDialog(this.ParentWindow);
        }

        /// <summary>
        /// Describes the file to attach. By default it is the original path, not temporary, with
        /// size -1 until read. When WinPreferencesBase.Keg keeps capture resolution, only metadata
        /// is read. Otherwise larger images are downscaled to a temporary copy. Failures are
        /// reported and only the exception's type name is stored, never thrown.
        /// </summary>
        private Revu.ProcessedImage ProcessImageForAttachment(string pFileName)
        {
            var result = new Revu.ProcessedImage
            {
                IsTemporary = false,
                ImagePath = pFileName,
                Is360 = null,
                Width = -1,
                Height = -1,
                Downsample = APreferences.CameraToolResolutionEnu.Resolution_SameAsCapture,
                Exception = null,
            };

            if (WinPreferencesBase.Keg.CaptureImageResolution == APreferences.CameraToolResolutionEnu.Resolution_SameAsCapture)
            {
                try
                {
                    // The stream overload is called with embedded colour management and image-data
                    // validation both off, and is used only to read dimensions, pixel format and
                    // the 360 check.
                    using (Stream fileStream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName).OpenFile(BBFileMode.OpenSequentialScan, BBFileAccess.Read))
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(fileStream, false, false))
                    {
                        result.Is360 = image.Is360Image();
                        result.Width = image.Width;
                        result.Height = image.Height;
                        result.PixelFormat = image.PixelFormat;
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err("Revu.API", "Failed to detect image resolution", ex);
                    result.Exception = ex.GetType().ToString();
                }
                return result;
            }

            try
            {
                // Only these lowercased extensions are loaded. Any other file keeps the default
                // result with size -1 and the original path.
                var extension = System.IO.Path.GetExtension(pFileName).ToLower();
                if (
                       extension == ".bmp"
                    || extension == ".gif"
                    || extension == ".png"
                    || extension == ".tiff"
                    || extension == ".jpg"
                    || extension == ".jpeg"
                )
                {
                    using (System.Drawing.Image loadedImage = System.Drawing.Image.FromFile(pFileName))
                    {
                        result.Width = loadedImage.Width;
                        result.Height = loadedImage.Height;
                        result.Is360 = loadedImage.Is360Image();
                        result.PixelFormat = loadedImage.PixelFormat;

                        // GDI+ cannot create a Graphics object on an indexed image, so these
                        // images and the formats listed below are attached at full size.
                        if ((loadedImage.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
                            return result;

                        switch (loadedImage.PixelFormat)
                        {
                            case System.Drawing.Imaging.PixelFormat.Undefined:
                            case System.Drawing.Imaging.PixelFormat.Indexed:
                            case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                            case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                                return result;
                            default:
                                {
                                    int originalWidth = loadedImage.Width;
                                    int originalHeight = loadedImage.Height;

                                    // The target width is 320 unless APreferences.Keg selects HD
                                    // (640) or SD (1280). This setting is read from APreferences,
                                    // while the first check read WinPreferencesBase.
                                    int newWidth = 320;
                                    switch (APreferences.Keg.CaptureImageResolution)
                                    {
                                        case APreferences.CameraToolResolutionEnu.Resolution_HD:
                                            newWidth = 640;
                                            break;
                                        case APreferences.CameraToolResolutionEnu.Resolution_SD:
                                            newWidth = 1280;
                                            break;
                                    }

                                    // Images no wider than the target are never upscaled; the
                                    // original is used.
                                    if (originalWidth <= newWidth)
                                        return result;

                                    // The copy is named after the source file, in its own new
                                    // folder under the temp folder.
                                    string outputDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                                    System.IO.Directory.CreateDirectory(outputDir);
                                    string outputPath = System.IO.Path.Combine(outputDir, System.IO.Path.GetFileName(pFileName));
                                    // Height keeps the aspect ratio and is truncated. A 2560 ×
                                    // 1920 image with a 1280 target gives factor 0.5 and height
                                    // 960.
                                    float scaleFactor = (float)newWidth / originalWidth;
                                    int newHeight = (int)(originalHeight * scaleFactor);

                                    // Create a new bitmap with the calculated size
                                    using (var outputBitmap = new System.Drawing.Bitmap(newWidth, newHeight, loadedImage.PixelFormat))
                                    {
                                        using (System.Drawing.Graphics destGfx = System.Drawing.Graphics.FromImage(outputBitmap))
                                        {
                                            destGfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                            destGfx.DrawImage(loadedImage, 0, 0, newWidth, newHeight);
                                        }

                                        outputBitmap.Save(outputPath);
                                    }

                                    // Preserve the file times in the downscaled copy
                                    System.IO.File.SetCreationTime(outputPath, System.IO.File.GetCreationTime(pFileName));
                                    System.IO.File.SetLastWriteTime(outputPath, System.IO.File.GetLastWriteTime(pFileName));
                                    System.IO.File.SetLastAccessTime(outputPath, System.IO.File.GetLastAccessTime(pFileName));

                                    // Marks the copy as temporary, points the result at it, and
                                    // records which resolution setting produced it.
                                    result.IsTemporary = true;
                                    result.ImagePath = outputPath;
                                    result.Downsample = APreferences.Keg.CaptureImageResolution;
                                    return result;
                                }
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including writing the temp copy, is reported. Fields already filled
                // stay set, and ImagePath remains the original until the copy succeeds.
                PDFUtil.Report.Err(ex);
                result.Exception = ex.GetType().ToString();
                return result;
            }
        }

        /// <summary>
        /// Returns true when there is no studio session or a leave was run. The asynchronous leave
        /// command is waited on synchronously inside a progress dialog. Returns false only when a
        /// session exists but the leave command can't execute.
        /// </summary>
        public bool CheckClosingSession()
        {
            if (StudioManager.Instance.StudioViewModel.SessionViewModel.Session != null)
            {
                if (StudioManager.Instance.StudioViewModel.SessionViewModel.LeaveSessionCommand.CanExecute(null))
                {
                    DialogStudioProgress.RunProgress(CoreLoc.Translated.StrLeaveSession, false, () => StudioManager.Instance.StudioViewModel.SessionViewModel.LeaveSessionCommand.ExecuteAsync(null, false).ConfigureAwait(false).GetAwaiter().GetResult(), this.DMSManager);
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
            // True when the studio view model lists any active project.
            return StudioManager.Instance.StudioViewModel.ActiveProjects.Any();
        }

        /// <summary>
        /// Awaits leaving all active projects, then reports success only if none remain.
        /// </summary>
        public async Task<bool> LeaveActiveProjects()
        {
            await StudioManager.Instance.StudioViewModel.LeaveActiveProjects();
            return StudioManager.Instance.StudioViewModel.ActiveProjects.IsEmpty;
        }

        /// <summary>
        /// Walks the items in order. For each one it brings its document's tab forward, shows its
        /// preview page, and asks for 3 points. The first item's points and page rotation are
        /// passed to later GetPoints calls. Returns false only for a missing tab or an exception. A
        /// user cancel returns true with cleared points and no message.
        /// </summary>
        public bool GetManualAlignmentPoints(List<IPageRangeAlignedDocItem> pPageRangeDocs, bool pShowInstructions, out string oMessage)
        {
            var hasChanges = false;
            oMessage = null;
            bool isCanceled = false;
            var firstRotation = 0;
            List<BBPointF> firstPoints = null;
            foreach (var pageRangeAlignedDocItem in pPageRangeDocs)
            {
                // Tabs are switched only when another document is active. The first visible tab
                // for the document is activated in its workspace.
                var initialDocumentContext = Revu.Core.ActiveDocumentContext;
                if (initialDocumentContext == null || initialDocumentContext.Document != pageRangeAlignedDocItem.Document)
                {
                    var tabHeader = Revu.Application.MainWorkspaceContainerControl.TryGetTabFirstVisible(pageRangeAlignedDocItem.Document);
                    if (tabHeader == null)
                    {
                        oMessage = CoreLoc.Translated.ErrStrUnexpectedError;
                        return false;
                    }
                    if (tabHeader.WorkspaceControl != Revu.Application.ActiveWorkspaceControl)
                    {
                        Revu.Application.MainWorkspaceContainerControl.DoActivate(tabHeader.WorkspaceControl);
                    }
                    tabHeader.WorkspaceControl.ActiveTabHeader = tabHeader;
                }
                var documentContext = Revu.Core.ActiveDocumentContext;
                // Items without a preview page start on page 0.
                if (pageRangeAlignedDocItem?.PreviewPage != null)
                {
                    if (documentContext.ActivePageIndex != pageRangeAlignedDocItem.PreviewPage.Index)
                    {
                        documentContext.SetActivePageIndex(pageRangeAlignedDocItem.PreviewPage.Index);
                    }
                }
                else
                {
                    documentContext.SetActivePageIndex(0);
                }
                documentContext.BannerInfo = new Info
                {
                    buttons = ButtonsEnu.None,
                    closeButtonText = CoreLoc.Translated.StrESC,
                    closeButtonEventHandler = (object sender, EventArgs eventArgs) => this.InputManager.SetDefaultInteraction(),
                    message = pShowInstructions ? CoreLoc.Translated.StrManualCompareInstructions : CoreLoc.Translated.StrManualCompareInstructions2,

                };
                documentContext.ShowBanner = true;
                documentContext.DocumentView.DocumentCanvas.LightRefresh(true);
                // The full instructions show only for the first item; later items get the second
                // message.
                pShowInstructions = false;
                try
                {
                    if (Revu.Application.GetPoints(3, false, out var page, firstPoints, firstRotation, pageRangeAlignedDocItem.IsTarget, out var points))
                    {
                        // The first success is copied before RotatePoints runs on the same list,
                        // so later calls see the unrotated points.
                        if (firstPoints == null)
                        {
                            firstPoints = new List<BBPointF>(points);
                            firstRotation = page.Rotate;
                        }
                        // Points are rotated only for non-target items; target item points are
                        // stored as returned.
                        if (!pageRangeAlignedDocItem.IsTarget)
                        {
                            page.RotatePoints(points, true);
                        }
                        // A change is flagged when the item's range was anything other than
                        // exactly the picked page. Pages [2, 3] with page 2 picked gives true; [2]
                        // with page 2 picked gives false.
                        hasChanges |= pageRangeAlignedDocItem.Pages.Count != 1 || pageRangeAlignedDocItem.Pages[0] != page.Index;
                        pageRangeAlignedDocItem.AlignPoints = points;
                        // After the points are stored, the item's range is narrowed to the picked
                        // page.
                        pageRangeAlignedDocItem.ForceRangeToSinglePage(page.Index);
                    }
                    else
                    {
                        // A cancel stops the walk; later items are not visited.
                        isCanceled = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e, "Unexpected error during manual alignment points interaction");
                    oMessage = CoreLoc.Translated.ErrStrUnexpectedError;
                    return false;
                }
                finally
                {
                    // Banners are hidden after every item, including when GetPoints throws.
                    documentContext.DocumentView.HideAllSimilarBanners();
                }
            }
            // A cancel clears AlignPoints on every item, even ones already filled, and the call
            // still returns true with a null message.
            if (isCanceled)
            {
                foreach (var pageRangeAlignedDocItem in pPageRangeDocs)
                {
                    pageRangeAlignedDocItem.AlignPoints = null;
                }
            }
            else if (hasChanges)
            {
                // Tells the caller that page ranges were reset to single pages.
                oMessage = CoreLoc.Translated.StrManualAlignResetPageRangeMessage;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Brings the item's document tab forward, shows its preview page, and asks the user for a
        /// region. On success the region is stored and the range narrowed to the chosen page. There
        /// is no page-0 fallback here, so PreviewPage must be set.
        /// </summary>
        public bool GetRegionPoints(IPageRangeAlignedDocItem pPageRangeItem, out string oMessage)
        {
            var initialDocumentContext = Revu.Core.ActiveDocumentContext;
            oMessage = null;
            if (initialDocumentContext == null || initialDocumentContext.Document != pPageRangeItem.Document)
            {
                var tabHeader = Revu.Application.MainWorkspaceContainerControl.TryGetTabFirstVisible(pPageRangeItem.Document);
                if (tabHeader == null)
                {
                    oMessage = CoreLoc.Translated.ErrStrUnexpectedError;
                    return false;
                }
                if (tabHeader.WorkspaceControl != Revu.Application.ActiveWorkspaceControl)
                {
                    Revu.Application.MainWorkspaceContainerControl.DoActivate(tabHeader.WorkspaceControl);
                }
                tabHeader.WorkspaceControl.ActiveTabHeader = tabHeader;
            }
            var documentContext = Revu.Core.ActiveDocumentContext;
            // Compares page objects rather than indexes before switching pages.
            if (documentContext.ActivePage != pPageRangeItem.PreviewPage)
            {
                documentContext.SetActivePageIndex(pPageRangeItem.PreviewPage.Index);
            }
            documentContext.BannerInfo = new Info
            {
                buttons = ButtonsEnu.None,
                closeButtonText = CoreLoc.Translated.StrESC,
                closeButtonEventHandler = (object sender, EventArgs eventArgs) => this.InputManager.SetDefaultInteraction(),
                message = CoreLoc.Translated.StrSelectRegionInstructions,
            };
            documentContext.ShowBanner = true;
            documentContext.DocumentView.DocumentCanvas.LightRefresh(true);
            try
            {
                if (Revu.Application.GetRegion(out Page page, out BBPointF[] points, false))
                {
                    pPageRangeItem.Region = points;
                    pPageRangeItem.ForceRangeToSinglePage(page.Index);
                    return true;
                }
                // A cancelled region pick returns false with a null message, unlike the
                // missing-tab case, which sets an error message.
                return false;
            }
            finally
            {
                // The banner is hidden whether the pick succeeds, is cancelled, or throws.
                documentContext.DocumentView.HideAllSimilarBanners();
            }
        }
    }
}
