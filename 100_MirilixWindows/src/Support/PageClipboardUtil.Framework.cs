/*
 * Copies, cuts and pastes document pages through the Windows clipboard, using a PDF file saved in
 * the temp folder. GetCopyPageData builds a temporary document from the selected pages, saves it
 * to a fixed path and returns a newline-separated descriptor. CopyPages wraps that descriptor in a
 * serializable PageClipboardData under a custom clipboard format. CutPages asks for confirmation,
 * copies, then deletes the pages inside a transaction. PastePages reads the descriptor back, opens
 * the file named on its first line and inserts all of its pages into the target document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Support
{
    using Redline = Mirilix.Framework.Redline;

    public static class PageClipboardUtil
    {
        /// <summary>
        /// Key under which the cut confirmation is registered with the show-again dialog manager.
        /// </summary>
        private const String KEY_CUT_PAGES_MSG = "CutPagesMsg";

        /// <summary>
        /// Returns null when the document is null or the selection is null or empty. The descriptor
        /// has the form "&lt;buffer path&gt;\n&lt;source file name&gt;\nPages:3:4:7", with page
        /// numbers as given in pSelectedPages. Pasting reads only the first line.
        /// </summary>
        public static String GetCopyPageData(Document pActiveDocument, List<int> pSelectedPages)
        {
            if (pActiveDocument != null && pSelectedPages != null && pSelectedPages.Count > 0)
            {
                Control parent = Redline.Core.ParentWindow as Control;
                Cursor oldCursor = parent.Cursor;
                Document tempDoc = null;
                try
                {
                    // The wait cursor is set on the parent window and restored in the finally
                    // block whether or not saving succeeds.
                    parent.Cursor = Cursors.WaitCursor;

                    /// Import the selected pages into a new temporary PDF. 
                    tempDoc = Redline.Core.Documents.CreateTempDocument("CopyBuffer.pdf");
                    // Pages are inserted at index 1, after the page the new document already
                    // holds, so the next step can remove that page at index 0.
                    tempDoc.DocCatalog.Pages.Insert(1, pActiveDocument, pSelectedPages, false, false, false, true, false);

                    /// Remove the extra page at the top of the new document.
                    tempDoc.DocCatalog.Pages.Delete(new List<int> { 0 }, false, out _);

                    /// Save the temporary document to the "%temp%" directory.
                    String companyTempFolder = Path.Combine(Path.GetTempPath(), "Mirilix Software");
                    if (!Directory.Exists(companyTempFolder))
                    {
                        Directory.CreateDirectory(companyTempFolder);
                    }
                    // The file name is fixed, so every copy overwrites the previous buffer, and
                    // any descriptor still on the clipboard points at the latest saved pages.
                    String copyBufferFilename = Path.Combine(companyTempFolder, "CopyBuffer.pdf");
                    tempDoc.SaveAs(copyBufferFilename, Document.SaveTypeEnum.Full, -1);

                    /// Build the PAGE_CLIPBOARD_DATA string
                    StringBuilder copyBufferStringBuilder = new StringBuilder();
                    copyBufferStringBuilder.Append(copyBufferFilename);
                    copyBufferStringBuilder.Append('\n');
                    copyBufferStringBuilder.Append(pActiveDocument.FileName);
                    copyBufferStringBuilder.Append('\n');
                    copyBufferStringBuilder.Append("Pages");
                    foreach (int page in pSelectedPages)
                    {
                        copyBufferStringBuilder.Append(':');
                        copyBufferStringBuilder.Append(page);
                    }

                    /// Close the temporary document so we don't lock the file.
                    Redline.Core.Documents.Close(tempDoc, false, false, false);
                    // Clearing the reference stops the finally block from closing the document a
                    // second time. If anything above throws, tempDoc is still set and finally
                    // closes it.
                    tempDoc = null;
                    return copyBufferStringBuilder.ToString();
                }
                finally
                {
                    if (tempDoc != null)
                    {
                        Redline.Core.Documents.Close(tempDoc, false, false, false);
                    }
                    parent.Cursor = oldCursor;
                }
            }
            return null;
        }

        public static Boolean CopyPages(Document pActiveDocument, List<int> pSelectedPages)
        {
            String copyBufferString = GetCopyPageData(pActiveDocument, pSelectedPages);
            if (!String.IsNullOrEmpty(copyBufferString))
            {
                // Passing true keeps the data on the clipboard after the application exits.
                // PageClipboardData is marked Serializable so it can be stored under its custom
                // format name.
                Clipboard.SetDataObject(new DataObject(PageClipboardData.NAME, new PageClipboardData(copyBufferString)), true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the user confirmed, the copy produced a descriptor and the delete
        /// ran without throwing. On Cancel or a failed copy the document is left untouched.
        /// </summary>
        public static bool CutPages(Document pActiveDocument, List<int> pSelectedPages, InputManager inputManager)
        {
            inputManager.SetDefaultInteraction();
            if ((pActiveDocument != null) && (pSelectedPages != null) && (pSelectedPages.Count > 0))
            {
                StringBuilder dialogBuilder = new StringBuilder();
                dialogBuilder.Append(CoreLoc.Translated.StrAreYouSureYouWantToCutPages);
                dialogBuilder.Append("\r\n\r\n'");
                dialogBuilder.Append(Path.GetFileName(pActiveDocument.FileName));
                dialogBuilder.Append("'\r\n\r\n    ");
                dialogBuilder.Append(CoreLoc.Translated.StrPages);
                dialogBuilder.Append(" : ");
                // The confirmation text shows the file name and the selected pages collapsed into
                // ranges.
                dialogBuilder.Append(PageRangeHelper.ParsePageListToRanges(pSelectedPages));
                dialogBuilder.Append("\r\n\r\n");

                DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel,
                    DialogMessage.DialogMessageEnum.Msg,
                    CoreLoc.Translated.StrCutPagesTitle,
                    dialogBuilder.ToString(),
                    KEY_CUT_PAGES_MSG);

                // Copying comes before deleting, so pages are removed only once their data is on
                // the clipboard.
                if ((result == DialogResult.OK) && CopyPages(pActiveDocument, pSelectedPages))
                {
                    pActiveDocument.TransactionStart(CoreLoc.Translated.StrCutPagesTitle, DocTransRebuildEnum.Rebuild);
                    try
                    {
                        pActiveDocument.DocCatalog.Pages.Delete(pSelectedPages, false, out _);
                        return true;
                    }
                    finally
                    {
                        // Measurements that reference the page index are updated, and the
                        // transaction is ended, even if Delete throws, so the transaction is never
                        // left open.
                        MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(pActiveDocument, "Page Index");
                        pActiveDocument.TransactionEnd();
                    }
                }
            }

            return false;
        }

        [Serializable]
        public class PageClipboardData
        {
            /// <summary>
            /// Clipboard format name under which the descriptor string is stored and looked up.
            /// </summary>
            public const string NAME = "Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData";
            private String m_sData;
            public PageClipboardData(String pData)
            {
                m_sData = pData;
            }
            public String Data
            {
                get
                {
                    return m_sData;
                }
            }
        }

        public static bool CanPastePages()
        {
            // Clipboard access can throw while another process holds the clipboard, so any
            // exception is reported as nothing to paste.
            try
            {
                return Clipboard.ContainsData(PageClipboardData.NAME);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pastes under the standard paste-pages transaction name and discards the page count and
        /// file name outputs.
        /// </summary>
        public static Boolean PastePages(Document pActiveDocument, int pPageIndex, InputManager inputManager)
        {
            if (Clipboard.ContainsData(PageClipboardData.NAME))
            {
                PageClipboardData clipboardData = Clipboard.GetData(PageClipboardData.NAME) as PageClipboardData;
                return PastePages(pActiveDocument, pPageIndex, clipboardData.Data, CoreLoc.Translated.StrFeaturePastePages, out _, out _, inputManager);
            }
            return false;
        }

        /// <summary>
        /// Only the first descriptor line, the buffer path, is used. pPageCount stays -1 and
        /// pFileName stays null when pActiveDocument is null. pFileName is set before the file
        /// check, so it is filled even when false is returned because the buffer file no longer
        /// exists.
        /// </summary>
        public static bool PastePages(Document pActiveDocument, int pPageIndex, String pCopyData, string pTransaction, out int pPageCount, out string pFileName, InputManager inputManager)
        {
            pPageCount = -1;
            pFileName = null;
            inputManager.SetDefaultInteraction();

            if (pActiveDocument != null)
            {
                String[] tokens = pCopyData.Split('\n');
                pFileName = tokens[0];
                if (File.Exists(pFileName))
                {
                    // The source is opened in a separate document collection so CloseAll in
                    // finally can release the buffer file whether or not the insert succeeds.
                    Documents docRepo = new Documents(null);
                    try
                    {
                        Document sourceDoc = docRepo.Open(pFileName, out _);
                        pPageCount = sourceDoc.DocCatalog.Pages.Count;
                        pActiveDocument.TransactionStart(pTransaction, DocTransRebuildEnum.Rebuild);
                        // Inserting at pPageIndex + 1 places the pasted pages after the page at
                        // the zero-based pPageIndex. Every page of the buffer file is inserted, so
                        // pPageCount equals the number pasted.
                        pActiveDocument.DocCatalog.Pages.Insert(pPageIndex + 1, sourceDoc, false, false, false, true, false);

                        // Update measurements referencing Page.
                        MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(pActiveDocument, "Page Index");
                        pActiveDocument.TransactionEnd();
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        // On failure the transaction is cancelled and nothing counts as pasted.
                        pActiveDocument.TransactionCancel(true);
                        return false;
                    }
                    finally
                    {
                        docRepo.CloseAll(false, true);
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
