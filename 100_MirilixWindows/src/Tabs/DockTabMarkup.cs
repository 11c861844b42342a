/*
 * Builds the markup list pane's toolstrip, its context menus and the tree view that shows a
 * document's markups, and keeps them in step with search text, column filters and cloud
 * entitlements. Typing in the search box runs SearchBoxTextChanged, which may first clear active
 * filters and rebuild the list, then walks the tree through FilterSearchResult and
 * ProcessSearchNode, hiding nodes and recording the hidden markups in _searchFilteredAnnotations,
 * which AnnotationIsSearchFiltered later queries. _documentContext, _searchFilteredAnnotations and
 * _lastSearch are shared by these steps. BuildToolStrip must run before the filter, search and
 * entitlement handlers, because it creates _filterButton, _filterSetDropdown, _searchBox,
 * _clearSearch and _dropDownSummary, which those handlers use.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Ink;
using Mirilix.Core.Framework.Tools;
using Mirilix.Core.Framework.Tools.Handles;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Drawing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Geometry;
using Mirilix.Core.Utilities.Math;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.XFA;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Renderers.Annotations;
using DradeZa.Settings;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Stateless;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Markup.Measurement;
using Mirilix.Windows.NewStudio.ViewModel.StudioHomeTab;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.UI.WinForms.Dialogs;
using Mirilix.Windows.User;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.WinForms.ColorPicker;
using Mirilix.Windows.WPF;
using Mirilix.Windows.WPF.ViewModels.Core;
using Microsoft.Ink;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Windows.Forms;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Timer = System.Windows.Forms.Timer;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Keys = System.Windows.Forms.Keys;
using Cursor = System.Windows.Forms.Cursor;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using El = Mirilix.Core.Localization.CoreLoc.Translated;
using Mirilix.MIP;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Core.Framework.Input;
using Mirilix.Revu.ViewModel.Core.Tools;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Mirilix.Revu.ViewModel.Core.Tags;
using Mirilix.Windows.Tags;
using Newtonsoft.Json.Serialization;
using WinForms = System.Windows.Forms;
using Mirilix.Windows.ResourceDialog;
using Mirilix.Windows.Layout;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.UI.WinForms.Dialogs.Scripts;
using Mirilix.Windows.Utilities.Scripts;
using Mirilix.Windows.Tabs.Markup.Captures;
using Mirilix.FeatureFlags.Core;
using Mirilix.Windows.Dialogs.Tags;
using Mirilix.Windows.UI.WinForms.Controls.Buttons;
using Mirilix.Windows.UI.WinForms.Controls.ComboBoxes;
using Mirilix.Windows.UI.WinForms.Controls.ColorPickers;
using Mirilix.Windows.UI.WinForms.Controls.DateTimePickers;
using Mirilix.Windows.UI.WinForms.Controls.ButtonStates;
using Mirilix.Core.Framework.File;
using Mirilix.Windows.Utilities.Tags;
using Mirilix.Core.JavaScript;
using Mirilix.Core.JavaScript.Utilities;
using Mirilix.Core.JavaScript.Utilities.Errors;
using Mirilix.Windows.Scripting.ApplicationStateManipulation;
using Mirilix.Windows.Tabs.Properties.ContextMenu;
using DradeZa.Models;
using Mirilix.Windows.Legends;
using DradeZa.Rendering;
using Mirilix.Windows.Dashboards;
using Mirilix.Windows.ViewModels;
using Mirilix.Windows.UI.WinForms.FileBrowser;
using Mirilix.Windows.View.Asynchronous.Handles;
using BBLayoutPackMode = Mirilix.Windows.WPF.Controls.Mode.BBLayoutPackMode;
using static DradeZa.APreferences;
using Mirilix.Windows.Utilities.SearchableObjects;
using Mirilix.Windows.ViewModels.ContentBrowser;
using Mirilix.Windows.ViewModels.Panes;
using Mirilix.Windows.ViewModels.Workspaces;
using Mirilix.Windows.ViewModels.Worksets;
using Mirilix.Windows.WPF.Controls.Interfaces;
using Mirilix.Windows.WPF.Controls.Mode;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Represents the markup summary tab pages dockable pane.
    /// </summary>
    public partial class DockTabMarkup : DockTab
    {
        #region Event Handlers

        /// <summary>
        /// Shows, hides or adds the cloud XML summary export item in the summary dropdown. Once the
        /// item exists it is never removed here, only hidden, so a later entitlement change can
        /// show it again without rebuilding the menu.
        /// </summary>
        private void OnEntitlementChanged(object sender, EventArgs e)
        {
            // Find matches on the item Name, and false limits the search to the dropdown's top
            // level, so a copy nested in a submenu would not be found.
            List<ToolStripItem> menuItems = _dropDownSummary.DropDownItems.Find(CoreLoc.Translated.StrFeatureXMLSummaryToBBCloud, false).ToList();

            // The item is allowed when either the preference is set or the "labs-estimates" cloud
            // feature is enabled; both false hides an existing item and adds nothing.
            bool canXMLSummaryToBBCloud =
                APreferences.Keg.MarkupSummaryCanXMLSummaryToBBCloud ||
                EntitlementService.IsCloudFeatureEnabled("labs-estimates");

            if (menuItems.Any())
            {
                // Only the first match is changed; Find can return several items with the same
                // name.
                var menuItem = menuItems.First();
                menuItem.Visible = canXMLSummaryToBBCloud;
            }
            else if (canXMLSummaryToBBCloud)
            {
                // Adding happens only when no item exists yet, so repeated entitlement events do
                // not stack duplicate items.
                AddExportToMirilixCloudMenuItem();
            }
        }

        /// <summary>
        /// Builds the cloud XML summary item from the feature manager and places it just before the
        /// item named by the PDF summary string, so it appears above it in the menu; when no such
        /// item is found it is appended at the end.
        /// </summary>
        private void AddExportToMirilixCloudMenuItem()
        {
            var mgr = Redline.Core.FeatureManager;

            var existingExportItem = _dropDownSummary.DropDownItems.Find(CoreLoc.Translated.StrFeaturePDFSummary, false).ToList();
            if (existingExportItem.Any())
            {
                // IndexOf gives the position of the first matching item; inserting at that index
                // pushes that item and everything after it down by one.
                int index = _dropDownSummary.DropDownItems.IndexOf(existingExportItem.First());
                _dropDownSummary.DropDownItems.Insert(index, mgr["Document.SummaryXMLToBBCloud"].BuildMenuItem());
            }
            else
            {
                _dropDownSummary.DropDownItems.Add(mgr["Document.SummaryXMLToBBCloud"].BuildMenuItem());
            }
        }

        #endregion Event Handlers

        #region Implementation

        /// <summary>
        /// Creates the tree view and the tree context menu with its copy and expand items, and
        /// loads their text, sizes and other properties from the class resources by name. Layout is
        /// suspended while controls and items are added and resumed without forcing a layout pass,
        /// so the pane is not laid out several times during setup.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();

            ComponentResourceManager CMComponents = new ComponentResourceManager(typeof(DockTabMarkup));
            TLView = new TLView();
            _contextMenuStripTree = new BBContextMenuStrip(_components);
            _copyTreeContextMenuToolStripMenuItem = new ToolStripMenuItem();
            _expandTreeContextMenuToolStripMenuItem = new ToolStripMenuItem();
            _contextMenuStripTree.SuspendLayout();
            SuspendLayout();
            //
            // tlView
            //
            CMComponents.ApplyResources(TLView, "tlView");
            TLView.Name = "tlView";
            //
            // contextMenuStripTree
            //
            _contextMenuStripTree.Items.AddRange(new ToolStripItem[] {
                    _copyTreeContextMenuToolStripMenuItem,
                _expandTreeContextMenuToolStripMenuItem});
            _contextMenuStripTree.Name = "contextMenuStripTree";
            CMComponents.ApplyResources(_contextMenuStripTree, "contextMenuStripTree");
            //
            // copyTreeContextMenuToolStripMenuItem
            //
            _copyTreeContextMenuToolStripMenuItem.Image = Resources.copy;
            _copyTreeContextMenuToolStripMenuItem.Name = "copyTreeContextMenuToolStripMenuItem";
            CMComponents.ApplyResources(_copyTreeContextMenuToolStripMenuItem, "copyTreeContextMenuToolStripMenuItem");
            _copyTreeContextMenuToolStripMenuItem.Click += CopyTreeContextMenuToolStripMenuItemClick;
            //
            // expandTreeContextMenuToolStripMenuItem
            //
            _expandTreeContextMenuToolStripMenuItem.Name = "expandTreeContextMenuToolStripMenuItem";
            CMComponents.ApplyResources(_expandTreeContextMenuToolStripMenuItem, "expandTreeContextMenuToolStripMenuItem");
            _expandTreeContextMenuToolStripMenuItem.Click += ExpandTreeContextMenuToolStripMenuItemClick;
            //
            // DockTabMarkup
            //
            CMComponents.ApplyResources(this, "$this");
            Controls.Add(TLView);
            Name = "DockTabMarkup";
            _contextMenuStripTree.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Builds the toolstrip for this dock pane.
        /// </summary>
        public override NorraReltrip BuildToolStrip()
        {
            // Each toolbar entry is built from a named feature in the feature manager, so its
            // text, icon, enabled state and command come from that feature rather than being set
            // here.
            var mgr = Redline.Core.FeatureManager;

            // Dropdown Columns
            _dropDownColumns = new NorraReltripMenuItem(CoreLoc.Translated.StrColumns, "Columns")
            {
                AutoToolTip      = false,
                AllowMultiSelect = true
            };

            // Markups (Import/Export)
            var dropDownMarkups = new NorraReltripMenuItem(CoreLoc.Translated.StrMarkups)
            {
                DropDownItems =
                {
                    mgr["Markup.Import"].BuildMenuItem(),
                    mgr["Markup.Export"].BuildMenuItem()
                }
            };
            // Marks the import and export submenu as belonging to markup mode only.
            dropDownMarkups.IsMarkupModeOnly = true;

            // Capture
            var dropDownCapture = new NorraReltripMenuItem(CoreLoc.Translated.StrCapture)
            {
                ToolTipText  = CoreLoc.Translated.StrExport,
                DropDownItems =
                {
                    mgr["Markup.GenerateCaptureMediaReport"].BuildMenuItem(),
                    mgr["Markup.ExportCaptures"].BuildMenuItem()
                }
            };
            // Marks the capture report and export submenu as belonging to markup mode only.
            dropDownCapture.IsMarkupModeOnly = true;

            // Markup List DropDown
            _markupsListDropDown = new NorraReltripDropDownButton($"{CoreLoc.Translated.StrPreferencePanelMarkupsList}")
            {
                UseBoldFont      = true,
                DropDownItems    = {_dropDownColumns, dropDownMarkups, dropDownCapture},
                AutoToolTip      = false,
                ToolTipText      = null
            };

            // The saved filters dropdown is backed by the shared filter manager; opening it calls
            // DoOpened so the manager can refresh its list before it is shown. The dropdown button
            // starts visible only when the tree view already has filtering enabled, the same rule
            // UpdateFilterHeaderUI applies later.
            var dropDown = new FilterManagerFormsDropDown(_filterManager);

            dropDown.Opened += (s, e) => _filterManager.DoOpened();

            // Saved Filters DropDown
            _filterSetDropdown = new NorraReltripDropDownButton($"{CoreLoc.Translated.StrSavedFilters}", "FilterSettings", CoreLoc.Translated.StrSavedFilters)
            {
                AutoToolTip               = true,
                Visible                   = TLView.FilterEnabled,
                DisplayStyle              = ToolStripItemDisplayStyle.Image,
                UseCustomBackColor        = true,
                CustomBackColor           = BBTheme.Theme.DarkOrangeColor2,
                ShowDropDownArrow         = false,
                DropDown                  = dropDown,
                DropDownDirection         = ToolStripDropDownDirection.Right,
                Margin                    = new Padding(0, 0, FormsUtil.ScaleUIHiRes(EXPORT_SPACING), 0),
            };

            // The filter button toggles list filtering. Its left margin separates it from the
            // search box, and its right margin is changed by UpdateFilterHeaderUI depending on
            // whether the saved filters button sits beside it.
            _filterButton = new NorraReltripButton(null, "Filter", CoreLoc.Translated.StrFilterList)
            {
                ToolTipText      = null,
                UseBoldFont      = true,
                AutoToolTip      = false,
                CustomBackColor  = BBTheme.Theme.DarkOrangeColor2,
                Margin           = new Padding(FormsUtil.ScaleUIHiRes(FILTER_LIST_SPACING), 0, FormsUtil.ScaleUIHiRes(EXPORT_SPACING), 0),
            };

            _filterButton.Click += (sender, e) =>
            {
                // Filter state is read from the current document context; when there is none, or
                // it has no filter info, the click does nothing.
                MarkupTabFilterInfo info = GetMarkupFilterInfo(_documentContext);

                if (info != null)
                {
                    if (info.FilterAll)
                    {
                        // In filter-all mode the click toggles markup visibility through
                        // ToggleMarkups instead of flipping the column filter flag.
                        ToggleMarkups();
                    }
                    else
                    {
                        // Flips column filtering and rebuilds the list; the view is refreshed
                        // inside the rebuild callback so the canvas redraws only after the list
                        // reflects the new filter state.
                        info.FilteringEnabled = !info.FilteringEnabled;
                        RebuildMarkupList(_documentContext,
                            context =>
                            {
                                ((IRefreshView)Redline.Core).DoViewRefresh(context?.Document, GraphicsUtil.RefreshFlags.Edit);
                            }, false);
                    }

                    // Runs after either branch so the button colour, margins and saved filters
                    // visibility match the new filter state and the info is stored back on the
                    // context.
                    UpdateFilterHeaderUI(info);
                }
            };

            // Search Box
            _searchBox = new NorraReltripTextBox();
            // The helper sets up the search box border margin and raises an analytics event once
            // text has been entered and focus leaves the box, which is less often than every
            // keystroke.
            DockTabSearchBoxHelper dockTabSearchBoxHelper = new DockTabSearchBoxHelper();
            dockTabSearchBoxHelper.InitSearchBox(_searchBox, DockTabSearchBoxHelper.SearchBoxBorderMargin);
            dockTabSearchBoxHelper.SearchTextEnteredAndLostFocus += (s, e) =>
            {
                Analytics.EventTrack(AnalyticsCategory.Markup, "SearchApplied");
            };
            
            // Every text change, including clearing the box, reruns the search through
            // SearchBoxTextChanged.
            _searchBox.TextChanged += SearchBoxTextChanged;
            // The clear button is placed to the right of the search box, offset by its own right
            // margin plus the border margin, so both fit inside the border that ToolstripPaint
            // draws.
            _clearSearch = new NorraReltripButton(Resources.StrClearSearch, "Delete", "");
            DockTabSearchBoxHelper.InitClearSearchButton(_clearSearch, 
                _searchBox, _clearSearch.Margin.Right + DockTabSearchBoxHelper.SearchBoxBorderMargin);

            // Summary
            var item = mgr["Document.SummaryPDF"].BuildMenuItem();  // code needs it below - don't optimize out
            // The summary dropdown shows only its icon and is tagged for markup editing only. Its
            // items are built from the CSV, XML, PDF and print summary features; the PDF item's
            // position is the anchor used when the cloud export item is inserted.
            _dropDownSummary = new NorraReltripDropDownButton(CoreLoc.Translated.StrSummary, "Export", CoreLoc.Translated.StrSummary)
            {
                Tag                  = ViewModePolicy.MarkupEditingOnly,
                DisplayStyle         = ToolStripItemDisplayStyle.Image,
                AutoToolTip          = false,
                ShowDropDownArrow    = false,
                DropDownItems =
                {
                    mgr["Document.SummaryCSV"].BuildMenuItem(),
                    mgr["Document.SummaryXML"].BuildMenuItem(),
                    item,
                    mgr["Document.SummaryPrint"].BuildMenuItem()
                }
            };

            // Uses the same rule as OnEntitlementChanged, so the menu starts in the state later
            // entitlement changes expect. This must run after _dropDownSummary is assigned,
            // because AddExportToMirilixCloudMenuItem reads it.
            if (APreferences.Keg.MarkupSummaryCanXMLSummaryToBBCloud || EntitlementService.IsCloudFeatureEnabled("labs-estimates"))
            {
                AddExportToMirilixCloudMenuItem();
            }
            // Marks the summary dropdown as belonging to markup mode only.
            _dropDownSummary.IsMarkupModeOnly = true;

            // The item order here sets the left-to-right order on the toolbar; the margin rules in
            // UpdateFilterHeaderUI expect the filter button to be followed by the saved filters
            // button and then the summary dropdown.
            var tsMain = new NorraReltrip(new ToolStripItem[]
            {
                _markupsListDropDown,
                mgr["Markup.Hide"].BuildToolbarButton(),
                _searchBox,
                _clearSearch,
                _filterButton,
                _filterSetDropdown,
                _dropDownSummary,
            });
            // The toolstrip paints the shared border around the search box and clear button on
            // every repaint.
            tsMain.Paint += ToolstripPaint;
            tsMain.GripStyle = ToolStripGripStyle.Hidden;

            // The search box conversion runs only after the hosted text box has a parent; while it
            // has none, the box is left unconverted.
            if (_searchBox.TextBox.Parent != null)
            {
                _searchBox.BBTextBox.HideTextBoxOnDisabled = false;
                _searchBox.TextBox.ConvertToSearchBox(null);
            }

            // Clicking empty toolbar space moves keyboard focus to the tree view, so key handling
            // goes back to the markup list.
            tsMain.Click += (sender, e) =>
            {
                if (!TLView.Focused)
                {
                    TLView.Focus();
                }
            };

            return tsMain;
        }

        /// <summary>
        /// Stores the filter info on the document context under FILTERS and sets the header
        /// controls to match. Tab filtering counts as on only when filtering is enabled and
        /// filter-all is off; a null context or null info turns it off without storing anything.
        /// </summary>
        private void UpdateFilterHeaderUI(MarkupTabFilterInfo pMarkupFilterInfo)
        {
            bool tabFilter = false;

            if (_documentContext != null && pMarkupFilterInfo != null)
            {
                _documentContext.SetData(FILTERS, pMarkupFilterInfo);

                tabFilter = pMarkupFilterInfo.FilteringEnabled && !pMarkupFilterInfo.FilterAll;
            }

            TLView.FilterEnabled = tabFilter;
            // The button's custom orange back colour is used only while filtering is on, marking
            // the active state.
            _filterButton.UseCustomBackColor = tabFilter;
            _filterSetDropdown.Visible = tabFilter;
            // With filtering on, the button's right margin is zero because the visible saved
            // filters button after it carries the export spacing; with filtering off, the button
            // carries that spacing itself, so the gap before the summary button stays the same.
            _filterButton.Margin = new Padding(FormsUtil.ScaleUIHiRes(FILTER_LIST_SPACING), 0, FormsUtil.ScaleUIHiRes(tabFilter ? 0 : EXPORT_SPACING), 0);
        }

        /// <summary>
        /// Draws one border around both the search box and the clear button; the rectangle starts
        /// at the search box and its width adds the clear button's width.
        /// </summary>
        private void ToolstripPaint(object sender, PaintEventArgs e)
        {
            Rectangle searchRect = new Rectangle(_searchBox.Bounds.Left, _searchBox.Bounds.Top,
                                         _searchBox.Width + _clearSearch.Width, _searchBox.Height);

            // Focus is checked on both the inner text box and the toolstrip host, because either
            // may hold it; the border is drawn as focused when either is.
            bool focus = _searchBox.TextBox.Focused || (_searchBox as ToolStripControlHost).Focused; // the searchbox FocusChanged isn't valid

            DockTabSearchBoxHelper.DrawSearchBoxBorder(searchRect, _searchBox.BBTextBox.Enabled, focus, e);
        }

        /// <summary>
        /// Clears the previous search's hidden markups first, because ProcessSearchNode only adds
        /// to the set; without this, markups hidden by an earlier search would stay reported as
        /// hidden.
        /// </summary>
        private void SearchBoxTextChanged(object sender, EventArgs e)
        {
            _searchFilteredAnnotations.Clear();
            if (_documentContext == null)
            {
                return;
            }
            var info = GetMarkupFilterInfo(_documentContext);
            // When any column filter, filter-all mode or saved filter is active, all of them are
            // cleared and the list is rebuilt before searching, so the search runs over the full
            // unfiltered list.
            if (info.HasFilteredColumns || info.FilterAll || _filterManager.SelectedFilter != null)
            {
                if (info.FilterAll)
                {
                    // Filter-all is switched back through ToggleMarkups before Clear, so markups
                    // hidden by that mode are shown again.
                    info.ToggleMarkups();
                }
                info.Clear();
                _filterManager.SelectedFilter = null; 
                RebuildMarkupList(_documentContext, context =>
                    {
                        // The search runs inside the rebuild callback so it works on the freshly
                        // rebuilt nodes; running it before the rebuild would hide nodes that are
                        // then replaced.
                        FilterSearchResult();
                        ((IRefreshView)Redline.Core).DoViewRefresh(context?.Document, GraphicsUtil.RefreshFlags.Edit);
                    }, true);
                return;
            }

            // Without filters to clear, the tree is searched directly and the canvas is refreshed
            // only when at least one markup node changed hidden state.
            if (FilterSearchResult())
            {
                ((IRefreshView)Redline.Core).DoViewRefresh(_documentContext?.Document, GraphicsUtil.RefreshFlags.Edit);
            }
        }

        /// <summary>
        /// Reports whether the markup, or any of its group ancestors, was hidden by the current
        /// search. A context other than the bound one always gives false. The loop checks the
        /// markup, then its GroupParent, and so on, stopping at the first hit or at a markup with
        /// no AnnotationMarkup parent; a child of a hidden group therefore counts as hidden.
        /// </summary>
        public bool AnnotationIsSearchFiltered(DocumentContext context, AnnotationMarkup annMarkup)
        {
            if (_documentContext != context)
            {
                return false;
            }
            bool ret = false;
            do
            {
                ret = _searchFilteredAnnotations.Contains(annMarkup);
                annMarkup = annMarkup.GroupParent as AnnotationMarkup;
            }
            while (annMarkup != null && !ret);
            return ret;
        }

        /// <summary>
        /// Applies the search text to every markup node under the top-level nodes and returns
        /// whether any markup node changed hidden state. The top-level nodes themselves are never
        /// searched or hidden; one is expanded when a child reports a match and the text is
        /// non-empty.
        /// </summary>
        private bool FilterSearchResult()
        {
            bool didFilter = false;
            bool fullSearch = true;
            var text = _searchBox.Text;
            // Incremental mode: if the new text extends the previous text, nodes already hidden
            // stay hidden without being searched again. For example, typing "wall" after "wal"
            // skips hidden nodes, while going from "wall" back to "wal" searches everything.
            if (string.IsNullOrEmpty(_lastSearch) == false)
            {
                if (text.StartsWith(_lastSearch))
                {
                    fullSearch = false;
                }
            }
      
            foreach (var node in TLView.Nodes)
            {
                foreach (var child in node.Children)
                {
                    if (ProcessSearchNode(child, text, fullSearch, ref didFilter) && string.IsNullOrEmpty(text) == false)
                    {
                        node.SetCollapse(false);
                    }
                }
            }
            // The current text becomes the baseline for the next incremental check, and node
            // positions are rebuilt so hidden nodes no longer take up rows.
            _lastSearch = text;
            TLView.RebuildLocations(true);
            return didFilter;
        }

        /// <summary>
        /// Applies the search to one node and, when it stays visible, to its children. Returns true
        /// when this node or any visible descendant matched the text. pDidFilter is set when a
        /// markup node's hidden state changes, and each such markup's filter state follows its node
        /// through SetAnnotationFilter.
        /// </summary>
        private bool ProcessSearchNode(TLNode pNode, string pText, bool pFullSearch, ref bool pDidFilter)
        {
            var annot = pNode.Tag as AnnotationMarkup;
            // In incremental mode an already hidden node stays hidden, its markup is recorded as
            // filtered again after the earlier Clear, and its children are not visited.
            if (pFullSearch == false && pNode.Hidden)
            {
                if (annot != null)
                {
                    _searchFilteredAnnotations.Add(annot);
                }
                return false;
            }
            // found here is true when Search returns false, so a true value means the node is
            // hidden, not that it matched.
            bool found = !pNode.Search(pText, true);
            if (found && annot != null)
            {
                _searchFilteredAnnotations.Add(annot);
            }
            // Only a change in hidden state marks the search as having filtered, so repeating the
            // same text does not trigger a canvas refresh.
            if (pNode.Hidden != found)
            {
                pNode.Hidden = found;
                if (annot != null)
                {
                    pDidFilter = true;
                    SetAnnotationFilter(annot, found);
                }
            }
            var ret = !found;
            // Children of a hidden node are not searched; they keep their previous hidden flags
            // and are covered by the hidden parent.
            if (pNode.Hidden == false)
            {
                // See if a successful search happened in our children.
                foreach (var child in pNode.Children)
                {
                    found = ProcessSearchNode(child, pText, pFullSearch, ref pDidFilter);
                    if (found)
                    {
                        ret = true;
                        // A node with a matching child is expanded so the match is visible, but
                        // not for empty text, where every node matches and expanding all of them
                        // would undo the user's collapse state.
                        if (string.IsNullOrEmpty(pText) == false)
                        {
                            pNode.SetCollapse(false);
                        }
                    }
                }
            }
            return ret;
        }

        #endregion Implementation

        #region Public Interface

        /// <summary>
        /// Builds the context menu for this dock pane.
        /// </summary>
        public override BBContextMenuStrip BuildContextMenu()
        {
            // The copy and expand items come first, and their Tag must hold the text to copy;
            // OnCopyNode reads it from there.
            var cm = new BBContextMenuStrip();

            // These items are in a seperate group, and should always have a value in their tag.
            _copyNodeMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, "Copy", OnCopyNode);
            _expandCollapseNodeMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrExpand, null, OnExpandCollapseNode);

            cm.Items.AddRange(new ToolStripItem[] {
                _copyNodeMenuItem, 
                _expandCollapseNodeMenuItem
            });

            var mgr = Redline.Core.FeatureManager;

            // Clear Date Menu Item
            _clearDateMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrClearDate, null, OnClearDate);
            // The clear-date item starts hidden; other code decides when to show it.
            _clearDateMenuItem.Visible = false;

            // Create the Layer submenu
            _layerMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureLayer);

            // Create the Measurement Legend submenu
            _addToLegendMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureMarkupLegend, "Legends");

            // Create the Set Status submenu
            _setStatusMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureSetStatus);

            // The set status submenu is registered with the annotation state manager, which is
            // left to fill and update it.
            Revu.Application.AnnotationStateManager.Register(_setStatusMenuItem);

            if (StudioManager.Instance.MarkupAlertManager == null)
            {
                // The view model property is read only for its side effect; the next lines
                // register with MarkupAlertManager and rely on it being non-null after this read.
                _ = StudioManager.Instance.StudioViewModel;
            }

            // Items built with BuildMenuItemAllowInvisible may be hidden by their feature; each
            // BuildSeparator call is given the features of the group above it.
            var alertMenu = mgr["Markup.AlertAttendee"].BuildMenuItemAllowInvisible();

            StudioManager.Instance.MarkupAlertManager.Register(alertMenu);

            cm.Items.AddRange(new ToolStripItem[]
            {
                _clearDateMenuItem,

            new NorraReltripSeparator(), 

                mgr["Markup.Group"].BuildMenuItemAllowInvisible(),
                mgr["Markup.UnGroup"].BuildMenuItemAllowInvisible(),
                mgr["Markup.RemoveFromGroup"].BuildMenuItemAllowInvisible(),
                mgr["Markup.RemoveGroupNesting"].BuildMenuItemAllowInvisible(),
                mgr.BuildSeparator(new[]{ "Markup.Group", "Markup.UnGroup", "Markup.RemoveFromGroup"}),

                mgr["SplitCount"].BuildMenuItemAllowInvisible(),
                mgr["SplitAll"].BuildMenuItemAllowInvisible(), 
                mgr["ResumeCount"].BuildMenuItemAllowInvisible(),
                mgr["MergeCounts"].BuildMenuItemAllowInvisible(),
                mgr.BuildSeparator(new[]{ "SplitCount", "SplitAll"}),

                mgr["Markup.Paint"].BuildMenuItemAllowInvisible(),
                mgr.BuildSeparator(new []{"Markup.Paint"}),

                _layerMenuItem,
                mgr["Markup.ToggleLock"].BuildMenuItem(),
                mgr["View.Hide"].BuildMenuItem(),

                _addToLegendMenuItem,

            new NorraReltripSeparator(),

                mgr["Markup.Reply"].BuildMenuItem(),
                _setStatusMenuItem,
                mgr["Markup.Check"].BuildMenuItemAllowInvisible(),
                mgr["Markup.Uncheck"].BuildMenuItemAllowInvisible(),
                alertMenu,

            new NorraReltripSeparator(),

                mgr["Delete"].BuildMenuItem(),

                mgr["ShowPropertiesTab"].BuildMenuItem()
            });

            return cm;
        }

        /// <summary>
        /// Copies the text stored in the menu item's Tag. Null or empty text is skipped, since
        /// Clipboard.SetText throws for either.
        /// </summary>
        private void OnCopyNode(object sender, EventArgs e)
        {
            var mi = sender as ToolStripMenuItem;
            var text = mi.Tag as string;
            if (string.IsNullOrEmpty(text) == false)
            {
                System.Windows.Forms.Clipboard.SetText(text);
            }
        }

        /// <summary>
        /// Toggles the selected node between collapsed and expanded; with no selection nothing
        /// happens.
        /// </summary>
        private void OnExpandCollapseNode(object sender, EventArgs e)
        {
            if (TLView.SelectedNode != null)
            {
                TLView.SelectedNode.Collapsed = !TLView.SelectedNode.Collapsed;
            }
        }

        /// <summary>
        /// Gets a value indicating if there is at least one selected markup.
        /// </summary>
        /// <returns>True if at least one markup is selected, otherwise false.</returns>
        public bool HasSelectedMarkups()
        {
            if (TLView.SelectedNodes.Any())
                return true;

            // When a markup tool is in the CreateCommit state, it may not yet exist in the view,
            // so a selection made in the canvas may not yet be reflected in the TLView control.
            // With an annot that's in CreateCommit, context.ActiveAnnotations will have a count > 0.
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            // Selection counts from either source: nodes selected in the tree, or active
            // annotations on the document context.
            return context != null && context.ActiveAnnotations != null && context.ActiveAnnotations.Any();
        }

        /// <summary>
        /// Clears all selected markups.
        /// </summary>
        public void ClearSelectedMarkups()
        {
            // Both places that HasSelectedMarkups checks are cleared, so it returns false
            // afterwards.
            TLView.SelectedNodes.Clear();
            
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null && context.ActiveAnnotations != null)
            {
                context.ActiveAnnotations.Clear();
            }
        }

        /// <summary>
        /// Gets the TL view controll.
        /// </summary>
        public TLView TLView { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether we process select/remove events.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if we want to disable events; otherwise, <c>false</c>.
        /// </value>
        public bool DisableEvents { get; set; }

        /// <summary>
        /// The document context we're bound to.
        /// </summary>
        public DocumentContext DocumentContext
        {
            get => _documentContext;
            private set
            {
                // Before switching documents, the tree's root expansion state is saved under the
                // outgoing document's full file name, so it can be restored when that document is
                // bound again; documents with no file name are not saved.
                if (_documentContext != null && _documentContext.Document != null && _documentContext.Document.FullFileName != null)
                {
                    _documentRootNodeExpansionState[_documentContext.Document.FullFileName] = TLView.RootNodeExpansionState;
                }

                _documentContext = value;
            }
        }

        /// <summary>
        /// Gets the user defined list of columns.
        /// </summary>
        /// <value>The columns.</value>
        public List<TLColumn> UserDefinedColumns => _userDefinedColumns;

        /// <summary>
        /// Gets the default list of columns.
        /// </summary>
        /// <value>The default columns.</value>
        public List<TLColumn> DefaultColumns
        {
            get
            {
                // A new list is built on each read, so callers that change it do not affect later
                // reads. The order here is the default column order.
                return new List<TLColumn>()
                {
                    ColumnSubject,
                    ColumnPageLabel,
                    ColumnPageIndex,
                    ColumnLock,
                    ColumnStatus,
                    ColumnChecked,
                    ColumnAuthor,
                    ColumnDate,
                    ColumnDateCreation,
                    ColumnDepth,
                    ColumnRiseDrop,
                    ColumnSlope,
                    ColumnColor,
                    ColumnX,
                    ColumnY,
                    ColumnXCenter,
                    ColumnYCenter,
                    ColumnWidth,
                    ColumnHeight,
                    ColumnComments,
                    ColumnMeasureLength,
                    ColumnMeasureWidth,
                    ColumnMeasureHeight,
                    ColumnMeasureArea,
                    ColumnMeasureWallArea,
                    ColumnMeasureVolume,
                    ColumnMeasureCount,
                    ColumnMeasureMeasurement,
                    ColumnMeasureUnit,
                    ColumnLabel,
                    ColumnSequence,
                    ColumnView3D,
                    ColumnLayer,
                    ColumnLegend,
                    ColumnSpace,
                    ColumnCapture
                };
            }
        }

        /// <summary>
        /// Gets or sets the node that should become selected after a context menu command is executed.
        /// </summary>
        public Annotation RightClickedNodeAnnot { get; set; }

        /// <summary>
        /// Selects the group's node or the group node itself for the specified group member markup.
        /// <para>
        /// If the group member has a non-null group parent node the node
        /// for that group parent is selected. If the argument is null
        /// or there is no group parent node the selection is cleared.
        /// </para>
        /// </summary>
        public void SelectGroupNode(Annotation pGroupMember)
        {
            // A grouped parent selects its own node, a grouped child selects its parent's node,
            // and an ungrouped markup, a null or a non-markup annotation clears the selection.
            if ((pGroupMember != null) && (pGroupMember is AnnotationMarkup))
            {
                AnnotationMarkup annMarkup = pGroupMember as AnnotationMarkup;
                AnnotationMarkup annGroupParent = null;
                if (annMarkup.IsGroupedParent)
                {
                    annGroupParent = annMarkup;
                }
                else if (annMarkup.IsGroupedChild)
                {
                    annGroupParent = annMarkup.GroupParent as AnnotationMarkup;
                }

                if (annGroupParent != null)
                {
                    //loop through each node finding the one with that group tag
                    TLView.SelectedNode = TLView.AutoNodes.FirstOrDefault(x => x.GroupTag == annGroupParent);
                    return;
                }
            }

            TLView.SelectedNode = null;
        }

        /// <summary>
        /// Selects the node which is associated with the annotation.
        /// <para>
        /// If no node is found the selection is cleared.
        /// </para>
        /// </summary>
        public void SelectNodeForAnnotation(Annotation pAnnotation)
        {
            // When a node is found it is selected and scrolled into view.
            TLNode node = FindNode(pAnnotation);
            if (node != null)
            {
                TLView.SelectedNode = node;
                TLView.ScrollToNode(node, true);
            }
        }

        /// <summary>
        /// Gets a list of pairs where the item1 is the column's SerializationKey and item2 is a bool indicating if this column is showing. The list represents all columns, so the list ordering is significant.
        /// </summary>
        public List<Tuple<string, bool>> GetColumnSerializationKeysAndVisibility()
        {
            // Pairs follow the order of TLView.TLColumns and include hidden columns, so the list
            // records both column order and visibility.
            List<Tuple<string, bool>> result = new List<Tuple<string, bool>>();
            foreach (var c in TLView.TLColumns)
            {
                result.Add(new Tuple<string, bool>(c.SerializationKey, c.Visible));
            }
            return result;
        }

        /// <summary>
        /// Gets a tuple of column SerializationKey indicating the primary sort and a bool indicating if that column is sorting in ascending (true) or descending (false) order.
        /// </summary>
        public Tuple<string, bool> PrimarySort
        {
            // Uses the active column's serialization key and the view's sort direction, true
            // meaning ascending.
            get => new Tuple<string, bool>(TLView.ActiveColumn.SerializationKey, TLView.SortDirection);
        }

        /// <summary>
        /// Returns true when the point, after conversion into this pane's client coordinates, lies
        /// inside this.ClientRectangle. Otherwise the wheel is passed to the input manager and false is
        /// returned.
        /// </summary>
        private bool TLViewOnBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel position is given in tree view coordinates; converting it through screen
            // coordinates into this pane's coordinates lets it be tested against the pane's client
            // rectangle.
            Point kludgePoint = TLView.PointToScreen(e.Location);
            kludgePoint = this.PointToClient(kludgePoint);
            if (this.ClientRectangle.Contains(kludgePoint))
            {
                return true;
            }

            // A wheel event outside the pane is passed to the input manager, and false is
            // returned.
            _inputManager.MouseWheel(TLView, e);
            return false;
        }

        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // A wheel event from another control has its position converted from that control's
            // coordinates to the tree view's; a sender that is not a Control is passed on
            // unchanged.
            var control = sender as Control;
            if (control != null)
            {
                // Transform mouse event coordinates to be in the coordinates of the TLView (instead of the coordinates of "control")
                Point locationOnScreen = control.PointToScreen(e.Location);
                Point locationInTLView = TLView.PointToClient(locationOnScreen);
                e = new MouseEventArgs(e.Button, e.Clicks, locationInTLView.X, locationInTLView.Y, e.Delta);
            }

            TLView.DoMouseWheel(TLView, e);
        }

        private void TLViewOnKeyDownExtra(object sender, KeyEventArgs e)
        {
            // Keys from the tree view go to the base class implementation directly, because this
            // class's own key overrides are empty.
            base.OnKeyDown(sender, e);
        }

        private void TLViewOnKeyUpExtra(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }

        /// <summary>
        /// Left empty so key events sent through these overrides are ignored; keyboard handling
        /// reaches the base class only through the tree view's extra key handlers above.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        #endregion Public Interface
    }
}
