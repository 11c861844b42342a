/*
 * Copies, cuts and pastes PDF pages through the Windows clipboard by way of a temporary PDF file.
 * CopyPages puts the selected pages into a temporary document, saves it to a fixed path in the
 * user's temp folder, and places a newline-separated string on the clipboard under a custom
 * format. CutPages asks for confirmation through the show-again dialog manager, copies, then
 * deletes the pages. PastePages reads the file path back and inserts that file's pages into the
 * active document. Because the path is fixed, each copy overwrites the previous buffer file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Redline;
using DradeZa;
using DradeZa.Util;
using System.Windows.Forms;
using System.IO;

namespace Mirilix.Redline.Support.PageMan
{
    public static class PageClipboardUtil
    {
        public static bool CopyPages(Redline pRedline, Document pActiveDocument, List<int> pSelectedPages)
        {
            if ((pActiveDocument != null) && (pSelectedPages != null) && (pSelectedPages.Count > 0))
            {
                Cursor storedCursor = pRedline.Cursor;
                try
                {
                    pRedline.Cursor = Cursors.WaitCursor;

                    Document tempDoc = pRedline.Documents.CreateTempDocument("CopyBuffer.pdf");
                    try
                    {

                    // Pages go in at index 1, after the temporary document's existing page, and
                    // that page at index 0 is deleted next so only the copied pages remain.
                    tempDoc.DocCatalog.PageInsert(1, pActiveDocument, pSelectedPages, false, false, false, -1);

                    List<int> tempPage = new List<int>();
                    tempPage.Add(0);
                    tempDoc.DocCatalog.PageDelete(tempPage, false);

                    string tempFolderName = Path.Combine(Path.GetTempPath(), "Mirilix Software");
                    if (!Directory.Exists(tempFolderName))
                        Directory.CreateDirectory(tempFolderName);


                    string tempFile = Path.Combine(tempFolderName, "CopyBuffer.pdf");

                    tempDoc.SaveAs(tempFile, Document.SaveTypeEnum.Reuse);

                    // For pages 2 and 5 of a.pdf this builds "<tempFile>\na.pdf\nPages:2:5";
                    // PastePages reads only the first field.
                    StringBuilder storeData = new StringBuilder();
                    storeData.Append(tempFile);
                    storeData.Append('\n');
                    storeData.Append(pActiveDocument.FileName);
                    storeData.Append('\n');
                    storeData.Append("Pages");

                    foreach (int page in pSelectedPages)
                    {
                        storeData.Append(':');
                        storeData.Append(page);
                    }

                    Clipboard.SetData("Mirilix PDF Copy Pages", storeData.ToString());

                    return true;
                    }
                    finally
                    {
                        // The temporary document is closed whether or not the save succeeds; the
                        // clipboard points at the saved file, not at this open document.
                        pRedline.Documents.Close(tempDoc);
                    }
                }
                finally
                {
                    // Restores the caller's cursor even when copying throws.
                    pRedline.Cursor = storedCursor;
                }
            }

            return false;
        }

        public static bool CutPages(Redline pRedline, Document pActiveDocument, List<int> pSelectedPages)
        {
            pRedline.SetDefaultInteractionMode();

            if ((pActiveDocument != null) && (pSelectedPages != null) && (pSelectedPages.Count > 0))
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(Properties.Resources._1186_CUT_PAGE_MSG);
                builder.Append("\r\n\r\n'");
                builder.Append(Path.GetFileName(pActiveDocument.FileName));
                builder.Append("'\r\n\r\n    ");
                builder.Append(Properties.Resources._1132_PAGES_LABEL);
                builder.Append(" : ");
                builder.Append(Mirilix.Utilities.GUI.Support.FormsUtil.ParsePageListToRanges(pSelectedPages, "", ""));
                builder.Append("\r\n\r\n");

                // The && short-circuits, so nothing is copied unless the dialog returns OK. If the
                // user has hidden this dialog, ShowDialog returns OK without showing it. Pages are
                // deleted only when the copy also succeeded.
                if ((pRedline.ShowAgainDialogManager.ShowDialog(Dialogs.DialogMessage.DialogMessageEnum.Msg, Properties.Resources._1185_CUT_PAGES, builder.ToString(), "CutPagesMsg", true) == DialogResult.OK) && CopyPages(pRedline, pActiveDocument, pSelectedPages))
                {
                    pActiveDocument.TransactionStart(Properties.Resources._1185_CUT_PAGES, DocTransRebuildEnum.Rebuild);
                    // TransactionEnd runs in the finally block, so the transaction is closed even
                    // if PageDelete throws.
                    try
                    {
                        pActiveDocument.DocCatalog.PageDelete(pSelectedPages, false);
                        return true;
                    }
                    finally
                    {
                        pActiveDocument.TransactionEnd();
                    }
                }
            }

            return false;
        }

        public static bool CanPastePages()
        {
            return Clipboard.ContainsData("Mirilix PDF Copy Pages");
        }

        public static bool PastePages(Redline pRedline, Document pActiveDocument, int pPageIndex)
        {
            pRedline.SetDefaultInteractionMode();

            if ((pActiveDocument != null) && Clipboard.ContainsData("Mirilix PDF Copy Pages"))
            {
                string stringData = Clipboard.GetData("Mirilix PDF Copy Pages") as string;
                // Only the temporary file path is used; the source file name and page list are
                // ignored here.
                string[] variables = stringData.Split('\n');
                string tempFile = variables[0];

                // If the buffer file no longer exists, nothing is pasted and false is returned.
                if (File.Exists(tempFile))
                {
                    // The source file is opened in a separate Documents collection, which CloseAll
                    // releases in the finally block.
                    Documents docs = new Documents();
                    Cursor storedCursor = pRedline.Cursor;
                    try
                    {
                        try
                        {
                            Documents.DocumentOpenResultEnu res;
                            Document sourceDoc = docs.Open(tempFile, out res);

                            pActiveDocument.TransactionStart(Properties.Resources._1179_PASTE_PAGES, DocTransRebuildEnum.Rebuild);

                            // Inserting at pPageIndex + 1 places the pasted pages after the page
                            // at pPageIndex.
                            pActiveDocument.DocCatalog.PageInsert(pPageIndex + 1, sourceDoc, false, false, false, -1);

                            pActiveDocument.TransactionEnd();
                        }
                        catch (Exception ex)
                        {
                            // On failure the error is reported and the open transaction is
                            // cancelled instead of ended.
                            PDFUtil.Report.Err(ex);

                            pActiveDocument.TransactionCancel(true);
                        }
                    }
                    finally
                    {
                        docs.CloseAll(false, true);

                        pRedline.Cursor = storedCursor;
                    }

                    // True means a paste was attempted with an existing file, even if it failed
                    // and was cancelled above.
                    return true;
                }

            }

            return false;
        }
    }
}
