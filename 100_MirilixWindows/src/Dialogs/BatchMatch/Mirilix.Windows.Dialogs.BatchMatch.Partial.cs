/*
 * Writes the batch summary report from the match results, as a CSV table or a generated PDF.
 * CreateSummaryReport picks the writer from ReportType, and both writers read the succeeded and
 * uncompleted lists from BuildSuccessFailMatchLists together with the unmatched page lists. The
 * PDF writer first collects every character it will draw and embeds fonts for just those. It then
 * draws top-down into a content builder, with ReportCurrentYOffset tracking the baseline and
 * FlushPage starting a new page when space runs out. Link annotations are added on the main
 * thread, and the file is saved through SaveNewOutputDocument. The CSV writer builds rows in
 * header order, writes them after a UTF-8 byte order mark, and can upload the file to a DMS
 * folder.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.CompareDocuments;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.Bookmarks;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.OverlayPages;
using Mirilix.Windows.Tabs;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.Dialogs;
using Redline = Mirilix.Framework.Redline;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DMSManager = Mirilix.Framework.DMS.DMSManager;
using StudioPathString = Mirilix.Framework.DMS.StudioPathString;
using BatchOperationEnu = Mirilix.Windows.Dialogs.PagesManagement.BatchOperationEnu;

public partial class BatchMatchManager
{
    #region Report Generation
    /// <summary>
    /// Page geometry in points. The margins are set for each PDF report, and ReportMarginLeft is
    /// moved temporarily to indent wrapped lines.
    /// </summary>
    internal float ReportMarginLeft, ReportMarginRight, ReportMarginTop, ReportMarginBottom;
    internal float ReportWidth, ReportHeight;
    /// <summary>
    /// Baseline of the next text line, measured up from the bottom edge; the writers subtract from
    /// it as they go down the page.
    /// </summary>
    internal float ReportCurrentYOffset;

    /// <summary>
    /// Content builder for the page being drawn; FlushPage stores it into that page and starts a
    /// new one.
    /// </summary>
    private PDFContentBuilder m_oPCB;
    private Document m_oReportDoc;
    private Page m_oReportPage;
    private PDFFontItem m_oFont, m_oFontBold;
    /// <summary>
    /// Resource names under which the two fonts are registered on the current page; FlushPage
    /// refreshes them for each new page.
    /// </summary>
    private string m_oFontResource, m_oFontBoldResource;

    /// <summary>
    /// Report settings, loaded from preferences by InitReportingOptions and adjusted by the options
    /// dialog.
    /// </summary>
    internal bool ReportEnabled;
    internal ReportFormat ReportType;
    internal bool ReportOverwrite;
    internal bool ReportOpenFile;
    internal bool ReportColumnHeaders;
    internal string ReportFilename;
    internal bool ReportHyperlinks, ReportTimestamps, ReportDatestamps;
    internal string ReportTitle;
    internal int ReportPageSize;
    internal bool ReportOrientation;
    internal string ReportSaveFolder;
    internal ADMSFolder ReportSaveDMSFolder;

    /// <summary>
    /// Row tags for the matched-entry layout; their order in WritePDFReportMatchedItemEntry puts
    /// the new-revision line first.
    /// </summary>
    private const string PRINT_NEW = "NEW";
    private const string PRINT_ACTION = "ACTION";
    private const string PRINT_PREVIOUS = "PREVIOUS";

    /// <summary>
    /// Shows the settings dialog for the chosen format. Only the PDF dialog's answers are copied
    /// back into these fields, and only on OK.
    /// </summary>
    internal void ChangeBatchSummaryReportOptions(ReportFormat pReportType)
    {
        switch (pReportType)
        {
            case ReportFormat.CSV:
                var csv = new DialogCSVSettingsViewModel(true);
                csv.DialogService.ShowModal(csv, null);
                break;
            case ReportFormat.PDF:
                var pdf = new DialogCompareReportPDFViewModel(APreferences.Keg);
                pdf.DialogService.ShowModal(pdf, null);
                if (pdf.Result == BBDialogResult.OK)
                {
                    this.ReportPageSize = pdf.PageSize;
                    this.ReportOrientation = pdf.OrientationLandscape;
                    this.ReportHyperlinks = pdf.CreateHyperlinks;
                    this.ReportTimestamps = pdf.CreateTimestamps;
                    this.ReportDatestamps = pdf.CreateDatestamps;
                }
                break;
        }
    }

    /// <summary>
    /// Requires BuildSuccessFailMatchLists first; while those lists are still null, either writer
    /// fails and reports the exception.
    /// </summary>
    internal void CreateSummaryReport()
    {
        switch (this.ReportType)
        {
            case ReportFormat.CSV:
                this.CreateReportCSV();
                break;
            case ReportFormat.PDF:
                this.CreateReportPDF();
                break;
        }
    }

    private void CreateReportXML()
    {
    }

    /// <summary>
    /// Builds rows for succeeded pairs, unmatched new pages, unmatched current pages and
    /// uncompleted pairs, in that order. Each row is padded so its cells fall under the header
    /// columns. The method then picks a file name, writes the bytes and, for a DMS folder, uploads
    /// or updates the file. Any exception is reported and ends the report.
    /// </summary>
    private void CreateReportCSV()
    {
        try
        {
            List<string> zLineItem = new List<string>();

            //Set up any column headers defined in our settings
            if (this.ReportColumnHeaders)
            {
                string zPageType = CoreLoc.Translated.StrPageLabel;
                if (m_eMatchType == BatchMatchTypeEnu.PageRegion)
                {
                    zPageType = CoreLoc.Translated.StrPageRegion;
                }

                zLineItem.Add(CoreLoc.Translated.StrEntryType);

                zLineItem.Add(CoreLoc.Translated.StrPreviousRevisionColonSpace);
                zLineItem.Add(zPageType);
                zLineItem.Add(CoreLoc.Translated.StrPage);

                zLineItem.Add(CoreLoc.Translated.StrNewRevisionColonSpace);
                zLineItem.Add(zPageType);
                zLineItem.Add(CoreLoc.Translated.StrPage);

                if (m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    zLineItem.Add(CoreLoc.Translated.StrCompareDifferencesFound);
                }

                zLineItem.Add(CoreLoc.Translated.StrComments);
            }
            // The serializer gets the culture's list separator and the header row, which is empty
            // when headers are off.
            var zCsv = new Core.Utilities.CsvSerializer(Application.CurrentCulture.TextInfo.ListSeparator, zLineItem);

            // The entry type is the operation's localized format with the {0} placeholder, outer
            // spaces and colons removed. A slip-sheet mode without a case leaves it empty.
            string zEntryType = "";
            char[] zColonChar =  {':'}; 
            switch (m_eBatchOperation)
            {
                case BatchOperationEnu.Compare:
                    zEntryType = CoreLoc.Translated.StrComparedPagesFormat.Replace("{0}", "").Trim().Trim(zColonChar);
                    break;
                case BatchOperationEnu.Overlay:
                    zEntryType = CoreLoc.Translated.StrOverlayedPagesFormat.Replace("{0}", "").Trim().Trim(zColonChar);
                    break;
                case BatchOperationEnu.SlipSheet:
                    switch (this.SlipSheetMode)
                    {
                        case BatchSlipSheetModeEnu.PrependCurrentRevisions:
                            zEntryType = CoreLoc.Translated.StrPrependedPagesFormat.Replace("{0}", "").Trim().Trim(zColonChar);
                            break;
                        case BatchSlipSheetModeEnu.ReplaceCurrentRevisions:
                            zEntryType = CoreLoc.Translated.StrReplacedPagesFormat.Replace("{0}", "").Trim().Trim(zColonChar);
                            break;
                    }
                    break;
            }

            foreach (BatchPageMatchItem pageMatchItem in m_oMatchListSucceeded)
            {
                //Each entry in the CSV file/output we create represents one full row of data, legend is
                //inidicated by the order that things are added in this function (first the entry type, then
                //the current revision label, then the new revision label, then any comments data is append at the end) 
                zLineItem = new List<string>();
                zLineItem.Add(zEntryType);
                this.AddCSVFileName(zLineItem, pageMatchItem.CurrentRevPageItem.HyperlinkFilePath);
                zLineItem.Add(pageMatchItem.CurrentRevPageItem.DisplayLabel);
                zLineItem.Add(pageMatchItem.CurrentRevPageItem.DisplayPageIndex.ToString());
                this.AddCSVFileName(zLineItem, pageMatchItem.NewRevPageItem.HyperlinkFilePath);
                zLineItem.Add(pageMatchItem.NewRevPageItem.DisplayLabel);
                zLineItem.Add(pageMatchItem.NewRevPageItem.DisplayPageIndex.ToString());
                // Compare rows put the markup count in the differences column and the comparison
                // document in comments. Overlay rows carry only the output document, and
                // slip-sheet rows an empty comments cell.
                if (m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    zLineItem.Add(pageMatchItem.CompareDocumentsItem.TotalMarkups.ToString());
                    this.AddCSVFileName(zLineItem, pageMatchItem.OverlayCompareOutputDocPathFull,
                        CoreLoc.Translated.StrCompareComparisonDocument.Replace("{0}", ""));
                }
                else if (m_eBatchOperation == BatchOperationEnu.Overlay)
                {
                    this.AddCSVFileName(zLineItem, pageMatchItem.OverlayCompareOutputDocPathFull, 
                        CoreLoc.Translated.StrOverlayDocument.Replace("{0}", ""));
                }
                else
                {
                    zLineItem.Add("");
                }
                zCsv.SerializeToCsv(zLineItem);
            }

            // Unmatched new pages leave the three previous-revision cells empty. The comments cell
            // holds the extracted path when the page was extracted.
            foreach (var uFile in m_oUnmatchedNewRevisionPages)
            {
                zLineItem = new List<string>();
                zLineItem.Add(CoreLoc.Translated.StrUnmatchedPagesNewRevisionFormat.Replace("{0}", "").Trim().Trim(zColonChar));
                zLineItem.Add("");
                zLineItem.Add("");
                zLineItem.Add("");
                this.AddCSVFileName(zLineItem, uFile.HyperlinkFilePath);
                zLineItem.Add(uFile.DisplayLabel);
                zLineItem.Add(uFile.DisplayPageIndex.ToString());
                if (m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    zLineItem.Add("");
                }
                if (string.IsNullOrEmpty(uFile.ExtractedToPath))
                {
                    zLineItem.Add("");
                }
                else
                {
                    this.AddCSVFileName(zLineItem, uFile.ExtractedToPath,
                        CoreLoc.Translated.StrBatchMatchExtractedToPathFormat.Replace("{0}", "").Replace("(", "").Replace(")", ""));
                }
                zCsv.SerializeToCsv(zLineItem);
            }
            // Unmatched current pages fill the previous-revision cells and leave everything after
            // them empty.
            foreach (var uFile in m_oUnmatchedCurrentRevisionPages)
            {
                zLineItem = new List<string>();
                zLineItem.Add(CoreLoc.Translated.StrUnmatchedPagesPreviousRevisionFormat.Replace("{0}", "").Trim().Trim(zColonChar));
                this.AddCSVFileName(zLineItem, uFile.HyperlinkFilePath);
                zLineItem.Add(uFile.DisplayLabel);
                zLineItem.Add(uFile.DisplayPageIndex.ToString());
                zLineItem.Add("");
                zLineItem.Add("");
                zLineItem.Add("");
                if (m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    zLineItem.Add("");
                }
                zLineItem.Add("");
                zCsv.SerializeToCsv(zLineItem);
            }
            // Uncompleted pairs put the failure reason in the comments cell.
            foreach (BatchPageMatchItem pageMatchItem in m_oMatchListUncompleted)
            {
                zLineItem = new List<string>();
                zLineItem.Add(CoreLoc.Translated.StrUncompletedActionsFormat.Replace("{0}", "").Trim().Trim(zColonChar));
                this.AddCSVFileName(zLineItem, pageMatchItem.CurrentRevPageItem.HyperlinkFilePath);
                zLineItem.Add(pageMatchItem.CurrentRevPageItem.DisplayLabel);
                zLineItem.Add(pageMatchItem.CurrentRevPageItem.DisplayPageIndex.ToString());
                this.AddCSVFileName(zLineItem, pageMatchItem.NewRevPageItem.HyperlinkFilePath);
                zLineItem.Add(pageMatchItem.NewRevPageItem.DisplayLabel);
                zLineItem.Add(pageMatchItem.NewRevPageItem.DisplayPageIndex.ToString());
                if (m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    zLineItem.Add("");
                }
                zLineItem.Add(pageMatchItem.ProcessFailErrorString);
                zCsv.SerializeToCsv(zLineItem);
            }

            // The default file name is the report title with .csv.
            string zFilename = this.ReportTitle + ".csv";
            string zTempFilename = null;
            string dmsFilename = null;
            bool overwriteDMSDoc = false;
            ADMSDocument admsDoc = null;
            FileStream fileStream = null;
            // At most two rounds. The first uses the configured overwrite setting. If no file
            // could be opened, overwrite is turned off and the second round picks a numbered name
            // such as Title(1).csv, then Title(2).csv.
            for(int mainLoops = 0; mainLoops < 2; mainLoops++)
            {
                if (this.ReportSaveDMSFolder != null)
                {
                    if (!this.ReportOverwrite)
                    {
                        // Without overwrite, the first name the DMS folder does not already hold
                        // is used; the file actually written is a temp file from that folder.
                        dmsFilename = this.ReportSaveDMSFolder.Combine(this.ReportSaveDMSFolder.Path, zFilename);
                        int counter = 1;
                        while (ReportSaveDMSFolder.FileExists(dmsFilename))
                        {
                            zFilename = $"{this.ReportTitle}({counter++}).csv";
                            dmsFilename = this.ReportSaveDMSFolder.Combine(this.ReportSaveDMSFolder.Path, zFilename);
                        }
                    }
                    else
                    {
                        // With overwrite the name is kept, and the existing DMS file is updated
                        // after writing.
                        overwriteDMSDoc = true;
                    }

                    zTempFilename = this.ReportSaveDMSFolder.GetTempFileName(zFilename);
                    dmsFilename = this.ReportSaveDMSFolder.Combine(this.ReportSaveDMSFolder.Path, zFilename);
                }
                else
                {
                    // Locally, the temp name and the target name are the same path in the report
                    // folder.
                    zTempFilename = dmsFilename = Path.Combine(this.ReportSaveFolder, zFilename);
                    if (!this.ReportOverwrite)
                    {
                        int counter = 1;
                        while (File.Exists(zTempFilename))
                        {
                            string dmsFilename2 = Path.Combine(this.ReportSaveFolder, $"{this.ReportTitle}({counter++}).csv");
                            zTempFilename = dmsFilename = dmsFilename2;
                        }
                    }
                }

                //Have file handle. This is the only thing exception based
                for (int fileHandleExceptionChecks = 0; fileHandleExceptionChecks < 2; fileHandleExceptionChecks++)
                {
                    // Each round tries to open the file twice, telling the user after the first
                    // failure that it cannot be overwritten. In the second round an exception goes
                    // on to the outer handler.
                    try { fileStream = new FileStream(zTempFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read); }
                    catch (Exception e)
                    {
                        if (mainLoops > 0)
                            throw e;
                    }
                    // Leaves after a successful open, or after the second try whatever its
                    // outcome.
                    if (fileHandleExceptionChecks != 0 || fileStream != null)
                        break; //success
                    //Failure, can't delete/overwrite?
                    this._messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrCannotOverwriteCSVBatchMatchReport);
                }
                if (fileStream != null)
                    break; //success
                this.ReportOverwrite = false;
            }

            if (fileStream != null)
            {
                // Write the Byte Order Marker at the beginning of the file, then the content
                byte[] preambleBytes = new System.Text.UTF8Encoding(true).GetPreamble();
                // The content is encoded without a preamble because the byte order mark was
                // already written separately.
                byte[] contentBytes = new System.Text.UTF8Encoding(false).GetBytes(zCsv.Content.ToString());
                fileStream.Write(preambleBytes, 0, preambleBytes.Length);
                fileStream.Write(contentBytes, 0, contentBytes.Length);
                fileStream.Close();
            }

            if (this.ReportSaveDMSFolder != null)
            {
                // Overwriting in DMS checks the existing file out and back in; failures are only
                // reported.
                if (overwriteDMSDoc && this.ReportSaveDMSFolder.FileExists(dmsFilename))
                {
                    admsDoc = (this.ReportSaveDMSFolder.DMS.OpenFileDMSDocument(dmsFilename, false));
                    if (admsDoc == null || !admsDoc.AutomatedCheckout())
                    {
                        PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrFailedToCheckoutFile, dmsFilename));
                    }
                    else if (!admsDoc.AutomatedCheckin(-1, ""))
                    {
                        PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrFailedToCheckinFile, dmsFilename));
                    }
                }
                else
                {
                    // Otherwise the temp file is added as a new DMS document and checked in.
                    admsDoc = this.ReportSaveDMSFolder.CreateNewDocument(zTempFilename, this.ReportOverwrite, true);
                    if (admsDoc != null)
                    {
                        admsDoc.AutomatedCheckin(-1, null);
                    }
                }
            }

            if (this.ReportOpenFile)
            {
                // Opens the written file with its associated program; failures are ignored.
                try { System.Diagnostics.Process.Start(zTempFilename); }
                catch
                {
                }
            }            
        }
        catch (Exception e)
        {
            PDFUtil.Report.Err(e);
        }
    }

    /// <summary>
    /// Adds one cell for a file. Without hyperlinks the cell is the prefix plus the path. With them
    /// it is a HYPERLINK formula whose shown text is the prefix plus the file name: C:\r\A101.pdf
    /// with an empty prefix gives =HYPERLINK("C:\r\A101.pdf","A101.pdf").
    /// </summary>
    private void AddCSVFileName(List<string> pDataList, string pHyperlinkPath, string pPrefix = "")
    {
        //Step 1, check the preference for generating hyperlinks
        if (this.ReportHyperlinks)
        {

            string hyperlinkPath = pHyperlinkPath;
            // ADMS paths that are not Studio path strings lose their first three characters before
            // the link is built.
            if (_dmsManager.IsADMS(hyperlinkPath) && !StudioPathString.Validate(hyperlinkPath))
            {
                hyperlinkPath = hyperlinkPath.Substring(3);
            }

            //Step 2, adapt the formula to the current culture's list seperator
            string zHyperLinkFunction = "=HYPERLINK(\"{0}\",\"{1}{2}\")";
            // Only the template's commas are replaced, before formatting, so commas inside paths
            // stay as they are.
            if (Application.CurrentCulture.TextInfo.ListSeparator != ",")
            {
                //someone changed the seperator manually, we replace the , with the list seperator in
                //the above hyperlink string. It doesn't matter here because the final output will only be CSV compliant if
                //we delibitely set the system to use that country/region code for our export.
                zHyperLinkFunction = zHyperLinkFunction.Replace(",",
                    Application.CurrentCulture.TextInfo.ListSeparator);
            }
            //Step 3, generate the string along with a file name (for accessability the file name is the well displayed
            //and since many users will open with Excel or some variant, this works the best as a Friendly Name eve for VoiceOver
            pDataList.Add(string.Format(
                zHyperLinkFunction,
                hyperlinkPath, pPrefix, Path.GetFileName(hyperlinkPath)));

        }
        else
        {
            pDataList.Add(string.Format("{0}{1}", pPrefix, pHyperlinkPath));
        }
    }

    /// <summary>
    /// Lays out the PDF report: title, headline total, succeeded pairs, unmatched new pages and
    /// unmatched current pages, then any uncompleted pairs. Each page gets a date/time footer when
    /// enabled. The document is created in TempDocuments, saved through SaveNewOutputDocument and,
    /// if asked, activated in the Sets tab or opened. Any exception is reported with a fixed
    /// message and the report is abandoned.
    /// </summary>
    private void CreateReportPDF()
    {
        #region PDF Launch Settings
        try
        {
            DialogCompareReportPDFViewModel.GetWidthAndHeight(
                this.ReportPageSize, this.ReportOrientation, out this.ReportWidth, out this.ReportHeight);

            m_oPCB = new PDFContentBuilder();

            string reportName = this.ReportTitle + ".pdf";
            string zTempFilename = null;
            string dmsFilename1 = null;
            // Without overwrite, numbered names are tried until a free one is found. In the first
            // round, if a document of that name is open, the user chooses. Yes closes it and keeps
            // the name, No turns overwrite off so a second round picks a free numbered name, and
            // Cancel abandons the report. With no open document the loop ends at once.
            for (int zAttempt = 0; zAttempt < 2; zAttempt++)
            {
                if (this.ReportSaveDMSFolder != null)
                {
                    if (!ReportOverwrite)
                    {
                        int zCounter = 1;
                        while (this.ReportSaveDMSFolder.FileExists(reportName))
                        {
                            reportName = $"{this.ReportTitle}({zCounter++}).pdf";
                        }
                    }

                    zTempFilename = this.ReportSaveDMSFolder.GetTempFileName(reportName);
                    dmsFilename1 = this.ReportSaveDMSFolder.Combine(this.ReportSaveDMSFolder.Path, reportName);
                }
                else
                {
                    zTempFilename = dmsFilename1 = Path.Combine(this.ReportSaveFolder, reportName);
                    if (!this.ReportOverwrite)
                    {
                        int iCounter = 1;
                        while (File.Exists(zTempFilename))
                        {
                            zTempFilename = dmsFilename1 = Path.Combine(this.ReportSaveFolder, $"{this.ReportTitle}({iCounter}).pdf");
                            iCounter++;
                        }
                    }
                }

                bool zDocCloseRequired = false;
                if (zAttempt == 0)
                {
                    Document pdfTemp = Redline.Core.Documents.GetActiveAndInactiveDocument(dmsFilename1);
                    if (pdfTemp == null)
                    {
                        break;
                    }
                    DialogQuestion zMsg = new DialogQuestion();
                    zMsg.SetupQuestion(
                        UtilitiesFactory.Worker.GetBrand().ProductNameShort,
                        CoreLoc.Translated.ErrStrCannotOverwriteOpenBatchMatchReport,
                        DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                    switch (zMsg.ShowDialog())
                    {
                        case DialogResult.Yes:
                            Redline.Core.Documents.Close(pdfTemp);
                            zDocCloseRequired = true;
                            break;
                        case DialogResult.No:
                            this.ReportOverwrite = false;
                            break;
                        case DialogResult.Cancel:
                        default:
                            return;
                    }
                    if (zDocCloseRequired)
                    {
                        break; //success
                    }
                }
            }
            // A local file being overwritten is deleted first, then the new document is created at
            // its path.
            if (this.ReportSaveDMSFolder == null && this.ReportOverwrite && File.Exists(zTempFilename))
            {
                File.Delete(zTempFilename);
            }
            //Step 1: Create Report Page and settings
            m_oReportDoc = TempDocuments.CreateNewDocument(zTempFilename, !ReportOverwrite);
            // Width and height are in points, and dividing by 72 gives inches for the inserted
            // blank page.
            m_oReportDoc.DocCatalog.Pages.Insert(0,
                ReportWidth / 72, ReportHeight / 72,
                1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            m_oReportPage = m_oReportDoc.DocCatalog.Pages[0];

            this.ReportMarginLeft = 54; //0.75"
            this.ReportMarginRight = 54; //0.75"
            this.ReportMarginTop = 54; //0.75"
            this.ReportMarginBottom = 54; //0.75"
            // The larger bottom margin is only used when a footer will be drawn.
            if (this.ReportTimestamps || this.ReportDatestamps)
            {
                //Add a div line and paragraph above the footer text
                this.ReportMarginBottom = 72; //1"
            }

            float zHeaderTextHeight = 16f;
            float zEntryTextHeight = 10f;
            float zFooterTextHeight = 9f;
            float zLinePadding = 2f;
            float zPadding = 8f;
            // The first baseline sits one header height below the top margin, e.g. 792 - 54 - 16 =
            // 722 on a page 792 points high.
            this.ReportCurrentYOffset = this.ReportHeight - this.ReportMarginTop - zHeaderTextHeight;
            #endregion

            #region PDF Setup Settings
            //Step 2: Verify Subtotals and Grand Totals, set up descriptive text
            //Set up headers and section heaeders/grand totals
            string zSummarySecHeadScanMatched = "";
            string zComparedWith = "";
            string zExtractLocation = "";
            string zReportTitle = this.ReportTitle;
            // Headline total: the number of succeeded pairs, or for Compare the total markup
            // count.
            int totalMatchProcesses = this.m_oMatchListSucceeded.Count;
            switch (this.m_eBatchOperation)
            {
                case BatchOperationEnu.Compare:
                    zSummarySecHeadScanMatched = CoreLoc.Translated.StrCompareTotalDifferencesIdentified;
                    totalMatchProcesses = this.TotalBatchCompareMarkups;
                    zExtractLocation = CoreLoc.Translated.StrNotComparedWith;
                    break;
                case BatchOperationEnu.Overlay:
                    zSummarySecHeadScanMatched = CoreLoc.Translated.StrOverlayedPagesFormat;
                    zComparedWith = CoreLoc.Translated.StrOverlayedWith;
                    zExtractLocation = CoreLoc.Translated.StrNotOverlayedWith;
                    break;
                case BatchOperationEnu.SlipSheet:
                    zSummarySecHeadScanMatched = CoreLoc.Translated.StrSlipSheetedPagesFormat;
                    switch (this.SlipSheetMode)
                    {
                        case BatchSlipSheetModeEnu.PrependCurrentRevisions:
                            zComparedWith = CoreLoc.Translated.StrPrependedWith;
                            zExtractLocation = CoreLoc.Translated.StrNotPrependedWith;
                            break;
                        case BatchSlipSheetModeEnu.ReplaceCurrentRevisions:
                            zComparedWith = CoreLoc.Translated.StrReplacedWith;
                            zExtractLocation = CoreLoc.Translated.StrNotReplacedWith;
                            break;
                    }
                    break;
            }

            // Heading for unmatched current-revision pages, built from the previous-revision
            // format and count. The next line is the new-revision counterpart.
            string zSummarySecHeadUnmatchedNewRev = string.Format(CoreLoc.Translated.StrUnmatchedPagesPreviousRevisionFormat, this.m_oUnmatchedCurrentRevisionPages.Count);
            string zSummSecHeadUnmaatchedCurrRev = string.Format(CoreLoc.Translated.StrUnmatchedPagesNewRevisionFormat, this.m_oUnmatchedNewRevisionPages.Count);
            string zSummSecHeadUncompletedActions = string.Format(CoreLoc.Translated.StrUncompletedActionsFormat, this.m_oMatchListUncompleted.Count);


            //Step 3: Calculate required vector character set
            var zIndexedSetSecondary = new HashSet<char>();
            // Text drawn in bold adds its characters to the required set, and all other text to
            // the secondary set. Each font is later embedded with only its own set, so any new
            // text drawn in the report should have its characters added to the matching set here.
            var zIndexedSetRequired = new HashSet<char>();
            this.UpdateCharSet(zIndexedSetRequired, zReportTitle);
            this.UpdateCharSet(zIndexedSetRequired, zSummarySecHeadScanMatched);
            this.UpdateCharSet(zIndexedSetSecondary, zComparedWith);
            this.UpdateCharSet(zIndexedSetRequired, zSummarySecHeadUnmatchedNewRev);
            this.UpdateCharSet(zIndexedSetRequired, zSummSecHeadUnmaatchedCurrRev);
            if (this.m_eBatchOperation == BatchOperationEnu.Compare)
            {
                this.UpdateCharSet(zIndexedSetSecondary, this.TotalBatchCompareMarkups.ToString());
            }
            else
            {
                this.UpdateCharSet(zIndexedSetSecondary, this.m_oMatchListSucceeded.Count.ToString());
            }
            this.UpdateCharSet(zIndexedSetRequired, totalMatchProcesses.ToString());

            // The uncompleted heading and the failure text are only drawn when there are failures,
            // so only then are their characters collected.
            if (this.m_oMatchListUncompleted.Count > 0)
            {
                this.UpdateCharSet(zIndexedSetRequired, zSummSecHeadUncompletedActions);
                this.UpdateCharSet(zIndexedSetSecondary, zExtractLocation);
            }
            this.UpdateCharSet(zIndexedSetSecondary, CoreLoc.Translated.StrPreviousRevisionColonSpace);
            this.UpdateCharSet(zIndexedSetSecondary, CoreLoc.Translated.StrNewRevisionColonSpace);
            this.UpdateCharSet(zIndexedSetSecondary, CoreLoc.Translated.StrBatchMatchExtractedToPathFormat);
            if (this.m_eBatchOperation == BatchOperationEnu.Compare)
            {
                this.UpdateCharSet(zIndexedSetSecondary, CoreLoc.Translated.StrCompareComparisonDocument);
                this.UpdateCharSet(zIndexedSetSecondary, CoreLoc.Translated.StrCompareDifferencesIdentified);
            }
            else if (this.m_eBatchOperation == BatchOperationEnu.Overlay)
            {
                this.UpdateCharSet(zIndexedSetSecondary, CoreLoc.Translated.StrOverlayDocument);
            }

            // Entry texts for every pair, succeeded or not, and for every unmatched page feed the
            // regular font's set.
            foreach(BatchPageMatchItem matchItem in this.m_oPageMatchList)
            {
                foreach(char aChar in this.GetPDFReportEntryCharSet(matchItem))
                {
                    if (!zIndexedSetSecondary.Contains(aChar))
                    {
                        zIndexedSetSecondary.Add(aChar);
                    }
                }
            }
            foreach (BatchSinglePageItem unMatchItem in this.m_oUnmatchedCurrentRevisionPages)
            {
                foreach (char aChar in this.GetPDFReportEntryCharSet(unMatchItem))
                {
                    if (!zIndexedSetSecondary.Contains(aChar))
                    {
                        zIndexedSetSecondary.Add(aChar);
                    }
                }
            }
            foreach (BatchSinglePageItem unMatchItem in this.m_oUnmatchedNewRevisionPages)
            {
                foreach (char aChar in this.GetPDFReportEntryCharSet(unMatchItem))
                {
                    if (!zIndexedSetSecondary.Contains(aChar))
                    {
                        zIndexedSetSecondary.Add(aChar);
                    }
                }
            }

            // Footer characters come from the same GetFooterText that WritePDFReportFooter draws.
            this.UpdateCharSet(zIndexedSetSecondary, GetFooterText());

            //step 4: Calculate fonts and ink states
            //Calculate Font "Item" from Vector character Set
            IFontCache zFontCache = PDFFactory.Worker.GetFontCache();
            // Starts from Helvetica and switches to the first better font the cache reports for
            // any collected character, stopping at that first switch.
            AFontItem zFont = zFontCache.Standard14Fonts["Helvetica"];
            foreach (char characterToFind in zIndexedSetSecondary)
            {
                if (zFontCache.TryFindBetterFont(zFont, characterToFind, out AFontItem zBetterFont))
                {
                    zFont = zBetterFont;
                    break;
                }
            }
            // Same choice for the bold font, driven by the required set.
            AFontItem zFontBold = zFontCache.Standard14Fonts["Helvetica-Bold"];
            foreach (char characterToFind in zIndexedSetRequired)
            {
                if (zFontCache.TryFindBetterFont(zFontBold, characterToFind, out AFontItem zBetterFont))
                {
                    zFontBold = zBetterFont;
                    break;
                }
            }

            // Embeds each font with just its collected characters; the text writers select them by
            // these resource names.
            this.m_oFont = this.m_oReportPage.EmbedFont(zFont, zIndexedSetSecondary);
            this.m_oFontBold = this.m_oReportPage.EmbedFont(zFontBold, zIndexedSetRequired);
            this.m_oFontResource = this.m_oFont.ResourceName;
            this.m_oFontBoldResource = this.m_oFontBold.ResourceName;
            #endregion

            //step 5: Prepare PDF Page Data
            this.WritePDFReportTextBold(zReportTitle, zHeaderTextHeight);
            // Below the title the baseline drops one entry height plus three paddings, 10 + 24 =
            // 34 points; the headline follows, with a rule 4 points under it.
            this.ReportCurrentYOffset -= zEntryTextHeight + zPadding * 3;
            this.WritePDFReportTextBold(string.Format(zSummarySecHeadScanMatched, totalMatchProcesses), zEntryTextHeight);
            this.ReportCurrentYOffset -= zLinePadding * 2;
            this.DrawSolidLine();

            #region PDF Legend Settings
            //Section Header: Count - Scan (or otherwise) Successes
            bool bFirstLine = true;
            foreach(BatchPageMatchItem matchItem in this.m_oMatchListSucceeded)
            {
                this.WritePDFReportMatchedItemEntry(bFirstLine, matchItem, zComparedWith, null);
                bFirstLine = false;
            }
            // Room for a section heading and its rule is 10 + 32 + 4 = 46 points; when less
            // remains, a new page is started first.
            float zHeightOfNextSeciton = zEntryTextHeight + zPadding * 4 + zLinePadding * 2; //label and line opening
            this.FlushPageCheck(zHeightOfNextSeciton, zFooterTextHeight);
            this.ReportCurrentYOffset -= zEntryTextHeight + zPadding;
            this.WritePDFReportTextBold(zSummSecHeadUnmaatchedCurrRev, zEntryTextHeight);
            this.ReportCurrentYOffset -= zLinePadding * 2;
            this.DrawSolidLine();
            this.ReportCurrentYOffset -= zPadding * 3;
            //Unprocessed:  New Revision X
            foreach (var zFile in this.m_oUnmatchedNewRevisionPages)
            {
                this.WritePDFReportSingleItemEntry(zFile);
            }

            this.FlushPageCheck(zHeightOfNextSeciton, zFooterTextHeight);
            this.ReportCurrentYOffset -= zEntryTextHeight + zPadding;
            this.WritePDFReportTextBold(zSummarySecHeadUnmatchedNewRev, zEntryTextHeight);
            this.ReportCurrentYOffset -= zLinePadding * 2;
            this.DrawSolidLine();
            this.ReportCurrentYOffset -= zPadding * 3;
            //Unprocessed: Current Revision X
            foreach (var zFile in this.m_oUnmatchedCurrentRevisionPages)
            {
                this.WritePDFReportSingleItemEntry(zFile);
            }

            //Section Header: Fail action with page reference for both
            //Current Rev doc, New Rev Doc, Reason
            if (m_oMatchListUncompleted.Count > 0)
            {
                // The uncompleted section appears only when some pair failed; its action lines
                // show zExtractLocation in red.
                zHeightOfNextSeciton = zEntryTextHeight + zPadding + zLinePadding * 2;
                FlushPageCheck(zHeightOfNextSeciton, zFooterTextHeight);
                this.ReportCurrentYOffset -= zEntryTextHeight + zPadding;
                this.WritePDFReportTextBold(zSummSecHeadUncompletedActions, zEntryTextHeight);
                this.ReportCurrentYOffset -= zLinePadding * 2;
                this.DrawSolidLine();
                //Unprocessed: Current Revision X, New Revision Y, Reason, 
                bFirstLine = true;
                foreach (BatchPageMatchItem matchItem in this.m_oMatchListUncompleted)
                {
                    this.WritePDFReportMatchedItemEntry(bFirstLine, matchItem, null, zExtractLocation);
                    bFirstLine = false;
                }
            }
            // Footer of the last page; earlier pages get theirs in FlushPage.
            this.WritePDFReportFooter(zFooterTextHeight);
            #endregion

            #region PDF xref and save operations
            // The last content builder must be attached to its page before the document is saved.
            this.m_oReportPage.SetContentStream(m_oPCB);
            // Saved and closed through the shared output routine, which uploads into the DMS
            // folder when one is set.
            this.SaveNewOutputDocument(this.m_oReportDoc, true,
                "Error saving Batch Match Summary: {0}",
                this.ReportSaveDMSFolder, this.ReportOverwrite);

            if (this.ReportOpenFile)
            {
                bool zOpenCommandSuccess = false;
                var zFactory = Redline.Core.DockTabs["Sets"];
                //If the final output of summary is handled by the sets display...might as well not
                //re-open something thats already there
                if (zFactory is DockTabPageSet pageSetDock && pageSetDock.PageSetBEXFile != null)
                {
                    // If the Sets tab already lists the report file, it is activated there instead
                    // of being opened again.
                    if (pageSetDock.PageSetBEXFile.ContainsFile(dmsFilename1))
                    { 
                        pageSetDock.PageSetBEXFile.ActivateDocument(dmsFilename1, false);
                        zOpenCommandSuccess = true;
                    }
                }
                if (!zOpenCommandSuccess)
                {
                    ADMSDocument admsDoc = null;
                    if(this.ReportSaveDMSFolder != null)
                    {
                        admsDoc = this.ReportSaveDMSFolder.DMS.OpenFileDMSDocument(dmsFilename1, false);
                    }
                    // Otherwise the saved file is reopened in the main collection and made active,
                    // linked to its DMS document when it was saved to a DMS folder.
                    m_oReportDoc = Redline.Core.Documents.Open(zTempFilename, false,
                        out Documents.DocumentOpenResultEnu zOpenResults, false,
                        admsDoc);
                    Redline.Core.Documents.ActivateNewDocument(m_oReportDoc);
                }
            }
            #endregion
        }
        catch (Exception e)
        {
            PDFUtil.Report.Err(e, "Problem creating Batch Match Summary");
        }
    }

    /// <summary>
    /// Draws a 1.6-point rule across the text width at the current baseline. Push and Pop keep the
    /// line width from affecting later drawing.
    /// </summary>
    private void DrawSolidLine()
    {
        this.m_oPCB.Push();
        this.m_oPCB.SetLineWidth(1.6f);
        this.m_oPCB.MoveTo(this.ReportMarginLeft, this.ReportCurrentYOffset);
        this.m_oPCB.LineTo(this.ReportWidth - this.ReportMarginRight, this.ReportCurrentYOffset);
        this.m_oPCB.Stroke();
        m_oPCB.Pop();
    }

    /// <summary>
    /// Collects the characters a pair entry would show, so the regular font covers them.
    /// </summary>
    private HashSet<char> GetPDFReportEntryCharSet(BatchPageMatchItem pMatchItem)
    {
        var zCharSet = new HashSet<char>();
        this.UpdateCharSet(zCharSet, string.Format(CoreLoc.Translated.StrFileLabelIndexFormat,
            "", pMatchItem.CurrentRevPageItem.ShortFileName, pMatchItem.CurrentRevPageItem.DisplayLabel, "",
            pMatchItem.CurrentRevPageItem.DisplayPageIndex, pMatchItem.CurrentRevPageItem.TotalPageCount, ""));
        this.UpdateCharSet(zCharSet, string.Format(CoreLoc.Translated.StrFileLabelIndexFormat,
            "", pMatchItem.NewRevPageItem.ShortFileName, pMatchItem.NewRevPageItem.DisplayLabel, "",
            pMatchItem.NewRevPageItem.DisplayPageIndex, pMatchItem.NewRevPageItem.TotalPageCount, ""));
        if (pMatchItem.ProcessSucceeded)
        {
            if (this.m_eBatchOperation == BatchOperationEnu.Compare)
            {
                this.UpdateCharSet(zCharSet, pMatchItem.OverlayCompareOutputDocShortFilename);
                this.UpdateCharSet(zCharSet, pMatchItem.CompareDocumentsItem.TotalMarkups.ToString());
            }
        }
        else
        {
            this.UpdateCharSet(zCharSet, string.Format(CoreLoc.Translated.StrReasonFormat, pMatchItem.ProcessFailErrorString));
        }
        return zCharSet;
    }

    /// <summary>
    /// Collects the characters an unmatched-page entry would show, including its extracted path.
    /// </summary>
    private HashSet<char> GetPDFReportEntryCharSet(BatchSinglePageItem pSingleItem)
    {
        var zCharSet = new HashSet<char>();
        this.UpdateCharSet(zCharSet, string.Format(CoreLoc.Translated.StrFileLabelIndexFormat,
            "", pSingleItem.ShortFileName, pSingleItem.DisplayLabel, "",
            pSingleItem.DisplayPageIndex, pSingleItem.TotalPageCount, ""));
        if (!string.IsNullOrEmpty(pSingleItem.ExtractedToPath))
        {
            UpdateCharSet(zCharSet, pSingleItem.ExtractedToPath);
        }
        return zCharSet;
    }

    /// <summary>
    /// Adds each UTF-16 code unit of the text to the set; null or empty text adds nothing.
    /// </summary>
    private void UpdateCharSet(HashSet<char> pCharSet, string pText)
    {
        if (!string.IsNullOrEmpty(pText))
        {
            var startupStr = pText;

            for (int i = 0; i < startupStr.Length; i++)
            {
                //For the moment we're not using surrogage pairs, and the only unicode characters
                //that might show up in these report strings so far are the ellipsis or the colon symbol
                //so we're only concerned here with base plane (2 bytes per character)
                char charToCheck = startupStr[i];
                if (!pCharSet.Contains(charToCheck))
                {
                    pCharSet.Add(charToCheck);
                }
            }
        }
    }

    /// <summary>
    /// Draws one pair entry: the new and previous revision lines, an action line, output-document
    /// lines for Compare and Overlay, the markup count for Compare, and a reason for failures. It
    /// first computes the height the entry needs and starts a new page if that does not fit.
    /// Entries on the same page are separated by a dashed rule. Link rectangles recorded while
    /// drawing become annotations at the end.
    /// </summary>
    private void WritePDFReportMatchedItemEntry(bool pFirst, BatchPageMatchItem pMatchItem,
        string pActionStringPassed, string pActionStringFailed)
    {
        #region Set up write process
        BBRectangleF zRectHyperlinkCurrRev = new BBRectangleF();
        BBRectangleF zRectHyperlinkNewRev = new BBRectangleF();
        BBRectangleF zRectHyperlinkActionRev = new BBRectangleF();

        float zTextHeight = 9f;
        float zIndent = 36f;
        float zLinespaceOffset = 2f;
        // Six 9-point lines with five 2-point gaps make 64 points before extra rows; each wrapped
        // line adds 11 points.
        float zTotalHeightNeeded = zTextHeight * 6 + zLinespaceOffset * 5;

        //Prepare variables
        if (!pMatchItem.ProcessSucceeded || this.m_eBatchOperation != BatchOperationEnu.SlipSheet)
        {
            // An extra line is reserved for failed entries and for every operation other than slip
            // sheet.
            zTotalHeightNeeded += zTextHeight + zLinespaceOffset;
        }
        string zLeftPretext = "";
        string zRightPretext = "";
        string zCompPretext = "";
        List<string> zSubLinesCurr = null;
        if (pMatchItem.ProcessSucceeded)
        {
            zLeftPretext = CoreLoc.Translated.StrPreviousRevisionColonSpace;
            zRightPretext = CoreLoc.Translated.StrNewRevisionColonSpace;
            if (m_eBatchOperation == BatchOperationEnu.Compare || m_eBatchOperation == BatchOperationEnu.Overlay)
            {
                zCompPretext = CoreLoc.Translated.StrCompareComparisonDocument;
                if (m_eBatchOperation == BatchOperationEnu.Overlay)
                {
                    zCompPretext = CoreLoc.Translated.StrOverlayDocument;
                }
                // The output-document line is wrapped like the paths, and each extra line it needs
                // adds to the height.
                zSubLinesCurr = this.PreProcessReportPath(
                    string.Format(zCompPretext, pMatchItem.OverlayCompareOutputDocShortFilename),
                    zTextHeight, zIndent);
                if (zSubLinesCurr.Count > 1)
                {
                    zTotalHeightNeeded += ((zSubLinesCurr.Count - 1) * (zTextHeight + zLinespaceOffset));
                }
            }
        }
        List<string> zSubLinesLeft = this.PreProcessReportPath(
            string.Format(CoreLoc.Translated.StrFileLabelIndexFormat, zLeftPretext,
                pMatchItem.CurrentRevPageItem.ShortFileName, pMatchItem.CurrentRevPageItem.DisplayLabel, "",
                pMatchItem.CurrentRevPageItem.DisplayPageIndex, pMatchItem.CurrentRevPageItem.TotalPageCount, ""),
            zTextHeight, zIndent);
        List<string> zSubLinesRight = this.PreProcessReportPath(
            string.Format(CoreLoc.Translated.StrFileLabelIndexFormat, zRightPretext,
                pMatchItem.NewRevPageItem.ShortFileName, pMatchItem.NewRevPageItem.DisplayLabel, "",
                pMatchItem.NewRevPageItem.DisplayPageIndex, pMatchItem.NewRevPageItem.TotalPageCount, ""),
                zTextHeight, zIndent);
        zTotalHeightNeeded += ((zSubLinesLeft.Count - 1 + zSubLinesRight.Count - 1) * (zTextHeight + zLinespaceOffset));

        // A dashed separator is drawn only between entries that share a page.
        bool zPageFlushed = this.FlushPageCheck(zTotalHeightNeeded, zTextHeight);
        if (!pFirst && !zPageFlushed)
        {
            //Using 2 point dashed line to seperate instead of the solid line in
            //the header/legends/values.
            this.ReportCurrentYOffset -= zLinespaceOffset;
            // A 2-on, 2-off dash pattern; the empty pattern afterwards restores solid lines.
            this.m_oPCB.SetDashPattern(new float[] { 2f, 2f }, 0f);
            this.m_oPCB.MoveTo(this.ReportMarginLeft, this.ReportCurrentYOffset);
            this.m_oPCB.LineTo(this.ReportWidth - this.ReportMarginRight, this.ReportCurrentYOffset);
            this.m_oPCB.Stroke();
            this.m_oPCB.SetDashPattern(new float[0], 0f);
        }

        // Drops to the first line's baseline: two text heights plus a gap, 20 points.
        this.ReportCurrentYOffset -= zTextHeight * 2 + zLinespaceOffset;
        var zRows = new List<string>(); zRows.Add(PRINT_NEW); zRows.Add(PRINT_ACTION); zRows.Add(PRINT_PREVIOUS);
        float tmpMarg = this.ReportMarginLeft;
        foreach (string zRow in zRows)
        {
            if (zRow == PRINT_PREVIOUS)
            {
                for (int line = 0; line < zSubLinesLeft.Count; line++)
                {
                    string zText = zSubLinesLeft[line];
                    // With hyperlinks the first line is drawn as prefix, blue file name and
                    // remaining text, which assumes the line starts with the pretext followed
                    // directly by the file name. A line too short for that gets no suffix.
                    if (this.ReportHyperlinks && line == 0)
                    {
                        string subPath = "";
                        try { subPath = zText.Substring(zLeftPretext.Length + 
                            pMatchItem.CurrentRevPageItem.ShortFileName.Length); }
                        catch { subPath = ""; }
                        this.WritePDFReportTextWithHyperlink(
                            pMatchItem.CurrentRevPageItem.ShortFileName, zTextHeight,
                            out zRectHyperlinkCurrRev, zLeftPretext, subPath);
                    }
                    else
                    {
                        this.WritePDFReportText(zText, zTextHeight,
                            BBColor.Black);
                    }
                    ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
                    // Continuation lines are indented by 36 points, and the margin is restored
                    // after the loop.
                    if(zSubLinesLeft.Count > 1 && line == 0)
                    {
                        ReportMarginLeft += zIndent;
                    }
                }
                this.ReportMarginLeft = tmpMarg;
            }
            else if (zRow == PRINT_ACTION)
            {
                // Succeeded Compare entries get no action line. A success shows the passed text in
                // black and a failure shows the failed text in red.
                if (!pMatchItem.ProcessSucceeded || this.m_eBatchOperation != BatchOperationEnu.Compare)
                {
                    if (pMatchItem.ProcessSucceeded)
                    {
                        this.WritePDFReportText(pActionStringPassed, zTextHeight,
                            BBColor.Black);
                    }
                    else
                        this.WritePDFReportText(pActionStringFailed, zTextHeight, BBColor.Red);
                    ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
                }
            }
            else if (zRow == PRINT_NEW)
            {
                for (int line = 0; line < zSubLinesRight.Count; line++)
                {
                    string zText = zSubLinesRight[line];
                    if (ReportHyperlinks && line == 0)
                    {
                        string subPath = "";
                        try
                        {
                            subPath = zText.Substring(zRightPretext.Length +
                                pMatchItem.NewRevPageItem.ShortFileName.Length);
                        }
                        catch { subPath = ""; }
                        this.WritePDFReportTextWithHyperlink(
                            pMatchItem.NewRevPageItem.ShortFileName, zTextHeight,
                            out zRectHyperlinkNewRev, zRightPretext, subPath);
                    }
                    else
                    {
                        this.WritePDFReportText(zText, zTextHeight,
                            BBColor.Black);
                    }
                    ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
                    if (zSubLinesRight.Count > 1 && line == 0)
                    {
                        ReportMarginLeft += zIndent;
                    }
                }
                this.ReportMarginLeft = tmpMarg;
            }
        }
        if (pMatchItem.ProcessSucceeded)
        {
            if (this.m_eBatchOperation == BatchOperationEnu.Compare || this.m_eBatchOperation == BatchOperationEnu.Overlay)
            {
                // For the output-document lines, the first becomes a link placed after the
                // pretext, whose placeholder has been removed. The baseline moves only between
                // these lines, not after the last one.
                for (int line = 0; line < zSubLinesCurr.Count; line++)
                {
                    string zText = zSubLinesCurr[line];
                    if (this.ReportHyperlinks && line == 0)
                    {
                        // Removing the placeholder gives the prefix length used to split the file
                        // name off the line.
                        zCompPretext = zCompPretext.Replace("{0}", "");
                        this.WritePDFReportTextWithHyperlink(
                            zText.Substring(zCompPretext.Length), zTextHeight,
                            out zRectHyperlinkActionRev,
                            zCompPretext);
                    }
                    else
                    {
                        this.WritePDFReportText(zText, zTextHeight,
                            BBColor.Black);
                    }
                    if (line < zSubLinesCurr.Count - 1)
                    {
                        ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
                    }
                    if (zSubLinesCurr.Count > 1 && line == 0)
                    {
                        this.ReportMarginLeft += zIndent;
                    }
                }
                this.ReportMarginLeft = tmpMarg;
                // Compare entries add the markup-count line beneath.
                if (this.m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    //Action Summary
                    ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
                    this.WritePDFReportText(string.Format(CoreLoc.Translated.StrCompareDifferencesIdentified,
                        pMatchItem.CompareDocumentsItem.TotalMarkups), zTextHeight,
                        BBColor.Black);
                }
            }
        }
        ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
        if (!pMatchItem.ProcessSucceeded && !string.IsNullOrEmpty(pMatchItem.ProcessFailErrorString))
        {
            this.WritePDFReportText(string.Format(CoreLoc.Translated.StrReasonFormat,
                pMatchItem.ProcessFailErrorString), zTextHeight, BBColor.Black);
            ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
        }

        // Annotations are created on the main thread from the rectangles captured above. Compare
        // links open the comparison document at its target page, and Overlay links launch the
        // output document (page -1).
        if (this.ReportHyperlinks)
        {
            IMainThreadInvoker invoker = Redline.Core.GetInvoker();
            invoker.Invoke(new HandlerRectangleFStringInt(this.CreateHyperlink),
                    new object[] { zRectHyperlinkCurrRev,
                        pMatchItem.CurrentRevPageItem.HyperlinkFilePath,
                        pMatchItem.CurrentRevPageItem.PageIndex });
            invoker.Invoke(new HandlerRectangleFStringInt(this.CreateHyperlink),
                    new object[] { zRectHyperlinkNewRev,
                        pMatchItem.NewRevPageItem.HyperlinkFilePath,
                        pMatchItem.NewRevPageItem.PageIndex });
            if (pMatchItem.ProcessSucceeded)
            {
                if (this.m_eBatchOperation == BatchOperationEnu.Compare)
                {
                    invoker.Invoke(new HandlerRectangleFStringInt(this.CreateHyperlink), new object[] { zRectHyperlinkActionRev, pMatchItem.OverlayCompareOutputDocPathFull, pMatchItem.CompareDocumentTargetPage });
                }
                else if (this.m_eBatchOperation == BatchOperationEnu.Overlay)
                {
                    invoker.Invoke(new HandlerRectangleFStringInt(this.CreateHyperlink), new object[] { zRectHyperlinkActionRev, pMatchItem.OverlayCompareOutputDocPathFull, -1 });
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Draws an unmatched-page entry with an optional extracted-path text, wrapping long text. When
    /// hyperlinks are on, the file name is linked to the page.
    /// </summary>
    private void WritePDFReportSingleItemEntry(BatchSinglePageItem pSingleItem)
    {
        #region Set up write process
        BBRectangleF zHyperlinkRect = new BBRectangleF();

        float zTextHeight = 9f;
        float zIndent = 36f;
        float zLinespaceOffset = 2f;
        float zTotalHeightNeeded = zTextHeight + zLinespaceOffset;

        string zPretext = "";
        if (!string.IsNullOrEmpty(pSingleItem.ExtractedToPath))
        {
            zPretext = string.Format(CoreLoc.Translated.StrBatchMatchExtractedToPathFormat,
                pSingleItem.ExtractedToPath);
        }

        //Prepare variables
        List<string> zSubLines = this.PreProcessReportPath(
            string.Format(CoreLoc.Translated.StrFileLabelIndexFormat, "",
                pSingleItem.ShortFileName, pSingleItem.DisplayLabel, "",
                pSingleItem.DisplayPageIndex, pSingleItem.TotalPageCount, zPretext),
                zTextHeight, zIndent);
        zTotalHeightNeeded += ((zSubLines.Count - 1) * (zTextHeight + zLinespaceOffset));
        this.FlushPageCheck(zTotalHeightNeeded, zTextHeight);

        for (int line = 0; line < zSubLines.Count; line++)
        {
            string zText = zSubLines[line];
            if (this.ReportHyperlinks && line == 0)
            {
                string zSubPath = "";
                // An unmatched entry has no pretext, so the file name starts the line and the rest
                // becomes the suffix.
                try { zSubPath = zText.Substring(pSingleItem.ShortFileName.Length); }
                catch { zSubPath = ""; }
                this.WritePDFReportTextWithHyperlink(
                    pSingleItem.ShortFileName, zTextHeight,
                    out zHyperlinkRect, "", zSubPath);
                IMainThreadInvoker invoker = Redline.Core.GetInvoker();
                invoker.Invoke(new HandlerRectangleFStringInt(this.CreateHyperlink),
                    new object[] { zHyperlinkRect, pSingleItem.HyperlinkFilePath,
                        pSingleItem.PageIndex });
            }
            else
            {
                this.WritePDFReportText(zText, zTextHeight,
                    BBColor.Black);
            }
            ReportCurrentYOffset -= zTextHeight + zLinespaceOffset;
        }
        #endregion
    }

    /// <summary>
    /// Draws the text with its main part in blue and returns a link rectangle for that part. The
    /// rectangle starts after the prefix width and spans the font's descent to ascent, which are in
    /// thousandths of the text height, widened by 2 points. A 9-point text with ascent 700 and
    /// descent -200 gives a box from 1.8 below the baseline to 6.3 above, plus 2.
    /// </summary>
    private void WritePDFReportTextWithHyperlink(string pTextMain, float pTextHeight,
        out BBRectangleF pRect, string pTextPrefix = null, string pTextSuffix = null)
    {
        this.WritePDFReportText(pTextMain, pTextHeight, BBColor.Blue, pTextPrefix, pTextSuffix);

        float zStartingX = 0f;
        if (!string.IsNullOrEmpty(pTextPrefix))
        {
            zStartingX = this.GetPDFTextWidth(pTextPrefix, pTextHeight);
        }
        float zTextWidth = this.GetPDFTextWidth(pTextMain, pTextHeight);
        float zTextMaxHeight =
            ((float)m_oFont.Ascent / 1000)
            * pTextHeight;
        float zminHeight =
            ((float)m_oFont.Descent / 1000)
            * pTextHeight;
        float zMosch = 2f; //compensation factor
        pRect = new BBRectangleF(
            ReportMarginLeft + zStartingX - zMosch / 2,
            ReportCurrentYOffset + zminHeight,
            zTextWidth + zMosch, zTextMaxHeight - zminHeight + zMosch);
    }

    /// <summary>
    /// Writes one text run in the regular font at the current margin and baseline. The prefix uses
    /// the fill color already set, the main part uses pColorMain, and the suffix is drawn in black.
    /// </summary>
    private void WritePDFReportText(string pTextMain, float pTextHeight,
        BBColor pColorMain, string pTextPrefix = null, string pTextSuffix = null)
    {
        m_oPCB.BeginText();
        m_oPCB.SetTextFont(m_oFontResource, pTextHeight);
        m_oPCB.TextStartLine(ReportMarginLeft, ReportCurrentYOffset);
        if (!string.IsNullOrEmpty(pTextPrefix))
        {
            m_oPCB.TextShow(m_oFont.EncodeStringForContentStream(pTextPrefix));
        }
        m_oPCB.SetFillRGB(pColorMain);
        m_oPCB.TextShow(m_oFont.EncodeStringForContentStream(pTextMain));
        m_oPCB.SetFillRGB(BBColor.Black);
        if (!string.IsNullOrEmpty(pTextSuffix)) {
            m_oPCB.TextShow(m_oFont.EncodeStringForContentStream(pTextSuffix));
        }
        m_oPCB.EndText();
    }

    /// <summary>
    /// Bold counterpart with no color change; its characters must be in the required set.
    /// </summary>
    private void WritePDFReportTextBold(string pText, float pTextHeight)
    {
        m_oPCB.BeginText();
        m_oPCB.SetTextFont(m_oFontBoldResource, pTextHeight);
        m_oPCB.TextStartLine(ReportMarginLeft, ReportCurrentYOffset);
        m_oPCB.TextShow(m_oFontBold.EncodeStringForContentStream(pText));
        m_oPCB.EndText();
    }

    //The basic idea is that we're going to write a document title too,
    //but we don't want it to stickout off the page, because that would
    //totally be not cool. So we'll write the title, if it cuts us off at
    //or beyond a charcater, we'll find the last occurance of a path seperator
    //and break the line by creating a new one and starting the title over again
    private List<string> PreProcessReportPath(
        string pPath, float pTextHeight, float pIndent)
    {
        // Splits pPath into lines that fit the text width. Each cut prefers the spot just after
        // the last directory separator before the overflow, and a hyphen is appended to each cut
        // line. Continuation lines are measured with the indented margin, and splitting stops
        // after 100 cuts. The margin is restored before returning.
        List<string> zReturn = new List<string>();

        float zPrevWidth = ReportMarginLeft;
        string chstr = pPath;
        int zCutIndex = 0, zQuickHardLoopOut = 0;
        while (IsPDFTextWidthTooLong(chstr, pTextHeight, ref zCutIndex))
        {
            if (zReturn.Count == 0)
            {
                ReportMarginLeft += pIndent;
            }
            zReturn.Add(chstr.Substring(0, zCutIndex) + "-");
            chstr = chstr.Substring(zCutIndex);
            // The last piece, which fits, is added after the loop.
            if (++zQuickHardLoopOut > 100) break;
        }
        zReturn.Add(chstr);
        ReportMarginLeft = zPrevWidth;

        return zReturn;
    }

    /// <summary>
    /// Adds each character's width times the text height until the total exceeds the space between
    /// the current margins. It then sets pCutIndex just after the last directory separator before
    /// that character, or at the overflowing character when there is none, and returns true.
    /// </summary>
    private bool IsPDFTextWidthTooLong(string pText, float pTextHeight, ref int pCutIndex)
    {
        float maxWidth = ReportWidth - ReportMarginLeft - ReportMarginRight;
        float currWdith = 0f;
        for (int i = 0; i < pText.Length; i++)
        {
            char aChar = pText[i];
            currWdith += m_oFont.GetWidth(aChar) * pTextHeight;
            if (currWdith > maxWidth)
            {
                pCutIndex = i;
                do
                {
                    pCutIndex--;
                    //can't handle this, just cut it off bluntly
                    if (pCutIndex < 0)
                    {
                        pCutIndex = i;
                        return true;
                    }
                    aChar = pText[pCutIndex];
                } while(aChar != Path.DirectorySeparatorChar);
                pCutIndex++;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Width sum without a limit, used to place link rectangles.
    /// </summary>
    private float GetPDFTextWidth(string pText, float pTextHeight)
    {
        float zTot = 0f;
        string tmpStr = pText;
        for (int i = 0; i < tmpStr.Length; i++)
        {
            char aChar = tmpStr[i];
            zTot += m_oFont.GetWidth(aChar) * pTextHeight;
        }
        return zTot;
    }

    /// <summary>
    /// Returns the short date, the short time, or both separated by two spaces, formatted in the
    /// current culture from the current clock; empty when neither stamp is enabled.
    /// </summary>
    private string GetFooterText()
    {
        if (this.ReportTimestamps || this.ReportDatestamps)
        {
            DateTime zDt = DateTime.Now;
            if (this.ReportTimestamps && this.ReportDatestamps)
            {
                return string.Format("{0}  {1}",
                    zDt.ToString("d"), zDt.ToString("t"));
            }
            else if (!this.ReportTimestamps)
            {
                return zDt.ToString("d");
            }
            else
            {
                return zDt.ToString("t");
            }
        }
        return String.Empty;
    }

    /// <summary>
    /// Puts the footer text 6 points above the bottom margin and a rule at the margin itself; the
    /// 72-point margin used for stamped reports leaves room for both.
    /// </summary>
    private void WritePDFReportFooter(float pFooterTextHeight)
    {
        if (this.ReportTimestamps || this.ReportDatestamps)
        {
            this.ReportCurrentYOffset = this.ReportMarginBottom + 6f;
            string zFooterText = GetFooterText();
            this.WritePDFReportText(zFooterText, pFooterTextHeight, BBColor.Black);
            this.ReportCurrentYOffset -= 6f;
            DrawSolidLine();
        }
    }

    /// <summary>
    /// Starts a new page when drawing pHeightNeeded would come within two text heights of the
    /// bottom margin. With baseline 100, need 60, margin 54 and text 9: 40 &lt; 72, so it flushes.
    /// </summary>
    private bool FlushPageCheck(float pHeightNeeded, float pTextHeight)
    {
        if (ReportCurrentYOffset - pHeightNeeded < 
            this.ReportMarginBottom + (pTextHeight * 2))
        {
            this.FlushPage(pTextHeight);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finishes the page with its footer and content and inserts a blank page of the same size
    /// right after it. Drawing continues there with a new content builder and the baseline at the
    /// top margin.
    /// </summary>
    private void FlushPage(float pTextHeight)
    {
        this.WritePDFReportFooter(pTextHeight);
        m_oReportPage.SetContentStream(m_oPCB);
        int insertIndex = m_oReportPage.Index + 1;
        this.m_oReportDoc.DocCatalog.Pages.Insert(insertIndex, 
            ReportWidth / 72, ReportHeight / 72, 1, 
            Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
        this.m_oReportPage = this.m_oReportDoc.DocCatalog.Pages[insertIndex];
        this.m_oPCB = new PDFContentBuilder();
        // Reuse registers the already embedded fonts on the new page under new resource names,
        // which later text calls select.
        this.m_oReportPage.ReuseFont(this.m_oFont, out this.m_oFontResource);
        this.m_oReportPage.ReuseFont(this.m_oFontBold, out this.m_oFontBoldResource);
        ReportCurrentYOffset = ReportHeight - ReportMarginTop;
    }

    /// <summary>
    /// Adds a borderless link annotation over pRect on the current page. Page -1 launches the
    /// target file, and any other index opens the target at that page, fitted. A ProjectWise target
    /// links to the open document when one is found in the main or temp collections. Otherwise it
    /// links to the target's URI, with forward slashes turned into backslashes.
    /// </summary>
    private void CreateHyperlink(BBRectangleF pRect, string pTarget,
        int pTargetPageIndex)
    {
        AnnotationHyperlink zHyperlink = m_oReportPage.Annotations.Add(
            AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
        zHyperlink.RectangleF = pRect;
        zHyperlink.BorderWidth = 0;

        //if the target page is -1, we link to the document rather than a destination
        if (pTargetPageIndex == -1)
        {
            ActionLaunch zActionLaunch = (
                AAction.CreateAction(m_oReportDoc, AAction.ActionTypeEnu.Launch) as ActionLaunch);

            zActionLaunch.Edit(pTarget);
            zHyperlink.ActionClick = zActionLaunch;
        }
        else
        {
            ActionGoToR zActionGoToR = (
                AAction.CreateAction(m_oReportDoc, AAction.ActionTypeEnu.GotoR) as ActionGoToR);

            //We have a slightly different lookup method for ActiveAndInactive docs
            if (DMSManager.IsProjectWise(pTarget))
            {
                Document zPDF = Redline.Core.Documents.GetActiveAndInactiveDocument(pTarget);
                if (zPDF == null)
                {
                    zPDF = this.TempDocuments[pTarget];
                }

                if (zPDF != null)
                {
                    zActionGoToR.EditRaw(pTargetPageIndex, zPDF, false,
                        DradeZa.Actions.Destination.DestinationTypeEnu.Fit, null);
                }
                else
                {
                    //we can use the file URI lookup
                    pTarget = DMSManager.GetURI(pTarget);
                    pTarget = pTarget.Replace("/", "\\");
                    zActionGoToR.EditRaw(pTargetPageIndex, pTarget, false,
                        DradeZa.Actions.Destination.DestinationTypeEnu.Fit, null, true);
                }
            }
            else
            {
                zActionGoToR.EditRaw(pTargetPageIndex, pTarget, false,
                    DradeZa.Actions.Destination.DestinationTypeEnu.Fit, null, true);
            }
            zHyperlink.ActionClick = zActionGoToR;
        }
        zHyperlink.Rebuild();
    }
    #endregion
}
