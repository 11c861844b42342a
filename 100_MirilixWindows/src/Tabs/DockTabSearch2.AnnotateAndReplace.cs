/*
 * Turns checked or selected search results into annotations or in-place text replacements, one
 * document at a time. ProcessAnnotateSearchResults walks the result tree, checks each document
 * with a validation handler, wraps the work in a batch annotation transaction, and hands each text
 * or visual hit to a handler. Count placement is split into two steps: ProcessCount records one
 * centre point per hit in m_oActiveCountHash, and EndProcessCount later turns those points into
 * grouped count markups and clears the table. Text replacement runs inside a progress dialog,
 * edits each page's text in one pass, and reports security and font failures at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using SearchResult = DradeZa.Fonts.TextData.SearchResult.APDFSearchResult;
using DocumentList = System.Collections.Generic.List<DradeZa.Document>;
using PDFTextSelectionMetricList = System.Collections.Generic.List<DradeZa.Fonts.TextData.PDFTextSelectionMetric>;

namespace Mirilix.Windows.Tabs
{
	using Mirilix.Framework.Dock;
	using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;
	using TLTree = Mirilix.Utilities.GUI.TreeListView.TLTree;
	using Redline = Mirilix.Framework.Redline;
	using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;

	public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
	{
		/// <summary>
		/// Builds count markups from the centres gathered by ProcessCount, one page at a time, then
		/// empties m_oActiveCountHash. The count data comes from the "Measure.Count" default
		/// annotation, but a non-null m_sCountData replaces it. The analytics event uses the count
		/// style of the last page that produced a count annotation.
		/// </summary>
		private void EndProcessCount()
		{
			AnnotationMeasureCount pCountAnno;
			string pCountData = (pCountAnno = Revu.Application.DefaultsManager.GetDefaultAnnotation("Measure.Count") as AnnotationMeasureCount) == null ? null : pCountAnno.GetData(false, false);
			if (m_sCountData != null) { pCountData = m_sCountData; }

			MeasureCountStyleEnum lSyle = default(MeasureCountStyleEnum);
			foreach (Page pPage in m_oActiveCountHash.Keys)
			{
				List<Annotation> countAnnos = new List<Annotation>();

				// Each stored centre becomes its own count annotation. When the add call does not
				// return a count annotation, that centre is skipped.
				foreach (BBPointF pCenter in m_oActiveCountHash[pPage])
				{
					AnnotationMeasureCount pNewAnno = pPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, null) as AnnotationMeasureCount;
					if (pCountData != null) pNewAnno?.SetData(pCountData, false, false);
					if (pNewAnno == null) continue;
					pNewAnno.Center = pCenter;
					pNewAnno.Rebuild();
					countAnnos.Add(pNewAnno);
				}

				// If first count is measureCount subject it with attributes
				if (!(countAnnos[0] is AnnotationMeasureCount resultCount))
				{
					Redline.Core.RebuildMarkupList(null);
					continue;
				}

				// save original attributes 
				string subject = resultCount.Subject;
				string label = resultCount.Label;
				lSyle = resultCount.CountStyle;

				// Grouping them generates one annotation
				if (countAnnos.Count > 1)
				{
					// Groups every count on the page under the first annotation, so resultCount
					// briefly holds the page total. Example: 5 centres give NumCounts 5.
					Annotation.GroupAnnotations(countAnnos);
				}

				resultCount.Edit();
				IMeasurementCreationContextModel measureCreateContext = Redline.Core.RevuContextModel.MeasurementCreationContextModel;
				// Subject and label come from the measurement creation context only when its Use
				// flags are set. Otherwise the first annotation's own values are kept.
				resultCount.Subject = measureCreateContext.UseSubject ? measureCreateContext.Subject : subject;
				resultCount.Label = measureCreateContext.UseLabel ? measureCreateContext.Label : label;
				resultCount.NumCounts = countAnnos.Count;
				resultCount.Rebuild();

				var countGroups = new List<List<Annotation>>(); // to split the count annotations by space

				// clear edit groups
				countAnnos.Where(x => x.IsGroupedParent).ToList().ForEach(x =>
				{
					(x as AnnotationMarkup)?.UngroupAnnotations();
				});

				// With SplitCountBySpace set, annotations are bucketed by the value GetSpace
				// returns. Example: 3 hits in one space and 2 in another give two groups, with
				// NumCounts 3 and 2.
				if (DradeZa.APreferences.Keg.SplitCountBySpace)
				{
					countGroups = countAnnos.GroupBy(a => (a as AnnotationMarkup)?.GetSpace()).Select(g => g.ToList()).ToList();
				}
				else
				{
					countGroups.Add(countAnnos);
				}

				// final pass anno group and reset attributes
				foreach (List<Annotation> group in countGroups)
				{
					// Each bucket is regrouped under its own first member. The parent and all its
					// children receive that bucket's size, subject and label, so every item in the
					// group reports the same total.
					Annotation.GroupAnnotations(group);

					resultCount = group[0] as AnnotationMeasureCount;
					if (resultCount == null)
						continue;
					resultCount.Edit();
					resultCount.Subject = measureCreateContext.UseSubject ? measureCreateContext.Subject : subject;
					resultCount.Label = measureCreateContext.UseLabel ? measureCreateContext.Label : label;
					resultCount.NumCounts = group.Count;
					foreach (AnnotationMeasureCount child in resultCount.GetGroupChildren())
					{
						child.NumCounts = group.Count;
						child.Subject = resultCount.Subject;
						child.Label = resultCount.Label;
					}
					resultCount.Rebuild();
				}

				Redline.Core.RebuildMarkupList(null);
			}


			// Clearing the table stops the next run from placing these points again.
			m_oActiveCountHash.Clear();
			_analytics.EventTrack(AnalyticsCategory.SearchTool, lSyle == MeasureCountStyleEnum.Custom ? "ApplyCustomCountToSearch" : "ApplyBuiltInCountToSearch");
		}

		/// <summary>
		/// Records where a count should go instead of creating it at once. Only the result's page
		/// and the centre of pRect are used, so any number of hits can be collected before
		/// EndProcessCount builds the markups. A null result is ignored.
		/// </summary>
		private void ProcessCount(SearchResult pSearchResult, PDFTextSelectionMetricList pMetrics, BBRectangleF pRect, bool pIsNewDoc)
		{
			if (pSearchResult == null)
				return;

			Page pPage = pSearchResult.Page;

			// The first hit on a page creates that page's list of centres. Later hits on the same
			// page add to it.
			if (!m_oActiveCountHash.TryGetValue(pPage, out List<BBPointF> pCountCenters))
			{
				pCountCenters = new List<BBPointF>();
				m_oActiveCountHash[pPage] = pCountCenters;
			}

			var pCenter = GraphicUtil.FindCenter(pRect);
			pCountCenters.Add(pCenter);
		}



		/// <summary>
		/// Checks the security rights for the specified document to
		/// do editing changes.  Also see ProcessAnnotateSearchResults.
		/// </summary>
		/// <param name="pDoc">Document to validate.</param>
		/// <returns>Returns true if the user has the rights to modify
		/// the document in any way.  False otherwise.</returns>
		public bool ValidateDocumentEdit(Document pDoc)
		{
			// Editing needs both rights, so a document that can be edited but not saved remotely
			// fails this check.
			DocSecurityFlags pSecurity = pDoc.DocSecurityFlags;
			return pSecurity.CanEdit && pSecurity.CanSaveRemote;
		}

		/// <summary>
		/// Checks the security rights for the specified document to
		/// do comment changes.  Also see ProcessAnnotateSearchResults.
		/// </summary>
		/// <param name="pDoc">Document to validate.</param>
		/// <returns>Returns true if the user has the rights to comment
		/// the document.  False otherwise.</returns>
		public bool ValidateDocumentComment(Document pDoc)
		{
			return pDoc.DocSecurityFlags.CanComment;
		}

		/// <summary>
		/// Returns the document of the first parent node, in tree order, that has at least one
		/// checked child (Checked mode) or selected child (Selected mode). Returns null when there
		/// is none or when the mode is any other value.
		/// </summary>
		public Document GetFirstDocToAnnotate(ProcessModeEnum pProcessMode)
		{
			foreach (TLNode pNode in this._parentNode.Children)
			{
				SearchManager.SearchResultDoc pSearchDoc = pNode.Tag as SearchManager.SearchResultDoc;

				foreach (TLNode pSubNode in pNode.Children)
				{
					switch (pProcessMode)
					{
						case ProcessModeEnum.Checked:

							if (((TLSubItemSearchResult)pSubNode.GetSubItem(0)).Checked)
								return pSearchDoc.Document;
							break;

						case ProcessModeEnum.Selected:

							if (tlView.SelectedNodes.Contains(pSubNode))
								return pSearchDoc.Document;
							break;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Iterates the search results, checking for security and capability of annotation on the document.
		/// Documents work load is passed on to ProcessAnnotateHandler.
		/// </summary>
		/// <param name="pProcessMode">Used to determine which search results are processed.  Can process
		/// results that are checked or selected.</param>
		/// <param name="pAnnotateHandler">Handler method to manipulate any search result determined to
		/// require an annotation.</param>
		public void ProcessAnnotateSearchResults(ProcessModeEnum pProcessMode, ProcessAnnotateHandler pAnnotateHandler, ValidateDocumentHandler pValidateHandler, string pTransactionText, string transactionImageName, out DocumentList pProcessDocuments)
		{
			ProcessAnnotateSearchResults(pProcessMode, null, null, pAnnotateHandler, pValidateHandler, pTransactionText, transactionImageName, out pProcessDocuments);
		}

		/// <summary> Iterates the search results, checking for security and capability of annotation on the document. Documents work load is passed on to ProcessAnnotateHandler. Runs code before a transaction and all the annotations work on a document. Running code after closes all the subtoolCmds too.</summary>
		/// <param name="pProcessMode">Used to determine which search results are processed.  Can process results that are checked or selected.</param>
		/// <param name="pOnDocBegin">Item to run before PreValidating Processing switches to new doc.  Use to tell subTooLcmds that it's running a batch process.</param>
		/// <param name="pAnnotateHandler">Handler method to manipulate any search result determined to require an annotation.</param>
		/// <param name="pOnDocEnd">Item to run after Postvalidating and cleanup of things.  Can use to tell subToolCmds a batched process has ended.</param>
		public void ProcessAnnotateSearchResults(ProcessModeEnum pProcessMode, Handler pOnDocBegin, Handler pOnDocEnd, ProcessAnnotateHandler pAnnotateHandler, ValidateDocumentHandler pValidateHandler, string pTransactionText, string transactionImageName, out DocumentList pProcessDocuments)
		{
			// Collects the display names of documents that fail validation, to list in one error
			// message after all documents are processed.
			List<string> pSecurityFiles = new List<string>();
			pProcessDocuments = new DocumentList();

			#region PrePopulation and initial checks (verifying you can do the job)

			//foreach document
			foreach (TLNode pNode in _parentNode.Children)
			{
				// node has it's document attached. iterate its children to get search terms when needed.
				Document pDoc = ((SearchManager.SearchResultDoc)pNode.Tag).Document;
				// Is true only until the first hit that is actually passed to the handler in this
				// document, so the handler can tell the first call of each document apart.
				bool bFirst = true;
				List<TLNode> pNodesToAnnotate = new List<TLNode>();

				foreach (TLNode pSubNode in pNode.Children)
				{
					switch (pProcessMode)
					{
						#region ProcessModes
						case ProcessModeEnum.Checked:
							if (((TLSubItemSearchResult)pSubNode.GetSubItem(0)).Checked)
								pNodesToAnnotate.Add(pSubNode);
							break;
						case ProcessModeEnum.Selected:
							if (tlView.SelectedNodes.Contains(pSubNode))
								pNodesToAnnotate.Add(pSubNode);
							break;
							#endregion ProcessModes
					}
				}

				// Attempt to do the work
				if (pNodesToAnnotate.Count > 0)
				{
					//pre-verify
					if (!pValidateHandler(pDoc))
					{
						// A rejected document is named by its first sub-item text and skipped; it
						// is not added to pProcessDocuments.
						pSecurityFiles.Add(pNode.GetSubItem(0).ToString());
						continue;
					}
					pProcessDocuments.Add(pDoc);
					m_oSearchManager.TryActivateNewDocument(pDoc);
					try
					{
						#region Do the work
						// Begin and the End in the finally block bracket all handler calls for one
						// document, so the End step runs even if a handler throws. pOnDocBegin
						// runs after Begin and pOnDocEnd runs before End.
						Redline.Core.BatchAnnotationManager.Begin(pDoc, pTransactionText, null);
						if (pOnDocBegin != null)
							pOnDocBegin.Invoke();

						foreach (TLNode pSubNode in pNodesToAnnotate)
						{
							if ((pSubNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult is PDFTextResult pResult)
							{
								PDFTextSelectionMetricList pResultMetrics = GetResultMetrics(pResult);

								// A text hit with no selection metrics is skipped and does not
								// clear bFirst.
								if (pResultMetrics.Count > 0)
								{
									// The page's annotations are loaded before the handler runs,
									// so the handler works on that page's current annotation list.
									pResult.Page.Annotations.Load(false, true);

									pAnnotateHandler?.Invoke(pResult, pResultMetrics, pResult.GetBounds(), bFirst);
									bFirst = false;
								}
							}
							else
							{
								VisualSearchResult pVisualResult = (pSubNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult as VisualSearchResult;

								if (pVisualResult != null)
								{
									pVisualResult.Page.Annotations.Load(false, true);

									pAnnotateHandler?.Invoke(pVisualResult, null, pVisualResult.GetBounds(), bFirst);
									bFirst = false;
								}
							}
						}
						#endregion Do the work
					}
					finally
					{
						if (pOnDocEnd != null)
							pOnDocEnd.Invoke();
						// An image name chooses the End overload that also takes the transaction
						// text and image. Without one, only the document is passed.
						if (transactionImageName != null)
							Redline.Core.BatchAnnotationManager.End(pDoc, pTransactionText, transactionImageName);
						else
							Redline.Core.BatchAnnotationManager.End(pDoc);
					}
				}
			}

			((IRefreshView)Redline.Core).DoViewRefresh(pProcessDocuments, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.All);
			#endregion PrePopulation and initial checks (verifying you can do the job)

			#region Warnings when done
			// BuildMessage returns null for an empty list, so the error is shown only if some
			// document failed validation. It is sent through the main-thread invoker.
			string pSecMessage = BuildMessage(pSecurityFiles, CoreLoc.Translated.ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity);
			if (pSecMessage != null)
				Redline.Core.GetInvoker().Invoke(new HandlerString(_messageManager.DoErrorMessage), pSecMessage);
			#endregion Warnings when done
		}

		/// <summary>
		/// Asks for the replacement text in a dialog and then runs ProcessReplaceTextHandler under
		/// a cancellable progress dialog. If the dialog is not confirmed, nothing is changed.
		/// </summary>
		private void ProcessReplaceTextSearchResults(ProcessModeEnum pProcessMode)
		{
			DialogSearchAndReplace pDlg = new DialogSearchAndReplace(this.m_sSearchTerms, _messageManager);

			if (pDlg.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK)
			{
				pDlg.Dispose();
				return;
			}

			m_sReplaceText = pDlg.ReplacementText;
			// A fallback font is kept only when the dialog's font mode is Use. Otherwise a
			// character that cannot be inserted fails its page.
			m_oFallbackFont = (pDlg.FontMode == DialogSearchAndReplace.FontReplaceModeEnum.Use ? pDlg.FallbackFont : null);
			pDlg.Dispose();
			m_oReplaceProcessMode = pProcessMode;
			m_bUserCancel = false;

			m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrReplacingText, true, 0, 100);
			m_oDialogProgress.OnProgressProcess += this.ProcessReplaceTextHandler;
			m_oDialogProgress.OnProgressCancel += this.dp_OnProgressCancel;
			try
			{
				// Obsolete checking is suppressed while the text is edited. The finally block
				// turns it back on, unhooks both events and resets the interaction, even if the
				// task throws.
				m_oSearchManager.SuppressObsoleteChecking = true;
				m_oDialogProgress.RunProgressTask(false);
			}
			finally
			{
				m_oDialogProgress.OnProgressProcess -= this.ProcessReplaceTextHandler;
				m_oDialogProgress.OnProgressCancel -= this.dp_OnProgressCancel;
				m_oDialogProgress = null;

				m_oSearchManager.SuppressObsoleteChecking = false;
				_inputManager.SetDefaultInteraction();
			}
		}

		/// <summary>
		/// Replaces the text of each chosen hit, document by document, using the fields set by
		/// ProcessReplaceTextSearchResults. m_bUserCancel, set by the cancel event, stops the work
		/// between documents and between nodes.
		/// </summary>
		private void ProcessReplaceTextHandler(DialogProgressViewModel pDialogProgress)
		{
			List<string> pSecFiles = new List<string>();
			List<string> pTextFiles = new List<string>();
			List<Document> pWorkDocs = new List<Document>();
			Dictionary<Document, List<TLNode>> pWorkTLNodes = new Dictionary<Document, List<TLNode>>();
			List<Document> pProcessedDocs = new List<Document>();

			#region PrePopulate
			foreach (TLNode pNode in this._parentNode.Children)
			{
				SearchManager.SearchResultDoc pSearchDoc = pNode.Tag as SearchManager.SearchResultDoc;
				Document pDoc = pSearchDoc.Document;
				List<TLNode> pNodesToAnnotate = new List<TLNode>();

				foreach (TLNode pSubNode in pNode.Children)
				{
					switch (m_oReplaceProcessMode)
					{
						case ProcessModeEnum.Checked:

							if (((TLSubItemSearchResult)pSubNode.GetSubItem(0)).Checked)
								pNodesToAnnotate.Add(pSubNode);
							break;

						case ProcessModeEnum.Selected:

							if (tlView.SelectedNodes.Contains(pSubNode))
								pNodesToAnnotate.Add(pSubNode);
							break;
					}
				}

				if (pNodesToAnnotate.Count > 0)
				{
					pWorkDocs.Add(pDoc);
					pWorkTLNodes[pDoc] = pNodesToAnnotate;
				}
			}
			#endregion PrePopulate


			#region progress and filesupdates
			// Each document gets an equal share of the 0 to 1 progress range. Example: 4 documents
			// give a share of 0.25 each.
			float fTotalProgress = pWorkDocs.Count;
			float fDocProgressSlice = 1F / fTotalProgress;
			int iDocProgress = 0;
			#endregion progress and filesupdates


			foreach (Document pDoc in pWorkDocs)
			{
				if (m_bUserCancel)
					break;

				#region takingThingsStepByStep
				float fPagesTotalProgress = pDoc.DocCatalog.Pages.Count;
				// The document's share is split evenly across its pages. Example: a 10-page
				// document in a 0.25 share gives 0.025 per page.
				float fPageProgressSlice = fDocProgressSlice / fPagesTotalProgress;
				string pFilePath = pDoc.FileName;
				List<TLNode> pNodesToProcess = pWorkTLNodes[pDoc];
				#endregion takingThingsStepByStep

				#region Security
				// Only the edit right is checked here. Files without it are listed in the security
				// warning and never opened in a transaction.
				if (!pDoc.DocSecurityFlags.CanEdit)
				{
					pSecFiles.Add(pFilePath);
					continue;
				}
				#endregion Security

				m_oSearchManager.TryActivateNewDocument(pDoc);

				// The document is recorded as processed before any edit, so it is refreshed later
				// even if the user cancels.
				pProcessedDocs.Add(pDoc);
				bool bDocCancelled = false;

				try
				{
					#region BeginProcess
					pDoc.TransactionStart(CoreLoc.Translated.StrEditText, DocTransRebuildEnum.annot);
					Page pCurPage = null;
					var pResults = new List<PDFTextResult>();
					#endregion BeginProcess

					#region GoThroughTheNodes
					foreach (TLNode pSubNode in pNodesToProcess)
					{
						if (m_bUserCancel)
							break;
						if ((pSubNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult is PDFTextResult pPDFResult)
						{
							Page pPage = pPDFResult.Page;

							// Hits are gathered into runs on the same page and flushed when the
							// page changes. A page whose hits are not next to each other in the
							// list is therefore edited in more than one batch.
							if (pPage != pCurPage)
							{
								if (pResults.Count > 0)
								{
									// A failed page adds its file to the font-licensing warning.
									// The Contains check keeps each file listed once.
									if (!ProcessReplaceTextSearchResultsPage(pCurPage, pResults, m_sReplaceText))
									{
										if (!pTextFiles.Contains(pFilePath))
										{
											pTextFiles.Add(pFilePath);
										}
									}
									// Progress is the finished documents plus the pages up to this
									// one. Example: document share 0.25, page share 0.025,
									// iDocProgress 1 and page index 2 give 0.25 + 3 × 0.025 =
									// 0.325.
									pDialogProgress.Progress = (fDocProgressSlice * iDocProgress) + ((1 + pCurPage.Index) * fPageProgressSlice);
								}
								pResults.Clear();
								pCurPage = pPage;
							}
							pResults.Add(pPDFResult);
						}
					}


					// The last run of hits is not flushed inside the loop, so it is handled here.
					if (pResults.Count > 0)
					{
						#region FinalBits
						if (!ProcessReplaceTextSearchResultsPage(pCurPage, pResults, m_sReplaceText))
						{
							if (!pTextFiles.Contains(pFilePath))
							{
								pTextFiles.Add(pFilePath);
							}
						}
						pDialogProgress.Progress = (fDocProgressSlice * iDocProgress) + ((1 + pCurPage.Index) * fPageProgressSlice);
					}
					#endregion FinalBits
					#endregion GoThroughTheNodes
				}
				finally
				{
					#region EndMessingWithDocWrap
					// A cancel at any point before this line rolls back the whole document's
					// transaction; otherwise the transaction is committed.
					bDocCancelled = m_bUserCancel;
					if (bDocCancelled)
						pDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
					else pDoc.TransactionEnd();
					#endregion EndMessingWithDocWrap
				}

				#region InvokeDocOps
				// Nodes are removed on the tree view's thread, and only for committed documents,
				// so the hits of a cancelled document stay in the list.
				if (!bDocCancelled)
					this.tlView.Invoke(new RemoveProcssedNodesHandler(RemoveProcessedNodes), pNodesToProcess);
				//don't do inside security loop because the user may cancel their operation.
				iDocProgress++;
				pDialogProgress.Progress = fDocProgressSlice * iDocProgress;
				#endregion InvokeDocOps

			}

			#region FinishingUp
			IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();
			foreach (Document pDoc in pProcessedDocs)
			{
				// Each refresh is invoked on the main thread, because this handler runs inside the
				// progress task.
				pInvoker.Invoke(new HandlerDocumentBool(Redline.Core.RefreshDocumentAndTabs), pDoc, false);
			}

			pInvoker.Invoke(new HandlerBool(tlView.RebuildLocations), true); // need to rebuild the locations after we removed nodes.

			#region Warnings when done
			string pSecMessage = BuildMessage(pSecFiles, CoreLoc.Translated.ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity);
			if (pSecMessage != null)
				_messageManager.DoErrorMessage(pSecMessage);

			string pTextMessage = BuildMessage(pTextFiles, CoreLoc.Translated.WarnStrFollowingCouldNotProcessedDueToFontLicensing);
			if (pTextMessage != null)
				_messageManager.DoWarningMessage(pTextMessage);
			#endregion Warnings when done
			#endregion FinishingUp/DoneWarnings
		}

		/// <summary>
		/// Removes each node's text result from the search manager and detaches the node from its
		/// parent tree. Runs on the tree view's thread through Invoke.
		/// </summary>
		private void RemoveProcessedNodes(List<TLNode> pNodes)
		{
			foreach (TLNode pNode in pNodes)
			{
				var result = (pNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult as PDFTextResult;
				m_oSearchManager.RemoveResult(result);

				TLTree pParent = pNode.Parent as TLTree;
				pParent?.RemoveChild(pNode);
			}
			tlView.Invalidate();
		}

		private void dp_OnProgressCancel(DialogProgressViewModel pDialogProgress)
		{
			m_bUserCancel = true;
		}

		/// <summary>
		/// Replaces the matched characters of every hit on one page inside a single text-edit
		/// session. Returns false if any character could not be inserted without a fallback font,
		/// or if an exception was caught.
		/// </summary>
		private bool ProcessReplaceTextSearchResultsPage(Page pPage, List<PDFTextResult> pPageResults, string pNewText)
		{
			try
			{
				bool pResult = true;

				PDFTextData pTextData = pPage.BeginEditText(-1);
				try
				{
					foreach (PDFTextResult pTextResult in pPageResults)
					{
						if (pTextResult.Match.Count > 0)
						{
							bool bFallback = false;

							// Every character of the new text is inserted relative to the first
							// matched character.
							PDFTextChar pStartChar = pTextResult.Match[0];

							for (int i = 0; i < pNewText.Length; i++)
							{
								char c = pNewText[i];
								BBRectangleF rNewRect;
								PDFTextChar pInserted = pTextData.InsertCharacter(pStartChar, c, false, null, true, out rNewRect);

								// A null result means the character could not be inserted as is.
								// Without a fallback font the page is marked failed and the rest
								// of this hit's text is skipped.
								if (pInserted == null)
								{
									if (m_oFallbackFont != null)
									{
										pTextData.InsertCharacter(pStartChar, c, false, m_oFallbackFont, true, out rNewRect);
										bFallback = true;
									}
									else
									{
										pResult = false;
										break;
									}
								}
								else
									bFallback = true;
							}

							// The original match is deleted only when some insertion was made. An
							// empty replacement, or a failure on the first character, leaves the
							// match in place.
							if (bFallback)
							{
								foreach (PDFTextChar pRemoveChar in pTextResult.Match)
								{
									BBRectangleF rNewRect;
									pTextData.DeleteCharacter(pRemoveChar, true, out rNewRect);
								}
							}
						}
					}
				}
				catch (Exception x)
				{
					PDFUtil.Report.Err(x);
					pResult = false;
				}

				return pResult;
			}
			finally
			{
				// EndEditText is always invoked through the main-thread invoker, whether the edits
				// succeed or fail.
				Redline.Core.GetInvoker().Invoke(new HandlerInt(pPage.EndEditText), -1);
			}
		}

		/// <summary>
		/// Returns null for an empty list. Otherwise it returns the header followed by one file per
		/// line with no trailing break. Example: ["a.pdf","b.pdf"] gives
		/// "header\r\na.pdf\r\nb.pdf".
		/// </summary>
		private string BuildMessage(List<string> pFiles, string pMessage)
		{
			int iCount = pFiles.Count;
			if (iCount > 0)
			{
				StringBuilder pMsgBuilder = new StringBuilder();
				pMsgBuilder.Append(pMessage);
				pMsgBuilder.Append("\r\n");
				for (int i = 0; i < iCount; i++)
				{
					pMsgBuilder.Append(pFiles[i]);
					if (i < iCount - 1)
						pMsgBuilder.Append("\r\n");
				}
				return pMsgBuilder.ToString();
			}
			return null;
		}

		/// <summary>
		/// Uses the page's selection flags to measure one hit. It clears every character, selects
		/// the match, reads the metrics and then clears again, so no selection is left on the text
		/// data.
		/// </summary>
		private PDFTextSelectionMetricList GetResultMetrics(PDFTextResult pResult)
		{
			PDFTextData pTextData = pResult.TextData;

			// Clear
			for (PDFTextChar pText = pTextData.First; pText != null; pText = pText.Next)
				pText.Selected = false;

			// Select search result
			foreach (PDFTextChar pText in pResult.Match)
				pText.Selected = true;

			PDFTextSelectionMetricList pMetrics = pTextData.GetSelectedTextMetrics();

			// Reset
			foreach (PDFTextChar pText in pResult.Match)
				pText.Selected = false;
			pTextData.ClearTextSelectedFlag();

			return pMetrics;
		}

		/// <summary>
		/// Same select, read and reset pattern as GetResultMetrics, but returns the matched text
		/// instead of its metrics.
		/// </summary>
		private string GetResultText(PDFTextResult pResult)
		{
			PDFTextData pTextData = pResult.TextData;

			// Clear
			for (PDFTextChar pText = pTextData.First; pText != null; pText = pText.Next)
				pText.Selected = false;

			// Select search result
			foreach (PDFTextChar pText in pResult.Match)
				pText.Selected = true;

			string pResultText = pTextData.GetSelectedText();

			// Reset
			foreach (PDFTextChar pText in pResult.Match)
				pText.Selected = false;
			pTextData.ClearTextSelectedFlag();

			return pResultText;
		}

		/// <summary>
		/// Resolves pPath against the folder of the document's base file name. The current
		/// directory is used when that folder is empty or cannot be read.
		/// </summary>
		static internal string ProcessRelative(Document pDoc, bool pRelative, string pPath, IShowMessage messageManager)
		{
			//path to document
			string pCurPath;
			try
			{
				pCurPath = Path.GetDirectoryName(pDoc.BaseFileName);
				if (String.IsNullOrEmpty(pCurPath))
					pCurPath = Directory.GetCurrentDirectory();
			}
			catch (Exception)
			{
				pCurPath = Directory.GetCurrentDirectory();
			}

			if (pRelative)
			{
				try
				{
					// If the path cannot be made relative, an error is shown and the full path is
					// returned instead, so the caller always gets a path.
					return Win32Util.GetRelativePath(pCurPath, pPath);
				}
				catch (Exception _e)
				{
					messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSpecifiedPathCannotBeMadeRelative);
					PDFUtil.Report.Err(_e);
					return Win32Util.GetFullPath(pCurPath, pPath);
				}
			}

			return Win32Util.GetFullPath(pCurPath, pPath);
		}

		public bool BackgroundInHeadersOnly
		{
			get { return true; }
		}

		public int TopOffset
		{
			// Content starts below the tool strip. The offset is 0 when the tool strip is null.
			get { return toolStrip?.Bottom ?? 0; }
		}

		public int GetHeaderOffset(CollapsePanel pCollapsePanel)
		{
			return 0;
		}

		private void checkBoxVisualSearch2_CheckedChanged(object sender, EventArgs e)
		{
			// Checking the box sets the sensitivity to 1; unchecking it leaves the value
			// unchanged.
			if (checkBoxVisualSearch2.Checked)
				trackBarSensitivity.Value = 1;
		}

		private void panelVisualPreview_MouseClick(object sender, MouseEventArgs e)
		{
			DocumentContext pContext = Redline.Core.ActiveDocumentContext;
			if (pContext == null)
				return;

			// The stored visual search rectangle is shown only when its document is the active
			// one. The page's selections are replaced with that rectangle before jumping to it.
			if (m_oVisualSearchDocument == Redline.Core.ActiveDocument)
			{
				m_oVisualSearchPage.ClearGenericSelections();
				m_oVisualSearchPage.AddGenericSelection(m_rVisualSearchRect);
				pContext.JumpToRectangle(m_oVisualSearchPage, m_rVisualSearchRect, true, true);
			}
		}
	}
}
