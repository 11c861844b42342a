/*
 * Rebuilds the markup tree list for a document context and keeps its columns and filter state in
 * step with the document. RebuildMarkupList runs RebuildMarkupListAsync through the Redline
 * invoker, which cancels any running rebuild and serializes rebuilds behind a lock. That method
 * snapshots expanded groups and column widths, aligns the user-defined columns with the catalog's
 * BSIColumns, and builds nodes on a background task (RebuildMarkupNodes) before refreshing the
 * view (RebuildTLViewAsync). Per-document filter state lives in the context data under
 * "MarkupTabFilters", and SetAnnotationFilter writes each node's hidden state back onto its
 * annotations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.Annotations;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Application.MarkupList.Sorter;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Navigation;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Entitlements;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Interactivity.Forms;
using DradeZa.Util;
using Mirilix.Resources;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Keys;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Layers;
using Mirilix.Windows.Support.Plugins;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Utility;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentManagement;
using Mirilix.Windows.View.FileDialog;
using Mirilix.Windows.WPF.Common.Colors;
using Mirilix.Windows.WPF.Common.Controls;
using Newtonsoft.Json;
using Redline;
using Redline.PDF.Actions.Annotations;
namespace Mirilix.Windows.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
		/// <summary>
		/// Orders two columns by their SerializationKey using its CompareTo, so it fits a
		/// Comparison&lt;TLColumn&gt; such as List.Sort.
		/// </summary>
		private int ColumnComparer(TLColumn pColumn1, TLColumn pColumn2)
		{
			return pColumn1.SerializationKey.CompareTo(pColumn2.SerializationKey);
		}

		public void RebuildMarkupList(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, Action<Mirilix.Core.Framework.DocumentView.IDocumentContextCore> pDoViewRefresh = null, bool pIsSearching = false)
		{
			// While refreshes are suspended the request is only remembered, so the document and
			// the pDoViewRefresh callback are not used for this call.
			if (_suspendRefresh)
			{
				_rebuildRequiredOnResume = true;
				return;
			}
			Redline.Core.GetInvoker().Invoke<Task>(async () =>
			{
				await RebuildMarkupListAsync(pDocumentContext, pIsSearching);
				// RebuildMarkupListAsync catches its own exceptions, so this callback runs after a
				// cancelled or failed rebuild as well as a successful one.
				pDoViewRefresh?.Invoke(pDocumentContext);
			});
		}

		public async Task RebuildMarkupListAsync(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, bool pIsSearching, int pRetries = 2)
		{
			try
			{
				// Cancelling before waiting lets an in-flight rebuild stop early and release the
				// lock sooner, so the newest request does not wait for stale work.
				_rebuildMarkupListSource?.Cancel();
				await _rebuildMarkupListLock.WaitAsync();
				try
				{
					System.Diagnostics.Stopwatch rebuildWatch = new System.Diagnostics.Stopwatch();
					rebuildWatch.Start();
					// Hash codes of the currently expanded group nesting nodes are kept so
					// RebuildMarkupNodes can re-expand the groups whose nesting node hashes the
					// same after the rebuild.
					List<int> cachedExpandedNodeIdentifiers = (from node in TLView.GetExpandedNodes(null)
					where node.NestingNode != null
					select (node.NestingNode as GroupNestingNode).GetHashCode()).ToList();
					TLView.ClearAutoNodes(false);
					ClearLookupDicts();
					_topLevelAnnotations.Clear();
					// Only a rebuild started by a search keeps the search text; any other rebuild
					// clears it.
					if (!pIsSearching && !string.IsNullOrEmpty(_searchBox.Text))
					{
						_searchBox.Text = string.Empty;
					}
					foreach (TLColumn pColumn in TLView.TLColumns)
					{
						SetColumnWidthCache(pColumn.SerializationKey, pColumn.Width);
						SetColumnVisibleCache(pColumn.SerializationKey, pColumn.Visible);
					}
					MarkupTabFilterInfo filterInfo = ((pDocumentContext == null) ? null : GetMarkupFilterInfo(pDocumentContext as DocumentContext));
					BSIColumns catalogColumns = null;
					bool isRemoteDoc = false;
					if (pDocumentContext?.Document?.DocCatalog != null)
					{
						catalogColumns = pDocumentContext.Document.DocCatalog.BSIColumns;
						isRemoteDoc = pDocumentContext.Document.IsRemote;
					}
					// Local documents without a catalog fall back to the temp document's catalog;
					// a remote document without one leaves catalogColumns null and loses every
					// user-defined column in the else branch.
					if (catalogColumns == null && !isRemoteDoc)
					{
						catalogColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
					}
					if (catalogColumns != null)
					{
						int num = catalogColumns.Count;
						// Surplus user columns are removed from the end. For example, with 5 user
						// columns and 3 catalog columns, indices 4 and then 3 are removed from the
						// list, the view and the filter info.
						if (UserDefinedColumns.Count > num)
						{
							for (int i = UserDefinedColumns.Count - 1; i >= num; i--)
							{
								TLColumn tlColumn = UserDefinedColumns[i];
								UserDefinedColumns.RemoveAt(i);
								TLView.DeleteColumn(tlColumn);
								filterInfo?.Remove(tlColumn);
							}
						}
						// Each catalog index j matches a user column in the view by DisplayOrder.
						// A match only gets the new column item; otherwise a column is reused by
						// SerializationKey or created at position j with its cached width and
						// visibility.
						for (int j = 0; j < num; j++)
						{
							BSIColumnItem bci = catalogColumns[j];
							bool found = false;
							foreach (TLColumn tlColumn2 in TLView.TLColumns)
							{
								if (!(tlColumn2 is TLColumnUserDefined tLColumnUserDefined) || tLColumnUserDefined.DisplayOrder != j)
								{
									continue;
								}
								found = true;
								tLColumnUserDefined.ColumnItem = bci;
								break;
							}
							if (found)
							{
								continue;
							}
							int width = GetColumnWidthCache(bci.SerializationKey);
							bool visible = GetColumnVisibleCache(bci.SerializationKey);
							bool added = GetColumnAddedCache(bci.SerializationKey);
							if (!(UserDefinedColumns.FirstOrDefault((TLColumn col) => col.SerializationKey.Equals(bci.SerializationKey)) is TLColumnUserDefined tLColumnUserDefined2))
							{
								tLColumnUserDefined2 = new TLColumnUserDefined(j, bci, width, visible, false);
								UserDefinedColumns.Add(tLColumnUserDefined2);
							}
							else
							{
								tLColumnUserDefined2.Visible = visible;
								tLColumnUserDefined2.Width = width;
							}
							// A column enters the view only when its cached "added" flag is set,
							// but the filter info is updated for it either way.
							if (added)
							{
								TLView.AddColumn(tLColumnUserDefined2);
							}
							filterInfo?.Update(tLColumnUserDefined2);
						}
					}
					else if (UserDefinedColumns != null)
					{
						foreach (TLColumn userDefinedColumn in UserDefinedColumns)
						{
							TLView.DeleteColumn(userDefinedColumn);
						}
						UserDefinedColumns.Clear();
					}
					// A pending saved filter set is applied once, after the columns exist, and the
					// flag is cleared so later rebuilds do not apply it again.
					if (_willApplySelectedFilterSet)
					{
						ApplySavedFilter(_filterManager.SelectedFilter?.FilterSet, applyFilterToDoc: false);
						_willApplySelectedFilterSet = false;
					}
					_choiceColumnCache.ClearCache();
					RebuildColumnOrder();
					RebuildColumnDropDown();
					// With no document the view is emptied a second time, now with true, and the
					// lookups are cleared again.
					if (pDocumentContext == null)
					{
						TLView.ClearAutoNodes(true);
						ClearLookupDicts();
						SpinnerStop();
					}
					else
					{
						List<Annotation> activeAnnotations = pDocumentContext.ActiveAnnotations;
						UpdateFilterHeaderUI(filterInfo);
						// The Markup.Hide feature's checked state mirrors the document's FilterAll
						// setting.
						Redline.Core.FeatureManager["Markup.Hide"].Checked = filterInfo.FilterAll;
						foreach (TLColumn column in TLView.TLColumns)
						{
							column.Filtered = filterInfo.FilteringEnabled && filterInfo.IsColumnFiltered(column);
						}
						DradeZa.Document doc = pDocumentContext.Document;
						// Nodes are rebuilt on a background task only when annotation loading
						// reports Complete; otherwise the view is rebuilt from whatever auto nodes
						// exist.
						if (Redline.Core.AnnotationManager.LoadAnnotationsStart(doc) == AnnotationManager.LoadStatus.Complete)
						{
							SpinnerStart();
							using (_rebuildMarkupListSource = new CancellationTokenSource())
							{
								CancellationToken cancelToken = _rebuildMarkupListSource.Token;
								await Task.Run(delegate
								{
									// The expanded-group hashes are copied into a HashSet for
									// constant-time lookups during node building.
									RebuildMarkupNodes(pDocumentContext, doc, new HashSet<int>(cachedExpandedNodeIdentifiers), cancelToken);
								}, cancelToken);
								// A rebuild cancelled by a newer request still records its
								// duration but skips the view rebuild, leaving that to the newer
								// request.
								if (cancelToken.IsCancellationRequested)
								{
									SpinnerStop();
									rebuildWatch.Stop();
									MarkupsListAnalyticsHelper.EventTrackRebuildDuration(doc, rebuildWatch.ElapsedMilliseconds);
									return;
								}
								await RebuildTLViewAsync(pDocumentContext, activeAnnotations, cancelToken);
								SpinnerStop();
								rebuildWatch.Stop();
								MarkupsListAnalyticsHelper.EventTrackRebuildDuration(doc, rebuildWatch.ElapsedMilliseconds);
							}
						}
						else
						{
							SpinnerStart();
							await RebuildTLViewAsync(pDocumentContext, activeAnnotations);
							rebuildWatch.Stop();
							MarkupsListAnalyticsHelper.EventTrackRebuildDuration(doc, rebuildWatch.ElapsedMilliseconds);
						}
					}
				}
				finally
				{
					// Clearing the field means the next call's Cancel at the start is skipped
					// rather than reaching this already-disposed source.
					_rebuildMarkupListSource = null;
					_rebuildMarkupListLock.Release();
				}
			}
			catch (OperationCanceledException)
			{
				PDFUtil.Report.Msg("Canceled rebuilding markup list");
			}
			catch (Exception exp)
			{
				// With the default pRetries of 2 there are up to three attempts, each 10 ms apart.
				// The lock is already released by the finally block, so the retry can acquire it,
				// and only the last failure shows the error message.
				if (pRetries > 0)
				{
					PDFUtil.Report.Err("Error rebuilding markup list, Retrying", exp);
					await Task.Delay(10);
					await RebuildMarkupListAsync(pDocumentContext, pIsSearching, pRetries - 1);
				}
				else
				{
					_messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrMarkupListRebuild);
					PDFUtil.Report.Err("Error rebuilding markup list", exp);
				}
			}
		}

		/// <summary>
		/// Rebuilds the view, then restores the root expansion state saved under the document's
		/// full file name and reselects the given annotations' nodes. It scrolls only when exactly
		/// one node is found and stops early if cancellation was requested.
		/// </summary>
		private async Task RebuildTLViewAsync(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, List<Annotation> selectedAnnotations, CancellationToken pCancelToken = default(CancellationToken))
		{
			await TLView.RebuildAsync(asynchronous: false, pCancelToken);
			if (pCancelToken.IsCancellationRequested)
			{
				return;
			}
			if (pDocumentContext != null && _documentRootNodeExpansionState.ContainsKey(pDocumentContext.Document.FullFileName))
			{
				TLView.RestoreRootNodeExpansionState(_documentRootNodeExpansionState[pDocumentContext.Document.FullFileName]);
			}
			if (selectedAnnotations == null || selectedAnnotations.Count == 0)
			{
				TLView.UpdateSelectedNode(null);
			}
			else
			{
				List<TLNode> list = FindNodes(selectedAnnotations);
				TLView.UpdateSelectedNodes(list);
				if (list.Count == 1)
				{
					TLView.ScrollToNode(list[0], update: true);
				}
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Walks every page's annotations, including remote ones, and adds a hidden or visible auto
		/// node for each valid markup. An exception on one annotation is logged and skipped so the
		/// rest of the page still builds; cancellation is checked only between pages.
		/// </summary>
		private void RebuildMarkupNodes(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, DradeZa.Document doc, HashSet<int> nodeIdentifiers, CancellationToken cancelToken)
		{
			// Iterating a copy of the page list keeps this background enumeration off the
			// document's own collection.
			List<DradeZa.Page> list = new List<DradeZa.Page>(doc.Pages);
			foreach (DradeZa.Page item in list)
			{
				if (cancelToken.IsCancellationRequested)
				{
					break;
				}
				item.Annotations.Load();
				foreach (Annotation item2 in item.Annotations.AnnotationsWithRemote)
				{
					AnnotationMarkup annotationMarkup = item2 as AnnotationMarkup;
					try
					{
						if (!ValidateAnnotation(item2))
						{
							continue;
						}
						// A grouped parent that is treated as a group becomes one group node with
						// its children filled beneath it; every other markup gets a single node
						// from CreateNode.
						if (annotationMarkup.IsGroupedParent && annotationMarkup.TreatAsGroup)
						{
							TLNode tLNode = new TLNode(addToAutoNodes: true)
							{
								SquareCollase = false,
								GroupTag = annotationMarkup,
								Tag = annotationMarkup,
								NestingNode = annotationMarkup.GroupNesting,
								ImageName = AnnotationImages.GetImageName(annotationMarkup)
							};
							// Falls back to the localized radio button group name when the nesting
							// has no non-empty subject.
							tLNode.GroupSubject = ((annotationMarkup.GroupNesting != null && annotationMarkup.GroupNesting.Subject != null && annotationMarkup.GroupNesting.Subject != string.Empty) ? annotationMarkup.GroupNesting.Subject : CoreLoc.Translated.StrAcroformRadioButtonGroupName);
							if (CheckCreateGroupSubItems(annotationMarkup))
							{
								AddGroupNodeSubItems(tLNode, annotationMarkup.GroupNesting, annotationMarkup);
							}
							else
							{
								AddNodeSubItems(tLNode, annotationMarkup);
							}
							bool flag = FilterGroupNode(pDocumentContext as DocumentContext, tLNode);
							tLNode.Hidden = flag;
							SetAnnotationFilter(annotationMarkup, flag);
							TLView.AddAutoNode(tLNode);
							AddGroupLookup(annotationMarkup, tLNode);
							int item3 = (tLNode.NestingNode as GroupNestingNode).GetHashCode();
							FillGroupNode(annotationMarkup.GroupNesting.ChildNodes, tLNode, nodeIdentifiers);
							// The group is expanded only if its nesting node's hash matches one
							// that was expanded before the rebuild.
							if (nodeIdentifiers.Contains(item3))
							{
								tLNode.SetCollapse(collapse: false);
							}
						}
						else
						{
							TLNode tLNode2 = CreateNode(annotationMarkup);
							if (tLNode2 != null)
							{
								bool flag2 = Filter3(pDocumentContext as DocumentContext, annotationMarkup);
								tLNode2.Hidden = flag2;
								SetAnnotationFilter(annotationMarkup, flag2);
								TLView.AddAutoNode(tLNode2);
								AddLookup(annotationMarkup, tLNode2);
							}
						}
						_topLevelAnnotations.Add(annotationMarkup);
					}
					catch (Exception exp)
					{
						PDFUtil.Report.Err(exp);
					}
				}
			}
		}

		/// <summary>
		/// Records the subject of each filtered markup. A group parent passes the same filtered
		/// flag to all of its group children, and any other markup sets only its own flag.
		/// </summary>
		private void SetAnnotationFilter(AnnotationMarkup pAnnMarkup, bool pFilter)
		{
			if (pFilter)
			{
				FilteredMarkupSubjects.Add(pAnnMarkup.Subject);
			}
			if (pAnnMarkup.IsGroupedParent)
			{
				pAnnMarkup.Filtered = pFilter;
				{
					foreach (AnnotationMarkup groupChild in pAnnMarkup.GetGroupChildren())
					{
						groupChild.Filtered = pFilter;
					}
					return;
				}
			}
			pAnnMarkup.Filtered = pFilter;
		}

		/// <summary>
		/// Translates the tab's filter, keyed by tree columns, into a MarkupFilterInfo keyed by the
		/// data model's column definitions. A column is matched by key first, then by a custom
		/// column with the same SerializationKey, and unmatched columns are dropped. It returns
		/// null when filtering is disabled.
		/// </summary>
		public MarkupFilterInfo ConvertTreeFilterToDataFilter(MarkupListDataModel model)
		{
			MarkupTabFilterInfo markupFilterInfo = GetMarkupFilterInfo(_documentContext);
			if (markupFilterInfo == null || !markupFilterInfo.FilteringEnabled)
			{
				return null;
			}
			MarkupFilterInfo result = new MarkupFilterInfo(markupFilterInfo.ColumnsFiltered.Count);
			foreach (KeyValuePair<TLColumn, bool> item in markupFilterInfo.ColumnsFiltered)
			{
				result.FilteringEnabled = markupFilterInfo.FilteringEnabled;
				MarkupListColumnDefinition markupListColumnDefinition = model.Columns[item.Key.SerializationKey];
				if (markupListColumnDefinition == null)
				{
					markupListColumnDefinition = model.Columns.FirstOrDefault((MarkupListColumnDefinition c) => c.IsCustom && c.SerializationKey == item.Key.SerializationKey);
					if (markupListColumnDefinition == null)
					{
						continue;
					}
				}
				result.ColumnsFiltered[markupListColumnDefinition] = item.Value;
				MarkupFilter filter = markupFilterInfo.GetFilter3(item.Key);
				if (filter != null)
				{
					result.SetFilter3(markupListColumnDefinition, filter);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates the filter info lazily, sized to the current column count, and stores it in the
		/// context so each document keeps its own filters across rebuilds.
		/// </summary>
		public MarkupTabFilterInfo GetMarkupFilterInfo(DocumentContext pDocumentContext)
		{
			if (pDocumentContext == null)
			{
				return null;
			}
			if (!(pDocumentContext.GetData("MarkupTabFilters") is MarkupTabFilterInfo markupTabFilterInfo))
			{
				markupTabFilterInfo = new MarkupTabFilterInfo(TLView.TLColumns.Count);
				pDocumentContext.SetData("MarkupTabFilters", markupTabFilterInfo);
			}
			return markupTabFilterInfo;
		}

		/// <summary>
		/// A grouped markup is judged by its parent: a treat-as-group parent by its group node
		/// (false when that node is not found), any other parent by Filter3. It returns false when
		/// the parent is not an AnnotationMarkup.
		/// </summary>
		public bool IsMarkupFiltered(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
		{
			if (pAnnMarkup.IsGrouped)
			{
				if ((pAnnMarkup.IsGroupedParent ? pAnnMarkup : (pAnnMarkup.GroupParent as AnnotationMarkup)) is AnnotationMarkup annotationMarkup)
				{
					if (annotationMarkup.TreatAsGroup)
					{
						TLNode tLNode = FindGroupNode(annotationMarkup);
						if (tLNode != null)
						{
							return FilterGroupNode(pDocumentContext, tLNode);
						}
						return false;
					}
					return Filter3(pDocumentContext, annotationMarkup);
				}
				return false;
			}
			return Filter3(pDocumentContext, pAnnMarkup);
		}

		/// <summary>
		/// Calls the three-argument overload with null as the third argument.
		/// </summary>
		public bool Filter3(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
		{
			return Filter3(pDocumentContext, pAnnMarkup, null);
		}
	}
}
