/*
 * Builds the toolstrip for the model-table dock tab. It holds a filter toggle, a clear-filters
 * button, a search box with its clear button, and a row of 3D scene controls. BuildToolStrip first
 * creates the filter and search items. It then calls LoadSceneToolStrip, which fills the
 * scene-control fields, and only after that passes every field to the NorraReltrip constructor.
 * Both filter buttons work on the part filter info. UpdateFilterHeaderUI writes that info back to
 * the document context under FILTERS and derives the filter button's color and margin and the
 * clear button's visibility from it. ToolstripPaint draws one shared border around the search box
 * and its clear button.
 */
using DradeZa.Annotations;
using DradeZa.Annotations.Annotation3D;
using DradeZa.Annotations.Annotation3D.Interfaces;
using DradeZa.Annotations.Annotation3D.Types;
using DradeZa.APreferences;
using DradeZa.PDFGraphics3D;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Model3D;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.EventArguments;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Revu.ViewModel.Core.Model.CRUD;
using Mirilix.SmartObject;
using Mirilix.Studio.Client.Core.Utilities.Properties;
using Mirilix.Windows.Tabs.Controls;
using Mirilix.Windows.UI.WinForms.Controls.States;
using Mirilix.Windows.UI.WinForms.Controls.BBPanel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.UI.AnimationUtilities;
using Mirilix.Core.Utilities.Debug;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Locking;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dock.Modal;
using Mirilix.Windows.UI.WinForms.Controls.ColumnHeader;
using Mirilix.Windows.UI.WinForms.Extensions;
using Mirilix.Windows.UI.WinForms.Interfaces;
using Mirilix.Revu.ViewModel.Core.Extensions;
using Mirilix.Revu.ViewModel.Core.Models;
using Mirilix.Windows.Tabs.Model3D.ColumnHeader;
using Mirilix.Windows.Tabs.Model3D.Tree;
using Mirilix.Windows.Tabs.Model3D.Wizard;
using Mirilix.Windows.Tabs.Annotations;
using Mirilix.Windows.Tabs.CrudMarkupsModelTable.Wizard;
using Mirilix.Windows.UI.WinForms.Controls.Native;
using Mirilix.Windows.UI.WinForms.Controls.Native.Forms.ExternalImage;
using Mirilix.Windows.UI.WinForms.Drawing;
using Announcements = Mirilix.Windows.UI.WinForms.Controls.Native.Announcements;
using Mirilix.Core.Utilities.Aspects;
using Mirilix.FeatureFlags.Core;
using Mirilix.Windows.Tabs.Model3D.Wizard.Config;
using System.Windows.Forms.Integration;
using Mirilix.Windows.Tabs.Model3D.Piles;
using Mirilix.Windows.UI.WinForms.Controls.SwitchControl;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.NorraReltrip;
using static Mirilix.Core.Utilities.Analytics;
using Mirilix.Windows.Tabs.Model3D.Fitters;
using DradeZa.ColumnValues;
using System.Linq.Expressions;
using DradeZa.Conversation;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabModelTable : DockTab
    {
        /// <summary>
        /// Builds the toolstrip
        /// </summary>
        public override NorraReltrip BuildToolStrip()
        {
            // The right margin set here is EXPORT_SPACING. UpdateFilterHeaderUI rebuilds this same
            // Padding and changes the right side to 0 while filtering is active, so the
            // clear-filters button then sits against this button. Keep both places in step when
            // changing the spacing.
            _filterButton = new NorraReltripButton(
                null,
                "Filter",
                CoreLoc.Translated.StrFilterList)
            {
                ToolTipText = null,
                UseBoldFont = true,
                AutoToolTip = false,
                CustomBackColor = BBTheme.Theme.DarkOrangeColor2,
                Margin =
                    new Padding(
                        FormsUtil.ScaleUIHiRes(FILTER_LIST_SPACING), 0,
                        FormsUtil.ScaleUIHiRes(EXPORT_SPACING), 0)
            };
            // The toggle runs in this order: read the filter info, empty the search box, flip
            // FilteringEnabled, push the state into the header UI, rebuild the part list, then
            // refresh the view. Running UpdateFilterHeaderUI before RebuildPartList means the
            // stored filter info and TLView.FilterEnabled are already current when the list is
            // rebuilt.
            _filterButton.Click += (sender, e) =>
            {
                // This call also runs when _documentContext is null. UpdateFilterHeaderUI checks
                // both the context and the info for null, so it still runs safely below.
                var filterInfo = GetPartFilterInfo(_documentContext);
                // Setting Text raises TextChanged, which runs SearchBoxTextChanged. Clearing
                // happens only when there is text, so an empty box does not fire that handler
                // again.
                if (!string.IsNullOrEmpty(_searchBox.Text))
                {
                    _searchBox.Text = string.Empty;
                }

                // With no document context the toggle is skipped. UpdateFilterHeaderUI then sees
                // the null context and turns the filter UI off.
                if (_documentContext != null)
                {
                    filterInfo.FilteringEnabled = !filterInfo.FilteringEnabled;
                    // This value is only provisional. UpdateFilterHeaderUI overwrites
                    // TLView.FilterEnabled with FilteringEnabled && !FilterAll. For example,
                    // FilteringEnabled true with FilterAll true is set to true here and then to
                    // false there.
                    TLView.FilterEnabled = filterInfo.FilteringEnabled;
                    if (filterInfo.FilteringEnabled)
                    {
                        // Tracked only when filtering is switched on, not when it is switched off.
                        Analytics.EventTrack(AnalyticsCategory.UI, "EnableModelTreeFilter");
                    }
                }

                UpdateFilterHeaderUI(filterInfo);

                RebuildPartList(_documentContext);
                // The null-conditional passes a null document when there is no context.
                Redline.Core.DoViewRefresh(_documentContext?.Document);
            };

            // This button shows only its "Trash" image, with the first argument as tooltip. Its
            // starting visibility copies TLView.FilterEnabled at build time. After that,
            // UpdateFilterHeaderUI shows it only while filtering is active.
            _clearFilters = new NorraReltripButton(
                CoreLoc.Translated.StrClearFilters,
                "Trash",
                "")
            {
                AutoToolTip = true,
                Visible = TLView.FilterEnabled,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                UseCustomBackColor = true,
                CustomBackColor = BBTheme.Theme.DarkOrangeColor2,
                Margin = new Padding(0, 0, FormsUtil.ScaleUIHiRes(EXPORT_SPACING), 0),
            };
            // Does nothing without a document context. It clears the column filters but does not
            // call UpdateFilterHeaderUI, so the filter button's color and margin, this button's
            // visibility and the stored FILTERS data are not updated here.
            _clearFilters.Click += (sender, e) =>
            {
                if (_documentContext != null)
                {
                    var filterInfo = GetPartFilterInfo(_documentContext);
                    filterInfo.Clear();
                    // Enabled follows HasFilteredColumns, so the button disables itself once the
                    // cleared info reports no filtered columns.
                    _clearFilters.Enabled = filterInfo.HasFilteredColumns;
                    RebuildPartList(_documentContext);
                    Redline.Core.DoViewRefresh(_documentContext.Document);
                }
            };

            // The same margin goes to the search box and to the clear-search button, so the two
            // line up. ToolstripPaint then draws a single border around both.
            int searchBoxMargin = FormsUtil.ScaleUIHiRes(6) + DockTabSearchBoxHelper.SearchBoxBorderMargin;
            _searchBox = new NorraReltripTextBox();
            var searchBoxHelper = new DockTabSearchBoxHelper();
            searchBoxHelper.InitSearchBox(_searchBox, searchBoxMargin);
            // The handler is attached after InitSearchBox. Any text change made during
            // initialisation therefore does not reach SearchBoxTextChanged.
            _searchBox.TextChanged += SearchBoxTextChanged;

            _clearSearchButton = new NorraReltripButton(
                Windows.Properties.Resources.StrClearSearch,
                "Delete",
                "");
            // Wires the clear-search button to _searchBox, using the same margin as the box.
            DockTabSearchBoxHelper.InitClearSearchButton(_clearSearchButton, _searchBox, searchBoxMargin);

            // This must run before the NorraReltrip is constructed below. It assigns every
            // scene-control field passed to that constructor, and without it those arguments would
            // be null.
            LoadSceneToolStrip();

            // The argument order is the left-to-right order of the items on the strip. The search
            // box must come directly before its clear button for the border drawn in
            // ToolstripPaint to enclose both.
            NorraReltrip toolStrip = new NorraReltrip(
                _toolStripDropDown3DModelTree,
                _searchBox,
                _clearSearchButton,
                _filterButton,
                _clearFilters,
                _homeView,
                _viewListComboBox,
                _toolStripSplitButtonPlayPause,
                new NorraReltripSeparator(),
                _toolStripDropDownButtonNavigate,
                _toolStripButtonProjectionType,
                _toolStripDropDownButtonRenderMode,
                _toolStripDropDownButtonLighting,
                _toolStripDropDownButtonBackgroundColor,
                _toolStripSplitButtonCrossSectionToggle,
                _toolStripButtonTransformToggle)
            {
                GripStyle = ToolStripGripStyle.Hidden
            };
            // Paints the combined search-box border each time the toolstrip paints.
            toolStrip.Paint += ToolstripPaint;

            // make the searchbox look like a search box
            if (_searchBox.TextBox.Parent != null)
            {
                // This block runs after the toolstrip is built, when the hosted text box can have
                // a parent. Without a parent the search styling is skipped. HideTextBoxOnDisabled
                // is turned off so the box stays visible when disabled.
                _searchBox.BBTextBox.HideTextBoxOnDisabled = false;
                TextBoxSearch.ConvertToSearchBox(_searchBox.TextBox);
            }

            if (!Editable)
            {
                // Tabs that are not editable keep the view list but cannot manage views in it.
                _viewListComboBox.CanManageViews = false;
            }

            // A click on the toolstrip itself gives keyboard focus back to TLView if it does not
            // already have it.
            toolStrip.Click += (sender, e) =>
            {
                if (!TLView.Focused)
                {
                    TLView.Focus();
                }
            };

            return toolStrip;
        }

        /// <summary>
        /// Filtering counts as active only with a document context and non-null info,
        /// FilteringEnabled true and FilterAll false. For example, enabled with FilterAll false is
        /// active: the filter button gets its custom back color and a 0 right margin, and the clear
        /// button becomes visible. Any null input turns all of that off, including
        /// TLView.FilterEnabled.
        /// </summary>
        private void UpdateFilterHeaderUI(MarkupTabFilterInfo pMarkupFilterInfo)
        {
            bool filterActive = false;
            if (_documentContext != null && pMarkupFilterInfo != null)
            {
                // The info is saved back to the document context under FILTERS on every call where
                // both are present, so later reads see the toggled state.
                _documentContext.SetData(FILTERS, pMarkupFilterInfo);
                filterActive = pMarkupFilterInfo.FilteringEnabled && !pMarkupFilterInfo.FilterAll;
            }

            TLView.FilterEnabled = filterActive;
            if (_filterButton != null)
            {
                _filterButton.UseCustomBackColor = filterActive;
                _filterButton.Margin =
                    new Padding(
                        FormsUtil.ScaleUIHiRes(FILTER_LIST_SPACING), 0,
                        FormsUtil.ScaleUIHiRes(filterActive ? 0 : EXPORT_SPACING), 0);
            }

            if (_clearFilters != null)
            {
                _clearFilters.Visible = filterActive;
                // A null info disables the clear button. Otherwise Enabled follows whether any
                // column filters exist, independent of visibility.
                _clearFilters.Enabled = pMarkupFilterInfo?.HasFilteredColumns ?? false;
            }
        }

        /// <summary>
        /// The border rectangle starts at the search box's top-left corner and is as wide as the
        /// search box plus the clear button. This relies on the clear button sitting directly to
        /// the right of the box and using the box's height.
        /// </summary>
        private void ToolstripPaint(object sender, PaintEventArgs e)
        {
            Rectangle bounds = new Rectangle(
                _searchBox.Bounds.Left,
                _searchBox.Bounds.Top,
                _searchBox.Width + _clearSearchButton.Width,
                _searchBox.Height);
            // Counts as focused if either the inner TextBox or its host item has focus, so the
            // border highlights in both cases.
            bool focused = _searchBox.TextBox.Focused || _searchBox.Focused;

            DockTabSearchBoxHelper.DrawSearchBoxBorder(bounds, _searchBox.BBTextBox.Enabled, focused, e);
        }

        /// <summary>
        /// Creates every 3D scene control and stores it in a field for BuildToolStrip to place. The
        /// three annotation menu items take their checked state from Keg when they are built. The
        /// method ends by selecting the first navigation mode, so the viewer starts with a mode
        /// already chosen.
        /// </summary>
        private void LoadSceneToolStrip()
        {
            _viewListComboBox = new NorraReltripView3DDropDown(_messageManager);

            List<ToolStripItem> animationItems = new List<ToolStripItem>();
            // The animation modes are listed in the play button's drop-down. Clicking the button
            // face itself runs OnPlayPause.
            animationItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrRotate, null, OnAnitmationRotate));
            animationItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCycleViews, null, OnAnitmationCycleViews));
            _toolStripSplitButtonPlayPause = new NorraReltripSplitButton(
                CoreLoc.Translated.StrPlay, "Play", CoreLoc.Translated.StrPlay);
            _toolStripSplitButtonPlayPause.ButtonClick += OnPlayPause;
            _toolStripSplitButtonPlayPause.DropDownItems.AddRange(animationItems.ToArray());
            _toolStripSplitButtonPlayPause.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _toolStripSplitButtonPlayPause.Enabled = true;

            _homeView = new NorraReltripButton(
                CoreLoc.Translated.StrDefaultView,
                "DefaultView",
                OnDefaultView,
                CoreLoc.Translated.StrDefaultView);
            _homeView.DisplayStyle = ToolStripItemDisplayStyle.Image;

            List<ToolStripItem> ddItems = new List<ToolStripItem>();
            ddItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrShowAllParts, null, OnPartsShowAll));
            ddItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrResetAllParts, null, OnPartsReset));
            ddItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFitModel, null, OnFitModelVisible));
            ddItems.Add(new NorraReltripSeparator());
            ddItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrSetSelectionColors, null, OnSetSelectionColors));

            _toolStripMenuItemShowMarkupIndicators = new NorraReltripMenuItem(CoreLoc.Translated.StrMarkupIndicators, null, OnShowMarkupIndicator);
            // The checked state is read from Keg once, here, when the menu is built.
            _toolStripMenuItemShowMarkupIndicators.Checked = Keg.Annotation3DShowMarkupIndicators;
            _toolStripMenuItemAutohideOcclusions = new NorraReltripMenuItem(CoreLoc.Translated.StrAutohideOcclusions, null, OnAutohideOcclusions);
            _toolStripMenuItemAutohideOcclusions.Checked = Keg.Annotation3DAutohideOcclusions;
            _toolStripMenuItemZoomOnSelection = new NorraReltripMenuItem(CoreLoc.Translated.StrZoomOnSelection, null, OnZoomOnSelection);
            _toolStripMenuItemZoomOnSelection.Checked = Keg.Annotation3DZoomOnSelection;
            ddItems.Add(_toolStripMenuItemShowMarkupIndicators);
            ddItems.Add(_toolStripMenuItemAutohideOcclusions);
            ddItems.Add(_toolStripMenuItemZoomOnSelection);

            ddItems.Add(new NorraReltripSeparator());
            ddItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFitToWindow, null, OnFitToWindow));
            ddItems.Add(new NorraReltripSeparator());
            // The Columns item is created with no sub-items. AllowMultiSelect lets several of its
            // entries be checked at once.
            _toolStripMenuItemColumns = new NorraReltripMenuItem(CoreLoc.Translated.StrColumns, "Columns")
            {
                AutoToolTip = false,
                AllowMultiSelect = true,
            };
            ddItems.Add(_toolStripMenuItemColumns);

            _toolStripMenuItemSummary = new NorraReltripMenuItem(CoreLoc.Translated.StrSummary, "Summary")
            {
                Tag = ViewModePolicy.Light,
                AutoToolTip = false,
            };
            // Export to CSV is reached only through the Summary sub-menu.
            _toolStripMenuItemSummary.DropDownItems.Add(CoreLoc.Translated.StrExportToCSV, null, OnExportToCSV);
            ddItems.Add(_toolStripMenuItemSummary);

            _toolStripDropDown3DModelTree = new NorraReltripDropDownButton(CoreLoc.Translated.Str3DModelTree)
            {
                UseBoldFont = true,
            };
            // All of the above goes into the bold "3D model tree" drop-down, which is the first
            // item on the toolstrip.
            _toolStripDropDown3DModelTree.DropDown.Items.AddRange(ddItems.ToArray());

            // Every navigation item shares the OnNavigate handler and carries its BB3DNavigateType
            // in Tag, which is what tells them apart. The list order matters: the final call in
            // this method selects index 0, Rotate. The button's starting image is "_3DSpin".
            _toolStripDropDownButtonNavigate = new NorraReltripDropDownButton(
                CoreLoc.Translated.Str3DNavigation,
                "_3DSpin",
                new ToolStripItem[]
                {
                    BuildMenuItemNavigate(CoreLoc.Translated.StrRotate, "_3DRotate", BB3DNavigateType.Rotate),
                    BuildMenuItemNavigate(CoreLoc.Translated.StrSpin, "_3DSpin", BB3DNavigateType.Spin),
                    BuildMenuItemNavigate(CoreLoc.Translated.StrFeaturePan, "_3DPan", BB3DNavigateType.Pan),
                    BuildMenuItemNavigate(CoreLoc.Translated.StrToolStripZoom, "_3DZoom", BB3DNavigateType.Zoom),
                    BuildMenuItemNavigate(CoreLoc.Translated.StrCamera, "_3DCamera", BB3DNavigateType.Camera),
                    BuildMenuItemNavigate(CoreLoc.Translated.StrFeatureSelect, "_3DSelect", BB3DNavigateType.Select),
                },
                "");
            _toolStripDropDownButtonNavigate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _toolStripButtonProjectionType = new NorraReltripButton(
                CoreLoc.Translated.StrSwitchToPerspective,
                "_3DPerspective",
                OnPerspectiveSwitch,
                CoreLoc.Translated.StrSwitchToPerspective);
            _toolStripButtonProjectionType.DisplayStyle = ToolStripItemDisplayStyle.Image;

            List<ToolStripItem> renderModeItems = new List<ToolStripItem>();
            // Each render-mode item is built from a label and a RenderMode3D value. The separator
            // divides the first six modes from the rest.
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrLineStyleSolid, RenderMode3D.RenderModeEnum.Artwork));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparent, RenderMode3D.RenderModeEnum.Transparent));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
            renderModeItems.Add(new NorraReltripSeparator());
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
            renderModeItems.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));
            _toolStripDropDownButtonRenderMode =
                new NorraReltripDropDownButton(
                    CoreLoc.Translated.StrRenderMode,
                    "_3DRenderMode",
                    renderModeItems.ToArray(),
                    CoreLoc.Translated.StrRenderMode);
            _toolStripDropDownButtonRenderMode.DisplayStyle = ToolStripItemDisplayStyle.Image;

            List<ToolStripItem> lightingItems = new List<ToolStripItem>();
            // Each lighting item is built from a label and a Lighting3D value. The separator sets
            // the None entry apart from the lighting schemes.
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrArtwork, Lighting3D.Lighting3DEnum.None));
            lightingItems.Add(new ToolStripSeparator());
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBlendModeNone, Lighting3D.Lighting3DEnum.Scene));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrWhite, Lighting3D.Lighting3DEnum.White));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrDay1, Lighting3D.Lighting3DEnum.Day));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBright, Lighting3D.Lighting3DEnum.Bright));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrPrimaryColor, Lighting3D.Lighting3DEnum.Cool));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrNight, Lighting3D.Lighting3DEnum.Night));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBlue, Lighting3D.Lighting3DEnum.Blue));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrRed, Lighting3D.Lighting3DEnum.Red));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrCube, Lighting3D.Lighting3DEnum.Cube));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrCADOptimized, Lighting3D.Lighting3DEnum.CADOptimized));
            lightingItems.Add(BuildMenuItemLighting(CoreLoc.Translated.StrHeadlamp, Lighting3D.Lighting3DEnum.Headlamp));
            _toolStripDropDownButtonLighting =
                new NorraReltripDropDownButton(
                    CoreLoc.Translated.StrLighting,
                    "_3DLighting",
                    lightingItems.ToArray(),
                    CoreLoc.Translated.StrLighting);
            _toolStripDropDownButtonLighting.DisplayStyle = ToolStripItemDisplayStyle.Image;

            // This background color picker offers no eyedropper and no transparent choice. A
            // selection is reported to OnBackColorSelected.
            _toolStripDropDownButtonBackgroundColor = new NorraReltripColorPicker(CoreLoc.Translated.StrBackgroundColor);
            _toolStripDropDownButtonBackgroundColor.ShowEyeDropper = false;
            _toolStripDropDownButtonBackgroundColor.AllowTransparent = false;
            _toolStripDropDownButtonBackgroundColor.SelectedColorChanged += OnBackColorSelected;

            var ddItems2 = new List<ToolStripItem>();

            // The cross-section menu item and the split button's face below both call
            // OnSectionPlaneToggle, so they do the same thing.
            _toolStripMenuItemCrossSectionToggle = new NorraReltripMenuItem(
                CoreLoc.Translated.StrShowCrossSection,
                "_3DCrossSectionOff",
                OnSectionPlaneToggle);
            ddItems2.Add(_toolStripMenuItemCrossSectionToggle);
            _toolStripMenuItemSectionBoxToggle = new NorraReltripMenuItem(
                CoreLoc.Translated.StrShowSectionBox,
                "_3DSectionBoxOff",
                OnSectionBoxToggle);
            ddItems2.Add(_toolStripMenuItemSectionBoxToggle);
            ddItems2.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrAlignCamaraWithCuttingPlane, null, OnCrossSectionAlignCamara));

            _toolStripSplitButtonCrossSectionToggle = new NorraReltripSplitButton(
                CoreLoc.Translated.StrShowCrossSection, "_3DCrossSectionOff", CoreLoc.Translated.StrShowCrossSection);
            // Clicking the button face toggles the section plane. The arrow opens the menu built
            // from ddItems2.
            _toolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionPlaneToggle;
            _toolStripSplitButtonCrossSectionToggle.DropDownItems.AddRange(ddItems2.ToArray());
            _toolStripSplitButtonCrossSectionToggle.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _toolStripSplitButtonCrossSectionToggle.Enabled = true;

            _toolStripButtonTransformToggle = new NorraReltripButton(
                CoreLoc.Translated.StrTransform,
                "_3DTransformerOff",
                OnTransformToggle,
                CoreLoc.Translated.StrTransform);
            _toolStripButtonTransformToggle.DisplayStyle = ToolStripItemDisplayStyle.Image;

            // Passes the first navigation item as sender with null event args. OnNavigate
            // therefore receives the same sender as on a real click of that item.
            OnNavigate(_toolStripDropDownButtonNavigate.DropDownItems[0], null);
        }

        /// <summary>
        /// Builds one navigation menu item that uses the shared OnNavigate handler, storing
        /// pNavigateType in Tag.
        /// </summary>
        private NorraReltripMenuItem BuildMenuItemNavigate(string pText, string pImageName, BB3DNavigateType pNavigateType)
        {
            return new NorraReltripMenuItem(pText, pImageName, OnNavigate)
            {
                Tag = pNavigateType
            };
        }
    }
}
