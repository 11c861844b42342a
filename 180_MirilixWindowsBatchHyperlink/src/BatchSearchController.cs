/*
 * Holds one batch hyperlink configuration and drives the jobs that act on it: auto scanning
 * documents into search actions, running those actions as text searches, and turning the hits into
 * hyperlink annotations. The configuration lives in a BatchSearchData instance, seeded from
 * module-wide preferences in the constructors and written back to them in Dispose. AutoScan fills
 * a staging list that ApplyAutoScan then moves into the data, while DoRun searches the enabled,
 * parsed actions over the pages of each search item and hands each document's hits to
 * ProcessResults. A cancel flag set by OnProgressCancel is shared by the long loops, and added or
 * removed search locations are tracked until VerifySearchActions re-parses the actions against
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Tabs.PageSet;
using Redline;
using Mirilix.Windows.AutoMark.AutomarkUtil;
using System.Drawing;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Actions;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Fonts.TextData;
using Mirilix.Windows.Dialogs;
using System.Windows.Forms;
using System.Threading.Tasks;
using Mirilix.Core.Localization.Properties;
using DradeZa.Util;
using Mirilix.Windows.Dialogs.PagesManagement.Flatten;
using Mirilix.Windows.Dialogs.PagesManagement;
using DradeZa.MarkupProperty;
using DradeZa.OptionalContent;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using DradeZa.Dependencies;
using Mirilix.Windows.Main;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.BatchHyperlink;
using Mirilix.Windows.Tabs;

namespace Mirilix.Windows.BatchHyperlink
{
  /// <summary>
  /// Contains all the information about the batch search, begin ran or being set up.
  /// Also, contains a copy of the batch search data to create undo/redo points. This prevents any
  /// changes the user made from being reflected in the data until this is told to copy it over.
  /// </summary>
  public class BatchSearchController
  {
    /// <summary>
    /// Builds a configuration with no page set. Filter, scan and link-style settings come from the
    /// module preferences, so a new controller starts where the last disposed one left off.
    /// </summary>
    public BatchSearchController()
    {
      FilterMode = ModuleBatchHyperlink.Module.FilterMode;
      FilterDelimiter = ModuleBatchHyperlink.Module.FilterCharacter;
      AutoScanMode = ModuleBatchHyperlink.Module.AutoScanMode;
      RegionManager = new RegionManager();
      CheckInToken = null;

      // Only the eight settings below are taken from the module; everything else in the data keeps
      // whatever the BatchSearchData constructor gives it.
      m_oData = new BatchSearchData();

      m_oData.CaseSensitive = ModuleBatchHyperlink.Module.CaseSensitive;
      m_oData.WholeWordsOnly = ModuleBatchHyperlink.Module.WholeWordsOnly;
      m_oData.HyperlinkBehavior = ModuleBatchHyperlink.Module.HyperlinkBehavior;
      m_oData.HighlightLinks = ModuleBatchHyperlink.Module.HighlightHyperlinks;
      m_oData.HighlightColor = ModuleBatchHyperlink.Module.HighlightColor;
      m_oData.LineWidth = ModuleBatchHyperlink.Module.LineWidth;
      m_oData.BorderStyle = ModuleBatchHyperlink.Module.BorderStyle;
      m_oData.FlattenLinks = ModuleBatchHyperlink.Module.FlattenHyperlinks;

      // Pending location changes since the last verify or clear, maintained by
      // OnSearchLocationsAdded and OnSearchLocationRemoved.
      m_oDeletedLocations = new List<BatchSearchLocation>();
      m_oAddedLocations = new List<BatchSearchLocation>();

      UsingSet = false;
      ActiveDocModified = false;
      // Private document collection used for temporary opens during scans and runs; Dispose closes
      // everything in it without saving.
      m_oDocuments = new Documents();

      m_oPageSetBEXFile = null;
    }

    /// <summary>
    /// Page-set constructor: it uses the batch data stored in the set when there is some, otherwise
    /// new data bound to the set. Unlike the other constructor, case, whole-word and link-style
    /// settings are not copied from the module in either case.
    /// </summary>
    public BatchSearchController(PageSetBEXFile pPageSet)
    {
      m_oPageSetBEXFile = pPageSet;
      FilterMode = ModuleBatchHyperlink.Module.FilterMode;
      FilterDelimiter = ModuleBatchHyperlink.Module.FilterCharacter;
      AutoScanMode = ModuleBatchHyperlink.Module.AutoScanMode;
      RegionManager = new RegionManager();
      OpenFilename = pPageSet.DisplayFileName;
      CheckInToken = null;

      m_oData = pPageSet.GetBatchSearchData();
      // With no stored data, the new data is tied to the set so that UpdateSkeleton and AutoScan
      // take their page-set branches.
      if (m_oData == null)
      {
        m_oData = new BatchSearchData();
        m_oData.PageSet = pPageSet;
      }
      else
      {
        // Stored actions are re-parsed through UpdateSkeleton, which uses the page-set file list
        // whenever the data's PageSet is set.
        this.UpdateSkeletons();
      }

      m_oDeletedLocations = new List<BatchSearchLocation>();
      m_oAddedLocations = new List<BatchSearchLocation>();

      UsingSet = true;
      m_oDocuments = new Documents();
    }

    /// <summary>
    /// Closes the temporary documents and stores the current settings back into the module, where
    /// the constructors read them next time. Page-set controllers write back too, so a set's stored
    /// settings become the module defaults.
    /// </summary>
    public void Dispose()
    {
      m_oDocuments.CloseAll(false, false);

      ModuleBatchHyperlink.Module.FilterMode = FilterMode;
      ModuleBatchHyperlink.Module.FilterCharacter = FilterDelimiter;
      ModuleBatchHyperlink.Module.AutoScanMode = AutoScanMode;
      ModuleBatchHyperlink.Module.CaseSensitive = m_oData.CaseSensitive;
      ModuleBatchHyperlink.Module.WholeWordsOnly = m_oData.WholeWordsOnly;
      ModuleBatchHyperlink.Module.HyperlinkBehavior = m_oData.HyperlinkBehavior;
      ModuleBatchHyperlink.Module.HighlightHyperlinks = m_oData.HighlightLinks;
      ModuleBatchHyperlink.Module.HighlightColor = m_oData.HighlightColor;
      ModuleBatchHyperlink.Module.LineWidth = m_oData.LineWidth;
      ModuleBatchHyperlink.Module.BorderStyle = m_oData.BorderStyle;
      ModuleBatchHyperlink.Module.FlattenHyperlinks = m_oData.FlattenLinks;
    }

    /// <summary>
    /// Adds a location unless the list already contains an equal one, so repeated adds, as from
    /// AddOpenFiles, don't duplicate it.
    /// </summary>
    public void AddSearchLocation(BatchSearchLocation pLocation)
    {
      if (!m_oData.SearchLocations.Contains(pLocation))
      {
        m_oData.SearchLocations.Add(pLocation);
      }
    }

    /// <summary>
    /// Pushes the current data into the page-set tab. Returns false without saving when that tab
    /// isn't loaded or isn't a page-set tab.
    /// </summary>
    internal bool SaveDataToSet()
    {
      if (Redline.Core.DockTabLookup.IsLoaded("Sets"))
      {
        DockTabPageSet tpageSet = Redline.Core.DockTabLookup["Sets"] as DockTabPageSet;
        if (tpageSet != null)
        {
          tpageSet.PageSetSetBatchSearchData(m_oData);
          return true;
        }
      }
      return false;
    }

    internal void SaveData(string pPath)
    {
      // If the export throws, the directory, file name and recent list below are left unchanged.
      m_oData.ExportToXML(pPath);
      OpenDirectory = Path.GetDirectoryName(pPath);
      OpenFilename = Path.GetFileName(pPath);
      ModuleBatchHyperlink.Module.AddRecentBatchConfig(pPath);
    }

    internal bool LoadData(string pPath)
    {
      // On success the path is remembered and added to the recent list; on failure the data is
      // cleared rather than left in whatever state the import reached.
      bool bResult = m_oData.ImportFromXML(pPath);
      if (bResult)
      {
        ModuleBatchHyperlink.Module.AddRecentBatchConfig(pPath);
        OpenDirectory = Path.GetDirectoryName(pPath);
        OpenFilename = Path.GetFileName(pPath);
      }
      else
      {
        m_oData.Clear();
      }
      return bResult;
    }

    internal void ImportCSV(string pPath)
    {
      m_oData.ImportFromCSV(pPath);
    }

    internal void ExportCSV(string pPath)
    {
      m_oData.ExportToCSV(pPath);
    }

    /// <summary>
    /// Set a values for all search actions
    /// </summary>
    /// <param name="pValue">Value to give</param>
    internal void CheckAllActions(bool pValue)
    {
      // Uniqueness bookkeeping is only touched when an action's value actually changes, so
      // checking already-checked actions doesn't register their queries twice.
      foreach (BatchSearchAction oAction in m_oData.SearchActions)
      {
        bool bOldValue = oAction.DoAction;
        oAction.DoAction = pValue;

        if (bOldValue != pValue)
        {
          if (oAction.DoAction)
          {
            AddAndCheckQueryUniqueness(oAction);
          }
          else
          {
            RemoveQueryUniqueness(oAction);
          }
        }
      }
    }

    /// <summary>
    /// Set a values for all search locations
    /// </summary>
    /// <param name="pValue">Value to give</param>
    internal void CheckAllLocations(bool pValue)
    {
      // Only flags locations; unlike actions, locations have no uniqueness tracking to update.
      foreach (BatchSearchLocation oLocation in m_oData.SearchLocations)
      {
        oLocation.DoSearch = pValue;
      }
    }

    /// <summary>
    /// Removes all hyperlinks in this Batch search
    /// </summary>
    internal void ClearHyperlinks(DialogProgressViewModel pProgress)
    {
      // Progress is split evenly by search item, then by page: with 4 items each gets 0.25, and an
      // item of 5 pages adds 0.05 per page. Items that fail to open add nothing, so the bar can
      // finish below 1.
      float fProgress = 0.0f;
      pProgress.Progress = fProgress;
      List<ASearchItem> oDocuments = m_oData.GetSearchList(m_oDocuments, null, null);
      // With zero items this is infinity, but the loop below then never runs, so it is never
      // added.
      float fLocationBand = 1.0f / oDocuments.Count;

      foreach (ASearchItem oLocation in oDocuments)
      {
        Document oDoc = oLocation.GetDocument(m_oDocuments, null, true);
        if (oDoc != null)
        {
          List<int> oPageRange = oLocation.GetPageRange();
          float fPageBand = (fLocationBand / oPageRange.Count);

          foreach (Page pPage in oPageRange.Select(x => oDoc.DocCatalog.Pages[x]))
          {
            pPage.Annotations.Load(false, true);
            // Snapshot of the page's annotations, so deleting from the live collection doesn't
            // disturb the enumeration.
            List<Annotation> oAnnotations = new List<Annotation>(pPage.Annotations);
            foreach (Annotation annotation in oAnnotations)
            {
              if (annotation is AnnotationHyperlink)
              {
                // Every hyperlink on the page is removed, not only ones this batch created;
                // squares and other annotations stay.
                pPage.Annotations.Delete(annotation, false);
              }
            }
            fProgress += fPageBand;
            pProgress.Progress = fProgress;
          }
          // Closes with a check-in token built from an empty string in check-in mode, whereas
          // DoRun closes with the CheckInToken property.
          oLocation.CloseDocument(new DMSCheckInToken("", CheckInMode.CheckIn));
        }
      }
    }

    /// <summary>
    /// Scans documents to find searchable text using the current batch search settings
    /// Uses page set data instead if it is enabled for this batch search
    /// </summary>
    internal void AutoScan(DialogProgressViewModel pProgress)
    {
      // Resets the shared cancel flag and starts a new staging list. Results stay there until
      // ApplyAutoScan copies them, so AutoScan must precede ApplyAutoScan.
      m_bCanceled = false;
      m_oAutoActions = new List<BatchSearchAction>();
      // Check the batch search preferences to determine how to produce search actions
      if (m_oData.PageSet != null)
      {
        AutoScanPageSet(pProgress);
      }
      else
      {
        AutoScanSearchLocations(pProgress);
      }
    }

    /// <summary>
    /// Assumes that the page set data is not null
    /// </summary>
    private void AutoScanPageSet(DialogProgressViewModel pProgress)
    {
      float fProgress = 0.0f;

      // Progress updates are guarded throughout because this scan accepts a null progress model.
      if (pProgress != null) 
      {
        pProgress.Progress = fProgress;
      }

      // The scans below walk this list of the set's latest-revision items.
      List<PageSetItem> oSetData = m_oData.PageSet.GetLatestRevisionsPageSetItems(true);
      BatchSearchAction oSearchAction;

      // For page sets the filename flag takes precedence over the other scan flags: each distinct
      // document file name becomes one action, and the page-by-page logic below is skipped. This
      // branch doesn't check the cancel flag.
      if (this.AutoScanMode.HasFlag(AutoScanMode.Filename))
      {
        List<string> oFilenames = oSetData
             .Select(pSetItem => { return pSetItem.GetDocument(false, false, Int32.MaxValue).FileName; })
             .Distinct()
             .ToList();
        // Example: 8 distinct files give 0.125 per file.
        float fLocationBand = 1.0f / oFilenames.Count;
        foreach (string filename in oFilenames)
        {
          // The action has no skeleton yet; UpdateSkeleton parses it against the page-set file
          // list so it gets a destination.
          oSearchAction = FilenameToBatchSearchAction(filename);
          this.UpdateSkeleton(oSearchAction);
          m_oAutoActions.Add(oSearchAction);
          fProgress += fLocationBand;
          if (pProgress!= null)
          {
            pProgress.Progress = fProgress;
          }
        }
      }
      else
      {
        // Per-item band; items skipped by the continue below add nothing to progress.
        float fLocationBand = 1.0f / oSetData.Count;
        foreach (PageSetItem oItem in oSetData)
        {
          // A cancel returns at once, leaving what was gathered in the staging list, which
          // ApplyAutoScan then discards because the flag is still set.
          if (m_bCanceled)
          {
            return;
          }
          // Every destination built for this item points at the item's document through its DMS
          // URI.
          string sDestination = DMSManager.GetURI(oItem.DocumentFileName);
          // The user selected bookmark based scanning and a match was made
          if (this.AutoScanMode.HasFlag(AutoScanMode.SetSettings))
          {
            string sBookmarkName;
            // A bookmark name matched to this item becomes the query and links to the item's own
            // page. PageIndex is zero-based, so index 2 is shown as page 3.
            if (m_oData.PageSet.MatchToKey(oItem, out sBookmarkName))
            {
              // Add the goto page destination to the auto scan list
              string sSearchConfirmDest = String.Format("page {0} in {1}", oItem.PageIndex + 1, Path.GetFileName(oItem.DocumentFileName));
              string sQuery = sBookmarkName;
              oSearchAction = new BatchSearchAction(FilterString(sQuery), sSearchConfirmDest, new GoToPageSkeleton(sDestination, oItem.PageIndex));
              m_oAutoActions.Add(oSearchAction);
            }
            else
            {
              // The bookmark based scanning already failed, now try to find a page label 
              Document oDoc = oItem.GetDocument(true, false, int.MaxValue);
              Page oPage = oItem.GetPage(true);
              // For sort by addendum, or by sheet with no addendum field, the fallback searches
              // for the file name without extension and links to the whole file rather than a
              // page: A-101.pdf searches for A-101 after filtering.
              if (m_oData.PageSet.SortBy == PageSetBEXFile.PageSortBy.Addendum || (m_oData.PageSet.SortBy == PageSetBEXFile.PageSortBy.Sheet && m_oData.PageSet.AddendumField == PageSetBEXFile.AddendumFieldType.None))
              {
                string sSearchForText = Path.GetFileNameWithoutExtension(oItem.DocumentFileName);
                string sSearchConfirmDest = Path.GetFileName(oItem.DocumentFileName);
                oSearchAction = new BatchSearchAction(FilterString(sSearchForText), sSearchConfirmDest, new GoToFileSkeleton(new string[] { sDestination }));
                m_oAutoActions.Add(oSearchAction);
              }
              else
              {
                // A page without a label is skipped with continue, which also skips this item's
                // progress step.
                string sLabel = oPage.PageLabel(false);
                if (sLabel == null)
                {
                  continue;
                }
                // Add the goto page destination to the auto scan list
                string sSearchForText = sLabel;
                string sSearchConfirmDest = String.Format("page {0} in {1}", oPage.Index + 1, Path.GetFileName(oItem.DocumentFileName));
                oSearchAction = new BatchSearchAction(FilterString(sSearchForText), sSearchConfirmDest, new GoToPageSkeleton(sDestination, oPage.Index));
                m_oAutoActions.Add(oSearchAction);
              }
            }
          }
          else 
          {
            // Without set settings, page-region text is tried first and the page label is the
            // fallback; an item yielding neither adds no action but still advances progress.
            string sLabel = null;
            // The user selected Page Region based scanning
            if (this.AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !this.RegionManager.IsEmpty)
            {
              // The region is only evaluated when the region manager has regions defined.
              sLabel = RegionManager.EvaluateRegionString(oItem.GetPage(true));
            }
            // The user selected bookmark based scanning but it was not successful, or the
            // page region scanning was unsuccessful, now try to find a page label
            if (String.IsNullOrEmpty(sLabel) && this.AutoScanMode.HasFlag(AutoScanMode.PageLabel))
            {
              sLabel = oItem.GetPage(true).PageLabel(false);
            }
            if (!String.IsNullOrEmpty(sLabel))
            {
              // Add the goto page destination to the auto scan list
              string sSearchForText = sLabel;
              string sSearchConfirmDest = String.Format("page {0} in {1}", oItem.PageIndex + 1, Path.GetFileName(oItem.DocumentFileName));
              oSearchAction = new BatchSearchAction(FilterString(sSearchForText), sSearchConfirmDest, new GoToPageSkeleton(sDestination, oItem.PageIndex));
              m_oAutoActions.Add(oSearchAction);
            }
          }

          fProgress += fLocationBand;
          if (pProgress != null) 
          {
            pProgress.Progress = fProgress;
          }
        }
      }
    }
    /// <summary>
    /// Scans each checked location by its type. Progress is split evenly among all locations,
    /// checked or not, so unchecked ones leave a gap; DMS locations add no progress, while missing
    /// folders and current-page entries add their whole band at once.
    /// </summary>
    private void AutoScanSearchLocations(DialogProgressViewModel pProgress)
    {
      float fProgress = 0.0f;

      if (pProgress != null) {
        pProgress.Progress = fProgress;
      }
      // Zero locations give infinity here, but the loop then doesn't run.
      float fLocationBand = 1.0f / m_oData.SearchLocations.Count;
      foreach (BatchSearchLocation oLocation in m_oData.SearchLocations)
      {
        if (m_bCanceled)
        {
          return;
        }
        if (oLocation.DoSearch)
        {
          switch (oLocation.Type)
          {
            case BatchSearchLocation.LocationType.File:
            {
              AutoScanFile(m_oDocuments, oLocation.Path, pProgress, fLocationBand, ref fProgress);
              break;
            }
            case BatchSearchLocation.LocationType.Folder:
            {
              // AutoScanFolder returns false only for a folder that doesn't exist; in that case
              // the location's band is added here so the bar still advances.
              if (!AutoScanFolder(m_oDocuments, oLocation.Path, pProgress, fLocationBand, ref fProgress))
              {
                fProgress += fLocationBand;
                if (pProgress != null) {
                  pProgress.Progress = fProgress;
                }
              }
              break;
            }
            case BatchSearchLocation.LocationType.DMSDocument:
            {
              AutoScanDMSDoc(m_oDocuments, oLocation.DMSDocument);
              break;
            }
            case BatchSearchLocation.LocationType.DMSFolder:
            {
              // The folder's document list can be null, in which case nothing is scanned for it.
              ADMSDocument[] tempDMSDocs = oLocation.DMSFolderDocs;
              if (tempDMSDocs == null)
              {
                break;
              }
              foreach (ADMSDocument doc in tempDMSDocs)
              {
                AutoScanDMSDoc(m_oDocuments, doc);
              }
              break;
            }
            // Current-page locations produce no actions during auto scan; they only consume their
            // progress band.
            case BatchSearchLocation.LocationType.CurrentPage:
              fProgress += fLocationBand;
              if (pProgress != null) {
                pProgress.Progress = fProgress;
              }
              break;
            // Any other type is tried as a folder first and, if no such folder exists, as a single
            // file.
            default:
            {
              if (!AutoScanFolder(m_oDocuments, oLocation.Path, pProgress, fLocationBand, ref fProgress))
              {
                AutoScanFile(m_oDocuments, oLocation.Path, pProgress, fLocationBand, ref fProgress);
              }
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Scans the .pdf files directly inside pPath, without subfolders; the extension is compared
    /// lower-cased, so .PDF matches. Returns false only when the folder doesn't exist; an exception
    /// is reported, adds the full band and still returns true.
    /// </summary>
    private bool AutoScanFolder(Documents pTempDocuments, string pPath, DialogProgressViewModel pProgressDialog, float pLocationBand, ref float pProgress)
    {
      if (!Directory.Exists(pPath))
        return false;
      try
      {
        // The band is divided by the count of all files, not only PDFs, so non-PDF files leave
        // their share unused: a 0.5 band over 4 files with 2 PDFs advances 0.25 in total. An empty
        // folder gives infinity here but the loop body then never runs.
        float fPathLocationBand = pLocationBand / Directory.GetFiles(pPath).Length;
        foreach (string oFile in Directory.EnumerateFiles(pPath))
        {
          if (m_bCanceled)
          {
            break;
          }
          if (Path.GetExtension(oFile).ToLower() == ".pdf")
            AutoScanFile(pTempDocuments, oFile, pProgressDialog, fPathLocationBand, ref pProgress);
        }
      }
      catch (Exception e)
      {
        PDFUtil.Report.Err(e.Message);
        pProgress += pLocationBand;
        if (pProgressDialog != null) {
          pProgressDialog.Progress = pProgress;
        }
      }
      return true;
    }

    /// <summary>
    /// Loads one DMS document into pTempDocuments and adds one action per page that yields a region
    /// or label string, closing the document afterwards only if this call opened it. No progress is
    /// reported here.
    /// </summary>
    private void AutoScanDMSDoc(Documents pTempDocuments, ADMSDocument pDMSDocument)
    {
      if (pDMSDocument == null)
      {
        return;
      }

      bool bWasOpen = false;
      // The loader may hand back a different document object, so the parameter is replaced with
      // its result; bWasOpen tells whether the document was already open.
      pDMSDocument = BatchSearchData.LoadDMSDocument(pTempDocuments, pDMSDocument, null, ref bWasOpen);

      if (pDMSDocument == null)
      {
        return;
      }

      Document oDocument = pDMSDocument.Document;
      if (oDocument == null)
      {
        return;
      }

      bool bPageFound = false;
      foreach (Page pPage in oDocument.DocCatalog.Pages)
      {
        if (m_bCanceled)
        {
          break;
        }
        string sLabel = null;
        if (this.AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !this.RegionManager.IsEmpty)
        {
          sLabel = RegionManager.EvaluateRegionString(pPage);
        }
        if (String.IsNullOrEmpty(sLabel) && this.AutoScanMode.HasFlag(AutoScanMode.PageLabel)) {
          sLabel = pPage.PageLabel(false);
        }
        if (!String.IsNullOrEmpty(sLabel))
        {
          string sSeachDest = String.Format("page {0} in {1}", pPage.Index + 1, Path.GetFileName(oDocument.BaseFileName));
          string sQuery = sLabel;
          // The destination is the DMS URI of the remote file plus the zero-based page index.
          BatchSearchAction oSearchAction = new BatchSearchAction(FilterString(sQuery), sSeachDest, new GoToPageSkeleton(DMSManager.GetURI(pDMSDocument.RemoteFilePath), pPage.Index));
          m_oAutoActions.Add(oSearchAction);
          bPageFound = true;
        }
      }
      // The filename fallback is used only when no page of the document yielded a label.
      if (!bPageFound && this.AutoScanMode.HasFlag(AutoScanMode.Filename))
      {
        var oSearchAction = FilenameToBatchSearchAction(pDMSDocument.RemoteFilePathDisplay);
        this.UpdateSkeleton(oSearchAction);
        m_oAutoActions.Add(oSearchAction);
      }
      if (!bWasOpen)
      {
        pTempDocuments.Close(oDocument, false);
      }
    }

    /// <summary>
    /// Adds page-label actions for one local file. A missing file or an exception adds the whole
    /// band at once; a file that fails to open returns without adding progress.
    /// </summary>
    private void AutoScanFile(Documents pTempDocuments, string pPath, DialogProgressViewModel pProgressDialog, float pFileband, ref float pProgress)
    {
      if (!File.Exists(pPath))
      {
        pProgress += pFileband;
        if (pProgressDialog != null) {
          pProgressDialog.Progress = pProgress;
        }
        return;
      }
      // Starts true so that a document found already open is left open at the end.
      bool bWasOpen = true;
      try
      {
        Documents.DocumentOpenResultEnu oOpenResult;

        // Try to find an already open doc first
        Document oDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pPath);
        // An open document, active or inactive, is reused; only a document opened here into the
        // temporary collection is closed afterwards.
        if (oDoc == null)
        {
          // Otherwise open a temp doc
          bWasOpen = false;
          oDoc = Redline.Core.DMSManager.Open(pPath, false, false, out oOpenResult, pTempDocuments, false, true, true);
          if (oOpenResult != Documents.DocumentOpenResultEnu.Success)
          {
            return;
          }
        }

        // Each page gets an equal share of the file's band: 0.2 over 10 pages adds 0.02 per page.
        float fPageband = pFileband / oDoc.DocCatalog.Pages.Count;
        bool bPageFound = false;
        foreach (Page pPage in oDoc.DocCatalog.Pages)
        {
          if (m_bCanceled)
          {
            break;
          }
          string sLabel = null;
          if (this.AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !this.RegionManager.IsEmpty)
          {
            sLabel = RegionManager.EvaluateRegionString(pPage);
          }
          if (String.IsNullOrEmpty(sLabel) && this.AutoScanMode.HasFlag(AutoScanMode.PageLabel))
          {
            sLabel = pPage.PageLabel(false);
          }
          if (!String.IsNullOrEmpty(sLabel))
          {
            string sSearchDest = String.Format("page {0} in {1}", pPage.Index + 1, Path.GetFileName(oDoc.BaseFileName));
            string sQuery = sLabel;
            BatchSearchAction oSearchAction = new BatchSearchAction(FilterString(sQuery),sSearchDest, new GoToPageSkeleton(oDoc.BaseFileName, pPage.Index));
            m_oAutoActions.Add(oSearchAction);
            bPageFound = true;
          }
          pProgress += fPageband;
          if (pProgressDialog != null) {
            pProgressDialog.Progress = pProgress;
          }
        }
        // Filename fallback only when no page produced a label; this path parses the action
        // against the search locations directly instead of through UpdateSkeleton.
        if (!bPageFound && this.AutoScanMode.HasFlag(AutoScanMode.Filename))
        {
          var oSearchAction = FilenameToBatchSearchAction(oDoc.BaseFileName);
          oSearchAction.ParseAction(m_oData.SearchLocations);
          m_oAutoActions.Add(oSearchAction);
        }
        if (!bWasOpen)
        {
          pTempDocuments.Close(oDoc, false);
        }
      }
      catch (Exception e)
      {
        // An exception is reported and the whole file band is added.
        pProgress += pFileband;
        if (pProgressDialog != null)
        {
          pProgressDialog.Progress = pProgress;
        }
        PDFUtil.Report.Err(e.Message);
      }
    }

    /// <summary>
    /// Trims a scanned label using the delimiter. FirstFromStart keeps text before the first
    /// delimiter and FirstFromEnd keeps text after the last: with '-' and A-101-B they give A and
    /// B. With no delimiter present, or with NoFilter, the string comes back unchanged.
    /// </summary>
    public string FilterString(string pString)
    {
      string sResult = pString;
      int iIndex;
      switch (FilterMode)
      {
        case FilterMode.FirstFromStart:
          iIndex = pString.IndexOf((char)FilterDelimiter);
          if ((iIndex >= 0) && (iIndex < sResult.Length))
          {
            sResult = pString.Substring(0, iIndex);
          }
          break;
        case FilterMode.FirstFromEnd:
          iIndex = pString.LastIndexOf((char)FilterDelimiter);
          if ((iIndex >= 0) && (iIndex < sResult.Length))
          {
            sResult = pString.Substring(iIndex + 1);
          }
          break;
        case FilterMode.NoFilter:
          break;
      }
      return sResult;
    }

    /// <summary>
    /// Turns a path into an action with no skeleton, taking the name after the last backslash, or
    /// after the last slash when there is no backslash. C:\Plans\A-101.pdf gives query A-101 (then
    /// filtered) and display text A-101.pdf. Callers parse the action afterwards to give it a
    /// destination.
    /// </summary>
    private BatchSearchAction FilenameToBatchSearchAction(string filename)
    {
      //Adjusting slash usage from system characteristics
      string fname = "";
      if (filename.Contains('\\'))
      {
        fname = filename.Substring(filename.LastIndexOf('\\') + 1);
      }
      else
      {
        fname = filename.Substring(filename.LastIndexOf('/') + 1);
      }

      // Drops exactly the last four characters, which for a .pdf name is the extension.
      string fnameNoExt = fname.Substring(0, fname.Length - 4);

      var oSearchAction = new BatchSearchAction(FilterString(fnameNoExt), fname, null);
      return oSearchAction;
    }

    /// <summary>
    /// Replaces all existing search actions with the staged ones unless the last scan was canceled.
    /// The staging list is nulled either way, so each AutoScan allows one ApplyAutoScan.
    /// </summary>
    internal void ApplyAutoScan()
    {
      if (!m_bCanceled)
      {
        m_oData.ClearSearchActions();
        foreach (BatchSearchAction action in m_oAutoActions)
        {
          m_oData.SearchActions.Add(action);
        }
      }
      m_oAutoActions.Clear();
      m_oAutoActions = null;
    }

    /// <summary>
    /// Previews the text auto scan would use for the current mode, from a sample search item or
    /// from the AutomarkPage chosen by ActivatePageInSearchList. The switch matches exact mode
    /// values, so any other value returns null, and FilterString is not applied to the preview.
    /// </summary>
    internal string GetSampleScanString()
    {
      string sLabel = null;
      switch (AutoScanMode)
      {
        case AutoScanMode.Filename:
          var item = Data.GetSampleSearchItem(Documents);
          if (item != null)
          {
            var sFilename = item.GetFilename();
            sLabel = Path.GetFileNameWithoutExtension(sFilename);
          }
          break;
        case AutoScanMode.PageRegion:
          if (this.AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !this.RegionManager.IsEmpty)
          {
            sLabel = RegionManager.EvaluateRegionString(AutomarkPage);
          }
          break;
        case AutoScanMode.SetSettings:
          // Needs a page set with at least one file; the preview is the first file's name without
          // extension.
          sLabel = Path.GetFileNameWithoutExtension(Data.PageSet.Files[0]);
          break;
        case AutoScanMode.PageLabel:
          var item2 = Data.GetSampleSearchItem(Documents);
          if (item2 != null)
          {
            // Samples only the first page's label, then closes the sample document with a null
            // token.
            var doc = item2.GetDocument(m_oDocuments, null, false);
            sLabel = doc.DocCatalog.Pages[0].PageLabel(false);
            item2.CloseDocument(null);
          }
          break;
        case AutoScanMode.PageLabelOrFilename:
          var item3 = Data.GetSampleSearchItem(Documents);
          if (item3 != null)
          {
            var doc = item3.GetDocument(m_oDocuments, null, false);
            sLabel = doc.DocCatalog.Pages[0].PageLabel(false);
            item3.CloseDocument(null);

            // The page-label-or-filename mode falls back to the file name when the first page has
            // no label.
            if (String.IsNullOrEmpty(sLabel))
            {
              var sFilename = item3.GetFilename();
              sLabel = Path.GetFileNameWithoutExtension(sFilename);
            }
          }
          break;
      }
      return sLabel;
    }

    /// <summary>
    /// Counts checked DMS documents that allow check-in comments, aren't currently open and report
    /// themselves available. Always 0 for page sets. Example: a checked DMS folder of three such
    /// documents, one already open, counts 2. An unknown location type throws.
    /// </summary>
    public int CountSearchingUnopenedCheckedInDMSDocuments()
    {
      if (m_oData.PageSet != null)
      {
        return 0;
      }

      int iResult = 0;

      foreach (BatchSearchLocation oLocation in m_oData.SearchLocations.Where(x => x.DoSearch))
      {
        switch (oLocation.Type)
        {
          case BatchSearchLocation.LocationType.DMSDocument:
            {
              if (oLocation.DMSDocument.AllowsCheckinComments)
              {
                if (oLocation.DMSDocument.Document == null || oLocation.DMSDocument.Document.IsClosed)
                {
                  if (oLocation.DMSDocument.IsAvailable(true))
                  {
                    iResult++;
                  }
                }
              }
              break;
            }
          case BatchSearchLocation.LocationType.DMSFolder:
            {
              ADMSDocument[] tempDMSDocs = oLocation.DMSFolderDocs;
              if (tempDMSDocs == null)
              {
                break;
              }
              foreach (ADMSDocument doc in tempDMSDocs)
              {
                if (doc.AllowsCheckinComments)
                {
                  if (doc.Document == null || doc.Document.IsClosed)
                  {
                    if (doc.IsAvailable(true))
                    {
                      iResult++;
                    }
                  }
                }
              }
              break;
            }
          case BatchSearchLocation.LocationType.File:
          case BatchSearchLocation.LocationType.Folder:
          case BatchSearchLocation.LocationType.CurrentPage:
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      return iResult;
    }

    /// <summary>
    /// Records document errors in the current run's summary, keyed by the remote display path for
    /// DMS documents and by the file name otherwise. It is subscribed only for the duration of a
    /// DoRun.
    /// </summary>
    private void Documents_DocError(Document pDoc, string pErr)
    {
      if (pDoc.DMSDocument != null)
      {
        m_oSummary.AddException(((IDMSDocumentPaths)pDoc.DMSDocument).RemoteFilePathDisplay, pErr);
      }
      else
      {
        m_oSummary.AddException(pDoc.FileName, pErr);
      }
    }

    /// <summary>
    /// Searches the enabled, parsed actions on each page of each search item, then writes
    /// hyperlinks for a document as soon as its pages are done. Items are processed one at a time;
    /// only the per-page searches run in parallel.
    /// </summary>
    internal void DoRun(DialogProgressViewModel pProgress)
    {
      bool bCanCloseDocumentsOldValue = false;
      
      if (m_oPageSetBEXFile != null)
      {
        // This is done due to the possibility of the pageset being hidden in the future but having this batch search run
        // The documents would be closed out np and cause errors
        bCanCloseDocumentsOldValue = m_oPageSetBEXFile.CanCloseDocuments;
        m_oPageSetBEXFile.CanCloseDocuments = false;
      }

      try
      {
        // Subscribe list event for dmsLogin before any loading operations
        Redline.Core.InterceptDialogMessages += Core_InterceptDialogMessages;

        var oTotalTimer = Stopwatch.StartNew();

        // Cleared here so a cancel from an earlier job doesn't stop this run.
        m_bCanceled = false;

        // A new summary per run; GetSummary returns it after the run ends.
        m_oSummary = new BatchSearchSummary(m_oData.HyperlinkBehavior);
        m_oDocuments.OnDocError += Documents_DocError;

        List<BatchSearchAction> oParallelSearches = new List<BatchSearchAction>(m_oData.SearchActions.Count);
        // Only enabled actions with a parsed skeleton and a destination path are searched; the
        // rest are reported as invalid by their query text.
        foreach (BatchSearchAction oAction in m_oData.SearchActions.Where(x => x.DoAction))
        {
          if (oAction.HasSkeleton && oAction.GetSkeleton().FullPathDestination != null)
          {
            oParallelSearches.Add(oAction);
          }
          else
          {
            m_oSummary.InvalidSearches.Add(oAction.Query);
          }
        }

        int iQueryCount = oParallelSearches.Count;
        int iMinWorker, iMinIOC;
        // Raises the pool minimum to the query count so one task per query on a page can start at
        // once; the old minimums are put back after the item loop.
        ThreadPool.GetMinThreads(out iMinWorker, out iMinIOC);
        ThreadPool.SetMinThreads(Math.Max(iQueryCount, iMinWorker), Math.Max(iQueryCount, iMinIOC));

        // Collect all raw search data first to know how many user preferences can use one time as separate searches
        List<ASearchItem> oDocuments = m_oData.GetSearchList(m_oDocuments, m_oSummary, null);

        float fFileBand = 0.0f;
        pProgress.Progress = fFileBand;
        // Progress bands go per item, then per query, then per page, and each finished task adds
        // one page band. Example: 2 items, 4 queries, 10 pages give 0.5, 0.125 and 0.0125, and 10
        // pages × 4 tasks × 0.0125 = 0.5 per item. Items that fail to open add nothing.
        float fFilenameBand = 1.0f / oDocuments.Count;
        float fStepBand = fFilenameBand / iQueryCount;

        foreach (ASearchItem oLocation in oDocuments)
        {
          if (m_bCanceled)
          {
            break;
          }

          // Hits per action for this item only, gathered across all its pages.
          Dictionary<BatchSearchAction, List<APDFSearchResult>> oDocSearches = new Dictionary<BatchSearchAction, List<APDFSearchResult>>();

          try
          {
            // Next open documents, if necessary
            Document oDoc = oLocation.GetDocument(m_oDocuments, m_oSummary, true);

            // Skip if not successful
            if (oDoc == null)
            {
              continue;
            }

            List<int> oPageRange = oLocation.GetPageRange();
            string sFilename = Path.GetFileName(oDoc.BaseFileName);

            int iPageCount = oPageRange.Count;
            float fPageBand = fStepBand / iPageCount;

            foreach (Page pPage in oPageRange.Select(x => oDoc.DocCatalog.Pages[x]))
            {
              if (m_bCanceled)
              {
                break;
              }

              pProgress.SecondaryMessage = String.Format(Resources.StrSearchPageInFile, pPage.Index + 1, sFilename);

              // Protect the page if it isn't already
              oDoc.Documents.DoPageTextProtect(pPage);

              // Load the text
              bool bSuccess = pPage.LoadText();

              // If the text either couldn't be loaded (unresolved fonts)
              // the page is not searchable (no text)
              // The find first text route is not used since it doesn't provide statistics / page counts
              if (!bSuccess || pPage.TextData.First == null)
              {
                // The page is listed as unsearchable under its DMS URI or local base file name,
                // then unloaded so it can be reloaded later.
                string sPageFile = String.Format(Resources.StrPageInFile, pPage.Index+1, (oDoc.DMSDocument != null ? DMSManager.GetURI(((IDMSDocumentPaths)oDoc.DMSDocument).RemoteFilePath) : oDoc.BaseFileName));
                m_oSummary.Unsearchables.Add(sPageFile);

                // The page was loaded, but the text could not instead of used Redline.Core.GetDocumentInvoker to manage loading the document
                // however, the document is already loaded so we can unload the page and it will be reloadable
                pPage.UnloadPage(true);
                pPage.OnReloadRequired();
              }
              else
              {
                // One SearchManager and task per action on this page; the map ties each task back
                // to its manager and action.
                Dictionary<Task, Tuple<SearchManager,BatchSearchAction>> oTaskSearches = new Dictionary<Task, Tuple<SearchManager, BatchSearchAction>>();

                foreach (BatchSearchAction oSearchAction in oParallelSearches)
                {
                  SearchManager oSearchManager = new SearchManager();

                  oSearchManager.PageSetCanCloseDocuments = false; //Don't close docs in a page set that might get remaining time or whatever
                  
                  var task = oSearchManager.SearchTask(new SearchManager.SearchModeItem(oDoc, pPage.Index),
                    oSearchAction.Query, m_oData.CaseSensitive, m_oData.WholeWordsOnly, true, false, false, false, false, Task.Factory);
                  oTaskSearches.Add(task, new Tuple<SearchManager, BatchSearchAction>(oSearchManager,oSearchAction));
                }

                // Collects tasks in completion order: WaitAny returns an index into the snapshot
                // array, and that task is removed from the map until none remain.
                while (oTaskSearches.Keys.Count > 0)
                {
                  var aTasks = oTaskSearches.Keys.ToArray();
                  int iFirst = Task.WaitAny(aTasks);
                  Task first = aTasks[iFirst];
                  Tuple<SearchManager, BatchSearchAction> oTaskPair = oTaskSearches[first];
                  oTaskSearches.Remove(first);

                  fFileBand += fPageBand;
                  pProgress.Progress = fFileBand;

                  SearchManager oSearchManager = oTaskPair.Item1;
                  BatchSearchAction oUsedSearchAction = oTaskPair.Item2;

                  List<APDFSearchResult> oUsedDocSearch;
                  // Each action gets an entry even with no hits, so ProcessResults still removes
                  // that query's old links and squares from pages that no longer match.
                  if (!oDocSearches.TryGetValue(oUsedSearchAction, out oUsedDocSearch))
                  {
                    oUsedDocSearch = new List<APDFSearchResult>();
                    oDocSearches.Add(oUsedSearchAction, oUsedDocSearch);
                  }

                  if (oSearchManager.Results.Count > 0)
                  {
                    foreach (var resdoc in oSearchManager.Results)
                    {
                      oUsedDocSearch.AddRange(resdoc.Results);
                    }
                  }
                  // Each manager is disposed once its results are copied out.
                  oSearchManager.Dispose();
                }

                

                // Unload the page in case it was loaded
                pPage.UnloadPage(true);
                pPage.OnReloadRequired();

                // Clear page only protection
                // This also prevents the loading of unresolved fonts and allows other processes like thumbnails to retry loading
                oDoc.Documents.DoPageTextProtect(null);
                GC.Collect();
              }
            }

            pProgress.SecondaryMessage = String.Format(Resources.StrProcessResultsForFile, sFilename);

            // Hyperlinks are written only when not canceled; a cancel mid-item still closes the
            // document below but leaves its pages unchanged.
            bool bChangesMade = !m_bCanceled && ProcessResults(oDoc, oPageRange, oDocSearches);

            // Finally close the document ( this will check back in and unlock DMS documents )
            ASearchItem tempLoc = oLocation;
            // Closing goes through the core's invoker with CheckInToken; the local copy keeps the
            // closure bound to this item.
            Redline.Core.GetInvoker().Invoke((DradeZa.Handler)(()=> tempLoc.CloseDocument(CheckInToken)), new object[] { });
          }
          catch (Exception e)
          {
            // An error in one item is reported and the loop moves on to the next item.
            PDFUtil.Report.Err(e.Message);
          }
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
        // Restores the thread-pool minimums read before the loop.
        ThreadPool.SetMinThreads(iMinWorker, iMinIOC);

        // Stop Listening to errors as reporting is done
        m_oDocuments.OnDocError -= Documents_DocError;

        m_oSummary.ElapsedTime = oTotalTimer.Elapsed.ToString();
      }
      finally
      {
        // Unsubscribe list event for dmsLogin after all loading operations
        Redline.Core.InterceptDialogMessages -= Core_InterceptDialogMessages;
        
        if (m_oPageSetBEXFile != null)
        {
          m_oPageSetBEXFile.CanCloseDocuments = bCanCloseDocumentsOldValue;
        }
      }
    }

    /// <summary>
    /// Prevents Dialogs from being displayed since they will pause the processing of local files, but still allows List Dialogs, which are required for DMS login
    /// </summary>
    void Core_InterceptDialogMessages(Dialogs.DialogMessage.DialogMessageEnum pMsgType, string pMessage)
    {
      // The body does nothing with the message; DoRun subscribes this handler before any loading
      // and removes it in its finally block.
      return;
    }

    /// <summary>
    /// Writes one document's results inside a batch annotation operation in three phases: clear
    /// each query's old output and precompute link rectangles, add highlight squares, then add
    /// links. Returns whether anything changed; the finally block commits with End when it did and
    /// uses Cancel otherwise.
    /// </summary>
    private bool ProcessResults(Document pDoc, List<int> pPageRange, Dictionary<BatchSearchAction, List<APDFSearchResult>> pResults)
    {
      bool bChangesMade = false;
      try
      {
        // Drawing on the pages requires the Batch Annotation Manager to begin
        Redline.Core.BatchAnnotationManager.Begin(pDoc, Resources.StrAddHyperlink, false, BatchAnnotationManagerBase.BatchRebuildType.None, null, false);

        // Build up some data about each search item
        Dictionary<BatchSearchAction, List<Tuple<APDFSearchResult, BBRectangleF, AAction, string, bool, List<PDFTextSelectionMetric>>>> oSearchesData = new Dictionary<BatchSearchAction, List<Tuple<APDFSearchResult, BBRectangleF, AAction, string, bool, List<PDFTextSelectionMetric>>>>();
        // Tuple fields per hit: the result, link bounds, click action, page-in-file text for the
        // summary, whether quad points are used, and the selection metrics.
        foreach (var kvp in pResults)
        {
          BatchSearchAction action = kvp.Key;
          List<APDFSearchResult> results = kvp.Value;
          List<Tuple<APDFSearchResult, BBRectangleF, AAction, string, bool, List<PDFTextSelectionMetric>>> searchResultsData = new List<Tuple<APDFSearchResult, BBRectangleF, AAction, string, bool, List<PDFTextSelectionMetric>>>(results.Count);
          // Remove duplicated links and counts old ones that would be overwritten
          foreach (Page page in pPageRange.Select(x => pDoc.DocCatalog.Pages[x]))
          {
            // Each page in the range loses this query's previous hyperlinks and highlight squares,
            // matched by BatchQuery, so rerunning a query replaces its own output rather than
            // stacking it. Only the hyperlinks are counted as deleted in the summary.
            page.Annotations.Load(false, true);
            List<Annotation> oAnnotations = new List<Annotation>(page.Annotations.Count);
            foreach (Annotation annotation in page.Annotations)
            {
              if (annotation is AnnotationHyperlink)
              {
                AnnotationHyperlink oLink = annotation as AnnotationHyperlink;
                if (action.Query.Equals(oLink.BatchQuery))
                {
                  oAnnotations.Add(oLink);
                }
              }
              else if (annotation is AnnotationSquare)
              {
                // Only remove old squares that were made by all of the search tool, others will remain
                AnnotationSquare oSquare = annotation as AnnotationSquare;
                if (action.Query.Equals(oSquare.BatchQuery))
                {
                  oAnnotations.Add(oSquare);
                }
              }
            }

            string sPageFile = String.Format(Resources.StrPageInFile, page.Index + 1, (pDoc.DMSDocument != null ? DMSManager.GetURI(((IDMSDocumentPaths)pDoc.DMSDocument).RemoteFilePath) : pDoc.BaseFileName));
            if (oAnnotations.Count > 0)
            {
              // changes made, will need to save it back
              bChangesMade = true;
              m_oSummary.AddDeleted(sPageFile, oAnnotations.Count(ann => ann is AnnotationHyperlink));
              // Delete the link annotations since they are being replaced based on the search criteria
              foreach (Annotation annotation in oAnnotations)
              {
                page.Annotations.Delete(annotation, false);
              }
            }
          }
          //Precompute the hyperlink rectangles
          foreach (APDFSearchResult searchItem in results)
          {
            Page pPage = searchItem.Page;
            pPage.Annotations.Load(false, true);

            List<PDFTextSelectionMetric> metrics = null;
            BBRectangleF totalBounds = BBRectangleF.Empty;
            bool doQuads = true;

            // Results that aren't text results keep empty bounds and no metrics.
            PDFTextResult oMatch = searchItem as PDFTextResult;
            // Properly placed links can be calculated using selection metrics
            if (oMatch != null)
            {
              //Step 1. Find metrics for the entire coverage of the result (metric enough to select all characters)
              metrics = GetResultMetrics(oMatch);
              // A single metric decides for itself whether quad points apply; several metrics, as
              // for a hit spanning lines, are merged into one bounding box and keep quad points
              // on.
              if (metrics.Count == 1)
              {
                PDFTextSelectionMetric metric = metrics[0];

                doQuads = metric.DoQuadPoints(pPage);
                totalBounds = metric.Bounds;
              }
              else
              {
                List<BBRectangleF> rects = new List<BBRectangleF>();
                foreach (PDFTextSelectionMetric smetric in metrics)
                {
                  rects.Add(smetric.Bounds);
                }
                totalBounds = GraphicUtil.FindBoundingBoxRectangles(rects);
              }
            }
            // Inflate the square a little bit to encompass the page height text for the link again
            if (doQuads)
            {
              totalBounds.Inflate(4, 4);
            }

            AAction oAction = null;
            // A result whose action can't be built for this page is dropped with no summary entry.
            oAction = action.BuildAction(pPage, m_oData.UseRelativePaths);
            //Step 2. Delete any existing links that intersect the new link
            if (oAction != null)
            {
              string sPageFile = String.Format(Resources.StrPageInFile, pPage.Index+1, (pDoc.DMSDocument != null ? DMSManager.GetURI(((IDMSDocumentPaths)pDoc.DMSDocument).RemoteFilePath) : pDoc.BaseFileName));
              // Only links that existed before this call are tested here: new links are created in
              // a later loop, so hits of different queries in the same run never remove each
              // other, and this query's own old links are already gone.
              IEnumerable<AnnotationHyperlink> oLinks = pPage.Annotations.Where((x, i) => x is AnnotationHyperlink).Cast<AnnotationHyperlink>();
              List<Annotation> oAnnotationsToRemove = new List<Annotation>(pPage.Annotations.Count);
              // Find all links to be deleted
              List<Annotation> oLinksToKeep = new List<Annotation>(pPage.Annotations.Count);
              foreach (AnnotationHyperlink oLink in oLinks)
              {
                if (oLink.Rect.IntersectsWith(totalBounds))
                {
                  oAnnotationsToRemove.Add(oLink);
                }
              }

              // If there are links to be deleted and user preferences say to, ignore this result altogether
              if (oAnnotationsToRemove.Count > 0)
              {
                // DoNotDuplicate keeps the existing links, records them as maintained and drops
                // this hit; any other behavior deletes them and keeps the hit.
                if (m_oData.HyperlinkBehavior == HyperlinkBehaviorEnum.DoNotDuplicate)
                {
                  m_oSummary.AddMaintained(sPageFile, oAnnotationsToRemove.Count);
                  continue;
                }
                bChangesMade = true;
                m_oSummary.AddDeleted(sPageFile, oAnnotationsToRemove.Count);
                foreach (Annotation annotation in oAnnotationsToRemove)
                {
                  pPage.Annotations.Delete(annotation, false);
                }
              }

              searchResultsData.Add(new Tuple<APDFSearchResult, BBRectangleF, AAction, string, bool, List<PDFTextSelectionMetric>>(searchItem, totalBounds, oAction, sPageFile, doQuads, metrics));
            }
          }
          oSearchesData.Add(action, searchResultsData);
        }

        // Add highlights first
        List<Annotation> oFlattenableAnnots = new List<Annotation>();
        // Highlight squares are drawn only for border style 4, the STYLE_HIGHLIGHT value; the link
        // switch below has no case for 4, so those links get a zero-width border and the square
        // alone shows the color.
        if (m_oData.HighlightLinks && m_oData.BorderStyle == 4)
        {
          foreach (var kvp in oSearchesData)
          {
            BatchSearchAction action = kvp.Key;
            var oData = kvp.Value;
            foreach (var resultData in oData)
            {
              APDFSearchResult searchItem = resultData.Item1;
              BBRectangleF totalBounds = resultData.Item2;
              AAction action1 = resultData.Item3;
              string sPageFile = resultData.Item4;
              bool doQuads = resultData.Item5;
              var metrics = resultData.Item6;

              Page pPage = searchItem.Page;
              pPage.Annotations.Load(false, true);

              AnnotationSquare oNewSquare = pPage.Annotations.Add(AnnotationTypeEnu.Square, null) as AnnotationSquare;

              // The subject comes from the default ink highlight style when there is one,
              // otherwise from the highlight class default.
              AnnotationMarkup oStyle = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddInkHighlight") as AnnotationMarkup;
              string sSubject = AnnotationHighlight.DefaultSubject;
              if (oStyle != null)
              {
                sSubject = oStyle.Subject;
              }

              oNewSquare.RectangleF = totalBounds;
              oNewSquare.InteriorColor = m_oData.HighlightColor.ToBBColor();
              oNewSquare.Color = m_oData.HighlightColor.ToBBColor();
              oNewSquare.BorderWidth = 0;
              // Multiply blending keeps the text underneath visible through the fill.
              oNewSquare.BlendMode = Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply;
              oNewSquare.Subject = sSubject;
              // Tagging with the query lets the next run of the same query find and remove this
              // square.
              oNewSquare.BatchQuery = action.Query;
              oNewSquare.Rebuild();

              bChangesMade = true;

              // Only squares ever go into the flatten list, so flattening never touches the links.
              if (m_oData.FlattenLinks)
              {
                oFlattenableAnnots.Add(oNewSquare);
              }
            }
          }
        }

        // Then add links
        foreach (var kvp in oSearchesData)
        {
          BatchSearchAction action = kvp.Key;
          var oData = kvp.Value;
          foreach (var resultData in oData)
          {
            APDFSearchResult searchItem = resultData.Item1;
            BBRectangleF totalBounds = resultData.Item2;
            AAction action1 = resultData.Item3;
            string sPageFile = resultData.Item4;
            bool doQuads = resultData.Item5;
            var metrics = resultData.Item6;

            Page pPage = searchItem.Page;
            pPage.Annotations.Load(false, true);

            // Count the search and the destination we are looking for
            m_oSummary.AddInbound(action.GetInboundString());
            // Inbound and outbound counts are added once per link created.
            m_oSummary.AddOutbound(sPageFile);

            // Step 3. Create a new link
            {
              // The default link annotation, when present, serves as a template; with no default
              // the new link is given a zero border.
              AnnotationHyperlink newLink = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLink") as AnnotationHyperlink;
              AnnotationHyperlink oNewLink = pPage.Annotations.Add(AnnotationTypeEnu.Hyperlink, newLink) as AnnotationHyperlink;
              if (newLink == null)
              {
                oNewLink.BorderWidth = 0;
              }
              oNewLink.BatchQuery = action.Query;
              oNewLink.RectangleF = totalBounds;
              // Quad points follow each selection metric, so a hit spanning lines is outlined line
              // by line.
              if (doQuads)
              {
                foreach (var metric in metrics)
                {
                  oNewLink.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                }
              }
              oNewLink.ActionClick = action1;

              if (m_oData.HighlightLinks)
              {
                oNewLink.Color = m_oData.HighlightColor.ToBBColor();
                // Border styles 0 to 3 map to the STYLE constants; style 4 and any other value
                // leave no visible border.
                switch (m_oData.BorderStyle)
                {
                  case STYLE_SOLID_INDEX:
                    oNewLink.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    oNewLink.BorderWidth = (float)m_oData.LineWidth;
                    break;
                  case STYLE_DASHED_INDEX:
                    oNewLink.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                    oNewLink.BorderWidth = (float)m_oData.LineWidth;
                    oNewLink.BorderPattern = new float[] { 3 };
                    break;
                  case STYLE_UNDERLINE_INDEX:
                    oNewLink.BorderStyle = Annotation.BorderStyleEnu.Underline;
                    oNewLink.BorderWidth = (float)m_oData.LineWidth;
                    break;
                  case STYLE_FILL_INDEX:
                    // Looks visually the same but is actually an empty border so the border color is ignored for this option
                    oNewLink.BorderStyle = Annotation.BorderStyleEnu.Inset;
                    oNewLink.BorderWidth = 0.01f;
                    break;
                  default:
                    oNewLink.BorderWidth = 0;
                    break;
                }
              }
              else
              {
                // Ensure no border if not enabled
                oNewLink.BorderWidth = 0; 
              }
              oNewLink.Rebuild();
              bChangesMade = true;
            }
          }
        }

        // Flatten highlights
        if (m_oData.FlattenLinks)
        {
          // Flattening runs once for the document over the page range, using the user's flatten
          // options limited to the listed squares; any error message is shown to the user.
          if (oFlattenableAnnots.Count > 0)
          {
            FlattenMarkupOptions oFMO = APreferences.Keg.GetFlattenOptions(Redline.Core.Documents);
            oFMO.SelectedAnnots = oFlattenableAnnots;
            oFMO.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.ListOnly;

            // Flatten them
            FlattenLayerOptions oFLO = new FlattenLayerOptions(false, null, true, null);
            FlattenMarkupPopup oFMP = new FlattenMarkupPopup(false, null, false, null);
            string sErrorMessage;
            ApplyFlatten.ApplyFlattenMarkups(pDoc, pPageRange, -1, oFMO, oFLO, oFMP, out sErrorMessage, true);
            if (!String.IsNullOrEmpty(sErrorMessage))
            {
              Redline.Core.DoErrorMessage(sErrorMessage);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Errors are recorded in the summary instead of being thrown, so DoRun still closes the
        // document afterwards.
        if (pDoc.DMSDocument != null)
        {
          m_oSummary.AddException(((IDMSDocumentPaths)pDoc.DMSDocument).RemoteFilePathDisplay, e.Message);
        }
        else 
        {
          m_oSummary.AddException(pDoc.FileName, e.Message);
        }
      }
      finally
      {
        // End the Batch Annotation Manager operations
        if (bChangesMade)
        {
          // Changes made before an exception are still committed here, and ActiveDocModified is
          // set when the changed document is the active one; nothing clears it again.
          Redline.Core.BatchAnnotationManager.End(pDoc);
          if (pDoc == Redline.Core.ActiveDocument)
          {
            ActiveDocModified = true;
          }
        }
        else
        {
          // If page changes were cancelled instead, skip the undo step on this doc
          Redline.Core.BatchAnnotationManager.Cancel(pDoc);
        }
      }

      return bChangesMade;
    }

    /// <summary>
    /// Only raises the flag; the scan, search and verify loops check it per item, page or action,
    /// so work stops at the next check rather than at once.
    /// </summary>
    internal void OnProgressCancel(DialogProgressViewModel pDialogProgress)
    {
      m_bCanceled = true;
    }

    /// <summary>
    /// Enables all characters present in the result then returns the highlightable metrics that would be selected for the result. 
    /// This is the preferred method for the Batch search since these metrics will be used directly for creating annotation quad point groupings
    /// </summary>
    private List<PDFTextSelectionMetric> GetResultMetrics(PDFTextResult pResult)
    {
      // Selection flags live on the shared page text, so they are all cleared first, only the
      // match is selected while metrics are read, and everything is cleared again; any selection
      // already on this text is lost.
      PDFTextData oTextData = pResult.TextData;
      {
        PDFTextChar oChar = oTextData.First;
        while (oChar != null)
        {
          oChar.Selected = false;
          oChar = oChar.Next;
        }
      }
      foreach (PDFTextChar oMatchChar in pResult.Match)
      {
        oMatchChar.Selected = true;
      }
      List<PDFTextSelectionMetric> metrics = oTextData.GetSelectedTextMetrics();
      foreach (PDFTextChar oMatchChar in pResult.Match)
      {
        oMatchChar.Selected = false;
      }
      oTextData.ClearTextSelectedFlag();
      return metrics;
    }
    #region UI Data Access into m_oData
    /// <summary>
    /// Re-parses each stored action with UpdateSkeleton, which picks the page-set file list or the
    /// configured locations.
    /// </summary>
    internal void UpdateSkeletons()
    {
      foreach (var action in m_oData.SearchActions)
      {
        UpdateSkeleton(action);
      }
    }

    /// <summary>
    /// Brings each action's skeleton up to date with the pending added and removed locations, in
    /// parallel, then clears the pending lists unless canceled, so a canceled verify is redone in
    /// full later.
    /// </summary>
    internal void VerifySearchActions(DialogProgressViewModel pProgress)
    {
      m_bCanceled = false;

      object sync = new object();
      // Example: 8 actions give 0.125 per action. The lock below keeps the shared sum and the
      // progress model consistent across worker threads.
      double increment = 1.0 / m_oData.SearchActions.Count;
      double progress = 0;

      foreach (BatchSearchLocation location in m_oAddedLocations)
      {
        if (location.DMSFolder != null)
        {
          ADMSDocument[] docs = location.DMSFolderDocs; // to force update the data so its ready when updating the skeletons
        }
      }
      foreach (BatchSearchLocation location in m_oDeletedLocations)
      {
        if (location.DMSFolder != null)
        {
          ADMSDocument[] docs = location.DMSFolderDocs; // to force update the data so its ready when updating the skeletons
        }
      }

      System.Threading.Tasks.Parallel.ForEach(m_oData.SearchActions, bsa =>
      {
        if (m_bCanceled)
        {
          return;
        }

        UpdateSkeleton(bsa, m_oAddedLocations, m_oDeletedLocations);

        lock (sync)
        {
          progress += increment;
          pProgress.Progress = (float)progress;
        }
      });

      if (!m_bCanceled)
      {
        ClearChangedLocations();
      }
    }

    internal void ClearChangedLocations()
    {
      m_oDeletedLocations.Clear();
      m_oAddedLocations.Clear();
    }

    /// <summary>
    /// Parses an action against the page-set files when a page set is used, otherwise against the
    /// configured locations. The page-set location list is built on first use and reused
    /// afterwards; nothing in this class resets it.
    /// </summary>
    internal bool UpdateSkeleton(BatchSearchAction bsa)
    {
      if (m_oData.PageSet != null)
      {
        if (m_oSetSearchLocations != null)
        {
          return bsa.ParseAction(m_oSetSearchLocations);
        }
        m_oSetSearchLocations = new List<BatchSearchLocation>(m_oData.PageSet.Files.Select(x => new BatchSearchLocation(x)));
        return bsa.ParseAction(m_oSetSearchLocations);
      }
      else
      {
        return bsa.ParseAction(m_oData.SearchLocations);
      }
    }

    /// <summary>
    /// Incremental update for data without a page set; page sets always fall back to a full parse.
    /// Returns whether the action now has a skeleton.
    /// </summary>
    internal bool UpdateSkeleton(BatchSearchAction bsa, IEnumerable<BatchSearchLocation> pAddedLocations, IEnumerable<BatchSearchLocation> pRemovedLocations)
    {
      if (m_oData.PageSet != null)
      {
        return UpdateSkeleton(bsa);
      }
      bsa.UpdateSkeleton(pRemovedLocations, pAddedLocations);
      return bsa.HasSkeleton;
    }

    /// <summary>
    /// Full parse against whatever location list the caller supplies.
    /// </summary>
    internal bool UpdateSkeleton(BatchSearchAction bsa, IEnumerable<BatchSearchLocation> pLocations)
    {
      return bsa.ParseAction(pLocations);
    }

    /// <summary>
    /// Tracks pending additions by path: adding back a location that is pending removal cancels
    /// that removal instead of recording an addition.
    /// </summary>
    internal void OnSearchLocationsAdded(IEnumerable<BatchSearchLocation> pAddedLocations)
    {
      foreach (var location in pAddedLocations)
      {
        int index = m_oDeletedLocations.FindIndex(bsl => { return bsl.Path == location.Path; });
        if (index >= 0)
        {
          m_oDeletedLocations.RemoveAt(index);
        }
        else
        {
          m_oAddedLocations.Add(location);
        }
      }
    }

    /// <summary>
    /// Mirror of the add case: removing a location added since the last clear just drops the
    /// addition. Example: add X then remove X leaves both lists empty and SearchListChagned false.
    /// </summary>
    internal void OnSearchLocationRemoved(BatchSearchLocation pRemovedLocation)
    {
      int index = m_oAddedLocations.FindIndex(bsl => { return bsl.Path == pRemovedLocation.Path; });
      if (index >= 0)
      {
        m_oAddedLocations.RemoveAt(index);
      }
      else
      {
        m_oDeletedLocations.Add(pRemovedLocation);
      }
    }

    /// <summary>
    /// Only enabled actions are checked, and one action can land in both lists.
    /// </summary>
    internal void GetInvalidActions(out List<BatchSearchAction> pIdenticalQueries, out List<BatchSearchAction> pInvalidActions)
    {
      pInvalidActions = new List<BatchSearchAction>(m_oData.SearchActions.Count);
      pIdenticalQueries = new List<BatchSearchAction>(m_oData.SearchActions.Count);

      foreach (BatchSearchAction oAction in m_oData.SearchActions)
      {
        if (oAction.DoAction && !oAction.IsValid)
        {
          pInvalidActions.Add(oAction);
        }
        if (oAction.DoAction && !oAction.IsUnique)
        {
          pIdenticalQueries.Add(oAction);
        }
      }
    }

    internal void InsertNewSearchAction(int pIndex)
    {
      // The index is clamped to the count, so any larger index appends.
      m_oData.SearchActions.Insert(Math.Min(m_oData.SearchActions.Count, pIndex), new BatchSearchAction());
    }

    internal void InsertNewSearchLocation(int pIndex)
    {
      m_oData.SearchLocations.Insert(Math.Min(m_oData.SearchLocations.Count, pIndex), new BatchSearchLocation());
    }

    internal void RemoveQueryUniqueness(BatchSearchAction bsa)
    {
      m_oData.RemoveQueryUniqueness(bsa);
    }

    internal void AddAndCheckQueryUniqueness(BatchSearchAction bsa)
    {      
      m_oData.AddAndCheckQueryUniqueness(bsa);
    }
    #endregion

    internal void SetWholeWordsOnly(bool pValue)
    {
      m_oData.WholeWordsOnly = pValue;
    }

    internal void SetCaseSensitive(bool pValue)
    {
      m_oData.CaseSensitive = pValue;
    }

    public bool CanAddDocument(Document pDoc)
    {
      // Packages and remote documents are never offered as search locations.
      return !pDoc.IsPackage && !pDoc.IsRemote;
    }

    internal void AddOpenFiles()
    {
      // Each eligible open document is added by full file name; duplicates are skipped by
      // AddSearchLocation.
      foreach (Document doc in Redline.Core.Documents.Where(CanAddDocument))
      {
        AddSearchLocation(new BatchSearchLocation(doc.FullFileName));
      }
    }

    internal void SetHighlightColor(Color pColor)
    {
      m_oData.HighlightColor = pColor;
    }

    private void GetSearchList(DialogProgressViewModel pProgress)
    {
      // Progress callback for ActivatePageInSearchList; the built search list is handed back
      // through UserResult.
      pProgress.UserResult = Data.GetSearchList(m_oDocuments, null, pProgress);
    }

    /// <summary>
    /// Makes a document from the search list active and records its active page as AutomarkPage.
    /// Order: the active document if it is in the list (file names compared ignoring case), else
    /// the first list item already open, else the first list item that opens. Returns false on
    /// cancel, on an empty list or when nothing opens.
    /// </summary>
    internal bool ActivatePageInSearchList(Form pParent)
    {
      DialogProgressViewModel pProgress = new DialogProgressViewModel(Resources.StrAutoScan, true, 0, 100);
      pProgress.Message = Resources.StrProgressLoadingPages;
      pProgress.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(GetSearchList);
      BBDialogResult dResult = pProgress.RunProgressTask(false);
      if (dResult == BBDialogResult.Cancel)
      {
        return false;
      }

      List<ASearchItem> locations = pProgress.UserResult as List<ASearchItem>;
      if (locations == null || locations.Count == 0)
      {
        Redline.Core.DoErrorMessage(Resources.StrPleaseSpecifySearchLocations);
        return false;
      }

      Document activeDoc = Redline.Core.ActiveDocument;
      Documents.DocumentOpenResultEnu openResult;
      // The active document is missing or is not part of the search list
      if (activeDoc == null || !locations.Any(x => x.GetFilename().Equals(activeDoc.FileName, StringComparison.OrdinalIgnoreCase)))
      {
        // Try to find an already opened doc from the search bar if its selected
        if (Redline.Core.Documents.Count + Redline.Core.Documents.CountInactive > 0)
        {
          foreach (ASearchItem location in locations)
          {
            activeDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(location.GetFilename());
            if (activeDoc != null)
            {
              if (Redline.Core.Documents.IsInactive(activeDoc))
              {
                Redline.Core.Documents.ActivateNewDocument(activeDoc);
              }
              else
              {
                Redline.Core.ActivateDocument(activeDoc);
              }
              AutomarkPage = Redline.Core.ActivePage;
              return true;
            }
          }
        }
        // Search local document
        if (activeDoc == null)
        {
          // Open a temp doc to get the page count from ( can't use the active document because it does not have the same page count as the resultant document )
          foreach (ASearchItem location in locations)
          {
            string sFilename = location.GetFilename();
            // A copy held in the private collection is closed before the file is opened again
            // below.
            Document oTempDoc = m_oDocuments.GetActiveAndInactiveDocument(sFilename);
            if (oTempDoc != null)
            {
              m_oDocuments.Close(oTempDoc, false);
            }
            activeDoc = Redline.Core.DMSManager.Open(sFilename, false, false, out openResult, null, false, true, true);
            if (openResult == Documents.DocumentOpenResultEnu.Success)
            {
              Redline.Core.ActivateDocument(activeDoc);
              AutomarkPage = Redline.Core.ActivePage;
              return true;
            }
          }
        }
      }
      else if (activeDoc != null)
      {
        AutomarkPage = Redline.Core.ActivePage;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Staging list for AutoScan; null outside an AutoScan and ApplyAutoScan pair.
    /// </summary>
    private List<BatchSearchAction> m_oAutoActions;
    /// <summary>
    /// Page-set files as locations, cached by UpdateSkeleton.
    /// </summary>
    private List<BatchSearchLocation> m_oSetSearchLocations;
    /// <summary>
    /// Shared cancel flag, written by OnProgressCancel and read by the long loops; it is reset at
    /// the start of AutoScan, DoRun and VerifySearchActions.
    /// </summary>
    private bool m_bCanceled;
    /// <summary>
    /// Summary of the most recent DoRun; null before the first run.
    /// </summary>
    private BatchSearchSummary m_oSummary;
    /// <summary>
    /// Set only by the page-set constructor; DoRun uses it to hold the set's documents open during
    /// a run.
    /// </summary>
    private PageSetBEXFile m_oPageSetBEXFile;
    private Documents m_oDocuments;
    /// <summary>
    /// Pending location changes, tracked by path, until VerifySearchActions or
    /// ClearChangedLocations empties them.
    /// </summary>
    private List<BatchSearchLocation> m_oDeletedLocations;
    private List<BatchSearchLocation> m_oAddedLocations;

    /// <summary>
    /// Doubt this should ever change as linked annotations have existed since PDF 1.1, but to keep alignment with the XML file just in case I'll keep
    /// this for now
    /// </summary>
    const int STYLE_SOLID_INDEX = 0;
    /// <summary>
    /// Values of the stored BorderStyle setting, matched by the link style switch in
    /// ProcessResults.
    /// </summary>
    const int STYLE_DASHED_INDEX = 1;
    const int STYLE_UNDERLINE_INDEX = 2;
    const int STYLE_FILL_INDEX = 3;
    const int STYLE_HIGHLIGHT = 4;

    /// <summary>
    /// Token passed when DoRun closes each document; null unless a caller sets it.
    /// </summary>
    public DMSCheckInToken CheckInToken { get; set; }
    public BatchSearchData Data
    {
      get
      {
        return m_oData;
      }
    }

    private BatchSearchData m_oData;

    #region Filter Data
    /// <summary>
    /// Read by FilterString for each scanned label and file name.
    /// </summary>
    public FilterMode FilterMode { get; set; }
    public char FilterDelimiter { get; set; }
    #endregion

    /// <summary>
    /// The scans test single flags with HasFlag, while GetSampleScanString matches exact values.
    /// </summary>
    public AutoScanMode AutoScanMode { get; set; }

    /// <summary>
    /// Exposed to save data back to the last opened filename and directory
    /// </summary>
    public string OpenDirectory { get; private set; }
    public string OpenFilename { get; private set; }
    /// <summary>
    /// Starts true for page-set controllers and false otherwise.
    /// </summary>
    public bool UsingSet { get; set; }
    public RegionManager RegionManager { get; private set; }
    /// <summary>
    /// Set by ActivatePageInSearchList and read for the page-region preview.
    /// </summary>
    public Page AutomarkPage { get; private set; }
    public Documents Documents
    {
      get
      {
        return m_oDocuments;
      }
    }
    /// <summary>
    /// The application has allowed links in the active document to be created
    /// </summary>
    public bool ActiveDocModified { get; private set; }

    /// <summary>
    /// Whether or not search locations were added/ removed since the last batch config was loaded/ saved
    /// This check is to give the user a chance to apply the changes or invalid all changes to a Page set if one is in use
    /// </summary>
    public bool SearchListChagned
    {
      get
      {
        // True while any added or removed location is still pending.
        return m_oAddedLocations.Any() || m_oDeletedLocations.Any();
      }
    }

    internal BatchSearchSummary GetSummary()
    {
      return m_oSummary;
    }

    internal bool WasCanceled
    {
      get
      {
        // True when the last run, scan or verify was canceled and no later one has reset the flag.
        return m_bCanceled;
      }
    }
  }
}
