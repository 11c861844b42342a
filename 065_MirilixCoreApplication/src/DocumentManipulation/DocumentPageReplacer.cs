/*
 * Replaces pages of a destination document with pages from a source document inside one
 * transaction, reporting progress and checking a cancellation token at fixed points. ReplacePages
 * either swaps only the content of the target pages in place, or deletes them through
 * DocumentPageDeleter and inserts the source pages where the first one stood, optionally carrying
 * the old tags onto the new pages. Unless it returns early, it then posts the pages-changed
 * callback through the worker invoker, after the transaction has ended or been cancelled.
 */
using Mirilix.Core.Application.Properties;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.APreferences;
using DradeZa.Dependencies;
using DradeZa.Tags;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Mirilix.Core.Application.DocumentManipulation
{
    public class DocumentPageReplacer
    {
        /// <summary>
        /// Called at the end with the document context, the first replaced page index and false.
        /// </summary>
        private Action<IDocumentContextCore, int, bool> _pagesChangedAction;

        /// <summary>
        /// Maps the destination document to the context handed to the pages-changed callback.
        /// </summary>
        private Func<Document, IDocumentContextCore> _getDocumentContextFunction;

        /// <summary>
        /// Read only by ReportProgressAndCheckCancellation, at 0.1 and, in the full-page path, at
        /// 0.2; the replace, delete and insert steps don't consult it.
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Takes a progress fraction and a status message, and runs on whatever thread calls
        /// ReplacePages.
        /// </summary>
        private Action<float, string> _progressCallback;

        public DocumentPageReplacer(Action<IDocumentContextCore, int, bool> pPagesChangedAction, Func<Document, IDocumentContextCore> pGetDocumentContextFunction, CancellationToken pToken, Action<float, string> pProgressCallback)
        {
            _pagesChangedAction = pPagesChangedAction;
            _getDocumentContextFunction = pGetDocumentContextFunction;
            _cancellationToken = pToken;
            _progressCallback = pProgressCallback;
        }

        /// <summary>
        /// Returns false on bad arguments, cancellation or an exception, which is reported, not
        /// rethrown. The first entry of pReplacePages is both the insertion point and the index
        /// sent to the callback. For example, replacing [4, 5, 6] with two source pages deletes
        /// pages 4 to 6, then inserts the new pages at 4 and 5.
        /// </summary>
        public bool ReplacePages(Document pDestDoc, List<int> pReplacePages, Document pSrcDoc, List<int> pInsertPages, bool pPageContentOnly, int pProgressID, bool shouldProtectTags = false)
        {
            bool success = true;
            try
            {
                // The transaction opens before the argument checks, so the early returns still
                // pass through the finally block that ends or cancels it.
                pDestDoc.TransactionStart(Resources.StrReplacePages, DocTransRebuildEnum.doc);
                if (pDestDoc == null || pReplacePages == null || pReplacePages.Count == 0 || pSrcDoc == null || pInsertPages == null || pInsertPages.Count == 0)
                {
                    return false;
                }
                // Taken before deletion, because deleting shifts the later pages down.
                int insertIndex = pReplacePages[0];
                if (!ReportProgressAndCheckCancellation(0.1f, Resources.StrDeletePages))
                {
                    pDestDoc.TransactionCancelInvoke(Factory.Worker.GetInvoker(), true);
                    return false;
                }
                // Content-only mode keeps the destination pages where they are, and posts a
                // document rebuild only when the library reports a change.
                if (pPageContentOnly)
                {
                    bool pDocChanged;
                    pDestDoc.DocCatalog.Pages.ReplaceContent(pReplacePages, pSrcDoc, pInsertPages, pProgressID, out pDocChanged);
                    if (pDocChanged)
                    {
                        Factory.Worker.GetInvoker().Invoke(new Handler(delegate
                        {
                            Factory.Worker.RebuildDocEvent(pDestDoc, null);
                        }));
                    }
                }
                else
                {
                    // Tags are captured only when asked for and at least one destination page is
                    // tagged. This must happen before the delete removes those pages.
                    bool protectTags = shouldProtectTags && pDestDoc.DocCatalog.Pages.Any((Page page) => page.HasTags());
                    List<List<Tag>> replacedPageTags = protectTags ? pReplacePages.Select((int index) => pDestDoc.DocCatalog.Pages[index].Tags).ToList() : null;
                    if (!ReportProgressAndCheckCancellation(0.2f, Resources.StrDeletePages))
                    {
                        pDestDoc.TransactionCancelInvoke(Factory.Worker.GetInvoker(), true);
                        return false;
                    }
                    // DeletePages opens its own nested transaction. Allowing every page to go lets
                    // the whole destination be replaced, since the insert follows at once.
                    DocumentPageDeleter.DeletePages(pDestDoc, pReplacePages, pTempDelete: false, pAllowAllPagesToBeDeleted: true, pBypassAllowEdits: false);
                    _progressCallback(0.33f, string.Format(Resources.StrInsertingPagesFromX, Path.GetFileName(pSrcDoc.BaseFileName)));
                    pDestDoc.DocCatalog.Pages.Insert(insertIndex, pSrcDoc, pInsertPages, pCopyBookmarks: false, pCopyFileAttach: false, pMergeDocProp: false, pMergeLayers: false, pUseFileNameAsPageLabel: false, pProgressID);
                    if (replacedPageTags != null)
                    {
                        // Reapplying tags by position reads replacedPageTags[i] for each inserted page that has
                        // a matching replaced page; any further inserted pages keep their own tags.
                        for (int i = 0; i < pInsertPages.Count && i < replacedPageTags.Count; i++)
                        {
                            // With insertIndex 4 and i = 1, page 5 loses its own tags and takes
                            // those of the second replaced page.
                            int pageIndex = insertIndex + i;
                            pDestDoc.DocCatalog.Pages[pageIndex].DeleteTags();
                            pDestDoc.DocCatalog.Pages[pageIndex].AddTags(replacedPageTags[i]);
                        }
                    }
                }
                _progressCallback(0.99f, Resources.StrFinishing);
                success = true;
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                success = false;
            }
            finally
            {
                // Commit on success; after an exception the transaction is cancelled through the
                // worker invoker.
                if (success)
                {
                    pDestDoc.TransactionEnd();
                }
                else
                {
                    pDestDoc.TransactionCancelInvoke(Factory.Worker.GetInvoker(), true);
                }
            }
            // Posted only after the transaction is closed, so the callback sees the final page
            // state.
            Factory.Worker.GetInvoker().Invoke(new Handler(delegate
            {
                _pagesChangedAction(_getDocumentContextFunction(pDestDoc), pReplacePages[0], arg3: false);
            }));
            return success;
        }

        /// <summary>
        /// When cancellation was requested, returns false without reporting; otherwise reports the
        /// progress and returns true.
        /// </summary>
        private bool ReportProgressAndCheckCancellation(float pProgress, string pMessage)
        {
            if (_cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            _progressCallback(pProgress, pMessage);
            return true;
        }
    }
}
