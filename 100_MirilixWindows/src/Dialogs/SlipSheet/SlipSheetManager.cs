/*
 * Runs batch slip-sheet operations over the page matches held by a BatchMatchManager. It can
 * replace matched pages, insert new-revision pages before or after the current ones, or, in Sets
 * mode, copy markups and then stamp. An entry method records the operation and options, and
 * InitProgress runs the matching Process method inside a progress dialog before detaching the
 * handlers again. The process methods walk PageMatchList and open one transaction per loaded
 * document. They move pages and markups through SlipSheetPage and ApplyReplacePages, then end or
 * cancel each transaction and save unloaded documents once a document's processed count reaches
 * its expected count. A shared cancel flag is checked between steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.Flatten;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.Support;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Tabs;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using static DradeZa.Documents;
using DradeZa.OptionalContent;
using DradeZa.Outlines;
using DradeZa.Stamp;
using DradeZa.Tags;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Framework.Tabs;
using UniqueID = DradeZa.UniqueID;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using InsertFileData = Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData;
using DialogInsertPages = Mirilix.Redline.Dialogs.PagesManagement.DialogInsertPages;

namespace Mirilix.Windows.Dialogs.SlipSheet {
	using Redline = Mirilix.Framework.Redline;
	using SplitItem = Mirilix.Framework.Redline.SplitItem;

	/// <summary>
	/// Holds per-run options set by the constructor and entry methods; one instance can run several
	/// operations in turn, each rebuilding its own progress dialog.
	/// </summary>
	public class SlipSheetManager
	{
		/// <summary>
		/// Divides the progress fraction: 2 only when both markup copying and stamping are on,
		/// because ProcessSetsSlipSheet then runs the replace pass and the insert pass one after
		/// the other, each counting from zero. With 10 matches at i=5 the bar shows 5/(10*2)=0.25
		/// instead of 0.5.
		/// </summary>
		private float m_fSetsDualProgressFactor
		{
			get
			{
				if (!this.m_bCopyMarkups || !this.m_bApplyStamp) {
					return 1f;
				}
				return 2f;
			}
		}

		/// <summary>
		/// Only the constructor sets Sets mode, which decides the copy direction and which
		/// page-count table is used. The entry methods later overwrite the markup and stamp flags.
		/// m_iActivePage stays -1 until the insert pass computes it per match.
		/// </summary>
		public SlipSheetManager(BatchMatchManager pBatchMatchManager, bool pSetsSlipSheetMode = false, bool pSetsCopyMarkups = false, bool pUnflattenBeforeCopy = false, bool pFlattenAfterCopy = false, bool pSetsStampRevisions = false)
		{
			this.m_bUserCancel = false;
			this.m_bPageContentOnly = false;
			this.m_bApplyStamp = false;
			this.m_iActivePage = -1;
			this.m_oIfdList = new List<InsertFileData>();
			this._outlineItemsToPostProcess = new List<DestinationInfo>();
			this.m_oBatchMatchManager = pBatchMatchManager;
			this.m_bSetsSlipsheetMode = pSetsSlipSheetMode;
			this.m_bCopyMarkups = pSetsCopyMarkups;
			this.m_bUnflattenBeforeCopy = pUnflattenBeforeCopy;
			this.m_bFlattenAfterCopy = pFlattenAfterCopy;
			this.m_bApplyStamp = pSetsStampRevisions;
		}

		/// <summary>
		/// Content-only mode is chosen when markups are copied with neither unflatten nor flatten;
		/// for example copy=true with both flatten options false gives true, and any flatten option
		/// gives false. The run is synchronous inside the progress dialog and the result is false
		/// after a user cancel.
		/// </summary>
		internal bool ReplacePages(bool pCopyMarkups, bool pUnflattenBeforeCopy, bool pFlattenAfterCopy)
		{
			this.m_eSlipSheetOperation = SlipSheetOperationEnu.Replace;
			this.m_bCopyMarkups = pCopyMarkups;
			this.m_bUnflattenBeforeCopy = pUnflattenBeforeCopy;
			this.m_bFlattenAfterCopy = pFlattenAfterCopy;
			this.m_bPageContentOnly = (this.m_bCopyMarkups && !this.m_bUnflattenBeforeCopy && !this.m_bFlattenAfterCopy);
			this.InitProgress();
			return !this.m_bUserCancel;
		}

		/// <summary>
		/// Reads the insert-pages preferences before running, because ProcessPrependOrAppendPages
		/// passes them to DialogInsertPages.ApplyInsertPages.
		/// </summary>
		internal bool PrependPages(bool pApplyStamp, bool pCopyMarkups, bool pUnflattenBeforeCopy, bool pFlattenAfterCopy)
		{
			this.m_eSlipSheetOperation = SlipSheetOperationEnu.Prepend;
			this.m_bApplyStamp = pApplyStamp;
			this.m_bCopyMarkups = pCopyMarkups;
			this.m_bUnflattenBeforeCopy = pUnflattenBeforeCopy;
			this.m_bFlattenAfterCopy = pFlattenAfterCopy;
			this.InitInsertOptions();
			this.InitProgress();
			return !this.m_bUserCancel;
		}

		/// <summary>
		/// Same as prepend except that ProcessPrependOrAppendPages inserts one index past the
		/// current page.
		/// </summary>
		internal bool AppendPages(bool pApplyStamp, bool pCopyMarkups, bool pUnflattenBeforeCopy, bool pFlattenAfterCopy)
		{
			this.m_eSlipSheetOperation = SlipSheetOperationEnu.Append;
			this.m_bApplyStamp = pApplyStamp;
			this.m_bCopyMarkups = pCopyMarkups;
			this.m_bUnflattenBeforeCopy = pUnflattenBeforeCopy;
			this.m_bFlattenAfterCopy = pFlattenAfterCopy;
			this.InitInsertOptions();
			this.InitProgress();
			return !this.m_bUserCancel;
		}

		/// <summary>
		/// Uses the flags given to the constructor; ProcessSetsSlipSheet decides from them whether
		/// to run the replace pass, the stamp pass or both.
		/// </summary>
		internal bool SetsSlipSheetPages()
		{
			this.m_eSlipSheetOperation = SlipSheetOperationEnu.SetsCopyStamp;
			this.InitInsertOptions();
			this.InitProgress();
			return !this.m_bUserCancel;
		}

		/// <summary>
		/// The preferences are read once per run and then used unchanged for every match in that
		/// run.
		/// </summary>
		private void InitInsertOptions()
		{
			this.m_bIncludeBookmarks = APreferences.Keg.DocInsertPagesIncludeBookmarks;
			this.m_bIncludeFileAttachments = APreferences.Keg.DocInsertPagesIncludeFileAttachments;
			this.m_bMergeDocumentProperties = APreferences.Keg.DocInsertPagesMergeDocumentProperties;
			this.m_bMergeLayers = APreferences.Keg.DocInsertPagesMergeLayers;
			this.m_bUseFileNameAsPageLabel = APreferences.Keg.DocInsertPagesUseFilenameAsPageLabel;
		}

		/// <summary>
		/// Each call builds a new dialog and subscribes exactly one process handler, chosen by the
		/// operation, plus the cancel handler. RunProgressTask(true) does the work, and
		/// CleanUpProgress removes the same handlers. These switch cases must stay in step with
		/// CleanUpProgress, or a handler stays attached to the dialog.
		/// </summary>
		private void InitProgress()
		{
			this.m_oDialogProgress = new DialogProgressViewModel("", true, 0.0, 100.0);
			switch (this.m_eSlipSheetOperation) {
			case SlipSheetOperationEnu.Prepend:
			case SlipSheetOperationEnu.Append:
				this.m_oDialogProgress.OnProgressProcess += this.ProcessPrependOrAppendPages;
				break;
			case SlipSheetOperationEnu.Replace:
				this.m_oDialogProgress.OnProgressProcess += this.ProcessReplacePages;
				break;
			case SlipSheetOperationEnu.SetsCopyStamp:
				this.m_oDialogProgress.OnProgressProcess += this.ProcessSetsSlipSheet;
				break;
			}
			this.m_oDialogProgress.OnProgressCancel += this.ProgressCancel;
			this.m_oDialogProgress.RunProgressTask(true);
			this.CleanUpProgress(this.m_oDialogProgress);
		}

		/// <summary>
		/// Mirrors InitProgress and unsubscribes by the same operation value, so
		/// m_eSlipSheetOperation must not change while the dialog runs.
		/// </summary>
		private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
		{
			switch (this.m_eSlipSheetOperation) {
			case SlipSheetOperationEnu.Prepend:
			case SlipSheetOperationEnu.Append:
				pDialogProgress.OnProgressProcess -= this.ProcessPrependOrAppendPages;
				break;
			case SlipSheetOperationEnu.Replace:
				pDialogProgress.OnProgressProcess -= this.ProcessReplacePages;
				break;
			case SlipSheetOperationEnu.SetsCopyStamp:
				this.m_oDialogProgress.OnProgressProcess -= this.ProcessSetsSlipSheet;
				break;
			}
			pDialogProgress.OnProgressCancel -= this.ProgressCancel;
		}

		/// <summary>
		/// Only sets the flag. Work stops at the next check of m_bUserCancel in the process
		/// methods, so a step that is already running finishes first.
		/// </summary>
		private void ProgressCancel(DialogProgressViewModel pDialogProgress)
		{
			this.m_bUserCancel = true;
		}

		/// <summary>
		/// In Sets mode the replace pass copies markups from the current revision onto the new
		/// revision, because the roles are swapped. Then, unless cancelled, the insert pass stamps.
		/// That pass skips items whose replace step recorded an error, because it checks
		/// ProcessFailErrorString.
		/// </summary>
		private void ProcessSetsSlipSheet(DialogProgressViewModel pDialogProgress)
		{
			if (this.m_bCopyMarkups) {
				this.ProcessReplacePages(pDialogProgress);
			}
			if (this.m_bUserCancel) {
				return;
			}
			if (!this.m_bApplyStamp) {
				return;
			}
			this.ProcessPrependOrAppendPages(pDialogProgress);
		}

		/// <summary>
		/// Treats the current-revision document as target and the new-revision document as source,
		/// swapped in Sets mode. Consecutive matches that share both documents are grouped, but
		/// only when markups are not copied and Sets mode is off, so their pages go through one
		/// SlipSheetPage call and share one result. The outer finally ends any transaction still
		/// open, including after a cancel return.
		/// </summary>
		private void ProcessReplacePages(DialogProgressViewModel pDialogProgress)
		{
			List<DocumentTransaction> transactions = new List<DocumentTransaction>();
			try {
				// processedCounts counts the matches seen per target document. When it equals
				// totalCounts the document is finished, so its transaction is closed and, if the
				// document is not open, it is saved. A document with 3 matches closes on the
				// third.
				int matchCount = this.m_oBatchMatchManager.PageMatchList.Count;
				List<Document> succeededDocs = new List<Document>();
				Document lastFailedDoc = null;
				int failCount = 0;
				Dictionary<Document, int> processedCounts = new Dictionary<Document, int>();
				// In Sets mode the target is the new-revision document, so its expected counts
				// come from NewDocPageCounts.
				Dictionary<Document, int> totalCounts = this.m_oBatchMatchManager.CurrentDocPageCounts;
				if (this.m_bSetsSlipsheetMode) {
					totalCounts = this.m_oBatchMatchManager.NewDocPageCounts;
				}
				List<int> targetPages = new List<int>();
				List<int> sourcePages = new List<int>();
				bool grouping = false;
				List<BatchPageMatchItem> groupedItems = new List<BatchPageMatchItem>();
				for (int i = 0; i < matchCount; i++) {
					if (this.m_bUserCancel) {
						return;
					}
					BatchPageMatchItem matchItem = this.m_oBatchMatchManager.PageMatchList[i];
					Document doc = matchItem.CurrentRevPageItem.Doc;
					Document sourceDoc = matchItem.NewRevPageItem.Doc;
					if (this.m_bSetsSlipsheetMode) {
						doc = matchItem.NewRevPageItem.Doc;
						sourceDoc = matchItem.CurrentRevPageItem.Doc;
					}
					try {
						if (processedCounts.ContainsKey(doc)) {
							processedCounts[doc]++;
						} else {
							processedCounts.Add(doc, 1);
						}
						// More than 10 consecutive failures on one document mark its later matches
						// as skipped without trying them. failCount restarts at 1 when a different
						// document fails.
						if (lastFailedDoc == doc && failCount > 10) {
							matchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrSkippedPriorError);
						} else {
							// The page lists and groupedItems carry over between iterations while
							// grouping and are cleared only when a new group starts.
							if (!grouping) {
								groupedItems.Clear();
								targetPages.Clear();
								sourcePages.Clear();
							}
							if (this.m_bSetsSlipsheetMode) {
								targetPages.Add(matchItem.NewRevPageItem.PageIndex);
								sourcePages.Add(matchItem.CurrentRevPageItem.PageIndex);
							} else {
								targetPages.Add(matchItem.CurrentRevPageItem.PageIndex);
								sourcePages.Add(matchItem.NewRevPageItem.PageIndex);
							}
							// Looks ahead one match. For A1→B1, A2→B2, A3→C1, iteration 0 is kept
							// and skipped, iteration 1 replaces A1,A2 with B1,B2, and iteration 2
							// runs alone. The last match always closes its group because i <
							// matchCount-1 fails there.
							if (!this.m_bSetsSlipsheetMode && !this.m_bCopyMarkups && i < matchCount - 1) {
								BatchPageMatchItem nextItem = this.m_oBatchMatchManager.PageMatchList[i + 1];
								if (nextItem.CurrentRevPageItem.Doc == matchItem.CurrentRevPageItem.Doc && nextItem.NewRevPageItem.Doc == matchItem.NewRevPageItem.Doc) {
									grouping = true;
									groupedItems.Add(matchItem);
									continue;
								}
							}
							grouping = false;
							if (this.m_bSetsSlipsheetMode) {
								this.m_oDialogProgress.Message = string.Format(CoreLoc.Translated.StrReplacingPagesIn, matchItem.NewRevPageItem.ShortFileName);
							} else {
								this.m_oDialogProgress.Message = string.Format(CoreLoc.Translated.StrReplacingPagesIn, matchItem.CurrentRevPageItem.ShortFileName);
							}
							// Progress is the index over the match count, scaled by the dual-pass
							// factor.
							this.m_oDialogProgress.Progress = (double)((float)i / ((float)matchCount * this.m_fSetsDualProgressFactor));
							// One transaction per document loaded in the application, active or
							// inactive, is started on its first processed match and reused
							// afterwards. The list is also what the outer finally closes.
							if (Redline.Core.Documents.ContainsActiveOrInactive(doc)) {
								bool hasTransaction = false;
								foreach (DocumentTransaction documentTransaction in transactions) {
									if (documentTransaction.Document == doc) {
										hasTransaction = true;
										break;
									}
								}
								if (!hasTransaction) {
									DocumentTransaction transaction = doc.TransactionStart(CoreLoc.Translated.StrFeatureBatchSlipsheetPages, DocTransRebuildEnum.Thumbnails, null);
									transactions.Add(transaction);
								}
							}
							bool failed = false;
							string errorMessage = "";
							if (this.m_bUserCancel) {
								return;
							}
							// Captures the page objects at the target indexes before replacing, so
							// outline items that pointed at them can be redirected to the pages
							// that end up at the same indexes.
							List<Page> sourcePageObjects = (from pageIndex in targetPages
							select doc.DocCatalog.Pages[pageIndex]).ToList<Page>();
							bool targetHas3D;
							if (this.SlipSheetPage(sourceDoc, doc, sourcePages, targetPages, out targetHas3D)) {
								if (this.m_bUserCancel) {
									return;
								}
								// For each source page with a matching target index, outline items
								// whose destination was the old page, or had no page, now point at
								// the new page.
								for (int j = 0; j < sourcePages.Count; j++) {
									if (targetPages.Count > j) {
										DestinationPageRedirect pageRedirect = new DestinationPageRedirect(sourcePageObjects[j], doc.DocCatalog.Pages[targetPages[j]]);
										SlipSheetManager.RedirectReplaceOutlines(doc.DocCatalog.Outline, pageRedirect);
									}
								}
								// A document not open as active is saved after its last match; an
								// inactive one has its transaction ended first. The SaveDocument
								// flag is true unless the document is inactive outside Sets mode.
								if (processedCounts[doc] == totalCounts[doc] && !Redline.Core.Documents.Contains(doc)) {
									bool inactive = Redline.Core.Documents.ContainsInactive(doc);
									if (inactive) {
										doc.TransactionEnd();
									}
									if (!this.m_oBatchMatchManager.SaveDocument(doc, !inactive || this.m_bSetsSlipsheetMode)) {
										failed = true;
										errorMessage = CoreLoc.Translated.ErrStrFailedSaveOutputFile;
									}
								}
							} else {
								// The failure counter here feeds the skip rule above, and a 3D
								// annotation on the target gives its own message.
								failed = true;
								if (lastFailedDoc != doc) {
									lastFailedDoc = doc;
									failCount = 1;
								} else {
									failCount++;
								}
								if (targetHas3D) {
									errorMessage = CoreLoc.Translated.ErrStrUnableToCopyMarkupsTo3D;
								} else {
									errorMessage = CoreLoc.Translated.ErrStrFailedReplacePage;
								}
							}
							// Results go to the current item and every grouped item, so grouped
							// matches share one outcome.
							if (failed) {
								PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrBatchSlipSheetCannotUpdateFile, doc.FileName));
								this.SetProcessResultsMulti(matchItem, groupedItems, false, errorMessage);
							} else {
								if (!succeededDocs.Contains(doc)) {
									succeededDocs.Add(doc);
								}
								this.SetProcessResultsMulti(matchItem, groupedItems, true, null);
							}
						}
					} catch (Exception ex) {
						// An exception fails this match and its group, but the loop continues with
						// the next match.
						PDFUtil.Report.Err(ex);
						this.SetProcessResultsMulti(matchItem, groupedItems, false, CoreLoc.Translated.ErrStrExceptionOccuredCheckLog);
					} finally {
						// After a document's last match, a document with any success has its
						// transaction ended and, if it is active, its view refreshed on the main
						// thread. A document with no success has its transaction cancelled through
						// the invoker. One success is enough to keep a document's changes.
						if (Redline.Core.Documents.ContainsActiveOrInactive(doc) && doc.InTransaction && processedCounts[doc] == totalCounts[doc]) {
							if (succeededDocs.Contains(doc)) {
								doc.TransactionEnd();
								if (Redline.Core.Documents.Contains(doc)) {
									Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.RefreshDocumentAndTabs), new object[] {
										doc
									});
								}
							} else {
								doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
							}
						}
					}
				}
			} finally {
				// Ends transactions still open, for example after a cancel return or for a
				// document whose processed count never reached its total.
				foreach (DocumentTransaction documentTransaction in transactions) {
					if (documentTransaction != null && documentTransaction.Document != null) {
						if (documentTransaction.Document.InTransaction) {
							documentTransaction.Document.TransactionEnd();
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces pTargetPages in pTargetDoc with pSourcePages from pSourceDoc. When markups must
		/// move (Sets mode, or markup copy without content-only), the page that keeps its markups
		/// is extracted to a temp PDF, gets the new content laid under those markups, and that
		/// one-page copy becomes the source for the final replace. It returns false with
		/// pTargetHas3D set when the checked pages hold 3D annotations.
		/// </summary>
		private bool SlipSheetPage(Document pSourceDoc, Document pTargetDoc, List<int> pSourcePages, List<int> pTargetPages, out bool pTargetHas3D)
		{
			pTargetHas3D = false;
			bool sameDoc = pSourceDoc == pTargetDoc;
			PageActionTracker pageActionTracker = null;
			Dictionary<int, string> pageLabels = new Dictionary<int, string>();
			Dictionary<string, AAction> savedActions = new Dictionary<string, AAction>();
			List<int> extractedPages = new List<int>();
			// The extracted temp file holds a single page, so index 0 is the only page ever used
			// from it.
			extractedPages.Add(0);
			Document originalSourceDoc = pSourceDoc;
			List<int> originalSourcePages = pSourcePages;
			FlattenMarkupOptions flattenMarkupOptions = null;
			// Flatten options are read only when a flatten step is requested; both later uses of
			// this value sit behind the same flags.
			if (this.m_bUnflattenBeforeCopy || this.m_bFlattenAfterCopy) {
				flattenMarkupOptions = APreferences.Keg.GetFlattenOptions(Redline.Core.Documents);
			}
			FlattenLayerOptions flattenLayerOptions = new FlattenLayerOptions(false, new List<string> {
				null
			}, true, null);
			FlattenMarkupPopup flattenMarkupPopup = new FlattenMarkupPopup(false, null, false, null);
			// Replace mode swaps the roles for the markup step: the old target pages are
			// extracted, because they carry the markups, and the original source pages supply the
			// content.
			if (this.m_bSetsSlipsheetMode || (this.m_bCopyMarkups && !this.m_bPageContentOnly)) {
				List<int> originalTargetPages = new List<int>(pTargetPages);
				Document originalTargetDoc = pTargetDoc;
				if (this.m_eSlipSheetOperation == SlipSheetOperationEnu.Replace) {
					pSourceDoc = pTargetDoc;
					pTargetDoc = originalSourceDoc;
					pTargetPages = pSourcePages;
					pSourcePages = new List<int>(originalTargetPages);
				}
				// Checks the pages that supply content for the markup copy: the source pages after
				// the Replace swap, or the inserted page otherwise. A 3D annotation there stops
				// the copy.
				if (this.PageHas3D(pTargetDoc, pTargetPages)) {
					pTargetHas3D = true;
					return false;
				}
				// Labels are stored under the original target index so they can be put back on the
				// final target pages. For example, target page 4 with source page 7 labelled
				// "A-101" is stored as 4→"A-101" and later set on page 4.
				for (int i = 0; i < pTargetPages.Count; i++) {
					string label = pTargetDoc.DocCatalog.Pages[pTargetPages[i]].PageLabel(false);
					if (!string.IsNullOrEmpty(label)) {
						pageLabels.Add(originalTargetPages[i], label);
					}
				}
				// A random file name in the batch temp folder keeps the extracted copies of
				// different calls apart.
				string tempFile = Path.Combine(this.m_oBatchMatchManager.TempDocuments.TempPath, string.Format("{0}.pdf", Path.GetRandomFileName()));
				List<SplitItem> splitItems = new List<SplitItem>();
				splitItems.Add(new SplitItem(pSourceDoc, null, tempFile, pSourcePages));
				List<string> outputFiles = new List<string>();
				outputFiles.Add(tempFile);
				if (this.m_bUserCancel) {
					return false;
				}
				// Saves the GoTo actions of the first source page's annotations, either hyperlink
				// clicks or markup actions, keyed by UniqueID. After the replace they are restored
				// on annotations with the same ID that no longer carry a GoTo.
				foreach (Annotation annotation in pSourceDoc.Pages[pSourcePages[0]].Annotations) {
					if (annotation.ActionClick is ActionGoTo) {
						savedActions.Add(annotation.UniqueID, annotation.ActionClick);
					} else if (UpdateHyperlinks.AnnotHasMarkupAction(annotation) && (annotation as AnnotationMarkup).Action.AAction is ActionGoTo) {
						savedActions.Add(annotation.UniqueID, (annotation as AnnotationMarkup).Action.AAction);
					}
				}
				if (!Revu.Application.ExtractPages(pSourceDoc, pSourcePages, null, outputFiles, false, SlipSheetManager.SLIPSHEET_ID, splitItems, false, false, true, true)) {
					PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrExtractFailedOn, pSourceDoc.FileName));
					return false;
				}
				DocumentOpenResultEnu openResult;
				Document extractedDoc = this.m_oBatchMatchManager.TempDocuments.Open(tempFile, out openResult, default(CancellationToken));
				if (this.m_bUserCancel) {
					return false;
				}
				// Unflattening happens on the extracted copy before its content is swapped. Errors
				// are shown in a modal warning, but the copy continues.
				if (this.m_bUnflattenBeforeCopy) {
					flattenMarkupOptions.Flattening = false;
					string errorsMsg;
					ApplyFlatten.ApplyFlattenMarkups(extractedDoc, extractedPages, SlipSheetManager.SLIPSHEET_ID, flattenMarkupOptions, flattenLayerOptions, flattenMarkupPopup, out errorsMsg, CancellationToken.None, true);
					if (!string.IsNullOrEmpty(errorsMsg)) {
						MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrBatchSlipsheetPages, errorsMsg, Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.Ok, Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Warning, false, null, BBDialogResult.OK);
						viewModel.DialogService.ShowModal(viewModel, null);
					}
				}
				if (this.m_bUserCancel) {
					return false;
				}
				// A content-only replace puts pTargetDoc's pages into extracted page 0 while
				// keeping that page's annotations. A failed open of the temp file also ends here
				// with false.
				if (openResult != DocumentOpenResultEnu.Success || !SlipSheetManager.ApplyReplacePages(extractedDoc, extractedPages, pTargetDoc, pTargetPages, true, SlipSheetManager.SLIPSHEET_ID, this._outlineItemsToPostProcess, false, false)) {
					PDFUtil.Report.Err(CoreLoc.Translated.ErrStrFailedReplacePage);
					return false;
				}
				if (this.m_bUserCancel) {
					return false;
				}
				// The extracted copy becomes the source, and in Replace mode the original target
				// is restored for the final step.
				pSourceDoc = extractedDoc;
				pSourcePages = extractedPages;
				if (this.m_eSlipSheetOperation == SlipSheetOperationEnu.Replace) {
					pTargetDoc = originalTargetDoc;
					pTargetPages = originalTargetPages;
				}
				if (this.m_bUserCancel) {
					return false;
				}
			}
			// sameDoc is passed as slipsheetAppending, which makes ApplyReplacePages read each
			// pre-delete page one index further on.
			if (SlipSheetManager.ApplyReplacePages(pTargetDoc, pTargetPages, pSourceDoc, pSourcePages, this.m_bPageContentOnly, SlipSheetManager.SLIPSHEET_ID, this._outlineItemsToPostProcess, true, sameDoc)) {
				// Each final target page gets the label stored under its index, one page at a
				// time.
				if (pageLabels.Count > 0) {
					foreach (int targetPage in pTargetPages) {
						List<int> labelPages = new List<int>();
						labelPages.Add(targetPage);
						pTargetDoc.DocCatalog.SetPageLabels(labelPages, SequenceStyle.None, pageLabels[targetPage], 0, false);
					}
				}
				if (savedActions.Count > 0) {
					foreach (Annotation targetAnnotation in pTargetDoc.DocCatalog.Pages[pTargetPages[0]].Annotations) {
						if (targetAnnotation is AnnotationHyperlink) {
							if (targetAnnotation.ActionClick != null && !(targetAnnotation.ActionClick is ActionGoTo) && savedActions.ContainsKey(targetAnnotation.UniqueID)) {
								(savedActions[targetAnnotation.UniqueID] as ActionGoTo).EnableDocumentTransaction();
								targetAnnotation.ActionClick = savedActions[targetAnnotation.UniqueID];
							}
						} else if (UpdateHyperlinks.AnnotHasMarkupAction(targetAnnotation)) {
							AnnotationMarkup annotationMarkup = targetAnnotation as AnnotationMarkup;
							if (!(annotationMarkup.Action.AAction is ActionGoTo) && savedActions.ContainsKey(targetAnnotation.UniqueID)) {
								(savedActions[targetAnnotation.UniqueID] as ActionGoTo).EnableDocumentTransaction();
								annotationMarkup.Action.AAction = savedActions[targetAnnotation.UniqueID];
							}
						}
					}
				}
				// In Sets mode, hyperlinks in the target are rebuilt from a map of each original
				// source page to the target page at the same position.
				if (this.m_bSetsSlipsheetMode) {
					UpdateHyperlinkPageMap updateHyperlinkPageMap = new UpdateHyperlinkPageMap();
					for (int j = 0; j < pTargetPages.Count; j++) {
						updateHyperlinkPageMap.AddPageMapEntry(originalSourceDoc.DocCatalog.Pages[originalSourcePages[j]], pTargetDoc.DocCatalog.Pages[pTargetPages[j]]);
					}
					Dictionary<string, string> markupIDMap = null;
					if (pageActionTracker != null) {
						markupIDMap = pageActionTracker.NewToSrcMarkupIDMap;
					}
					UpdateHyperlinks.InsertPages_RebuildHyperlinks(pTargetDoc, pSourceDoc.Documents, updateHyperlinkPageMap, null, markupIDMap, false);
				}
				// Flattening after the copy attaches tracker handlers before ApplyFlattenMarkups
				// and detaches them afterwards, so the pages do not keep references to the
				// tracker.
				if (this.m_bFlattenAfterCopy) {
					pageActionTracker = new PageActionTracker();
					foreach (int flattenPageIndex in extractedPages) {
						Page page = pTargetDoc.DocCatalog.Pages[flattenPageIndex];
						page.OnFlattenMarkups_ActionFound += pageActionTracker.OnActionFound;
						page.OnFlattenMarkups_ActionConvertedToHyperlink += pageActionTracker.OnActionConvertedToHyperlink;
					}
					flattenMarkupOptions = APreferences.Keg.GetFlattenOptions(Redline.Core.Documents);
					string flattenErrors;
					ApplyFlatten.ApplyFlattenMarkups(pTargetDoc, pTargetPages, SlipSheetManager.SLIPSHEET_ID, flattenMarkupOptions, flattenLayerOptions, flattenMarkupPopup, out flattenErrors, CancellationToken.None, true);
					if (!string.IsNullOrEmpty(flattenErrors)) {
						MessageBoxViewModel flattenMessageBox = new MessageBoxViewModel(CoreLoc.Translated.StrBatchSlipsheetPages, flattenErrors, Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.Ok, Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Warning, false, null, BBDialogResult.OK);
						flattenMessageBox.DialogService.ShowModal(flattenMessageBox, null);
					}
					foreach (int flattenPageIndex in extractedPages) {
						Page page = pTargetDoc.DocCatalog.Pages[flattenPageIndex];
						page.OnFlattenMarkups_ActionFound -= pageActionTracker.OnActionFound;
						page.OnFlattenMarkups_ActionConvertedToHyperlink -= pageActionTracker.OnActionConvertedToHyperlink;
					}
				}
				// Replaced pages in a document that belongs to the Sets tab's current set are
				// flagged as new there.
				DockTabPageSet dockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
				if (dockTabPageSet.PageSetBEXFile != null && dockTabPageSet.PageSetBEXFile.ContainsDocument(pTargetDoc)) {
					dockTabPageSet.PageSetBEXFile.FlagNewPages(pTargetPages.Select((int pageIndex) => pTargetDoc.DocCatalog.Pages[pageIndex]).ToList<Page>());
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a one-entry map from the old page's key to the new page and walks the whole
		/// outline. With replaceNullPages on, top-level items whose GoTo has no page also go to the
		/// new page.
		/// </summary>
		private static void RedirectReplaceOutlines(Outline outline, DestinationPageRedirect pageRedirect)
		{
			if (outline == null) {
				return;
			}
			OutlineItem outlineItem = outline.First;
			Dictionary<string, Page> oldToNewPages = new Dictionary<string, Page>();
			oldToNewPages.Add(((DocObject)pageRedirect.OldPage).Key, pageRedirect.NewPage);
			SlipSheetManager.RedirectOutlines(outlineItem, oldToNewPages, true);
		}

		/// <summary>
		/// Starts at the first child of the outline's last top-level item, so only bookmarks under
		/// that entry are redirected, and without the null-page fallback.
		/// </summary>
		private static void RedirectInsertOutlines(Outline outline, Dictionary<string, Page> oldToNewPages)
		{
			if (outline == null) {
				return;
			}
			SlipSheetManager.RedirectOutlines(((Outline)outline.Last).First, oldToNewPages, false);
		}

		/// <summary>
		/// Walks siblings in a loop and children by recursion. replaceNullPages applies only at the
		/// starting level, because the recursion always passes false. A GoTo is redirected when its
		/// page key is in the map.
		/// </summary>
		private static void RedirectOutlines(OutlineItem oi, Dictionary<string, Page> oldToNewPages, bool replaceNullPages = false)
		{
			while (oi != null) {
				ActionGoTo actionGoTo = oi.Action as ActionGoTo;
				if (actionGoTo != null) {
					if (replaceNullPages && actionGoTo.Destination.Page == null) {
						// Uses the map's first entry, which for the one-entry maps built here is
						// the new page.
						KeyValuePair<string, Page> keyValuePair = oldToNewPages.First<KeyValuePair<string, Page>>();
						if (keyValuePair.Value != null) {
							actionGoTo.Destination.RedirectPage(keyValuePair.Value);
						}
					} else {
						Page page;
						if (actionGoTo.Destination.Page != null && oldToNewPages.TryGetValue(((DocObject)actionGoTo.Destination.Page).Key, out page)) {
							actionGoTo.Destination.RedirectPage(page);
						}
					}
				}
				if (((Outline)oi).Count > 0) {
					SlipSheetManager.RedirectOutlines(((Outline)oi).First, oldToNewPages, false);
				}
				oi = oi.Next;
			}
		}

		/// <summary>
		/// Loads each page's annotations before the check and returns true at the first page
		/// holding a 3D annotation; an empty list gives false.
		/// </summary>
		private bool PageHas3D(Document pTargetDoc, List<int> pTargetPages)
		{
			foreach (int pageIndex in pTargetPages) {
				Page page = pTargetDoc.DocCatalog.Pages[pageIndex];
				page.Annotations.Load(false, true);
				if (page.Annotations != null && page.Annotations.Any((Annotation ann) => ann is Annotation3D)) {
					return true;
				}
			}
			return false;
		}

		private void SetProcessResultsMulti(BatchPageMatchItem pItem, List<BatchPageMatchItem> pOtherItems, bool pResult, string pDocUpdateError)
		{
			pItem.SetProcessResult(pResult, pDocUpdateError);
			foreach (BatchPageMatchItem otherItem in pOtherItems) {
				otherItem.SetProcessResult(pResult, pDocUpdateError);
			}
		}

		/// <summary>
		/// Returns false for null or empty inputs, or for any exception, which is logged.
		/// Content-only mode swaps page content in place. Otherwise the pages are sorted and split
		/// into runs of consecutive indexes. For each run the old pages are deleted, the source
		/// pages are inserted at the run's first index, and then hyperlinks, outlines, destinations
		/// and tags are fixed.
		/// </summary>
		internal static bool ApplyReplacePages(Document pDestDoc, List<int> pReplacePages, Document pSrcDoc, List<int> pInsertPages, bool pPageContentOnly, int pProgressID, List<DestinationInfo> pOutlineItemsToPostProcess, bool shouldProtectTags = false, bool slipsheetAppending = false)
		{
			bool result;
			try {
				if (pDestDoc == null || pReplacePages == null || pReplacePages.Count == 0 || pSrcDoc == null || pInsertPages == null || pInsertPages.Count == 0) {
					result = false;
				} else if (pPageContentOnly) {
					bool hasMarkups;
					pDestDoc.DocCatalog.Pages.ReplaceContent(pReplacePages, pSrcDoc, pInsertPages, pProgressID, out hasMarkups);
					// When the content swap reports markups, the destination is rebuilt on the
					// main thread.
					if (hasMarkups) {
						Redline.Core.GetInvoker().Invoke(new Handler(delegate {
							Redline.Core.RebuildDocument(pDestDoc, DocTransRebuildEnum.Thumbnails, false, null);
						}), new object[0]);
					}
					result = true;
				} else {
					// Tags are protected only when requested and when at least one destination
					// page has tags.
					bool protectTags = shouldProtectTags && pDestDoc.DocCatalog.Pages.Any((Page page) => page.HasTags());
					SlipSheetManager.MakePageListsSequential(ref pReplacePages, ref pInsertPages);
					List<Tuple<List<int>, List<int>>> pageGroups = SlipSheetManager.SeparateOutPageLists(pReplacePages, pInsertPages);
					// Before any deletion, every existing destination page is mapped to itself and
					// to its index; both hyperlink rebuilds below use these maps after pages have
					// moved.
					UpdateHyperlinkPageMap existingPageMap = new UpdateHyperlinkPageMap();
					Dictionary<Page, int> pageLookup = new Dictionary<Page, int>();
					foreach (Page destPage in pDestDoc.DocCatalog.Pages) {
						pageLookup.Add(destPage, destPage.Index);
						existingPageMap.AddPageMapEntry(destPage, destPage);
					}
					foreach (Tuple<List<int>, List<int>> group in pageGroups) {
						int firstPage = group.Item1[0];
						List<List<Tag>> tags = null;
						if (protectTags) {
							tags = (from index in @group.Item1
							select pDestDoc.DocCatalog.Pages[index].Tags).ToList<List<Tag>>();
						}
						List<int> failedPages = new List<int>();
						Dictionary<int, Page> oldPages = new Dictionary<int, Page>();
						foreach (int replacedPage in group.Item1) {
							// Old page objects are captured before deletion so that links,
							// destinations and bookmarks can be moved from them afterwards.
							oldPages.Add(replacedPage, pDestDoc.Pages[replacedPage + (slipsheetAppending ? 1 : 0)]);
						}
						try {
							// Delete failures are logged with the source file name, and insertion
							// still goes ahead.
							Revu.Application.DeletePages(pDestDoc, group.Item1, out failedPages, true, true, true, null);
							if (!failedPages.IsNullOrEmpty<int>()) {
								string fileName = Path.GetFileName(pSrcDoc.FileName);
								PagesErrorHelpers.LogDeletePagesError(failedPages, null, fileName, null);
							}
						} catch (Exception err) {
							string fileName2 = Path.GetFileName(pSrcDoc.FileName);
							PagesErrorHelpers.LogDeletePagesError(failedPages, err, fileName2, null);
							failedPages.Clear();
						}
						UpdateHyperlinkPageMap insertedPageMap;
						pDestDoc.DocCatalog.Pages.Insert(firstPage, pSrcDoc, group.Item2, false, true, false, true, false, pProgressID, 0, out insertedPageMap, pOutlineItemsToPostProcess, true);
						UpdateHyperlinks.InsertPages_RebuildHyperlinks(pDestDoc, null, existingPageMap, pageLookup, null, false);
						// Outline items collected during the insert are pointed at pages by index
						// when that index exists. The shared list is then cleared so the next
						// group starts empty.
						foreach (DestinationInfo destinationInfo in pOutlineItemsToPostProcess) {
							ActionGoTo actionGoTo = destinationInfo.OutlineItem.Action as ActionGoTo;
							if (actionGoTo != null && pDestDoc.Pages.Count > destinationInfo.PageIndex) {
								actionGoTo.EditRaw(pDestDoc.Pages[destinationInfo.PageIndex], true, destinationInfo.DestinationType, destinationInfo.Params);
							}
						}
						pOutlineItemsToPostProcess.Clear();
						UpdateHyperlinks.InsertPages_RebuildHyperlinks(pDestDoc, null, insertedPageMap, pageLookup, null, true);
						// With the preference on, links, named destinations and, when appending,
						// bookmarks that pointed at each old page move to the page now at that
						// index.
						if (APreferences.Keg.BatchMatchSlipSheetInsertRedirectDestinations) {
							foreach (int replacedIndex in group.Item1) {
								SlipSheetManager.RedirectInternalLinks(pDestDoc, oldPages[replacedIndex], pDestDoc.Pages[replacedIndex]);
								SlipSheetManager.RedirectInternalPlaces(pDestDoc, oldPages[replacedIndex], pDestDoc.Pages[replacedIndex]);
								if (slipsheetAppending) {
									SlipSheetManager.RedirectInternalBookmarks(pDestDoc, oldPages[replacedIndex], pDestDoc.Pages[replacedIndex]);
								}
							}
						}
						// Tags are restored by position: tag list i goes onto page firstPage+i, up
						// to the shorter count. Replacing [5,6] with 3 pages puts the old tags on
						// 5 and 6, and page 7 keeps its own.
						if (tags != null) {
							for (int i = 0; i < group.Item2.Count && i < tags.Count; i++) {
								int targetIndex = firstPage + i;
								pDestDoc.DocCatalog.Pages[targetIndex].DeleteTags();
								pDestDoc.DocCatalog.Pages[targetIndex].AddTags(tags[i]);
							}
						}
					}
					result = true;
				}
			} catch (Exception ex) {
				PDFUtil.Report.Err(ex);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Scans every page except the two given. GoTo actions of hyperlinks and markups that
		/// target oldPage are updated; a failing page is logged silently and the scan goes on.
		/// </summary>
		private static void RedirectInternalLinks(Document doc, Page oldPage, Page newPage)
		{
			foreach (Page page in doc.Pages) {
				try {
					if (page != oldPage && page != newPage) {
						page.Annotations.Load(false, true);
						foreach (Annotation annotation in page.Annotations) {
							AAction aaction;
							if (annotation is AnnotationHyperlink) {
								aaction = ((Annotation)(annotation as AnnotationHyperlink)).ActionClick;
							} else {
								if (!UpdateHyperlinks.AnnotHasMarkupAction(annotation)) {
									continue;
								}
								aaction = (annotation as AnnotationMarkup).Action.AAction;
							}
							if (aaction is ActionGoTo) {
								ActionGoTo actionGoTo = aaction as ActionGoTo;
								if (actionGoTo.Destination.Page == oldPage) {
									actionGoTo.UpdateDestinationPage(doc, newPage);
								}
							}
						}
					}
				} catch (Exception err) {
					PDFUtil.Report.ErrSilent(err);
				}
			}
		}

		/// <summary>
		/// Named destinations whose page is oldPage have their parent GoTo action updated to
		/// newPage.
		/// </summary>
		private static void RedirectInternalPlaces(Document doc, Page oldPage, Page newPage)
		{
			foreach (string destinationKey in doc.DocCatalog.GetNamedDestinationKeys()) {
				Destination namedDestination = doc.DocCatalog.GetNamedDestination(destinationKey);
				if (namedDestination.Page == oldPage) {
					AAction parentAction = namedDestination.ParentAction;
					ActionGoTo actionGoTo = parentAction as ActionGoTo;
					if (actionGoTo != null) {
						actionGoTo.UpdateDestinationPage(doc, newPage);
					}
				}
			}
		}

		/// <summary>
		/// Walks the whole outline tree from its first item, without the null-page fallback.
		/// </summary>
		private static void RedirectInternalBookmarks(Document doc, Page oldPage, Page newPage)
		{
			Dictionary<string, Page> oldToNewPages = new Dictionary<string, Page>();
			oldToNewPages.Add(((DocObject)oldPage).Key, newPage);
			SlipSheetManager.RedirectOutlines((doc.DocCatalog.Outline != null) ? doc.DocCatalog.Outline.First : null, oldToNewPages, false);
		}

		/// <summary>
		/// Sorts the replace indexes ascending and reorders the insert indexes to keep each pair
		/// together. For example, replace [9,3,4] with insert [1,2,0] becomes [3,4,9] with [2,0,1].
		/// Nothing changes for one page or for lists of unequal length.
		/// </summary>
		private static void MakePageListsSequential(ref List<int> pReplacePages, ref List<int> pInsertPages)
		{
			if (pReplacePages.Count <= 1) {
				return;
			}
			if (pReplacePages.Count != pInsertPages.Count) {
				return;
			}
			List<int> sortedReplacePages = new List<int>(pReplacePages);
			sortedReplacePages.Sort();
			List<int> sortedInsertPages = new List<int>();
			foreach (int n in sortedReplacePages) {
				sortedInsertPages.Add(pInsertPages[pReplacePages.IndexOf(n)]);
			}
			pReplacePages = sortedReplacePages;
			pInsertPages = sortedInsertPages;
		}

		/// <summary>
		/// A new group starts whenever a replace index is not the previous one plus 1. For example,
		/// [3,4,9] with [2,0,1] gives ([3,4],[2,0]) and ([9],[1]). Extra entries in a longer list
		/// join the last group, and a single page keeps the lists it was given.
		/// </summary>
		private static List<Tuple<List<int>, List<int>>> SeparateOutPageLists(List<int> pReplacePages, List<int> pInsertPages)
		{
			List<Tuple<List<int>, List<int>>> groups = new List<Tuple<List<int>, List<int>>>();
			if (pReplacePages.Count == 0 || pInsertPages.Count == 0) {
				return groups;
			}
			if (pReplacePages.Count == 1) {
				groups.Add(new Tuple<List<int>, List<int>>(pReplacePages, pInsertPages));
			} else {
				Tuple<List<int>, List<int>> currentGroup = null;
				int previousReplacePage = -9;
				for (int i = 0; i < Math.Max(pReplacePages.Count, pInsertPages.Count); i++) {
					int replacePage = -1;
					int insertPage = -1;
					if (i < pReplacePages.Count) {
						replacePage = pReplacePages[i];
					}
					if (i < pInsertPages.Count) {
						insertPage = pInsertPages[i];
					}
					if (replacePage == previousReplacePage + 1 || i >= pReplacePages.Count) {
						if (i < pReplacePages.Count) {
							currentGroup.Item1.Add(replacePage);
						}
						if (i < pInsertPages.Count) {
							currentGroup.Item2.Add(insertPage);
						}
					} else {
						List<int> replaceList = new List<int>();
						List<int> insertList = new List<int>();
						replaceList.Add(replacePage);
						insertList.Add(insertPage);
						currentGroup = new Tuple<List<int>, List<int>>(replaceList, insertList);
						groups.Add(currentGroup);
					}
					previousReplacePage = replacePage;
				}
			}
			return groups;
		}

		/// <summary>
		/// Inserts each new-revision page into the current-revision document at the current page
		/// (Prepend) or after it (Append), optionally copies the current page's markups onto it,
		/// and stamps the current page. In Sets mode nothing is inserted and only the stamp is
		/// applied.
		/// </summary>
		private void ProcessPrependOrAppendPages(DialogProgressViewModel pDialogProgress)
		{
			List<DocumentTransaction> transactions = new List<DocumentTransaction>();
			try {
				List<Document> succeededDocs = new List<Document>();
				Dictionary<Document, int> processedCounts = new Dictionary<Document, int>();
				Dictionary<Document, int> totalCounts = this.m_oBatchMatchManager.CurrentDocPageCounts;
				List<int> newPages = new List<int>();
				if (this.m_bApplyStamp) {
					// The stamp file is a PDF named after the translated Superseded string in the
					// stamp folder; it is written from the embedded resource only when it is
					// absent.
					string stampFolder = StampUtil.GetStampFolder();
					this.m_sStampSuperseded = string.Format("{0}.pdf", Path.Combine(stampFolder, CoreLoc.Translated.StrSuperseded));
					if (!File.Exists(this.m_sStampSuperseded)) {
						using (FileStream fileStream = File.Open(m_sStampSuperseded, FileMode.Create, FileAccess.Write, FileShare.None)) {
							fileStream.Write(Properties.Resources.Superseded, 0, Properties.Resources.Superseded.Length);
							fileStream.Flush();
						}
					}
				}
				if (this.m_bUserCancel) {
					return;
				}
				int matchCount = this.m_oBatchMatchManager.PageMatchList.Count;
				Dictionary<string, Page> insertedPages = new Dictionary<string, Page>();
				for (int i = 0; i < matchCount; i++) {
					BatchPageMatchItem matchItem = this.m_oBatchMatchManager.PageMatchList[i];
					BatchSinglePageItem currentRevPageItem = matchItem.CurrentRevPageItem;
					BatchSinglePageItem newRevPageItem = matchItem.NewRevPageItem;
					if (this.m_bUserCancel) {
						return;
					}
					Document doc = currentRevPageItem.Doc;
					try {
						// In Sets mode, matches whose replace step already failed are skipped.
						if (this.m_bSetsSlipsheetMode && !string.IsNullOrEmpty(matchItem.ProcessFailErrorString)) {
							continue;
						}
						if (processedCounts.ContainsKey(doc)) {
							processedCounts[doc]++;
						} else {
							processedCounts.Add(doc, 1);
						}
						DialogInsertPages.WorkingDoc = newRevPageItem.Doc;
						if (!this.m_bSetsSlipsheetMode) {
							this.m_oDialogProgress.Message = string.Format(CoreLoc.Translated.StrInsertingPagesFromX, newRevPageItem.ShortFileName);
						} else {
							this.m_oDialogProgress.Message = CoreLoc.Translated.StrApplyingStamp;
						}
						this.m_oDialogProgress.Progress = (double)((float)i / ((float)matchCount * this.m_fSetsDualProgressFactor));
						// Prepend and Sets use the current index and Append uses the next one. For
						// current page 4, prepend inserts at 4 and moves the current page to 5,
						// while append inserts at 5.
						if (this.m_eSlipSheetOperation == SlipSheetOperationEnu.Prepend || this.m_eSlipSheetOperation == SlipSheetOperationEnu.SetsCopyStamp) {
							this.m_iActivePage = currentRevPageItem.PageIndex;
						} else {
							this.m_iActivePage = currentRevPageItem.PageIndex + 1;
						}
						newPages.Clear();
						newPages.Add(newRevPageItem.PageIndex);
						// When markups will be copied, a 3D annotation on the new-revision page
						// fails this match before anything is inserted.
						if ((this.m_bCopyMarkups && !this.m_bSetsSlipsheetMode) && this.PageHas3D(newRevPageItem.Doc, newPages)) {
							matchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrUnableToCopyMarkupsTo3D);
						} else {
							this.m_oIfdList.Clear();
							this.m_oIfdList.Add(new InsertFileData(newRevPageItem.Doc, PageRangeEnum.Custom, newPages));
							if (this.m_bUserCancel) {
								return;
							}
							if (Redline.Core.Documents.ContainsActiveOrInactive(doc)) {
								string transactionName = CoreLoc.Translated.StrFeatureBatchSlipsheetPages;
								if (this.m_bSetsSlipsheetMode) {
									transactionName = CoreLoc.Translated.StrApplyStamp;
								}
								bool hasTransaction = false;
								foreach (DocumentTransaction documentTransaction in transactions) {
									if (documentTransaction.Document == doc) {
										hasTransaction = true;
										break;
									}
								}
								if (!hasTransaction) {
									DocumentTransaction transaction = doc.TransactionStart(transactionName, DocTransRebuildEnum.Full, null);
									transactions.Add(transaction);
								}
							}
							bool failed = false;
							string errorMessage = "";
							// A fresh list is made per match, because ApplyReplacePages clears the
							// shared list and ApplyInsertPages fills it.
							this._outlineItemsToPostProcess = new List<DestinationInfo>();
							// In Sets mode the condition short-circuits, so no page is inserted
							// and the block only stamps.
							if (this.m_bSetsSlipsheetMode || DialogInsertPages.ApplyInsertPages(doc, this.m_iActivePage, this.m_oIfdList, null, this.m_bIncludeBookmarks, this.m_bIncludeFileAttachments, this.m_bMergeDocumentProperties, this.m_bMergeLayers, false, this.m_bUseFileNameAsPageLabel, SlipSheetManager.SLIPSHEET_ID, 0, this._outlineItemsToPostProcess)) {
								if (this.m_bUserCancel) {
									return;
								}
								List<int> insertedPageIndexes = new List<int>();
								if (this.m_eSlipSheetOperation == SlipSheetOperationEnu.Prepend) {
									insertedPageIndexes.Add(currentRevPageItem.PageIndex);
									currentRevPageItem.IncrementPageIndex();
								} else {
									insertedPageIndexes.Add(currentRevPageItem.PageIndex + 1);
								}
								// Copies the current page's markups onto the inserted page within
								// the same document.
								if (this.m_bCopyMarkups && !this.m_bSetsSlipsheetMode) {
									newPages.Clear();
									newPages.Add(currentRevPageItem.PageIndex);
									bool targetHas3D;
									if (this.SlipSheetPage(doc, doc, newPages, insertedPageIndexes, out targetHas3D)) {
										// The inserted page is recorded under its source page key.
										// On the last match, if bookmarks were included, outline
										// entries under the last bookmark are redirected in one
										// pass.
										string pageKey = ((DocObject)newRevPageItem.Doc.Pages[newRevPageItem.PageIndex])?.Key;
										string insertKey;
										if (pageKey == null) {
											insertKey = new Guid().ToString();
										}
										else{
											insertKey = pageKey;
										}
										Page insertedPage = currentRevPageItem.Doc.Pages[insertedPageIndexes[0]];
										if (!insertedPages.ContainsKey(insertKey)) {
											insertedPages.Add(insertKey, insertedPage);
										}
										if (this.m_bIncludeBookmarks && i == matchCount - 1) {
											SlipSheetManager.RedirectInsertOutlines(doc.DocCatalog.Outline, insertedPages);
										}
									} else {
										failed = true;
										errorMessage = targetHas3D ? CoreLoc.Translated.ErrStrUnableToCopyMarkupsTo3D : CoreLoc.Translated.ErrStrSlipSheetFailedCopyMarkups;
									}
								}
								if (this.m_bUserCancel) {
									return;
								}
								if (!failed) {
									if (this.m_bApplyStamp) {
										this.InvokeApplyStamp(doc, currentRevPageItem.PageIndex);
									}
									if (this.m_bUserCancel) {
										return;
									}
									// On a document's last match, an unloaded document is saved,
									// and a loaded one has the total page count updated on every
									// match item in it.
									if (processedCounts[doc] == totalCounts[doc]) {
										if (!Redline.Core.Documents.Contains(doc)) {
											bool inactive = Redline.Core.Documents.ContainsInactive(doc);
											if (inactive) {
												doc.TransactionEnd();
											}
											if (!this.m_oBatchMatchManager.SaveDocument(doc, !inactive || this.m_bSetsSlipsheetMode)) {
												failed = true;
												errorMessage = CoreLoc.Translated.ErrStrFailedSaveOutputFile;
											}
										} else {
											foreach (BatchPageMatchItem otherItem in this.m_oBatchMatchManager.PageMatchList) {
												if (otherItem.CurrentRevPageItem.Doc == doc) {
													otherItem.CurrentRevPageItem.UpdateTotalPageCount(doc);
												}
											}
										}
									} else if (!this.m_bSetsSlipsheetMode) {
										for (int j = i + 1; j < matchCount; j++) {
											BatchPageMatchItem laterItem = this.m_oBatchMatchManager.PageMatchList[j];
											if (doc == laterItem.CurrentRevPageItem.Doc && matchItem.CurrentRevPageItem.PageIndex <= laterItem.CurrentRevPageItem.PageIndex) {
												laterItem.CurrentRevPageItem.IncrementPageIndex();
											}
										}
									}
								}
							} else {
								failed = true;
								errorMessage = CoreLoc.Translated.ErrStrFailedInsertPage;
							}
							if (failed) {
								PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrBatchSlipSheetCannotUpdateFile, doc.FileName));
								matchItem.SetProcessResult(false, errorMessage);
							} else {
								if (!succeededDocs.Contains(doc)) {
									succeededDocs.Add(doc);
								}
								matchItem.SetProcessResult(true, null);
							}
						}
					} catch (Exception ex) {
						PDFUtil.Report.Err(ex);
						matchItem.SetProcessResult(false, CoreLoc.Translated.ErrStrExceptionOccuredCheckLog);
					} finally {
						// When a successful document finishes, measurements referencing the "Page
						// Index" column are updated before the transaction ends, then file
						// attachments are reloaded and an active document is refreshed.
						if (Redline.Core.Documents.ContainsActiveOrInactive(doc) && doc.InTransaction && processedCounts[doc] == totalCounts[doc]) {
							if (succeededDocs.Contains(doc)) {
								MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(doc, "Page Index");
								doc.TransactionEnd();
								if (!doc.InTransaction && Redline.Core.AnnotationManager != null) {
									Redline.Core.AnnotationManager.ReloadFileAttachments(doc);
								}
								if (Redline.Core.Documents.Contains(doc)) {
									Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.RefreshDocumentAndTabs), new object[] {
										doc
									});
								}
							} else {
								doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
							}
						}
					}
				}
			} catch (Exception ex2) {
				PDFUtil.Report.Err(ex2);
			} finally {
				foreach (DocumentTransaction documentTransaction in transactions) {
					if (documentTransaction != null && documentTransaction.Document != null) {
						if (documentTransaction.Document.InTransaction) {
							documentTransaction.Document.TransactionEnd();
						}
					}
				}
			}
		}

		/// <summary>
		/// When called off the main thread, it re-invokes itself through the invoker. The stamp
		/// spans the page width with height width/5.78, rotated by -atan(height/width) in degrees.
		/// A 612x792 page gets a 612x105.9 stamp at about -52.3°. Errors are logged and not thrown.
		/// </summary>
		private void InvokeApplyStamp(Document pDoc, int pPageIndex)
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (!invoker.InvokeRequired) {
				try {
					Page page = pDoc.DocCatalog.Pages[pPageIndex];
					page.Annotations.Load(false, true);
					float width = page.Width;
					float height = page.Height;
					BBSizeF appearanceSize = new BBSizeF(width, width / 5.78f);
					float appearanceRotation = -1f * (float)Math.Atan((double)(height / width)) * 57.29578f;
					AnnotationBRXStamp.StampAppearance stampAppearance = new AnnotationBRXStamp.StampAppearance(appearanceSize, 0f, 0f, appearanceRotation, 0.95f, 0.6f, AnchorPosition.Center, GraphicsUtil.BlendModeEnum.Normal);
					AnnotationBRXStamp.ApplyStamp(page, this.m_sStampSuperseded, stampAppearance, true, null);
				} catch (Exception err) {
					PDFUtil.Report.Err(err);
				}
			} else {
				invoker.Invoke(new HandlerDocumentInt(this.InvokeApplyStamp), new object[] {
					pDoc,
					pPageIndex
				});
			}
		}

		/// <summary>
		/// One identifier for the whole process, passed as the progress ID to every page operation
		/// here.
		/// </summary>
		private static readonly int SLIPSHEET_ID = UniqueID.Get();

		private BatchMatchManager m_oBatchMatchManager;

		private bool m_bUserCancel;

		private bool m_bPageContentOnly;

		private bool m_bApplyStamp;

		private bool m_bCopyMarkups;

		private bool m_bUnflattenBeforeCopy;

		private bool m_bFlattenAfterCopy;

		private bool m_bSetsSlipsheetMode;

		private bool m_bIncludeBookmarks;

		private bool m_bIncludeFileAttachments;

		private bool m_bMergeDocumentProperties;

		private bool m_bUseFileNameAsPageLabel;

		private bool m_bMergeLayers;

		private string m_sStampSuperseded;

		private int m_iActivePage;

		private List<InsertFileData> m_oIfdList;

		private List<DestinationInfo> _outlineItemsToPostProcess;

		private SlipSheetOperationEnu m_eSlipSheetOperation;

		private DialogProgressViewModel m_oDialogProgress;

		/// <summary>
		/// On ActionFound it maps each flatten item to its markup's NameID, and on
		/// ActionConvertedToHyperlink it maps the new hyperlink's NameID to that source ID.
		/// Reporting the same item or hyperlink twice throws from Dictionary.Add.
		/// </summary>
		private class PageActionTracker
		{
			public Dictionary<string, string> NewToSrcMarkupIDMap { get; private set; }

			public PageActionTracker()
			{
				this.NewToSrcMarkupIDMap = new Dictionary<string, string>();
				this.m_oSrcActionMap = new Dictionary<object, string>();
			}

			public void OnActionFound(AnnotationMarkup pMarkup, object pFlattenItem)
			{
				this.m_oSrcActionMap.Add(pFlattenItem, ((Annotation)pMarkup).NameID);
			}

			public void OnActionConvertedToHyperlink(object pFlattenItem, AnnotationHyperlink pHyperlink)
			{
				string pSrcID;
				if (this.m_oSrcActionMap.TryGetValue(pFlattenItem, out pSrcID)) {
					this.NewToSrcMarkupIDMap.Add(((Annotation)pHyperlink).NameID, pSrcID);
				}
			}

			private Dictionary<object, string> m_oSrcActionMap;
		}
	}
}
