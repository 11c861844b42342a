/*
 * Drives a modal dialog that collects a target document and a list of source layers, each a
 * document with a page range. With that list it either overlays pages or adds, imports or
 * watermarks layers into the target. Show re-displays the same view model in a loop whenever the
 * dialog closes with CloseSubDialog, so the user can pick alignment points or a region on the main
 * canvas before the dialog returns. Any change to the Layers collection re-derives each layer's
 * role, revalidates the setup into a warning that gates OK, updates whether auto-alignment is
 * selectable and re-renders the preview through LayersPreviewRenderService. Files opened from disk
 * go into a private Documents collection, which is closed only when the dialog finishes without a
 * pending canvas interaction. On OK, ProcessAddLayers runs on a snapshot of the layers and its
 * resulting OC groups are handed back through Show's out parameter.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using WF = System.Windows.Forms;
using Mirilix.Framework.DMS;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Dialogs.Layers
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The dialog counts layers in two ways: the optional target layer, present only in the add,
    /// import and watermark modes, plus the Layers collection. Alignment needs at least two of
    /// these combined.
    /// </summary>
    public class LayersAddViewModel : WindowViewModelWithPositionTracking
    {
        #region Constructor

        private const string KEY_OVERLAY_GET_POINTS_MSG = "OverlayGetPointsMsg";
        /// <summary>
        /// Fallback page size returned by ActivePageWidth and ActivePageHeight when the reference
        /// layer exists but has no current page.
        /// </summary>
        private const int DEFAULT_PAGE_WIDTH = 612;
        private const int DEFAULT_PAGE_HEIGHT = 792;

        /// <summary>
        /// Expression-bodied, so the factory is asked for the analytics worker again on every use
        /// instead of caching it.
        /// </summary>
        private static IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();
        /// <summary>
        /// Non-null only in the AddLayer, WaterMark and ImportLayer modes when a document was
        /// supplied. It is always treated as participant index 0 and as the reference for page
        /// counts and sizing.
        /// </summary>
        private LayerModel targetLayer = null;
        private LayerModel selectedLayer = null;
        private bool addToBackground = false;
        private AlignmentEnum alignmentType = AlignmentEnum.Page;
        /// <summary>
        /// Records which canvas interaction the dialog closed for. Show reads it after a
        /// CloseSubDialog result, OnWindowOpened resets it to None, and OnWindowClosed keeps the
        /// private documents open while it is not None.
        /// </summary>
        private PickPointsInteractionEnum pickPointsInteraction = PickPointsInteractionEnum.None;
        /// <summary>
        /// Kept across a region-picking round trip, so reopening the edit dialog for the same layer
        /// resumes the same edit view model instead of a fresh one.
        /// </summary>
        private LayerEditViewModel layerEditVM = null;
        /// <summary>
        /// Documents known to belong to the page set in the Sets tab. It is replaced wholesale by
        /// AddDocumentsAndPages and extended one at a time by UpdateSetDocuments.
        /// </summary>
        private List<DradeZa.Document> setDocuments = null;
        /// <summary>
        /// Private collection for files opened only for this dialog. It is created lazily by
        /// InitializeDocuments, handed to ProcessAddLayers, and closed in OnWindowClosed.
        /// </summary>
        private DradeZa.Documents documents = null;
        private readonly IShowMessage messageManager;
        private readonly IWinDMSManager dmsManager;
        private WarningMessage warningMessage;
        /// <summary>
        /// Replaced only through PreviewImage, which disposes the previous image first.
        /// </summary>
        private Image previewImage = null;
        /// <summary>
        /// Stored already multiplied by the window scale, so these hold rendering sizes rather than
        /// the raw sizes bound from the view.
        /// </summary>
        private double previewImageWidth = 0;
        private double previewImageHeight = 0;
        /// <summary>
        /// Window scale factors, starting at 1. SetScale uses the ratio between old and new values
        /// to rescale the stored preview size.
        /// </summary>
        private double xWindowSacle = 1;
        private double yWindowSacle = 1;
        /// <summary>
        /// Stays null unless ApplyLayerPages ran. Show copies it into its out parameter whether or
        /// not the dialog was confirmed.
        /// </summary>
        private List<OCGroup> ocGroups;
        private LayersPreviewRenderService layersPreviewRenderService;
        /// <summary>
        /// True while OK processing runs. It suppresses preview rendering and OK re-evaluation so
        /// that changes made during processing do not re-render or re-enable the dialog.
        /// </summary>
        private bool processingOverlay = false;

        /// <summary>
        /// Blocks until the dialog is finished. Only this entry point handles the sub-dialog loop,
        /// so callers that construct the view model directly get no point picking.
        /// </summary>
        public static void Show(DradeZa.Document pDocument, DradeZa.Page pPage, List<int> pSelectedPages, LayerTypeEnum pDialogOverlayType, out List<OCGroup> pOCGroupsList, IShowMessage messageManager, IWinDMSManager dmsManager, List<DradeZa.Document> pDocuments = null, List<DradeZa.Page> pPages = null, List<string> pLayerNames = null)
        {
            // Assigned first so the out parameter is defined. The real value is copied from
            // vm.ocGroups at the end.
            pOCGroupsList = null;
            // One instance serves every pass of the loop, so layers, alignment points, the cached
            // edit view model and opened documents all survive each hide and reopen.
            var vm = new LayersAddViewModel(pDocument, pPage, pSelectedPages, pDialogOverlayType, messageManager, dmsManager, pDocuments, pPages, pLayerNames);
            BBDialogResult result = BBDialogResult.None;
            string manualPoints = null;
            do
            {
                // Logged on each pass, so a single overlay session with two point-picking round
                // trips records three opens and one close.
                if (pDialogOverlayType == LayerTypeEnum.Overlay)
                {
                    Analytics.EventTrack(AnalyticsCategory.Overlay, "Overlay", "Open");
                }
                result = vm.DialogService.ShowModal(vm, true);
                switch (result)
                {
                    case BBDialogResult.OK:
                        if (pDialogOverlayType == LayerTypeEnum.AddLayer)
                        {
                            Analytics.EventTrack(AnalyticsCategory.AddLayerRemakeLayersPages, "AddLayer");
                        }
                        break;
                    // The dialog closed itself through RequestClose in ReAlign or EditLayer so the
                    // user can work on the canvas; what to collect depends on which interaction
                    // was recorded.
                    case BBDialogResult.CloseSubDialog:
                        switch (vm.PickPointsInteraction)
                        {
                            case PickPointsInteractionEnum.AlignPoints:
                                // The collected result comes back as text and is only used as the
                                // warning shown on reopen; the points themselves are gathered by
                                // the application call inside GetManualPoints.
                                manualPoints = vm.GetManualPoints();
                                break;
                            case PickPointsInteractionEnum.SelectRegion:
                                manualPoints = vm.GetRegionPoints();
                                break;
                        }
                        // The text becomes the default warning. If any validation rule fires, that
                        // message replaces it and is forced non-dismissable.
                        vm.CheckAddLayersIntegrity(defaultWarningMessage: manualPoints, pWarningDismissable: true);
                        break;
                }
            } while (result == BBDialogResult.CloseSubDialog);

            if (pDialogOverlayType == LayerTypeEnum.Overlay)
            {
                Analytics.EventTrack(AnalyticsCategory.Overlay, "Overlay", "Close");
            }
            // The document view is refreshed only after a confirmed result; Cancel leaves the
            // canvas untouched.
            if (result == BBDialogResult.OK)
            {
                Redline.Core.RefreshDocument();
            }
            pOCGroupsList = vm.ocGroups;
            // Focus returns to the active canvas whatever the result, including Cancel.
            Redline.Core.ActiveDocumentCanvas.Focus();
        }

        public LayersAddViewModel(DradeZa.Document pDocument, DradeZa.Page pPage, List<int> pSelectedPages, LayerTypeEnum pOverlayType, IShowMessage messageManager, IWinDMSManager dmsManager, List<DradeZa.Document> pDocuments = null, List<DradeZa.Page> pPages = null, List<string> pLayerNames = null) : base(900, 900, .6, Revu.Application.ApplicationHandle)
        {
            // Runs SetWarningMessage with no message, which also re-evaluates OK unless processing
            // is in progress.
            warningMessage = new WarningMessage(() => { SetWarningMessage(); });
            LayerType = pOverlayType;
            Layers = new ObservableCollection<LayerModel>();
            // Subscribed before any layer is added, so the constructor's own additions already
            // receive their role and trigger validation.
            Layers.CollectionChanged += Layers_CollectionChanged;
            // Lookups elsewhere find items with First by AlignmentType, so each enum value must
            // appear exactly once here; the order only sets the display order.
            _alignmentSource = new ObservableCollection<AlignmentTypeItem>
            {
                new AlignmentTypeItem(Mirilix.Core.Localization.CoreLoc.Translated.StrPageAlign, AlignmentEnum.Page),
                new AlignmentTypeItem(Mirilix.Core.Localization.CoreLoc.Translated.StrAutoAlign, AlignmentEnum.Auto),
                new AlignmentTypeItem(Mirilix.Core.Localization.CoreLoc.Translated.StrManualAlign, AlignmentEnum.Manual)
            };

            layerEditVM = null;
            this.addToBackground = false;
            this.setDocuments = null;
            this.documents = null;
            this.alignmentType = AlignmentEnum.Page;
            this.pickPointsInteraction = PickPointsInteractionEnum.None;

            this.dmsManager = dmsManager;
            this.messageManager = messageManager;
            previewImage = null;
            previewImageHeight = 0;
            previewImageWidth = 0;
            xWindowSacle = 1;
            yWindowSacle = 1;
            previewImage = null;
            // Each command's second argument is its CanExecute predicate. The ones built with a
            // lambda that returns true are always enabled.
            RealignCommand = new RelayCommand<object>(ReAlignExec, CanReAlign);
            AddOpenFilesCommand = new RelayCommand<object>(AddOpenFilesExec, CanAddOpenFiles);
            AddFilesCommand = new RelayCommand<object>(AddFilesExec, (param) => true);
            DeleteLayerCommand = new RelayCommand<object>(DeleteSelectedLayer, CanDeleteSelectedLayer);
            EditTargetCommand = new RelayCommand<object>(EditTarget, (param) => true);
            EditLayerCommand = new RelayCommand<object>(EditLayer, CanEditLayer);
            EditLayerDefaultsCommand = new RelayCommand<object>(EditLayerDefaults, (param) => true);

            PreviousPageCommand = new RelayCommand<object>(PreviousPageExec, CanPreviousPageExec);
            NextPageCommand = new RelayCommand<object>(NextPageExec, CanNextPageExec);
            // First shares Previous's predicate and Last shares Next's, so both pairs enable
            // together.
            FirstPageCommand = new RelayCommand<object>(FirstPageExec, CanPreviousPageExec);
            LastPageCommand = new RelayCommand<object>(LastPageExec, CanNextPageExec);

            switch (pOverlayType)
            {
                case LayerTypeEnum.Overlay:
                    // Single-document overlay: used only when no explicit document list was passed
                    // and the document allows extraction and is not a MIP document.
                    if (pDocument != null && pDocument.DocSecurityFlags.CanExtract && pDocuments == null && !pDocument.IsMipDocument)
                    {
                        // ActivePage is still null here because Layers is empty and there is no
                        // target in overlay mode, so the first layer gets no reference page.
                        var layerModel = new LayerModel(this, ActivePage, pDocument, pSelectedPages, pPage != null ? pPage.Index : 0, GetUniqueLayerName(pDocument), GetFirstColorNotUsed(), pForceImportLayers: false, pDLIType: DocumentLayerItem.DLIType.OverlayBase);
                        Layers.Add(layerModel);
                    }
                    else if (pDocuments != null && pPages != null && pSelectedPages != null && pLayerNames != null)
                    {
                        AddDocumentsAndPages(pDocuments, pPages, pSelectedPages, pLayerNames);
                    }
                    break;
                case LayerTypeEnum.AddLayer:
                case LayerTypeEnum.WaterMark:
                case LayerTypeEnum.ImportLayer:
                    if (pDocument != null)
                    {
                        // The target is built with no layer name and a transparent color, and as
                        // DLIType.Target. It is held outside Layers, so the collection handler
                        // never retypes it.
                        targetLayer = new LayerModel(this, null, pDocument, pSelectedPages, pPage != null ? pPage.Index : 0, null, BBColor.Transparent, false, DocumentLayerItem.DLIType.Target);
                    }
                    CheckAddOpenFiles();
                    break;
            }
            // Non-dismissable, so a dialog that opens with too few layers or mismatched pages
            // cannot be confirmed until they are fixed.
            CheckAddLayersIntegrity(pWarningDismissable: false);
            // Created after the layers are added. Until now RefreshPreview's null-conditional call
            // skipped rendering, so each add did not re-render.
            layersPreviewRenderService = new LayersPreviewRenderService(this);
            processingOverlay = false;

            // The preview size is still 0 here, so the call only records the window scale and
            // requests an initial render; it must run after the render service exists because
            // SetScale calls it without a null check.
            SetScale(WindowScaleX, WindowScaleY);

        }

        /// <summary>
        /// Enabled when the furthest-ahead layer is past the first page. For example, preview
        /// indices 0 and 2 still allow Previous.
        /// </summary>
        private bool CanPreviousPageExec(object obj)
        {
            if (Layers.Count > 0)
                return Layers.Max((layer) => layer.PreviewPageIndex) > 0;

            return false;
        }

        /// <summary>
        /// Steps back from the furthest-ahead layer and puts every layer on that index. With
        /// indices 2 and 4, all layers move to 3.
        /// </summary>
        private void PreviousPageExec(object obj)
        {
            if (Layers.Count > 0)
            {
                var prevPageIndex = Layers.Max((layer) => layer.PreviewPageIndex);
                if (prevPageIndex > 0)
                    AlignPagePreview(--prevPageIndex);
                else
                    AlignPagePreview(0);
            }
        }

        private void FirstPageExec(object obj)
        {
            if (Layers.Count > 0)
                AlignPagePreview(0);
        }

        /// <summary>
        /// Enabled while any layer has a page after its current preview page. For example, a 3-page
        /// layer at index 2 and a 5-page layer at index 2 still allows Next.
        /// </summary>
        private bool CanNextPageExec(object obj)
        {
            if (Layers.Count > 0)
                return Layers.Any((layer) => layer.PreviewPageIndex < layer.Pages.Count - 1);

            return false;
        }

        /// <summary>
        /// Moves every layer to one past the furthest-ahead index. With indices 2 and 4, all layers
        /// go to 5.
        /// </summary>
        private void NextPageExec(object obj)
        {
            if (Layers.Count > 0)
            {
                var nextPageIndex = Layers.Max((layer) => layer.PreviewPageIndex);
                AlignPagePreview(++nextPageIndex);
            }
        }

        /// <summary>
        /// Uses the longest layer. With layers of 3 and 7 pages, every layer is set to index 6.
        /// </summary>
        private void LastPageExec(object obj)
        {
            if (Layers.Count > 0)
            {
                var nextPageIndex = Layers.Max((layer) => layer.Pages.Count);
                AlignPagePreview(nextPageIndex - 1);
            }
        }



        #endregion

        #region DocGetPager functions

        /// <summary>
        /// Keeps all layers on the same page index so the preview compares corresponding pages,
        /// then renders once after all are updated.
        /// </summary>
        public void AlignPagePreview(int pIndex)
        {
            if (Layers.Count > 0)
            {
                foreach (var layer in Layers)
                {
                    layer.PreviewPageIndex = pIndex;
                }
            }
            RefreshPreview();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps a participant index to a layer. In the add modes 0 is the target and 1 to Count map
        /// to Layers[i-1]; in overlay mode indices map directly. With AddLayer and two layers, 2
        /// returns Layers[1] and 3 returns null.
        /// </summary>
        internal LayerModel GetLayerPage(int pLayerIndex)
        {
            switch (LayerType)
            {
                case LayerTypeEnum.AddLayer:
                case LayerTypeEnum.WaterMark:
                case LayerTypeEnum.ImportLayer:
                    if (pLayerIndex == 0)
                        return targetLayer;
                    else if (pLayerIndex <= Layers.Count)
                        return Layers[pLayerIndex - 1];
                    break;
                case LayerTypeEnum.Overlay:
                    if (pLayerIndex < Layers.Count)
                        return Layers[pLayerIndex];
                    break;
            }
            return null;
        }

        /// <summary>
        /// Makes sure the layer's document is open in the main application before it is used on the
        /// canvas. It returns false only when reopening fails. Documents that already have a
        /// context in the main application are left untouched and report true.
        /// </summary>
        private bool TransferDocumentFromTemp(LayerModel pLayer)
        {
            if (Redline.Core.FindDocumentContext(pLayer.Document) == null)
            {
                var admsDocItem = pLayer.Document.DMSDocument as ADMSDocument;
                // A page-set document that the private collection does not hold as inactive is
                // activated in place in the main application; success then means it now has a
                // document context.
                if (!documents.ContainsInactive(pLayer.Document) && SetContainsInactiveDocument(pLayer.Document))
                {
                    ((IActiveDataOLD)Redline.Core).ActivateDocument(pLayer.Document);
                    if (admsDocItem != null)
                    {
                        admsDocItem.RefreshCheckOutState();
                    }
                    Redline.Core.Documents.ActivateNewDocument(pLayer.Document, false);
                    return Redline.Core.FindDocumentContext(pLayer.Document) != null;
                }
                else
                {
                    // Read before the document is closed on the next line, because the reopen
                    // needs the file name and the error message needs the short name.
                    var FileName = pLayer.FileName;
                    var ShortFileName = pLayer.ShortFileName;
                    documents.Close(pLayer.Document, false, false, false);
                    DradeZa.Documents.DocumentOpenResultEnu result;
                    // The open result is not checked here; success is judged by whether the layer
                    // accepts the new document.
                    var newDoc = Redline.Core.Documents.Open(FileName, false, out result, false, admsDocItem);
                    if (!pLayer.ReplaceDocument(newDoc))
                    {
                        messageManager.DoErrorMessage(string.Format(Mirilix.Core.Localization.CoreLoc.Translated.ErrStrProblemReopeningDoc, ShortFileName));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Page alignment never needs a realign. Manual is always allowed. Auto follows the Auto
        /// item's IsSelectable, which RefreshCanAutoAlign sets only when all page counts match.
        /// </summary>
        private bool CanReAlign(object obj)
        {
            switch (alignmentType)
            {
                case AlignmentEnum.Auto:
                    return AlignmentSource.First(a => a.AlignmentType == AlignmentEnum.Auto).IsSelectable;
                case AlignmentEnum.Manual:
                    return true;
            }
            return false;
        }

        private void ReAlignExec(Object obj)
        {
            Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "Realign", alignmentType.ToString());
            ReAlignment(true);
        }

        /// <summary>
        /// Called after every layer addition and from the deferred work in the AlignmentType
        /// setter. When realigning is not possible it falls back to Page. Setting Page while
        /// already on Page changes nothing, so there is no new deferred ReAlignment and the cycle
        /// stops there.
        /// </summary>
        public void ReAlignment(bool pClearExistingAlignment = false)
        {
            if (!CanReAlign(null))
            {
                AlignmentType = AlignmentEnum.Page;
                return;
            }
            // Failures are reported and swallowed so that adding files or switching modes never
            // throws out of the dialog.
            try
            {
                switch (alignmentType)
                {
                    case AlignmentEnum.Auto:
                        DoAutoAlign(pClearExistingAlignment);
                        break;
                    case AlignmentEnum.Manual:
                        ReAlign(pClearExistingAlignment);
                        break;
                }
                RealignCommand?.RaiseCanExecuteChanged();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err("Overlay Re-Alignment", e);
            }
        }

        /// <summary>
        /// Manual alignment needs at least two participants; target plus one layer qualifies, while
        /// an overlay with one layer does nothing. Documents that cannot be brought into the main
        /// application are dropped first, and the count is checked again afterwards.
        /// </summary>
        private void ReAlign(bool pClearExistingAlignment = false)
        {
            if ((targetLayer != null ? 1 : 0) + Layers.Count > 1)
            {
                List<LayerModel> deleteLayers = new List<LayerModel>();
                foreach (LayerModel layer in Layers)
                {
                    if (!TransferDocumentFromTemp(layer))
                    {
                        deleteLayers.Add(layer);
                    }
                }
                RemoveInvalidLayers(deleteLayers);
                if ((targetLayer != null ? 1 : 0) + Layers.Count > 1)
                {
                    // Forced to Manual again in case the caller reached here some other way. The
                    // setter only acts on a real change.
                    AlignmentType = AlignmentEnum.Manual;
                    if (pClearExistingAlignment && targetLayer != null && targetLayer.AlignPoints != null)
                    {
                        targetLayer.AlignPoints = null;
                    }
                    // Clearing only happens on an explicit Realign; calls made after adding files
                    // keep the points already picked.
                    if (pClearExistingAlignment)
                        foreach (LayerModel layer in Layers)
                        {
                            layer.AlignPoints = null;
                        }

                    // Set on the field directly, so no property change is raised. Show reads it
                    // after the close below.
                    pickPointsInteraction = PickPointsInteractionEnum.AlignPoints;
                    // The dialog closes to pick points only if some participant still lacks
                    // points; when all have them, nothing is shown.
                    if ((targetLayer != null && targetLayer.AlignPoints == null)
                     || Layers.Any(x => x.AlignPoints == null))
                    {
                        RequestClose(BBDialogResult.CloseSubDialog);
                    }
                }
            }
        }

        /// <summary>
        /// Each Remove raises CollectionChanged, so roles, validation and preview are updated once
        /// per removed layer.
        /// </summary>
        private void RemoveInvalidLayers(List<LayerModel> pDeleteLayers)
        {
            if (pDeleteLayers?.Count > 0)
            {
                foreach (LayerModel layer in pDeleteLayers)
                {
                    Layers.Remove(layer);
                }
                AddOpenFilesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A duplicate has the same document, the same set of pages in any order and an equal
        /// Region. The layer itself is excluded, so only a second copy counts.
        /// </summary>
        internal bool CheckDuplicateLayer(LayerModel layer)
        {
            return Layers.Any(x => x != layer && x.Document == layer.Document && x.Pages.Count == layer.Pages.Count && x.Pages.All(layer.Pages.Contains) && x.Region == layer.Region);
        }

        /// <summary>
        /// Per-layer rules stop at the first failing layer. The mode rules afterwards override any
        /// per-layer message. The result is true when no warning remains.
        /// </summary>
        internal bool CheckAddLayersIntegrity(string defaultWarningMessage = null, bool pWarningDismissable = false)
        {
            foreach (LayerModel layer in Layers)
            {
                layer.RaiseIsValidNotification();
            }

            // This local shadows the field of the same name; the field is reached as
            // this.warningMessage at the end.
            var warningMessage = defaultWarningMessage;

            // The reference page count comes from the target when present, otherwise from the
            // first layer. With a 3-page target, a 2-page layer yields the mismatch message.
            int pageCount = 0;
            if (targetLayer != null)
            {
                pageCount = targetLayer.Pages.Count;
            }
            else if (Layers?.Count > 0)
            {
                pageCount = Layers[0].Pages.Count;
            }
            foreach (LayerModel layer in Layers)
            {
                if (layer.Pages.Count == 0 || layer.InvalidPages)
                {
                    warningMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrInvalidPageRange;
                    break;
                }

                if (layer.Pages.Count != pageCount)
                {
                    warningMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrSelectedPagedDontMatch;
                    break;
                }

                if (CheckDuplicateLayer(layer))
                {
                    warningMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrTwoLayersSameDocumentAndPageSet;
                    break;
                }
            }

            // Applied last, so for example an overlay with one invalid layer reports that two
            // layers are needed rather than the page-range problem.
            switch (LayerType)
            {
                case LayerTypeEnum.AddLayer:
                case LayerTypeEnum.WaterMark:
                case LayerTypeEnum.ImportLayer:
                    if (targetLayer == null)
                    {
                        warningMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrNoTargetDocument;
                    }
                    else if (Layers.Count < 1)
                    {
                        warningMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrMustHaveAtLeastOneLayer;
                    }
                    break;
                case LayerTypeEnum.Overlay:
                    if (Layers.Count < 2)
                    {
                        warningMessage = Mirilix.Core.Localization.CoreLoc.Translated.StrOverlayRequiresAtLeastTwoLayers;
                    }
                    break;
            }

            // Dismissable only when no rule replaced the caller's message. Point-picking text
            // stays dismissable, while any validation message becomes blocking.
            SetWarningMessage(warningMessage, warningMessage == defaultWarningMessage ? pWarningDismissable : false);

            RefreshCanAutoAlign();

            // Read after SetWarningMessage so the result reflects the warning just set.
            return !this.warningMessage.HasWarning;
        }

        /// <summary>
        /// Auto alignment is offered only when every layer has the same page count as the
        /// reference, which is the target or else the first layer. For example, a 3-page target
        /// with layers of 3 and 2 pages disables Auto.
        /// </summary>
        public void RefreshCanAutoAlign()
        {
            // Re-posts itself to the UI thread because IsSelectable drives bound items.
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().BeginInvoke(new PDF.Handler(() => RefreshCanAutoAlign()), null);
                return;
            }
            var autoItem = AlignmentSource.First(a => a.AlignmentType == AlignmentEnum.Auto);
            // With no layers Auto is disabled and the method returns before raising the Realign
            // command change.
            if (Layers.Count == 0)
            {
                autoItem.IsSelectable = false;
                return;
            }
            else
            {
                var pageCount = 0;
                if (targetLayer != null)
                {
                    pageCount = targetLayer.Pages.Count;
                }
                else
                {
                    pageCount = Layers[0].Pages.Count;
                }
                if (Layers.Any((layer) => layer.Pages.Count != pageCount))
                {
                    autoItem.IsSelectable = false;
                }
                else
                {
                    autoItem.IsSelectable = true;
                }
            }

            // Raising the command change is also marshalled, because CanReAlign reads the
            // IsSelectable value just set.
            var invoker = Redline.Core.GetInvoker();
            if (invoker != null && invoker.InvokeRequired)
                invoker.BeginInvoke(() => RealignCommand?.RaiseCanExecuteChanged());
            else
                RealignCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Roles are re-derived from position on every change. In overlay mode the first layer is
        /// always the base, so deleting the base promotes the next layer. In the add modes every
        /// layer is DLIType.AddLayer.
        /// </summary>
        private void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool firstPass = true;
            foreach (var layer in Layers)
            {
                switch (LayerType)
                {
                    case LayerTypeEnum.AddLayer:
                    case LayerTypeEnum.WaterMark:
                    case LayerTypeEnum.ImportLayer:
                        layer.UpdateDLIType(DocumentLayerItem.DLIType.AddLayer);
                        break;
                    case LayerTypeEnum.Overlay:
                        layer.UpdateDLIType(firstPass ? DocumentLayerItem.DLIType.OverlayBase : DocumentLayerItem.DLIType.OverlayNormal);
                        break;
                    default:
                        break;
                }
                firstPass = false;
            }
            CheckAddLayersIntegrity();
            // ColorSource and the alignment flags depend on the layer count, so bindings are told
            // to re-read them.
            RaisePropertyChanged("ColorSource");
            RaisePropertyChanged("AlignmentEnabled");
            RaisePropertyChanged("ShowReAlignment");
            RefreshCanAutoAlign();
            RefreshPreview();
        }

        private void EditLayerDefaults(Object obj)
        {
            // The first argument tells the defaults dialog whether it serves an overlay. The
            // preview is re-rendered afterwards.
            var vm = new LayerDefaultsViewModel(LayerType == LayerTypeEnum.Overlay, false);
            DialogService.ShowModal(vm);
            RefreshPreview();
        }

        private bool CanEditLayer(Object obj)
        {
            return this.SelectedLayer != null;
        }

        /// <summary>
        /// The target is edited in a fresh edit view model each time; unlike layers, it has no
        /// region round trip.
        /// </summary>
        private void EditTarget(Object obj)
        {
            if (targetLayer != null)
            {
                LayerEditViewModel leVM = new LayerEditViewModel(targetLayer);
                DialogService.ShowModal(leVM);
            }
            AddOpenFilesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Edits the selected layer. If the edit dialog closes with CloseSubDialog while a region
        /// pick is recorded, the layer's document is first made available in the main application
        /// and this dialog closes too, so Show can collect the region and OnWindowOpened can reopen
        /// the edit dialog.
        /// </summary>
        private void EditLayer(Object obj)
        {
            if (SelectedLayer != null)
            {
                if (layerEditVM == null || layerEditVM.LayerModel != SelectedLayer)
                {
                    layerEditVM = new LayerEditViewModel(SelectedLayer);
                }
                if (DialogService.ShowModal(layerEditVM) == BBDialogResult.CloseSubDialog
                    && pickPointsInteraction == PickPointsInteractionEnum.SelectRegion)
                {
                    if (TransferDocumentFromTemp(SelectedLayer))
                    {
                        RequestClose(BBDialogResult.CloseSubDialog);
                    }
                    else
                    {
                        // If the document could not be moved over, the layer is dropped and the
                        // cached edit view model is discarded with it.
                        RemoveInvalidLayers(new List<LayerModel>() { SelectedLayer });
                        layerEditVM = null;
                    }
                }
                else
                {
                    layerEditVM = null;
                    // An edit can change pages, so Manual or Auto falls back to Page when any
                    // participant's points or matrices are no longer complete.
                    ValidateAlignmentType();
                }

            }
            // Runs after every edit outcome, so commands, alignment selection, validation and
            // preview all reflect the edited layer.
            AddOpenFilesCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("AlignmentType");
            RaisePropertyChanged("SelectedAlignmentItem");
            RefreshCanAutoAlign();
            CheckAddLayersIntegrity();
            RefreshPreview();
        }

        /// <summary>
        /// The CollectionChanged handler takes care of roles, validation and preview. Only the
        /// add-open-files availability is refreshed here.
        /// </summary>
        private void DeleteSelectedLayer(Object obj)
        {
            if (selectedLayer != null)
            {
                Layers.Remove(selectedLayer);
            }
            AddOpenFilesCommand.RaiseCanExecuteChanged();
        }

        private bool CanDeleteSelectedLayer(Object obj)
        {
            return selectedLayer != null;
        }

        private void AddFilesExec(Object obj)
        {
            AddFiles();
            AddOpenFilesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Enabled when at least one open document could still be added; see CheckAddOpenFiles.
        /// </summary>
        private bool CanAddOpenFiles(Object obj)
        {
            return CheckAddOpenFiles();
        }

        /// <summary>
        /// Adds one layer for each open document that is eligible and not present yet. Documents
        /// count as present when they match the target or an existing layer by file name, compared
        /// case-insensitively. Each new layer starts on its document's active page.
        /// </summary>
        private void AddOpenFilesExec(Object obj)
        {
            foreach (var doc in Redline.Core.GetDocuments())
            {
                if (targetLayer == null || string.Compare(targetLayer.FileName, doc.LocalFileName, true) != 0)
                {
                    if (doc.DocSecurityFlags.CanExtract && doc.DocSecurityFlags.CanSaveAsRemote && !doc.IsMipDocument)
                    {
                        bool bFound = false;
                        foreach (var layer in Layers)
                        {
                            if (string.Compare(layer.FileName, doc.LocalFileName, true) == 0)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            var context = Redline.Core.FindDocumentContext(doc);
                            if (context != null)
                            {
                                // In overlay mode the first layer added becomes the base. The
                                // collection handler re-derives roles anyway after each Add.
                                DocumentLayerItem.DLIType type = DocumentLayerItem.DLIType.OverlayNormal;
                                if (LayerType != LayerTypeEnum.Overlay)
                                {
                                    type = DocumentLayerItem.DLIType.AddLayer;
                                }
                                else if (Layers.Count == 0)
                                {
                                    type = DocumentLayerItem.DLIType.OverlayBase;
                                }
                                List<int> selectedIndexes = new List<int>() { context.ActivePageIndex };

                                // The dialog's current reference page is passed along. Layers
                                // added one at a time here each get a new name and the first free
                                // color, because both are computed against the layers already
                                // added.
                                LayerModel layer = new LayerModel(this, context.ActivePage, context.Document, selectedIndexes, context.ActivePageIndex, GetUniqueLayerName(context.Document), GetFirstColorNotUsed(), (LayerType == LayerTypeEnum.ImportLayer), type);
                                Layers.Add(layer);
                            }
                        }
                    }
                }
            }
            // With Page alignment this only confirms Page; with Auto it computes matrices for the
            // new layers; with Manual it may close the dialog for point picking.
            ReAlignment();
            AddOpenFilesCommand.RaiseCanExecuteChanged();
            CheckAddLayersIntegrity();
        }
        #endregion

        #region Public Property
        public IBBCommand RealignCommand { get; }
        public IBBCommand AddOpenFilesCommand { get; }
        public IBBCommand AddFilesCommand { get; }
        public IBBCommand DeleteLayerCommand { get; }
        public IBBCommand EditTargetCommand { get; }
        public IBBCommand EditLayerCommand { get; }
        public IBBCommand EditLayerDefaultsCommand { get; }
        public IBBCommand NextPageCommand { get; }
        public IBBCommand PreviousPageCommand { get; }
        public IBBCommand FirstPageCommand { get; }
        public IBBCommand LastPageCommand { get; }

        /// <summary>
        /// The Overlay title is also the fallback for any other value.
        /// </summary>
        public override string Title
        {
            get
            {
                switch (this.LayerType)
                {
                    case LayerTypeEnum.AddLayer:
                        return CoreLoc.Translated.StrLayers;
                    case LayerTypeEnum.ImportLayer:
                        return CoreLoc.Translated.StrImportLayer;
                    case LayerTypeEnum.WaterMark:
                        return CoreLoc.Translated.StrWaterMark;
                    default:
                    case LayerTypeEnum.Overlay:
                        return CoreLoc.Translated.StrFeatureBatchOverlayPages;
                }
            }
        }

        public bool ShowTargetLayer => targetLayer != null;
        /// <summary>
        /// Exposes the target layer under another name; it is null in overlay mode.
        /// </summary>
        public LayerModel BaseLayer => targetLayer;
        public ObservableCollection<LayerModel> Layers { get; }
        public LayerModel SelectedLayer
        {
            get { return selectedLayer; }
            // Selection drives the Delete and Edit commands, so their enabled state is refreshed
            // only on a real change.
            set
            {
                if (value != selectedLayer)
                {
                    selectedLayer = value;
                    RaisePropertyChanged("SelectedLayer");
                    DeleteLayerCommand.RaiseCanExecuteChanged();
                    EditLayerCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public LayerTypeEnum LayerType { get; }
        /// <summary>
        /// Placement changes the rendered result, so the preview refreshes on change.
        /// </summary>
        public bool ToBackground
        {
            get { return addToBackground; }
            set
            {
                if (this.addToBackground != value)
                {
                    this.addToBackground = value;
                    RaisePropertyChanged("ToBackground");
                    RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Two or more participants. The target counts as one, so target plus a single layer
        /// already enables alignment.
        /// </summary>
        public bool AlignmentEnabled => (targetLayer != null ? 1 : 0) + Layers.Count > 1;
        public bool ShowReAlignment => alignmentType != AlignmentEnum.Page && (targetLayer != null ? 1 : 0) + Layers.Count > 1;
        /// <summary>
        /// Sized from the target's current page, else the first layer's; -1 means there is no layer
        /// to size from. A layer whose current page is null yields the fallback width.
        /// </summary>
        public float ActivePageWidth
        {
            get
            {
                if (targetLayer != null)
                {
                    return targetLayer?.CurrentPage?.Width ?? DEFAULT_PAGE_WIDTH;
                }
                else if (Layers.Count > 0)
                {
                    //size it to first added layers current page
                    return Layers[0].CurrentPage?.Width ?? DEFAULT_PAGE_WIDTH;
                }
                return -1;
            }
        }
        public float ActivePageHeight
        {
            get
            {
                if (targetLayer != null)
                {
                    return targetLayer?.CurrentPage?.Height ?? DEFAULT_PAGE_HEIGHT;
                }
                else if (Layers.Count > 0)
                {
                    //size it to first added layers current page
                    return Layers[0].CurrentPage?.Height ?? DEFAULT_PAGE_HEIGHT;
                }
                return -1;
            }
        }
        /// <summary>
        /// Null until the target or at least one layer exists. New layers read it as their
        /// reference page.
        /// </summary>
        public DradeZa.Page ActivePage
        {
            get
            {
                if (targetLayer != null)
                {
                    return targetLayer.CurrentPage;
                }
                else if (Layers.Count > 0)
                {
                    return Layers[0].CurrentPage;
                }
                return null;
            }
        }

        /// <summary>
        /// Bridges the combo box item and the enum. The setter only writes when the type differs,
        /// so re-selecting the same item triggers nothing.
        /// </summary>
        public AlignmentTypeItem SelectedAlignmentItem
        {
            get => AlignmentSource.First(a => a.AlignmentType == AlignmentType);
            set
            {
                if (AlignmentType != value.AlignmentType) { AlignmentType = value.AlignmentType; }
            }
        }

        /// <summary>
        /// On a real change the realignment is posted through the invoker instead of run inline, so
        /// it starts after the current binding update finishes. The preview refreshes even when the
        /// value did not change.
        /// </summary>
        public AlignmentEnum AlignmentType
        {
            get { return alignmentType; }
            set
            {
                if (alignmentType != value)
                {
                    alignmentType = value;
                    RaisePropertyChanged("AlignmentType");
                    RaisePropertyChanged("SelectedAlignmentItem");
                    RaisePropertyChanged("ShowReAlignment");
                    Redline.Core.GetInvoker().BeginInvoke((System.Action)(() =>
                    {
                        ReAlignment();
                    }));
                }
                RefreshPreview();
            }
        }

        /// <summary>
        /// Show reads this after a CloseSubDialog result to choose between manual points and a
        /// region.
        /// </summary>
        public PickPointsInteractionEnum PickPointsInteraction
        {
            get => pickPointsInteraction;
            set
            {
                if (pickPointsInteraction != value)
                {
                    pickPointsInteraction = value;
                    RaisePropertyChanged(nameof(PickPointsInteraction));
                }
            }
        }
        #endregion
        #region BER-8899

        /// <summary>
        /// OK is not re-evaluated during processing, so the button is not re-enabled while
        /// ProcessAddLayers runs.
        /// </summary>
        private void SetWarningMessage(string pMessage = null, bool pCanClose = false)
        {
            warningMessage.SetWarning(pMessage, pCanClose);
            if (!processingOverlay)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public WarningMessage WarningMessage => warningMessage;


        /// <summary>
        /// The previous image is disposed when replaced, so a caller must not keep using an image
        /// after assigning a new one.
        /// </summary>
        public Image PreviewImage { get => previewImage; set { if (previewImage != value) { previewImage?.Dispose(); previewImage = value; RaisePropertyChanged("PreviewImage"); } } }

        /// <summary>
        /// Stores the bound width multiplied by the window scale and ignores changes of 10 or less
        /// after scaling. At scale 1.5 a width of 400 becomes 600; if 595 is stored, the change of
        /// 5 is ignored and no render is requested.
        /// </summary>
        public double PreviewImageWidth
        {
            get => previewImageWidth;
            set
            {
                var newWidth = value * xWindowSacle;
                if (Math.Abs(newWidth - previewImageWidth) > 10)
                {
                    previewImageWidth = newWidth;
                    RaisePropertyChanged("PreviewImageWidth");
                    layersPreviewRenderService.RefreshPreview(previewImageWidth, previewImageHeight);
                }
            }
        }

        /// <summary>
        /// Same rule as the width: scaled by the vertical factor, and changes of 10 or less are
        /// ignored.
        /// </summary>
        public double PreviewImageHeight
        {
            get => previewImageHeight;
            set
            {
                var newHeight = value * yWindowSacle;
                if (Math.Abs(newHeight - previewImageHeight) > 10)
                {
                    previewImageHeight = newHeight;
                    RaisePropertyChanged("PreviewImageHeight");
                    layersPreviewRenderService.RefreshPreview(previewImageWidth, previewImageHeight);
                }
            }
        }

        /// <summary>
        /// Rescales the stored size by the ratio of new to old scale. A stored width of 600 at
        /// scale 1.5 becomes 400 at scale 1.0. It then renders again at the new size.
        /// </summary>
        internal void SetScale(double pXScale, double pYScale)
        {
            previewImageWidth = previewImageWidth * (pXScale / xWindowSacle);
            previewImageHeight = previewImageHeight * (pYScale / yWindowSacle);

            xWindowSacle = pXScale;
            yWindowSacle = pYScale;
            layersPreviewRenderService.RefreshPreview(previewImageWidth, previewImageHeight);
        }

        /// <summary>
        /// Skipped during OK processing. The page commands are refreshed here because preview
        /// indices may have changed.
        /// </summary>
        internal void RefreshPreview()
        {
            if (!processingOverlay)
            {
                layersPreviewRenderService?.RefreshPreview(previewImageWidth, previewImageHeight);
                NextPageCommand?.RaiseCanExecuteChanged();
                PreviousPageCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A dismissable warning, such as point-picking text or an alignment failure, does not
        /// block OK; validation warnings do.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return !warningMessage.HasWarning || warningMessage.IsDismissible;
        }

        protected override void OnOkExecute(object arg)
        {
            // Left true on success because the dialog then closes; reset only when applying fails
            // so the dialog becomes usable again.
            processingOverlay = true;
            if (ApplyLayerPages())
            {
                base.OnOkExecute(arg);
            }
            else
            {
                processingOverlay = false;
            }
        }

        /// <summary>
        /// Clears manual points on the target and on every layer.
        /// </summary>
        public void ClearAlignPoints()
        {
            if (targetLayer != null)
            {
                targetLayer.AlignPoints = null;
            }
            foreach (var layer in Layers)
            {
                layer.AlignPoints = null;
            }
        }

        /// <summary>
        /// Clears auto-alignment matrices on the target and on every layer, which forces
        /// DoAutoAlign to recompute.
        /// </summary>
        public void ClearAutoAlign()
        {
            if (targetLayer != null)
            {
                targetLayer.AutoAlignMatrices = null;
            }
            foreach (var layer in Layers)
            {
                layer.AutoAlignMatrices = null;
            }
        }

        /// <summary>
        /// Falls back to Page when the current alignment is incomplete. Manual needs exactly three
        /// points on every participant. Auto needs matrices on every participant, and a null layer
        /// entry counts as lacking them.
        /// </summary>
        public void ValidateAlignmentType()
        {
            switch (AlignmentType)
            {
                case AlignmentEnum.Manual:
                    if ((targetLayer != null && targetLayer.AlignPoints?.Length != 3)
                    || Layers.Any(layer => (layer?.AlignPoints?.Length ?? 0) != 3))
                    {
                        AlignmentType = AlignmentEnum.Page;
                    }
                    break;
                case AlignmentEnum.Auto:
                    if ((targetLayer != null && !targetLayer.HasAutoAlignMatrices)
                    || Layers.Any(layer => !(layer?.HasAutoAlignMatrices ?? false))
                    )
                    {
                        AlignmentType = AlignmentEnum.Page;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on every display, including each reopen after a canvas round trip. The interaction
        /// is reset to None so that a later plain close will release the private documents.
        /// </summary>
        public override void OnWindowOpened()
        {
            ResetResult(BBDialogResult.Cancel);
            base.OnWindowOpened();

            switch (pickPointsInteraction)
            {
                case PickPointsInteractionEnum.AlignPoints:
                    pickPointsInteraction = PickPointsInteractionEnum.None;
                    // The points have just been picked, so Manual is kept only if every
                    // participant now has three.
                    ValidateAlignmentType();
                    break;
                case PickPointsInteractionEnum.SelectRegion:
                    pickPointsInteraction = PickPointsInteractionEnum.None;
                    // Posted to the dispatcher so the edit dialog reopens after this window has
                    // finished opening, which resumes the cached edit view model for the region
                    // pick.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        EditLayerCommand?.Execute(this);
                    }));
                    break;
            }
        }

        /// <summary>
        /// A close made for a canvas interaction leaves the private documents open because the
        /// dialog will reopen with the same layers. Only a final close, with the interaction at
        /// None, closes them all.
        /// </summary>
        public override void OnWindowClosed()
        {
            base.OnWindowClosed();
            if (pickPointsInteraction == PickPointsInteractionEnum.None)
            {
                if (documents != null)
                {
                    documents.CloseAll(false, false);
                    documents = null;
                }
            }
        }
        protected override void OnCancelExecute(object arg)
        {
            base.OnCancelExecute(arg);
        }

        #endregion

        #region layers
        /// <summary>
        /// Starts from the document's short file name and appends an increasing counter until the
        /// name matches neither an OC group in the target nor a layer from another document. Layers
        /// from the same document may share a name. With base name "Plan", a target group "Plan"
        /// and another document's layer "Plan1", the result is "Plan2".
        /// </summary>
        internal string GetUniqueLayerName(DradeZa.Document pDocument)
        {
            var i = 0;
            var baseName = pDocument.TitleBuilder.BuildShortFileNameWithoutExtension();
            var name = baseName;
            bool bFound = true;
            // Any rename causes a full rescan, because the new name may clash with an entry that
            // was already checked.
            while (bFound)
            {
                bFound = false;

                if (targetLayer?.Document?.DocCatalog?.OCProperties != null)
                {
                    foreach (OCGroup group in targetLayer.Document.DocCatalog.OCProperties.GetOCGroups())
                    {
                        if (name == group.Name)
                        {
                            name = baseName + (++i).ToString();
                            bFound = true;
                        }
                    }
                }

                foreach (var layer in Layers)
                {
                    if (layer.Document != pDocument && layer.LayerName == name)
                    {
                        name = baseName + (++i).ToString();
                        bFound = true;
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Each mode family reads its own eight preference colors. Index 7, any higher index and
        /// any negative index all return the eighth color.
        /// </summary>
        private BBColor GetPrefLineColor(int pIndex)
        {
            switch (LayerType)
            {
                case LayerTypeEnum.AddLayer:
                case LayerTypeEnum.WaterMark:
                case LayerTypeEnum.ImportLayer:
                    switch (pIndex)
                    {
                        case 0:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor1);
                        case 1:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor2);
                        case 2:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor3);
                        case 3:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor4);
                        case 4:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor5);
                        case 5:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor6);
                        case 6:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor7);
                        case 7:
                        default:
                            return BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor8);
                    }
                case LayerTypeEnum.Overlay:
                default:
                    switch (pIndex)
                    {
                        case 0:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor1);
                        case 1:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor2);
                        case 2:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor3);
                        case 3:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor4);
                        case 4:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor5);
                        case 5:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor6);
                        case 6:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor7);
                        case 7:
                        default:
                            return BBColor.FromArgb(APreferences.Keg.OverlayPagesColor8);
                    }
            }
        }

        /// <summary>
        /// Returns the first of the eight colors that no layer uses yet. The target is not checked.
        /// When all eight are taken, the eighth color is reused.
        /// </summary>
        private BBColor GetFirstColorNotUsed(int pStartIndex = 0)
        {
            for (int i = pStartIndex; i < 8; i++)
            {
                BBColor color = GetPrefLineColor(i);
                bool bFound = false;
                foreach (var layer in Layers)
                {
                    if (layer.LayerColor == color)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                    return color;
            }
            return GetPrefLineColor(7);
        }

        /// <summary>
        /// The add modes offer no palette. In overlay mode each of the first seven preference
        /// colors produces 8 shades: factors from 1.0 down by 0.1 while above 0.25, so the last is
        /// about 0.3. Adding black and transparent gives 58 entries.
        /// </summary>
        public List<Color> ColorSource
        {
            get
            {
                List<Color> colorList;
                switch (this.LayerType)
                {
                    case LayerTypeEnum.AddLayer:
                    case LayerTypeEnum.WaterMark:
                    case LayerTypeEnum.ImportLayer:
                        return null;
                    default:
                        colorList = new List<Color>();
                        for (int colorIndex = 0; colorIndex < 7; colorIndex++)
                        {
                            BBColor color = GetPrefLineColor(colorIndex);
                            for (float shadeFactor = 1f; (double)shadeFactor > 0.25; shadeFactor -= 0.1f)
                            {
                                // Only the color channels are scaled and alpha is kept; a red
                                // channel of 200 at factor 0.5 becomes 100.
                                Color colorEntry = Color.FromArgb(color.A, (byte)((double)color.R * (double)shadeFactor), (byte)((double)color.G * (double)shadeFactor), (byte)((double)color.B * (double)shadeFactor));
                                colorList.Add(colorEntry);
                            }
                        }
                        // Opaque black and fully transparent always close the list.
                        colorList.Add(Color.FromArgb(255, 0, 0, 0));
                        colorList.Add(Color.FromArgb(0, 0, 0, 0));
                        if ((uint)colorList.Count > 0U)
                            return colorList;
                        else
                            return null;
                }
            }
        }
        #endregion

        #region Other properties
        public bool IsPageAlignment => alignmentType == AlignmentEnum.Page;
        public ObservableCollection<AlignmentTypeItem> AlignmentSource { get => _alignmentSource; }

        public void RefreshColorSource()
        {
            RaisePropertyChanged("ColorSource");
        }

        /// <summary>
        /// Uses the same eligibility as AddOpenFilesExec but stops at the first document that could
        /// still be added, which makes it cheap enough for a CanExecute check.
        /// </summary>
        bool CheckAddOpenFiles()
        {
            if (Redline.Core?.Documents?.Count > 0)
            {
                foreach (var doc in Redline.Core.Documents)
                {
                    if (targetLayer == null || string.Compare(targetLayer.FileName, doc.LocalFileName, true) != 0)
                    {
                        if (doc.DocSecurityFlags.CanExtract && doc.DocSecurityFlags.CanSaveAsRemote && !doc.IsMipDocument)
                        {
                            bool bFound = false;
                            foreach (var layer in Layers)
                            {
                                if (string.Compare(layer.FileName, doc.LocalFileName, true) == 0)
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                            if (!bFound)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The lists are parallel and indexed together: pSelectedPages[i] is the page index and
        /// pLayerNames[i] the name for pDocuments[i]. Null entries are skipped. Documents that
        /// forbid extraction or are MIP documents produce an error message instead of a layer.
        /// </summary>
        private void AddDocumentsAndPages(List<DradeZa.Document> pDocuments, List<DradeZa.Page> pPages, List<int> pSelectedPages, List<string> pLayerNames)
        {
            // Created before any layer exists, so the private collection is ready for later reopen
            // and processing steps.
            if (documents == null)
                InitializeDocuments();
            for (int i = 0; i < pDocuments.Count; i++)
            {
                if (pDocuments[i] != null)
                {
                    if (pDocuments[i].DocSecurityFlags.CanExtract && !pDocuments[i].IsMipDocument)
                    {
                        DocumentLayerItem.DLIType type = DocumentLayerItem.DLIType.OverlayNormal;
                        if (LayerType != LayerTypeEnum.Overlay)
                        {
                            type = DocumentLayerItem.DLIType.AddLayer;
                        }
                        else if (Layers.Count == 0)
                        {
                            type = DocumentLayerItem.DLIType.OverlayBase;
                        }
                        // No page list is passed, only the single page index for this document,
                        // and the caller's name is used instead of a generated unique one.
                        LayerModel layer = new LayerModel(this, null, pDocuments[i], null, pSelectedPages[i], pLayerNames[i], GetFirstColorNotUsed(), (LayerType == LayerTypeEnum.ImportLayer), type);
                        Layers.Add(layer);
                    }
                    else if (pDocuments[i] != null && (!pDocuments[i].DocSecurityFlags.CanExtract || pDocuments[i].IsMipDocument))
                    {
                        messageManager.DoErrorMessage(string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(pDocuments[i].FileName)));
                    }
                }
            }
            // The whole input list is recorded, including entries that were rejected above.
            setDocuments = pDocuments;
            ReAlignment();
            AddOpenFilesCommand.RaiseCanExecuteChanged();
            CheckAddLayersIntegrity();
        }

        /// <summary>
        /// The handlers attached here decide signature clearing and password prompts for files
        /// opened into the private collection.
        /// </summary>
        private void InitializeDocuments()
        {
            documents = new DradeZa.Documents(null);
            documents.OnShouldClearSignatures += Documents_OnShouldClearSignatures;
            documents.OnPromptPassword += Revu.Application.DocumentsOnPromptPassword;
        }


        /// <summary>
        /// Once the user agrees to clear signatures, later documents are cleared without asking. A
        /// refusal leaves it unset, so the next document asks again.
        /// </summary>
        private bool clearSignaturesSet = false;
        private void Documents_OnShouldClearSignatures(DradeZa.Documents.ShouldClearDigitalSignaturesEventArgs pArgs)
        {
            if (!clearSignaturesSet)
            {
                MessageBoxViewModel vm = new MessageBoxViewModel(CoreLoc.Translated.MsgClearSignatures, null, CoreLoc.Translated.MsgClearSignatureQuestion,
                                                                 AlertIcons.OrangeQuestion, false,
                                                                 AlertButtons.YesNo.ToDialogResults(),
                                                                 null, BBDialogResult.OK);
                // The answer counts as agreement only when the message box returns OK.
                pArgs.ClearDigitalSignatures = vm.DialogService.ShowModal(vm, null) == BBDialogResult.OK;
                clearSignaturesSet |= pArgs.ClearDigitalSignatures;
            }
            else
            {
                pArgs.ClearDigitalSignatures = true;
            }
        }

        /// <summary>
        /// Lets the user browse for files with multiple selection allowed. Each accepted document
        /// becomes a layer starting at page index 0, named and colored against the layers already
        /// present. The local list here shadows the private documents field.
        /// </summary>
        private void AddFiles()
        {
            DradeZa.Document doc = null;
            List<DradeZa.Document> documents = new List<DradeZa.Document>();
            // No current document is passed, so a fallback file dialog takes its starting folder
            // from the last layer, the target or the preferences.
            BrowseDocument(doc, documents, true);
            if (documents.Count > 0)
            {
                for (int i = 0; i < documents.Count; i++)
                {
                    var document = documents[i];
                    if (document.DocSecurityFlags.CanExtract && !document.IsMipDocument)
                    {
                        DocumentLayerItem.DLIType type = DocumentLayerItem.DLIType.OverlayNormal;
                        if (LayerType != LayerTypeEnum.Overlay)
                        {
                            type = DocumentLayerItem.DLIType.AddLayer;
                        }
                        else if (Layers.Count == 0)
                        {
                            type = DocumentLayerItem.DLIType.OverlayBase;
                        }
                        LayerModel layer = new LayerModel(this, ActivePage, document, null, 0, GetUniqueLayerName(document), GetFirstColorNotUsed(), (LayerType == LayerTypeEnum.ImportLayer), type);
                        Layers.Add(layer);
                    }
                    else
                    {
                        messageManager.DoErrorMessage(string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(document.FileName)));
                    }
                }
            }
            ReAlignment();
            AddOpenFilesCommand.RaiseCanExecuteChanged();
            CheckAddLayersIntegrity();
        }

        /// <summary>
        /// Tries the document-management open dialog first. OK converts the chosen documents. Retry
        /// falls back to the standard Windows file dialog, whose starting folder comes from the
        /// given document, else the last layer, else the target, else the preferred folder when it
        /// is not a document-management path. Documents are appended to pDocuments, so entries
        /// already present count toward the true result.
        /// </summary>
        internal bool BrowseDocument(DradeZa.Document pDocument, List<DradeZa.Document> pDocuments, bool pAllowMultiselect)
        {
            List<ADMSDocument> admsDocs = null;
            WF.DialogResult dialogResult = dmsManager.OpenFilesDialog(APreferences.Keg.InitialOpenDirectory, true, pAllowMultiselect, false, false, DMSFileFilterType.PDF, out admsDocs);
            switch (dialogResult)
            {
                case WF.DialogResult.OK:
                    if (pAllowMultiselect)
                    {
                        foreach (var admsDoc in admsDocs)
                        {
                            var document = GetDocument(admsDoc);
                            if (document != null)
                            {
                                pDocuments.Add(document);
                            }
                        }
                    }
                    else
                    {
                        var admsDoc = admsDocs[0];
                        var document = GetDocument(admsDoc);
                        if (document != null)
                        {
                            pDocuments.Add(document);
                        }
                    }
                    break;
                // Retry is the signal to use local files instead of the document-management
                // dialog.
                case WF.DialogResult.Retry:
                    var dlg = new WF.OpenFileDialog();
                    dlg.DefaultExt = ".pdf";
                    if (pDocument != null && pDocument.DMSDocument == null)
                    {
                        dlg.FileName = pDocument.FileName;
                        dlg.InitialDirectory = Path.GetDirectoryName(dlg.FileName);
                    }
                    else
                    {
                        if (Layers.Count > 0)
                        {
                            var layer = Layers[Layers.Count - 1];
                            var doc = layer.Document;
                            if (doc != null && doc.DMSDocument == null)
                            {
                                dlg.InitialDirectory = Path.GetDirectoryName(doc.FileName);
                            }
                        }
                        if (string.IsNullOrEmpty(dlg.InitialDirectory) && targetLayer != null)
                        {
                            var doc = targetLayer.Document;
                            if (doc != null && doc.DMSDocument == null)
                            {
                                dlg.InitialDirectory = Path.GetDirectoryName(doc.FileName);
                            }
                        }
                        if (string.IsNullOrEmpty(dlg.InitialDirectory) && !dmsManager.IsADMS(APreferences.Keg.InitialOpenDirectory))
                        {
                            dlg.InitialDirectory = APreferences.Keg.InitialOpenDirectory;
                        }
                    }
                    dlg.Filter = Mirilix.Core.Localization.CoreLoc.Translated.StrFilterPDF;
                    dlg.FilterIndex = 0;
                    dlg.Multiselect = pAllowMultiselect;
                    if (dlg.ShowDialog(Redline.Core.ParentWindow) == WF.DialogResult.OK)
                    {
                        // Each file is handled on its own. An open failure, a security restriction
                        // or an exception produces its own message and the remaining files are
                        // still processed.
                        foreach (string filename in dlg.FileNames)
                        {
                            try
                            {
                                var document = GetDocument(filename);
                                if (document != null)
                                {
                                    if (document.DocSecurityFlags.CanExtract && !document.IsMipDocument)
                                    {
                                        pDocuments.Add(document);
                                    }
                                    else
                                    {
                                        messageManager.DoErrorMessage(string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(document.FileName)));
                                    }
                                }
                                else
                                {
                                    messageManager.DoErrorMessage(string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrErrOpeningFile, Path.GetFileName(filename)));
                                }
                            }
                            catch (Exception ex)
                            {
                                messageManager.DoErrorMessage(ex.Message);
                            }
                        }
                    }
                    break;
            }
            return pDocuments != null && pDocuments.Count > 0;
        }

        /// <summary>
        /// Looks for the file in the main application first, active or inactive, then in the
        /// private collection. Only if it is in neither is it opened through the document manager
        /// into the private collection. A document found in the main application is recorded as a
        /// page-set member when it belongs to the set.
        /// </summary>
        private DradeZa.Document GetDocument(string pFilename)
        {
            var document = Redline.Core.Documents.GetActiveAndInactiveDocument(pFilename);
            if (documents == null)
                InitializeDocuments();
            if (document == null)
            {
                document = documents.GetActiveAndInactiveDocument(pFilename);
                if (document == null)
                {
                    DradeZa.Documents.DocumentOpenResultEnu result;
                    document = dmsManager.Open(pFilename, false, false, out result, documents);
                }
            }
            else
            {
                UpdateSetDocuments(document);
            }
            return document;
        }

        /// <summary>
        /// Matches by remote path in the main application, but opens by local file name into the
        /// private collection. An unsuccessful open returns null. A document found in the main
        /// application gets its checkout information updated from the selection.
        /// </summary>
        private DradeZa.Document GetDocument(ADMSDocument pADMSDocument)
        {
            try
            {
                DradeZa.Documents.DocumentOpenResultEnu result;
                var document = Redline.Core.Documents.GetActiveAndInactiveDocument(pADMSDocument.RemoteFilePath);
                if (documents == null)
                    InitializeDocuments();
                if (document == null)
                {
                    document = documents.Open(pADMSDocument.LocalFileName, false, out result, false, pADMSDocument);
                    if (result != DradeZa.Documents.DocumentOpenResultEnu.Success)
                    {
                        return null;
                    }
                }
                else
                {
                    (document.DMSDocument as ADMSDocument).UpdateCheckOut(pADMSDocument);
                    UpdateSetDocuments(document);
                }

                return document;
            }
            catch (PDFFileFormateException e)
            {
                PDFUtil.Report.Err(e);
                messageManager.DoErrorMessage(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Records only documents that belong to the page set, creating the list on first use and
        /// never adding the same document twice.
        /// </summary>
        private void UpdateSetDocuments(DradeZa.Document pDocument)
        {
            if (!SetContainsInactiveDocument(pDocument))
            {
                return;
            }
            if (setDocuments == null)
            {
                setDocuments = new List<DradeZa.Document>();
            }
            if (!setDocuments.Contains(pDocument))
            {
                setDocuments.Add(pDocument);
            }
        }

        /// <summary>
        /// False when the Sets tab is missing or has no page set file loaded.
        /// </summary>
        private bool SetContainsInactiveDocument(DradeZa.Document pDocument)
        {
            bool contains = false;
            var dock = Redline.Core.DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
            if (dock != null && dock.PageSetBEXFile != null)
            {
                contains = dock.PageSetBEXFile.ContainsDocument(pDocument);
            }
            return contains;
        }

        /// <summary>
        /// Names of the target's existing OC groups, or an empty array when there is no target or
        /// it has no optional content properties.
        /// </summary>
        internal string[] GetTargetLayers()
        {
            List<string> list = new List<string>();
            if (targetLayer?.Document?.DocCatalog?.OCProperties != null)
            {
                foreach (OCGroup group in targetLayer.Document.DocCatalog.OCProperties.GetOCGroups())
                {
                    list.Add(group.Name);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Validates again without a default message, so any warning, even one that was
        /// dismissable, blocks processing. Only then does it record analytics and run the work.
        /// </summary>
        private bool ApplyLayerPages()
        {
            if (!CheckAddLayersIntegrity())
                return false;
            ReportAnalytics();
            // Reuses the private collection for processing, creating it only when none exists;
            // its documents are closed when the dialog ends.
            if (documents == null)
                InitializeDocuments();
            // A copy of Layers is passed, so collection changes raised during processing do not
            // alter the list being processed.
            var process = new ProcessAddLayers(documents, LayerType, targetLayer, new List<LayerModel>(Layers), addToBackground, messageManager);
            process.RunProcess();
            // Stored whatever the status, so Show hands out whatever groups the process produced.
            ocGroups = process.OCGroups;
            return process.Status;

        }

        /// <summary>
        /// Logs the dialog size, or "Maximized". Minimized falls into the default branch and logs
        /// its bounds. Also logs the layer count and the alignment type applied.
        /// </summary>
        private void ReportAnalytics()
        {
            var bounds = new BBRectangle((int)DialogLeft, (int)DialogTop, (int)DialogWidth, (int)DialogHeight);
            switch (WindowState)
            {
                case WindowState.Normal:
                default:
                    Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-DialogSize", bounds.ToString());
                    break;
                case WindowState.Maximized:
                    Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-DialogSize", "Maximized");
                    break;
            }
            Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-Layers", Layers.Count);
            Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-AlignApplied", alignmentType.ToString());
        }

        /// <summary>
        /// Collects every participant that lacks exactly three points and asks the application to
        /// pick them on the canvas. requiresRef is true when the reference, meaning the target or
        /// else the first layer, is among them. With a target that has three points and one layer
        /// without points, only that layer is listed and requiresRef is false.
        /// </summary>
        internal string GetManualPoints()
        {
            List<IPageRangeAlignedDocItem> manualWarningList = new List<IPageRangeAlignedDocItem>();
            if (targetLayer != null)
            {
                if (targetLayer.AlignPoints?.Length != 3)
                {
                    manualWarningList.Add(targetLayer);
                }
            }
            foreach (LayerModel layer in Layers)
            {
                if (layer.AlignPoints?.Length != 3)
                {
                    manualWarningList.Add(layer);
                }
            }
            var requiresRef = manualWarningList.Contains(targetLayer ?? Layers.FirstOrDefault());
            if (manualWarningList.Count > 0)
            {
                Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-Align", alignmentType.ToString());
            }

            Revu.Application.GetManualAlignmentPoints(manualWarningList, requiresRef, out var resultPoints);
            return resultPoints;
        }

        /// <summary>
        /// Computes matrices only when some participant lacks them, so repeated calls after adding
        /// files do not recompute finished layers unless an explicit Realign cleared them first.
        /// </summary>
        internal void DoAutoAlign(bool pClearExistingAlignment = false)
        {
            if (pClearExistingAlignment)
            {
                ClearAutoAlign();
            }
            // && binds tighter than ||, so this reads as a target missing matrices, or any layer
            // missing them.
            if (targetLayer != null && !targetLayer.HasAutoAlignMatrices || Layers.Any(x => !x.HasAutoAlignMatrices))
            {
                try
                {
                    var autoAlignmentManager = Revu.Application.AutoAlignmentManager;
                    List<IPageRangeAlignedDocItem> alignDocList = new List<IPageRangeAlignedDocItem>(Layers);
                    if (targetLayer != null)
                    {
                        // The target goes first so it serves as the reference for the alignment.
                        alignDocList.Insert(0, targetLayer);
                    }
                    var error = autoAlignmentManager.PerformAutoAlignment(alignDocList);
                    if (error != Autoalignment.ErrorCode.Success)
                    {
                        Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-Align:Failed", alignmentType.ToString());
                        // Each failure is shown as a dismissable warning and the alignment falls
                        // back to Page, so OK stays available with page alignment.
                        if (error == Autoalignment.ErrorCode.Canceled)
                        {
                            SetWarningMessage(CoreLoc.Translated.StrFeatureStatusCancelled, true);
                        }
                        else if (error == Autoalignment.ErrorCode.OutOfTime)
                        {
                            SetWarningMessage(CoreLoc.Translated.StrAutoAlignmentFailed, true);
                        }
                        else
                        {
                            SetWarningMessage(CoreLoc.Translated.StrAutoAlignmentError, true);
                        }
                        AlignmentType = AlignmentEnum.Page;
                    }
                    else
                    {
                        Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-Align:Success", alignmentType.ToString());
                    }
                    RefreshPreview();
                    RefreshCanAutoAlign();
                }
                catch (Exception e)
                {
                    Analytics.EventTrack(AnalyticsCategory.OverlayPages, LayerType + "-Align:Exception-" + e.Message, alignmentType.ToString());
                    // Exceptions are first checked against a missing Windows Media component,
                    // which gets its own error; other exceptions are reported as an alignment
                    // error.
                    if (!GenericRegistryValues.IsWindowsMediaInstalled())
                    {
                        Revu.Application.ShowMissingWindowsMediaError();
                    }
                    else
                    {
                        var message = CoreLoc.Translated.StrAutoAlignmentError;
                        PDFUtil.Report.Err(e, message);
                        SetWarningMessage(message, true);
                    }
                    AlignmentType = AlignmentEnum.Page;
                }
            }
        }

        /// <summary>
        /// Asks the application to pick a region for the selected layer and returns the result as
        /// text.
        /// </summary>
        internal string GetRegionPoints()
        {
            Revu.Application.GetRegionPoints(selectedLayer, out var resultPoints);
            return resultPoints;
        }

        /// <summary>
        /// Lists every eligible open document with a context, including ones already added; each
        /// item's checked state shows whether it is in use.
        /// </summary>
        internal List<OpenFileItem> GetOpenFileItems()
        {
            List<OpenFileItem> list = new List<OpenFileItem>();
            foreach (var doc in Redline.Core.GetDocuments())
            {
                if (doc.DocSecurityFlags.CanExtract && doc.DocSecurityFlags.CanSaveAsRemote && !doc.IsMipDocument)
                {
                    var context = Redline.Core.FindDocumentContext(doc);
                    if (context != null)
                    {
                        var item = new OpenFileItem(this, context);
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// True when the document is the target's or any layer's; false for null.
        /// </summary>
        private bool CheckInList(DradeZa.Document pDocument)
        {
            if (pDocument != null)
            {
                return targetLayer?.Document == pDocument || Layers.Any(x => x.Document == pDocument);
            }
            return false;
        }

        /// <summary>
        /// One entry in the alignment selector. IsSelectable is toggled by RefreshCanAutoAlign for
        /// the Auto entry.
        /// </summary>
        public class AlignmentTypeItem : ViewModel
        {

            private string _alignmentTypeText;
            private AlignmentEnum _alignmentType;
            private bool _isSelectable;

            public AlignmentTypeItem(string pAlignmentTypeText, AlignmentEnum alignmentType)
            {
                _alignmentTypeText = pAlignmentTypeText;
                _alignmentType = alignmentType;
                _isSelectable = true;
            }

            public string Name
            {
                get => _alignmentTypeText;
                set => _alignmentTypeText = value;
            }

            public AlignmentEnum AlignmentType => _alignmentType;

            public bool IsSelectable
            {
                get => _isSelectable;
                set
                {
                    if (_isSelectable != value)
                    {
                        _isSelectable = value;
                        RaisePropertyChanged("IsSelectable");
                    }
                }
            }

            /// <summary>
            /// Returns the localized text, so the entry displays its name wherever it is shown as
            /// text.
            /// </summary>
            public override string ToString()
            {
                return _alignmentTypeText;
            }
        }


        /// <summary>
        /// Backing list for AlignmentSource, filled once in the constructor with one entry per
        /// alignment type.
        /// </summary>
        public ObservableCollection<AlignmentTypeItem> _alignmentSource;
        #endregion

        #region Open Files on Overlay Menu
        public enum LayerTypeEnum : byte
        {
            Overlay,
            AddLayer,
            WaterMark,
            ImportLayer
        }

        public enum PickPointsInteractionEnum : byte
        {
            None,
            AlignPoints,
            SelectRegion
        }

        /// <summary>
        /// One open document in the overlay menu. It listens to the parent's Layers so its checked
        /// state updates whenever layers are added or removed.
        /// </summary>
        public class OpenFileItem : ViewModel
        {
            private LayersAddViewModel _parentVM;

            public OpenFileItem(LayersAddViewModel pParentVM, DocumentContext pDocumentContext)
            {
                _parentVM = pParentVM;
                DocumentContext = pDocumentContext;
                AddOpenFileCommand = new RelayCommand<Object>(AddOpenFileExec, (param) => true);
                _parentVM.Layers.CollectionChanged += Layers_CollectionChanged;
            }

            void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                RaisePropertyChanged(nameof(OpenFileIsChecked));
            }
            public DocumentContext DocumentContext { get; private set; }
            public string FileName => DocumentContext.Document.FileName;
            public string Title { get => System.IO.Path.GetFileName(DocumentContext.Document.FileName); }
            public IBBCommand AddOpenFileCommand { get; private set; }
            /// <summary>
            /// Computed from the parent's target and layers, so the check mark reflects what is
            /// actually in the dialog.
            /// </summary>
            public bool OpenFileIsChecked
            {
                get => _parentVM.CheckInList(DocumentContext.Document);
                set
                {

                }
            }

            /// <summary>
            /// Adds the document's active page as a new layer, named and colored against the
            /// parent's current layers, then runs the same realign, validation and command refresh
            /// as the parent's add paths.
            /// </summary>
            private void AddOpenFileExec(Object obj)
            {
                var context = DocumentContext;
                if (context != null)
                {
                    // In overlay mode the first layer added becomes the base; the parent's
                    // collection handler re-derives roles after the Add anyway.
                    DocumentLayerItem.DLIType type = DocumentLayerItem.DLIType.OverlayNormal;
                    if (_parentVM.LayerType != LayerTypeEnum.Overlay)
                    {
                        type = DocumentLayerItem.DLIType.AddLayer;
                    }
                    else if (_parentVM.Layers.Count == 0)
                    {
                        type = DocumentLayerItem.DLIType.OverlayBase;
                    }
                    List<int> selectedIndexes = new List<int>() { context.ActivePageIndex };

                    LayerModel layer = new LayerModel(_parentVM, context.ActivePage, context.Document, selectedIndexes, context.ActivePageIndex, _parentVM.GetUniqueLayerName(context.Document), _parentVM.GetFirstColorNotUsed(), (_parentVM.LayerType == LayerTypeEnum.ImportLayer), type);
                    _parentVM.Layers.Add(layer);
                    _parentVM.ReAlignment();
                    _parentVM.CheckAddLayersIntegrity();
                    _parentVM.AddOpenFilesCommand.RaiseCanExecuteChanged();

                }
            }
        }
        #endregion
    }
}
