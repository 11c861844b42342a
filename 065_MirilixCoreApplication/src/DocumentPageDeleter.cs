/*
 * Deletes a list of pages from a document inside its own transaction; a failure is reported,
 * cancels the transaction and is rethrown to the caller.
 */
using Mirilix.Core.Application.Properties;
using DradeZa;
using DradeZa.Util;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Application
{
    public static class DocumentPageDeleter
    {
        public static void DeletePages(Document pDoc, List<int> pPages, bool pTempDelete, bool pAllowAllPagesToBeDeleted = false, bool pBypassAllowEdits = true)
        {
            pDoc.TransactionStart(Resources.StrDeletePages, DocTransRebuildEnum.doc);
            try
            {
                // The out result of the delete is discarded.
                pDoc.DocCatalog.Pages.Delete(pPages, pTempDelete, out _, pAllowAllPagesToBeDeleted, pBypassAllowEdits);
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                pDoc.TransactionCancel(true);
                throw;
            }
            finally
            {
                // The transaction is ended on every path, including after the cancel in the catch
                // block.
                pDoc.TransactionEnd();
            }
        }
    }
}
