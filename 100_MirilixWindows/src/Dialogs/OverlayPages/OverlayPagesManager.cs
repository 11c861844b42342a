using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Util;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using UniqueID = DradeZa.UniqueID;

namespace Mirilix.Windows.Dialogs.OverlayPages
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Overlays every matched pair of a batch match into a document of its own: the current
    /// page is the base and the new page is laid over it, each on its own layer and tinted with
    /// the colour of its layer item (BatchMatchManager.InitializeDocLayerItems). The overlays of
    /// a batch are saved to the output folder; a single pair started at once is opened in Revu.
    /// </summary>
    public class OverlayPagesManager
    {
        private static readonly int OVERLAY_ID = UniqueID.Get();

        private readonly BatchMatchManager _batchMatchManager;
        private readonly bool _autoStart;
        private bool _userCancel;

        public OverlayPagesManager(BatchMatchManager pBatchMatchManager, bool pAutoStart)
        {
            _batchMatchManager = pBatchMatchManager;
            _autoStart = pAutoStart;
        }

        /// <summary>
        /// Overlays every matched pair under a progress dialog. Returns false only when the user
        /// cancelled; pairs that failed carry their error.
        /// </summary>
        public bool DoBatchOverlay(BatchMatchStepTwoViewModel pOwner)
        {
            _userCancel = false;
            var dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrCreatingOverlay, true, 0.0, 100.0);
            dialogProgress.OnProgressProcess += ProcessOverlay;
            dialogProgress.OnProgressCancel += ProgressCancel;
            dialogProgress.RunProgressTask(true);
            dialogProgress.OnProgressProcess -= ProcessOverlay;
            dialogProgress.OnProgressCancel -= ProgressCancel;
            return !_userCancel;
        }

        private void ProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            _userCancel = true;
        }

        private void ProcessOverlay(DialogProgressViewModel pDialogProgress)
        {
            List<BatchPageMatchItem> matchList = _batchMatchManager.PageMatchList;
            int matchCount = matchList.Count;

            for (int i = 0; i < matchCount; i++)
            {
                BatchPageMatchItem matchItem = matchList[i];
                if (_userCancel)
                {
                    matchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrSkippedPriorError);
                    continue;
                }

                pDialogProgress.Message = string.Format("{0} ({1}/{2})", CoreLoc.Translated.StrCreatingOverlay, i + 1, matchCount);
                pDialogProgress.SecondaryMessage = matchItem.NewRevPageItem.ShortFileName;
                try
                {
                    OverlayPair(matchItem);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    matchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrExceptionOccuredCheckLog);
                }

                pDialogProgress.Progress = (double)(i + 1) / matchCount;
            }
        }

        /// <summary>
        /// Copies both pages into scratch documents, tints the copies with their layer colours,
        /// and lays them as layers on one blank page of the overlay document, sized to hold the
        /// larger page.
        /// </summary>
        private void OverlayPair(BatchPageMatchItem pMatchItem)
        {
            DocumentLayerItem baseItem = pMatchItem.CurrentRevPageItem.DocLayerItem;
            DocumentLayerItem layerItem = pMatchItem.NewRevPageItem.DocLayerItem;
            Documents scratchDocuments = _batchMatchManager.TempDocuments;

            Document baseCopy = CopyTintedPages(scratchDocuments, baseItem);
            Document layerCopy = CopyTintedPages(scratchDocuments, layerItem);
            try
            {
                if (baseCopy == null || layerCopy == null)
                {
                    pMatchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrFailedInsertPage);
                    return;
                }

                Documents outputDocuments = _autoStart ? Redline.Core.Documents : scratchDocuments;
                string outputName = _autoStart
                    ? CoreLoc.Translated.StrOverlayPDF
                    : Path.Combine(GetOutputFolder(pMatchItem), pMatchItem.CurrentRevPageItem.CleanName + "_" + CoreLoc.Translated.StrOverlay + ".pdf");
                Document overlayDoc = outputDocuments.CreateNewDocument(outputName, true);

                float width = Math.Max(baseCopy.DocCatalog.Pages[0].Width, layerCopy.DocCatalog.Pages[0].Width);
                float height = Math.Max(baseCopy.DocCatalog.Pages[0].Height, layerCopy.DocCatalog.Pages[0].Height);
                if (!overlayDoc.DocCatalog.Pages.Insert(0, width / 72f, height / 72f, 1, Page.PageStyleEnum.Blank))
                {
                    outputDocuments.Close(overlayDoc);
                    pMatchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrFailedInsertPage);
                    return;
                }

                // The base is laid first with a normal blend, whatever its item says, then the new
                // page over it; both are placed relative to the base page.
                var baseData = new OverlayLayerData(baseItem.Document, baseItem.Pages, baseItem, true);
                Page overlayPage = overlayDoc.DocCatalog.Pages[0];
                List<OCGroup> ocGroups;
                overlayPage.AddPageLayers(out ocGroups, baseData, new OverlayLayerData(baseCopy, new List<int> { 0 }, baseItem, true), -1, false, false, false, OVERLAY_ID);
                overlayPage.AddPageLayers(out ocGroups, baseData, new OverlayLayerData(layerCopy, new List<int> { 0 }, layerItem, false), -1, false, false, false, OVERLAY_ID);

                if (_autoStart)
                {
                    Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.Documents.ActivateNewDocument), new object[] { overlayDoc });
                    pMatchItem.OverlayCompareOutputDocPathFull = overlayDoc.FullFileName;
                    pMatchItem.OverlayCompareOutputDocShortFilename = Path.GetFileName(overlayDoc.FullFileName);
                    pMatchItem.SetProcessResult(true, null);
                    return;
                }

                string outputPath = overlayDoc.FullFileName;
                if (!_batchMatchManager.SaveNewOutputDocument(overlayDoc, true, CoreLoc.Translated.ErrStrBatchOverlayFileSave, _batchMatchManager.OutputDMSFolder))
                {
                    pMatchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrFailedSaveOutputFile);
                    return;
                }

                pMatchItem.OverlayCompareOutputDocPathFull = outputPath;
                pMatchItem.OverlayCompareOutputDocShortFilename = Path.GetFileName(outputPath);
                pMatchItem.SetProcessResult(true, null);
            }
            finally
            {
                if (baseCopy != null)
                    scratchDocuments.Close(baseCopy);
                if (layerCopy != null)
                    scratchDocuments.Close(layerCopy);
            }
        }

        /// <summary>
        /// The output folder, or without one the folder of the current revision document.
        /// </summary>
        private string GetOutputFolder(BatchPageMatchItem pMatchItem)
        {
            if (!string.IsNullOrEmpty(_batchMatchManager.OutputFolder))
                return _batchMatchManager.OutputFolder;
            return Path.GetDirectoryName(pMatchItem.CurrentRevPageItem.Doc.FullFileName);
        }

        /// <summary>
        /// Copies the item's pages into a new scratch document, so the tint and the removal of
        /// flattened markups never reach the source file, and tints the copies with the item's
        /// layer colour. Returns null when the pages cannot be copied.
        /// </summary>
        private static Document CopyTintedPages(Documents pScratchDocuments, DocumentLayerItem pItem)
        {
            Document copy = pScratchDocuments.CreateNewDocument(Path.GetFileName(pItem.Document.FileName), true);
            if (!copy.DocCatalog.Pages.Insert(-1, pItem.Document, pItem.Pages, false, false, false, true, false, OVERLAY_ID, true))
            {
                pScratchDocuments.Close(copy);
                return null;
            }

            copy.DocCatalog.LoadData();
            foreach (Page page in copy.DocCatalog.Pages)
            {
                if (!APreferences.Keg.OverlayPagesIncludeFlattenedMarkups)
                {
                    UnflattenDeleteMarkups(page, OVERLAY_ID);
                }
                TintPage(page, pItem.LayerColor, OVERLAY_ID);
            }
            return copy;
        }

        /// <summary>
        /// Recolours the page's content along the range from the layer colour to white (or, without
        /// advanced shading, every colour to the layer colour); a transparent colour leaves the
        /// page as it is.
        /// </summary>
        internal static void TintPage(Page pPage, BBColor pLayerColor, int pProgressID)
        {
            if (pLayerColor.ToArgb() == BBColor.Transparent.ToArgb())
                return;

            PDFCleanseColorProcess cleanseColorDrawProcess = pPage.ProcessColorBegin(pProgressID);
            if (cleanseColorDrawProcess == null)
                return;

            ColorInterpolation tintLayerColor = new ColorInterpolation(pLayerColor, BBColor.White);
            foreach (CleanseColorItem cleanseColorItem in cleanseColorDrawProcess.ColorDictionary.Values)
            {
                if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                    cleanseColorItem.SetColorScale(tintLayerColor);
                else
                    cleanseColorItem.SetNewColorWhiteCheck(pLayerColor.ToArgb());
            }

            cleanseColorDrawProcess.SetColorScaleImage(tintLayerColor, false);
            cleanseColorDrawProcess.RunProcess();
        }

        /// <summary>
        /// Unflattens the page's markups and then deletes every markup, so flattened marks do not
        /// stay in the page content.
        /// </summary>
        internal static void UnflattenDeleteMarkups(Page pPage, int pProgressID)
        {
            pPage.UnFlattenMarkups(pProgressID);

            // The list is copied first because deleting while enumerating would change the
            // collection during the loop.
            List<Annotation> markups = new List<Annotation>();
            foreach (Annotation markup in pPage.Annotations)
            {
                markups.Add(markup);
            }

            for (int i = 0; i < markups.Count; i++)
            {
                pPage.Annotations.Delete(markups[i], false);
            }
        }

        /// <summary>
        /// One page layer to insert: the pages of a document with the layer settings (name, blend,
        /// opacity, background, region, placement) of an overlay layer item.
        /// </summary>
        private class OverlayLayerData : IInsertLayerData
        {
            private readonly DocumentLayerItem _layerItem;
            private readonly bool _normalBlend;

            public OverlayLayerData(Document pDocument, List<int> pPages, DocumentLayerItem pLayerItem, bool pNormalBlend)
            {
                Document = pDocument;
                Pages = pPages;
                _layerItem = pLayerItem;
                _normalBlend = pNormalBlend;
            }

            public Document Document { get; }

            public List<int> Pages { get; }

            public List<BBPointF> Region
            {
                get
                {
                    BBPointF[] region = _layerItem.Region;
                    if (region == null || region.Length == 0)
                        return null;
                    return new List<BBPointF>(region);
                }
            }

            public BBRectangleF ClipRect
            {
                get
                {
                    BBPointF[] region = _layerItem.Region;
                    return region == null || region.Length == 0 ? BBRectangleF.Empty : GraphicUtil.FindBoundingBoxPoints(region);
                }
            }

            public bool HasTransparency => BlendMode != GraphicsUtil.BlendModeEnum.Normal || Opacity < 1.0f;

            public GraphicsUtil.BlendModeEnum BlendMode => _normalBlend ? GraphicsUtil.BlendModeEnum.Normal : _layerItem.BlendMode;

            public float Opacity => _layerItem.Opacity;

            public BBColor BackgroundColor => _layerItem.BackgroundColor;

            public bool MergeDocumentLayers => _layerItem.LayerType == DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers;

            /// <summary>
            /// The item's layer name, or the file name or page label when it has none; merged
            /// layers keep the source's own layers and have no name.
            /// </summary>
            public string GetLayerName(bool pUseFileNameAsLayerName, int pPageIndex)
            {
                if (MergeDocumentLayers)
                    return null;
                if (!string.IsNullOrEmpty(_layerItem.LayerName))
                    return _layerItem.LayerName;
                if (pUseFileNameAsLayerName)
                    return Path.GetFileNameWithoutExtension(Document.FileName);
                return Document.DocCatalog.Pages[pPageIndex].PageLabel(CoreLoc.Translated.StrPage + " ");
            }

            public BBMatrix BuildTransform(IInsertLayerData pIFDBase, int pBasePageIndex, int pPageIndex, bool pAddToActivePage)
            {
                var baseData = pIFDBase as OverlayLayerData;
                if (baseData == null)
                    return BBMatrix.Identity;
                return _layerItem.BuildTransform(baseData._layerItem, Document, pBasePageIndex, pPageIndex, pAddToActivePage, false);
            }
        }
    }
}
