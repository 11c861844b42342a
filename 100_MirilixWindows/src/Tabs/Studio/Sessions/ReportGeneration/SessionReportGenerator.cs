/*
 * Builds a PDF session report in one of three forms chosen by the report type: a summary alone, a
 * single PDF with each session document's pages plus a summary, or a package that attaches each
 * document and a summary file. Each session document is written from its temp stream to a PDF
 * beside its local path, opened, given its markups, used and then deleted again. A
 * SessionReportSummarizer writes the summary in every form. In the combined and package forms it
 * gets a hyperlink provider built from a map of document IDs to page indexes or attachments,
 * collected during the document pass. CreateReport detaches the password prompt handler and closes
 * every document held by the Documents instance afterwards, whatever the outcome.
 */
namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
    using static Mirilix.Framework.Redline;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DradeZa;
    using Mirilix.Studio.Client;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Models;

    public class SessionReportGenerator : ISessionReportGenerator
    {
        private readonly ISession _session;
        private readonly Documents _documents;

        /// <summary>
        /// Uses a fresh Documents instance, which CreateReport closes out after each report.
        /// </summary>
        public SessionReportGenerator(ISession pSession)
            : this(pSession, new Documents())
        {
        }

        public SessionReportGenerator(ISession pSession, Documents pDocuments)
        {
            _session = pSession;
            _documents = pDocuments;
        }

        public void CreateReport(
            SessionReportOptions pOptions, string pFullPath, FinalizeSessionModel.DocumentResourceContainer container)
        {
            try
            {
                _documents.OnPromptPassword += Core.DocumentsOnPromptPassword;

                // A report type outside these three cases creates no file, but the finally block
                // still runs.
                switch (pOptions.ReportType)
                {
                    case ReportTypeEnum.SummaryOnly:
                        CreateStandardReport(pOptions, pFullPath);
                        break;
                    case ReportTypeEnum.CombineFiles:
                        CreateCombinedReport(pOptions, pFullPath, container);
                        break;
                    case ReportTypeEnum.Package:
                        CreatePackageReport(pOptions, pFullPath, container);
                        break;
                }
            }
            finally
            {
                _documents.OnPromptPassword -= Core.DocumentsOnPromptPassword;
                _documents.CloseAll(false, false);
            }
        }

        private void CreateStandardReport(SessionReportOptions pOptions, string pFullPath)
        {
            var reportDoc = _documents.CreateNewDocument(string.Format("{0}.pdf", Resources.StrReport));

            try
            {
                reportDoc.TransactionStart(Resources.StrReport);

                var summarizer = new SessionReportSummarizer(pOptions, reportDoc, _session);
                summarizer.GenerateSummary();
            }
            finally
            {
                // Ending the transaction and saving sit in the finally block, so the file at
                // pFullPath is written even if summary generation throws, and the exception still
                // propagates afterwards.
                reportDoc.TransactionEnd();
                reportDoc.SaveAs(pFullPath, APreferences.Keg.DocumentSaveMode);
            }
        }

        private void CreatePackageReport(
            SessionReportOptions pOptions, string pFullPath, FinalizeSessionModel.DocumentResourceContainer container)
        {
            var package = _documents.CreateNewPackage();
            var docFileMap = new Dictionary<string, FileAttachment>();
            var documentRoot = package.DocCatalog.PackageFolderRoot.AddSubFolder(Resources.StrDocuments);

            string filePath;
            Document pdfDoc;

            foreach (ISessionDocument document in _session.SessionDocuments)
            {
                // Only documents that open successfully become attachments. The PDF copy is saved,
                // closed and then attached from disk under the Documents folder. The map key is
                // the document ID as text, so a repeated ID makes Add throw.
                if (TryOpenPdfForDocument(document, container, out filePath, out pdfDoc))
                {
                    pdfDoc.Save(Document.SaveTypeEnum.SaveFileCopyAs);
                    _documents.Close(pdfDoc);

                    var fileAttachment = documentRoot.AddFileAtachment(filePath);
                    docFileMap.Add(document.DocumentID.ToString(), fileAttachment);
                }

                // cleanup copied file
                try
                {
                    // The copy is removed whether or not it opened, because filePath is set
                    // whenever TryOpenPdfForDocument returns; delete errors are swallowed.
                    File.Delete(filePath);
                }
                catch
                {
                    // ignored 
                }
            }

            // The summary starts as a one-page document from Core.Documents rather than
            // _documents. It is saved to the temp folder, closed, attached to the package and
            // reopened from the attachment, so the summarizer writes into the attached copy. The
            // page inserted at index 0 is deleted once the summary has been generated.
            var summaryDoc = Core.Documents.CreateNewDocument(string.Format("{0}.pdf", Resources.StrReport));

            try
            {
                summaryDoc.TransactionStart(Resources.StrReport);
                summaryDoc.DocCatalog.Pages.Insert(0, 1f, 1f, 1, Page.PageStyleEnum.NoStyle);
            }
            finally
            {
                summaryDoc.TransactionEnd();
            }

            var tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(summaryDoc.FileName));
            summaryDoc.SaveAs(tempFile, APreferences.Keg.DocumentSaveMode);
            summaryDoc.Documents.Close(summaryDoc, false);
            var attachment = package.DocCatalog.AddFileAttachment(tempFile);
            summaryDoc = attachment.OpenDocument();

            var summarizer = new SessionReportSummarizer(pOptions, summaryDoc, _session)
            {
                HyperlinkActionProvider = new PackageReportHyperlinkActionProvider(docFileMap)
            };

            summarizer.GenerateSummary();
            summaryDoc.DocCatalog.Pages.Delete(new List<int> { 0 }, false, out _);

            // The temp file is deleted after the attachment has been made from it and reopened.
            File.Delete(tempFile);

            package.SaveAs(pFullPath, APreferences.Keg.DocumentSaveMode);
        }

        private void CreateCombinedReport(
            SessionReportOptions pOptions, string pFullPath, FinalizeSessionModel.DocumentResourceContainer container)
        {
            var reportDoc = _documents.CreateNewDocument(string.Format("{0}.pdf", Resources.StrReport));

            var docPageMap = new Dictionary<string, int>();

            try
            {
                reportDoc.TransactionStart(Resources.StrReport);

                foreach (var document in _session.SessionDocuments.Cast<ISessionDocument>())
                {
                    // The page count before insertion marks the document's first page. Example:
                    // starting empty with documents of 3 and 2 pages gives map entries of 0 and 3,
                    // and the summary begins at index 5. A document that fails to open still gets
                    // an entry, pointing at whatever follows it.
                    var start = reportDoc.DocCatalog.Pages.Count;

                    docPageMap.Add(document.DocumentID.ToString(), start);

                    string filePath;
                    Document pdfDoc;

                    if (TryOpenPdfForDocument(document, container, out filePath, out pdfDoc))
                    {
                        reportDoc.DocCatalog.Pages.Insert(start, pdfDoc, true, true, true, true, false);
                        _documents.Close(pdfDoc);
                    }

                    // cleanup copied file
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                        // ignored 
                    }
                }

                var summaryIndex = reportDoc.DocCatalog.Pages.Count;

                var summarizer = new SessionReportSummarizer(pOptions, reportDoc, _session)
                {
                    HyperlinkActionProvider = new CombinedReportHyperlinkActionProvider(
                        docPageMap, reportDoc)
                };

                summarizer.GenerateSummary();

                // Collects the indexes of the pages the summary appended, from summaryIndex to the
                // end (5 and 6 for a two-page summary in the example above), and moves them with a
                // target of -1.
                var lowPgs = new List<int>();
                for (var i = summaryIndex; i < reportDoc.DocCatalog.Pages.Count; i++)
                {
                    lowPgs.Add(i);
                }

                reportDoc.DocCatalog.Pages.Move(-1, lowPgs, false);
            }
            finally
            {
                reportDoc.TransactionEnd();
            }

            // Saving comes after the finally block, so unlike the summary-only form, nothing is
            // written when building the combined report throws.
            reportDoc.SaveAs(pFullPath, APreferences.Keg.DocumentSaveMode);
        }

        private bool TryOpenPdfForDocument(
            ISessionDocument pDocument,
            FinalizeSessionModel.DocumentResourceContainer pResources,
            out string path,
            out Document document)
        {
            document = null;

            // Copies the document's temp stream into a PDF that shares the local path's name, then
            // opens that copy.
            var docStream = pDocument.GetTempFileStream();
            path = Path.ChangeExtension(pDocument.LocalPath, ".pdf");

            try
            {
                // Deleting first is best effort; FileMode.Create below truncates an existing file
                // anyway.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            {
                // ignored
            }

            var outFile = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

            var buffer = new byte[4096];
            var len = -1;

            // Reads 4096-byte chunks until Read returns 0; len starts at -1 only so the loop is
            // entered.
            while (len != 0)
            {
                len = docStream.Read(buffer, 0, buffer.Length);

                if (len > 0)
                {
                    outFile.Write(buffer, 0, len);
                }
            }

            outFile.Flush();
            outFile.Close();
            docStream.Close();

            var result = default(Documents.DocumentOpenResultEnu);

            document = _documents.Open(path, out result);

            // Markups are committed into the opened copy before it is handed back. Any other open
            // result returns false, and callers skip the document.
            if (result == Documents.DocumentOpenResultEnu.Success && document != null)
            {
                pDocument.CommitMarkups(document, null, false);
                return true;
            }

            return false;
        }
    }
}
