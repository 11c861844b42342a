/*
 * Manages one document's page list: a PDFPages tree in PDFPagesRoot plus a lookup from pointer
 * hash to Page. Delete, Move, Insert, ReplaceContent and CopyBlank each take the document write
 * lock, change the tree, adjust page labels, outlines and named destinations, then reindex and
 * raise Documents events. CopyPages copies source pages and the objects they reach in phases:
 * collect pointers, add each clone as a new object, remap pointers, then group the pages into
 * nodes of PAGES_PER_LEVEL. GetSummedSize fills a layout cache that GetPageOffset reads, and
 * Reindex clears that cache.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.HeaderFooter;
using DradeZa.OptionalContent;
using DradeZa.Outlines;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Sequences;
using DradeZa.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa
{
	using DradeZa.Annotations.Status;
	using DradeZa.Flags;
	using Mirilix.Types.Core;
	using Mirilix.Types.Core.Enums;

	/// <summary>
	/// Count, enumeration and both indexers forward to PDFPagesRoot, so they only work after one of
	/// the Initialize overloads has set it.
	/// </summary>
	public class Pages : IEnumerable<Page>
	{
		/// <summary>
		/// CopyPages groups copied pages into intermediate page-tree nodes of at most this many
		/// pages; for example, 30 pages become nodes of 12, 12 and 6.
		/// </summary>
		private const int PAGES_PER_LEVEL = 12;

		/// <summary>
		/// Keyed by PDFXRefPtr.HashCode. AddPageRef fills it, GetPage reads it, and a permanent
		/// Delete removes entries. Two pointers with the same HashCode share one slot, and the last
		/// AddPageRef wins.
		/// </summary>
		private Dictionary<long /*PDFXRefPtr hash*/, Page> m_oPageHash = null;

		/// <summary>
		/// Document and PDFPagesRoot stay null until Initialize runs. The cached summed height
		/// starts at -1, which GetSummedSize treats as not yet computed.
		/// </summary>
		internal Pages()
		{
			Document = null;
			PDFPagesRoot = null;
			m_oPageHash = new Dictionary<long, Page>();
			m_fCachedSummedHeight = -1;
			m_eCachedSummedSizeLayout = PageLayoutEnum.DefaultLayout;
		}

		/// <summary>
		/// Starts an empty page tree under pParent and takes the owning document from it.
		/// </summary>
		internal void Initialize(DocObject pParent)
		{
			Document = pParent.Document;
			PDFPagesRoot = new PDFPages(pParent);
		}

		/// <summary>
		/// Builds the root from an existing pages dictionary, and hands pIndex by reference
		/// straight to the PDFPages constructor.
		/// </summary>
		internal void Initialize(DocObject pParent, PDFDictionary pDict, ref int pIndex)
		{
			Document = pParent.Document;
			PDFPagesRoot = new PDFPages(pParent, pDict, ref pIndex);
		}

		/// <summary>
		/// Only the root tree is disposed; the pointer lookup and the layout cache are left as they
		/// are.
		/// </summary>
		public void Dispose()
		{
			PDFPagesRoot.Dispose();
		}

		internal PDFPages PDFPagesRoot { get; private set; }
		public Document Document { get; private set; }

		/// <summary>
		/// Consults only m_oPageHash, not PDFPagesRoot. A page that never went through AddPageRef,
		/// or was permanently deleted, yields null, as does a null pointer.
		/// </summary>
		internal Page GetPage(PDFXRefPtr pPtr)
		{
			if (pPtr == null) return null;

			var key = pPtr.HashCode;
			if (m_oPageHash.ContainsKey(key))
			{
				return m_oPageHash[key];
			}

			return null;
		}

		/// <summary>
		/// Turns a typed page reference into a zero-based index. It first tries an exact page-label
		/// match, then falls back to the first run of digits minus one. For example, "Page 12a"
		/// gives 11, and "iv" with no matching label gives -1. Any exception, including a null
		/// argument reaching Trim, also yields -1.
		/// </summary>
		public int FindPageIndex(string pPageLabel)
		{
			try
			{
				pPageLabel = pPageLabel.Trim();

				// Wrapping the text in parentheses skips the label search, so "(3)" always means
				// the third physical page and gives index 2, even when a page is labelled "3".
				if (!(pPageLabel.StartsWith("(") && pPageLabel.EndsWith(")")) && Document.DocCatalog.HasPageLabels)
				{
					foreach (var eachPage in this)
					{
						var pageLabel = eachPage.PageLabel(false);
						if (pageLabel != null && pageLabel == pPageLabel)
						{
							return eachPage.Index;
						}
					}
				}

				var sbNum = new StringBuilder();

				var bFoundDigit = false;
				// Only the first contiguous digit run is collected: "A3-7" yields "3" and stops at
				// the dash.
				foreach (var eachChar in pPageLabel)
				{
					if (char.IsDigit(eachChar) && !bFoundDigit)
					{
						bFoundDigit = true;

						sbNum.Append(eachChar);
					}
					else if (bFoundDigit)
					{
						if (!char.IsDigit(eachChar))
							break;

						sbNum.Append(eachChar);
					}
				}

				var iNum = -1;

				// TryParse fails on an empty string (no digits) and on runs too large for int,
				// such as "99999999999", and both give -1. "0" parses and is decremented to -1 as
				// well.
				if (int.TryParse(sbNum.ToString(), out iNum))
				{
					iNum--;
				}
				else
				{
					iNum = -1;
				}

				return iNum;
			}
			catch {}

			return -1;
		}

		/// <summary>
		/// Overwrites any page already registered under the same pointer hash.
		/// </summary>
		internal void AddPageRef(Page pPage)
		{
			m_oPageHash[pPage.PDFXRefPtr.HashCode] = pPage;
		}

		public bool GetPageIndex(string pPageLable, out int pPageIndex)
		{
			return PDFPagesRoot.GetPageIndex(pPageLable, out pPageIndex);
		}

		/// <summary>
		/// Removes the listed page indices. It returns false with nothing changed when the list is
		/// empty, when it covers the whole page count and pAllowAllPages is false, or when the
		/// security flags refuse assembly or editing. A failure on one page is logged and added to
		/// pPagesWithErrors, and the loop goes on. A failure outside that loop is logged with the
		/// names of any null members and then rethrown. With pTemporaryDelete the lookup entry,
		/// named destinations and hyperlink actions are kept, and so are labels unless
		/// pDeleteLabels is set.
		/// </summary>
		public bool Delete(List<int> pPages, bool pTemporaryDelete, out List<int> pPagesWithErrors, 
			bool pAllowAllPages = false, bool pBypassAllowEdits = true, bool pDeleteLabels = false, Action<double> pProgressEvent = null)
		{
			pPagesWithErrors = new List<int>();

			// EnterWriteLock is outside the try, so the finally block that calls ExitWriteLock
			// only runs once the lock is actually held.
			Document.EnterWriteLock();

			try
			{
				// Counts are compared, not distinct indices. In a 3-page document a list of three
				// entries is refused even if two of them repeat.
				if (pPages.Count == 0 || (pPages.Count >= PDFPagesRoot.Count && !pAllowAllPages) || !Document.DocSecurityFlags.GetCanAssembleOrEditDocument(pBypassAllowEdits))
					return false;

				// Listeners are told before any page changes, while every listed index still
				// points at its page.
				Document.Documents.DoBeforeDeletePages(Document, pPages);

				if (Document.DocCatalog.Outline != null)
				{
					Document.DocCatalog.Outline.RebuildOutlineItemDestinations();
				}

				var hashNamedDestDelete = new HashSet<string>();

				// Inverts the named-destination table into page → names, so each deleted page can
				// find its destinations directly. Destinations with no resolved page are left out.
				var dictPageToNamedDest = new Dictionary<Page, List<string>>();
				var dictNamedDests = Document.DocCatalog.GetNamedDestinations();
				foreach (var destName in dictNamedDests.Keys)
				{
					if (dictNamedDests[destName].Page != null)
					{
						if (!dictPageToNamedDest.ContainsKey(dictNamedDests[destName].Page))
							dictPageToNamedDest.Add(dictNamedDests[destName].Page, new List<string>());

						dictPageToNamedDest[dictNamedDests[destName].Page].Add(destName);
					}
				}

				// Sort and Reverse change the caller's list in place. After the call, pPages is in
				// descending order, and that order is what DeletePageLabels and DoPagesDeleted
				// receive.
				pPages.Sort();
				pPages.Reverse(); // start at the end or the indexes will be off

				foreach (var pageIndex in pPages)
				{
					try
					{
						// An index with no page is skipped silently and is not reported in
						// pPagesWithErrors.
						var page = PDFPagesRoot[pageIndex];
						if (page == null)
							continue;

						// Only permanent deletes collect destinations, drop hyperlink actions and
						// unregister the page. Move relies on a temporary delete leaving these
						// alone, because it reinserts the same Page objects afterwards.
						if (!pTemporaryDelete)
						{
							if (dictPageToNamedDest.ContainsKey(page))
							{
								foreach (var destName in dictPageToNamedDest[page])
								{
									hashNamedDestDelete.Add(destName);
								}
							}

							foreach (var annot in page.Annotations)
							{
								var hyperlink = annot as AnnotationHyperlink;
								if (hyperlink != null && Document.DocCatalog.BSIActions != null)
								{
									//if annotation gets deleted, also delete related hyperlink if there are no other annotations that use it
									var action = Document.DocCatalog.BSIActions.FindAction(hyperlink.ActionClick);
									if (action != null)
										Document.DocCatalog.BSIActions.DeleteAction(action);
								}
							}

							// After this, GetPage no longer finds the page by its pointer.
							m_oPageHash.Remove(page.PDFXRefPtr.HashCode);
						}

						// Both modes end in Page.Delete; the flag tells the page which kind of
						// removal this is.
						page.Delete(pTemporaryDelete);
					}
					catch (Exception err)
					{
						// The index is recorded and the loop continues with the next page, so a
						// partial delete still reaches the relabel and event steps.
						pPagesWithErrors.Add(pageIndex);
						var msg = "Error deleting page " + pageIndex;
						PDFUtil.Report.Err(err, msg);
						var fileName = Path.GetFileName(Document.FileName);
						PDFUtil.Report.Log("File name: " + fileName);
						var analytics = UtilitiesFactory.Worker?.GetAnalytics();
						analytics?.HandledException(err, msg);
					}
				}

				// delete temporary pages don't recalculate labels!!
				if (!pTemporaryDelete || pDeleteLabels)
				{
					// Labels are removed for the descending index list. Reindex then renumbers the
					// remaining pages and clears the layout cache. Named destinations are deleted
					// last, once the indices are final.
					Document.DocCatalog.DeletePageLabels(pPages);
					Reindex();

					if (hashNamedDestDelete.Count > 0)
					{
						Document.DocCatalog.DeleteNamedDestinations(hashNamedDestDelete, pProgressEvent);
					}
				}

				// Both checks are needed: HasJavaScriptContext and a non-null JavaScriptContext
				// must hold before JSDoc fields are cleared.
				if (Document.HasJavaScriptContext && Document.JavaScriptContext != null)
					Document.JavaScriptContext.JSDoc.ClearFields();

				// Raised after temporary deletes too, and also when some pages failed, with the
				// list in descending order.
				Document.Documents.DoPagesDeleted(Document, pPages);

				return true;
			}
			catch (Exception err)
			{
				// Builds a diagnostic such as "null:Document.Documents_null:Document.DocCatalog",
				// so the log shows which members were missing when the exception happened.
				var info = new StringBuilder();
				if (Document == null)
				{
					info.Append("null:Document");
				}
				else
				{
					if (Document.Documents == null)
						info.Append("null:Document.Documents");

					if (Document.DocCatalog == null)
						info.Append("_null:Document.DocCatalog");

					if (Document.DocSecurityFlags == null)
						info.Append("_null:Document.DocSecurityFlags");

					if (Document.JavaScriptContext != null && Document.JavaScriptContext.JSDoc == null)
						info.Append("_null:Document.JavaScriptContext.JSDoc");
				}

				if (PDFPagesRoot == null)
					info.Append("_null:PDFPagesRoot");

				var infoStr = info.ToString();

				PDFUtil.Report.Err(err, $"Error deleting page - {infoStr}");

				var analytics = UtilitiesFactory.Worker?.GetAnalytics();
				analytics?.HandledException(err, infoStr);

				// The bare throw keeps the original stack trace, and the finally below still
				// releases the lock.
				throw;
			}
			finally
			{
				Document.ExitWriteLock();
			}
		}

		/// <summary>
		/// Moves the selected pages so that they follow page pMoveAfterIndex; -1 puts them first.
		/// It removes the pages with a temporary Delete and splices the same Page objects back in
		/// at the adjusted position. Example with 5 pages, moving [0,1] after 3: the insert index
		/// becomes 4, drops to 2 for the two removed pages below it, and the order ends as
		/// 2,3,0,1,4.
		/// </summary>
		public bool Move(int pMoveAfterIndex, List<int> pSelectedPages, bool pMoveOutlines)
		{
			var iMoveAfterIndex = pMoveAfterIndex;

			Document.EnterWriteLock();

			try
			{
				// try to exit early
				if (PDFPagesRoot.Count <= 1 || pSelectedPages == null || pSelectedPages.Count == 0)
					return false;

				// The selection counts as continuous only if it is ascending and consecutive:
				// [2,3,4] passes, while [2,4] and [4,3] do not.
				var iLast = pSelectedPages[0];
				var bContinuous = true;
				foreach (var pagenum in pSelectedPages)
				{
					if (iLast != pagenum)
					{
						bContinuous = false;
						break;
					}
					iLast++;
				}

				// A continuous block dropped right after its own predecessor or inside itself
				// would not move, so false is returned. For [2,3,4], an index of 1 to 4 returns
				// false, while 5 goes ahead.
				if (bContinuous && pMoveAfterIndex + 1 >= pSelectedPages[0] && pMoveAfterIndex <= pSelectedPages[pSelectedPages.Count - 1])
					return false;

				pMoveAfterIndex += 1;

				// The outline receives the insertion index before it is lowered for the removed
				// pages.
				if (Document.DocCatalog.Outline != null & pMoveOutlines)
				{
					Document.DocCatalog.Outline.RebuildOutlineItemDestinations();
					Document.DocCatalog.Outline.MoveOutlineBasedOnPageIndices(pMoveAfterIndex, pSelectedPages);
				}

				var listP = new List<Page>();

				// Walking backwards while inserting at 0 keeps listP in the same order as
				// pSelectedPages. Each selected index below the insertion point lowers it by one,
				// because that page will be gone when the insert happens.
				for (var i = pSelectedPages.Count - 1; i >= 0; --i)
				{
					var pageIndex = pSelectedPages[i];

					if (pageIndex < pMoveAfterIndex)
						--pMoveAfterIndex;

					listP.Insert(0, PDFPagesRoot[pageIndex]);
				}

				// A temporary delete keeps lookup entries, destinations and labels. Passing false
				// for pBypassAllowEdits goes through the stricter edit check. This call also sorts
				// pSelectedPages descending in place, so the label move and event below see that
				// order. The return value and the error list are not used.
				Delete(pSelectedPages, true, out var pagesWithErrors, false, false);

				// A fresh PDFPages under the catalog carries the removed Page objects so
				// InsertPages can splice them in as one group.
				var newPDFPages = new PDFPages(Document.DocCatalog);
				var listAddedPages = new List<Page>();

				foreach (var eachPage in listP)
				{
					newPDFPages.AddPage(eachPage);
					listAddedPages.Add(eachPage);
				}

				PDFPagesRoot.InsertPages(pMoveAfterIndex, newPDFPages);
				// Labels move using the caller's original pMoveAfterIndex, not the adjusted
				// insertion index.
				Document.DocCatalog.MovePageLabels(iMoveAfterIndex, pSelectedPages);
				Reindex();
				Document.Documents.DoPagesInserted(Document, listAddedPages);

				var pageInserts = new List<Page>();
				for (var i = 0; i < pSelectedPages.Count; i++)
				{
					pageInserts.Add(PDFPagesRoot[pMoveAfterIndex + i]);
				}

				return true;
			}
			finally
			{
				Document.ExitWriteLock();
			}
		}


		/// <summary>
		/// Inserts pPageCount blank pages of the given size at pPageIndex. Inches become points at
		/// 72 per inch, so 8.5 × 11 becomes 612 × 792. With a count of zero or less, no page is
		/// created and false is returned, though the outline destinations have already been rebuilt
		/// by then.
		/// </summary>
		public bool Insert(int pPageIndex, float pWidthInch, float pHeightInch, int pPageCount, Page.PageStyleEnum pPageStyle,
			PDFBitmap pPDFBmp = null, ImageTypeEnum pImageType = ImageTypeEnum.None)
		{
			Document.EnterWriteLock();

			try
			{
				if (Document.DocCatalog.Outline != null)
				{
					Document.DocCatalog.Outline.RebuildOutlineItemDestinations();
				}

				var newpages = false;
				var newPages = new PDFPages(Document);
				// Each blank page is created into newPages, which is the container spliced into
				// the root afterwards.
				for (var i = 1; i <= pPageCount; i++)
				{
					Page.CreateBlankPage(Document, newPages, pWidthInch * 72, pHeightInch * 72, pPageStyle, pPDFBmp, pImageType);

					newpages = true;
				}

				// The event list is read back from the root after the insert, so it holds the
				// pages at their final indices.
				if (newpages)
				{
					PDFPagesRoot.InsertPages(pPageIndex, newPages);

					Document.DocCatalog.InsertPageLabel(pPageIndex, pPageCount);

					var pageList = new List<Page>();
					for (var i = 0; i < pPageCount; i++)
					{
						pageList.Add(PDFPagesRoot[pPageIndex + i]);
					}
					Document.Documents.DoPagesInserted(Document, pageList);

					return true;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				Document.ExitWriteLock();
			}
		}

		/// <summary>
		/// Copies every page of the source. The page map produced by the fuller overload is
		/// discarded.
		/// </summary>
		public bool Insert(int pPageIndex, Document pSourceDoc, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID = -1, bool bCheckDigSig = true)
		{
			return Insert(pPageIndex, pSourceDoc, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, out var mapSourcePageToNewPage, null, bCheckDigSig);
		}

		public bool Insert(int pPageIndex, Document pSourceDoc, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID, out UpdateHyperlinkPageMap mapSourcePageToNewPage, List<DestinationInfo> pOutlineItemsToPostProcess, bool bCheckDigSig = true)
		{
			var srcPages = new List<int>();
			var cntPages = pSourceDoc.DocCatalog.Pages.Count;
			// Builds the index list 0 … Count-1 of the source.
			for (var i = 0; i < cntPages; ++i)
				srcPages.Add(i);

			return Insert(pPageIndex, pSourceDoc, srcPages, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, 0, out mapSourcePageToNewPage, pOutlineItemsToPostProcess, bCheckDigSig);
		}

		/// <summary>
		/// Inserts the given pages of pSourceDoc at pPageIndex (-1: after the last page), with their
		/// bookmarks when keepBookmarks, and with loadPages loads the inserted pages at once.
		/// </summary>
		public bool Insert(int pPageIndex, Document pSourceDoc, IEnumerable<int> pSourcePageIndices, bool keepTags, bool keepBookmarks, bool embedFonts, bool loadPages, bool ignorePageTransform, int processID)
		{
			var sourcePages = new List<int>(pSourcePageIndices);
			// -1 is resolved against Count before inserting, because Count grows afterwards. With
			// 10 pages and 3 inserted at -1, insertAt is 10 and pages 10–12 are loaded.
			var insertAt = pPageIndex == -1 ? Count : pPageIndex;
			// File attachments, document properties, layers and file-name labels are all turned
			// off here; keepBookmarks maps to pCopyBookmarks.
			if (!Insert(pPageIndex, pSourceDoc, sourcePages, keepBookmarks, false, false, false, false, processID))
				return false;

			if (loadPages)
			{
				// The i < Count bound stops the load loop at the end of the document even if fewer
				// pages arrived than were requested.
				for (var i = insertAt; i < insertAt + sourcePages.Count && i < Count; ++i)
					this[i].LoadPage(processID);
			}
			return true;
		}

		public bool Insert(int pPageIndex, Document pSourceDoc, List<int> pSourcePageIndices, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID = -1, bool bCheckDigSig = true)
		{
			return Insert(pPageIndex, pSourceDoc, pSourcePageIndices, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, 0, out var mapSourcePageToNewPage, null, bCheckDigSig);
		}

		/// <summary>
		/// Main insert. CopyPages clones the source pages into this document, the result is spliced
		/// in at pPageIndex, page labels are carried over or numbered, and DoPagesInserted is
		/// raised. It returns false when CopyPages returns null, which happens when a certification
		/// signature is found or the user declines to clear a signature.
		/// </summary>
		public bool Insert(int pPageIndex, Document pSourceDoc, List<int> pSourcePageIndices, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID, int pBookmarkPageOffset, out UpdateHyperlinkPageMap mapSourcePageToNewPage, List<DestinationInfo> pOutlineItemsToPostProcess, bool bCheckDigSig = true)
		{
			Document.EnterWriteLock();

			try
			{
				if (Document.DocCatalog.Outline != null)
				{
					Document.DocCatalog.Outline.RebuildOutlineItemDestinations();
				}

				Document.SetVersion(pSourceDoc.VersionNumber);

				if (pPageIndex == -1) // insert position not specified; insert at end.
					pPageIndex = PDFPagesRoot.Count;

				// A null result means the copy was abandoned, so nothing is spliced in and the
				// method returns false.
				var newPages = CopyPages(pSourceDoc, pSourcePageIndices, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pProgressID, pBookmarkPageOffset, out mapSourcePageToNewPage, pOutlineItemsToPostProcess, bCheckDigSig);

				if (newPages != null)
				{
					PDFPagesRoot.InsertPages(pPageIndex, newPages);

					var inserteLabelsStr = new List<string>();

					// With file-name labels, a single page gets just the file name, while several
					// pages get the name plus their own label. From "report.pdf", pages labelled 1
					// and 2 become "report 1" and "report 2".
					var hasMultiplePages = pSourcePageIndices.Count > 1;

					var bPageLabelTransfered = false;
					foreach (var pageIdx in pSourcePageIndices)
					{
						if (pUseFileNameAsPageLabel)
						{
							var pageNum = hasMultiplePages ? (" " + pSourceDoc.DocCatalog.Pages[pageIdx].PageLabel(true)) : string.Empty;
							var pageLabelStr = Path.GetFileNameWithoutExtension(pSourceDoc.FileName) + pageNum;
							inserteLabelsStr.Add(pageLabelStr);
							bPageLabelTransfered = true;
						}
						else
						{
							// Only non-numeric source labels are carried over: "iv" or "A-1" are
							// kept, but "3" or an empty label become null so the page is numbered
							// by position.
							var pageLabel = pSourceDoc.DocCatalog.Pages[pageIdx].PageLabel(false);

							var itest = -1;
							if (!string.IsNullOrEmpty(pageLabel) && !int.TryParse(pageLabel, out itest))
							{
								inserteLabelsStr.Add(pageLabel);
								bPageLabelTransfered = true;
							}
							else
							{
								inserteLabelsStr.Add(null);
							}
						}
					}

					// Opens room in the label table for the inserted count before any individual
					// label is written.
					Document.DocCatalog.InsertPageLabel(pPageIndex, pSourcePageIndices.Count);

					// Labels are rewritten one page at a time when some label was carried over or
					// the insert point is not inside a label sequence. Each page gets its own
					// one-page range.
					if (bPageLabelTransfered || !Document.DocCatalog.IsPageLabelASequence(pPageIndex))
					{
						var pageIndexArray = new List<int>();
						var iInsertPageLabelIndex = pPageIndex;
						foreach (var pageLabelStr in inserteLabelsStr)
						{
							pageIndexArray.Clear();

							if (!string.IsNullOrEmpty(pageLabelStr))
							{
								pageIndexArray.Add(iInsertPageLabelIndex);
								var iNewStart = iInsertPageLabelIndex + 1;
								// A carried-over label is written with SequenceStyle.None and the
								// text as prefix, so it shows verbatim.
								Document.DocCatalog.SetPageLabels(pageIndexArray, SequenceStyle.None, pageLabelStr, iNewStart, false);
							}
							else
							{
								pageIndexArray.Add(iInsertPageLabelIndex);
								var iNewStart = iInsertPageLabelIndex + 1;
#pragma warning disable
								// A page without a carried label becomes a plain number starting
								// at its index plus one, so the page at index 4 shows "5".
								Document.DocCatalog.SetPageLabels(pageIndexArray, SequenceStyle.Number, "", iNewStart, false);
#pragma warning restore
							}

							iInsertPageLabelIndex++;
						}
					}

					// The event list is read back from the root at pPageIndex + i, after the
					// labels are set.
					var pageList = new List<Page>();
					for (var i = 0; i < pSourcePageIndices.Count; i++)
					{
						pageList.Add(PDFPagesRoot[pPageIndex + i]);
					}
					Document.Documents.DoPagesInserted(Document, pageList);

					return true;
				}

				return false;
			}
			finally
			{
				Document.ExitWriteLock();
			}
		}

		/// <summary>
		/// Replaces content page by page, pairing pReplacePages[k] with pSourcePageIndexs[k]; the
		/// source list needs at least as many entries. pRebuildDoc ends with whatever the last
		/// page's call set.
		/// </summary>
		public bool ReplaceContent(List<int> pReplacePages, Document pSourceDoc, List<int> pSourcePageIndexs, int pProgressID, out bool pRebuildDoc)
		{
			pRebuildDoc = false;

			Document.EnterWriteLock();

			try
			{
				Document.SetVersion(pSourceDoc.VersionNumber);

				var iIndexCounter = 0;
				// One clone dictionary is handed to every ReplacePageContent call, so whatever one
				// call records in it is visible to the next.
				var hashPtrClones = new Dictionary<PDFXRefPtr, PDFObject>();
				foreach (var pagenum in pReplacePages)
				{
					PDFPagesRoot[pagenum].ReplacePageContent(pSourceDoc, pSourcePageIndexs[iIndexCounter++], hashPtrClones, out pRebuildDoc);
					// Progress is the share of pages done: after 2 of 4 pages it reports 0.5.
					Document.Documents.DoProgressDoc(Document, (float)iIndexCounter / (float)pReplacePages.Count, pProgressID);
				}

				return true;
			}
			finally
			{
				Document.ExitWriteLock();
			}
		}

		/// <summary>
		/// Puts one blank page per source page at the front, carrying the rotation and all five
		/// page boxes, after first copying the source's page labels. It raises no insert event and
		/// returns false when the source has no pages.
		/// </summary>
		public bool CopyBlank(Document pSourceDoc)
		{
			Document.EnterWriteLock();

			try
			{
				var updatePages = false;
				var newPages = new PDFPages(Document);

				// Labels are copied before any page is created.
				Document.DocCatalog.CopyPageLabels(pSourceDoc);

				foreach (var eachPage in pSourceDoc.DocCatalog.Pages)
				{
					// Width and Height are divided by 72 before being passed to CreateBlankPage;
					// the boxes set next then fix the final geometry.
					var newPage = Page.CreateBlankPage(Document, newPages, eachPage.Width / 72, eachPage.Height / 72, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);

					newPage.RotateBy(eachPage.Rotate);

					newPage.SetBox("MediaBox", eachPage.MediaBox);
					newPage.SetBox("CropBox", eachPage.CropBox);
					newPage.SetBox("BleedBox", eachPage.BleedBox);
					newPage.SetBox("TrimBox", eachPage.TrimBox);
					newPage.SetBox("ArtBox", eachPage.ArtBox);
					updatePages = true;
				}

				if (updatePages)
				{
					// Index 0 places the blanks ahead of any pages already present, and Reindex
					// then renumbers everything.
					PDFPagesRoot.InsertPages(0, newPages);
					Reindex();
					return true;
				}

				return false;
			}
			finally
			{
				Document.ExitWriteLock();
			}
		}

		/// <summary>
		/// Copies the chosen source pages and everything they reach into this document, returning a
		/// page node ready for InsertPages, or null to abort. Steps: collect pages and their
		/// referenced objects in ptrClones, add each as a new object, remap all pointers to the new
		/// objects, then build Page objects in groups of PAGES_PER_LEVEL. After that it merges
		/// bookmarks, attachments, info, form fields, flags, actions, sequences, layers, state
		/// models and statuses. Progress runs 0–0.5 collecting, 0.5–0.55 adding, 0.55–0.95
		/// remapping and 0.95–1 building.
		/// </summary>
		internal PDFPages CopyPages(Document pSourceDoc, List<int> pSourcePages, bool pCopyBookmarks, bool pCopyFileAttach,
			bool pMergeDocProp, bool pMergeLayers, int pProgressID, int pBookmarkPageOffset, out UpdateHyperlinkPageMap mapSourcePageToNewPage,
			List<DestinationInfo> pOutlineItemsToPostProcess, bool bCheckDigSig = true)
		{
			if (Document.DocCatalog.Outline != null)
			{
				Document.DocCatalog.Outline.RebuildOutlineItemDestinations();
			}

			// Filled while the new Page objects are built, pairing each source Page with its copy.
			mapSourcePageToNewPage = new UpdateHyperlinkPageMap();

			// Uses Add, so a source index listed twice throws on the second copy of that page.
			var sourcePtrToPageMap = new Dictionary<PDFXRefPtr, Page>();

			Document.SetVersion(pSourceDoc.VersionNumber);
			var sourcePagesObjs = new List<Page>();
			var sourcePagesPtrs = new List<PDFXRefPtr>();
			// Maps each source pointer first to the source object or null, then, after the add
			// phase, to the new PDFXRef in this document.
			var ptrClones = new Dictionary<PDFXRefPtr, PDFObject>();

			var n = 0;
			var hyperlinkActions = pSourceDoc.DocCatalog.BSIActions;
			HashSet<string> actionInstanceIDs = null;
			var sequences = pSourceDoc.DocCatalog.BSISequences;
			HashSet<string> seqInstanceIDs = null;

			// Indices whose page is null are dropped, so sourcePagesObjs can be shorter than
			// pSourcePages.
			foreach (var pageIndx in pSourcePages)
			{
				var srcPage = pSourceDoc.DocCatalog.Pages[pageIndx];
				if (srcPage != null)
				{
					sourcePagesObjs.Add(srcPage);
				}
			}

			List<PDFXRefPtr> acroFormFieldsExcluded = null;

			// Annotations of the chosen pages are loaded before the page set goes to
			// GetExcludedAcroFields; the resulting list is passed to every pointer walk below.
			if (pSourceDoc.DocCatalog.AcroForm != null)
			{
				foreach (var p in sourcePagesObjs)
				{
					p.Annotations.Load(false);
				}

				acroFormFieldsExcluded = Document.DocCatalog.GetExcludedAcroFields(pSourceDoc.DocCatalog.AcroForm, new HashSet<Page>(sourcePagesObjs));
			}

			foreach (var srcPage in sourcePagesObjs) // loop through our pages
			{
				sourcePagesPtrs.Add(srcPage.PDFXRefPtr);
				// The copy is made from a dictionary with inherited page attributes flattened in,
				// not from the page object as stored.
				var dict = srcPage.FlattenInheritanceForCopy();

				PDFObject o;
				// A null entry for this page's pointer is filled with the flattened dictionary. A
				// non-null one stays as it is, and a missing one is added.
				if (ptrClones.TryGetValue(srcPage.PDFXRefPtr, out o))
				{
					if (o == null)
					{
						ptrClones[srcPage.PDFXRefPtr] = dict;
					}
					else
					{
						// re-use clone pointer that was cloned earlier (i.e. if the page was previously cloned partially)
					}
				}
				else
				{
					ptrClones.Add(srcPage.PDFXRefPtr, dict);
				}

				sourcePtrToPageMap.Add(srcPage.PDFXRefPtr, srcPage);

				// Annotation scanning for actions and sequences happens only when the source has
				// either table.
				if (hyperlinkActions != null || sequences != null)
				{
					srcPage.Annotations.Load(false);

					foreach (var a in srcPage.Annotations)
					{
						var markup = a as AnnotationMarkup;
						var hyperlink = a as AnnotationHyperlink;
						if (markup != null)
						{
							if (markup.Action != null)
							{
								if (actionInstanceIDs == null)
									actionInstanceIDs = new HashSet<string>();

								actionInstanceIDs.Add(markup.Action.InstanceID);
							}

							if (markup.Sequence != null)
							{
								if (seqInstanceIDs == null)
									seqInstanceIDs = new HashSet<string>();

								seqInstanceIDs.Add(markup.Sequence.InstanceID);
							}
						}
						else if (hyperlink != null && hyperlinkActions != null)
						{
							//OK, we have an orphaned hyperlink action. This can happen because we delete the hyperlink action if and only
							//if the last hyperlink annot has been removed.  the hyperlink action should be deleted if all links are removed
							//across the whole document.  However, if a hyperlink is deleted from a page, and that page is NOT saved, then
							//our in memory state is inconsistent with the disk state AND the memory state of the OTHER document.  Need to
							//figure out a way to roll back the save operation if a page in memory is marked as deleted, but if the page is
							//not deleted on disk (a committal).
							var hyperlinkAction = hyperlinkActions.FindActionAnnotationType("Links");
							// Every hyperlink annotation points at the one action found by the
							// "Links" annotation type, so its instance ID is added at most once.
							if (hyperlinkAction != null)
							{
								if (actionInstanceIDs == null)
									actionInstanceIDs = new HashSet<string>();

								actionInstanceIDs.Add(hyperlinkAction.InstanceID);
							}
						}
					}
				}

				// Walks the page dictionary and records every pointer it reaches in ptrClones, so
				// those objects are copied in the add phase.
				PDFObject.GetPtrBasedObjects(pSourceDoc, dict, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);

				++n;

				// Covers the first half of the progress range: after 3 of 6 pages it reports 0.25.
				var progress = 0.5f * ((float)n / (float)pSourcePages.Count);

				Document.Documents.DoProgressDoc(Document, progress, pProgressID);
			}

			PDFDictionary pAcroformClone = null;
			var acroform = pSourceDoc.DocCatalog.AcroForm;
			PDFArray aCO = null;
			if (acroform != null)
			{
				// A full clone of the form dictionary with Fields and XFA removed. Fields are
				// rebuilt from the copied widgets, and CO is set aside in aCO so only copied
				// fields get a calculation order.
				pAcroformClone = acroform.Dict.CloneFull() as PDFDictionary;

				pAcroformClone.Remove("Fields");
				pAcroformClone.Remove("XFA");

				// CO is resolved through GetXRefItem before its key is removed from the clone.
				aCO = pSourceDoc.GetXRefItem(pAcroformClone["CO"]) as PDFArray;
				pAcroformClone.Remove("CO");

				PDFObject.GetPtrBasedObjects(pSourceDoc, pAcroformClone, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);
			}

			PDFArray cloneFlagArray = null;
			var sourceFlags = pSourceDoc.DocCatalog.Flags;

			// Only flags whose target page is among the copied indices are walked, so their
			// objects get cloned.
			if (sourceFlags != null)
			{
				cloneFlagArray = new PDFArray();

				foreach (var a in sourceFlags)
				{
					if (a.TargetPage != null && pSourcePages.Contains(a.TargetPage.Index))
					{
						cloneFlagArray.Add(a.PDFXRefPtr);
					}
				}

				PDFObject.GetPtrBasedObjects(pSourceDoc, cloneFlagArray, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);
			}

			PDFArray cloneActionArray = null;
			if (actionInstanceIDs != null)
			{
				cloneActionArray = new PDFArray();
				var currentActions = Document.DocCatalog.BSIActions;

				foreach (var s in actionInstanceIDs)
				{
					var o = hyperlinkActions.FindInstance(s);
					// Actions whose instance ID already exists in this document are not cloned
					// again.
					var exists = currentActions == null ? false : currentActions.FindInstance(s) != null;

					if (o != null && !exists)
						cloneActionArray.Add(o.Dict.Clone());
				}

				PDFObject.GetPtrBasedObjects(pSourceDoc, cloneActionArray, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);
			}

			// Walking from the outline root brings the whole bookmark tree into ptrClones for
			// CopyOutline.
			if (pCopyBookmarks && pSourceDoc.DocCatalog.Outline != null)
			{
				PDFObject.GetPtrBasedObjects(pSourceDoc, pSourceDoc.DocCatalog.Outline.PDFXRefPtr, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);
			}

			IList<FileAttachment> attachments = null;
			if (pCopyFileAttach)
			{
				// Only attachments marked as document attachments are walked here and registered
				// later.
				if ((attachments = pSourceDoc.DocCatalog.FileAttachments) != null)
				{
					foreach (var file in attachments)
					{
						if (file.IsDocFileAttachment)
						{
							PDFObject.GetPtrBasedObjects(pSourceDoc, file.PDFXRefPtr, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);
						}
					}
				}
			}

			var nameDictionary = pSourceDoc.DocCatalog.NameDictionary;
			Dictionary<string, PDFObject> nameDictDests = null;
			if (nameDictionary != null)
			{
				var dests = nameDictionary.LookupBulk("Dests");
				if (dests != null) // inspect the 'Dests' name sub-dictionary
				{
					foreach (var destKey in dests.Keys) // and collect the destinations for pages we are copying.
					{
						var value = dests[destKey];

						// A destination value that does not resolve to a dictionary is skipped and
						// not copied.
						var destDict = pSourceDoc.GetXRefItem(value) as PDFDictionary;

						if (destDict != null)
						{
							var destArray = pSourceDoc.GetXRefItem(destDict["D"]) as PDFArray;
							var destPageNum = Destination.GetPageIndex(pSourceDoc, destArray);
							if (pSourcePages.Contains(destPageNum))
							{
								if (nameDictDests == null) // optimize, don't allocate memory until we need to
									nameDictDests = new Dictionary<string, PDFObject>();

								nameDictDests.Add(destKey, value);

								PDFObject.GetPtrBasedObjects(pSourceDoc, value, ptrClones, false, pCopyFileAttach, acroFormFieldsExcluded);
							}
						}
					}
				}
			}

			// now copy over any content stream references and dictionaries - start with the pages pdf objects

			var pagesDoc = pSourcePages.Count > PAGES_PER_LEVEL ? new PDFPages(Document.DocCatalog) : null; // create intermediate kids objects in case of many pages

			n = 0;

			// The loop writes back into ptrClones, so it iterates a copied key list. Page-tree
			// grouping applies only above PAGES_PER_LEVEL pages.
			var lstPtrClones = new List<PDFXRefPtr>(ptrClones.Keys);

			foreach (var ptr in lstPtrClones)
			{
				// An entry with no object becomes PDFNull, so every recorded pointer still gets a
				// target in this document.
				var o = ptrClones[ptr];
				if (o != null)
				{
					o = o.Clone();
				}
				else
				{
					o = PDFNull.PDF_NULL;
				}

				// After this assignment, ptrClones maps each old pointer to the new object's
				// PDFXRef.
				var xRef = Document.Add(o);
				ptrClones[ptr] = xRef;

				++n;

				// Progress is reported every 1000 objects, inside 0.5–0.55.
				if (n % 1000 == 0)
				{
					var progress = 0.5f + 0.05f * ((float)n / (float)lstPtrClones.Count);
					Document.Documents.DoProgressDoc(Document, progress, pProgressID);
				}
			}

			n = 0;

			// then pointers (so no issue with pointers to items not referred to yet)

			foreach (var o in ptrClones.Values)
			{
				// Every value is a PDFXRef by now. Remapping only starts after every object has
				// been added, so any old pointer met inside a clone already has a new target.
				var clone = (o as PDFXRef).GetObject();
				PDFObject.RemapPointers(ptrClones, clone);

				++n;

				if (n % 200 == 0)
				{
					var progress = 0.55f + 0.4f * ((float)n / (float)lstPtrClones.Count);
					Document.Documents.DoProgressDoc(Document, progress, pProgressID);
				}
			}

			// The form clone and the flag and action arrays are not added as objects, so they are
			// remapped on their own.
			if (pAcroformClone != null)
			{
				PDFObject.RemapPointers(ptrClones, pAcroformClone);
			}

			if (cloneFlagArray != null)
			{
				PDFObject.RemapPointers(ptrClones, cloneFlagArray);
			}

			if (cloneActionArray != null)
			{
				PDFObject.RemapPointers(ptrClones, cloneActionArray);
			}

			if (nameDictDests != null)
			{
				foreach (var destKey in new List<string>(nameDictDests.Keys))
				{
					// A pointer value is replaced by the pointer of its cloned object.
					var ptr = nameDictDests[destKey] as PDFXRefPtr;

					if (ptr != null)
					{
						nameDictDests[destKey] = ((PDFXRef)ptrClones[ptr]).GetXRefPtr();
					}
					else if (nameDictDests[destKey] is PDFDictionary)
					{
						// A direct dictionary is cloned, and the first pointer in its D array (the
						// page reference) is swapped for the copy's. If no new pointer comes back,
						// the source entry is kept.
						var clone = nameDictDests[destKey].CloneFull() as PDFDictionary;
						if (clone["D"] is PDFArray)
						{
							var pageArray = clone["D"] as PDFArray;

							PDFXRefPtr oldPageRef = null;
							int prefPageRefIndex = 0;

							for (var i = 0; i < pageArray.Length; ++i)
							{
								if (pageArray[i] is PDFXRefPtr)
								{
									oldPageRef = pageArray[i] as PDFXRefPtr;
									prefPageRefIndex = i;
									break;
								}
							}

							if (oldPageRef != null)
							{
								var newPageRef = ((PDFXRef)ptrClones[oldPageRef]).GetXRefPtr();

								if (newPageRef != null)
								{
									pageArray[prefPageRefIndex] = newPageRef;
									nameDictDests[destKey] = clone;
								}
							}
						}
					}
				}

				Document.DocCatalog.AddNamedDictionaryRange(nameDictDests);
			}

			// A flat container holding every new page in order; CopyOutline resolves bookmark
			// targets against it, while the intermediate nodes only group pages.
			var emptyPDFPages = new PDFPages(Document.DocCatalog);
			// start building the new pages.
			var pagesToCreate = new List<PDFPages>(); // create new intermediate pagenodes if there are lots of pages (>12)
			// The group count is (Count - 1) / 12 + 1: 12 pages give 1 group, 13 give 2 and 25
			// give 3. With no source pages, integer division yields 0, so one empty group is
			// built.
			for (var i = 0; i <= (pSourcePages.Count - 1) / PAGES_PER_LEVEL; ++i)
			{
				var intermediatePages = new PDFPages(Document.DocCatalog);
				for (var j = i * PAGES_PER_LEVEL; j < (i + 1) * PAGES_PER_LEVEL && j < pSourcePages.Count; ++j)
				{
					var cloneDictXRef = ptrClones[sourcePagesPtrs[j]] as PDFXRef;
					var documentPageObject = Document.GetXRefItem(cloneDictXRef) as PDFDictionary;
					// Each Page is created over its cloned dictionary and recorded in both the
					// flat list and its group.
					var pPage = new Page(emptyPDFPages, documentPageObject);
					emptyPDFPages.AddPage(pPage); // add the new page to our root pdfpages node.
					intermediatePages.AddPage(pPage); // add the new page to an intermediate pdfpages node.
					mapSourcePageToNewPage.AddPageMapEntry(sourcePtrToPageMap[sourcePagesPtrs[j]], pPage);

					// Covers the last 0.95–1 of the progress range.
					var progress = 0.95f + 0.05f * ((float)j / (float)pSourcePages.Count);
					Document.Documents.DoProgressDoc(Document, progress, pProgressID);
				}

				pagesToCreate.Add(intermediatePages);
			}

			// One group is returned as is. Several groups become kids of pagesDoc, which was
			// created up front whenever there were more than 12 pages.
			if (pagesToCreate.Count == 1)
			{
				pagesDoc = pagesToCreate[0];
			}
			else // copy in the buffer pages nodes if any were created:
			{
				if (pagesDoc == null)
				{
					pagesDoc = new PDFPages(Document.DocCatalog);
				}

				foreach (var intermediate in pagesToCreate)
				{
					pagesDoc.AddPages(intermediate);
				}
			}

			if (pCopyBookmarks)
			{
				// Bookmarks are copied against the flat page list, shifted by pBookmarkPageOffset,
				// with ptrClones used to find the copied targets.
				Document.DocCatalog.CopyOutline(pSourceDoc, emptyPDFPages, ptrClones, pProgressID, pBookmarkPageOffset, pSourcePages, pOutlineItemsToPostProcess);
			}

			if (pCopyFileAttach)
			{
				if (attachments != null)
				{
					foreach (var file in attachments)
					{
						if (file.IsDocFileAttachment)
						{
							// Each attachment is registered under its name with the pointer of its
							// copied object.
							Document.DocCatalog.AddFileAttachment(file.Name, (ptrClones[file.PDFXRefPtr] as PDFXRef).PDFXRefPtr);
						}
					}
				}
			}

			if (pMergeDocProp)
			{
				// Custom info keys are added only when this document lacks them, so existing
				// values win.
				var docInfo = pSourceDoc.DocumentInfo.GetCustomInfo();
				if (docInfo != null)
				{
					foreach (var key in docInfo.Keys)
					{
						if (!Document.DocumentInfo.ContainsKey(key))
						{
							Document.DocumentInfo.SetInfo(key, docInfo[key]);
						}
					}
				}
			}

			if (acroform != null)
			{
				var pageAcroFieldPtrs = new List<PDFXRefPtr>();

				foreach (var eachField in acroform)
				{
					// A field is taken over when its dictionary was reached from the copied pages,
					// which is what placing it in ptrClones means.
					if (ptrClones.ContainsKey(eachField.Dict.PDFXRefPtr))
					{
						pageAcroFieldPtrs.Add(eachField.Dict.PDFXRefPtr);
					}
				}

				if (pageAcroFieldPtrs.Count > 0)
				{
					Document.DocCatalog.CreateAcroForm();
					var acroformNew = Document.DocCatalog.AcroForm;

					bool bShouldClearSignature = false;

					foreach (var p in pageAcroFieldPtrs)
					{
						var clonedWidget = ptrClones[p] as PDFXRef;

						if (clonedWidget != null)
						{
							var xRefPtr = clonedWidget.PDFXRefPtr;

							var widget = Document.GetXRefItem(xRefPtr) as PDFDictionary;
							if (widget != null)
							{
								var kids = widget["Kids"] as PDFArray;
								if (kids != null)
								{
									// Kids without a pointer are removed. i-- re-checks the same
									// slot, so the element that slides into it is not skipped.
									for (var i = 0; i < kids.Length; ++i)
									{
										if (kids[i].PDFXRefPtr == null)
										{
											kids.RemoveAt(i--);
										}
									}
								}

								// Only top-level fields, those without a Parent entry, are added
								// to the form; child fields stay reachable through their parent's
								// Kids.
								if (widget.ContainsKey("Parent"))
									continue;
							}

							var acroFormSignature = acroformNew.AddField(xRefPtr, false) as AcroFormFieldSignature;
							// Check for a Cert signature before adding a Ref 
							if (bCheckDigSig)
							{
								// A certification signature raises an error event and aborts with
								// null. For the first ordinary signature the user is asked once:
								// clearing goes on, declining aborts. Later signatures are cleared
								// without asking, because reaching them means the first answer was
								// to clear.
								if (acroFormSignature != null)
								{
									var sig = acroFormSignature.Signature;
									if (sig != null)
									{
										if (sig.IsCertification)
										{
											Document.Documents.DoSignatureCertificationFoundError();
											return null;  // We don't want to merge certification signatures
										}
										else
										{
											// Don't want to prompt more than once
											if (bShouldClearSignature == false)
											{
												bShouldClearSignature = true;

												//If we have a digital signature that is not a certification we want to clear it if possible
												// can't be null
												var evnt = 
													new DradeZa.Documents.ShouldClearDigitalSignaturesEventArgs();
												Document.Documents.DoShouldClearDigitalSignatures(evnt);
												if (evnt.ClearDigitalSignatures)
												{
													acroformNew.ClearSignature(acroFormSignature);
												}
												else
												{
													// If the user doesn't want to clear the signature, we cannot fully copy the source page
													// over as it will break the signature

													// We also cannot proceed with the copy because it will still
													// break the signature since numbers will be added to the page document
													// With no other way of merging, we just have to log it and cancel to avoid breaking signatures

													// We will want to ask the user if it's set for clearing
													// We cannot have a pop up that will give the user the choice now since the
													// structure for merging and inserting pages is not built to support UI

													// Abort the merging before it messes up the document
													return null;
												}
											}
											else
											{
												acroformNew.ClearSignature(acroFormSignature);
											}
										}
									}
								}
							}
						}
					}

					// add the calculation array if applicable.
					if (aCO != null)
					{
						// The calculation order is rebuilt in source order, but only for fields
						// that were copied and found in the new form.
						foreach (PDFObject eachCO in aCO)
						{
							var coPtr = eachCO as PDFXRefPtr;
							if (coPtr != null && ptrClones.TryGetValue(coPtr, out var ptr))
							{
								var clonedWidget = ptr as PDFXRef;

								if (clonedWidget != null)
								{
									var xRefPtr = clonedWidget.PDFXRefPtr;
									var acroFormField = acroformNew[xRefPtr];

									if (acroFormField != null)
									{
										acroformNew.AddCalculationField(acroFormField, false);
									}
								}
							}
						}
					}
					// The form is rebuilt with the remapped clone that lacks Fields, XFA and CO.
					acroformNew.Rebuild(pAcroformClone);
				}
			}

			if (sourceFlags != null)
			{
				// Every source flag whose pointer was cloned is added, which includes any flag
				// reached through the copied pages.
				Document.DocCatalog.CreateFlags();
				var currentFlags = Document.DocCatalog.Flags;

				foreach (var f in sourceFlags)
				{
					if (ptrClones.TryGetValue(f.PDFXRefPtr, out var ptr))
					{
						var clonedFlagItem = ptr as PDFXRef;

						if (clonedFlagItem != null)
						{
							currentFlags.Add(clonedFlagItem.PDFXRefPtr);
						}
					}
				}
			}

			if (cloneActionArray != null && cloneActionArray.Length > 0)
			{
				// The action table is created if needed, and each cloned action dictionary is
				// added to it.
				var currentActions = Document.DocCatalog.CreateBSIActions();

				foreach (var a in cloneActionArray)
				{
					var dict = a as PDFDictionary;

					if (dict != null)
						currentActions.AddAction(dict);
				}
			}

			if (seqInstanceIDs != null)
			{
				// Each copied sequence gets a new instance ID, and every copied markup's Sequence
				// dictionary is rewritten to that ID, so copies link to the new sequence rather
				// than the source one.
				var currentSeqs = Document.DocCatalog.CreateBSISequences();

				foreach (var seqIID in seqInstanceIDs)
				{
					var seqItem = sequences.FindInstance(seqIID);
					if (seqItem != null)
					{
						var iid = PDFUtil.BuildUniqueID();
						currentSeqs.CreateSequence(seqItem.Style, seqItem.Prefix, seqItem.Suffix, seqItem.Start, seqItem.Increment, seqItem.ResetMode, seqItem.Renumber, seqItem.SequenceID, iid);

						foreach (var annotItem in seqItem.GetSequenceMarkups())
						{
							if (ptrClones.TryGetValue(annotItem.PDFXRefPtr, out var ptr))
							{
								var clonedAnnot = ptr as PDFXRef;

								if (clonedAnnot != null)
								{
									var annot = Document.GetXRefItem(clonedAnnot.PDFXRefPtr) as PDFDictionary;
									if (annot != null)
									{
										var seqDict = Document.GetXRefItem(annot["Sequence"]) as PDFDictionary;
										if (seqDict != null)
										{
											// The object is marked for editing before its IID is
											// changed.
											Document.Edit(seqDict.PDFXRefPtrParentRoot);
											seqDict["IID"] = new PDFString(iid);
										}
									}
								}
							}
						}
					}
				}
			}

			if (pMergeLayers)
			{
				// remap XRefs
				var dictNewOCGroups = new Dictionary<PDFXRefPtr, OCGroup>();

				if (pSourceDoc.DocCatalog.OCProperties != null)
				{
					// Collects the distinct layer group IDs used by the copied pages; IDs are
					// nullable and a null is kept like any other value.
					var ocGroupIDs = new HashSet<int?>(); // get a unique list of ocgroup ids:
					foreach (var page in pSourcePages)
					{
						ocGroupIDs.UnionWith(pSourceDoc.DocCatalog.Pages[page].GetOCGroupIDs());
					}

					var listTheOCGroups = new List<OCGroup>();
					foreach (var eachOCGroupID in ocGroupIDs)
					{
						var eachOCGroup = pSourceDoc.DocCatalog.OCProperties.LookupOCGroup(eachOCGroupID) as OCGroup;
						if (eachOCGroup != null)
						{
							listTheOCGroups.Add(eachOCGroup);
						}
					}

					listTheOCGroups.Sort();

					foreach (var eachOCGroup in listTheOCGroups)
					{
						PDFObject foo;
						if (ptrClones.TryGetValue(eachOCGroup.Dict.PDFXRefPtr, out foo))
						{
							// A new layer group is created in this document for each cloned group,
							// keyed by the cloned pointer, so the page remap below swaps old
							// references for new groups.
							var newDefaultConfigItem = Document.DocCatalog.CreateOCProperties().CreateOCGroup(eachOCGroup.Name, true, eachOCGroup.On, false, true);
							if (newDefaultConfigItem != null)
							{
								var xRef = foo as PDFXRef;
								if (xRef != null)
								{
									dictNewOCGroups[xRef.GetXRefPtr()] = newDefaultConfigItem;
								}
							}
						}
					}

					// Layer references are rewritten on every page reached through the returned
					// node.
					foreach (var p in pagesDoc)
					{
						p.RemapOCGroupPtrs(p.Dict, true, dictNewOCGroups, null);
					}
				}
			}

			// copy state model custom data
			var srcModels = pSourceDoc.StateModels;
			if (srcModels != null && srcModels.HasCustom())
			{
				// Custom state models absent from this document are added, and Commit runs once if
				// any were added.
				bool anyAdded = false;
				var destModels = Document.StateModels;
				foreach (var stateModel in srcModels)
				{
					if (stateModel is StateModelCustom custom && destModels[custom.Key] == null)
					{
						destModels.Add(custom);
						anyAdded = true;
					}
				}

				if (anyAdded)
				{
					destModels.Commit();
				}
			}

			// copy markups aggregation statuses
			var srcmk = pSourceDoc.DocCatalog.BSIStatus;
			// Status data is merged into this document's table, which is created if needed.
			if (srcmk != null)
			{
				var dstmk = Document.DocCatalog.CreateBSIStatus();
				dstmk.MergeInExisting(srcmk);
			}

			// Adds unmapped annotation columns to Document as custom columns
			MergeCustomColumns.Merge(Document, pSourceDoc, mapSourcePageToNewPage);

			Document.Documents.DoProgressDoc(Document, 1, pProgressID);

			return pagesDoc;
		}

		#region IEnumerable<Page> Members

		public int Count
		{
			get { return PDFPagesRoot.Count; }
		}

		public IEnumerator<Page> GetEnumerator()
		{
			return PDFPagesRoot.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return PDFPagesRoot.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Zero-based positional access, resolved by PDFPagesRoot.
		/// </summary>
		public Page this[int index] => PDFPagesRoot[index];

		/// <summary>
		/// Looks a page up by its pointer in the tree, unlike GetPage, which uses the lookup
		/// dictionary.
		/// </summary>
		internal Page this[PDFXRefPtr pPtr] => PDFPagesRoot[pPtr];

		public void LoadAnnotations(bool pAnnotsRebuild, bool pBuildReplyStructure = true)
		{
			PDFPagesRoot.LoadAnnotations(pAnnotsRebuild, pBuildReplyStructure);
		}

		public void UnloadAnnotations()
		{
			PDFPagesRoot.UnloadAnnotations();
		}

		public void Unload()
		{
			PDFPagesRoot.UnloadPages();
		}

		public void UnloadText()
		{
			PDFPagesRoot.UnloadText();
		}

		public void UnloadVector()
		{
			PDFPagesRoot.UnloadVector();
		}

		internal void DeleteMetadata()
		{
			PDFPagesRoot.DeleteMetadata();
		}

		/// <summary>
		/// The layout cache is cleared before renumbering from 0, so the next GetSummedSize call
		/// recomputes from page sizes.
		/// </summary>
		internal void Reindex()
		{
			ResetCachedSummedHeight();

			PDFPagesRoot.ReindexPages(0);
		}

		public void CleanseGSBlends(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode, float pFillOpacity, float pStrokeOpacity, bool pRespectWipeouts, int pProgressID)
		{
			foreach (var eachPage in this)
			{
				eachPage.CleanseGSBlends(pBlendMode, pFillOpacity, pStrokeOpacity, pRespectWipeouts, pProgressID);
			}
		}

		public void CleansContent(PDFContentCleanseOptions pCleanseOptions, DocumentProcessReport pDocumentProcessReport, int pProgressID)
		{
			foreach (var eachPage in this)
			{
				// The hyperlink manager's page counter is advanced before each page, so it counts
				// pages handled including the current one.
				pCleanseOptions.HyperlinkMgr.CurrentPage++;
				eachPage.CleansContent(pCleanseOptions, pDocumentProcessReport, pProgressID);
			}
		}

		public void RedactContent(RedactionOptions pRedactionOptions, int pProgressID, bool pTesting = false)
		{

			foreach (var eachPage in this)
			{
				// CancellationToken.None means redaction started here cannot be cancelled through
				// the token.
				eachPage.RedactContent(pRedactionOptions, pProgressID, System.Threading.CancellationToken.None, pTesting);
			}
		}

		/// <summary>
		/// Stamps headers and footers on the listed pages, which are expected in ascending order.
		/// Fonts for every character that will be drawn are chosen first, then each page is drawn.
		/// Cancellation is checked before each page.
		/// </summary>
		public void AddHeaderFooters(PageHeaderFooter[] pPageHeaders, PageHeaderFooter[] pPageFooter, HeaderFooterDefaults pHeaderFooterDefaults, PageRangeData pPageRange, Margins pMargins, AFontItem pFontItem, float pFontSize, BBColor pFontColor, bool pFontUnderline, bool pFitContentInMargins, int pProcessCount, List<int> pPages, HandlerRetBool pCheckCancel, HandlerInt pProgress)
		{
			if (pPages.Count == 0)
				return;

			// totalPages spans first to last, gaps included: [3,4,7] gives 5, with counters 1, 2
			// and 5.
			var totalPages = pPages[pPages.Count - 1] - pPages[0] + 1;

			// Runs over all pages before drawing, so one font table covers every page's text.
			GetFontsForHeadersAndFooters(pPageHeaders, pPageFooter, pFontItem, pProcessCount, totalPages, pPages, out var listUsableFontItems, out var listCharacterSets);

			foreach (var pageNum in pPages)
			{
				if (pCheckCancel != null && pCheckCancel())
					return;

				var currentCounter = pageNum - pPages[0] + 1;
				this[pageNum].AddHeaderFooters(pPageHeaders, pPageFooter, pHeaderFooterDefaults, pPageRange, pMargins, pFontItem, listUsableFontItems, listCharacterSets, pFontSize, pFontColor, pFontUnderline, pFitContentInMargins, currentCounter, totalPages, pPages, Count, pProcessCount);

				// Progress reports the running count before it is incremented. pProcessCount is a
				// value parameter, so the caller's variable is not changed.
				if (pProgress != null)
					pProgress(pProcessCount);

				++pProcessCount;
			}
		}

		/// <summary>
		/// Renders every header and footer string for each page with the same counter, total and
		/// process count that AddHeaderFooters will use. The collected characters therefore match
		/// what gets drawn, and fonts are picked from the font cache with primaryFont preferred.
		/// </summary>
		private void GetFontsForHeadersAndFooters(PageHeaderFooter[] pPageHeaders, PageHeaderFooter[] pPageFooter, AFontItem primaryFont, int pProcessCount, int totalPages, 
			List<int> pPages, out List<AFontItem> fonts, out List<HashSet<char>> sets)
		{
			var processCount = pProcessCount;

			var usedChars = new HashSet<char>();

			foreach (var pageNum in pPages)
			{
				var page = this[pageNum];
				var currentCounter = pageNum - pPages[0] + 1;

				foreach (var header in pPageHeaders)
				{
					if (header == null)
						continue;

					// processCount advances once per page, as in the drawing loop, so content that
					// depends on it renders the same text here.
					var content = header.LoadContentString(Document, page, currentCounter, totalPages, processCount);

					for (var i = 0; i < content.Length; ++i)
					{
						var c = content[i];

						if (!usedChars.Contains(c))
							usedChars.Add(c);
					}
				}

				foreach (var footer in pPageFooter)
				{
					if (footer == null)
						continue;

					var content = footer.LoadContentString(Document, page, currentCounter, totalPages, processCount);

					for (var i = 0; i < content.Length; ++i)
					{
						var c = content[i];

						if (!usedChars.Contains(c))
							usedChars.Add(c);
					}
				}

				++processCount;
			}

			// Line breaks are removed, as they are not drawn and need no glyph.
			usedChars.Remove('\n');
			usedChars.Remove('\r');

			// Returns the fonts together with one character set per font.
			fonts = FontMappedString.GetFontTableForChars(
				usedChars,
				PDFFactory.Worker.GetFontCache(),
				primaryFont,
				out sets);
		}

		protected void SortWidgets(string sortOrder)
		{
			foreach (var p in this)
			{
				p.Annotations.SortWidgets(sortOrder);
			}
		}

		/// <summary>
		/// Sets the tab order on every page. Only "R" and "C" re-sort the widgets; any other value
		/// leaves them in their present order.
		/// </summary>
		public void SetTabOrder(string tabOrder)
		{
			foreach (var p in this)
			{
				p.TabOrder = tabOrder;
			}

			if (tabOrder == "R" || tabOrder == "C")
				SortWidgets(tabOrder);
		}

		/// <summary>
		/// Returns the total layout size for the view: a spacing part that is not scaled plus
		/// summed page sizes times pScale. The summed height is cached and recomputed only when it
		/// is -1, or when the layout or rotation differs from the last call. Layouts built around
		/// the active page recompute the width on every call. An exception is logged and
		/// BBSizeF.Empty is returned.
		/// </summary>
		public BBSizeF GetSummedSize(Page pActivePage, float pSpacing, float pScale, PageLayoutEnum pPageLayout, int pViewRotation)
		{
			try
			{
				var h = 0f;
				var w = 0f;

				var iPageCount = Count;

				// 90 and 270 count as rotated, so page width and height swap roles; 0 and 180 do
				// not.
				var rotated = pViewRotation % 180 > 1;

				// A change of layout or rotation clears the width, the height and the biggest left
				// width.
				if (pPageLayout != m_eCachedSummedSizeLayout || pViewRotation != m_iCachedViewRotation)
				{
					m_fCachedSummedWidth = -1;
					m_fCachedSummedHeight = -1;
					m_fCachedBiggestLeftWidth = -1;
				}

				switch (pPageLayout)
				{
					case PageLayoutEnum.DefaultLayout:				// upper left
					case PageLayoutEnum.ContinuousPages:			// vertical
					{
						// Pages stack vertically with one spacing each. For example, 3 pages of
						// 600 × 800 with spacing 10 and scale 0.5 give a width of 10 + 300 = 310
						// and a height of 30 + 1200 = 1230.
						h = iPageCount * pSpacing;
						w = pSpacing;

						if (m_fCachedSummedHeight == -1)
						{
							m_fCachedSummedHeight = 0;
							m_fCachedSummedWidth = 0;
							if (rotated)
							{
								for (var i = 0; i < iPageCount; ++i)
								{
									var p = this[i];
									m_fCachedSummedHeight += p.Width;
									if (p.Height > m_fCachedSummedWidth)
										m_fCachedSummedWidth = p.Height;
								}
							}
							else
							{
								for (var i = 0; i < iPageCount; ++i)
								{
									var p = this[i];
									m_fCachedSummedHeight += p.Height;
									if (p.Width > m_fCachedSummedWidth)
										m_fCachedSummedWidth = p.Width;
								}
							}
						}
					}
					break;
					case PageLayoutEnum.ContinuousFacingPages:		// upper left
					{
						// Every page is added to the height, one below another, with one extra
						// spacing.
						h = (iPageCount + 1) * pSpacing;
						w = pSpacing;

						if (m_fCachedSummedHeight == -1)
						{
							m_fCachedSummedHeight = 0;
							if (rotated)
							{
								for (var i = 0; i < iPageCount; ++i)
									m_fCachedSummedHeight += this[i].Width;
							}
							else
							{
								for (var i = 0; i < iPageCount; ++i)
									m_fCachedSummedHeight += this[i].Height;
							}
						}

						// The width is taken from the active page alone and set on every call,
						// even when the height came from the cache.
						if (rotated)
							m_fCachedSummedWidth = pActivePage.Height;
						else
							m_fCachedSummedWidth = pActivePage.Width;
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageOnRight:	// upper right
					{
						// Pages pair as rows (0,1), (2,3), and so on, with each row as tall as its
						// taller page. Even indices form the left column and odd ones the right.
						// For example, 5 pages at spacing 10 give h = (2 + 2) × 10 = 40.
						h = (iPageCount / 2 + 2) * pSpacing;
						w = pSpacing * 2;

						if (m_fCachedSummedHeight == -1)
						{
							m_fCachedSummedHeight = 0;
							if (iPageCount > 0)
							{
								var bigLeft = 0f;
								var bigRight = 0f;
								for (var i = 0; i < iPageCount - 1; i += 2)
								{
									var p1 = this[i];
									var p2 = this[i + 1];
									if (rotated)
									{
										m_fCachedSummedHeight += Math.Max(p1.Width, p2.Width);
										if (p1.Height > bigLeft)
											bigLeft = p1.Height;
										if (p2.Height > bigRight)
											bigRight = p2.Height;
									}
									else
									{
										m_fCachedSummedHeight += Math.Max(p1.Height, p2.Height);
										if (p1.Width > bigLeft)
											bigLeft = p1.Width;
										if (p2.Width > bigRight)
											bigRight = p2.Width;
									}
								}
								// An odd count leaves the last page alone in the left column.
								if (iPageCount % 2 == 1)
								{
									if (rotated)
									{
										m_fCachedSummedHeight += this[iPageCount - 1].Width;
										var h2 = this[iPageCount - 1].Height;
										if (h2 > bigLeft)
											bigLeft = h2;
									}
									else
									{
										m_fCachedSummedHeight += this[iPageCount - 1].Height;
										var w2 = this[iPageCount - 1].Width;
										if (w2 > bigLeft)
											bigLeft = w2;
									}
								}
								m_fCachedSummedWidth = bigLeft + bigRight;
								m_fCachedBiggestLeftWidth = bigLeft; // this is needed to align page correctly later
							}
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageOnLeft:	// upper left
					{
						// Page 0 is a row by itself, followed by pairs (1,2), (3,4), and so on.
						// With 4 pages the rows are [0], [1,2] and [3].
						h = (iPageCount / 2 + 2) * pSpacing;
						w = pSpacing * 2;

						if (m_fCachedSummedHeight == -1)
						{
							m_fCachedSummedHeight = 0;
							if (iPageCount > 0)
							{
								var bigLeft = 0f;
								var bigRight = 0f;

								if (rotated)
									m_fCachedSummedHeight += this[0].Width;
								else
									m_fCachedSummedHeight += this[0].Height;

								for (var i = 1; i < iPageCount - 1; i += 2)
								{
									var p1 = this[i];
									var p2 = this[i + 1];
									if (rotated)
									{
										m_fCachedSummedHeight += Math.Max(p1.Width, p2.Width);
										if (p1.Height > bigLeft)
											bigLeft = p1.Height;
										if (p2.Height > bigRight)
											bigRight = p2.Height;
									}
									else
									{
										m_fCachedSummedHeight += Math.Max(p1.Height, p2.Height);
										if (p1.Width > bigLeft)
											bigLeft = p1.Width;
										if (p2.Width > bigRight)
											bigRight = p2.Width;
									}
								}
								// An even count leaves the last page alone, counted as the left
								// column.
								if (iPageCount % 2 == 0)
								{
									if (rotated)
									{
										m_fCachedSummedHeight += this[iPageCount - 1].Width;
										var h2 = this[iPageCount - 1].Height;
										if (h2 > bigLeft)
											bigLeft = h2;
									}
									else
									{
										m_fCachedSummedHeight += this[iPageCount - 1].Height;
										var w2 = this[iPageCount - 1].Width;
										if (w2 > bigLeft)
											bigLeft = w2;
									}
								}
								m_fCachedSummedWidth = bigLeft + bigRight;
								m_fCachedBiggestLeftWidth = bigLeft; // this is needed to align page correctly later
							}
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageAloneOnRight:
					{
						h = (iPageCount / 2 + 2) * pSpacing;
						w = pSpacing * 2;

						// The height is summed by pairs as in FacingPagesFirstPageOnRight, but the
						// width comes only from the active page and its partner and is recomputed
						// on every call.
						if (iPageCount > 0)
						{
							if (m_fCachedSummedHeight == -1)
							{
								m_fCachedSummedHeight = 0;
								if (rotated)
								{
									for (var i = 0; i < iPageCount - 1; i += 2)
										m_fCachedSummedHeight += Math.Max(this[i].Width, this[i + 1].Width);
									if (iPageCount % 2 == 1)
										m_fCachedSummedHeight += this[iPageCount - 1].Width;
								}
								else
								{
									for (var i = 0; i < iPageCount - 1; i += 2)
										m_fCachedSummedHeight += Math.Max(this[i].Height, this[i + 1].Height);
									if (iPageCount % 2 == 1)
										m_fCachedSummedHeight += this[iPageCount - 1].Height;
								}
							}

							var bigLeft = 0f;
							var bigRight = 0f;
							if (rotated)
							{
								// An odd active index is on the right, with its partner at index -
								// 1; an even one is on the left, with its partner at index + 1
								// when that page exists.
								if (pActivePage.Index % 2 == 1)
								{
									bigRight = pActivePage.Height;
									if (pActivePage.Index > 0)
										bigLeft = this[pActivePage.Index - 1].Height;
								}
								else
								{
									bigLeft = pActivePage.Height;
									if (pActivePage.Index < Count - 1)
										bigRight = this[pActivePage.Index + 1].Height;
								}
							}
							else
							{
								if (pActivePage.Index % 2 == 1)
								{
									bigRight = pActivePage.Width;
									if (pActivePage.Index > 0)
										bigLeft = this[pActivePage.Index - 1].Width;
								}
								else
								{
									bigLeft = pActivePage.Width;
									if (pActivePage.Index < Count - 1)
										bigRight = this[pActivePage.Index + 1].Width;
								}
							}
							m_fCachedSummedWidth = bigLeft + bigRight;
							m_fCachedBiggestLeftWidth = bigLeft; // this is needed to align page correctly later
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageAloneOnLeft:
					{
						h = (iPageCount / 2 + 2) * pSpacing;
						w = pSpacing * 2;

						// The height follows the page-0-alone pairing of
						// FacingPagesFirstPageOnLeft; the width comes only from the active pair.
						if (iPageCount > 0)
						{
							if (m_fCachedSummedHeight == -1)
							{
								m_fCachedSummedHeight = 0;
								if (rotated)
								{
									m_fCachedSummedHeight += this[0].Width;
									for (var i = 1; i < iPageCount - 1; i += 2)
										m_fCachedSummedHeight += Math.Max(this[i].Width, this[i + 1].Width);
									if (iPageCount % 2 == 0)
										m_fCachedSummedHeight += this[iPageCount - 1].Width;
								}
								else
								{
									m_fCachedSummedHeight += this[0].Height;
									for (var i = 1; i < iPageCount - 1; i += 2)
										m_fCachedSummedHeight += Math.Max(this[i].Height, this[i + 1].Height);
									if (iPageCount % 2 == 0)
										m_fCachedSummedHeight += this[iPageCount - 1].Height;
								}
							}

							var bigLeft = 0f;
							var bigRight = 0f;
							if (rotated)
							{
								// Here an even active index is on the right, with its partner at
								// index - 1, and an odd one is on the left, with its partner at
								// index + 1.
								if (pActivePage.Index % 2 == 0)
								{
									bigRight = pActivePage.Height;
									if (pActivePage.Index > 0)
										bigLeft = this[pActivePage.Index - 1].Height;
								}
								else
								{
									bigLeft = pActivePage.Height;
									if (pActivePage.Index < Count - 1)
										bigRight = this[pActivePage.Index + 1].Height;
								}
							}
							else
							{
								if (pActivePage.Index % 2 == 0)
								{
									bigRight = pActivePage.Width;
									if (pActivePage.Index > 0)
										bigLeft = this[pActivePage.Index - 1].Width;
								}
								else
								{
									bigLeft = pActivePage.Width;
									if (pActivePage.Index < Count - 1)
										bigRight = this[pActivePage.Index + 1].Width;
								}
							}
							m_fCachedSummedWidth = bigLeft + bigRight;
							m_fCachedBiggestLeftWidth = bigLeft; // this is needed to align page correctly later
						}
					}
					break;
				}

				// The layout and rotation are remembered so the next call can tell whether its
				// cache still applies.
				m_eCachedSummedSizeLayout = pPageLayout;
				m_iCachedViewRotation = pViewRotation;
				// Spacing is added unscaled and page sizes are scaled: w + summedWidth × pScale,
				// and h + summedHeight × pScale.
				return new BBSizeF(w + m_fCachedSummedWidth * pScale, h + m_fCachedSummedHeight * pScale);
			}
			catch (Exception err)
			{
				PDFUtil.Report.Err(err);
			}

			return BBSizeF.Empty;
		}

		/// <summary>
		/// -1 means not computed. The height is summed across rows and the width is the widest row
		/// or the active pair.
		/// </summary>
		private float m_fCachedSummedHeight;
		private float m_fCachedSummedWidth;
		/// <summary>
		/// The width of the left column, set only by facing layouts. GetPageOffset uses it to place
		/// the right column and right-align left pages.
		/// </summary>
		private float m_fCachedBiggestLeftWidth;
		private PageLayoutEnum m_eCachedSummedSizeLayout;
		private int m_iCachedViewRotation;
		/// <summary>
		/// Clears the width, the height and the remembered layout, but not the biggest left width
		/// or the rotation. Resetting the layout to DefaultLayout makes a later call with another
		/// layout invalidate again.
		/// </summary>
		public void ResetCachedSummedHeight()
		{
			m_fCachedSummedWidth = -1;
			m_fCachedSummedHeight = -1;
			m_eCachedSummedSizeLayout = PageLayoutEnum.DefaultLayout;
		}

		/// <summary>
		/// Frees the cached images of the type on every page (All frees every cached image).
		/// </summary>
		public void ClearCachedImages(PageCachedImageType pPageCachedImageType)
		{
			foreach (Page page in this)
			{
				page.ClearCachedImages(pPageCachedImageType);
			}
		}

		/// <summary>
		/// Returns the page's top-left position in the same coordinates as GetSummedSize: spacing
		/// without scaling plus the sizes of earlier rows times pScale. The earlier rows are summed
		/// on every call. The horizontal position uses the cached widths from GetSummedSize; while
		/// they are -1, x stays 0.
		/// </summary>
		public BBPointF GetPageOffset(Page pPage, float pSpacing, float pScale, PageLayoutEnum pPageLayout, int pViewRotation)
		{
			try
			{
				var i = pPage.Index;
				var h = 0f;
				var w = 0f;
				var y = 0f;
				var x = 0f;

				// Any rotation not a multiple of 180 counts as rotated here.
				var rotated = pViewRotation % 180 > 0;

				switch (pPageLayout)
				{
					case PageLayoutEnum.DefaultLayout:				// upper left
					case PageLayoutEnum.ContinuousPages:			// vertical
					{
						// Each earlier page adds one spacing, plus half for the top margin.
						// Example: i = 2, spacing 10, pages 800 high and scale 0.5 give y = 25 +
						// 800 = 825.
						h = (i + 0.5f) * pSpacing;
						w = pSpacing / 2;

						if (rotated)
						{
							for (var j = 0; j < i; ++j)
								y += this[j].Width;

							if (m_fCachedSummedWidth != -1)
								x = (m_fCachedSummedWidth - pPage.Height) / 2;
						}
						else
						{
							for (var j = 0; j < i; ++j)
								y += this[j].Height;

							// Pages are centred in the summed width: a 500-wide page in a 600-wide
							// column gets x = 50.
							if (m_fCachedSummedWidth != -1)
								x = (m_fCachedSummedWidth - pPage.Width) / 2;
						}
					}
					break;
					case PageLayoutEnum.ContinuousFacingPages:		// upper left
					{
						// Pages stack as in the continuous layout but are not centred, so x stays
						// 0.
						if (rotated)
						{
							h = (i + 1) * pSpacing;
							for (var j = 0; j < i; ++j)
								y += this[j].Width;

							w = pSpacing / 2;
						}
						else
						{
							h = (i + 1) * pSpacing;
							for (var j = 0; j < i; ++j)
								y += this[j].Height;

							w = pSpacing / 2;
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageOnRight:	// upper right
					{
						// Pairs start at index 0. Odd indices go in the right column, starting at
						// the biggest left width, and even indices go in the left column,
						// right-aligned to it.
						h = (i / 2 + 1) * pSpacing;
						// Index 0 gets only the vertical spacing and sits at the origin.
						if (i > 0)
						{
							if (rotated)
							{
								// Adds the full pair rows above this page: for i = 4 or 5 the rows
								// (0,1) and (2,3); for i = 3 the row (0,1).
								for (var j = 0; j < i - 1; j += 2)
									y += Math.Max(this[j].Width, this[j + 1].Width);
							}
							else
							{
								for (var j = 0; j < i - 1; j += 2)
									y += Math.Max(this[j].Height, this[j + 1].Height);
							}

							if (m_fCachedSummedWidth != -1)
							{
								// A right-column page starts at the biggest left width, and a
								// left-column page ends at it. Only the spacing share differs, 1.5
								// versus 0.5.
								if (pPage.Index % 2 == 1)
								{
									x = m_fCachedBiggestLeftWidth;
									w = pSpacing * 1.5f;
								}
								else
								{
									if (rotated)
										x = m_fCachedBiggestLeftWidth - pPage.Height;
									else
										x = m_fCachedBiggestLeftWidth - pPage.Width;

									w = pSpacing * 0.5f;
								}
							}
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageOnLeft:	// upper left
					{
						// The spacing counts rows, with page 0 alone: i = 1 or 2 gives 2 spacings,
						// and i = 3 or 4 gives 3.
						h = ((i + 1) / 2 + 1) * pSpacing;
						if (i > 0)
						{
							if (rotated)
							{
								y += this[0].Width;
								// Page 0's size comes first, then pairs (1,2), (3,4), and so on
								// above this row; i = 5 adds (1,2) and (3,4).
								for (var j = 2; j < i; j += 2)
									y += Math.Max(this[j - 1].Width, this[j].Width);
							}
							else
							{
								y += this[0].Height;
								for (var j = 2; j < i; j += 2)
									y += Math.Max(this[j - 1].Height, this[j].Height);
							}

							if (m_fCachedSummedWidth != -1)
							{
								// In this layout even indices go in the right column and odd ones
								// are right-aligned in the left.
								if (pPage.Index % 2 == 0)
								{
									x = m_fCachedBiggestLeftWidth;
									w = pSpacing * 1.5f;
								}
								else
								{
									if (rotated)
										x = m_fCachedBiggestLeftWidth - pPage.Height;
									else
										x = m_fCachedBiggestLeftWidth - pPage.Width;

									w = pSpacing * 0.5f;
								}
							}
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageAloneOnRight:
					{
						h = (i / 2 + 1) * pSpacing;
						if (i > 0)
						{
							if (rotated)
							{
								for (var j = 0; j < i - 1; j += 2)
									y += Math.Max(this[j].Width, this[j + 1].Width);
							}
							else
							{
								for (var j = 0; j < i - 1; j += 2)
									y += Math.Max(this[j].Height, this[j + 1].Height);
							}

							if (m_fCachedSummedWidth != -1)
							{
								// Only the active pair is shown side by side, so the left page
								// sits at 0 and the right page starts at the biggest left width.
								if (pPage.Index % 2 == 1)
								{
									x = m_fCachedBiggestLeftWidth;
									w = pSpacing * 1.5f;
								}
								else
								{
									// The left column is not right-aligned here; its x is fixed at
									// 0.
									x = 0;
									w = pSpacing * 0.5f;
								}
							}
						}
					}
					break;
					case PageLayoutEnum.FacingPagesFirstPageAloneOnLeft:
					{
						// Rows are counted as in FacingPagesFirstPageOnLeft, with page 0 alone,
						// but the left page is placed at 0 rather than right-aligned.
						h = ((i + 1) / 2 + 1) * pSpacing;
						if (i > 0)
						{
							if (rotated)
							{
								y += this[0].Width;
								for (var j = 2; j < i; j += 2)
									y += Math.Max(this[j - 1].Width, this[j].Width);
							}
							else
							{
								y += this[0].Height;
								for (var j = 2; j < i; j += 2)
									y += Math.Max(this[j - 1].Height, this[j].Height);
							}

							if (m_fCachedSummedWidth != -1)
							{
								if (pPage.Index % 2 == 0)
								{
									x = m_fCachedBiggestLeftWidth;
									w = pSpacing * 1.5f;
								}
								else
								{
									x = 0;
									w = pSpacing * 0.5f;
								}
							}
						}
					}
					break;
				}

				// Spacing is added unscaled and page offsets are scaled, matching how
				// GetSummedSize builds the total size.
				return new BBPointF(w + x * pScale, h + y * pScale);
			}
			catch(Exception err)
			{
				PDFUtil.Report.Err(err);
			}

			return BBPointF.Empty;
		}
	}
}
