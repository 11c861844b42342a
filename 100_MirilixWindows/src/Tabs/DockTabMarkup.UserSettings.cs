/*
 * Saves, loads and applies the markup list's per-user state: column layout (width, visibility,
 * whether added, display order), custom column definitions, saved filter sets and the enabled
 * state of the list and its menus. LoadUserSettings reads the XML that SaveUserSettings writes,
 * fills the width, visibility and added caches keyed by column SerializationKey, and then rebuilds
 * the markup list. The column menu, SetColumnData, RebuildColumnOrder and column reordering all
 * share _columnDisplayOrder, which holds keys, not column objects. Saved filters are checked
 * against the filters already applied, turned into per-column filters and only then applied,
 * followed by a list rebuild unless nothing changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Security;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Util;
using Mirilix.Windows.View;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using Image = System.Drawing.Image;
using IWin32Window = System.Windows.Forms.IWin32Window;
using ListChangedEventArgs = System.ComponentModel.ListChangedEventArgs;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : Mirilix.Windows.Dock.DockTab
	{
        /// <summary>
        /// Attempt to apply a saved filter.
        /// </summary>
        /// <param name="pFilterSet">Saved Filter Set</param>
        private ApplySavedFilterResult ApplySavedFilter(MarkupFilterSet pFilterSet)
        {
            // Defaults to rebuilding the markup list after a successful apply.
            return ApplySavedFilter(pFilterSet, true);
        }

        /// <summary>
        /// Attempt to apply a saved filter.
        /// </summary>
        /// <param name="pFilterSet">Saved Filter Set</param>
        /// <param name="willRebuild">Whether to rebuild the markup list after applying</param>
        private ApplySavedFilterResult ApplySavedFilter(
            MarkupFilterSet pFilterSet,
            bool willRebuild
        )
        {
            // A null filter set or no open document gives Error with a null message, unlike the
            // inner method, which reports Error with an empty string.
            if (pFilterSet != null && _documentContext != null)
            {
                // The current filter info is read once and passed down, so the match check and the
                // apply work on the same object.
                var filterInfo = GetMarkupFilterInfo(_documentContext);

                // First, check and apply quick filters
                if (pFilterSet.UnsavedState != null)
                {
                    // UnsavedState takes precedence over ColumnFilters; when it is present,
                    // ColumnFilters is never looked at, even if the unsaved state fails to apply.
                    if (FilterManagerViewModel.DoesFilterSetMatchApplied(pFilterSet.UnsavedState, filterInfo))
                    {
                        // Note: Filter set matching does NOT preserve state,
                        // therefore behavior may change for certain active applied filters.
                        willRebuild = false;
                    }
                    else
                    {
                        // Try applying the unsaved configs, otherwise apply the ColumnConfigs
                        var result = ApplySavedFilterColumnConfigs(
                            pFilterSet.UnsavedState,
                            filterInfo
                        );

                        // On failure the result carries the label of the column that could not be
                        // matched; the applied filters stay as they were because the inner method
                        // checks every column before clearing anything.
                        if (result.Status != ApplySavedFilterStatus.Success)
                        {
                            return result;
                        }
                    }
                }
                else if (FilterManagerViewModel.DoesFilterSetMatchApplied(pFilterSet.ColumnFilters, filterInfo))
                {
                    // Note: Filter set matching does NOT preserve state,
                    // therefore behavior may change for certain active applied filters.
                    willRebuild = false;
                }
                else
                {
                    var result = ApplySavedFilterColumnConfigs(
                        pFilterSet.ColumnFilters,
                        filterInfo
                    );

                    // Same early return as the unsaved branch, so no rebuild happens when any
                    // column cannot be matched.
                    if (result.Status != ApplySavedFilterStatus.Success)
                    {
                        return result;
                    }
                }

                // Stays true unless the set already matches what is applied, so re-selecting the
                // active filter does not rebuild the list again.
                if (willRebuild)
                {
                    // The callback refreshes the document view for the rebuilt context, so the
                    // canvas reflects the new filtering once the list has been rebuilt.
                    RebuildMarkupList(
                        _documentContext,
                        context =>
                        {
                            ((IRefreshView)Redline.Core).DoViewRefresh(
                                context.Document,
                                RefreshFlags.Document
                            );
                        },
                        false
                    );
                }

                // An empty message marks success; callers only need a label when a column failed
                // to match.
                return new ApplySavedFilterResult(ApplySavedFilterStatus.Success, "");
            }
            // Reached only when the filter set or document context is null.
            return new ApplySavedFilterResult(ApplySavedFilterStatus.Error, null);
        }

        /// <summary>
        /// Attempt to apply a saved filter by matching user defined columns and built in columns.
        /// Always clears the filters first.
        /// </summary>
        /// <param name="pColumnConfigs">Column config</param>
        /// <param name="pFilterInfo">Current Filter Info</param>
        private ApplySavedFilterResult ApplySavedFilterColumnConfigs(
            List<FilterSetColumnConfig> pColumnConfigs,
            MarkupTabFilterInfo pFilterInfo)
        {
            // A null config list counts as an error; an empty list passes, clears every applied
            // filter and reports Success.
            if (pColumnConfigs != null && _documentContext != null)
            {
                // Keyed by column, so the apply loop below sets exactly one filter per matched
                // column.
                var filterList = new Dictionary<TLColumn, MarkupFilter>();

                // build a filter list first so operation is transactional
                foreach (var colConfig in pColumnConfigs)
                {
                    // A config with a BsiColumnType refers to a custom column and is matched by
                    // its displayed Text against the saved label; otherwise it is matched by
                    // SerializationKey against the saved ColumnKey.
                    TLColumn col = colConfig.BsiColumnType.HasValue
                        ? TLView.TLColumns.FirstOrDefault(c =>
                            c is TLColumnUserDefined &&
                            c.Text == colConfig.ColumnLabel
                        )
                        : TLView.TLColumns.FirstOrDefault(c =>
                            c.SerializationKey == colConfig.ColumnKey
                        );
                    
                    // A column found by label must also have the same custom column type; for
                    // example, two custom columns that share the label but differ in type give
                    // CouldNotMatchUserColumn instead of filtering the wrong data.
                    if (col != null)
                    {
                        // Check if the custom column config was matched correctly.
                        if (col as TLColumnUserDefined is TLColumnUserDefined columnUserDefined)
                        {
                            var column = columnUserDefined;

                            if (column.ColumnItem.Type == colConfig.BsiColumnType)
                            {
                                // Each filter is cloned so later edits to the live filter do not
                                // change the saved filter set.
                                filterList.Add(col, colConfig.Filter.Clone() as MarkupFilter);
                            }
                            else
                            {
                                return new ApplySavedFilterResult(
                                    ApplySavedFilterStatus.CouldNotMatchUserColumn,
                                    colConfig.ColumnLabel
                                );
                            }
                        }
                        else
                        {
                            // Built-in columns matched by key need no type check.
                            filterList.Add(col, colConfig.Filter.Clone() as MarkupFilter);
                        }
                    }
                    else
                    {
                        // Returns before pFilterInfo.Clear(), so a set with any missing column
                        // leaves the current filters untouched.
                        return new ApplySavedFilterResult(
                            ApplySavedFilterStatus.CouldNotMatchColumn,
                            colConfig.ColumnLabel
                        );
                    }
                }

                // apply filters
                pFilterInfo.Clear();
                foreach (var kv in filterList)
                {
                    // Marks the column as filtered before the filter is set, so it shows up in
                    // ColumnsFiltered and HasFilteredColumns.
                    pFilterInfo.ColumnsFiltered[kv.Key] = true;

                    // A hidden column is shown, so the user can see that it is filtering the list.
                    if (!kv.Key.Visible)
                    {
                        kv.Key.Visible = true;
                    }

                    pFilterInfo.SetFilter3(kv.Key, kv.Value);
                }

                // Success only updates the filter info; rebuilding the list is left to the caller.
                return new ApplySavedFilterResult(
                    ApplySavedFilterStatus.Success,
                    "" // no need to return to view the full label name
                );
            }

            // Reached when the config list or the document context is null.
            return new ApplySavedFilterResult(
                ApplySavedFilterStatus.Error,
                ""
            );
        }

        /// <summary>
        /// Clears custom column applied filters after removal
        /// </summary>
        private bool ClearCustomColAppliedFilters()
        {
            // The filter info may be null (no document), which the null-conditional check below
            // treats as "nothing to clear".
            var filterInfo = GetMarkupFilterInfo(_documentContext);
            if (filterInfo?.HasFilteredColumns == true)
            {
                // Only columns whose flag is true count as filtered; entries set to false are
                // skipped.
                var filteredCols = filterInfo.ColumnsFiltered.Where(f => f.Value).Select(f => f.Key);
                foreach (var col in filteredCols)
                {
                    // Columns are compared by SerializationKey because the filtered column object
                    // and the user-defined column object need not be the same instance.
                    if (UserDefinedColumns.Any(u => u.SerializationKey == col.SerializationKey))
                    {
                        // Clears every applied filter, not only the custom column's, and deselects
                        // the saved filter, since it no longer matches what is applied.
                        filterInfo.Clear();
                        this._filterManager.SelectedFilter = null;
                        this._filterManager.Refresh();
                        // Returns at the first custom column found, after a single clear; true
                        // tells the caller that filters were cleared.
                        return true;
                    }
                }
            }
            // False when nothing was filtered or no filtered column is user-defined.
            return false;
        }


        /// <summary>
        /// Resets the image name of this node and all of its descendants from the annotation in
        /// each Tag, depth first.
        /// </summary>
        private void UpdateNodeImage(TLNode pNode)
        {
            // Nodes without a Tag keep their image, but their children are still visited.
            if (pNode.Tag != null)
            {
                var annot = pNode.Tag as Annotation;
                pNode.ImageName = AnnotationImages.GetImageName(annot, false);
            }

            // Recursively update image names for all child nodes
            foreach (var child in pNode.Children)
            {
                UpdateNodeImage(child);
            }
        }

        /// <summary>
        /// Reads the older format in which columns are found by position: each Column has an Index
        /// attribute and a Width, with Visible optional and defaulting to true.
        /// </summary>
        private void LoadUserSettingsDeprecated(XElement pXel)
	    {
	        foreach (var xel in pXel.Elements("Column"))
		    {
		        // Index and Width are parsed with Int32.Parse, so a missing or non-numeric value
		        // throws and stops the load.
		        int index = Int32.Parse(xel.Attribute("Index").Value);
		        var xElement = xel.Element("Width");
		        var width = Int32.Parse(xElement.Value);
		        xElement = xel.Element("Visible");
		        var visable = xElement != null ? Boolean.Parse(xElement.Value) : true;
                // Widths in this format are passed on unscaled, unlike the key-based format, which
                // goes through ScaleUIHiRes.
                TLView.SetColumnProperties(index, width, visable);

		        // Only an index inside the current columns updates the width cache, because the
		        // key has to be read from a real column.
		        if (index >= 0 && index < TLView.TLColumns.Count)
		        {
		            var col = TLView.TLColumns[index];
		            SetColumnWidthCache(col.SerializationKey, width);
		        }
		    }
	    }

	    /// <summary>
        /// Loads this instance from xml
        /// </summary>
        /// <param name="pXel"></param>
        public override void LoadUserSettings(XElement pXel)
	    {
	        // Without an ActiveColumn element the active column index defaults to 1.
	        var xe = pXel.Element("ActiveColumn");
	        int index = xe != null ? Int32.Parse(xe.Value) : 1;
	        TLView.ActiveColumnIndex = index;

		    // A ColumnWidths element marks the older index-based layout; when it is present,
		    // Columns and DisplayOrder are not read.
		    xe = pXel.Element("ColumnWidths");
		    if (xe != null)
		    {
                LoadUserSettingsDeprecated(xe);
            }
		    else
		    {
		        xe = pXel.Element("Columns");
		        if (xe != null)
		        {
		            // Maps current columns by SerializationKey; a later column with a duplicate
		            // key replaces the earlier one.
		            var columns = new Dictionary<string, TLColumn>();
		            foreach (var col in TLView.TLColumns)
		            {
		                columns[col.SerializationKey] = col;
		            }
		            foreach (var xel in xe.Elements("Column"))
		            {
		                var columnKeyAttr = xel.Attribute("Key");
		                // Every Column element must have a Key attribute; without one this line
		                // throws.
		                string key = columnKeyAttr.Value;

		                var xElement = xel.Element("Width");
		                // Saved widths are unscaled values and are converted for hi-res displays
		                // here; SaveUserSettings divides by ScaleFactorHiRes when writing them
		                // back.
		                int width = FormsUtil.ScaleUIHiRes(Int32.Parse(xElement.Value));
		                xElement = xel.Element("Visible");
		                bool visible = xElement != null ? Boolean.Parse(xElement.Value) : true;
		                xElement = xel.Element("Added");
		                // Missing Visible and Added elements default to true, so a column saved
		                // without them is shown and kept.
		                bool added = xElement != null ? Boolean.Parse(xElement.Value) : true;

		                TLColumn column;
		                if (columns.TryGetValue(key, out column))
		                {
		                    column.Width = width;
		                    column.Visible = visible;
		                    // A current column saved with Added=false is removed from the view
		                    // after its width and visibility are set.
		                    if (!added)
		                    {
		                        TLView.DeleteColumn(column);
		                    }
		                }
		                else
		                {
		                    // A key that is not among the current columns is looked up among
		                    // DefaultColumns and added only if it was saved as added; keys found
		                    // in neither list only update the caches.
		                    var newColumn = DefaultColumns.FirstOrDefault(c => c.Key == key);
		                    if (newColumn != null)
		                    {
		                        newColumn.Visible = visible;
		                        newColumn.Width = width;

		                        if (added)
		                        {
		                            TLView.AddColumn(newColumn);
		                        }
		                    }
		                }
		                // The caches are updated for every saved key, even when no column matched,
		                // so later lookups see the saved values instead of the defaults.
		                SetColumnWidthCache(key, width);
		                SetColumnVisibleCache(key, visible);
		                SetColumnAddedCache(key, added);
		            }
		        }

		        xe = pXel.Element("DisplayOrder");
		        if (xe != null)
		        {
                    // The saved display order replaces the previous one; RebuildColumnOrder
                    // applies it to the view.
                    _columnDisplayOrder.Clear();
		            foreach (var xel in xe.Elements("Column"))
		            {
                        var columnKeyAttr = xel.Attribute("Key");
                        string key = columnKeyAttr.Value;
                        _columnDisplayOrder.Add(key);
		            }
		        }
            }
		    // Custom column definitions are loaded into the catalog, which creates the BSI column
		    // set first if it does not yet exist.
		    xe = pXel.Element("CustomColumns");
		    if (xe != null)
		    {
		        var bsiColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
		        if (bsiColumns == null)
		        {
		            bsiColumns = Redline.Core.TempDocument.DocCatalog.CreateBSIColumns();
		        }
		        bsiColumns.LoadFromXml(xe);
		    }
		    else
		    {
		        // With no CustomColumns element, existing custom column definitions are cleared,
		        // so settings saved without custom columns remove them.
		        Redline.Core.TempDocument.DocCatalog.ClearBSIColumns();
		    }

            xe = pXel.Element("FilterSets");
            // The FilterSets element, or null when it is absent, is handed to the filter manager
            // as is.
            _filterManager.LoadFromXML(xe);

            // The base settings are loaded before the rebuild, so the rebuild sees every restored
            // setting.
            base.LoadUserSettings(pXel);

            if (_documentContext != null)
            {
		        RebuildMarkupList(_documentContext, null, false);
            }
            else
            {
                // Without a document the list is still rebuilt and the column locations are
                // recomputed, so the restored widths and visibility take effect.
                RebuildMarkupList(null, null, false);
		        TLView.RebuildLocations(true);
            }
        }

        /// <summary>
        /// Saves this instance to the specified XML writer
        /// </summary>
        /// <param name="pXmlTextWriter">WriterInfo to use</param>
        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // Written first, matching the order in which LoadUserSettings reads it.
            pXmlTextWriter.WriteElementString("ActiveColumn", TLView.ActiveColumnIndex.ToString());
		    // Keys of the columns now in the view; this decides the Added flag written below.
		    var columns = new Dictionary<string, TLColumn>();
            foreach (var col in TLView.TLColumns)
            {
                columns[col.SerializationKey] = col;
            }

		    pXmlTextWriter.WriteStartElement("Columns");
		    // The union covers columns in the view, built-in defaults and user-defined columns, so
		    // columns that were removed are saved too, with Added=false.
		    foreach (var column in TLView.TLColumns.Union(DefaultColumns).Union(UserDefinedColumns))
		    {
		        string key = column.SerializationKey;
                int defaultWidth = 100;
		        // On hi-res displays the width is divided by ScaleFactorHiRes; for example, a
		        // width of 150 with a factor of 1.5 is written as 100.
		        int width = FormsUtil.IsHiRes
		            ? (int)((column?.Width ?? FormsUtil.ScaleUIHiRes(defaultWidth)) / FormsUtil.ScaleFactorHiRes)
		            : (int?)column?.Width ?? defaultWidth;
		        var visible = column?.Visible ?? true;
		        // Added is true only if the key is among the columns now in the view, which lets
		        // LoadUserSettings delete or skip the column next time.
		        var added = column != null ? columns.ContainsKey(key) : true;

		        pXmlTextWriter.WriteStartElement("Column");
		        pXmlTextWriter.WriteAttributeString("Key", key);
			    pXmlTextWriter.WriteElementString("Width", width.ToString());
			    pXmlTextWriter.WriteElementString("Visible", visible.ToString());
		        pXmlTextWriter.WriteElementString("Added", added.ToString());
			    pXmlTextWriter.WriteEndElement();
			}
            pXmlTextWriter.WriteEndElement();

            // The display order is always written, even when empty, so loading replaces any order
            // kept from before.
            pXmlTextWriter.WriteStartElement("DisplayOrder");
            foreach (var key in _columnDisplayOrder)
            {
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", key);
                pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();

		    var bsiColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
		    // CustomColumns is written only when the catalog has a BSI column set; on load, its
		    // absence clears custom columns.
		    if (bsiColumns != null)
		    {
                pXmlTextWriter.WriteStartElement("CustomColumns");
		        bsiColumns.SaveToXml(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
		    }

		    // Filter sets are written only when at least one saved filter exists, so the
		    // FilterSets element may be missing on load.
		    if (_filterManager.SavedFilters.Any())
		    {
                _filterManager.SaveToXML(pXmlTextWriter);
            }

		    // Base settings are written last, after the markup-specific elements.
		    base.SaveUserSettings(pXmlTextWriter);
        }


        /// <summary>
        /// Refreshes the display
        /// </summary>
        public void RefreshDisplayAll()
        {
            // Refreshes this tab first, then the main display.
            RefreshDisplay();
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Refreshes the display
        /// </summary>
        public void RefreshDisplay()
        {
            // Calls from other threads are re-posted to the invoker's thread and this call
            // returns, so the controls below are only touched there.
            var invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
            {
                invoker.Invoke(()=> RefreshDisplay());
                return;
            }

            // With no document context or no open documents, the context is cleared, hiding markup
            // is disabled and the tab is disabled.
            if (_documentContext == null || Redline.Core.Documents.Count == 0)
            {
                _documentContext = null;
                if (Redline.Core != null)
                {
                    Redline.Core.FeatureManager["Markup.Hide"].CanEnable = false;
                }
                Enabled = false;
                return;
            }

            // The tab and the Markup.Hide feature are enabled only after annotation loading for
            // the document has completed.
            bool enabled = Redline.Core.AnnotationManager.GetLoadStatus(_documentContext.Document) == AnnotationManager.LoadStatus.Complete;

	        Redline.Core.FeatureManager["Markup.Hide"].CanEnable = enabled;

	        Enabled = enabled;

		    // The check marks in the column menu follow the Visible state of the column stored in
		    // each item's Tag; items without a column Tag, such as the separator, are skipped.
		    foreach (var itm in _dropDownColumns.DropDownItems)
			{
			    var menuItem = itm as ToolStripMenuItem;

			    if (menuItem != null)
			    {
			        var col = menuItem.Tag as TLColumn;

			        if (col != null)
			        {
			            menuItem.Checked = col.Visible;
			        }
			    }
			}

		    // Without completed loading no security flags apply, so the summary drop-down is
		    // disabled through CanCopy on the empty flags.
		    var security = DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (enabled)
            {
                security = _documentContext.Document.DocSecurityFlags;
            }

            // Lets the manage-columns command re-check whether it can run, since the enabled state
            // may have changed.
            _manageColumns.Command?.RaiseCanExecuteChanged();
		    if (_dropDownSummary != null)
		    {
                _dropDownSummary.Enabled = security.CanCopy;
            }

	        // The refresh is only requested here; the throttle behavior decides when it runs.
	        _refreshThrottleBehavior.RequestRefresh();
        }

        /// <summary>
        /// Sets the column data.
        /// </summary>
        public void SetColumnData(List<IColumnItem> pData)
        {
            var columns = new Dictionary<string, TLColumn>();
            foreach (var col in TLView.TLColumns)
            {
                columns[col.SerializationKey] = col;
            }

            _columnDisplayOrder.Clear();
            // Starts with every current column and removes each one that pData keeps; what remains
            // is deleted below.
            var columnsLeft = new HashSet<TLColumn>(TLView.TLColumns);
            for (int i =0; i < pData.Count; i++)
            {
                var column = pData[i];
                var columnKey = column.Key;
                _columnDisplayOrder.Add(columnKey);

                // Missing keys are looked up in DefaultColumns first, then in UserDefinedColumns.
                var defaultCol = DefaultColumns.FirstOrDefault(c => c.Key == columnKey);
                TLColumn existingCol;
                if (!columns.TryGetValue(columnKey, out existingCol))
                {
                    if (defaultCol != null)
                    {
                        TLView.AddColumn(defaultCol);
                        existingCol = defaultCol;
                    }
                    else
                    {
                        var newUserColumn = UserDefinedColumns.FirstOrDefault(c => c.Key == columnKey);
                        if (newUserColumn != null)
                        {
                            TLView.AddColumn(newUserColumn);
                            existingCol = newUserColumn;
                        }
                        else
                        {
                            SetColumnVisibleCache(columnKey, true);
                        }
                    }
                }
                // Every key in pData is marked as added; for example, with columns A, B, C and
                // pData B, D, where D is a default column, D is added, and A and C are removed and
                // marked not added.
                SetColumnAddedCache(columnKey, true);
                columnsLeft.Remove(existingCol);
            }

            // Columns not named in pData are removed straight from TLColumns and their added flag
            // set to false.
            foreach (var column in columnsLeft)
            {
                TLView.TLColumns.Remove(column);
                SetColumnAddedCache(column.SerializationKey, false);
            }

            // The list and the column menu are rebuilt so both show the new column set.
            RebuildMarkupList(_documentContext, null, false);

            RebuildColumnDropDown();
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Stores the width by serialization key; a key set again replaces its earlier value.
        /// </summary>
        private void SetColumnWidthCache(string pKey, int pWidth)
        {
            _columnWidths[pKey] = pWidth;
        }

        /// <summary>
        /// Unknown keys return a width of 100, the same default width SaveUserSettings uses.
        /// </summary>
        private int GetColumnWidthCache(string pKey)
        {
            int width;
            if (_columnWidths.TryGetValue(pKey, out width))
            {
                return width;
            }
            return 100;
        }

        /// <summary>
        /// Stores the visible flag by serialization key.
        /// </summary>
        private void SetColumnVisibleCache(string pKey, bool pVisible)
        {
            _columnVisibility[pKey] = pVisible;
        }

        /// <summary>
        /// Unknown keys count as visible.
        /// </summary>
        public bool GetColumnVisibleCache(string pKey)
        {
            bool isVisible;
            if (_columnVisibility.TryGetValue(pKey, out isVisible))
            {
                return isVisible;
            }
            return true;
        }

        /// <summary>
        /// Stores whether the column is in the view, by serialization key.
        /// </summary>
        private void SetColumnAddedCache(string pKey, bool pAdded)
        {
            _columnAdded[pKey] = pAdded;
        }

        /// <summary>
        /// Unknown keys count as added.
        /// </summary>
        public bool GetColumnAddedCache(string pKey)
        {
            bool isAdded;
            if (_columnAdded.TryGetValue(pKey, out isAdded))
            {
                return isAdded;
            }
            return true;
        }

        public void RebuildColumnDropDown()
        {
            // The menu is cleared first so each rebuild does not duplicate items.
            _dropDownColumns.DropDownItems.Clear();
            foreach (var column in TLView.TLColumns)
            {
                // Each item toggles its own column through ColumnVisibleClick; the column is also
                // kept in Tag so RefreshDisplay can sync the check mark.
                var colDropDown = new NorraReltripMenuItem(column.Text)
                {
                    Command = new RelayCommand<TLColumn>(ColumnVisibleClick, null)
                };
                colDropDown.CommandParameter = column;
                colDropDown.Tag = column;
                colDropDown.Checked = column.Visible;
                _dropDownColumns.DropDownItems.Add(colDropDown);
            }

            // The separator, Select All and the shared _manageColumns item always follow the
            // column items.
            _dropDownColumns.DropDownItems.AddRange(new ToolStripItem[]
            {
                new NorraReltripSeparator(),
                new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureSelectAll, null, SelectAllClick),
                _manageColumns
            });
        }


        /// <summary>
        /// Shows every column in the view, then recomputes column locations and refreshes both
        /// displays.
        /// </summary>
        private void SelectAllClick(object sender, EventArgs eventArgs)
        {
            foreach (var column in TLView.TLColumns)
            {
                column.Visible = true;
                // Analytics events are sent only for the measurement height and width columns.
                if (column.Key == "Measurement Height" && column.Visible)
                    Analytics.EventTrack(AnalyticsCategory.MarkupList, "ShowHeightColumn");
                if (column.Key == "Measurement Width" && column.Visible)
                    Analytics.EventTrack(AnalyticsCategory.MarkupList, "ShowWidthColumn");
            }

            TLView.RebuildLocations(true);

            RefreshDisplayAll();
        }

        /// <summary>
        /// Toggles a column's visibility, keeping at least one built-in column visible; if the
        /// toggle is refused, an error message is shown.
        /// </summary>
        private void ColumnVisibleClick(TLColumn columnToToggleVisibility)
        {
            // The active column cannot be hidden, so another visible column is made active first,
            // if one exists.
            if (TLView.ActiveColumn == columnToToggleVisibility)
            {
                // if this is the active column, make another column the active column

                foreach (var col in TLView.TLColumns)
                {
                    if (col != columnToToggleVisibility && col.Visible)
                    {
                        TLView.ActiveColumn = col;
                        break;
                    }
                }
            }

            // there must be at least 1 built in column visible

            TLColumn firstBuiltinColumn = null;
            bool atLeastTwoBuiltinColumnsVisible = false;
            // Stops at the second visible built-in column, since that alone proves the toggle
            // cannot leave none visible.
            foreach (var col in DefaultColumns)
            {
                if (col.Visible)
                {
                    if (firstBuiltinColumn == null)
                    {
                        firstBuiltinColumn = col;
                    }
                    else
                    {
                        atLeastTwoBuiltinColumnsVisible = true;
                        break;
                    }
                }
            }
            
            // If no other visible column could become active, the toggled column is still active
            // and the toggle is refused.
            if (TLView.ActiveColumn != columnToToggleVisibility)
            {
                // Allowed when two built-in columns are visible or the toggled column is not the
                // only visible one; for example, hiding the sole visible built-in column is
                // refused, while toggling a user-defined column is allowed.
                if (atLeastTwoBuiltinColumnsVisible || firstBuiltinColumn != columnToToggleVisibility)
                {
                    columnToToggleVisibility.Visible = !columnToToggleVisibility.Visible;

                    if (columnToToggleVisibility.Key == "Measurement Height" && columnToToggleVisibility.Visible)
                        Analytics.EventTrack(AnalyticsCategory.MarkupList, "ShowHeightColumn");
                    if (columnToToggleVisibility.Key == "Measurement Width" && columnToToggleVisibility.Visible)
                        Analytics.EventTrack(AnalyticsCategory.MarkupList, "ShowWidthColumn");

                    TLView.RebuildLocations(true);
                    RefreshDisplayAll();

                    // Returns so the error message below is shown only when the toggle was
                    // refused.
                    return;
                }
            }

            _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrAtLeastOneBuiltInColumnMustBeVisible);
        }

	    /// <summary>
	    /// Reorders the view's columns to follow _columnDisplayOrder; keys with no current column
	    /// are skipped.
	    /// </summary>
	    public void RebuildColumnOrder()
	    {
            var columns = new Dictionary<string, TLColumn>();
            foreach (var col in TLView.TLColumns)
            {
                columns[col.SerializationKey] = col;
            }

            var columnList = new List<TLColumn>();
            foreach (var key in _columnDisplayOrder)
            {
                TLColumn column;
                if (columns.TryGetValue(key, out column))
                {
                    columnList.Add(column);
                    // Each column placed is removed from the map, so what remains are columns
                    // missing from the saved order.
                    columns.Remove(key);
                }
            }

            // Add any new user defined columns to the right of the display order
            if (columns.Count > 0)
            {
                var customColumnsInTLOrder = new List<TLColumn>(columns.Values);
                // Columns missing from the display order are sorted with ColumnComparer and placed
                // after the ordered ones; for example, order C, A with columns A, B, C, D gives C,
                // A, then B and D as the comparer sorts them.
                customColumnsInTLOrder.Sort(ColumnComparer);
                columnList.AddRange(customColumnsInTLOrder);
            }
            // The whole column list is replaced in one assignment.
            TLView.TLColumns = columnList;
	    }

        /// <summary>
        /// Records the view's new column order as the display order, so saving and
        /// RebuildColumnOrder keep it, then rebuilds the menu to match.
        /// </summary>
        private void TLViewOnColumnReorder()
        {
            _columnDisplayOrder.Clear();
            foreach (var col in TLView.TLColumns)
            {
                _columnDisplayOrder.Add(col.SerializationKey);
            }
            RebuildColumnDropDown();
        }
    }
}
