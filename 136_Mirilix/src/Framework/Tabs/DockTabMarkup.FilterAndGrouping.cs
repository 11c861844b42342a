/*
 * Decides whether a markup annotation passes the markup list's column filters, and tidies the
 * list's grouping. Both Filter overloads read the current MarkupFilterInfo for the document
 * context and stop early on FilterAll or FilteringEnabled. They then test each filtered column in
 * turn and return true at the first column whose filter accepts the markup's value, skipping the
 * optional column argument. One overload takes every value from the markup itself; the other
 * reuses text already shown in the node's sub-items for some columns. Matches decides which
 * annotations belong in the list, and UpdateListGrouping moves grouped children off the top level
 * and rebuilds the view.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Ink;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.Columns;
using DradeZa.Sequences;
using Mirilix.Windows.PDF;
using Mirilix.Core.Utilities;


using Mirilix;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Filter;

using Mirilix.Utilities.GUI.TreeListView;

using Mirilix.Properties;


namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : Mirilix.Framework.Dock.DockTab
	{
		/// <summary>
		/// Check if markup matches the filter
		/// </summary>
		/// <param name="context">doc context</param>
		/// <param name="markup">Markup to be checked</param>
		/// <param name="column">the column the filter is being changing from.  Null if there is no column (and the column's filter doesn't need to be checked).</param>
		private bool Filter(DocumentContext context, AnnotationMarkup markup, TLColumn column)
		{
			// Filter info is per document context. FilterAll is tested before FilteringEnabled, so
			// a context with both set returns true without looking at any column.
			MarkupFilterInfo filterInfo = GetMarkupFilterInfo(context);
			if (filterInfo.FilterAll) return true;
			if (!filterInfo.FilteringEnabled) return false;
			// Each column check has the same shape: skip the column being changed, skip a column
			// with no active filter, then return true if that column's filter accepts the value.
			// Results are OR-ed, so the first accepting column ends the method and later values
			// are never computed.
			if (column != m_oSubject) if (filterInfo.IsColumnFiltered(m_oSubject)) if (filterInfo.GetFilter3(m_oSubject).Filter(markup.Subject)) return true;
			if (column != m_oPage) {
				if (filterInfo.IsColumnFiltered(m_oPage)) {
					// Matched as the display string: the localized page word, a space, then the
					// page label. A filter typed against the column text therefore compares
					// against the same format.
					String pageText = Resources.StrPage + " " + markup.Page.PageLabel(true);
					if (filterInfo.GetFilter3(m_oPage).Filter(pageText)) return true;
				}
			}
			if (column != m_oPageIndex) {
				if (filterInfo.IsColumnFiltered(m_oPageIndex)) {
					// Page.Index is zero-based, so the first page is matched as "1".
					String pageText = (markup.Page.Index + 1).ToString();
					if (filterInfo.GetFilter3(m_oPageIndex).Filter(pageText)) return true;
				}
			}
            // Read-only markups count as locked for this column.
            if (column != m_oLock) if (filterInfo.IsColumnFiltered(m_oLock)) if (filterInfo.GetFilter3(m_oLock).Filter(markup.Locked || markup.ReadOnly)) return true;
            if (column != m_oStatus) {
                if (filterInfo.IsColumnFiltered(m_oStatus)) {
                    // Status text is the latest state reply translated through its state model. If
                    // the document has no model by that name, the raw state string is used
                    // instead.
                    AnnotationText latest = markup.StateLatest;
                    String current = string.Empty;
                    if (latest != null) {
                        AStateModel model = ((DocObject)markup).Document.StateModels[latest.StateModel];
						current = (model != null) ? model.LookupUIText(latest.State) : latest.State;
                    } else {
                        // With no state reply, the value is the default state of the default state
                        // model from preferences. If the document lacks that model, the value is
                        // empty.
                        string defaultModel = APreferences.Keg.DefaultStateModel;
                        AStateModel model = ((DocObject)markup).Document.StateModels[defaultModel];
						current = (model != null) ? model.LookupUIText(model.DefaultState) : string.Empty;
                    }
                    if (filterInfo.GetFilter3(m_oStatus).Filter(current)) return true;
                }
            }
			if (column != m_oCheckmark) if (filterInfo.IsColumnFiltered(m_oCheckmark)) if (filterInfo.GetFilter3(m_oCheckmark).Filter(markup.Checked)) return true;
			if (column != m_oAuthor) if (filterInfo.IsColumnFiltered(m_oAuthor)) if (filterInfo.GetFilter3(m_oAuthor).Filter(markup.Title)) return true;

			if (column != m_oDate) if (filterInfo.IsColumnFiltered(m_oDate)) if (filterInfo.GetFilter3(m_oDate).Filter(markup.ModDate)) return true;
			if (column != m_oCreationDate) if (filterInfo.IsColumnFiltered(m_oCreationDate)) if (filterInfo.GetFilter3(m_oCreationDate).Filter(markup.CreationDate)) return true;
			if (column != m_oColor) if (filterInfo.IsColumnFiltered(m_oColor)) if (filterInfo.GetFilter3(m_oColor).Filter(markup.FilterColor)) return true;

			// Summary author and note come from the newest reply when the thread has one,
			// otherwise from the markup itself.
			string author = null;
			string note = null;
			GetSummary(markup, out author, out note);
			if (column != mColumnSummaryAuthor) if (filterInfo.IsColumnFiltered(mColumnSummaryAuthor)) if (filterInfo.GetFilter3(mColumnSummaryAuthor).Filter(author)) return true;
			if (column != mColumnSummaryNote) if (filterInfo.IsColumnFiltered(mColumnSummaryNote)) if (filterInfo.GetFilter3(mColumnSummaryNote).Filter(note)) return true;

			string type = null;
			string state = null;
			// type is the markup subtype and state is the latest raw state. When no state was set,
			// the filter on that column receives null rather than an empty string.
			GetMarkupType(markup, out type, out state);
			if (column != mColumnType) if (filterInfo.IsColumnFiltered(mColumnType)) if (filterInfo.GetFilter3(mColumnType).Filter(type)) return true;
			if (column != mColumnTypeState) if (filterInfo.IsColumnFiltered(mColumnTypeState)) if (filterInfo.GetFilter3(mColumnTypeState).Filter(state)) return true;

			if (column != m_oComments) if (filterInfo.IsColumnFiltered(m_oComments)) if (filterInfo.GetFilter3(m_oComments).Filter(markup.Contents)) return true;

			string unit = null;
			float measure = 0;
			int precision = 0;
			// Measured values are matched as text rounded to the markup's precision; for example,
			// 12.3456 with precision 2 becomes "12.35". A null unit means the markup has no such
			// measurement, and the text is then empty.
			MarkupData.GetMeasureLength(markup, out unit, out measure, out precision);
			string value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
			if (column != m_oLength) if (filterInfo.IsColumnFiltered(m_oLength)) if (filterInfo.GetFilter3(m_oLength).Filter(value)) return true;

			unit = null;
			measure = 0;
			precision = 0;
			MarkupData.GetMeasureArea(markup, out unit, out measure, out precision);
			value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
			if (column != m_oArea) if (filterInfo.IsColumnFiltered(m_oArea)) if (filterInfo.GetFilter3(m_oArea).Filter(value)) return true;

			unit = null;
			measure = 0;
			precision = 0;
			MarkupData.GetMeasureWallArea(markup, out unit, out measure, out precision);
			value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
			if (column != m_oWallArea) if (filterInfo.IsColumnFiltered(m_oWallArea)) if (filterInfo.GetFilter3(m_oWallArea).Filter(value)) return true;

			unit = null;
			measure = 0;
			precision = 0;
			MarkupData.GetMeasureVolume(markup, out unit, out measure, out precision);
			value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
			if (column != m_oVolume) if (filterInfo.IsColumnFiltered(m_oVolume)) if (filterInfo.GetFilter3(m_oVolume).Filter(value)) return true;

			unit = null;
			measure = 0;
			precision = 0;
			MarkupData.GetMeasureCount(markup, out unit, out measure, out precision);
			value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
			if (column != m_oCount) if (filterInfo.IsColumnFiltered(m_oCount)) if (filterInfo.GetFilter3(m_oCount).Filter(value)) return true;

			unit = null;
			measure = 0;
			precision = 0;
			// The general measurement column uses GetMeasure's result, checked after the length,
			// area, wall area, volume and count columns.
			MarkupData.GetMeasure(markup, out unit, out measure, out precision);
			value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
			if (column != m_oMeasurement) if (filterInfo.IsColumnFiltered(m_oMeasurement)) if (filterInfo.GetFilter3(m_oMeasurement).Filter(value)) return true;

			if (column != m_oLabel) if (filterInfo.IsColumnFiltered(m_oLabel)) if (filterInfo.GetFilter3(m_oLabel).Filter(markup.Label)) return true;

			if (column != m_oSequence) {
				if (filterInfo.IsColumnFiltered(m_oSequence)) {
					String result = string.Empty;
					BSISequenceItem sequence = markup.Sequence;
					if (sequence != null) {
						// SequenceIndex is cast to int. A negative index leaves the text empty, so
						// such a markup is matched as an empty string.
						int sequenceIndex = (int)markup.SequenceIndex;
						if (sequenceIndex >= 0) result = sequence.Format(sequenceIndex);
					}
					if (filterInfo.GetFilter3(m_oSequence).Filter(result)) return true;
				}
			}
			if (column != m_o3D) if (filterInfo.IsColumnFiltered(m_o3D)) if (filterInfo.GetFilter3(m_o3D).Filter(markup.View3DName)) return true;
			if (column != m_oLayer) if (filterInfo.IsColumnFiltered(m_oLayer)) if (filterInfo.GetFilter3(m_oLayer).Filter(markup.GetOptionalContentGroup())) return true;
			if (column != m_oSpace) if (filterInfo.IsColumnFiltered(m_oSpace)) if (filterInfo.GetFilter3(m_oSpace).Filter(markup.GetSpace())) return true;
			// The attachments column is filtered on a bool that is true when the markup has at
			// least one attachment.
			if (column != mColumnAttachments) if (filterInfo.IsColumnFiltered(mColumnAttachments)) if (filterInfo.GetFilter3(mColumnAttachments).Filter(markup.Attachments.Count > 0)) return true;
			// User-defined columns are tested only when the document catalog defines BSI columns.
			BSIColumns bsiColumns = markup.Document.DocCatalog.BSIColumns;
			if (bsiColumns != null) {
				List<string> data = markup.BSIColumnData;
				// Iterates the view's columns rather than the catalog, so only user-defined
				// columns present in the view are tested.
				foreach (TLColumn col in tlView.TLColumns) 
					if (col is TLColumnUserDefined) {
						TLColumnUserDefined columnUD = (TLColumnUserDefined)col;
						if (columnUD != column) { //ignore current column value, for efficiency
							if (filterInfo.IsColumnFiltered(columnUD)) {
								// DisplayOrder is the position into both the markup's
								// BSIColumnData list and the catalog's BSIColumns, so the two must
								// stay aligned.
								int index = columnUD.DisplayOrder;
								MarkupFilter filter = filterInfo.GetFilter3(columnUD);
								
								string rawVal = null;
								// A markup with no data, or with fewer entries than the column
								// position, is matched as an empty string.
								if ((data != null) && (index < data.Count))
									rawVal = data[index];
								else
									rawVal = "";
								object val = rawVal;
								BSIColumnItem columnItem = bsiColumns[index];
								// The raw string is converted to the type the column's filter
								// compares against. Column types not listed here keep the raw
								// string.
								switch (columnItem.Type) {
									case BSIColumnItem.BSIColumnItemType.Checkmark:
										// Empty means unchecked. Any other text goes through
										// bool.Parse, which accepts only "True" or "False"
										// (ignoring case and surrounding whitespace) and throws a
										// FormatException otherwise.
										val = ((!string.IsNullOrEmpty(rawVal)) && bool.Parse(rawVal));
										break;
									case BSIColumnItem.BSIColumnItemType.Date:
										val = BSIColumnItemDate.DecodeDate(rawVal);
										break;
									case BSIColumnItem.BSIColumnItemType.Number:
									case BSIColumnItem.BSIColumnItemType.Formula:
										// Empty or unparseable numbers and formulas become null
										// rather than zero.
										if (!string.IsNullOrEmpty(rawVal) && BSIColumnItemNumeric.TryParse(rawVal, out decimal dec)) {
											val = dec;
										} else
											val = null;
										break;
								}
								if (filter.Filter(val)) return true;
							}
						}
					}
			}
			// No filtered column accepted the markup.
			return false;
		}

		/// <summary>
		/// Check if markup matches the filter
		/// </summary>
		/// <param name="context">doc context</param>
		/// <param name="node">node to be checked</param>
		private bool Filter(DocumentContext context, TLNode node)
		{
			// Passing null tests every filtered column, since no column reference equals null.
			return Filter(context, node, null);
		}

		/// <summary>
		/// Check if markup matches the filter
		/// </summary>
		/// <param name="context">doc context</param>
		/// <param name="node">node to be checked</param>
		/// <param name="column">the column the filter is being changing from.  Null if there is no column (and the column's filter doesn't need to be checked).</param>
		private bool Filter(DocumentContext context, TLNode node, TLColumn column)
		{
			MarkupFilterInfo filterInfo = GetMarkupFilterInfo(context);
			// Same shortcuts as the markup overload, checked before the node's tag is read.
			if (filterInfo.FilterAll) return true;
			if (!filterInfo.FilteringEnabled) return false;
			// A node whose GroupTag is not an AnnotationMarkup skips every column test and returns
			// false.
			AnnotationMarkup markup = node.GroupTag as AnnotationMarkup;
			
			if (markup != null) {
				if (column != m_oSubject) {
					if (filterInfo.IsColumnFiltered(m_oSubject)) {
						// Subject is matched against the text displayed in the node's sub-item
						// rather than markup.Subject. If that sub-item is not a textbox, the
						// column is skipped.
						TLSubItemTextbox subject = node.GetSubItem(TLColumnToIndex(m_oSubject)) as TLSubItemTextbox;
						if (subject != null && filterInfo.GetFilter3(m_oSubject).Filter(subject.Text)) return true;
					}
				}
				if (column != m_oPage) {
					if (filterInfo.IsColumnFiltered(m_oPage)) {
						String pageText = Resources.StrPage + " " + markup.Page.PageLabel(true);
						if (filterInfo.GetFilter3(m_oPage).Filter(pageText))return true;
					}
				}
				if (column != m_oPageIndex) {
					if (filterInfo.IsColumnFiltered(m_oPageIndex)) {
						String pageText = (markup.Page.Index + 1).ToString();
						if (filterInfo.GetFilter3(m_oPageIndex).Filter(pageText))return true;
					}
				}
                if (column != m_oLock) if (filterInfo.IsColumnFiltered(m_oLock)) if (filterInfo.GetFilter3(m_oLock).Filter(markup.Locked || markup.ReadOnly))return true;
                if (column != m_oStatus) {
                    if (filterInfo.IsColumnFiltered(m_oStatus)) {
                        AnnotationText latest = markup.StateLatest;
                        String current = string.Empty;
                        if (latest != null) {
                            AStateModel model = markup.Document.StateModels[latest.StateModel];
                            current = (model != null) ? model.LookupUIText(latest.State) : latest.State;
                        } else {
                            string defaultModel = APreferences.Keg.DefaultStateModel;
                            AStateModel model = markup.Document.StateModels[defaultModel];
                            current = (model != null) ? model.LookupUIText(model.DefaultState) : string.Empty;
                        }
                        if (filterInfo.GetFilter3(m_oStatus).Filter(current)) return true;
                    }
                }
				if (column != m_oCheckmark) if (filterInfo.IsColumnFiltered(m_oCheckmark)) if (filterInfo.GetFilter3(m_oCheckmark).Filter(markup.Checked)) return true;
				if (column != m_oAuthor) if (filterInfo.IsColumnFiltered(m_oAuthor)) if (filterInfo.GetFilter3(m_oAuthor).Filter(markup.Title))return true;
				if (column != m_oDate) if (filterInfo.IsColumnFiltered(m_oDate)) if (filterInfo.GetFilter3(m_oDate).Filter(markup.ModDate))return true;
				if (column != m_oCreationDate) if (filterInfo.IsColumnFiltered(m_oCreationDate)) if (filterInfo.GetFilter3(m_oCreationDate).Filter(markup.CreationDate))return true;
				if (column != m_oColor) if (filterInfo.IsColumnFiltered(m_oColor)) if (filterInfo.GetFilter3(m_oColor).Filter(markup.FilterColor))return true;

				string author = null;
				string note = null;
				GetSummary(markup, out author, out note);
				if (column != mColumnSummaryAuthor) if (filterInfo.IsColumnFiltered(mColumnSummaryAuthor)) if (filterInfo.GetFilter3(mColumnSummaryAuthor).Filter(author))return true;
				if (column != mColumnSummaryNote) if (filterInfo.IsColumnFiltered(mColumnSummaryNote)) if (filterInfo.GetFilter3(mColumnSummaryNote).Filter(note))return true;

				string type = null;
				string state = null;
				GetMarkupType(markup, out type, out state);
				if (column != mColumnType) if (filterInfo.IsColumnFiltered(mColumnType)) if (filterInfo.GetFilter3(mColumnType).Filter(type))return true;
				if (column != mColumnTypeState) if (filterInfo.IsColumnFiltered(mColumnTypeState)) if (filterInfo.GetFilter3(mColumnTypeState).Filter(state))return true;

				if (column != m_oComments) if (filterInfo.IsColumnFiltered(m_oComments)) if (filterInfo.GetFilter3(m_oComments).Filter(markup.Contents))return true;

				if (column != m_oLength) {
					if (filterInfo.IsColumnFiltered(m_oLength)) {
						// Length, area, volume and measurement use the node's already formatted
						// cell value, so matching follows the display formatting. A sub-item of
						// another type skips the column.
						TLSubItemMeasure item = node.GetSubItem(TLColumnToIndex(m_oLength)) as TLSubItemMeasure;
						if (item != null && filterInfo.GetFilter3(m_oLength).Filter(item.FormattedValue))return true;
					}
				}
				if (column != m_oArea) {
					if (filterInfo.IsColumnFiltered(m_oArea)) {
						TLSubItemMeasure item = node.GetSubItem(TLColumnToIndex(m_oArea)) as TLSubItemMeasure;
						if (item != null && filterInfo.GetFilter3(m_oArea).Filter(item.FormattedValue))return true;
					}
				}
				if (column != m_oVolume) {
					if (filterInfo.IsColumnFiltered(m_oVolume)) {
						TLSubItemMeasure item = node.GetSubItem(TLColumnToIndex(m_oVolume)) as TLSubItemMeasure;
						if (item != null && filterInfo.GetFilter3(m_oVolume).Filter(item.FormattedValue))return true;
					}
				}

				if (column != m_oCount) {
					if (filterInfo.IsColumnFiltered(m_oCount)) {
						string unit = null;
						float measure = 0;
						int precision = 0;
						MarkupData.GetMeasureCount(markup, out unit, out measure, out precision);
						// Count is recomputed from the markup, as in the other overload; for
						// example, a count of 4 with precision 0 is matched as "4".
						string value = unit != null ? ((float)Math.Round(measure, precision)).ToString() : string.Empty;
						if (filterInfo.GetFilter3(m_oCount).Filter(value))return true;
					}
				}
				if (column != m_oMeasurement) {
					if (filterInfo.IsColumnFiltered(m_oMeasurement)) {
						TLSubItemMeasure item = node.GetSubItem(TLColumnToIndex(m_oMeasurement)) as TLSubItemMeasure;
						if (item != null && filterInfo.GetFilter3(m_oMeasurement).Filter(item.FormattedValue))return true;
					}
				}
				if (column != m_oLabel) if (filterInfo.IsColumnFiltered(m_oLabel)) if (filterInfo.GetFilter3(m_oLabel).Filter(markup.Label))return true;

				if (column != m_oSequence) {
					if (filterInfo.IsColumnFiltered(m_oSequence)) {
						String result = string.Empty;
						BSISequenceItem sequence = markup.Sequence;
						if (sequence != null) {
							int sequenceIndex = (int)markup.SequenceIndex;
							if (sequenceIndex >= 0) result = sequence.Format(sequenceIndex);
						}
						if (filterInfo.GetFilter3(m_oSequence).Filter(result))return true;
					}
				}
				if (column != m_o3D) if (filterInfo.IsColumnFiltered(m_o3D)) if (filterInfo.GetFilter3(m_o3D).Filter(markup.View3DName))return true;
				if (column != m_oLayer) if (filterInfo.IsColumnFiltered(m_oLayer)) if (filterInfo.GetFilter3(m_oLayer).Filter(markup.GetOptionalContentGroup()))return true;
				if (column != m_oSpace) if (filterInfo.IsColumnFiltered(m_oSpace)) if (filterInfo.GetFilter3(m_oSpace).Filter(markup.GetSpace()))return true;
				if (column != mColumnAttachments) if (filterInfo.IsColumnFiltered(mColumnAttachments)) if (filterInfo.GetFilter3(mColumnAttachments).Filter(markup.Attachments.Count > 0))return true;
				// User-defined columns are handled the same way as in the markup overload.
				BSIColumns bsiColumns = markup.Document.DocCatalog.BSIColumns;
				if (bsiColumns != null) {
					List<string> data = markup.BSIColumnData;
					foreach (TLColumn col in tlView.TLColumns) 
						if (col is TLColumnUserDefined) {
							TLColumnUserDefined columnUD = (TLColumnUserDefined)col;
							if (columnUD != column) { //ignore current column value, for efficiency
								if (filterInfo.IsColumnFiltered(columnUD)) {
									int index = columnUD.DisplayOrder;
									MarkupFilter filter = filterInfo.GetFilter3(columnUD);
									
									string rawVal = null;
									if ((data != null) && (index < data.Count))
										rawVal = data[index];
									else
										rawVal = "";
									object val = rawVal;
									BSIColumnItem columnItem = bsiColumns[index];
									switch (columnItem.Type) {
										case BSIColumnItem.BSIColumnItemType.Checkmark:
											val = ((!string.IsNullOrEmpty(rawVal)) && bool.Parse(rawVal));
											break;
										case BSIColumnItem.BSIColumnItemType.Date:
											val = BSIColumnItemDate.DecodeDate(rawVal);
											break;
										case BSIColumnItem.BSIColumnItemType.Number:
										case BSIColumnItem.BSIColumnItemType.Formula:
											if (!string.IsNullOrEmpty(rawVal) && BSIColumnItemNumeric.TryParse(rawVal, out decimal dec))
												val = dec; else val = null;
											break;
									}
									if (filter.Filter(val)) return true;
								}
							}
						}
				}
			}
			return false;
		}

		/// <summary>
		/// Linear search by reference over the view's columns. Returns the position passed to
		/// GetSubItem, or -1 when the column is not in the view.
		/// </summary>
		private int TLColumnToIndex(TLColumn column)
		{
			for (int i = 0; i < tlView.TLColumns.Count; i++) {
				TLColumn current = tlView.TLColumns[i];
				if (current == column) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns whether the given markup matches the filter conditions.
		/// </summary>
		private bool Matches(Annotation annot, bool includeReplies, bool checkDocument)
		{
			// Without a document context, nothing matches.
			if (m_oDocContext == null) return false;
			bool sameDocument = true;
			if (checkDocument) {
				// An annotation belongs to the context when it is in the context document, or in a
				// temporary remote document whose RemoteDocument.Document is the context document.
				sameDocument = ((annot.Document == m_oDocContext.Document) ||
					(annot.Document.IsTempRemote && (annot.Document.RemoteDocument.Document == m_oDocContext.Document)));
				if (!sameDocument) return false;
			}
			// Only markups are listed. Replies (InReplyTo set) are listed only when includeReplies
			// is true.
			AnnotationMarkup markup = annot as AnnotationMarkup;
			if (markup == null) {
				return false;
			} else if ((markup.InReplyTo) == null || (includeReplies)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// After the specified collection of annotations is processed, update
		/// the markup list by removing annotations from the top level of the
		/// list if they have been determined to be the child of another parent
		/// annotation (i.e. they were thread replies or grouped markup).
		/// </summary>
		private void UpdateListGrouping(List<Annotation> annotations)
		{
			// Group parents are collected during the pass and reselected after the view is
			// rebuilt.
			List<AnnotationMarkup> groupParents = new List<AnnotationMarkup>();

			foreach (Annotation annot in annotations) {
				AnnotationMarkup markup = annot as AnnotationMarkup;
				if (markup != null) {
					if (markup.IsGroupedParent) {
						groupParents.Add(markup);
					}

					// A grouped markup must not appear at the top level. Its own node is detached
					// from wherever it sits, and any group node for it is removed from the
					// top-level nodes.
					if (markup.IsGrouped) {
						//it's a child of another annotation deeper down the markup list.
						TLNode child = FindNode(annot);
						if (child != null) {
							if (child.Parent == null) {
								// A node without a parent is a top-level node held in AutoNodes;
								// otherwise it is removed through its parent.
								tlView.AutoNodes.Remove(child);
							} else {
								child.Parent.RemoveChild(child);
							}
						}
						TLNode threadNode = FindGroupNode(annot);
						if (threadNode != null) {
							tlView.AutoNodes.Remove(threadNode);
						}
					}
				}
			}

			List<TLNode> markupNodes = new List<TLNode>();
			foreach (AnnotationMarkup otherMarkup in groupParents) {
				// Free-text markups for which IsValidCloud9 returns true are left out of the
				// reselection.
				if (!(otherMarkup is AnnotationFreeText) || !(otherMarkup as AnnotationFreeText).IsValidCloud9()) {
					TLNode lastMarkupWithRefersTo = FindNode(otherMarkup);
					markupNodes.Add(lastMarkupWithRefersTo);
				}
			}

			// Rebuild runs once, after all removals. The nodes looked up before it are then passed
			// to UpdateSelectedNodes.
			tlView.Rebuild(true);
			tlView.UpdateSelectedNodes(markupNodes, false);
		}

		/// <summary>
		/// The summary of a markup's thread: the author and note of its newest reply, or its own
		/// when it has no replies.
		/// </summary>
		private void GetSummary(AnnotationMarkup markup, out string author, out string note) {
			AnnotationMarkup[] replies = markup.Replies;
			// Replies are taken in array order, with the last element treated as the newest; for
			// example, with three replies, replies[2] supplies the values.
			AnnotationMarkup latest = replies.Length > 0 ? replies[replies.Length - 1] : markup;
			author = latest.Title;
			note = latest.Contents;
		}

		/// <summary>
		/// The markup's type (its PDF subtype) and the state of its latest review status, or null
		/// when no status was set.
		/// </summary>
		private void GetMarkupType(AnnotationMarkup markup, out string type, out string state) {
			type = markup.SubType;
			AnnotationText latest = markup.StateLatest;
			// Only the raw state is returned. Unlike the status column, it is not translated
			// through a state model.
			state = latest == null ? null : latest.State;
		}
	}
}
