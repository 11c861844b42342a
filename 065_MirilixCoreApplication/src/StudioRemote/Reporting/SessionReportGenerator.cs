/*
 * Builds a session report in one of three forms chosen by the report type: a summary-only PDF, one
 * PDF with every session document's pages followed by the summary, or a PDF package holding each
 * document as an attachment plus a summary document. Session documents are opened into a private
 * temporary documents model, whose handlers are attached only while CreateReport runs and whose
 * documents are all closed when it ends. Each form hands the summary content to
 * SessionReportSummarizer; the combined and package forms also pass a hyperlink provider built
 * from what they recorded per document.
 */
using DradeZa;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Localization;
using DradeZa.Remote;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    using PDF = DradeZa;
    public class SessionReportGenerator
    {
        private readonly StudioSession _session;
        private readonly Documents _userVisibleDocuments;
        private readonly Documents _tempDocuments;

        public SessionReportGenerator(StudioSession pSession, Documents pUserVisibleDocuments)
        {
            _session = pSession;
            _userVisibleDocuments = pUserVisibleDocuments;
            _tempDocuments = new Documents();
        }

        /// <summary>
        /// Creates a session report based on the provided report options.
        /// </summary>
        /// <param name="pOptions">The options for the report.</param>
        /// <param name="pPromptForPassword">A handler to get the password if a document is encrypted.</param>
        /// <param name="pShowError">A handler to show errors.</param>
        public async Task CreateReport(SessionReportOptions pOptions, HandlerDocumentPassword pPromptForPassword, HandlerString pShowError)
        {
            // Chats load outside the try, so a failure here happens before any handler is
            // attached.
            await _session.History.LoadAllChats();

            try
            {
                _tempDocuments.OnPromptPassword += pPromptForPassword;
                _tempDocuments.OnError += pShowError;

                // A report type not listed here produces no report and no error.
                switch (pOptions.ReportType)
                {
                    case ReportTypeEnum.RecordSummary:
                        {
                            await CreateSummaryReport(pOptions);
                            break;
                        }
                    case ReportTypeEnum.CombineFiles:
                        {
                            await CreateCombinedFilesReport(pOptions);
                            break;
                        }
                    case ReportTypeEnum.PdfPackage:
                        {
                            await CreatePDFPackageReport(pOptions);
                            break;
                        }
                }
            }
            finally
            {
                _tempDocuments.OnPromptPassword -= pPromptForPassword;
                _tempDocuments.OnError -= pShowError;
                _tempDocuments.CloseAll(false, false);
            }
        }

        /// <summary>
        /// The transaction end and the save run in the finally even if the summarizer throws; the
        /// document is activated only on success.
        /// </summary>
        private async Task CreateSummaryReport(SessionReportOptions pOptions)
        {
            var docSummary = _userVisibleDocuments.CreateNewDocument($"{CoreLoc.Translated.StrReport}.pdf", true);
            try
            {
                docSummary.TransactionStart(CoreLoc.Translated.StrReport);
                var reporter = new SessionReportSummarizer(pOptions, docSummary, _session);
                await reporter.GenerateSummary();
            }
            finally
            {
                docSummary.TransactionEnd();
                docSummary.SaveAs(pOptions.FullPath, APreferences.Keg.DocumentSaveMode);
            }
            _userVisibleDocuments.ActivateNewDocument(docSummary, true);
        }

        /// <summary>
        /// Creates a pdf package report based on the provided report options
        /// </summary>
        /// <param name="pOptions">The options for the pdf package report</param>
        private async Task CreatePDFPackageReport(SessionReportOptions pOptions)
        {
            // Each session document becomes an attachment in the package's documents folder, under
            // its name with .pdf added when missing, in the system temp folder.
            var pdfPackage = _tempDocuments.CreateNewPackage();

            Dictionary<string, FileAttachment> fileAttachmentMap = new Dictionary<string, FileAttachment>();
            var tempPaths = new List<string>();

            var pdfPackageFolder = pdfPackage.DocCatalog.PackageFolderRoot.AddSubFolder(CoreLoc.Translated.StrDocuments);

            foreach (var sessionDocument in _session.Documents)
            {
                var tempDocument = await CreateTempDocument(sessionDocument);
                var sessionDocName = sessionDocument.Id.name;
                if (!sessionDocName.IsPdfFileName())
                {
                    sessionDocName = $"{sessionDocument.Id.name}.pdf";
                }
                var tempPath = CombineWithinFolder(Path.GetTempPath(), sessionDocName);
                // Use non-modified file for signed/non-changeable documents
                if (tempDocument.IsSigned || !tempDocument.DocSecurityFlags.CanSave)
                {
                    _tempDocuments.Close(tempDocument, false);
                    using (var fileStream = await sessionDocument.GetFileStream())
                    using (var localFile = File.Create(tempPath))
                    {
                        fileStream.CopyTo(localFile);
                    }
                }
                else
                {
                    var tempPathMarkups = Path.GetTempFileName();
                    tempPaths.Add(tempPathMarkups);
                    tempDocument.SaveAs(tempPathMarkups, PDF.Document.SaveTypeEnum.Flattened);
                    tempDocument.SaveAsTempFile(tempPath, PDF.Document.SaveTypeEnum.Flattened);
                }

                var docSummaryAttachment = pdfPackageFolder.AddFileAtachment(tempPath);
                tempPaths.Add(tempPath);
                // The attachment carries the document's password so an encrypted attachment can
                // still be opened.
                docSummaryAttachment.Password = tempDocument.Password;

                _tempDocuments.Close(tempDocument);
                // Keyed by the document's id value string; this map is handed to the package
                // hyperlink provider.
                fileAttachmentMap.Add(sessionDocument.Id.value.ToString(), docSummaryAttachment);
            }

            Document docSummary = _tempDocuments.CreateNewDocument($"{CoreLoc.Translated.StrReport}.pdf", true);
            //We add a page to make sure the doc is created where it is going to be saved.
            try
            {
                docSummary.TransactionStart(CoreLoc.Translated.StrReport);
                docSummary.DocCatalog.Pages.Insert(0, 1.0f, 1.0f, 1, PDF.Page.PageStyleEnum.Blank);
            }
            finally
            {
                docSummary.TransactionEnd();
            }
           
            // The summary is saved to a temp file, attached to the package, then reopened from the
            // attachment, so the summarizer writes into the attached copy; the temp file is
            // deleted afterwards.
            string summaryPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(docSummary.FileName));

            docSummary.SaveAs(summaryPath, APreferences.Keg.DocumentSaveMode);
            docSummary.Documents.Close(docSummary);

            FileAttachment summaryAttachment = pdfPackage.DocCatalog.AddFileAttachment(summaryPath);
            docSummary = summaryAttachment.OpenDocument();

            var reporter = new SessionReportSummarizer(pOptions, docSummary, _session)
            {
                HyperlinkActionProvider = new PackageReportHyperlinkActionProvider(fileAttachmentMap)
            };
            await reporter.GenerateSummary();

            // Removes the blank page inserted at index 0 before the summary was generated.
            docSummary.DocCatalog.Pages.Delete(new List<int> { 0 }, false, out _);
            File.Delete(summaryPath);

            pdfPackage.SaveAs(pOptions.FullPath, APreferences.Keg.DocumentSaveMode);
            pdfPackage.Documents.Close(pdfPackage);
            // Temp files are deleted only after the package is saved and closed.
            foreach (var path in tempPaths)
            {
                File.Delete(path);
            }

            _userVisibleDocuments.Open(pOptions.FullPath, out var _);
        }

        /// <summary>
        /// Appends every session document's pages to one new document, then adds the summary. Each
        /// document's starting page index is recorded before its pages are inserted; example: with
        /// an empty start and a 3-page first document, the second document's offset is 3.
        /// </summary>
        private async Task CreateCombinedFilesReport(SessionReportOptions pOptions)
        {
            var docSummary = _userVisibleDocuments.CreateNewDocument($"{CoreLoc.Translated.StrReport}.pdf", true);

            var docPageOffsets = new Dictionary<string, int>();
            try
            {
                docSummary.TransactionStart(CoreLoc.Translated.StrReport);
                
                foreach (var sessionDocument in _session.Documents)
                {
                    var pageOffset = docSummary.DocCatalog.Pages.Count;
                    docPageOffsets.Add(sessionDocument.Id.value.ToString(), pageOffset);

                    var tempDocument = await CreateTempDocument(sessionDocument);
                    // Very important - commit and save remote changes so that info like page offsets works correctly
                    tempDocument.RemoteDocument.CommitMarkups(tempDocument, null);
                    tempDocument.RemoteDetachSave();
                    docSummary.DocCatalog.Pages.Insert(pageOffset, tempDocument, true, true, true, true, false);
                    _tempDocuments.Close(tempDocument);
                }

                var summaryOffset = docSummary.DocCatalog.Pages.Count;
                var reporter = new SessionReportSummarizer(pOptions, docSummary, _session)
                {
                    HyperlinkActionProvider = new CombinedReportHyperlinkActionProvider(docPageOffsets, docSummary)
                };
                await reporter.GenerateSummary();

                // The summary pages are those after summaryOffset; their page labels are reset
                // before they are moved.
                var summaryPages = Enumerable.Range(summaryOffset, docSummary.DocCatalog.Pages.Count - summaryOffset).ToList();
                docSummary.DocCatalog.SetPageLabels(summaryPages, Mirilix.Types.Core.SequenceStyle.None, "", 0, false);
                docSummary.DocCatalog.Pages.Move(-1, summaryPages, false);
            }
            finally
            {
                docSummary.TransactionEnd();
            }

            docSummary.SaveAs(pOptions.FullPath, APreferences.Keg.DocumentSaveMode);
            _userVisibleDocuments.ActivateNewDocument(docSummary);
        }

        /// <summary>
        /// Keeps a document name from placing its temp file outside the given folder, by the same
        /// full-path prefix check used elsewhere.
        /// </summary>
        private static string CombineWithinFolder(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"\"{name}\" cannot be saved to \"{folder}\".");
            }
            return path;
        }

        /// <summary>
        /// Opens the session document into the private temp model; the caller must close the
        /// returned document.
        /// </summary>
        private async Task<PDF.Document> CreateTempDocument(StudioSessionDocument pSessionDocument)
        {
            var remoteDocument = await pSessionDocument.OpenRemoteDocument(_tempDocuments);
            return remoteDocument.Document;
        }
    }
}
