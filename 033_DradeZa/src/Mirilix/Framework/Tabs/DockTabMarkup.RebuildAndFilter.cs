/*
 * Rebuilds the markup tree list for a document context and decides which markups it hides.
 * RebuildMarkupList saves the expanded groups and the column widths. It then syncs the
 * user-defined columns with the document's BSIColumns and restores the column order from the key
 * list in jyv. Last, it walks every page's annotations and adds group or single nodes, each hidden
 * or shown by FilterMarkup. The filter state lives on each DocumentContext under
 * "MarkupTabFilters", and FilterMarkup returns true, meaning hide, at the first filtered column
 * that matches.
 */
using System;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Filter;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.Columns;
using DradeZa.Sequences;
using Mirilix.Utilities.GUI.TreeListView;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : Dock.DockTab
	{
        /// <summary>
        /// Indexes the columns by SerializationKey, so of two columns with the same key only the
        /// later one survives. It then takes columns in the order of the keys in jyv, skips keys
        /// that have no column, and appends the leftover columns sorted by key. Example: jyv = [B,
        /// A] with columns A, B, C gives B, A, C.
        /// </summary>
        public void RebuildColumnOrder()
		{
			Dictionary<string, TLColumn> dictionary = new Dictionary<string, TLColumn>();
			foreach (TLColumn column in jxw.TLColumns)
			{
				dictionary[column.SerializationKey] = column;
			}
			List<TLColumn> list = new List<TLColumn>();
			foreach (string key in jyv)
			{
				TLColumn found;
				if (dictionary.TryGetValue(key, out found))
				{
					list.Add(found);
					dictionary.Remove(key);
				}
			}
			if (dictionary.Count > 0)
			{
				List<TLColumn> remaining = new List<TLColumn>(dictionary.Values);
				remaining.Sort(CompareColumns);
				list.AddRange(remaining);
			}
			jxw.TLColumns = list;
		}
		/// <summary>
		/// Replaces jyv with the current column keys, the inverse of RebuildColumnOrder, then
		/// rebuilds the column drop-down so it matches the new order.
		/// </summary>
		private void StoreColumnOrder()
		{
			jyv.Clear();
			foreach (TLColumn column in jxw.TLColumns)
			{
				jyv.Add(column.SerializationKey);
			}
			RebuildColumnDropDown();
		}
		/// <summary>
		/// Uses string.CompareTo, a culture-sensitive comparison of the serialization keys.
		/// </summary>
		private int CompareColumns(TLColumn left, TLColumn right)
		{
			return left.SerializationKey.CompareTo(right.SerializationKey);
		}
        /// <summary>
        /// When jxy is set, this only sets jxz and returns, leaving the list untouched.
        /// </summary>
        public void RebuildMarkupList(DocumentContext pDocumentContext)
		{
			if (jxy)
			{
				jxz = true;
				return;
			}
			// The expanded group keys are read before the nodes are cleared, so each group's
			// expanded state can be matched by key after the rebuild.
			List<string> expandedKeys = new List<string>();
			foreach (TLNode expanded in jxw.GetExpandedNodes(null))
			{
				if (expanded.NestingNode != null)
				{
					expandedKeys.Add((expanded.NestingNode as GroupNestingNode).GetKey().ToPDFString());
				}
			}
			// jyc is emptied here and refilled below with every listed markup, including those
			// whose CreateNode result was null.
			jxw.ClearAutoNodes(false);
			jyc.Clear();
			if (!jzm && !string.IsNullOrEmpty(jzh.Text))
			{
				jzh.Text = string.Empty;
			}
			// Caches each column's width and visibility by key before the user columns are deleted
			// or recreated, so a recreated column keeps its earlier width and visibility.
			foreach (TLColumn column in jxw.TLColumns)
			{
				SetColumnWidthCache(column.SerializationKey, column.Width);
				SetColumnVisibleCache(column.SerializationKey, column.Visible);
			}
			// filterInfo is null only when there is no context, and the code below uses it only
			// after that case has returned.
			MarkupFilterInfo filterInfo = pDocumentContext != null ? GetFilterInfo(pDocumentContext) : null;
			BSIColumns columns = null;
			bool isRemote = false;
			if (pDocumentContext != null)
			{
				columns = pDocumentContext.Document.DocCatalog.BSIColumns;
				isRemote = pDocumentContext.Document.IsRemote;
			}
			// A local document with no columns falls back to the temporary document's columns; a
			// remote one gets no user columns at all.
			if (columns == null && !isRemote)
			{
				columns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
			}
			// Trims jyu from its end down to the item count, then matches every item index to a
			// column. Example: jyu holds 5 columns and count is 3, so indices 4 and 3 are deleted
			// and orders 0 to 2 are matched or created.
			if (columns != null)
			{
				int count = columns.Count;
				for (int i = jyu.Count - 1; i >= count; i--)
				{
					TLColumn removed = jyu[i];
					jyu.RemoveAt(i);
					jxw.DeleteColumn(removed);
					if (filterInfo != null)
					{
						filterInfo.RemoveColumn(removed);
					}
				}
				for (int order = 0; order < count; order++)
				{
					BSIColumnItem item = columns[order];
					bool found = false;
					// Matching is by DisplayOrder, not by key, so an existing column at that
					// position takes on the new item instead of being recreated.
					foreach (TLColumn existing in jxw.TLColumns)
					{
						TLColumnUserDefined userColumn = existing as TLColumnUserDefined;
						if (userColumn != null && userColumn.DisplayOrder == order)
						{
							found = true;
							userColumn.ColumnItem = item;
							break;
						}
					}
					if (!found)
					{
						int width = GetColumnWidthCache(item.SerializationKey);
						bool visible = GetColumnVisibleCache(item.SerializationKey);
						TLColumnUserDefined newColumn = new TLColumnUserDefined(order, item, width, visible, false);
						jxw.AddColumn(newColumn);
						jyu.Add(newColumn);
						if (filterInfo != null)
						{
							filterInfo.AddColumn(newColumn);
						}
					}
				}
			}
			else if (jyu != null)
			{
				foreach (TLColumn userColumn in jyu)
				{
					jxw.DeleteColumn(userColumn);
				}
				jyu.Clear();
			}
			// The order is rebuilt after new columns are added, so columns not named in jyv land
			// at the end in key order.
			RebuildColumnOrder();
			RebuildColumnDropDown();
			// Without a context the list is left with no nodes and the method returns early.
			if (pDocumentContext == null)
			{
				jxw.ClearAutoNodes(true);
				return;
			}
			List<Annotation> activeAnnotations = pDocumentContext.ActiveAnnotations;
			// The toggle control is disabled while FilterAll is set, and the Markup.Hide feature
			// mirrors FilterAll.
			jxw.FilteringEnabled = filterInfo.FilteringEnabled;
			jzf.Checked = filterInfo.FilteringEnabled;
			jzf.Enabled = !filterInfo.FilterAll;
			Redline.Core.FeatureManager["Markup.Hide"].Checked = filterInfo.FilterAll;
			// A column shows as filtered only while filtering is enabled.
			foreach (TLColumn column in jxw.TLColumns)
			{
				column.Filtered = filterInfo.FilteringEnabled && filterInfo.IsColumnFiltered(column);
			}
			Document document = pDocumentContext.Document;
			// Nodes are built only when annotation loading reports Complete; otherwise the loading
			// state is signalled and the list is rebuilt with no annotation nodes.
			if (Redline.Core.AnnotationManager.LoadAnnotationsStart(document) == Mirilix.Framework.Support.Annotations.AnnotationManager.LoadStatus.Complete)
			{
				OnAnnotationsLoaded();
				foreach (Page page in document.DocCatalog.Pages)
				{
					page.LoadAnnotations(false);
					foreach (Annotation annotation in page.AnnotationsWithRemote)
					{
						AnnotationMarkup markup = annotation as AnnotationMarkup;
						if (!IsListedAnnotation(annotation, false, false))
						{
							continue;
						}
						// Group parents become group nodes with their children. A grouped
						// AnnotationMeasureCount parent goes through CreateNode like a single
						// markup.
						if (markup.IsGroupedParent && !(markup is AnnotationMeasureCount))
						{
							TLNode groupNode = new TLNode
							{
								GroupTag = markup,
								Tag = markup,
								NestingNode = markup.GroupNesting,
								Image = Annotation.GetImage(markup),
								ImageSelected = Annotation.GetImage(markup, true, false)
							};
							// A missing or empty nesting subject falls back to the generic group
							// subject resource.
							if (markup.GroupNesting != null && markup.GroupNesting.Subject != null && markup.GroupNesting.Subject != "")
							{
								groupNode.GroupSubject = markup.GroupNesting.Subject;
							}
							else
							{
								groupNode.GroupSubject = Mirilix.Properties.Resources.MsgSubjectGroup;
							}
							if (!PreferenceKeg.MarkupGroupColumnsFromDominant)
							{
								SetGroupColumns(groupNode, markup.GroupNesting, markup, true);
							}
							else
							{
								SetGroupColumnsFromDominant(groupNode, markup);
							}
							// The parent's hidden state is pushed to all its group children
							// through SetFiltered.
							bool hidden = FilterNode(pDocumentContext, groupNode);
							groupNode.Hidden = hidden;
							SetFiltered(markup, hidden);
							jxw.AddAutoNode(groupNode);
							// If this group's key was expanded before the rebuild, the group is
							// expanded again after its children are added.
							string groupKey = (groupNode.NestingNode as GroupNestingNode).GetKey().ToPDFString();
							AddGroupChildNodes(markup.GroupNesting.ChildNodes, groupNode, expandedKeys);
							if (expandedKeys.Contains(groupKey))
							{
								groupNode.SetCollapse(false);
							}
						}
						else
						{
							// CreateNode may return null, in which case no node is added, but the
							// markup is still recorded in jyc below.
							TLNode node = CreateNode(markup, true);
							if (node != null)
							{
								bool hidden = Filter3(pDocumentContext, markup);
								node.Hidden = hidden;
								SetFiltered(markup, hidden);
								jxw.AddAutoNode(node);
							}
						}
						jyc.Add(markup);
					}
				}
			}
			else
			{
				OnAnnotationsLoading();
			}
			// After the rebuild the selection is restored from the context's active annotations,
			// or cleared when there are none.
			jxw.Rebuild(false);
			if (activeAnnotations == null || activeAnnotations.Count == 0)
			{
				jxw.UpdateSelectedNode(null, false);
			}
			else
			{
				jxw.UpdateSelectedNodes(GetNodes(activeAnnotations), false);
			}
			RefreshDisplay();
		}
		/// <summary>
		/// Rebuilds only when the changed document is the one shown through jyb.
		/// </summary>
		private void RebuildIfActiveDocument(Document document)
		{
			if (jyb != null && jyb.Document == document)
			{
				RebuildMarkupList(jyb);
				RefreshDisplay();
			}
		}
		/// <summary>
		/// Marks a group parent and each of its direct children with the same flag.
		/// </summary>
		private void SetFiltered(AnnotationMarkup markup, bool filtered)
		{
			markup.Filtered = filtered;
			if (markup.IsGroupedParent)
			{
				foreach (AnnotationMarkup child in markup.GroupChildren)
				{
					child.Filtered = filtered;
				}
			}
		}
		/// <summary>
		/// Creates the filter state for a context on first use, sized by the current column count,
		/// and stores it so later calls share it.
		/// </summary>
		private MarkupFilterInfo GetFilterInfo(DocumentContext context)
		{
			MarkupFilterInfo filterInfo = context.GetData("MarkupTabFilters") as MarkupFilterInfo;
			if (filterInfo == null)
			{
				filterInfo = new MarkupFilterInfo(jxw.TLColumns.Count);
				context.SetData("MarkupTabFilters", filterInfo);
			}
			return filterInfo;
		}
        /// <summary>
        /// Returns true when the markup should be hidden, checking every filtered column.
        /// </summary>
        public bool Filter3(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
		{
			return FilterMarkup(pDocumentContext, pAnnMarkup, null);
		}
		/// <summary>
		/// FilterAll hides everything and disabled filtering shows everything. Otherwise each
		/// filtered column is tested in turn and the first match returns true. The column passed as
		/// ignoredColumn is skipped, so a caller can test a markup against all the other filters.
		/// </summary>
		private bool FilterMarkup(DocumentContext context, AnnotationMarkup markup, TLColumn ignoredColumn)
		{
			MarkupFilterInfo filterInfo = GetFilterInfo(context);
			if (filterInfo.FilterAll)
			{
				return true;
			}
			if (!filterInfo.FilteringEnabled)
			{
				return false;
			}
			if (ignoredColumn != jyf && filterInfo.IsColumnFiltered(jyf) && filterInfo.GetFilter3(jyf).Filter(markup.Subject))
			{
				return true;
			}
			if (ignoredColumn != jyg && filterInfo.IsColumnFiltered(jyg))
			{
				// The page text is the page resource string, a space, and the page label, so the
				// filter sees the same form as the label prefixed with that word.
				string pageLabel = Mirilix.Properties.Resources.StrPage + " " + markup.Page.PageLabel(true);
				if (filterInfo.GetFilter3(jyg).Filter(pageLabel))
				{
					return true;
				}
			}
			if (ignoredColumn != jyh && filterInfo.IsColumnFiltered(jyh))
			{
				// Page numbers are one-based: Index 0 is filtered as "1".
				string pageNumber = (markup.Page.Index + 1).ToString();
				if (filterInfo.GetFilter3(jyh).Filter(pageNumber))
				{
					return true;
				}
			}
			// Locked and read-only markups are both filtered as the same true value.
			if (ignoredColumn != jyi && filterInfo.IsColumnFiltered(jyi) && filterInfo.GetFilter3(jyi).Filter(markup.Locked || markup.ReadOnly))
			{
				return true;
			}
			if (ignoredColumn != jyj && filterInfo.IsColumnFiltered(jyj))
			{
				// Uses the latest state's display text from its state model, the raw state when
				// that model is missing, or the default model's default state when the markup has
				// no state.
				AnnotationText state = markup.StateLatest;
				string stateText;
				if (state != null)
				{
					AStateModel model = markup.Document.StateModels[state.StateModel];
					stateText = model != null ? model.LookupUIText(state.State) : state.State;
				}
				else
				{
					AStateModel model = markup.Document.StateModels[PreferenceKeg.DefaultStateModel];
					stateText = model != null ? model.LookupUIText(model.DefaultState) : string.Empty;
				}
				if (filterInfo.GetFilter3(jyj).Filter(stateText))
				{
					return true;
				}
			}
			if (ignoredColumn != jyk && filterInfo.IsColumnFiltered(jyk) && filterInfo.GetFilter3(jyk).Filter(markup.Checked))
			{
				return true;
			}
			if (ignoredColumn != jyl && filterInfo.IsColumnFiltered(jyl) && filterInfo.GetFilter3(jyl).Filter(markup.Title))
			{
				return true;
			}
			if (ignoredColumn != jym && filterInfo.IsColumnFiltered(jym) && filterInfo.GetFilter3(jym).Filter(markup.ModDate))
			{
				return true;
			}
			if (ignoredColumn != jyn && filterInfo.IsColumnFiltered(jyn) && filterInfo.GetFilter3(jyn).Filter(markup.CreationDate))
			{
				return true;
			}
			if (ignoredColumn != jyo && filterInfo.IsColumnFiltered(jyo) && filterInfo.GetFilter3(jyo).Filter(markup.FilterColor))
			{
				return true;
			}
			string firstText;
			string secondText;
			// The text pairs are fetched once and each value goes to its own column's filter.
			GetFirstTextPair(markup, out firstText, out secondText);
			if (ignoredColumn != jyp && filterInfo.IsColumnFiltered(jyp) && filterInfo.GetFilter3(jyp).Filter(firstText))
			{
				return true;
			}
			if (ignoredColumn != jyq && filterInfo.IsColumnFiltered(jyq) && filterInfo.GetFilter3(jyq).Filter(secondText))
			{
				return true;
			}
			string thirdText;
			string fourthText;
			GetSecondTextPair(markup, out thirdText, out fourthText);
			if (ignoredColumn != jyr && filterInfo.IsColumnFiltered(jyr) && filterInfo.GetFilter3(jyr).Filter(thirdText))
			{
				return true;
			}
			if (ignoredColumn != jys && filterInfo.IsColumnFiltered(jys) && filterInfo.GetFilter3(jys).Filter(fourthText))
			{
				return true;
			}
			if (ignoredColumn != jyt && filterInfo.IsColumnFiltered(jyt) && filterInfo.GetFilter3(jyt).Filter(markup.Contents))
			{
				return true;
			}
			string measureText;
			float amount;
			int precision;
			MarkupData.GetMeasureLength(markup, out measureText, out amount, out precision);
			// Measures are rounded to their precision before filtering: an amount of 12.3456 with
			// precision 2 becomes "12.35". A markup without this measure is filtered as an empty
			// string.
			string lengthText = measureText != null ? ((float)Math.Round(amount, precision)).ToString() : string.Empty;
			if (ignoredColumn != ᐐ && filterInfo.IsColumnFiltered(ᐐ) && filterInfo.GetFilter3(ᐐ).Filter(lengthText))
			{
				return true;
			}
			MarkupData.GetMeasureArea(markup, out measureText, out amount, out precision);
			string areaText = measureText != null ? ((float)Math.Round(amount, precision)).ToString() : string.Empty;
			if (ignoredColumn != ᐑ && filterInfo.IsColumnFiltered(ᐑ) && filterInfo.GetFilter3(ᐑ).Filter(areaText))
			{
				return true;
			}
			MarkupData.GetMeasureWallArea(markup, out measureText, out amount, out precision);
			string wallAreaText = measureText != null ? ((float)Math.Round(amount, precision)).ToString() : string.Empty;
			if (ignoredColumn != ᐕ && filterInfo.IsColumnFiltered(ᐕ) && filterInfo.GetFilter3(ᐕ).Filter(wallAreaText))
			{
				return true;
			}
			MarkupData.GetMeasureVolume(markup, out measureText, out amount, out precision);
			string volumeText = measureText != null ? ((float)Math.Round(amount, precision)).ToString() : string.Empty;
			if (ignoredColumn != ᐒ && filterInfo.IsColumnFiltered(ᐒ) && filterInfo.GetFilter3(ᐒ).Filter(volumeText))
			{
				return true;
			}
			MarkupData.GetMeasureCount(markup, out measureText, out amount, out precision);
			string countText = measureText != null ? ((float)Math.Round(amount, precision)).ToString() : string.Empty;
			if (ignoredColumn != ᐓ && filterInfo.IsColumnFiltered(ᐓ) && filterInfo.GetFilter3(ᐓ).Filter(countText))
			{
				return true;
			}
			MarkupData.GetMeasure(markup, out measureText, out amount, out precision);
			string measurementText = measureText != null ? ((float)Math.Round(amount, precision)).ToString() : string.Empty;
			if (ignoredColumn != ᐔ && filterInfo.IsColumnFiltered(ᐔ) && filterInfo.GetFilter3(ᐔ).Filter(measurementText))
			{
				return true;
			}
			if (ignoredColumn != ᐖ && filterInfo.IsColumnFiltered(ᐖ) && filterInfo.GetFilter3(ᐖ).Filter(markup.Label))
			{
				return true;
			}
			if (ignoredColumn != ᐗ && filterInfo.IsColumnFiltered(ᐗ))
			{
				MarkupFilter sequenceFilter = filterInfo.GetFilter3(ᐗ);
				// The sequence text stays empty when there is no sequence or the index is
				// negative.
				string sequenceText = string.Empty;
				BSISequenceItem sequence = markup.Sequence;
				if (sequence != null)
				{
					int sequenceIndex = markup.SequenceIndex;
					if (sequenceIndex >= 0)
					{
						sequenceText = sequence.Format(sequenceIndex);
					}
				}
				if (sequenceFilter.Filter(sequenceText))
				{
					return true;
				}
			}
			if (ignoredColumn != ᐘ && filterInfo.IsColumnFiltered(ᐘ) && filterInfo.GetFilter3(ᐘ).Filter(markup.View3DName))
			{
				return true;
			}
			if (ignoredColumn != ᐙ && filterInfo.IsColumnFiltered(ᐙ) && filterInfo.GetFilter3(ᐙ).Filter(markup.GetOptionalContentGroup()))
			{
				return true;
			}
			if (ignoredColumn != ᐚ && filterInfo.IsColumnFiltered(ᐚ) && filterInfo.GetFilter3(ᐚ).Filter(markup.GetSpace()))
			{
				return true;
			}
			// User-defined columns read the markup's value by DisplayOrder and give "" when the
			// data list is too short. The text is converted by column type: Checkmark maps empty
			// to false and otherwise parses the bool, Date is decoded, Number gives null when
			// empty or unparsable, and other types stay as text.
			BSIColumns columns = markup.Document.DocCatalog.BSIColumns;
			if (columns != null)
			{
				List<string> columnData = markup.BSIColumnData;
				foreach (TLColumn column in jyu)
				{
					TLColumnUserDefined userColumn = column as TLColumnUserDefined;
					if (userColumn == ignoredColumn || !filterInfo.IsColumnFiltered(userColumn))
					{
						continue;
					}
					int order = userColumn.DisplayOrder;
					MarkupFilter filter = filterInfo.GetFilter3(userColumn);
					string text = columnData != null && order < columnData.Count ? columnData[order] : "";
					object value = text;
					decimal number;
					switch (columns[order].Type)
					{
						case BSIColumnItem.BSIColumnItemType.Checkmark:
							value = !string.IsNullOrEmpty(text) && bool.Parse(text);
							break;
						case BSIColumnItem.BSIColumnItemType.Date:
							value = BSIColumnItemDate.DecodeDate(text);
							break;
						case BSIColumnItem.BSIColumnItemType.Number:
							if (!string.IsNullOrEmpty(text) && BSIColumnItemNumeric.TryParse(text, out number))
							{
								value = number;
							}
							else
							{
								value = null;
							}
							break;
					}
					if (filter.Filter(value))
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Checks a node against all filters without skipping any column.
		/// </summary>
		private bool FilterNode(DocumentContext context, TLNode node)
		{
			return FilterNode(context, node, null);
		}
	}
}
