/*
 * Collects a measurement type, a cell name and a set of column filters for a link, and exposes
 * them through MeasureType, CellName and Filters once OK is accepted. On load the measure combo
 * box is filled from NorveRelAPIManager.PrimaryMeasureTypes, and the context menu gets one
 * category item per NorveRelAPIManager.FilterData key, each holding the sorted values as leaves.
 * Picking a leaf writes "Key: value" into the active LinkFilterSelector, stores the category item
 * in that selector's Tag, hides the category in the menu, and appends a new "and" selector while
 * categories remain. DoSelection, ClearFilter and the filter-only rebuild all rely on those Tag
 * links to show or re-hide categories. When the revu side is running, a timer polls for modified
 * XML and rebuilds only the filter menu, keeping the selections already made.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Office;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.SelraTra
{
    /// <summary>
    /// Class for Link Dialog
    /// </summary>
    public class DialogCreateNewLink : Form
    {
        /// <summary>
        /// Set when the constructor receives a non-blank cell name. The name box is then read-only,
        /// and neither the OK handler nor the measure-type handler generates or validates a name.
        /// </summary>
        private bool _isCellNamedAlready = false;
        /// <summary>
        /// Together with _existingLinkItem, makes Load preselect the stored measure type and replay
        /// the stored filters.
        /// </summary>
        private bool _editMode = false;
        /// <summary>
        /// True between the menu's Opened and Closed events. It is the only gate that decides
        /// whether mouse-wheel events are turned into key presses.
        /// </summary>
        private bool _isContextMenuOpen = false;
        /// <summary>
        /// The selector that the next leaf click writes into. DoSelection, ClearFilter and
        /// AddExistingFilterSelection set it.
        /// </summary>
        private LinkFilterSelector _activeFilterSelector = null;
        /// <summary>
        /// Category item of the latest selection. SetFilterDisplay reads its color and checkmark
        /// flags to decide how the selector is drawn.
        /// </summary>
        private ToolStripMenuItem _activeFilterMenuItem = null;
        /// <summary>
        /// Category item that DoSelection made visible so its own selector can pick it again. The
        /// Closed handler hides it again unless a leaf click or ClearFilter cleared this field
        /// first.
        /// </summary>
        private ToolStripMenuItem _pendingHiddenMenuItem = null;
        /// <summary>
        /// Read only during Load, so LoadExistingLinkData has to be called before the form is shown
        /// to have any effect.
        /// </summary>
        private BbLiveLinkItem _existingLinkItem = null;
        /// <summary>
        /// Orders each category's values before they become menu leaves.
        /// </summary>
        private AlphaNumericStringComparer _comparer;
        /// <summary>
        /// Created in Load as a regular-style copy of the combo box's designer font. This form owns
        /// it and disposes it in Dispose.
        /// </summary>
        private Font _fontRegular;
        /// <summary>
        /// The combo box's own designer font, reused to restore the italic placeholder look. It is
        /// not created or disposed by this code.
        /// </summary>
        private Font _fontItalics;

        /// <summary>
        /// Owns the context menu and the timer, so disposing it in Dispose releases both.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button buttonCancel;
        private CursorLockedComboBox comboBoxMeasureType;
        private Button buttonOK;
        private TextBox textBoxCellName;
        private Label labelSubject;
        private Label labelCellName;
        private FlowLayoutPanel flowLayoutPanelMeasureFilters;
        private ContextMenuStrip contextMenuStripFilters;
        /// <summary>
        /// The designer-created first selector. Its ZeroMode flag reports whether any filter
        /// categories exist.
        /// </summary>
        private LinkFilterSelector linkFilterSelectorOne;
        private PassThroughPanel panelDropDownEdge;
        /// <summary>
        /// Ticks every 500 ms once started in Load, and stops for good at the first detected XML
        /// change.
        /// </summary>
        private Timer timerFiltersRefresh;

        /// <summary>
        /// Measure Type
        /// </summary>
        internal string MeasureType
        {
            // This can return the placeholder StrMeasurement text, which CheckOkEnable treats as
            // no selection.
            get { return this.comboBoxMeasureType.Text; }
        }

        /// <summary>
        /// Cell Name
        /// </summary>
        internal string CellName
        {
            // Returns the raw text. buttonOK_Click strips the spaces before it checks or sets the
            // name.
            get { return this.textBoxCellName.Text; }
        }

        /// <summary>
        /// Filters
        /// </summary>
        internal Dictionary<string, string> Filters
        {
            // Builds a new dictionary on each read by walking the selectors in panel order. It
            // maps internal column keys to filter values.
            get
            {
                Dictionary<string, string> tFilterData = new Dictionary<string, string>();

                try
                {
                    // Each control is cast to LinkFilterSelector; a control of any other type
                    // makes the cast throw, which the catch below turns into a log entry.
                    foreach (LinkFilterSelector tLFS in this.flowLayoutPanelMeasureFilters.Controls)
                    {
                        // Only a filled selector counts, meaning one whose display string was
                        // built as "Key: value" and so contains a colon. The trailing blank "and"
                        // selector is skipped.
                        if (tLFS != null && !string.IsNullOrEmpty(tLFS.FilterDisplayString) && tLFS.FilterDisplayString.Contains(":") &&
                            tLFS.FilterKey != null && tLFS.FilterData != null)
                        {
                            // Maps a localized column name back to its internal key. The result is
                            // written into the selector itself, so the selector holds the internal
                            // key from then on.
                            if (ExcelUtil.IntlColumnReverseLookup.ContainsKey(tLFS.FilterKey))
                            {
                                tLFS.FilterKey = ExcelUtil.IntlColumnReverseLookup[tLFS.FilterKey];
                            }

                            // Undoes AddExistingFilterSelection: the localized blank marker
                            // becomes an empty string again.
                            if (tLFS.FilterData == CoreLoc.Translated.FilterBlank)
                            {
                                tLFS.FilterData = "";
                            }

                            // A second selector with the same key makes Add throw. The catch then
                            // ends the loop, keeping the entries added before it.
                            tFilterData.Add(tLFS.FilterKey, tLFS.FilterData);
                        }
                    }
                }
                catch (System.Exception tEx)
                {
                    // Logs the error instead of rethrowing it, so callers get a partial dictionary
                    // rather than an exception.
                    NorveRelAPIManager.log.Err("Filters", "Error transferring filter data from Create Link process", tEx);
                }

                // Empty when no selector is filled, and partial when an exception stopped the loop
                // early.
                return tFilterData;
            }
        }

        /// <summary>
        /// Constructor for Create New Link Dialog
        /// </summary>
        /// <param name="cName"></param>
        /// <param name="pEditMode"></param>
        public DialogCreateNewLink(string cName, bool pEditMode)
        {
            // Must run first, because every line after it uses the designer-created controls.
            InitializeComponent();
            // This sets the title to StrCreateLink, which edit mode overwrites just below, so the
            // order matters.
            this.LocalizeTextContent();
            this._comparer = new AlphaNumericStringComparer();

            // A null, empty or whitespace name leaves the box editable, and
            // comboBoxMeasureType_SelectedIndexChanged then suggests a name.
            if (!string.IsNullOrWhiteSpace(cName))
            {
                this.textBoxCellName.Text = cName;
                this.textBoxCellName.ReadOnly = true;
                this._isCellNamedAlready = true;
            }

            if (pEditMode)
            {
                // Set after LocalizeTextContent so the edit title replaces the create title.
                this.Text = CoreLoc.Translated.StrEditLink;
                this._editMode = true;
            }

            // The menu's mouse wheel is hooked here in code rather than in InitializeComponent.
            this.contextMenuStripFilters.MouseWheel += ContextMenuStripFilters_MouseWheel;
        }

        /// <summary>
        /// Sets text values to localized strings
        /// </summary>
        private void LocalizeTextContent()
        {
            this.labelCellName.Text = CoreLoc.Translated.StrCellNameColon;
            this.buttonCancel.Text = CoreLoc.Translated.StrCancel;
            this.Text = CoreLoc.Translated.StrCreateLink;
            this.buttonOK.Text = CoreLoc.Translated.StrOK1;
            // Puts the placeholder into the combo box. CheckOkEnable keeps OK disabled while this
            // text is shown.
            this.comboBoxMeasureType.Text = CoreLoc.Translated.StrMeasurement;
            this.labelSubject.Text = CoreLoc.Translated.StrTotalColon;
        }

        /// <summary>
        /// Store the existing link data to be shown in edit mode
        /// </summary>
        internal void LoadExistingLinkData(BbLiveLinkItem pItem)
        {
            // Only stores the item. Load does the actual replay, and only in edit mode.
            this._existingLinkItem = pItem; 
        }

        /// <summary>
        /// Load event function for the dialog
        /// </summary>
        private void DialogCreateNewLink_Load(object sender, EventArgs e)
        {
            try
            {
                // The designer font is taken as the italic placeholder font, and a regular-style
                // copy is derived from it for real selections.
                this._fontItalics = this.comboBoxMeasureType.Font;
                this._fontRegular = new Font(this._fontItalics, FontStyle.Regular);
                // Enables the combo box at the start of Load.
                this.comboBoxMeasureType.Enabled = true;

                // add color menu renderer to menu strip
                this.contextMenuStripFilters.Renderer = new FilterMenuRender();

                // If the XML already holds changes, the filter data is augmented synchronously
                // before the menu is built. Otherwise the timer keeps polling and rebuilds the
                // menu later.
                if (NorveRelAPIManager.IsRevuRunning)
                {
                    //If XML changes exist that haven't made it into the APIManager structures...
                    if (ExcelUtil.WasXmlModified())
                    {
                        //force an update and refresh.
                        NorveRelAPIManager.AugmentLiveFilterData();
                    }
                    //else, start the timer until XML updates exist...
                    else
                    {
                        // Polling starts only when revu is running and no change was found yet.
                        // timerFiltersRefresh_Tick stops it.
                        this.timerFiltersRefresh.Start();
                    }
                }

                // The full build adds both the measure types and the filter menu. It must happen
                // before the edit replay, which searches these items.
                this.PopulateTopicAndFilterComboBoxes(false);
                // The combo box still shows the placeholder at this point, so OK starts disabled
                // unless edit mode selects a type below.
                this.CheckOkEnable();

                // handle edit link data
                if (this._editMode && _existingLinkItem != null)
                {
                    // Drops the placeholder styling before a real measure type is selected.
                    this.comboBoxMeasureType.ForeColor = SystemColors.WindowText;
                    this.comboBoxMeasureType.Font = this._fontRegular;
                    // The stored measure type is internal, and IntlColumnLookup gives its display
                    // form. A missing key throws, and the catch below then skips the filter
                    // replay. A text with no match makes FindString return -1, which clears the
                    // selection. A successful selection raises SelectedIndexChanged, which may
                    // suggest a cell name.
                    this.comboBoxMeasureType.SelectedIndex = this.comboBoxMeasureType.FindString(ExcelUtil.IntlColumnLookup[_existingLinkItem.MeasureType]);

                    // Each stored filter goes into the panel's last selector. Each successful
                    // replay appends a fresh blank selector for the next filter while categories
                    // remain.
                    foreach (string tKey in _existingLinkItem.Filters.Keys)
                    {
                        this.AddExistingFilterSelection(tKey, this._existingLinkItem.Filters[tKey]);
                    }
                }

                // Layout adjustment after the texts are set, because localized strings change the
                // control widths.
                FormAdjustment.AlignFormControlsToLeft(new Control[] { this.labelCellName, this.textBoxCellName });
                FormAdjustment.AdjustFormControlsToRight(new Control[] { this.buttonOK, this.buttonCancel });
            }
            catch (Exception tEx)
            {
                // Any failure in Load is only logged, and the dialog still opens with whatever was
                // populated.
                NorveRelAPIManager.log.Err("", "Error generating selection criteria from PDF markup lists", tEx);
            }
        }

        /// <summary>
        /// Handle the timer.
        /// </summary>
        private void timerFiltersRefresh_Tick(object sender, EventArgs e)
        {
            //If the XML was modified since the last check.
            if (ExcelUtil.WasXmlModified())
            {
                // Stopped at the first detected change, whatever the augment call returns. At most
                // one timer-driven rebuild can happen, and only when the augment call reports new
                // data. The rebuild passes true, so the measure types are left alone and only the
                // filters are refreshed.
                this.timerFiltersRefresh.Stop();
                //Only refresh when the APIManager found more filter data.
                if (NorveRelAPIManager.AugmentLiveFilterData())
                {
                    //Called with the pFiltersOnly boolean set to true... this way they can not change their mind about using
                    //different measurement types... just change the filters on their existing measurement type.
                    this.PopulateTopicAndFilterComboBoxes(true);
                }
                //Otherwise... data will be the same.
            }
        }

        /// <summary>
        /// populate DropDowns
        /// </summary>
        private void PopulateTopicAndFilterComboBoxes(bool pFiltersOnly)
        {
            // With pFiltersOnly false, this adds the measure types and builds the filter menu.
            // With true, it clears and rebuilds the menu, then points each selector at the new
            // item of its held category.
            try
            {
                // With no filter data at all, this shows a message, logs it and returns, leaving
                // both lists unpopulated.
                if (NorveRelAPIManager.FilterData == null)
                {
                    MessageBox.Show(CoreLoc.Translated.ErrStrFailedToOpenFiles);
                    NorveRelAPIManager.log.Err("", CoreLoc.Translated.ErrStrFailedToOpenFiles, null);
                    return;
                }

                //First time we will add our builtin measurement types.  When we refresh filters we will skip this stuff.
                if (!pFiltersOnly)
                {
                    // Each primary measure type is shown in its localized form when
                    // IntlColumnLookup has one, and otherwise under its raw name.
                    foreach (string tMeasure in NorveRelAPIManager.PrimaryMeasureTypes)
                    {
                        if (ExcelUtil.IntlColumnLookup.ContainsKey(tMeasure))
                        {
                            this.comboBoxMeasureType.Items.Add(
                                ExcelUtil.IntlColumnLookup[tMeasure]);
                        }
                        else
                        {
                            this.comboBoxMeasureType.Items.Add(tMeasure);
                        }
                    }
                }

                // The menu and every category item take the width of the first selector's text
                // box, so the menu lines up under the selectors.
                int tiWidth = this.linkFilterSelectorOne.TextBoxWidth;
                if (this.contextMenuStripFilters.Width != tiWidth)
                {
                    this.contextMenuStripFilters.MinimumSize = new Size(tiWidth, 0);
                    this.contextMenuStripFilters.Width = tiWidth;
                }

                //When we refresh, clear the existing filter menu items first and recreate them.
                if (pFiltersOnly)
                {
                    // Drops the old category items. Selectors still point at them through Tag
                    // until the loop at the end of this method re-points them.
                    this.contextMenuStripFilters.Items.Clear();
                }

                // if there are any filter data
                if (NorveRelAPIManager.FilterData.Keys.Count > 0)
                {
                    // ZeroMode is false when at least one category exists, and is set to true in
                    // the else branch when none do.
                    linkFilterSelectorOne.ZeroMode = false;

                    foreach (string tKey in NorveRelAPIManager.FilterData.Keys)
                    {
                        List<ToolStripMenuItem> tLeaves = new List<ToolStripMenuItem>();
                        // Copies the list so the sort below does not reorder the list held in
                        // FilterData.
                        List<string> tFilterValues = new List<string>(NorveRelAPIManager.FilterData[tKey]);

                        // Uses the alphanumeric comparer for the menu order.
                        tFilterValues.Sort(_comparer);

                        bool tIsCheckmarkType = false;
                        // A category is treated as a color category when its key is "Color" or its
                        // localized equivalent.
                        bool tIsColorType = tKey == "Color" || tKey == CoreLoc.Translated.StrColor;

                        // A category counts as a checkmark type only if it contains both a checked
                        // and an unchecked value, in either language. A category with only one of
                        // them stays plain text.
                        if (tFilterValues.Contains("Checked") || tFilterValues.Contains(CoreLoc.Translated.STR_Checked))
                        {
                            if (tFilterValues.Contains("Unchecked") || tFilterValues.Contains(CoreLoc.Translated.STR_Unchecked))
                            {
                                tIsCheckmarkType = true;
                            }
                        }

                        //Create the child menu items for each possible filter value.
                        foreach (string tValue in tFilterValues)
                        {
                            ToolStripMenuItem tItem = null;

                            // Only "#"-prefixed values in a color category become swatches. For
                            // example "#3366CC" becomes "FF3366CC" and parses as an opaque ARGB
                            // color. A value with non-hex characters throws, and so does one with
                            // more than six digits, since the result no longer fits an int. The
                            // outer catch then abandons the rest of the menu.
                            if (tIsColorType && tValue.StartsWith("#"))
                            {
                                tItem = new ColorSelectionToolStripMenuItem();

                                //There is an assumption that the alpha is set to 100%.  We strip off the #, prepend 'FF' and parse as Hex.          
                                int tiError = int.Parse("FF" + tValue.Substring(1), NumberStyles.HexNumber);
                                // The swatch color travels in ForeColor. FilterMenuRender paints
                                // it, and SetFilterDisplay copies it to the selector.
                                tItem.ForeColor = Color.FromArgb(tiError);
                            }
                            else if (tIsCheckmarkType)
                            {
                                // In a checkmark category, every value other than the checked ones
                                // gets the unchecked item.
                                if (tValue == "Checked" || tValue == CoreLoc.Translated.STR_Checked)
                                {
                                    tItem = new CheckmarkSelectionToolStripMenuItem();
                                }
                                else
                                {
                                    tItem = new UncheckedSelectionToolStripMenuItem();
                                }
                            }
                            else
                            {
                                // Plain values show their own text. Color and checkmark items are
                                // created without text and rely on custom painting.
                                tItem = new ToolStripMenuItem(tValue);
                            }

                            //Underlying data stays in the tag.
                            tItem.Tag = tValue;
                            // Every leaf shares this handler. The value stored in the selector
                            // comes from Tag, not from the leaf's text.
                            tItem.Click += new System.EventHandler(this.Leaf_Click);
                            tLeaves.Add(tItem);
                        }


                        // construct parent menu item and sub items
                        string tMenuText = tKey;

                        // The category item's text is the FilterData key.
                        // AddExistingFilterSelection and the rehide loop below find categories by
                        // this text.
                        LeftSideToolStripMenuItem tNodeItem = new LeftSideToolStripMenuItem(tMenuText, null, tLeaves.ToArray());

                        var tDropDownItem = tNodeItem.DropDown as ToolStripDropDownMenu;

                        if (tDropDownItem != null)
                        {
                            // No image margin on the submenu, so the leaves start at the left edge
                            // where the custom images are drawn.
                            tDropDownItem.ShowImageMargin = false;
                        }

                        // These flags tell SetFilterDisplay whether to show a swatch, a check
                        // image or plain text.
                        tNodeItem.IsColorItem = tIsColorType;
                        tNodeItem.IsCheckmarkItem = tIsCheckmarkType;

                        // AutoSize is turned off so the fixed width below takes effect.
                        tNodeItem.AutoSize = false;
                        tNodeItem.Width = tiWidth;

                        // Height is scaled only above a factor of 1.01, so displays near 100% keep
                        // the default height.
                        if (FormsUtil.ScaleFactorHiRes > 1.01f)
                        {
                            tNodeItem.Height = (int)(tNodeItem.Height * FormsUtil.ScaleFactorHiRes);
                        }

                        // Items are added in FilterData key order.
                        this.contextMenuStripFilters.Items.Add(tNodeItem);
                    }
                }
                else
                {
                    // No categories at all puts the first selector into ZeroMode.
                    this.linkFilterSelectorOne.ZeroMode = true;
                }

                // Categories held by selectors stay hidden in the rebuilt menu.
                if (pFiltersOnly)
                {
                    // For each selector holding a category, this finds the rebuilt item with the
                    // same text, hides it and re-points Tag at it. If a category vanished, the Tag
                    // keeps the old, detached item.
                    foreach (Control tControl in this.flowLayoutPanelMeasureFilters.Controls)
                    {
                        LinkFilterSelector tLFS = tControl as LinkFilterSelector;
                        // Blank selectors have no Tag and are skipped.
                        ToolStripMenuItem tHeld = tLFS != null ? tLFS.Tag as ToolStripMenuItem : null;

                        if (tHeld != null)
                        {
                            foreach (ToolStripMenuItem tMI in this.contextMenuStripFilters.Items)
                            {
                                if (tMI.Text == tHeld.Text)
                                {
                                    tMI.Visible = false;
                                    tLFS.Tag = tMI;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception tEx)
            {
                // Only logged, so a failed build leaves a partial menu.
                NorveRelAPIManager.log.Err("PopulateMeasurementAndSelection", "Error trying to get list of markup subjects from PDF", tEx);
            }
        }

        /// <summary>
        ///  addExistingSelection
        /// </summary>
        private void AddExistingFilterSelection(string pFilterColumn, string pFilterData)
        {
            // Converts the internal column name to its display form. The filter is replayed only
            // if FilterData has that display key; otherwise it is silently dropped.
            string tCycledFilterColumn = pFilterColumn;

            if (ExcelUtil.IntlColumnLookup.ContainsKey(pFilterColumn))
            {
                tCycledFilterColumn = ExcelUtil.IntlColumnLookup[pFilterColumn];
            }

            if (NorveRelAPIManager.FilterData.ContainsKey(tCycledFilterColumn))
            {
                // if filter data is blank
                if (pFilterData == "" || pFilterData == string.Empty)
                {
                    pFilterData = CoreLoc.Translated.FilterBlank;
                }

                // Always writes into the last selector in the panel. Load starts with one
                // selector, and each successful replay appends another.
                this._activeFilterSelector = this.flowLayoutPanelMeasureFilters.Controls[this.flowLayoutPanelMeasureFilters.Controls.Count - 1] as LinkFilterSelector;

                // Builds the same "Key: value" form as Leaf_Click. For example, key "Status" and
                // data "Open" give "Status: Open", and the colon is what Filters checks for.
                this._activeFilterSelector.FilterDisplayString = string.Format("{0}{1} {2}", tCycledFilterColumn, ":", pFilterData);
                this._activeFilterSelector.FilterKey = tCycledFilterColumn;
                this._activeFilterSelector.FilterData = pFilterData;

                // Looks the category item up by its text. If nothing matches, the value stays
                // null: SetFilterDisplay then does nothing, and the hide below throws into Load's
                // catch, ending the replay.
                this._activeFilterMenuItem = null;

                foreach (ToolStripMenuItem tMI in this.contextMenuStripFilters.Items)
                {
                    if (tMI.Text == tCycledFilterColumn)
                    {
                        this._activeFilterMenuItem = tMI;
                        break;
                    }
                }

                // set filter display
                this.SetFilterDisplay(null, pFilterData);
                // The Tag records which category this selector holds, and hiding that category
                // stops it from being picked twice.
                this._activeFilterSelector.Tag = this._activeFilterMenuItem;
                this._activeFilterMenuItem.Visible = false;

                // add another filter menu item if it's last last
                if (this.flowLayoutPanelMeasureFilters.Controls.Count < this.contextMenuStripFilters.Items.Count)
                {
                    // A blank selector is appended only while selectors are fewer than categories,
                    // so the selector count stops at the category count.
                    this.AddBlankSelector();
                }
            }
        }

        /// <summary>
        /// Select filter
        /// </summary>
        private void Leaf_Click(object sender, EventArgs e)
        {
            // Writes the picked value into the active selector. It then releases the category that
            // selector held before, holds and hides the new one, and grows the panel if needed.
            try
            {
                ToolStripMenuItem tSelectedLeaf = sender as ToolStripMenuItem;

                // Clearing the pending item stops the Closed handler from re-hiding the old
                // category. The category actually picked is hidden further down, even when it is
                // the same one.
                if (tSelectedLeaf != null)
                {
                    // remove pending hiding
                    this._pendingHiddenMenuItem = null;

                    // set new filter menu item
                    this._activeFilterMenuItem = tSelectedLeaf.OwnerItem as ToolStripMenuItem;
                    // update filter selector
                    this._activeFilterSelector.FilterDisplayString = string.Format("{0}{1} {2}", this._activeFilterMenuItem.Text, ":", tSelectedLeaf.Tag as string);
                    // The key is the category text and the data is the leaf's Tag value.
                    this._activeFilterSelector.FilterKey = this._activeFilterMenuItem.Text;
                    this._activeFilterSelector.FilterData = tSelectedLeaf.Tag as string;

                    // set filter display
                    this.SetFilterDisplay(tSelectedLeaf, tSelectedLeaf.Tag as string);
                    // if filter is being changed
                    if (this._activeFilterSelector.Tag != null)
                    {
                        // Makes the previously held category visible again so other selectors can
                        // choose it.
                        ToolStripMenuItem tTag = this._activeFilterSelector.Tag as ToolStripMenuItem;

                        if (tTag != null)
                        {
                            tTag.Visible = true;
                        }
                    }

                    // store current selection to tag
                    this._activeFilterSelector.Tag = this._activeFilterMenuItem;
                    // This Tag link is what DoSelection, ClearFilter and the rebuild later rely
                    // on.
                    this._activeFilterMenuItem.Visible = false;
                }

                // add another filter menu item if it's last last
                if (this._activeFilterSelector == this.flowLayoutPanelMeasureFilters.Controls[this.flowLayoutPanelMeasureFilters.Controls.Count - 1] &&
                    this.flowLayoutPanelMeasureFilters.Controls.Count < this.contextMenuStripFilters.Items.Count)
                {
                    // A new blank selector is added only when the selector just filled is the last
                    // one and categories remain. Changing an earlier selector adds nothing.
                    this.AddBlankSelector();
                }
            }
            catch (Exception tEx)
            {
                // Errors are only logged, so a failed click leaves the selector partly updated.
                NorveRelAPIManager.log.Err("", "", tEx);
            }
        }

        /// <summary>
        /// set filter display
        /// </summary>
        private void SetFilterDisplay(ToolStripMenuItem pLeaf, string pFilterData)
        {
            // The display style comes from the current category item. If that item is null or not
            // a LeftSideToolStripMenuItem, the selector stays unchanged.
            LeftSideToolStripMenuItem tLeftSideMenuItem = this._activeFilterMenuItem as LeftSideToolStripMenuItem;

            if (tLeftSideMenuItem != null)
            {
                // color item
                if (tLeftSideMenuItem.IsColorItem)
                {
                    // Color filters show only "Key: " as text, and the color itself appears as an
                    // image.
                    this._activeFilterSelector.Text = string.Format("{0}{1} ", this._activeFilterMenuItem.Text, ":");

                    if (pLeaf != null)
                    {
                        // A click passes the leaf, so its ForeColor is reused. A replay passes no
                        // leaf, so the color is parsed again from the "#RRGGBB" data.
                        this._activeFilterSelector.ShowImage(false, false, pLeaf.ForeColor);
                    }
                    else
                    {
                        // Same parsing as in the menu build. For example, "#00FF00" becomes
                        // 0xFF00FF00.
                        int tColor = int.Parse("FF" + pFilterData.Substring(1), NumberStyles.HexNumber);

                        this._activeFilterSelector.ShowImage(false, false, Color.FromArgb(tColor));
                    }
                }
                else if (tLeftSideMenuItem.IsCheckmarkItem) // checkmark item
                {
                    this._activeFilterSelector.Text = string.Format("{0}{1} ", this._activeFilterMenuItem.Text, ":");

                    // A click is decided by the leaf's type. On replay, only the literal "Checked"
                    // takes this branch, and every other value shows the unchecked image.
                    if ((pLeaf != null && pLeaf is CheckmarkSelectionToolStripMenuItem) || pFilterData == "Checked")
                    {
                        this._activeFilterSelector.ShowImage(true, false, Color.Empty);
                    }
                    else
                    {
                        this._activeFilterSelector.ShowImage(false, true, Color.Empty);
                    }
                }
                else
                {
                    // Plain filters show the full "Key: value" string and no image.
                    this._activeFilterSelector.Text = this._activeFilterSelector.FilterDisplayString;
                    this._activeFilterSelector.HideImage();
                }
            }
        }

        /// <summary>
        /// Add Blank Filter Selector
        /// </summary>
        private void AddBlankSelector()
        {
            // Appends a selector labeled StrAnd at the end of the panel. Nothing here sets its
            // display string, so Filters ignores it until a leaf fills it.
            LinkFilterSelector tLFS = new LinkFilterSelector();

            tLFS.Text = CoreLoc.Translated.StrAnd;
            this.flowLayoutPanelMeasureFilters.Controls.Add(tLFS);
        }

        /// <summary>
        /// Scroll through the open filter menu with the mouse wheel
        /// </summary>
        private void ContextMenuStripFilters_MouseWheel(object sender, MouseEventArgs e)
        {
            // While the menu is open, each wheel notch is sent as an Up or Down key press, which
            // moves the menu highlight. Any exception from SendKeys is swallowed.
            if (this._isContextMenuOpen)
            {
                try
                {
                    if (e.Delta > 0)
                    {
                        SendKeys.SendWait("{UP}");
                    }
                    else
                    {
                        SendKeys.SendWait("{DOWN}");
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        ///  ontextMenuStripFilters_Opened
        /// </summary>
        private void contextMenuStripFilters_Opened(object sender, EventArgs e)
        {
            // Allows the wheel-to-key translation.
            this._isContextMenuOpen = true;
        }

        /// <summary>
        /// contextMenuStripFilters_Closed
        /// </summary>
        private void contextMenuStripFilters_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Blocks wheel translation once the menu is closed.
            this._isContextMenuOpen = false;

            //Hide again the menu item that was made visible for re-clicking.
            if (this._pendingHiddenMenuItem != null)
            {
                // A menu closed without a pick hides the held category again, restoring the state
                // from before DoSelection.
                this._pendingHiddenMenuItem.Visible = false;
                this._pendingHiddenMenuItem = null;
            }
        }

        /// <summary>
        /// OK button function
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only a user-typed name is normalized and checked. A name passed to the constructor
            // is accepted as it is.
            if (!this._isCellNamedAlready)
            {
                // Every space is removed and the rest trimmed, so "Area Total 1" becomes
                // "AreaTotal1". Writing the result back raises TextChanged.
                this.textBoxCellName.Text = this.CellName.Replace(" ", "").Trim();

                //If the cell name is already in use...
                if (NorveRelAPIManager.CellNameExists(this.CellName))
                {
                    MessageBox.Show(this, CoreLoc.Translated.ErrStrCellNameExistsOrInvalid); // "This cell name already exists, please enter another one"
                    // Setting DialogResult to None keeps the modal dialog open so the user can
                    // enter another name.
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }
                else
                {
                    //FIrst crack at setting the name, this could fail if the name is non-conventional.
                    if (!NorveRelAPIManager.TrySetCellName(this.CellName))
                    {
                        // Reached only for an unused name that TrySetCellName rejected.
                        MessageBox.Show(this, CoreLoc.Translated.ErrStrCellNameInvalid);
                        this.DialogResult = System.Windows.Forms.DialogResult.None;
                        return;
                    }
                }
            }

            // The OK button has no DialogResult of its own, so the dialog closes only here.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Form closing event
        /// </summary>
        private void DialogCreateNewLink_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops polling so no tick runs during or after closing.
            if (this.timerFiltersRefresh.Enabled == true)
            {
                this.timerFiltersRefresh.Stop();
            }
        }

        /// <summary>
        /// comboBoxMeasureType function for selected index changed
        /// </summary>
        private void comboBoxMeasureType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Suggests the first unused name of the form measure type + StrFieldTotal + number,
            // with spaces removed and the number running from 1 to 998. With StrFieldTotal written
            // as T, "Area" gives "AreaT1", or "AreaT2" if that name exists. If every number is
            // taken, the text stays unchanged.
            if (!this._isCellNamedAlready)
            {
                string tMeasurementName = this.comboBoxMeasureType.Text.Replace(" ", "");

                for (int idx = 1; idx < 999; idx++)
                {
                    string tCellName = string.Format("{0}{1}{2}", tMeasurementName, CoreLoc.Translated.StrFieldTotal, idx);

                    if (!NorveRelAPIManager.CellNameExists(tCellName))
                    {
                        this.textBoxCellName.Text = tCellName;
                        break;
                    }
                }
            }

            // The new name and type may now satisfy CheckOkEnable, and focus moves to OK when they
            // do.
            this.CheckOkEnable();

            if (this.buttonOK.Enabled)
            {
                this.buttonOK.Focus();
            }
        }

        /// <summary>
        /// comboBoxMeasureType_KeyDown function
        /// </summary>
        private void comboBoxMeasureType_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key press is swallowed and only opens the list, so typing can never change the
            // text.
            e.SuppressKeyPress = true;
            e.Handled = true;
            this.comboBoxMeasureType.DroppedDown = true;
        }

        /// <summary>
        /// comboBoxMeasureType_Click function
        /// </summary>
        private void comboBoxMeasureType_Click(object sender, EventArgs e)
        {
            // Opens the list on a click anywhere in the combo box.
            this.comboBoxMeasureType.DroppedDown = true;
        }

        /// <summary>
        /// comboBoxMeasureType_Enter function
        /// </summary>
        private void comboBoxMeasureType_Enter(object sender, EventArgs e)
        {
            // Disables and re-enables the combo box each time it receives focus.
            this.comboBoxMeasureType.Enabled = false;
            this.comboBoxMeasureType.Enabled = true;
        }

        /// <summary>
        /// comboBoxMeasureType_DropDown function
        /// </summary>
        private void comboBoxMeasureType_DropDown(object sender, EventArgs e)
        {
            // Clears the placeholder and switches to the normal look while the list is open.
            this.comboBoxMeasureType.Text = "";
            this.comboBoxMeasureType.ForeColor = SystemColors.WindowText;
            this.comboBoxMeasureType.Font = this._fontRegular;
        }

        /// <summary>
        /// comboBoxMeasureType_DropDownClosed function
        /// </summary>
        private void comboBoxMeasureType_DropDownClosed(object sender, EventArgs e)
        {
            // Closing the list without a selection restores the italic silver placeholder, which
            // disables OK again.
            if (this.comboBoxMeasureType.SelectedIndex < 0)
            {
                this.comboBoxMeasureType.Text = CoreLoc.Translated.StrMeasurement;
                this.comboBoxMeasureType.ForeColor = Color.Silver;
                this.comboBoxMeasureType.Font = this._fontItalics;
                this.CheckOkEnable();
            }
        }

        /// <summary>
        /// comboBoxMeasureType_MouseHover function
        /// </summary>
        private void comboBoxMeasureType_MouseHover(object sender, EventArgs e)
        {
        }
    
        /// <summary>
        /// comboBoxMeasureType_MouseLeave function
        /// </summary>
        private void comboBoxMeasureType_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// comboBoxPageRange_SelectedIndexChanged function
        /// </summary>
        private void comboBoxPageRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rechecks the OK button state.
            this.CheckOkEnable();
        }

        /// <summary>
        /// textBoxCellName_TextChanged function
        /// </summary>
        private void textBoxCellName_TextChanged(object sender, System.EventArgs e)
        {
            // Keeps the OK button state in step with the typed name.
            this.CheckOkEnable();
        }

        /// <summary>
        /// CheckOkEnable function for checking if passing all necessary parameters
        /// </summary>
        private void CheckOkEnable()
        {
            // OK needs a non-blank measure type that is not the placeholder, and a non-blank name.
            // Whether the name already exists is checked only when OK is clicked.
            if (!string.IsNullOrWhiteSpace(this.MeasureType) && 
                !string.IsNullOrWhiteSpace(this.CellName) &&
                 this.MeasureType != CoreLoc.Translated.StrMeasurement)
            {
                this.buttonOK.Enabled = true;
            }
            else
            {
                this.buttonOK.Enabled = false;
            }
        }

        /// <summary>
        /// Do Show the context menu
        /// </summary>
        /// <param name="pFilterSelector"></param>
        internal void DoSelection(LinkFilterSelector pFilterSelector)
        {
            // Called with the selector that was clicked. It makes that selector's held category
            // visible so it can be picked again, records it for re-hiding on close, and opens the
            // menu just below the selector, 22 px down or 26 px at high DPI.
            try
            {
                // set active filter selector
                this._activeFilterSelector = pFilterSelector;

                // make clicked one as visible (to allow re-clicking)
                if (this._activeFilterSelector != null && this._activeFilterSelector.Tag != null)
                {
                    ToolStripMenuItem tMI = this._activeFilterSelector.Tag as ToolStripMenuItem;

                    if (tMI != null)
                    {
                        tMI.Visible = true;
                        this._pendingHiddenMenuItem = tMI;
                    }
                }

                // just show the context menu instead of trying to match the filter selector in the Tag (causes issues between clearing and creating new filters)
                this.contextMenuStripFilters.Show(pFilterSelector, new Point(0, FormsUtil.ScaleFactorHiRes > 1.01f ? 26 : 22));
            }
            catch (Exception tEx)
            {
                NorveRelAPIManager.log.Err("DoSelection", "", tEx);
            }
        }

        /// <summary>
        /// Clear the Filters
        /// </summary>
        /// <param name="pFilterSelector"></param>
        internal void ClearFilter(LinkFilterSelector pFilterSelector)
        {
            // Releases the selector's category. A sole selector is only relabeled StrOf; otherwise
            // the selector is removed, and a free slot is kept when the panel was full.
            try
            {
                // set active filter selector
                this._activeFilterSelector = pFilterSelector;

                // Nothing happens for a null selector.
                if (this._activeFilterSelector != null)
                {
                    // make clicked one as visible (to allow re-clicking)
                    if (this._activeFilterSelector.Tag != null)
                    {
                        ToolStripMenuItem tMI = this._activeFilterSelector.Tag as ToolStripMenuItem;

                        if (tMI != null)
                        {
                            // The pending item is cleared so the Closed handler does not hide the
                            // released category again.
                            tMI.Visible = true;
                            this._pendingHiddenMenuItem = null;
                        }
                    }

                    // if it's first in the filter stack
                    if (this.flowLayoutPanelMeasureFilters.Controls.Count == 1)
                    {
                        // The only selector stays in the panel. Only its label changes here.
                        this._activeFilterSelector.Text = CoreLoc.Translated.StrOf;
                    }
                    else
                    {
                        // there is an empty slot, 'AND', available for adding more filter
                        if (this.flowLayoutPanelMeasureFilters.Controls.Count == this.contextMenuStripFilters.Items.Count)
                        {
                            // make sure the last control is populated before adding another slot
                            LinkFilterSelector tLFS = this.flowLayoutPanelMeasureFilters.Controls[this.contextMenuStripFilters.Items.Count - 1] as LinkFilterSelector;

                            // When selectors equal categories and the last one is filled, no blank
                            // slot exists, so one is appended before removing.
                            if (tLFS != null && tLFS.IsPopulated)
                            {
                                this.AddBlankSelector();
                            }
                        }
                            
                        // Removes the cleared selector from the panel.
                        this.flowLayoutPanelMeasureFilters.Controls.Remove(this._activeFilterSelector);

                        if (this.flowLayoutPanelMeasureFilters.Controls.Count == 1)
                        {
                            // A single remaining selector becomes the first one, and an "and"
                            // label becomes StrOf.
                            this._activeFilterSelector = this.flowLayoutPanelMeasureFilters.Controls[0] as LinkFilterSelector;

                            if (this._activeFilterSelector != null && this._activeFilterSelector.Text == CoreLoc.Translated.StrAnd)
                            {
                                this._activeFilterSelector.Text = CoreLoc.Translated.StrOf;
                            }
                        }

                        // No selector is active after removal until DoSelection sets one.
                        this._activeFilterSelector = null;
                    }           
                }
            }
            catch (Exception tEx)
            {
                NorveRelAPIManager.log.Err("ClearFilter", "", tEx);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container releases the menu and the timer. _fontRegular is disposed
            // after the base call, and _fontItalics is left to the combo box that owns it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing && this._fontRegular != null)
            {
                this._fontRegular.Dispose();
            }
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCreateNewLink));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxCellName = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.labelCellName = new System.Windows.Forms.Label();
            this.flowLayoutPanelMeasureFilters = new System.Windows.Forms.FlowLayoutPanel();
            this.contextMenuStripFilters = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.timerFiltersRefresh = new System.Windows.Forms.Timer(this.components);
            this.panelDropDownEdge = new PassThroughPanel();
            this.linkFilterSelectorOne = new LinkFilterSelector();
            this.comboBoxMeasureType = new CursorLockedComboBox();
            this.flowLayoutPanelMeasureFilters.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxCellName
            // 
            resources.ApplyResources(this.textBoxCellName, "textBoxCellName");
            this.textBoxCellName.Name = "textBoxCellName";
            this.textBoxCellName.TextChanged += new System.EventHandler(this.textBoxCellName_TextChanged);
            // 
            // labelSubject
            // 
            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.Name = "labelSubject";
            // 
            // labelCellName
            // 
            resources.ApplyResources(this.labelCellName, "labelCellName");
            this.labelCellName.Name = "labelCellName";
            // 
            // flowLayoutPanelMeasureFilters
            // 
            resources.ApplyResources(this.flowLayoutPanelMeasureFilters, "flowLayoutPanelMeasureFilters");
            this.flowLayoutPanelMeasureFilters.Controls.Add(this.linkFilterSelectorOne);
            this.flowLayoutPanelMeasureFilters.Name = "flowLayoutPanelMeasureFilters";
            // 
            // contextMenuStripFilters
            // 
            resources.ApplyResources(this.contextMenuStripFilters, "contextMenuStripFilters");
            this.contextMenuStripFilters.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripFilters.Name = "contextMenuStripFilters";
            this.contextMenuStripFilters.ShowImageMargin = false;
            this.contextMenuStripFilters.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStripFilters_Closed);
            this.contextMenuStripFilters.Opened += new System.EventHandler(this.contextMenuStripFilters_Opened);
            // 
            // timerFiltersRefresh
            // 
            this.timerFiltersRefresh.Interval = 500;
            this.timerFiltersRefresh.Tick += new System.EventHandler(this.timerFiltersRefresh_Tick);
            // 
            // panelDropDownEdge
            // 
            this.panelDropDownEdge.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panelDropDownEdge, "panelDropDownEdge");
            this.panelDropDownEdge.Name = "panelDropDownEdge";
            // 
            // linkFilterSelectorOne
            // 
            this.linkFilterSelectorOne.FilterDisplayString = null;
            resources.ApplyResources(this.linkFilterSelectorOne, "linkFilterSelectorOne");
            this.linkFilterSelectorOne.Name = "linkFilterSelectorOne";
            this.linkFilterSelectorOne.ZeroMode = false;
            // 
            // comboBoxMeasureType
            // 
            resources.ApplyResources(this.comboBoxMeasureType, "comboBoxMeasureType");
            this.comboBoxMeasureType.ForeColor = System.Drawing.Color.Silver;
            this.comboBoxMeasureType.FormattingEnabled = true;
            this.comboBoxMeasureType.Name = "comboBoxMeasureType";
            this.comboBoxMeasureType.DropDown += new System.EventHandler(this.comboBoxMeasureType_DropDown);
            this.comboBoxMeasureType.SelectedIndexChanged += new System.EventHandler(this.comboBoxMeasureType_SelectedIndexChanged);
            this.comboBoxMeasureType.DropDownClosed += new System.EventHandler(this.comboBoxMeasureType_DropDownClosed);
            this.comboBoxMeasureType.Click += new System.EventHandler(this.comboBoxMeasureType_Click);
            this.comboBoxMeasureType.Enter += new System.EventHandler(this.comboBoxMeasureType_Enter);
            this.comboBoxMeasureType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxMeasureType_KeyDown);
            this.comboBoxMeasureType.MouseLeave += new System.EventHandler(this.comboBoxMeasureType_MouseLeave);
            this.comboBoxMeasureType.MouseHover += new System.EventHandler(this.comboBoxMeasureType_MouseHover);
            // 
            // DialogCreateNewLink
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelDropDownEdge);
            this.Controls.Add(this.flowLayoutPanelMeasureFilters);
            this.Controls.Add(this.labelCellName);
            this.Controls.Add(this.labelSubject);
            this.Controls.Add(this.textBoxCellName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.comboBoxMeasureType);
            this.Name = "DialogCreateNewLink";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogCreateNewLink_FormClosing);
            this.Load += new System.EventHandler(this.DialogCreateNewLink_Load);
            this.flowLayoutPanelMeasureFilters.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Filter category menu item
        /// </summary>
        private class LeftSideToolStripMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// Set per category by PopulateTopicAndFilterComboBoxes and read by SetFilterDisplay.
            /// </summary>
            private bool _isColorItem;
            private bool _isCheckmarkItem;

            /// <summary>
            /// Is Color Item
            /// </summary>
            public bool IsColorItem
            {
                get { return this._isColorItem; }
                set { this._isColorItem = value; }
            }

            /// <summary>
            /// Is Checkmark Item
            /// </summary>
            public bool IsCheckmarkItem
            {
                get { return this._isCheckmarkItem; }
                set { this._isCheckmarkItem = value; }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public LeftSideToolStripMenuItem(string text, Image image, params ToolStripItem[] dropDownItems) : base(text, image, dropDownItems)
            { }
        }

        /// <summary>
        /// ColorSelectionToolStripMenuItem
        /// </summary>
        private class ColorSelectionToolStripMenuItem : ToolStripMenuItem
        {
        }

        /// <summary>
        /// CheckmarkSelectionToolStripMenuItem
        /// </summary>
        private class CheckmarkSelectionToolStripMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// Checked leaves have no text. The check image is painted at (10, 3) after the base
            /// paint, and the image is disposed after each paint.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (Image tImage = Properties.Resources.checkmark)
                {
                    e.Graphics.DrawImage(tImage, new Point(10, 3));
                }
            }
        }

        /// <summary>
        /// UncheckedSelectionToolStripMenuItem
        /// </summary>
        private class UncheckedSelectionToolStripMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// Same layout as the checked item, drawing the unchecked image at (10, 3).
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                e.Graphics.DrawImage(Properties.Resources._unchecked, new Point(10, 3));
            }
        }

        /// <summary>
        /// Our renderer
        /// </summary>
        private class FilterMenuRender : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Color leaves have no text. After the base paint, a square swatch 16 px times the DPI
            /// scale is filled at (10, 3) in the item's ForeColor, so a scale of 1.5 gives a 24 px
            /// square.
            /// </summary>
            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                base.OnRenderItemText(e);

                if (e.Item is ColorSelectionToolStripMenuItem)
                {
                    SolidBrush tBrush = new SolidBrush(e.Item.ForeColor);
                    int tiSide = (int)(16 * FormsUtil.ScaleFactorHiRes);
                    e.TextRectangle = new Rectangle(10, 3, tiSide, tiSide);
                    e.Graphics.FillRectangle(tBrush, e.TextRectangle);
                    tBrush.Dispose();
                }
            }

            /// <summary>
            /// Category arrows are moved to the right edge, inset 5 px times the scale. For
            /// example, a 200 px item with a 12 px arrow at scale 1 puts the arrow at x = 183.
            /// </summary>
            protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
            {
                // if it's custom filter selection menu item
                if (e.Item is LeftSideToolStripMenuItem)
                {
                    Rectangle rectangle = e.ArrowRectangle;
                    int tiX = e.Item.Width - rectangle.Width - (int)(5 * FormsUtil.ScaleFactorHiRes);
                    e.ArrowRectangle = new Rectangle(tiX, rectangle.Y, rectangle.Width, rectangle.Height);
                }

                base.OnRenderArrow(e);
            }
        }
    }
}
