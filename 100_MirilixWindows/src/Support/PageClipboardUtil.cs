using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// Page Clipboard utilities
    /// </summary>
    public static class PageClipboardUtil
    {
        #region Clipboard Data

        // page clipboard data wrapper (only used internally)
        [Serializable]
        public class PageClipboardData
        {
            /// <summary>
            /// This clipboard format name links CopyPages, CanPastePages and PastePages; all three
            /// must use the same value.
            /// </summary>
            public const string NAME = "Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData";
            private string m_sData;

            public PageClipboardData(string pData)
            {
                m_sData = pData;
            }

            public string Data { get { return m_sData; } }
        }

        private const string KEY_CUT_PAGES_MSG = "CutPagesMsg";
        /// <summary>
        /// Cache used by CanPastePages when pForceCheck is false.
        /// </summary>
        private static DateTime _lastPastePagesCheck = DateTime.MinValue;
        private static bool _cachedCanPastePages = false;

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies selected pages and returns data bundle.
        /// </summary>
        /// <param name="pActiveDocument">Document from which pages are to be copied.</param>
        /// <param name="pSelectedPages">List of pages to be copied.</param>
        /// <returns>Copied pages data.</returns>
        public static string GetCopyPageData(Document pActiveDocument, List<int> pSelectedPages)
        {
            // Returns null, and writes no file, for a null document or an empty or null page list.
            if ((pActiveDocument != null) && (pSelectedPages != null && pSelectedPages.Count > 0))
            {
                var control = Redline.Core.ParentWindow as Control;
                var cursor = control.Cursor;
                Document clone = null;
                try
                {
                    control.Cursor = Cursors.WaitCursor;

                    clone = Redline.Core.Documents.CreateTempDocument("CopyBuffer.pdf");
                    clone.DocCatalog.Pages.Insert(1, pActiveDocument, pSelectedPages);            //Place a copy of the selected pages in the beginning
                    // Index 0 is deleted after the insert, so only the inserted pages remain in
                    // the buffer document.
                    var indexes = new List<int> { 0 };
                    List<int> deletesPages;
                    clone.DocCatalog.Pages.Delete(indexes, false, out deletesPages);

                    // The buffer path is fixed, so each copy overwrites the file an earlier
                    // clipboard entry points to.
                    var appDataFolder = Path.Combine(Path.GetTempPath(), "Mirilix Software");
                    if (!Directory.Exists(appDataFolder))
                        Directory.CreateDirectory(appDataFolder);
                    var filePath = Path.Combine(appDataFolder, "CopyBuffer.pdf");

                    clone.SaveAs(filePath, Document.SaveTypeEnum.FullSave);

                    // The layout is "bufferPath\nsourceFileName\nPages:i:j:k". PastePages reads
                    // only the first line.
                    var dataSb = new StringBuilder();
                    dataSb.Append(filePath);
                    dataSb.Append('\n');
                    dataSb.Append(pActiveDocument.FileName);
                    dataSb.Append('\n');
                    //separate page indexes with ':'
                    dataSb.Append("Pages");
                    foreach (var index in pSelectedPages)
                    {
                        dataSb.Append(':');
                        dataSb.Append(index);
                    }

                    return dataSb.ToString();
                }
                finally
                {
                    // The temporary clone is closed once saved; pasting reopens the file on disk.
                    if (clone != null)
                        Redline.Core.Documents.Close(clone, false, false);
                    // The cursor is restored even when the save throws.
                    control.Cursor = cursor;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies selected pages to the clipboard.
        /// </summary>
        /// <param name="pActiveDocument">Document from which pages are to be copied.</param>
        /// <param name="pSelectedPages">List of pages to be copied.</param>
        /// <returns></returns>
        public static bool CopyPages(Document pActiveDocument, List<int> pSelectedPages)
        {
            string copyData = GetCopyPageData(pActiveDocument, pSelectedPages);

            if (!string.IsNullOrEmpty(copyData))
            {
                Clipboard.SetDataObject(new DataObject(PageClipboardData.NAME, new PageClipboardData(copyData)), true);

                // CanPastePages checks against the Clipboard every 5 seconds, but we just set data to the Clipboard.
                // So, we will update the cached values to true and return true here.
                _lastPastePagesCheck = DateTime.Now;
                _cachedCanPastePages = true;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Cuts the selected pages.
        /// </summary>
        /// <param name="pActiveDocument">Document from which pages are to be cut.</param>
        /// <param name="pSelectedPages">List of pages to be cut.</param>
        /// <param name="inputManager"></param>
        public static bool CutPages(Document pActiveDocument, List<int> pSelectedPages, Windows.View.Input.InputManager inputManager)
        {
            //Clear Selection
            inputManager.SetDefaultInteraction();

            // Selection is cleared before the checks, so it is cleared even when nothing is cut.
            if (pActiveDocument != null)
            {
                if (pSelectedPages != null && pSelectedPages.Count > 0)
                {
                    
                    StringBuilder dialogTxt = new StringBuilder();
                    dialogTxt.Append(Core.Localization.CoreLoc.Translated.StrAreYouSureYouWantToCutPages);
                    dialogTxt.Append("\r\n\r\n'");
                    dialogTxt.Append(Path.GetFileName(pActiveDocument.FileName));
                    dialogTxt.Append("'\r\n\r\n    ");
                    dialogTxt.Append(Core.Localization.CoreLoc.Translated.StrPages);
                    dialogTxt.Append(" : ");
                    dialogTxt.Append(Core.Utilities.PageRangeHelper.ParsePageListToRanges(pSelectedPages, "", ""));
                    dialogTxt.Append("\r\n\r\n");
                    // The confirmation goes through the show-again manager under
                    // KEY_CUT_PAGES_MSG.
                    if (Redline.Core.DialogShowAgainManager.ShowDialog(Mirilix.Windows.Dialogs.DialogQuestion.DialogQuestionEnum.OK_Cancel,
                                                                       Mirilix.Windows.Dialogs.DialogMessage.DialogMessageEnum.Msg,
                                                                       Core.Localization.CoreLoc.Translated.StrCutPagesTitle, 
                                                                       dialogTxt.ToString(), KEY_CUT_PAGES_MSG) == DialogResult.OK)
                    {
                        // Pages are deleted only after the copy succeeded, so a cut never removes
                        // pages without a buffer on the clipboard.
                        if (CopyPages(pActiveDocument, pSelectedPages))
                        {
                            // Deleting pages shifts page indexes, so measurements referencing
                            // "Page Index" are updated. The finally block also ends the
                            // transaction when the delete throws, and it runs after the return
                            // inside the try.
                            pActiveDocument.TransactionStart(Core.Localization.CoreLoc.Translated.StrCutPagesTitle, PDF.DocTransRebuildEnum.FullReBuild, null);
                            try
                            {
                                List<int> deletedPages;
                                pActiveDocument.DocCatalog.Pages.Delete(pSelectedPages, false, out deletedPages);
                                return true;
                            }
                            finally
                            {
                                MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(pActiveDocument, "Page Index");
                                pActiveDocument.TransactionEnd();
                            }
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Determines if pages can be pasted.
        /// </summary>
        /// <param name="pForceCheck">Forces a check against the Clipboard.</param>
        /// <returns>True, if the Clipboard has page copy data; else false.</returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static bool CanPastePages(bool pForceCheck = true)
        {
            try
            {
                // The default is true, so callers wanting the cached value must pass false. A
                // forced check does not update the cache.
                if (pForceCheck)
                {
                    return Clipboard.ContainsData(PageClipboardData.NAME);
                }

                // We still want fast exit from the CommandCanExecute methods, so only check the Clipboard if it's been more than 5 seconds since the last check.
                if ((DateTime.Now - _lastPastePagesCheck).TotalSeconds < 5)
                {
                    // Within 5 seconds of the last check, the cached value is returned without
                    // touching the clipboard.
                    return _cachedCanPastePages;
                }

                _cachedCanPastePages = Clipboard.ContainsData(PageClipboardData.NAME);
                _lastPastePagesCheck = DateTime.Now;
                return _cachedCanPastePages;

            }
            catch (Exception e)
            {//Under 32-bit OS, for certain exception, it was treated as ApplicationException that cannot be handled by C# exception handling mechanism.
                // Any failure, including corrupted-state exceptions allowed by the attribute,
                // reports the error and returns false, leaving the cache unchanged.
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Pastes pages.
        /// </summary>
        /// <param name="pActiveDocument">Document in which pages are to be pasted.</param>
        /// <param name="pPageIndex">Page index where pasted pages are to be inserted.</param>
        /// <param name="inputManager"></param>
        /// <returns>True, if pages successfully pasted; else false.</returns>
        public static bool PastePages(Document pActiveDocument, int pPageIndex, Windows.View.Input.InputManager inputManager)
        {
            if (Clipboard.ContainsData(PageClipboardData.NAME))
            {
                // Finding the data here refreshes the cache the same way a copy does.
                _cachedCanPastePages = true;
                _lastPastePagesCheck = DateTime.Now;
                var data = Clipboard.GetData(PageClipboardData.NAME) as PageClipboardData;
                string copyData = data.Data;
                int pageCount;
                string fileName;
                return PastePages(pActiveDocument, pPageIndex, copyData, Core.Localization.CoreLoc.Translated.StrFeaturePastePages, out pageCount, out fileName, inputManager);
            }

            return false;
        }

        /// <summary>
        /// Pastes pages.
        /// </summary>
        /// <param name="pActiveDocument">Document in which pages are to be pasted.</param>
        /// <param name="pPageIndex">Page index where pasted pages are to be inserted.</param>
        /// <param name="pCopyData"></param>
        /// <param name="pTransaction"></param>
        /// <param name="pPageCount"></param>
        /// <param name="pFileName"></param>
        /// <param name="inputManager"></param>
        /// <returns>True, if pages successfully pasted; else false.</returns>
        public static bool PastePages(Document pActiveDocument, int pPageIndex, string pCopyData, String pTransaction, out int pPageCount, out string pFileName, Windows.View.Input.InputManager inputManager)
        {
            // Out values are set before any return: -1 and null when no document is given.
            pPageCount = -1;
            pFileName = null;
            
            //Clear Selection
            inputManager.SetDefaultInteraction();
                
            if (pActiveDocument != null)
            {
                // Only the first line, the buffer file path, is used. pFileName therefore receives
                // that path, not the source document name.
                var data = pCopyData.Split('\n');
                pFileName = data[0];

                // When the buffer file no longer exists, for example after temp cleanup, nothing
                // is pasted and false is returned.
                if (File.Exists(pFileName))
                {
                    //load the copy buffer
                    var documents = new Documents(null);
                    try
                    {
                        PDF.Documents.DocumentOpenResultEnu results;

                        var copyDoc = documents.Open(pFileName, out results);

                        pPageCount = copyDoc.DocCatalog.Pages.Count;

                        pActiveDocument.TransactionStart(pTransaction, PDF.DocTransRebuildEnum.FullReBuild, null);
                        pActiveDocument.DocCatalog.Pages.Insert(pPageIndex + 1, copyDoc, false, false, false, true);
                        // The measurement update runs inside the transaction, before it ends.
                        MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(pActiveDocument, "Page Index");
                        pActiveDocument.TransactionEnd();
                    }
                    catch (Exception e)
                    {
                            PDFUtil.Report.Err(e);
                            pActiveDocument.TransactionCancel(true);
                            return false;
                    }
                    finally
                    {
                        documents.CloseAll(false);
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
