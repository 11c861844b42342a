/*
 * Applies filter choices from a column's filter drop-down, saves and restores the table's column
 * layout, and keeps the tab's column menu and 3D toolbar in step with the current document and
 * scene. Filter changes are written into the MarkupTabFilterInfo of the current document context,
 * after which the part list is rebuilt and the document view refreshed. Loading settings reads the
 * active column and either the ColumnWidths form or the Columns and DisplayOrder form; saving
 * writes only the Columns and DisplayOrder form. The _columnDisplayOrder key list is shared state:
 * LoadUserSettings, SetColumnData and TLViewOnColumnReorder fill it, and RebuildColumnOrder and
 * SaveUserSettings read it.
 */
#pragma warning disable 822

namespace Mirilix.Windows.Tabs
{
    #region

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using Mirilix.Core.Application;
    using Mirilix.Core.Application.MarkupList.Filter;
    using Mirilix.Core.Application.Rendering.BB3D;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.ExtensionMethods;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Logger.Support;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Collection;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.GUI;
    using Mirilix.Core.Utilities.Interop;
    using Mirilix.Core.Utilities.UI;
    using Mirilix.Core.Utilities.UI.Icons;
    using Mirilix.Core.Utilities.UI.Support;
    using Mirilix.Data.ProjectLib;
    using Mirilix.Features;
    using Mirilix.Model.ProjectLib;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.ExtensionMethods;
    using DradeZa.PDFGraphics3D;
    using DradeZa.PDFGraphics3D.Scene;
    using Mirilix.Runtime.Logging;
    using Mirilix.Types.Core.Interfaces;
    using Mirilix.Windows.Dialogs.Markup;
    using Mirilix.Windows.Dialogs.Markup.Filter;
    using Mirilix.Windows.Dock;
    using Mirilix.Windows.Support.Annotations;
    using Mirilix.Windows.Tabs.Markup;
    using Mirilix.Windows.Tabs.Markup.Search;
    using Mirilix.Windows.Tabs.Model3D;
    using Mirilix.Windows.UI.WinForms.Controls;
    using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
    using Mirilix.Windows.View;
    using Common.MathUtilities;
    using Model.ProjectLib.ModelBinder;
    using UtilitiesFactory = Core.Utilities.Dependencies.UtilitiesFactory;
    using Task = System.Threading.Tasks.Task;

    #endregion

    public partial class DockTabModelTable : DockTab
    {
#region private methods


        private void OnFilterDropDownSelection(FilterSelectorViewModel pSender, FilterSelection pSelectionType)
        {
            // Filter state belongs to the current document context, so every branch below edits
            // this object and the shared tail of the method rebuilds from it.
            MarkupTabFilterInfo filterInfo = GetPartFilterInfo(_documentContext);

            // The column is found by matching its SerializationKey against the column key carried
            // by the drop-down that raised the event.
            TLColumn clickedColumn = TLView.TLColumns.FirstOrDefault(c => c.SerializationKey == pSender.ColumnKey);

            if (pSelectionType == FilterSelection.Custom)
            {
                // ube the filter dropdown is the one who issued the command, we already have the correct filter as part of the argument
                var currentFilter = filterInfo.GetFilter3(clickedColumn);

                MarkupFilter customFilter = null;

                // The final argument is true for every column except the colour column.
                var vm = new DialogCustomFilterViewModel(currentFilter, pSender.AvailableFilters, clickedColumn, clickedColumn.Key != KEY_COLOR);
                // The drop-down is closed and released before the modal dialog opens, so it does
                // not stay on screen behind the dialog.
                _filterSelectorDropdown?.Close();
                _filterSelectorDropdown = null;
                if (vm.DialogService.ShowModal(vm, this) == BBDialogResult.OK)
                {
                    customFilter = vm.Filter;
                }

                // When the dialog is cancelled or returns no filter, the method returns at once,
                // which skips the clear-button update, the part list rebuild and the view refresh.
                if (customFilter != null)
                {
                    filterInfo.ColumnsFiltered[_cachedFilterDropDownColumn] = true;
                    filterInfo.SetFilter3(_cachedFilterDropDownColumn, customFilter);
                }
                else
                {
                    return;
                }
            }
            else if (pSelectionType == FilterSelection.ClearAll)
            {
                bool isFiltered;
                // Only a column already marked as filtered is reset. A column with no entry, or
                // one marked false, is left alone.
                if (filterInfo.ColumnsFiltered.TryGetValue(clickedColumn, out isFiltered))
                {
                    if (isFiltered)
                    {
                        filterInfo.ColumnsFiltered[clickedColumn] = false;
                        filterInfo.SetFilter3(clickedColumn, null);
                    }
                }
            }
            else
            {
                List<FilterViewModel> filterContainersList = pSender.GetSelectedFilters();

                // The existing filter decides below whether this selection creates a new filter,
                // replaces the conditions of the current one, or removes it.
                MarkupFilter existingFilter = filterInfo.GetFilter3(clickedColumn);

                // format
                if ((existingFilter != null) && !filterContainersList.Any())
                {
                    // Format filtering may have cleared all custom filters, so we need to remove the filter
                    filterInfo.ColumnsFiltered[clickedColumn] = false;
                    filterInfo.SetFilter3(clickedColumn, null);
                }
                else if (filterContainersList.Any())
                {
                    MarkupFilter filter;
                    // A new filter also marks the column as filtered. An existing filter keeps its
                    // object, but its AND conditions are cleared so the new selection replaces the
                    // old one.
                    if (existingFilter == null)
                    {
                        filterInfo.ColumnsFiltered[clickedColumn] = true;
                        filter = new MarkupFilter();
                    }
                    else
                    {
                        existingFilter.AndConditions.Clear();
                        filter = existingFilter;
                    }

                    // Every selected value becomes one condition inside a single
                    // FilterAndCondition group, and that group is added to the filter as its only
                    // AND condition.
                    FilterAndCondition createdFilter = new FilterAndCondition();
                    foreach (var selectedFilter in filterContainersList)
                    {
                        // Date ranges build their own condition. The column-key test comes next,
                        // so on the Sequence column every other selection takes the Sequence
                        // branch, even a slope or number selection.
                        if (selectedFilter is DateRangeFilterViewModel dateRangeFilter)
                        {
                            createdFilter.AddCondition(dateRangeFilter.BuildFilterCondition());
                        }
                        else if (clickedColumn.Key == "Sequence")
                        {
                            // Sequence can accept digits or letters
                            if (selectedFilter.FilterValue is string seqStringValue && string.IsNullOrEmpty(seqStringValue))
                            {
                                createdFilter.AddCondition(new FilterCondition(MarkupFilterTestEnum.Includes, selectedFilter.FilterValue));
                            }
                            else
                            {
                                // Non-numeric values are converted using ToString() into valid sequence values
                                createdFilter.AddCondition(new FilterCondition(MarkupFilterTestEnum.Includes, selectedFilter.ToString()));
                            }
                        }
                        else if (selectedFilter is SlopeFilterViewModel slopeFilter)
                        {
                            createdFilter.AddCondition(new FilterCondition(MarkupFilterTestEnum.Includes, slopeFilter.FilterValue));
                        }
                        else if (selectedFilter is NumberFilterViewModel numberFilter)
                        {
                            // The number is cast to float and wrapped with its precision, with 0
                            // used when no precision is set.
                            createdFilter.AddCondition(new FilterCondition(MarkupFilterTestEnum.Includes, new DecimalValue((float)numberFilter.NumberValue, numberFilter.Precision ?? 0)));
                        }
                        else
                        {
                            // format filters go here, use FilterValue
                            createdFilter.AddCondition(new FilterCondition(MarkupFilterTestEnum.Includes, selectedFilter.FilterValue));
                        }
                    }

                    filter.AddCondition(createdFilter);
                    filterInfo.SetFilter3(clickedColumn, filter);
                }
            }

            // The clear-filters button is enabled only while at least one column is still
            // filtered. It is disabled when no filter info is available.
            _clearFilters.Enabled = filterInfo?.HasFilteredColumns ?? false;
            // The part list is rebuilt first so the filtered rows exist before the document view
            // is asked to redraw.
            RebuildPartList(_documentContext);
            Redline.Core.DoViewRefresh(_documentContext?.Document);
        }

        /// <summary>
        /// The following two functions can be removed after enough of time has passed.
        /// Formerly, the user settings indicated the column width inside ColumnWidths.
        /// The new settings will write the same column width plus hidden column information inside the "Columns" element.
        /// </summary>
        /// <param name="pXmlNode"></param>
        private void LoadUserSettingsDeprecated(XElement pXmlNode)
        {
            foreach (XElement item in pXmlNode.Elements("Column"))
            {
                // In this form columns are addressed by position through the Index attribute, not
                // by key. Missing or non-numeric Index or Width values make int.Parse throw.
                int columnIndex = int.Parse(item.Attribute("Index").Value);
                int columnWidth = int.Parse(item.Element("Width").Value);
                var visibleElement = item.Element(KEY_VISIBLE);
                // A missing visibility element means the column is visible.
                bool isVisible = visibleElement == null || bool.Parse(visibleElement.Value);
                TLView.SetColumnProperties(columnIndex, columnWidth, isVisible);
            }
        }

        public override void LoadUserSettings(XElement pXmlNode)
        {
            var element = pXmlNode.Element("ActiveColumn");
            // When no ActiveColumn element is stored, column index 1 becomes active.
            TLView.ActiveColumnIndex = element != null ? int.Parse(element.Value) : 1;

            element = pXmlNode.Element("ColumnWidths");
            // The ColumnWidths form takes precedence. When it is present, the Columns and
            // DisplayOrder elements are not read at all.
            if (element != null)
            {
                LoadUserSettingsDeprecated(element);
            }
            else
            {
                element = pXmlNode.Element("Columns");
                if (element != null)
                {
                    // find default column data
                    var availableColumns = new Dictionary<string, TLColumn>();
                    // The lookup is keyed by column key. If two columns share a key, the later one
                    // wins.
                    foreach (var column in TLView.TLColumns)
                    {
                        availableColumns[column.Key] = column;
                    }

                    // match in data from settings
                    foreach (XElement item in element.Elements("Column"))
                    {
                        string key = item.Attribute("Key").Value;

                        // The outer element variable is reused inside the loop, which is why
                        // DisplayOrder is looked up again from pXmlNode afterwards.
                        element = item.Element("Width");
                        // Stored widths are DPI-independent values, and ScaleUIHiRes is applied to
                        // them before they become column widths. This matches the division by
                        // ScaleFactorHiRes in SaveUserSettings.
                        int width = FormsUtil.ScaleUIHiRes(int.Parse(element.Value));

                        element = item.Element(KEY_VISIBLE);
                        bool isVisible = element == null || bool.Parse(element.Value);

                        // A stored key that matches no current column is ignored. A column with no
                        // stored entry keeps its current width and visibility.
                        if (availableColumns.TryGetValue(key, out var column))
                        {
                            column.Width = width;
                            column.Visible = isVisible;
                        }
                    }
                }

                element = pXmlNode.Element("DisplayOrder");
                if (element != null)
                {
                    // The saved order is replaced only when a DisplayOrder element exists. Its
                    // keys are not checked here, because RebuildColumnOrder skips keys that have
                    // no column.
                    _columnDisplayOrder.Clear();
                    foreach (XElement item in element.Elements("Column"))
                    {
                        string key = item.Attribute("Key").Value;
                        _columnDisplayOrder.Add(key);
                    }
                }
            }

            // The base settings load after the column layout is applied, and the part list is
            // rebuilt after both.
            base.LoadUserSettings(pXmlNode);

            if (_documentContext != null)
            {
                RebuildPartList(_documentContext);
            }
            else
            {
                // Without a document there are no rows to build, so column locations are
                // recomputed directly to apply the loaded widths and visibility.
                RebuildPartList(null);
                TLView.RebuildLocations();
            }
        }

        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("ActiveColumn", TLView.ActiveColumnIndex.ToString());

            pXmlTextWriter.WriteStartElement("Columns");
            foreach (TLColumn column in TLView.TLColumns)
            {
                string key = column.Key;
                // On high-DPI displays the width is divided by the scale factor and truncated.
                // With a factor of 1.5, a 150-pixel column is written as 100.
                int width = FormsUtil.IsHiRes ? (int)(column.Width / FormsUtil.ScaleFactorHiRes) : column.Width;
                bool isVisible = column.Visible;
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", key);
                pXmlTextWriter.WriteElementString("Width", width.ToString());
                // Visibility is written with bool.ToString(), so LoadUserSettings can read it back
                // with bool.Parse.
                pXmlTextWriter.WriteElementString(KEY_VISIBLE, isVisible.ToString());
                pXmlTextWriter.WriteEndElement();
            }

            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteStartElement("DisplayOrder");
            // The saved order comes from _columnDisplayOrder, not from the current order of
            // TLColumns.
            foreach (var key in _columnDisplayOrder)
            {
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", key);
                pXmlTextWriter.WriteEndElement();
            }

            pXmlTextWriter.WriteEndElement();

            base.SaveUserSettings(pXmlTextWriter);
        }

#endregion

#region public methods

        public void RefreshDisplay()
        {
            // Calls from other threads are queued to the UI thread with BeginInvoke, and this call
            // returns without waiting for the refresh.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => this.RefreshDisplay()));
                return;
            }

            try
            {
                // Drawing is suspended while many toolbar items change. ResumeDrawing sits in the
                // finally block, so the early return below still resumes painting.
                User32.SuspendDrawing(this);

                MarkupTabFilterInfo filterInfo = GetPartFilterInfo(_documentContext);

                // The filter header is updated before the document check, so it is refreshed even
                // when no document is open.
                UpdateFilterHeaderUI(filterInfo);

                // When no documents remain, the stale context is dropped and the whole tab is
                // disabled.
                if (_documentContext == null || Redline.Core.Documents.Count == 0)
                {
                    _documentContext = null;
                    Enabled = false;
                    return;
                }

                bool annotationsLoaded = (Redline.Core.AnnotationManager.GetLoadStatus(_documentContext.Document) == AnnotationManager.LoadStatus.Complete);

                // The tab stays disabled until annotation loading for the document reports
                // Complete.
                Enabled = annotationsLoaded;

                // Each column menu item carries its TLColumn in Tag, as set by
                // RebuildColumnDropDown, so its check mark follows the column's current
                // visibility.
                foreach (var ci in this._toolStripMenuItemColumns.DropDownItems)
                {
                    if (ci is ToolStripMenuItem item)
                    {
                        if (item.Tag is TLColumn col)
                        {
                            item.Checked = col.Visible;
                        }
                    }
                }

                if (this._toolStripMenuItemSummary != null)
                {
                    var entitlement = UtilitiesFactory.Worker.GetEntitlementService();
                    this._toolStripMenuItemSummary.Enabled = entitlement.IsFeatureEnabled("SpecialtyContent.Markup3dViews");
                }

                GlobalSceneContext scene = _activeScene3D;

                // The toolbar is disabled when there is no scene. A scene that exists but is
                // disposed leaves the toolbar enabled and skips the updates below.
                this.m_oToolStrip.Enabled = (scene != null);

                if (scene != null && !scene.IsDisposed)
                {
                    // Navigate
                    foreach (var item in _toolStripDropDownButtonNavigate.DropDownItems.Cast<NorraReltripMenuItem>())
                    {
                        // The assignment sets each item's check mark to whether its tagged
                        // navigate type matches the scene. The one that matches also gives the
                        // drop-down button its image and text.
                        if (item.Checked = scene.BB3DNavigate == (Annotation3D.BB3DNavigateType)item.Tag)
                        {
                            _toolStripDropDownButtonNavigate.ImageName = item.ImageName;
                            _toolStripDropDownButtonNavigate.Text = item.Text;
                        }
                    }

                    // Animations
                    string running = scene.AnimationEngine.RunningName;
                    ToolStripMenuItem playPauseItem = null;
                    foreach (ToolStripItem item in _toolStripSplitButtonPlayPause.DropDownItems)
                    {
                        playPauseItem = item as ToolStripMenuItem;
                        if (playPauseItem != null)
                        {
                            // Only the entry whose text equals the running animation name is
                            // checked. When nothing is running, no entry with text is checked and
                            // the button shows Play.
                            playPauseItem.Checked = item.Text == running;
                        }
                    }

                    _toolStripSplitButtonPlayPause.ImageName = running == null ? "Play" : "Pause";
                    // playPauseItem holds the last drop-down entry the loop looked at, and it is
                    // enabled only when the 3D annotation has more than one view.
                    playPauseItem.Enabled = scene.Annotation3D.Views.Count > 1;

                    // Cameras
                    if (_viewListComboBox != null && !_viewListComboBox.IsDisposed)
                    {
                        _viewListComboBox.RefreshDisplay(scene);
                    }
                    else
                    {
                        // The home view button is disabled when the view list combo box is missing
                        // or disposed.
                        _homeView.Enabled = false;
                    }

                    if (scene.RenderState != null)
                    {
                        // Only Perspective gets the switch-to-orthogonal label. Every other
                        // projection type is shown as orthographic.
                        switch (scene.RenderState.Projection.Type)
                        {
                            case Projection3D.ProjectionTypeEnum.Perspective:
                                _toolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToOrthogonal;
                                _toolStripButtonProjectionType.ImageName = "_3DPerspective";
                                break;

                            default:
                                _toolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToPerspective;
                                _toolStripButtonProjectionType.ImageName = "_3DOrthographic";
                                break;
                        }

                        // Render Modes
                        foreach (var item in _toolStripDropDownButtonRenderMode.DropDownItems)
                        {
                            if (item is ToolStripMenuItem menuItem)
                            {
                                menuItem.Checked = scene.RenderState.RenderMode == (RenderMode3D.RenderModeEnum)menuItem.Tag;
                            }
                        }

                        // Lighting
                        int i = -1;
                        foreach (var item in _toolStripDropDownButtonLighting.DropDownItems)
                        {
                            ++i;
                            if (item is ToolStripMenuItem menuItem)
                            {
                                menuItem.Checked = scene.RenderState.LightingMode == (Lighting3D.Lighting3DEnum)menuItem.Tag;
                                if (i == 0) // 0 == Lighting3D.Lighting3DEnum.ArtworkLights
                                    menuItem.Enabled = (scene.ArtWorkLights != null);
                            }
                        }
                    }

                    // Indicators, Occlusions, Zooming
                    _toolStripMenuItemShowMarkupIndicators.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
                    _toolStripMenuItemAutohideOcclusions.Checked = APreferences.Keg.Annotation3DAutohideOcclusions;
                    _toolStripMenuItemZoomOnSelection.Checked = APreferences.Keg.Annotation3DZoomOnSelection;

                    // Background Colors
                    Color backgroundColor = scene?.RenderState?.BackgroundColor.ToGDIColor() ?? Color.Black;
                    _toolStripDropDownButtonBackgroundColor.BackColor = backgroundColor;

                    // Cross Sections
                    if (scene.RenderState != null)
                    {
                        bool crossSectionEnabled = scene.CrossSectionEnabled;
                        // Both handlers are detached before one is attached again. Repeated
                        // refreshes therefore never stack subscriptions, and the split button only
                        // ever runs the toggle for the current section type.
                        _toolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionPlaneToggle;
                        _toolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionBoxToggle;
                        // In plane mode, the split button and the cross-section menu item show the
                        // plane state, and the section-box item offers to show the box. Any other
                        // type mirrors this with the roles swapped.
                        if (scene.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.Plane)
                        {
                            _toolStripSplitButtonCrossSectionToggle.Text = crossSectionEnabled ? CoreLoc.Translated.StrHideCrossSection : CoreLoc.Translated.StrShowCrossSection;
                            _toolStripSplitButtonCrossSectionToggle.ImageName = crossSectionEnabled ? "_3DCrossSectionOn" : "_3DCrossSectionOff";
                            _toolStripMenuItemCrossSectionToggle.Text = _toolStripSplitButtonCrossSectionToggle.Text;
                            _toolStripMenuItemCrossSectionToggle.ImageName = crossSectionEnabled ? "_3DCrossSectionOn" : "_3DCrossSectionOff";
                            _toolStripMenuItemSectionBoxToggle.Text = CoreLoc.Translated.StrShowSectionBox;
                            _toolStripMenuItemSectionBoxToggle.ImageName = "_3DSectionBoxOff";
                            _toolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionPlaneToggle;
                        }
                        else
                        {
                            _toolStripSplitButtonCrossSectionToggle.Text = crossSectionEnabled ? CoreLoc.Translated.StrHideSectionBox : CoreLoc.Translated.StrShowSectionBox;
                            _toolStripSplitButtonCrossSectionToggle.ImageName = crossSectionEnabled ? "_3DSectionBoxOn" : "_3DSectionBoxOff";
                            _toolStripMenuItemCrossSectionToggle.Text = CoreLoc.Translated.StrShowCrossSection;
                            _toolStripMenuItemCrossSectionToggle.ImageName = "_3DCrossSectionOff";
                            _toolStripMenuItemSectionBoxToggle.Text = _toolStripSplitButtonCrossSectionToggle.Text;
                            _toolStripMenuItemSectionBoxToggle.ImageName = crossSectionEnabled ? "_3DSectionBoxOn" : "_3DSectionBoxOff";
                            _toolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionBoxToggle;
                        }
                    }

                    if (scene.TransformerEnabled)
                    {
                        _toolStripButtonTransformToggle.ImageName = "_3DTransformerOn";
                    }
                    else
                    {
                        _toolStripButtonTransformToggle.ImageName = "_3DTransformerOff";
                    }
                }
            }
            finally
            {
                User32.ResumeDrawing(this);
            }

            // The control is repainted once after drawing resumes, so every change made above
            // shows together.
            Refresh();
        }

        public void SetColumnData(List<IColumnItem> pData)
        {
            // The lookup holds the columns present before this call, keyed by column key.
            var availableColumns = new Dictionary<string, TLColumn>();
            foreach (var column in TLView.TLColumns)
            {
                availableColumns[column.Key] = column;
            }

            // The display order is rebuilt entirely from the order of pData.
            _columnDisplayOrder.Clear();

            // Every current column starts out as a deletion candidate and is removed from the set
            // once pData names it. Whatever is left afterwards is dropped from the table.
            var columnsToDelete = new HashSet<TLColumn>(TLView.TLColumns);
            foreach (IColumnItem item in pData)
            {
                string key = item.Key;
                _columnDisplayOrder.Add(key);

                if (availableColumns.TryGetValue(key, out var column) == false)
                {
                    // if column doesn't exist, check if it's one of our built-in columns and re-add it
                    var builtInCol = DefaultColumns.FirstOrDefault(c => c.Key == key);
                    if (builtInCol != null)
                    {
                        TLView.AddColumn(builtInCol);
                        column = builtInCol;
                    }
                    else
                    {
                        // assume anything without orientation is a metadata column
                        var metadataColumn = new TLColumn3DMetadata(_columnDisplayOrder.Count, key);
                        _metadataColumns.Add(metadataColumn.Key, metadataColumn);
                        TLView.AddColumn(metadataColumn);
                        column = metadataColumn;
                    }
                }

                columnsToDelete.Remove(column);
            }

            // remove missing columns added into table previously
            foreach (var col in columnsToDelete)
            {
                // Dropped columns are also removed from the metadata column map, so that map only
                // holds columns that are still in the table.
                TLView.TLColumns.Remove(col);
                _metadataColumns.Remove(col.Key);
            }

            // Forcing a repopulation of the parts table
            RebuildPartList(this._documentContext);
            Redline.Core.RefreshDisplay();
        }

        public void RebuildColumnDropDown()
        {
            // The drop-down is cleared first so repeated rebuilds do not duplicate entries.
            _toolStripMenuItemColumns.DropDownItems.Clear();

            foreach (var item in this.TLView.TLColumns)
            {
                // Each entry stores its column in Tag, and ColumnVisibleClick and RefreshDisplay
                // read the column back from there.
                ToolStripMenuItem menuItem = new NorraReltripMenuItem(item.Text, null, ColumnVisibleClick);
                menuItem.Tag = item;
                menuItem.Checked = item.Visible;

                _toolStripMenuItemColumns.DropDownItems.Add(menuItem);
            }

            // Fixed entries follow the column list: a separator, a select-all command and a
            // manage-columns command.
            _toolStripMenuItemColumns.DropDownItems.AddRange(new ToolStripItem[]
            {
                new NorraReltripSeparator(),
                new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureSelectAll, null, SelectAllClick),
                new NorraReltripMenuItem(CoreLoc.Translated.StrManageColumns, null, OnManageColumns)
            });
        }

        private void SelectAllClick(object sender, EventArgs eventArgs)
        {
            foreach (var item in this.TLView.TLColumns)
            {
                item.Visible = true;
            }

            // Column locations are recomputed after visibility changes, before the tab and the
            // application refresh.
            TLView.RebuildLocations();
            RefreshDisplay();
            Redline.Core.RefreshDisplay();
        }

        private void OnManageColumns(object sender, EventArgs e)
        {
            var document = DocumentContext;
            if (document == null)
                return;

            // The active annotation is cleared before the column dialog opens.
            document.ActiveAnnotation = null;

            GlobalSceneContext activeScene = _activeScene3D;
            DialogEditModelTableColumns dialog = new DialogEditModelTableColumns(this, activeScene, _messageManager);

            // Column changes apply only when the dialog closes with OK, through SetColumnData.
            if (dialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
            {
                SetColumnData(dialog.ColumnData);
            }
        }

        private void ColumnVisibleClick(object sender, EventArgs e)
        {
            var item = (sender as ToolStripMenuItem).Tag as TLColumn;

            // When the clicked column is active, the first other visible column becomes active. If
            // no other column is visible, the item stays active and the toggle below is refused.
            if (TLView.ActiveColumn == item)
            {
                foreach (var column in TLView.TLColumns)
                {
                    if (column != item && column.Visible == true)
                    {
                        TLView.ActiveColumn = column;
                        break;
                    }
                }
            }

            // enforce BuiltIn columns don't get all hidden
            // If user hides an always visible column, Make sure at least one always visible column is visible.
            TLColumn lastVisibleColumn = null;
            bool builtInVisible = false;
            foreach (var column in DefaultColumns)
            {
                if (column.Visible)
                {
                    if (lastVisibleColumn == null)
                    {
                        lastVisibleColumn = column;
                    }
                    else
                    {
                        builtInVisible = true;
                        break;
                    }
                }
            }

            // The toggle is allowed only when the item is no longer active and is not the only
            // visible built-in column. For example, if only built-in column A is visible and A is
            // clicked, lastVisibleColumn is A and builtInVisible is false, so the error message is
            // shown. A hidden column is never lastVisibleColumn, so showing one is not blocked by
            // this rule.
            if (TLView.ActiveColumn != item && (builtInVisible || lastVisibleColumn != item))
            {
                item.Visible = !item.Visible;

                TLView.RebuildLocations();
                RefreshDisplay();
                Redline.Core.RefreshDisplay();
            }
            else
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrAtLeastOneBuiltInColumnMustBeVisible);
            }
        }

        public void RebuildColumnOrder()
        {
            // The lookup holds every current column by key, and entries are removed as they are
            // placed.
            var availableColumns = new Dictionary<string, TLColumn>();
            foreach (var column in TLView.TLColumns)
            {
                availableColumns[column.Key] = column;
            }

            var columnsInOrder = new List<TLColumn>();
            foreach (var item in _columnDisplayOrder)
            {
                // Removing each placed key means a key listed twice adds its column once, and keys
                // with no column are skipped.
                if (availableColumns.TryGetValue(item, out var column))
                {
                    columnsInOrder.Add(column);
                    availableColumns.Remove(item);
                }
            }

            // catch any columns in which are not in flattened columns list, they should be at the end of the list
            if (availableColumns.Count > 0)
            {
                // Columns not named in the saved order are sorted with ColumnComparer and appended
                // after the ordered ones. For a saved order of C, A over columns A, B, C, D, the
                // result is C, A, then B and D in comparer order.
                var remainingColumns = new List<TLColumn>(availableColumns.Values);
                remainingColumns.Sort(ColumnComparer);
                columnsInOrder.AddRange(remainingColumns);
            }

            // The whole reordered list is assigned back to the view in one step.
            TLView.TLColumns = columnsInOrder;
        }

        private void TLViewOnColumnReorder()
        {
            // The saved order is replaced with the view's current column order, so
            // SaveUserSettings and RebuildColumnOrder follow the reorder the user just made.
            _columnDisplayOrder.Clear();
            foreach (var column in TLView.TLColumns)
            {
                _columnDisplayOrder.Add(column.Key);
            }

            // The column menu is rebuilt so its entries follow the new column order.
            RebuildColumnDropDown();
        }

        #endregion
    }
}
