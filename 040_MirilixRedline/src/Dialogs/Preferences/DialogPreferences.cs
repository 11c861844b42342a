/*
 * Shows and edits the application's preferences. On Load, each control is filled from the
 * preferences dictionary, with a default for any missing key. On OK, every control is written
 * back, the chosen profile is saved, and OnValuesLoaded is called. PreferencesDictionary_Loaded,
 * registered in SetRedline, copies dictionary values into static settings and live objects, and
 * PreferencesDictionary_Resync copies that live state back into the dictionary. The Profiles tab
 * copies, renames and deletes .bpx files in the folder shown in textBoxProfileLocation, and the
 * Toolchest tab orders, imports and exports tool sets through DockTabToolChest. SetRedline has to
 * run before the form loads, because Load reads m_oRedline and the dictionary hooks are made
 * there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Redline.Support.Units;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.ToolChest;

using Mirilix.Redline.Support;
using Mirilix.Redline.View.Input.Edit;
using Mirilix.Redline.View.Input.Add;
using Mirilix.Redline.View.Input.Select;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFPrinting;
using DradeZa.Util;
using Mirilix.Utilities;

using IOPath = System.IO.Path;

namespace Mirilix.Redline.Dialogs.Preferences
{
    /// <summary>
    /// Contains the preferences dialog
    /// </summary>
    public class DialogPreferences : Dialog, IRedlineControl
    {

        #region Constructor / Destructor

        /// <summary>
        /// Hooks this dialog into the preferences dictionary. PreferencesDictionary_Loaded is
        /// registered for the Rendering, Units and Navigation sections, and
        /// PreferencesDictionary_Resync is attached to the resync event. The Resync hook is a plain
        /// event subscription, so calling this twice on one instance attaches the handler twice.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            // The base call comes first so that the Redline is stored before the handlers that use
            // it are hooked up.
            base.SetRedline(pRedline);

            pRedline.PreferencesDictionary.RegisterForLoad(PreferencesDictionary_Loaded, "Rendering", "Units", "Navigation");
            pRedline.PreferencesDictionary.PreferencesResyncEvent += PreferencesDictionary_Resync;
        }
        /// <summary>
        /// Starts at 300, the spinner value set in InitializeComponent before its ValueChanged
        /// handler is attached, so the first arrow step compares against the value actually shown.
        /// </summary>
        private int m_nPreviousTiffDpi = 300;

        /// <summary>
        /// Builds the designer controls first, because the two units items are added to
        /// comboBoxUnits, which InitializeComponent creates.
        /// </summary>
        public DialogPreferences()
        {
            InitializeComponent();

            // The items are kept in readonly fields so that Load can select inches by reference as
            // its fallback, while stored strings are matched through each item's ToString.
            m_oUnitsInches = new ComboBoxItemUnits(UnitsManager.UnitsEnu.Inches);
            m_oUnitsCentimeters = new ComboBoxItemUnits(UnitsManager.UnitsEnu.Centimeters);

            comboBoxUnits.Items.Add(m_oUnitsInches);
            comboBoxUnits.Items.Add(m_oUnitsCentimeters);
        }

        #endregion

        #region Public Instance Get / Set

        /// <summary>
        /// Casts the tab index straight to PreferenceTabEnu, so the enum order must stay the same
        /// as the order in which InitializeComponent adds the tab pages. With no tab selected the
        /// index is -1, which gives an enum value with no name.
        /// </summary>
        internal PreferenceTabEnu SelectedTab
        {
            get
            {
                return (PreferenceTabEnu)tabControl.SelectedIndex;
            }
            set
            {
                tabControl.SelectedIndex = (int)(value);
            }
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Copies stored values into the controls. For every key that PreferencesDictionary_Loaded
        /// also reads, the default passed here is the same one, so on a fresh dictionary the dialog
        /// shows what the program is actually using. Profiles and tool sets are filled at the end.
        /// </summary>
        private void DialogPreferences_Load(Object sender, EventArgs e)
        {
            m_oRedline.PreferencesDictionary.OnValuesSaved(this);

            textBoxUserName.Text = m_oRedline.PreferencesDictionary.GetString(
                "General",
                "UserName",
                AnnotationMarkup.USER_NAME);

            // The list is rebuilt on every Load so that showing the dialog again does not
            // duplicate entries. Index 0 is a resource string and the rest are boxed ints, which
            // is how OK tells the two cases apart.
            comboBoxSnapshotResolution.Items.Clear();
            comboBoxSnapshotResolution.Items.Add(Properties.Resources.ᖸ());
            comboBoxSnapshotResolution.Items.Add(72);
            comboBoxSnapshotResolution.Items.Add(96);
            comboBoxSnapshotResolution.Items.Add(120);
            comboBoxSnapshotResolution.Items.Add(150);
            comboBoxSnapshotResolution.Items.Add(200);
            comboBoxSnapshotResolution.Items.Add(300);
            // A missing key gives 96, which is already in the list, so it is selected without
            // being appended.
            Int32 nSelectedItem = m_oRedline.PreferencesDictionary.GetInt("Snapshot", "SnapshotResolution", 96);
            // A negative stored resolution selects the string entry. Any other value is matched by
            // boxed-int equality; a number not in the list is added to it so it can be selected.
            if (nSelectedItem < 0)
            {
                // Index 0 is the string entry added first. OK writes -1 for it, so the choice
                // survives a save and reload.
                comboBoxSnapshotResolution.SelectedIndex = 0;
            }
            else
            {
                if (!comboBoxSnapshotResolution.Items.Contains(nSelectedItem))
                {
                    // For example, a stored 250 is appended after 300 and selected; if OK is
                    // pressed without a change, 250 is written back.
                    comboBoxSnapshotResolution.Items.Add(nSelectedItem);
                }
                // Contains and SelectedItem compare with Object.Equals, so a freshly boxed 96
                // matches the boxed 96 added above.
                comboBoxSnapshotResolution.SelectedItem = nSelectedItem;
            }

            checkBoxTakeVectorSnapshots.Checked = m_oRedline.PreferencesDictionary.GetBool("Snapshot", "TakeVectorSnapshots", true);
            checkBoxIncludeMarkupsInSnapshots.Checked = m_oRedline.PreferencesDictionary.GetBool("Snapshot", "IncludeMarkupsInSnapshots", true);

            // The stored value is used directly as an index. ComboBox throws
            // ArgumentOutOfRangeException for an index below -1 or at or past the item count, so
            // only 0 to 2 work for the three save-mode items.
            comboBoxSaveMode.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt(
                "General",
                "SaveMode",
                1);

            // The page-layout list has five items, so the default 4 selects the last one.
            comboBoxPageLayout.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt(
                "Document",
                "PageLayout",
                4);

            // The page-display list has two items, so only 0 and 1 are valid here.
            comboBoxPageDisplay.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt(
                "Document",
                "PageDisplay",
                0);

            // The render-style list has three items. Changing SelectedIndex raises
            // comboBoxRenderStyle_SelectedIndexChanged.
            comboBoxRenderStyle.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt(
                "Rendering",
                "RenderStyle",
                1);

            comboBoxContinuousDrawRefreshRate.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt(
                "Rendering",
                "RenderRate",
                0);

            // Called directly so that the refresh-rate controls' Enabled state follows the loaded
            // style even when the assignment above left the index unchanged and so raised no
            // event.
            comboBoxRenderStyle_SelectedIndexChanged(null, null);

            checkBoxBlendModes.Checked = m_oRedline.PreferencesDictionary.GetBool(
                "Rendering",
                "BlendModes",
                true);

            checkBoxFillAntiAlias.Checked = m_oRedline.PreferencesDictionary.GetBool(
                "Rendering",
                "FillAntiAlias",
                true);

            // NumericUpDown.Value throws when given a value outside Minimum to Maximum, so the
            // stored percentage must fit the spinner's range.
            numericUpDownDimmerPage.Value = m_oRedline.PreferencesDictionary.GetInt("Rendering", "PageDimmer", 40);

            Single fResolution = m_oRedline.PreferencesDictionary.GetFloat("Rendering", "Resolution", 0);
            // The label text rounds to a whole number with the "0" format; for example, if
            // Redline.dp is 1.5 the radio button reads System (108).
            Single fSystemDPI = Redline.dp * 72;
            radioButtonResolutionSystem.Text = $"System ({fSystemDPI.ToString("0")})";
            // The custom spinner's Minimum is 50, so any stored value below 50, including the 0
            // that OK writes for System, means the System choice.
            if (fResolution < 50.0f)
            {
                radioButtonResolutionSystem.Checked = true;
                radioButtonResolutionCustom.Checked = false;
                // The disabled spinner still shows the system figure, which must lie within the
                // spinner's 50 to 300 range for the assignment to succeed.
                numericUpDownRenderResolution.Value = (Decimal)fSystemDPI;
                numericUpDownRenderResolution.Enabled = false;
            }
            else
            {
                radioButtonResolutionSystem.Checked = false;
                radioButtonResolutionCustom.Checked = true;
                // A stored custom value can only come from this spinner, so it is already within
                // its range.
                numericUpDownRenderResolution.Value = (Decimal)fResolution;
                numericUpDownRenderResolution.Enabled = true;
            }

            // The spinner accepts 4 to 1200. This assignment also passes through
            // numericUpDownTiffDpi_ValueChanged, which updates m_nPreviousTiffDpi.
            numericUpDownTiffDpi.Value = (Decimal)(m_oRedline.PreferencesDictionary.GetInt(
                "QuickTiff",
                "Dpi",
                300));

            checkBoxUseLargeIcons.Checked = m_oRedline.ᐓ().LargeIcons;

            String sUnits = m_oRedline.PreferencesDictionary.GetString(
                "Units",
                "Units",
                UnitsManager.UnitsEnuToString(UnitsManager.UnitsEnu.Inches));
            // Falls back to inches when the stored string matches no item's ToString. The loop
            // then leaves m_eUnits and SelectedItem at inches.
            m_eUnits = UnitsManager.UnitsEnu.Inches;
            // Selecting the inches item raises comboBoxUnits_SelectedIndexChanged, which converts
            // the spinner value. That result is discarded when SetGridSpacing below writes the
            // stored spacing.
            comboBoxUnits.SelectedItem = m_oUnitsInches;
            foreach (ComboBoxItemUnits oComboBoxItemUnits in comboBoxUnits.Items)
            {
                if (oComboBoxItemUnits.ToString() == sUnits)
                {
                    // m_eUnits is updated before SelectedItem, so the change handler sees the same
                    // old and new units and converts nothing.
                    m_eUnits = oComboBoxItemUnits.Units;
                    comboBoxUnits.SelectedItem = oComboBoxItemUnits;
                }
            }
            // The label mirrors the combo text, which is the selected item's ToString.
            labelUnits.Text = comboBoxUnits.Text;

            checkBoxShowGrid.Checked = m_oRedline.PreferencesDictionary.GetBool("Units", "ShowGrid", false);
            checkBoxSnapToGrid.Checked = m_oRedline.PreferencesDictionary.GetBool("Units", "SnapToGrid", false);

            // The spacing is stored in whatever units were chosen when it was saved, and
            // SetGridSpacing reads it in m_eUnits. Both come from the same save, so they agree.
            Single fGridSpacing = m_oRedline.PreferencesDictionary.GetFloat("Units", "GridSpacing", 0.25f);

            // Clamps to the limits for the current units; for example, a stored 3.0 shows as 2.0
            // in inches.
            SetGridSpacing(fGridSpacing);

            // The interval list has four items, so only indexes 0 to 3 are valid; the default 1 is
            // the second item.
            comboBoxNewRefreshInterval.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt("StartPanel", "NEWS_REFRESH_INTERVAL", 1);
            checkBoxShowStartPage.Checked = m_oRedline.PreferencesDictionary.GetBool("StartPanel", "DISPLAY_START_PAGE", true);

            checkBoxStartWithBlankPage.Checked = m_oRedline.PreferencesDictionary.GetBool("Startup", "StartWithBlankPage", false);

            checkBoxInvertMouseWheelZoom.Checked = m_oRedline.PreferencesDictionary.GetBool("Navigation", "InvertMouseWheel", false);
            checkBoxMouseWheelZoomSingle.Checked = m_oRedline.PreferencesDictionary.GetBool("Navigation", "MouseWheelZoomSingle", true);
            checkBoxMouseWheelZoomContinuous.Checked = m_oRedline.PreferencesDictionary.GetBool("Navigation", "MouseWheelZoomContinuous", false);
            // The sensitivity spinner accepts 1 to 20.
            numericUpDownMouseWheelSensitivity.Value = m_oRedline.PreferencesDictionary.GetInt("Navigation", "MouseWheelSensitivity", 5);
            checkBoxEnableTabletZoom.Checked = m_oRedline.PreferencesDictionary.GetBool("Navigation", "EnableTabletZoom", true);
            checkBoxSynchronizeViews.Checked = m_oRedline.PreferencesDictionary.GetBool("Navigation", "SynchronizeViews", false);
            checkBoxEnableHorizontalScrollbar.Checked = m_oRedline.PreferencesDictionary.GetBool("Navigation", "EnableHorizontalScroll", true);

            checkBoxStickyInterractions.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "StickyMarkupTools", false);
            checkBoxWordWrapInMarkupTab.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "MarkupTabWordWrap", true);
            // Changing Checked raises checkBoxUseRichTextInMarkupTab_CheckedChanged. The two lines
            // below repeat its rule so it holds even when the value did not change.
            checkBoxUseRichTextInMarkupTab.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "MarkupTabUseRichText", false);
            checkBoxWordWrapInMarkupTab.Enabled = !checkBoxUseRichTextInMarkupTab.Checked;
            // With rich text on, word wrap is forced on and disabled, so OK stores
            // MarkupTabWordWrap as true whenever MarkupTabUseRichText is true.
            if (checkBoxUseRichTextInMarkupTab.Checked) { checkBoxWordWrapInMarkupTab.Checked = true; }
            numericUpDownDimmerMarkup.Value = m_oRedline.PreferencesDictionary.GetInt("Markup", "MarkupDimmer", 40);
            // The spinner's Maximum is 5000 with a step of 100, so a stored interval above 5000
            // throws here.
            numericUpDownPenCommitInterval.Value = m_oRedline.PreferencesDictionary.GetInt("Markup", "PenCommitInterval", 600);
            // When the key is missing, the default follows TabletUtil.IsTabletPC, so it differs
            // from one machine to another.
            checkBoxPenUseTabletCursors.Checked = m_oRedline.PreferencesDictionary.GetBool(
                "Markup",
                "UseTabletPCCursors",
                TabletUtil.IsTabletPC);

            Boolean bShowRecognition = TabletUtil.RECOGNIZER_EXISTS;
            // Without the recognizer, the three recognition controls are hidden rather than
            // disabled.
            comboBoxPenAutoRecognizeTolerance.Visible = labelPenAutoRecongizeTolerance.Visible = checkBoxPenAutoRecongizeText.Visible = bShowRecognition;
            // The box is forced off without the recognizer, and OK saves it as shown, so on such a
            // machine PenAutoRecognizeText is stored as false after OK.
            checkBoxPenAutoRecongizeText.Checked = bShowRecognition && m_oRedline.PreferencesDictionary.GetBool("Markup", "PenAutoRecognizeText", true);
            // The tolerance list has three items; the default 2 is the last one.
            comboBoxPenAutoRecognizeTolerance.SelectedIndex = m_oRedline.PreferencesDictionary.GetInt("Markup", "PenAutoRecognizeTextSensitivity", 2);
            // Repeats checkBoxPenAutoRecongizeText_CheckedChanged, which does not run when the
            // assignment above left Checked unchanged.
            comboBoxPenAutoRecognizeTolerance.Enabled = labelPenAutoRecongizeTolerance.Enabled = checkBoxPenAutoRecongizeText.Checked;

            checkBoxAutoSizeFreeText.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "AutoSizeFreeText", false);
            checkBoxCopySelectedTextIntoTextMarkups.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "CopyTextIntoTextMarkup", false);
            checkBoxEnableTextHighlighting.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "EnableTextHighlighting", true);
            checkBoxZoomFitMarkups.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "ZoomFitMarkups", false);
            checkBoxAutoSetAsDefault.Checked = m_oRedline.PreferencesDictionary.GetBool("Markup", "AutoSetAsDefault", true);

            // Like the snapshot list, this is rebuilt on every Load. It holds only boxed ints,
            // which OK relies on when it unboxes.
            comboBoxMaximumPrintDPI.Items.Clear();
            comboBoxMaximumPrintDPI.Items.Add(72);
            comboBoxMaximumPrintDPI.Items.Add(96);
            comboBoxMaximumPrintDPI.Items.Add(120);
            comboBoxMaximumPrintDPI.Items.Add(150);
            comboBoxMaximumPrintDPI.Items.Add(200);
            comboBoxMaximumPrintDPI.Items.Add(300);
            comboBoxMaximumPrintDPI.Items.Add(400);
            comboBoxMaximumPrintDPI.Items.Add(500);
            comboBoxMaximumPrintDPI.Items.Add(600);

            // SelectedItem is matched with Equals. A stored value not in the list, such as 250,
            // finds no item and leaves nothing selected, so OK keeps the stored value.
            comboBoxMaximumPrintDPI.SelectedItem = m_oRedline.PreferencesDictionary.GetInt("Printing", "MaxDPI", 300);

            // Profiles are loaded after the preference controls. This reads the active profile and
            // folder from the profile manager and fills both profile controls.
            LoadProfileSettings();

            InitializeToolSets();
            // Runs after InitializeToolSets because it places the buttons using the list view's
            // TopItem, which exists only once items are present.
            LayoutToolSetButtons();
        }

        /// <summary>
        /// Places the up, down and delete buttons in the gap left of the tool list, one below
        /// another. Half of the spare width in the gap is also used as the vertical space between
        /// buttons. For example, with the list at Left 40 and 24-pixel-wide buttons, nX is (40 -
        /// 24) / 2 + 1 = 9, and each button sits 9 pixels below the previous one.
        /// </summary>
        private void LayoutToolSetButtons()
        {
            ListViewItem oTopItem = listViewToolchest.TopItem;
            // 24 is used when the list is empty and has no TopItem.
            Int32 nSmallOffset = 24;
            if (oTopItem != null)
            {
                // Lines the first button up with the top row of the list rather than its header.
                nSmallOffset = oTopItem.Bounds.Top;
            }

            Int32 nXOffset = listViewToolchest.Left;
            Int32 nX = (nXOffset - buttonToolchestUp.Width) / 2 + 1;
            Int32 nY = listViewToolchest.Top + nSmallOffset;

            buttonToolchestUp.Location = new Point(nX, nY);

            nY += buttonToolchestUp.Height + nX;

            buttonToolchestDown.Location = new Point(nX, nY);

            nY += buttonToolchestDown.Height + nX;
            buttonToolchestDelete.Location = new Point(nX, nY);
        }

        /// <summary>
        /// Writes every control back to the dictionary, then saves the profile choice, then calls
        /// OnValuesLoaded. Nothing is written unless a profile is selected.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            ProfileItem oActiveProfileItem = comboBoxProfiles.SelectedItem as ProfileItem;

            if (oActiveProfileItem == null)
            {
                // Setting DialogResult back to None keeps a modal dialog open, so the user can
                // pick a profile and press OK again.
                DialogResult = DialogResult.None;
                m_oRedline.DoErrorMessage(Properties.Resources.ᕋ());
                return;
            }

            m_oRedline.PreferencesDictionary.SetString("General",
                "UserName",
                textBoxUserName.Text);

            // Only index 0 holds a string, so this branch stores -1, the marker Load maps back to
            // that entry.
            if (comboBoxSnapshotResolution.SelectedItem is String)
            {
            m_oRedline.PreferencesDictionary.SetInt("Snapshot", "SnapshotResolution", -1);
            }
            else
            {
                // Load always leaves an item selected, so this unboxes one of the listed or
                // appended ints.
                m_oRedline.PreferencesDictionary.SetInt("Snapshot", "SnapshotResolution", (Int32)comboBoxSnapshotResolution.SelectedItem);
            }

            m_oRedline.PreferencesDictionary.SetBool("Snapshot", "TakeVectorSnapshots", checkBoxTakeVectorSnapshots.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Snapshot", "IncludeMarkupsInSnapshots", checkBoxIncludeMarkupsInSnapshots.Checked);

            // Combo choices are stored as indexes, so reordering a combo's items changes what
            // stored values mean.
            m_oRedline.PreferencesDictionary.SetInt("General",
                "SaveMode",
                comboBoxSaveMode.SelectedIndex);

            m_oRedline.PreferencesDictionary.SetInt("Document",
                "PageLayout",
                comboBoxPageLayout.SelectedIndex);

            m_oRedline.PreferencesDictionary.SetInt("Document",
                "PageDisplay",
                comboBoxPageDisplay.SelectedIndex);

            m_oRedline.PreferencesDictionary.SetInt("Rendering",
                "RenderStyle",
                comboBoxRenderStyle.SelectedIndex);

            m_oRedline.PreferencesDictionary.SetInt("Rendering",
                "RenderRate",
                comboBoxContinuousDrawRefreshRate.SelectedIndex);

            m_oRedline.PreferencesDictionary.SetBool("Rendering",
                "BlendModes",
                checkBoxBlendModes.Checked);

            m_oRedline.PreferencesDictionary.SetBool("Rendering",
                "FillAntiAlias",
                checkBoxFillAntiAlias.Checked);

            // The spinner holds whole percentages; PreferencesDictionary_Loaded later divides by
            // 100.
            m_oRedline.PreferencesDictionary.SetInt("Rendering",
                "PageDimmer",
                (Int32)(numericUpDownDimmerPage.Value));

            if (radioButtonResolutionSystem.Checked)
            {
                // 0 lies below the 50 threshold that Load and PreferencesDictionary_Loaded use, so
                // it reads back as System.
                m_oRedline.PreferencesDictionary.SetFloat("Rendering",
                    "Resolution",
                    0.0f);
            }
            else
            {
                m_oRedline.PreferencesDictionary.SetFloat("Rendering",
                    "Resolution",
                    Decimal.ToSingle(numericUpDownRenderResolution.Value));
            }

            m_oRedline.PreferencesDictionary.SetInt("QuickTiff",
                "Dpi",
                (Int32)(numericUpDownTiffDpi.Value));

            m_oRedline.ᐓ().LargeIcons = checkBoxUseLargeIcons.Checked;

            // Stores the item's ToString, the same string Load compares with and
            // PreferencesDictionary_Loaded passes to UnitsManager.StringToUnitsEnu.
            m_oRedline.PreferencesDictionary.SetString("Units",
                "Units",
                comboBoxUnits.SelectedItem.ToString());

            m_oRedline.PreferencesDictionary.SetBool("Units",
                "ShowGrid",
                checkBoxShowGrid.Checked);

            m_oRedline.PreferencesDictionary.SetBool("Units",
                "SnapToGrid",
                checkBoxSnapToGrid.Checked);

            // The spinner value is saved as it is, in the chosen units, with no conversion to
            // points.
            m_oRedline.PreferencesDictionary.SetFloat("Units",
                "GridSpacing",
                Decimal.ToSingle(numericUpDownGridSpacing.Value));

            m_oRedline.PreferencesDictionary.SetInt("StartPanel", "NEWS_REFRESH_INTERVAL", comboBoxNewRefreshInterval.SelectedIndex);
            m_oRedline.PreferencesDictionary.SetBool("StartPanel", "DISPLAY_START_PAGE", checkBoxShowStartPage.Checked);

            m_oRedline.PreferencesDictionary.SetBool("Startup", "StartWithBlankPage", checkBoxStartWithBlankPage.Checked);

            m_oRedline.PreferencesDictionary.SetBool("Navigation", "InvertMouseWheel", checkBoxInvertMouseWheelZoom.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Navigation", "MouseWheelZoomSingle", checkBoxMouseWheelZoomSingle.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Navigation", "MouseWheelZoomContinuous", checkBoxMouseWheelZoomContinuous.Checked);
            m_oRedline.PreferencesDictionary.SetInt("Navigation", "MouseWheelSensitivity", (Int32)(numericUpDownMouseWheelSensitivity.Value));
            m_oRedline.PreferencesDictionary.SetBool("Navigation", "EnableTabletZoom", checkBoxEnableTabletZoom.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Navigation", "SynchronizeViews", checkBoxSynchronizeViews.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Navigation", "EnableHorizontalScroll", checkBoxEnableHorizontalScrollbar.Checked);

            m_oRedline.PreferencesDictionary.SetBool("Markup", "StickyMarkupTools", checkBoxStickyInterractions.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "MarkupTabWordWrap", checkBoxWordWrapInMarkupTab.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "MarkupTabUseRichText", checkBoxUseRichTextInMarkupTab.Checked);
            m_oRedline.PreferencesDictionary.SetInt("Markup", "MarkupDimmer", (Int32)(numericUpDownDimmerMarkup.Value));
            m_oRedline.PreferencesDictionary.SetInt("Markup", "PenCommitInterval", (Int32)(numericUpDownPenCommitInterval.Value));
            m_oRedline.PreferencesDictionary.SetBool("Markup", "UseTabletPCCursors", checkBoxPenUseTabletCursors.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "PenAutoRecognizeText", checkBoxPenAutoRecongizeText.Checked);
            // Saved even when the tolerance controls are hidden or disabled, so the last index is
            // kept.
            m_oRedline.PreferencesDictionary.SetInt("Markup", "PenAutoRecognizeTextSensitivity", comboBoxPenAutoRecognizeTolerance.SelectedIndex);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "AutoSizeFreeText", checkBoxAutoSizeFreeText.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "CopyTextIntoTextMarkup", checkBoxCopySelectedTextIntoTextMarkups.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "EnableTextHighlighting", checkBoxEnableTextHighlighting.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "ZoomFitMarkups", checkBoxZoomFitMarkups.Checked);
            m_oRedline.PreferencesDictionary.SetBool("Markup", "AutoSetAsDefault", checkBoxAutoSetAsDefault.Checked);
            // Unboxes the selected int. The list holds only ints. With no selection the stored
            // value is kept.
            if (comboBoxMaximumPrintDPI.SelectedItem != null)
            {
                m_oRedline.PreferencesDictionary.SetInt("Printing", "MaxDPI", (Int32)(comboBoxMaximumPrintDPI.SelectedItem));
            }

            // Must come after the check at the top, because it stores the selected combo item as
            // the active profile.
            SaveProfileSettings();

            // Called only after every Set and SaveProfileSettings, so anything it reads from the
            // dictionary or the profile manager already holds the dialog's values.
            m_oRedline.PreferencesDictionary.OnValuesLoaded(this);

            m_oRedline.ᐪ();

            m_oRedline.ᐞ();
        }

        /// <summary>
        /// Writes nothing to the preferences dictionary, so control changes are dropped.
        /// Profile-file and tool-set edits made through their buttons have already reached the disk
        /// and the tool chest, so Cancel leaves them in place.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // m_oRedline.ᐌ().ᐁ() is the same chain that LoadProfileSettings stores as a
            // ProfileManager.
            m_oRedline.ᐌ().ᐁ().dzi();

            m_oRedline.ᐞ();

            ProfileItem oActiveProfileItem = comboBoxProfiles.SelectedItem as ProfileItem;

            // The second call on that object runs only when the profiles combo has no ProfileItem
            // selected.
            if (oActiveProfileItem == null)
            {
                m_oRedline.ᐌ().ᐁ().dzj();
            }
        }

        /// <summary>
        /// Does the reverse of PreferencesDictionary_Loaded: it copies the current static settings
        /// and live object state into the dictionary the event supplies, under the same keys.
        /// </summary>
        private void PreferencesDictionary_Resync(Object sender, PreferencesDictionaryEventArgs e)
        {
            e.PrefDict.SetString("General", "UserName", AnnotationMarkup.USER_NAME);

            e.PrefDict.SetInt("Snapshot", "SnapshotResolution", SelectSnapshot.RESOLUTION);
            e.PrefDict.SetBool("Snapshot", "TakeVectorSnapshots", SelectSnapshot.TAKE_VECTOR);
            e.PrefDict.SetBool("Snapshot", "IncludeMarkupsInSnapshots", SelectSnapshot.INCLUDE_MARKUPS);

            e.PrefDict.SetBool("Rendering", "BlendModes", APDFGraphics.GlobalBlendModeEnabled);
            e.PrefDict.SetBool("Rendering", "FillAntiAlias", PDFGraphicsSettings.FILL_ANTI_ALIASING);
            // Stored as a whole percentage; for example, 0.4 times 100 gives 40. The Int32 cast
            // truncates toward zero instead of rounding.
            e.PrefDict.SetInt("Rendering", "PageDimmer", (Int32)(PDFGraphicsSettings.PAGE_DIMMER * 100.0f));

            // PreferencesDictionary_Loaded sets BaseScaleX to Redline.dp for the System choice, so
            // equality is written back as 0. A custom resolution that happens to equal Redline.dp
            // times 72 is therefore also written as 0.
            if (Redline.dp == Redline.BaseScaleX)
            {
                e.PrefDict.SetFloat("Rendering", "Resolution", 0.0f);
            }
            else
            {
                // Undoes the division by 72 made on load; for example, 150 becomes about 2.0833
                // and then about 150 again, within float rounding.
                e.PrefDict.SetFloat("Rendering", "Resolution", Redline.BaseScaleX * 72.0f);
            }

            e.PrefDict.SetString("Units", "Units", UnitsManager.UnitsEnuToString(m_oRedline.ᐔ().CurrentUnits));
            e.PrefDict.SetBool("Units", "ShowGrid", m_oRedline.ᐔ().ShowGrid);
            e.PrefDict.SetBool("Units", "SnapToGrid", m_oRedline.ᐔ().SnapToGrid);
            e.PrefDict.SetFloat("Units", "GridSpacing", m_oRedline.ᐔ().GridSpacing);

            e.PrefDict.SetBool("Navigation", "InvertMouseWheel", m_oRedline.DockContainer.DocumentManager.ᐇ());
            e.PrefDict.SetBool("Navigation", "MouseWheelZoomSingle", m_oRedline.DockContainer.DocumentManager.ᐈ());
            e.PrefDict.SetBool("Navigation", "MouseWheelZoomContinuous", m_oRedline.DockContainer.DocumentManager.ᐉ());
            e.PrefDict.SetInt("Navigation", "MouseWheelSensitivity", m_oRedline.DockContainer.DocumentManager.ᐊ());
            e.PrefDict.SetBool("Navigation", "EnableTabletZoom", m_oRedline.DockContainer.DocumentManager.ᐋ());
            e.PrefDict.SetBool("Navigation", "EnableHorizontalScroll", m_oRedline.DockContainer.DocumentManager.ᐌ());

            e.PrefDict.SetBool("Markup", "StickyMarkupTools", m_oRedline.ᐏ().GlobalStickyMarkupTools);
            e.PrefDict.SetInt("Markup", "MarkupDimmer", (Int32)(PDFGraphicsSettings.MARKUP_DIMMER * 100.0f));
            e.PrefDict.SetBool("Markup", "AutoSizeFreeText", AEditRichText.AUTOSIZE_TEXT);
            e.PrefDict.SetBool("Markup", "CopyTextIntoTextMarkup", SelectText.COPY_TEXT_INTO_MARKUPS);
            e.PrefDict.SetBool("Markup", "EnableTextHighlighting", AddInkTablet.brf);
            e.PrefDict.SetBool("Markup", "ZoomFitMarkups", DockTabMarkup.ZOOM_FIT_MARKUPS);
            e.PrefDict.SetBool("Markup", "AutoSetAsDefault", DefaultsManager.AUTO_SET_AS_DEFAULT);

            e.PrefDict.SetInt("Printing", "MaxDPI", PDFPrintDocument.StaticMaxResolution);
        }

        /// <summary>
        /// Copies dictionary values into static settings, the Redline object and the document
        /// manager, giving each key the same default that Load shows when the key is missing.
        /// </summary>
        private void PreferencesDictionary_Loaded(Object sender, PreferencesDictionaryEventArgs e)
        {
            AnnotationMarkup.USER_NAME = e.PrefDict.GetString("General",
                "UserName",
                AnnotationMarkup.USER_NAME);

            SelectSnapshot.RESOLUTION = e.PrefDict.GetInt("Snapshot", "SnapshotResolution", 96);
            SelectSnapshot.TAKE_VECTOR = e.PrefDict.GetBool("Snapshot", "TakeVectorSnapshots", true);
            SelectSnapshot.INCLUDE_MARKUPS = e.PrefDict.GetBool("Snapshot", "IncludeMarkupsInSnapshots", true);

            APDFGraphics.GlobalBlendModeEnabled = e.PrefDict.GetBool("Rendering",
                "BlendModes",
                true);

            PDFGraphicsSettings.FILL_ANTI_ALIASING = e.PrefDict.GetBool("Rendering",
                "FillAntiAlias",
                true);

            // Converts the stored percentage into a fraction; for example, 40 becomes 0.4.
            PDFGraphicsSettings.PAGE_DIMMER = e.PrefDict.GetInt("Rendering",
                "PageDimmer",
                40) / 100.0f;

            Single fResolution = e.PrefDict.GetFloat("Rendering",
                "Resolution",
                0.0f);
            // Uses the same below-50 test as Load. A stored 0 takes the first branch, which copies
            // the Redline.dp and Redline.dq values into the base scales.
            if (fResolution < 50.0f)
            {
                Redline.BaseScaleX = Redline.dp;
                Redline.BaseScaleY = Redline.dq;
            }
            else
            {
                // Both axes get the same scale; for example, a custom 144 gives 144 / 72 = 2.0.
                Redline.BaseScaleY = Redline.BaseScaleX = fResolution / 72.0f;
                Redline.dr = true;
            }

            // Parses the string that OK stored from the units item's ToString. If the key is
            // missing, the inches string is parsed.
            m_oRedline.ᐔ().CurrentUnits = UnitsManager.StringToUnitsEnu(e.PrefDict.GetString("Units",
                "Units",
                UnitsManager.UnitsEnuToString(UnitsManager.UnitsEnu.Inches)));
            m_oRedline.ᐔ().ShowGrid = e.PrefDict.GetBool("Units",
                "ShowGrid",
                false);
            m_oRedline.ᐔ().SnapToGrid = e.PrefDict.GetBool("Units",
                "SnapToGrid",
                false);
            m_oRedline.ᐔ().GridSpacing = e.PrefDict.GetFloat("Units",
                "GridSpacing",
                0.25f);

            m_oRedline.DockContainer.DocumentManager.SyncViews = e.PrefDict.GetBool("Navigation",
                "SynchronizeViews",
                false);
            m_oRedline.DockContainer.DocumentManager.ᐁ(e.PrefDict.GetBool("Navigation",
                "InvertMouseWheel",
                false));
            m_oRedline.DockContainer.DocumentManager.ᐂ(e.PrefDict.GetBool("Navigation",
                "MouseWheelZoomSingle",
                true));
            m_oRedline.DockContainer.DocumentManager.ᐃ(e.PrefDict.GetBool("Navigation",
                "MouseWheelZoomContinuous",
                false));
            m_oRedline.DockContainer.DocumentManager.ᐂ(e.PrefDict.GetInt("Navigation",
                "MouseWheelSensitivity",
                5));
            m_oRedline.DockContainer.DocumentManager.ᐄ(e.PrefDict.GetBool("Navigation",
                "EnableTabletZoom",
                true));
            m_oRedline.DockContainer.DocumentManager.ᐅ(e.PrefDict.GetBool("Navigation", 
                "EnableHorizontalScroll", 
                true));

            m_oRedline.ᐏ().GlobalStickyMarkupTools = e.PrefDict.GetBool("Markup",
                    "StickyMarkupTools",
                    false);
            // Same percent-to-fraction rule as the page dimmer; for example, 40 becomes 0.4.
            PDFGraphicsSettings.MARKUP_DIMMER = e.PrefDict.GetInt("Markup",
                    "MarkupDimmer",
                    40) / 100.0f;
            AEditRichText.AUTOSIZE_TEXT = e.PrefDict.GetBool("Markup",
                "AutoSizeFreeText",
                false);
            SelectText.COPY_TEXT_INTO_MARKUPS = e.PrefDict.GetBool("Markup",
                "CopyTextIntoTextMarkup",
                false);
            AddInkTablet.brf = e.PrefDict.GetBool("Markup",
                "EnableTextHighlighting",
                true);
            DockTabMarkup.ZOOM_FIT_MARKUPS = e.PrefDict.GetBool("Markup",
                "ZoomFitMarkups",
                false);
            DefaultsManager.AUTO_SET_AS_DEFAULT = e.PrefDict.GetBool("Markup",
                "AutoSetAsDefault",
                true);

            // Only values from the print-DPI list, or a value already stored, reach this key
            // through the dialog.
            PDFPrintDocument.StaticMaxResolution = e.PrefDict.GetInt("Printing",
                "MaxDPI",
                300);
        }

        /// <summary>
        /// Allows you to have a list of fixed dpi settings
        /// </summary>
        private void numericUpDownTiffDpi_ValueChanged(object sender, EventArgs e)
        {
            // An arrow step of exactly one from a value in this list jumps to the neighbouring
            // list entry. For example, from 300 the up arrow gives 301, which becomes 400, and the
            // down arrow gives 299, which becomes 150. Setting Value here runs this handler again;
            // that inner run sees 400 against 300, a change that is not one step, so it only
            // records 400. A typed value not in the list, such as 250, turns the jumps off, and
            // the arrows then move one at a time.
            List<int> oFixedDpi = new List<int>(new int[] { 4, 72, 96, 100, 120, 150, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200 });

            Int32 nPreviousValue = m_nPreviousTiffDpi;
            Int32 nIndex = oFixedDpi.IndexOf(nPreviousValue);
            // The last entry, 1200, has no next value, and 1200 is also the spinner's Maximum.
            if (nIndex < oFixedDpi.Count - 1 && nIndex != -1)
            {
                if (numericUpDownTiffDpi.Value == (nPreviousValue + 1))
                {
                    numericUpDownTiffDpi.Value = oFixedDpi[nIndex + 1];
                }
            }
            // Index 0 is 4, the spinner's Minimum, so a step down to 3 cannot occur and the index
            // never becomes -1.
            if (nIndex >= 0)
            {
                if (numericUpDownTiffDpi.Value == (nPreviousValue - 1))
                {
                    numericUpDownTiffDpi.Value = oFixedDpi[nIndex - 1];
                }
            }

            // Recorded after any jump, so the next step is measured from the value now showing.
            m_nPreviousTiffDpi = (Int32)(numericUpDownTiffDpi.Value);
        }

        /// <summary>
        /// Keeps the grid spacing the same physical length when the units change. The spinner value
        /// is converted from the old units to points, then into the new units, and SetGridSpacing
        /// applies that unit's limits.
        /// </summary>
        private void comboBoxUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelUnits.Text = comboBoxUnits.Text;

            // The old units must be saved before m_eUnits is replaced; otherwise the conversion
            // would treat the value as already being in the new units.
            UnitsManager.UnitsEnu oOldUnits = m_eUnits;
            ComboBoxItemUnits oComboBoxItemUnits = comboBoxUnits.SelectedItem as ComboBoxItemUnits;
            if (oComboBoxItemUnits != null)
            {
                // If SelectedItem is not a units item, m_eUnits is left as it was and the value is
                // converted to the same units.
                m_eUnits = oComboBoxItemUnits.Units;
            }

            Single fValuePoints = m_oRedline.ᐔ().ConvertUnitsToPoints(oOldUnits, Decimal.ToSingle(numericUpDownGridSpacing.Value));
            Single fValueUnits = m_oRedline.ᐔ().ConvertPointsToUnits(m_eUnits, fValuePoints);

            SetGridSpacing(fValueUnits);
        }

        /// <summary>
        /// Sets the grid spinner for the current units: at most 2.0 in steps of 0.025 for inches,
        /// at most 5.0 in steps of 0.1 for centimetres. Values above the maximum or below the
        /// spinner's Minimum are clamped.
        /// </summary>
        private void SetGridSpacing(Single fValue)
        {
            // The spinner is set to Minimum before its Maximum changes, and the new Maximum is set
            // before Value. So the clamped value is always inside the range when assigned, and the
            // Value setter does not throw.
            numericUpDownGridSpacing.Value = numericUpDownGridSpacing.Minimum;

            Single fMaximum = 2.0f;
            Single fIncrement = 0.025f;
            if (m_eUnits == UnitsManager.UnitsEnu.Centimeters)
            {
                fMaximum = 5.0f;
                fIncrement = 0.1f;
            }

            // For example, 6.2 in centimetres becomes 5.0, and 2.5 in inches becomes 2.0.
            if (fValue > fMaximum)
            {
                fValue = fMaximum;
            }
            // Values below the spinner's Minimum, such as 0, are raised to that Minimum instead of
            // throwing.
            if ((Decimal)fValue < numericUpDownGridSpacing.Minimum)
            {
                fValue = Decimal.ToSingle(numericUpDownGridSpacing.Minimum);
            }
            numericUpDownGridSpacing.Maximum = (Decimal)fMaximum;
            numericUpDownGridSpacing.Value = (Decimal)fValue;
            // The step is set last, so the arrows move by 0.025 for inches or by 0.1 for
            // centimetres from the value just set.
            numericUpDownGridSpacing.Increment = (Decimal)fIncrement;
        }

        private void checkBoxPenAutoRecongizeText_CheckedChanged(object sender, EventArgs e)
        {
            // Load repeats this rule after setting Checked, for the case where the event did not
            // fire.
            comboBoxPenAutoRecognizeTolerance.Enabled = labelPenAutoRecongizeTolerance.Enabled = checkBoxPenAutoRecongizeText.Checked;
        }

        private void checkBoxUseRichTextInMarkupTab_CheckedChanged(object sender, EventArgs e)
        {
            // With rich text on, word wrap is forced on and cannot be changed; turning rich text
            // off re-enables the box but leaves it checked.
            checkBoxWordWrapInMarkupTab.Enabled = !checkBoxUseRichTextInMarkupTab.Checked;
            if (checkBoxUseRichTextInMarkupTab.Checked) { checkBoxWordWrapInMarkupTab.Checked = true; }
        }

        private void comboBoxRenderStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only style indexes 1 and 2 use a refresh rate; for example, index 0 disables both
            // the label and the combo. Load calls this directly as well.
            labelContinuousDrawRefreshRate.Enabled = comboBoxContinuousDrawRefreshRate.Enabled =
                comboBoxRenderStyle.SelectedIndex == 1 ||
                comboBoxRenderStyle.SelectedIndex == 2;
        }

        private void radioButtonResolutionCustom_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRenderResolution.Enabled = radioButtonResolutionCustom.Checked;
        }

        /// <summary>
        /// m_oActiveProfile must be set before RefreshProfiles, because that method uses it to
        /// choose the combo selection.
        /// </summary>
        private void LoadProfileSettings()
        {
            ProfileManager oProfileManager = m_oRedline.ᐌ().ᐁ();

            m_oActiveProfile = oProfileManager.ActiveProfile;

            textBoxProfileLocation.Text = oProfileManager.ProfilePath;

            RefreshProfiles();
        }

        private void RefreshProfiles()
        {
            // Uses the folder currently in textBoxProfileLocation, so Browse and Reset list
            // profiles from their new folder before OK saves the path.
            m_aoProfileItems = ProfileManager.ᐁ(textBoxProfileLocation.Text);
            ProfileItem[] aoProfileItems = m_aoProfileItems.ToArray();

            comboBoxProfiles.Items.Clear();
            // The same ProfileItem array fills both the combo and the list view.
            comboBoxProfiles.Items.AddRange(aoProfileItems);

            if (m_oActiveProfile == null)
            {
                // With no active profile, nothing is selected, and OK refuses to close until a
                // profile is chosen.
                comboBoxProfiles.SelectedItem = null;
            }
            else
            {
                // On a DropDownList combo, setting Text selects the item whose text matches. If
                // the active profile's file is not in this folder, nothing matches and nothing is
                // selected.
                comboBoxProfiles.Text = m_oActiveProfile.ProfileName;
            }

            listViewProfiles.Items.Clear();
            listViewProfiles.Items.AddRange(aoProfileItems);

            // Clearing the list view drops its selection, so this disables the buttons that need a
            // selected profile.
            UpdateProfileControls();
        }

        /// <summary>
        /// Enables or disables the controls that rely on the currently
        /// selected item in the profile listview
        /// </summary>
        private void UpdateProfileControls()
        {
            // MultiSelect is off, so the count is 0 or 1.
            Boolean bAnySelected = listViewProfiles.SelectedItems != null && listViewProfiles.SelectedItems.Count == 1;
            Boolean bIsActive = false;

            // Export needs exactly one selected profile.
            buttonProfileExport.Enabled = bAnySelected;

            buttonProfileEdit.Enabled =
                bAnySelected &&
                !bIsActive;

            buttonProfileDelete.Enabled =
                bAnySelected &&
                !bIsActive;
        }

        /// <summary>
        /// Saves the settings associated with these controls
        /// </summary>
        private void SaveProfileSettings()
        {
            // OK only reaches this after confirming a ProfileItem is selected, so ActiveProfile is
            // never set to null from here.
            ProfileManager oProfileManager = m_oRedline.ᐌ().ᐁ();

            oProfileManager.ProfilePath = textBoxProfileLocation.Text;
            oProfileManager.ActiveProfile = comboBoxProfiles.SelectedItem as ProfileItem;
        }

        /// <summary>
        /// Handles the clicking on the "Import" button
        /// </summary>
        private void buttonProfileImport_Click(object sender, EventArgs e)
        {
            try
            {
                // openFileDialog is shared with the tool-set import, so the folder and filter are
                // set again on each use.
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                openFileDialog.Filter = "Mirilix Profiles|*.bpx";
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    String sSourceFile = openFileDialog.FileName;
                    // The file keeps its name and is copied into the folder shown in the location
                    // box; for example, choosing Work.bpx from any folder copies it in as
                    // Work.bpx.
                    String sCopyPath = IOPath.Combine(textBoxProfileLocation.Text, IOPath.GetFileName(sSourceFile));

                    // An existing file of that name is never overwritten; the user is told and
                    // nothing is copied.
                    if (System.IO.File.Exists(sCopyPath))
                    {
                        m_oRedline.DoErrorMessage(Properties.Resources.ᖅ());
                    }
                    else
                    {
                        System.IO.File.Copy(sSourceFile,
                            sCopyPath);

                        // The imported profile is listed but not activated.
                        RefreshProfiles();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs or the file copy is reported rather than passed
                // to the form.
                PDFUtil.Report.Err(ex, Properties.Resources.ᓞ());
            }
        }

        /// <summary>
        /// Handles the clicking on the "Export" button
        /// </summary>
        private void buttonProfileExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (listViewProfiles.SelectedItems != null && listViewProfiles.SelectedItems.Count == 1)
                {
                    ProfileItem oProfileItem = listViewProfiles.SelectedItems[0] as ProfileItem;

                    if (oProfileItem != null)
                    {
                        // The file is found by rebuilding its path from the profile name, so a
                        // file whose name differs from its ProfileName is not exported.
                        String sSourceFile = IOPath.Combine(textBoxProfileLocation.Text, oProfileItem.ProfileName + ".bpx");
                        if (System.IO.File.Exists(sSourceFile))
                        {
                            // Starts the save dialog on the source file itself. ComparePaths then
                            // skips the copy when the user keeps that same path.
                            saveFileDialog.FileName = sSourceFile;
                            saveFileDialog.Filter = "Mirilix Profiles|*.bpx";
                            if (saveFileDialog.ShowDialog(this) == DialogResult.OK && !Win32Util.ComparePaths(sSourceFile, saveFileDialog.FileName))
                            {
                                if (System.IO.File.Exists(saveFileDialog.FileName))
                                {
                                    // File.Copy without overwrite throws when the target exists,
                                    // so an existing target is deleted first; the save dialog is
                                    // where the user confirms replacing it.
                                    System.IO.File.Delete(saveFileDialog.FileName);
                                }

                                System.IO.File.Copy(sSourceFile, saveFileDialog.FileName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources.ᓜ());
            }
        }

        /// <summary>
        /// Handles the clicking on the "Add" button
        /// </summary>
        private void buttonProfileAdd_Click(object sender, EventArgs e)
        {
            // The input box is disposed by the using block when the handler returns.
            using (DialogInputBox oDialogInputBox = new DialogInputBox(m_oRedline, Properties.Resources.ᐽ(), Properties.Resources.ᗃ(), Properties.Resources.ᕄ() + ":"))
            {
                oDialogInputBox.Image = DialogBoxImageEnu.Message;

                if (oDialogInputBox.ShowDialog(this) == DialogResult.OK)
                {
                    Char[] aoInvalid = IOPath.GetInvalidFileNameChars();
                    String sNewName = oDialogInputBox.Value;

                    // Any invalid file-name character anywhere in the name rejects it, since
                    // LastIndexOfAny returns -1 only when none occur.
                    if (sNewName.LastIndexOfAny(aoInvalid) > -1)
                    {
                        this.m_oRedline.DoErrorMessage(Properties.Resources.ᖈ());
                        return;
                    }

                    // The new profile file lives in the listed folder, named after the entered
                    // name plus .bpx.
                    String sFinalPath = IOPath.Combine(textBoxProfileLocation.Text, sNewName + ".bpx");

                    if (System.IO.File.Exists(sFinalPath))
                    {
                        this.m_oRedline.DoErrorMessage(Properties.Resources.ᖅ());
                        return;
                    }

                    // A false result from dzk is reported and stops here, before the lists are
                    // refreshed or the active profile changes.
                    if (!this.m_oRedline.ᐌ().ᐁ().dzk(sFinalPath))
                    {
                        this.m_oRedline.DoErrorMessage(Properties.Resources.ᒊ());
                        return;
                    }

                    // The refresh must come before the selection below, because the combo can only
                    // select the new name once the new item is in its list.
                    RefreshProfiles();

                    if (m_oActiveProfile != null)
                    {
                        // The old active profile is marked before the switch, so that it is not
                        // saved over when the new profile takes over.
                        m_oActiveProfile.MarkToNotSave = true;
                    }

                    // the profiles combo box searches for a profile item whose name is the specified text
                    comboBoxProfiles.Text = sNewName;

                    // The profile manager's folder is set first, so ActivateProfile looks up the
                    // name in the folder the file was just created in.
                    ProfileManager oProfileManager = m_oRedline.ᐌ().ᐁ();
                    oProfileManager.ProfilePath = textBoxProfileLocation.Text;
                    oProfileManager.ActivateProfile(sNewName);
                }
            }
        }

        /// <summary>
        /// Handles the clicking on the "Edit" button
        /// </summary>
        private void buttonProfileEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // As with Delete and Export, the list view's single selection picks the profile to
                // act on.
                if (listViewProfiles.SelectedItems != null && listViewProfiles.SelectedItems.Count == 1)
                {
                    ProfileItem oProfileItem = listViewProfiles.SelectedItems[0] as ProfileItem;

                    if (oProfileItem != null)
                    {
                        String sSourcePath = IOPath.Combine(textBoxProfileLocation.Text, oProfileItem.ProfileName + ".bpx");

                        if (System.IO.File.Exists(sSourcePath))
                        {
                            // The input box starts with the current name filled in.
                            DialogInputBox oDialogInputBox = new DialogInputBox(m_oRedline, Properties.Resources.ᓉ(), Properties.Resources.ᑰ(), Properties.Resources.ᕄ() + ":");
                            oDialogInputBox.Image = DialogBoxImageEnu.Message;
                            oDialogInputBox.Value = oProfileItem.ProfileName;

                            if (oDialogInputBox.ShowDialog(this) == DialogResult.OK)
                            {
                                Char[] aoInvalid = IOPath.GetInvalidFileNameChars();
                                String sNewName = oDialogInputBox.Value;

                                if (sNewName.LastIndexOfAny(aoInvalid) > -1)
                                {
                                    m_oRedline.DoErrorMessage(Properties.Resources.ᖈ());
                                    return;
                                }

                                String sFinalPath = IOPath.Combine(textBoxProfileLocation.Text, sNewName + ".bpx");

                                // Any existing file with the target name stops the rename, so no
                                // profile is overwritten by Move.
                                if (System.IO.File.Exists(sFinalPath))
                                {
                                    m_oRedline.DoErrorMessage(Properties.Resources.ᖅ());
                                    return;
                                }

                                // Renames the file on disk; RefreshProfiles then lists it under
                                // its new name.
                                System.IO.File.Move(sSourcePath, sFinalPath);

                                RefreshProfiles();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the rename, such as a locked file, are reported here rather than
                // passed on.
                PDFUtil.Report.Err(ex, Properties.Resources.ᓛ());
            }
        }

        /// <summary>
        /// Handles the clicking on the "Delete" button
        /// </summary>
        private void buttonProfileDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (listViewProfiles.SelectedItems != null && listViewProfiles.SelectedItems.Count == 1)
                {
                    ProfileItem oProfileItem = listViewProfiles.SelectedItems[0] as ProfileItem;

                    if (oProfileItem != null)
                    {
                        // Like Export, the path is rebuilt from the profile name and the .bpx
                        // extension.
                        String sDeletePath = IOPath.Combine(textBoxProfileLocation.Text, oProfileItem.ProfileName + ".bpx");

                        if (System.IO.File.Exists(sDeletePath))
                        {
                            DialogQuestion DialogQuestion = new DialogQuestion();
                            DialogQuestion.SetRedline(m_oRedline);
                            // The question text is the resource format string with the profile
                            // name filled in.
                            DialogQuestion.SetupQuestion(Properties.Resources.ᒧ(), String.Format(Properties.Resources.ᑛ(), oProfileItem.ProfileName), DialogQuestion.DialogQuestionEnum.Yes_No);

                            if ( DialogQuestion.ShowDialog(this) == DialogResult.Yes)
                            {
                                // The file is removed only after a Yes; any other answer leaves it
                                // in place.
                                System.IO.File.Delete(sDeletePath);

                                RefreshProfiles();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources.ᒩ());
            }
        }

        /// <summary>
        /// Handles the clicking on the "Browse" button
        /// </summary>
        private void toolStripSplitButtonProfileBrowse_ButtonClick(object sender, EventArgs e)
        {
            // The browser starts in the current folder. Both the split button and its Browse menu
            // item are wired to this handler in InitializeComponent.
            folderBrowserDialog.SelectedPath = textBoxProfileLocation.Text;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Only OK changes the folder; the new path reaches the profile manager only when
                // the preferences OK is pressed.
                textBoxProfileLocation.Text = folderBrowserDialog.SelectedPath;
                RefreshProfiles();
            }
        }

        /// <summary>
        /// Handles a click on the "Reset" menu item
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // PreferenceManager.ᐄ is also the folder into which buttonToolchestImport_Click copies
            // imported tool sets.
            textBoxProfileLocation.Text = PreferenceManager.ᐄ;
            RefreshProfiles();
        }

        /// <summary>
        /// Enables or disables the set of controls that rely on the profiles list
        /// </summary>
        private void listViewProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateProfileControls();
        }

        /// <summary>
        /// Closes all Profile and Toolchest GUI items
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void DialogPreferences_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the selection before the items leaves both lists empty when the form
            // closes; Load rebuilds them on the next show.
            listViewProfiles.SelectedItems.Clear();
            listViewProfiles.Items.Clear();

            listViewToolchest.SelectedItems.Clear();
            listViewToolchest.Items.Clear();
        }

        /// <summary>
        /// Retrieves the toolchest dock tab
        /// </summary>
        /// <returns>The conversion of the tab, null if it is not
        /// found</returns>
        private DockTabToolChest GetToolChestTab()
        {
            // The as-cast returns null when no dock tab of that type is found.
            return m_oRedline.DockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
        }

        /// <summary>
        /// Initializes the list of tool sets
        /// </summary>
        private void InitializeToolSets()
        {
            // The list is rebuilt in the tab's own order, so a list index equals the set's
            // position in the tab. The up and down handlers rely on this to reselect by index.
            listViewToolchest.Items.Clear();
            DockTabToolChest oToolchestTab = GetToolChestTab();
            List<ToolChestView> oToolChestViews = oToolchestTab.ᐆ();

            foreach (ToolChestView oToolChestView in oToolChestViews)
            {
                // Each row wraps one ToolChestView, which the other handlers read back through
                // ToolSetItem.ToolChestView.
                listViewToolchest.Items.Add(new ToolSetItem(oToolChestView));
            }

            // The rebuild clears the selection, so this first disables every button that needs a
            // selected set.
            UpdateToolSetControls();
        }

        /// <summary>
        /// Enables or disables toolset controls based on the state of 
        /// the list view
        /// </summary>
        private void UpdateToolSetControls()
        {
            ToolSetItem oCurrentToolSet = null;
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                oCurrentToolSet = listViewToolchest.SelectedItems[0] as ToolSetItem;
            }

            // Starts true so that, with nothing selected, the checks below fail the same way as
            // for a protected set.
            Boolean bSelectedToolMyTools = true;
            Boolean bIsSelected = (oCurrentToolSet != null);
            Int32 nIndex = -1;

            if (bIsSelected)
            {
                nIndex = listViewToolchest.Items.IndexOf(oCurrentToolSet);
                // The My Tools and Recent Tools sets can be modified and moved, but the buttons
                // below keep them from being deleted or exported.
                bSelectedToolMyTools = oCurrentToolSet.ToolChestView.Title == DockTabToolChest.TOOLCHEST_SET_MY_TOOLS ||
                    oCurrentToolSet.ToolChestView.Title == DockTabToolChest.TOOLCHEST_SET_RECENT_TOOLS;
            }

            buttonToolchestDelete.Enabled = bIsSelected && !bSelectedToolMyTools;
            buttonToolchestModify.Enabled = bIsSelected;
            buttonToolchestExport.Enabled = bIsSelected && !bSelectedToolMyTools;
            // For example, the first set has index 0, so Up is disabled for it.
            buttonToolchestUp.Enabled = nIndex > 0;
            // Disabled for the last item or when nothing is selected; for example, with three
            // sets, index 2 disables Down and index 1 enables it.
            buttonToolchestDown.Enabled = nIndex >= listViewToolchest.Items.Count - 1 ? false : bIsSelected;
        }

        /// <summary>
        /// Handles a click on the up tool set button
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestUp_Click(object sender, EventArgs e)
        {
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                ToolSetItem oCurrentToolSet = listViewToolchest.SelectedItems[0] as ToolSetItem;
                // ListViewItem.Index gives the row's current position, which InitializeToolSets
                // keeps equal to its position in the tab.
                Int32 nUpIndex = oCurrentToolSet.Index - 1;

                if (nUpIndex >= 0)
                {
                    DockTabToolChest oToolChestTab = GetToolChestTab();
                    // The order is changed in the tab, not in the list; the list is then rebuilt
                    // from the tab.
                    oToolChestTab.MoveUp(oCurrentToolSet.ToolChestView);

                    InitializeToolSets();

                    // Reselecting raises SelectedIndexChanged, which updates the buttons for the
                    // item's new position; focus makes the highlight visible.
                    listViewToolchest.Items[nUpIndex].Selected = true;
                    listViewToolchest.Focus();
                }
            }
        }

        /// <summary>
        /// Handles a click on the down tool set button
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestDown_Click(object sender, EventArgs e)
        {
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                ToolSetItem oCurrentToolSet = listViewToolchest.SelectedItems[0] as ToolSetItem;
                Int32 nDownIndex = oCurrentToolSet.Index + 1;

                // The last row has no next row, so the click does nothing there.
                if (nDownIndex < listViewToolchest.Items.Count)
                {
                    DockTabToolChest oToolChestTab = GetToolChestTab();
                    oToolChestTab.MoveDown(oCurrentToolSet.ToolChestView);

                    InitializeToolSets();

                    listViewToolchest.Items[nDownIndex].Selected = true;
                    listViewToolchest.Focus();
                }
            }
        }

        /// <summary>
        /// Removes the selected items from the tool chest
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestDelete_Click(object sender, EventArgs e)
        {
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                ToolSetItem oCurrentToolSetItem = listViewToolchest.SelectedItems[0] as ToolSetItem;

                DockTabToolChest oToolChestTab = GetToolChestTab();
                // The set is removed without a confirmation question; the Delete key in the list
                // also comes here.
                oToolChestTab.RemoveToolChestViewToolSet(oCurrentToolSetItem.ToolChestView);

                InitializeToolSets();
            }
        }

        /// <summary>
        /// Adjusts the enabled status of the controls based
        /// on the index
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void listViewToolchest_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolSetControls();
        }

        /// <summary>
        /// Imports a toolchest file
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestImport_Click(object sender, EventArgs e)
        {
            // There are three cases. A file already in the tool-set folder is added straight from
            // there. A file whose name is taken in that folder replaces the old one only after a
            // Yes. Otherwise the file is copied into the folder and then added.
            try
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                openFileDialog.Filter = "Mirilix Tool Set|*.btx";
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    String sSourceFile = openFileDialog.FileName;
                    // The target keeps the chosen file's name inside PreferenceManager.ᐄ.
                    String sCopyPath = IOPath.Combine(PreferenceManager.ᐄ, IOPath.GetFileName(sSourceFile));

                    DockTabToolChest oToolChestTab = GetToolChestTab();

                    // The chosen file is already the target, so copying is skipped and it is only
                    // added.
                    if (Win32Util.ComparePaths(sSourceFile, sCopyPath))
                    {
                        oToolChestTab.AddToolChestViewToolSet(false, sSourceFile, false, false);

                        InitializeToolSets();

                        return;
                    }

                    if (System.IO.File.Exists(sCopyPath))
                    {
                        DialogQuestion DialogQuestion = new DialogQuestion();
                        DialogQuestion.SetRedline(m_oRedline);
                        DialogQuestion.SetupQuestion(Properties.Resources.ᕡ(), Properties.Resources.ᗴ(), DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (DialogQuestion.ShowDialog(this) == DialogResult.Yes)
                        {
                            // The set loaded from the old file is removed from the tab before the
                            // file is deleted, so the tab does not keep a set whose file is gone.
                            ToolChestView oOldToolSet = oToolChestTab.ᐁ(sCopyPath);
                            if (oOldToolSet != null)
                            {
                                oToolChestTab.RemoveToolChestViewToolSet(oOldToolSet);
                            }

                            System.IO.File.Delete(sCopyPath);
                        }
                    }

                    // If the user answered No, the old file still exists, so this is skipped and
                    // nothing is imported.
                    if (!System.IO.File.Exists(sCopyPath))
                    {
                        System.IO.File.Copy(sSourceFile, sCopyPath);

                        oToolChestTab.AddToolChestViewToolSet(false, sCopyPath, false, false);

                        InitializeToolSets();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources.ᓟ());
            }
        }

        /// <summary>
        /// Exports the toolset
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
                {
                    ToolSetItem oCurrentToolSet = listViewToolchest.SelectedItems[0] as ToolSetItem;
                    ToolChestViewToolSet oSavedToolSet = oCurrentToolSet.ToolChestView as ToolChestViewToolSet;

                    // Only a ToolChestViewToolSet with unsaved changes triggers the warning; other
                    // views go straight to the save dialog.
                    if (oSavedToolSet != null && oSavedToolSet.Dirty)
                    {
                        DialogMessage oDialog = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Warn,
                            String.Format(Properties.Resources.ᘚ(), IOPath.GetFileName(oSavedToolSet.FilePath)));
                        oDialog.EnableCancel = true;

                        // Cancel stops the export; any other answer calls ᐁ(true, true) on the set
                        // before the copy.
                        if (oDialog.ShowDialog() == DialogResult.Cancel)
                        {
                            return;
                        }
                        oSavedToolSet.ᐁ(true, true);
                    }

                    saveFileDialog.Filter = "Mirilix Tool Set|*.btx";
                    // The default target is the Desktop, with the set's file name.
                    saveFileDialog.FileName = IOPath.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), 
                        IOPath.GetFileName(oCurrentToolSet.ToolChestView.FilePath));
                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        String sTargetFile = saveFileDialog.FileName;
                        if (System.IO.File.Exists(sTargetFile))
                        {
                            // Removed first because File.Copy without overwrite throws when the
                            // target exists.
                            System.IO.File.Delete(sTargetFile);
                        }

                        // The copy reads FullPath, while the suggested name comes from FilePath.
                        System.IO.File.Copy(oCurrentToolSet.ToolChestView.FullPath, sTargetFile);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources.ᓝ());
            }
        }

        /// <summary>
        /// Displays dialog to add new tool set
        /// </summary>
        /// <param name="sender">Event handler</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestAdd_Click(object sender, EventArgs e)
        {
            // The dialog either creates a new set file or adds an existing one. In both cases the
            // tool list is rebuilt once the tab has been changed.
            try
            {
                ProfileManager oProfileManager = m_oRedline.ᐌ().ᐁ();
                String sActivePath = oProfileManager.ProfilePath;
                // The dialog starts from the profile manager's current folder.
                DialogAddToolSet oDialogAddToolSet = new DialogAddToolSet(sActivePath);
                oDialogAddToolSet.SetRedline(m_oRedline);

                if (oDialogAddToolSet.ShowDialog(this) == DialogResult.OK)
                {
                    DockTabToolChest oToolChestTab = GetToolChestTab();

                    if (oDialogAddToolSet.New)
                    {
                        if (System.IO.File.Exists(oDialogAddToolSet.FileName))
                        {
                            // For a new set, any file already at that name is deleted first, so
                            // the set starts from an empty file.
                            System.IO.File.Delete(oDialogAddToolSet.FileName);
                        }
                        // The tab's hidden flag is the opposite of the dialog's Display choice,
                        // hence the negation here and below.
                        oToolChestTab.AddToolChestViewToolSet(oDialogAddToolSet.Title, !oDialogAddToolSet.Display, oDialogAddToolSet.FileName);
                    }
                    else
                    {
                        ToolChestView oToolChestView = oToolChestTab.ᐁ(oDialogAddToolSet.FullPath);
                        // An existing file that is already loaded, found by its full path, is
                        // refused so that it is not listed twice.
                        if (oToolChestView != null)
                        {
                            m_oRedline.DoErrorMessage(Properties.Resources.ᗵ());
                            return;
                        }

                        oToolChestTab.AddToolChestViewToolSet(!oDialogAddToolSet.Display, oDialogAddToolSet.FileName, false, false);
                    }
                    InitializeToolSets();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources.ᓙ());
            }
        }

        /// <summary>
        /// Shows the modify tool set dialog
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void buttonToolchestModify_Click(object sender, EventArgs e)
        {
            try
            {
                if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
                {
                    ProfileManager oProfileManager = m_oRedline.ᐌ().ᐁ();
                    String sActivePath = oProfileManager.ProfilePath;
                    ToolSetItem oCurrentToolSet = listViewToolchest.SelectedItems[0] as ToolSetItem;

                    // The modify dialog gets the selected ToolSetItem directly, along with the
                    // profile manager's folder.
                    DialogModifyToolSet oDialogModifyToolSet = new DialogModifyToolSet(sActivePath, oCurrentToolSet);
                    if (oDialogModifyToolSet.ShowDialog(this) == DialogResult.OK)
                    {
                        DockTabToolChest oToolChestTab = GetToolChestTab();
                        // Runs only after an OK from the modify dialog; the list is then rebuilt
                        // from the tab.
                        oToolChestTab.ᐅ();

                        InitializeToolSets();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources.ᓙ());
            }
        }

        /// <summary>
        /// Shows the modify tool set dialog
        /// </summary>
        /// <param name="sender">Event handler</param>
        /// <param name="e">Event arguments</param>
        private void listViewToolchest_DoubleClick(object sender, EventArgs e)
        {
            // A double click works like pressing Modify, including its check for a selection.
            buttonToolchestModify_Click(sender, e);
        }

        /// <summary>
        /// Provides a shortcut action for add and delete
        /// </summary>
        /// <param name="sender">Event handler sender</param>
        /// <param name="e">Event arguments</param>
        private void listViewToolchest_KeyDown(object sender, KeyEventArgs e)
        {
            // Insert and Delete reuse the button handlers, passing null event arguments, which
            // those handlers never read. Other keys are ignored.
            switch (e.KeyCode)
            {
                case Keys.Insert:
                    buttonToolchestAdd_Click(sender, null);
                    break;
                case Keys.Delete:
                    buttonToolchestDelete_Click(sender, null);
                    break;
            }
        }

        #endregion

        #region Protected Instance Methods

        /// <summary>
        /// Disposes the designer components container when one was created; the base class then
        /// releases the form.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Instance Properties

        #endregion

        #region Windows Form Controls

        #region Controls - General

        private System.Windows.Forms.CheckBox checkBoxBlendModes;
        private System.Windows.Forms.NumericUpDown numericUpDownTiffDpi;
        private System.Windows.Forms.Label labelTiffDpi;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxUnits;
        /// <summary>
        /// Used by Load as the fallback selection when the stored units string matches no item.
        /// </summary>
        internal readonly ComboBoxItemUnits m_oUnitsInches;
        internal readonly ComboBoxItemUnits m_oUnitsCentimeters;
        private System.Windows.Forms.GroupBox groupBoxStartPanel;
        private System.Windows.Forms.CheckBox checkBoxShowStartPage;
        private System.Windows.Forms.ComboBox comboBoxNewRefreshInterval;
        private System.Windows.Forms.Label labelUpdateFrequency;
        private System.Windows.Forms.CheckBox checkBoxInvertMouseWheelZoom;
        private System.Windows.Forms.CheckBox checkBoxFillAntiAlias;

        #endregion

        #region Controls - TabControl

        /// <summary>
        /// Its page order must match PreferenceTabEnu, because SelectedTab casts between the two.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.TabPage tabPageStartup;
        private System.Windows.Forms.TabPage tabPageNavigation;
        private System.Windows.Forms.TabPage tabPageRendering;
        private System.Windows.Forms.GroupBox groupBoxMouseWheel;
        private System.Windows.Forms.CheckBox checkBoxMouseWheelZoomSingle;
        private System.Windows.Forms.CheckBox checkBoxMouseWheelZoomContinuous;
        private System.Windows.Forms.TabPage tabPageMarkup;
        private System.Windows.Forms.CheckBox checkBoxWordWrapInMarkupTab;
        private System.Windows.Forms.NumericUpDown numericUpDownDimmerMarkup;
        private System.Windows.Forms.Label labelDimmerMarkupPercentange;
        private System.Windows.Forms.NumericUpDown numericUpDownDimmerPage;
        private System.Windows.Forms.Label labelDimmerPagePercentage;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.TabPage tabPageProfiles;
        private System.Windows.Forms.TabPage tabPageToolChest;

        #endregion

        #region Controls - Profiles

        /// <summary>
        /// Read-only for typing; only Browse, Reset and Load change it. Every profile file path is
        /// built from its text.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxProfileLocation;
        private System.Windows.Forms.Label labelProfileLocation;
        private System.Windows.Forms.Button buttonProfileDelete;
        private System.Windows.Forms.Button buttonProfileExport;
        private System.Windows.Forms.Button buttonProfileImport;
        private System.Windows.Forms.Button buttonProfileEdit;
        private System.Windows.Forms.Button buttonProfileAdd;
        private System.Windows.Forms.ListView listViewProfiles;
        private System.Windows.Forms.ColumnHeader columnHeaderProfileName;
        private System.Windows.Forms.Label labelProfileActive;
        /// <summary>
        /// A DropDownList combo, so setting Text selects an existing item and cannot enter a new
        /// value.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxProfiles;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.ToolStrip toolStripProfileBrowse;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonProfileBrowse;
        private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem browseToolStripMenuItem;

        #endregion

        #region Controls - Toolchest

        private System.Windows.Forms.Button buttonToolchestModify;
        private System.Windows.Forms.Button buttonToolchestDelete;
        private System.Windows.Forms.Button buttonToolchestDown;
        private System.Windows.Forms.Button buttonToolchestUp;
        private System.Windows.Forms.Button buttonToolchestAdd;
        /// <summary>
        /// Single-select, so the handlers always act on SelectedItems[0].
        /// </summary>
        private System.Windows.Forms.ListView listViewToolchest;
        private System.Windows.Forms.ColumnHeader columnHeaderToolchestName;
        private System.Windows.Forms.ColumnHeader columnHeaderToolchestPath;
        private System.Windows.Forms.ColumnHeader columnHeaderToolchestVisible;
        private System.Windows.Forms.Button buttonToolchestExport;
        private System.Windows.Forms.Button buttonToolchestImport;

        #endregion

        #region Controls - Units

        private System.Windows.Forms.GroupBox groupBoxUnitsAndGrid;
        private System.Windows.Forms.Label labelGridSpacing;
        private System.Windows.Forms.CheckBox checkBoxSnapToGrid;
        private System.Windows.Forms.CheckBox checkBoxShowGrid;
        /// <summary>
        /// Holds the grid spacing in the units stored in m_eUnits; SetGridSpacing sets its Maximum
        /// and Increment for each unit.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownGridSpacing;
        private System.Windows.Forms.Label labelUnits;
        private System.Windows.Forms.CheckBox checkBoxAutoSizeFreeText;
        private System.Windows.Forms.CheckBox checkBoxUseLargeIcons;

        #endregion

        #region Controls - Rendering

        private System.Windows.Forms.CheckBox checkBoxStickyInterractions;
        private System.Windows.Forms.Panel panelProfileBrowseContainer;

        #endregion

        #region Controls - Render Options

        private System.Windows.Forms.ComboBox comboBoxRenderStyle;
        private System.Windows.Forms.Label labelRenderStyle;

        #endregion

        #region Controls - Document

        private System.Windows.Forms.TabPage tabPageDocument;
        private System.Windows.Forms.ComboBox comboBoxPageDisplay;
        private System.Windows.Forms.Label labelPageDisplay;
        private System.Windows.Forms.ComboBox comboBoxPageLayout;
        private System.Windows.Forms.Label labelPageLayout;
        private System.Windows.Forms.ComboBox comboBoxSaveMode;
        private System.Windows.Forms.Label labelSaveMode;
        private System.Windows.Forms.GroupBox groupBoxDocument;

        #endregion

        #region Controls - Render Options

        private System.Windows.Forms.GroupBox groupBoxRenderOptions;
        private System.Windows.Forms.ComboBox comboBoxMaximumPrintDPI;
        private System.Windows.Forms.Label labelMaximumPrintDPI;

        #endregion

        #region Controls - Navigation

        private System.Windows.Forms.GroupBox groupBoxNavigationOptions;
        private System.Windows.Forms.CheckBox checkBoxSynchronizeViews;
        private System.Windows.Forms.CheckBox checkBoxEnableHorizontalScrollbar;

        #endregion

        #region Controls - Mark Up

        private System.Windows.Forms.Label labelContinuousDrawRefreshRate;
        private System.Windows.Forms.ComboBox comboBoxContinuousDrawRefreshRate;
        private System.Windows.Forms.CheckBox checkBoxUseRichTextInMarkupTab;
        private System.Windows.Forms.CheckBox checkBoxCopySelectedTextIntoTextMarkups;

        #endregion

        #region Controls - Startup

        private System.Windows.Forms.GroupBox groupBoxStartupOptions;
        private System.Windows.Forms.CheckBox checkBoxStartWithBlankPage;

        #endregion

        #region Controls - Resolution

        private System.Windows.Forms.Label labelResolution;
        private System.Windows.Forms.RadioButton radioButtonResolutionCustom;
        private System.Windows.Forms.RadioButton radioButtonResolutionSystem;
        private System.Windows.Forms.Label labelPixelsInch;
        private System.Windows.Forms.NumericUpDown numericUpDownRenderResolution;

        #endregion

        #region Controls - Tablet

        private System.Windows.Forms.TabPage tabPageTablet;
        private System.Windows.Forms.ComboBox comboBoxPenAutoRecognizeTolerance;
        private System.Windows.Forms.Label labelPenAutoRecongizeTolerance;
        private System.Windows.Forms.CheckBox checkBoxPenAutoRecongizeText;
        private System.Windows.Forms.CheckBox checkBoxPenUseTabletCursors;
        private System.Windows.Forms.Label labelPenCommitIntervalMS;
        private System.Windows.Forms.NumericUpDown numericUpDownPenCommitInterval;
        private System.Windows.Forms.Label labelPenCommitInterval;

        #endregion

        #region Controls - Highlighting

        private System.Windows.Forms.CheckBox checkBoxZoomFitMarkups;
        private System.Windows.Forms.CheckBox checkBoxEnableTextHighlighting;

        #endregion

        #region Controls - Mouse Wheel

        private System.Windows.Forms.CheckBox checkBoxAutoSetAsDefault;
        private System.Windows.Forms.Label labelMouseWheelSensitivity;
        private System.Windows.Forms.NumericUpDown numericUpDownMouseWheelSensitivity;

        #endregion

        #region Controls - Navigation

        private System.Windows.Forms.CheckBox checkBoxEnableTabletZoom;

        #endregion

        #region Controls - Snapshot

        private System.Windows.Forms.GroupBox groupBoxSnapshot;
        private System.Windows.Forms.Label labelSnapshotResolution;
        private System.Windows.Forms.CheckBox checkBoxIncludeMarkupsInSnapshots;
        private System.Windows.Forms.CheckBox checkBoxTakeVectorSnapshots;
        /// <summary>
        /// Holds one string entry followed by boxed ints; OK uses the item's type to decide what to
        /// store.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxSnapshotResolution;

        #endregion
        #endregion

        #region Internal Instance Fields

        #region Class : ComboBoxItemUnits

        /// <summary>
        /// Wraps a units value so the combo can show it. ToString also serves as the stored form of
        /// the setting, so changing its text changes how stored preferences are matched.
        /// </summary>
        internal class ComboBoxItemUnits
        {
            private UnitsManager.UnitsEnu m_eUnits;

            public ComboBoxItemUnits(UnitsManager.UnitsEnu pUnits)
            {
                m_eUnits = pUnits;
            }

            public UnitsManager.UnitsEnu Units
            {
                get
                {
                    return m_eUnits;
                }
            }

            /// <summary>
            /// The text comes from UnitsManager.UnitsEnuToString, the same function Load uses for
            /// its default string.
            /// </summary>
            public override String ToString()
            {
                return UnitsManager.UnitsEnuToString(m_eUnits);
            }
        }

        #endregion

        /// <summary>
        /// Member order must stay the same as the order of tab pages in tabControl, because
        /// SelectedTab converts by integer index.
        /// </summary>
        internal enum PreferenceTabEnu
        {
            General,
            Startup,
            Document,
            Rendering,
            Navigation,
            Markup,
            Tablet,
            Profiles,
            Toolchests
        }

        #endregion

        #region Private Instance Fields

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Written only by RefreshProfiles, where it holds the last list read for the profile
        /// folder.
        /// </summary>
        private List<ProfileItem> m_aoProfileItems;
        /// <summary>
        /// Set from the profile manager in LoadProfileSettings; RefreshProfiles uses it to choose
        /// the combo selection, and Add marks it before switching profiles.
        /// </summary>
        private ProfileItem m_oActiveProfile;
        /// <summary>
        /// The units of the value now in the grid spinner. It must be changed in step with that
        /// value, or conversions and limits will use the wrong units.
        /// </summary>
        private UnitsManager.UnitsEnu m_eUnits;

        #endregion

        /// <summary>
        /// Builds the controls and wires their events. Each tool list's button images come from
        /// resource methods, and the Browse menu item shares the split button's click handler. The
        /// TIFF spinner's Value is set before its ValueChanged handler is attached, so the value
        /// 300 that m_nPreviousTiffDpi starts with causes no jump.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPreferences));
            this.checkBoxBlendModes = new System.Windows.Forms.CheckBox();
            this.numericUpDownTiffDpi = new System.Windows.Forms.NumericUpDown();
            this.labelTiffDpi = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxUnits = new System.Windows.Forms.ComboBox();
            this.groupBoxStartPanel = new System.Windows.Forms.GroupBox();
            this.checkBoxShowStartPage = new System.Windows.Forms.CheckBox();
            this.comboBoxNewRefreshInterval = new System.Windows.Forms.ComboBox();
            this.labelUpdateFrequency = new System.Windows.Forms.Label();
            this.checkBoxInvertMouseWheelZoom = new System.Windows.Forms.CheckBox();
            this.checkBoxFillAntiAlias = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.groupBoxSnapshot = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludeMarkupsInSnapshots = new System.Windows.Forms.CheckBox();
            this.checkBoxTakeVectorSnapshots = new System.Windows.Forms.CheckBox();
            this.comboBoxSnapshotResolution = new System.Windows.Forms.ComboBox();
            this.labelSnapshotResolution = new System.Windows.Forms.Label();
            this.checkBoxUseLargeIcons = new System.Windows.Forms.CheckBox();
            this.groupBoxUnitsAndGrid = new System.Windows.Forms.GroupBox();
            this.labelUnits = new System.Windows.Forms.Label();
            this.numericUpDownGridSpacing = new System.Windows.Forms.NumericUpDown();
            this.labelGridSpacing = new System.Windows.Forms.Label();
            this.checkBoxSnapToGrid = new System.Windows.Forms.CheckBox();
            this.checkBoxShowGrid = new System.Windows.Forms.CheckBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.tabPageStartup = new System.Windows.Forms.TabPage();
            this.groupBoxStartupOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxStartWithBlankPage = new System.Windows.Forms.CheckBox();
            this.tabPageDocument = new System.Windows.Forms.TabPage();
            this.groupBoxDocument = new System.Windows.Forms.GroupBox();
            this.labelSaveMode = new System.Windows.Forms.Label();
            this.comboBoxSaveMode = new System.Windows.Forms.ComboBox();
            this.labelPageLayout = new System.Windows.Forms.Label();
            this.comboBoxPageLayout = new System.Windows.Forms.ComboBox();
            this.comboBoxPageDisplay = new System.Windows.Forms.ComboBox();
            this.labelPageDisplay = new System.Windows.Forms.Label();
            this.tabPageRendering = new System.Windows.Forms.TabPage();
            this.groupBoxRenderOptions = new System.Windows.Forms.GroupBox();
            this.labelPixelsInch = new System.Windows.Forms.Label();
            this.numericUpDownRenderResolution = new System.Windows.Forms.NumericUpDown();
            this.radioButtonResolutionCustom = new System.Windows.Forms.RadioButton();
            this.radioButtonResolutionSystem = new System.Windows.Forms.RadioButton();
            this.labelResolution = new System.Windows.Forms.Label();
            this.labelContinuousDrawRefreshRate = new System.Windows.Forms.Label();
            this.comboBoxContinuousDrawRefreshRate = new System.Windows.Forms.ComboBox();
            this.labelRenderStyle = new System.Windows.Forms.Label();
            this.comboBoxRenderStyle = new System.Windows.Forms.ComboBox();
            this.comboBoxMaximumPrintDPI = new System.Windows.Forms.ComboBox();
            this.labelDimmerPagePercentage = new System.Windows.Forms.Label();
            this.labelMaximumPrintDPI = new System.Windows.Forms.Label();
            this.numericUpDownDimmerPage = new System.Windows.Forms.NumericUpDown();
            this.tabPageNavigation = new System.Windows.Forms.TabPage();
            this.groupBoxNavigationOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableHorizontalScrollbar = new System.Windows.Forms.CheckBox();
            this.checkBoxSynchronizeViews = new System.Windows.Forms.CheckBox();
            this.groupBoxMouseWheel = new System.Windows.Forms.GroupBox();
            this.numericUpDownMouseWheelSensitivity = new System.Windows.Forms.NumericUpDown();
            this.labelMouseWheelSensitivity = new System.Windows.Forms.Label();
            this.checkBoxMouseWheelZoomContinuous = new System.Windows.Forms.CheckBox();
            this.checkBoxMouseWheelZoomSingle = new System.Windows.Forms.CheckBox();
            this.tabPageMarkup = new System.Windows.Forms.TabPage();
            this.checkBoxAutoSetAsDefault = new System.Windows.Forms.CheckBox();
            this.checkBoxZoomFitMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxCopySelectedTextIntoTextMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxUseRichTextInMarkupTab = new System.Windows.Forms.CheckBox();
            this.checkBoxStickyInterractions = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoSizeFreeText = new System.Windows.Forms.CheckBox();
            this.labelDimmerMarkupPercentange = new System.Windows.Forms.Label();
            this.numericUpDownDimmerMarkup = new System.Windows.Forms.NumericUpDown();
            this.checkBoxWordWrapInMarkupTab = new System.Windows.Forms.CheckBox();
            this.tabPageTablet = new System.Windows.Forms.TabPage();
            this.checkBoxEnableTabletZoom = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableTextHighlighting = new System.Windows.Forms.CheckBox();
            this.labelPenCommitIntervalMS = new System.Windows.Forms.Label();
            this.numericUpDownPenCommitInterval = new System.Windows.Forms.NumericUpDown();
            this.labelPenCommitInterval = new System.Windows.Forms.Label();
            this.comboBoxPenAutoRecognizeTolerance = new System.Windows.Forms.ComboBox();
            this.labelPenAutoRecongizeTolerance = new System.Windows.Forms.Label();
            this.checkBoxPenAutoRecongizeText = new System.Windows.Forms.CheckBox();
            this.checkBoxPenUseTabletCursors = new System.Windows.Forms.CheckBox();
            this.tabPageProfiles = new System.Windows.Forms.TabPage();
            this.panelProfileBrowseContainer = new System.Windows.Forms.Panel();
            this.toolStripProfileBrowse = new System.Windows.Forms.ToolStrip();
            this.toolStripSplitButtonProfileBrowse = new System.Windows.Forms.ToolStripSplitButton();
            this.browseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelProfileActive = new System.Windows.Forms.Label();
            this.comboBoxProfiles = new System.Windows.Forms.ComboBox();
            this.buttonProfileDelete = new System.Windows.Forms.Button();
            this.buttonProfileExport = new System.Windows.Forms.Button();
            this.buttonProfileImport = new System.Windows.Forms.Button();
            this.buttonProfileEdit = new System.Windows.Forms.Button();
            this.buttonProfileAdd = new System.Windows.Forms.Button();
            this.listViewProfiles = new System.Windows.Forms.ListView();
            this.columnHeaderProfileName = new System.Windows.Forms.ColumnHeader();
            this.textBoxProfileLocation = new System.Windows.Forms.TextBox();
            this.labelProfileLocation = new System.Windows.Forms.Label();
            this.tabPageToolChest = new System.Windows.Forms.TabPage();
            this.buttonToolchestExport = new System.Windows.Forms.Button();
            this.buttonToolchestImport = new System.Windows.Forms.Button();
            this.buttonToolchestModify = new System.Windows.Forms.Button();
            this.buttonToolchestDelete = new System.Windows.Forms.Button();
            this.buttonToolchestDown = new System.Windows.Forms.Button();
            this.buttonToolchestUp = new System.Windows.Forms.Button();
            this.buttonToolchestAdd = new System.Windows.Forms.Button();
            this.listViewToolchest = new System.Windows.Forms.ListView();
            this.columnHeaderToolchestName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderToolchestVisible = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderToolchestPath = new System.Windows.Forms.ColumnHeader();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTiffDpi)).BeginInit();
            this.groupBoxStartPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.groupBoxSnapshot.SuspendLayout();
            this.groupBoxUnitsAndGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSpacing)).BeginInit();
            this.tabPageStartup.SuspendLayout();
            this.groupBoxStartupOptions.SuspendLayout();
            this.tabPageDocument.SuspendLayout();
            this.groupBoxDocument.SuspendLayout();
            this.tabPageRendering.SuspendLayout();
            this.groupBoxRenderOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRenderResolution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerPage)).BeginInit();
            this.tabPageNavigation.SuspendLayout();
            this.groupBoxNavigationOptions.SuspendLayout();
            this.groupBoxMouseWheel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMouseWheelSensitivity)).BeginInit();
            this.tabPageMarkup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerMarkup)).BeginInit();
            this.tabPageTablet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPenCommitInterval)).BeginInit();
            this.tabPageProfiles.SuspendLayout();
            this.panelProfileBrowseContainer.SuspendLayout();
            this.toolStripProfileBrowse.SuspendLayout();
            this.tabPageToolChest.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxBlendModes
            // 
            resources.ApplyResources(this.checkBoxBlendModes, "checkBoxBlendModes");
            this.checkBoxBlendModes.Checked = true;
            this.checkBoxBlendModes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxBlendModes.Name = "checkBoxBlendModes";
            this.checkBoxBlendModes.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTiffDpi
            // 
            resources.ApplyResources(this.numericUpDownTiffDpi, "numericUpDownTiffDpi");
            this.numericUpDownTiffDpi.Maximum = new decimal(new int[] {
            1200,
            0,
            0,
            0});
            this.numericUpDownTiffDpi.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numericUpDownTiffDpi.Name = "numericUpDownTiffDpi";
            this.numericUpDownTiffDpi.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numericUpDownTiffDpi.ValueChanged += new System.EventHandler(this.numericUpDownTiffDpi_ValueChanged);
            // 
            // labelTiffDpi
            // 
            resources.ApplyResources(this.labelTiffDpi, "labelTiffDpi");
            this.labelTiffDpi.Name = "labelTiffDpi";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUnits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxUnits, "comboBoxUnits");
            this.comboBoxUnits.Name = "comboBoxUnits";
            this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
            // 
            // groupBoxStartPanel
            // 
            resources.ApplyResources(this.groupBoxStartPanel, "groupBoxStartPanel");
            this.groupBoxStartPanel.Controls.Add(this.checkBoxShowStartPage);
            this.groupBoxStartPanel.Controls.Add(this.comboBoxNewRefreshInterval);
            this.groupBoxStartPanel.Controls.Add(this.labelUpdateFrequency);
            this.groupBoxStartPanel.Name = "groupBoxStartPanel";
            this.groupBoxStartPanel.TabStop = false;
            // 
            // checkBoxShowStartPage
            // 
            resources.ApplyResources(this.checkBoxShowStartPage, "checkBoxShowStartPage");
            this.checkBoxShowStartPage.Checked = true;
            this.checkBoxShowStartPage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowStartPage.Name = "checkBoxShowStartPage";
            this.checkBoxShowStartPage.UseVisualStyleBackColor = true;
            // 
            // comboBoxNewRefreshInterval
            // 
            resources.ApplyResources(this.comboBoxNewRefreshInterval, "comboBoxNewRefreshInterval");
            this.comboBoxNewRefreshInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNewRefreshInterval.FormattingEnabled = true;
            this.comboBoxNewRefreshInterval.Items.AddRange(new object[] {
            resources.GetString("comboBoxNewRefreshInterval.Items"),
            resources.GetString("comboBoxNewRefreshInterval.Items1"),
            resources.GetString("comboBoxNewRefreshInterval.Items2"),
            resources.GetString("comboBoxNewRefreshInterval.Items3")});
            this.comboBoxNewRefreshInterval.Name = "comboBoxNewRefreshInterval";
            // 
            // labelUpdateFrequency
            // 
            resources.ApplyResources(this.labelUpdateFrequency, "labelUpdateFrequency");
            this.labelUpdateFrequency.Name = "labelUpdateFrequency";
            // 
            // checkBoxInvertMouseWheelZoom
            // 
            resources.ApplyResources(this.checkBoxInvertMouseWheelZoom, "checkBoxInvertMouseWheelZoom");
            this.checkBoxInvertMouseWheelZoom.Name = "checkBoxInvertMouseWheelZoom";
            this.checkBoxInvertMouseWheelZoom.UseVisualStyleBackColor = true;
            // 
            // checkBoxFillAntiAlias
            // 
            resources.ApplyResources(this.checkBoxFillAntiAlias, "checkBoxFillAntiAlias");
            this.checkBoxFillAntiAlias.Name = "checkBoxFillAntiAlias";
            this.checkBoxFillAntiAlias.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageGeneral);
            this.tabControl.Controls.Add(this.tabPageStartup);
            this.tabControl.Controls.Add(this.tabPageDocument);
            this.tabControl.Controls.Add(this.tabPageRendering);
            this.tabControl.Controls.Add(this.tabPageNavigation);
            this.tabControl.Controls.Add(this.tabPageMarkup);
            this.tabControl.Controls.Add(this.tabPageTablet);
            this.tabControl.Controls.Add(this.tabPageProfiles);
            this.tabControl.Controls.Add(this.tabPageToolChest);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.groupBoxSnapshot);
            this.tabPageGeneral.Controls.Add(this.checkBoxUseLargeIcons);
            this.tabPageGeneral.Controls.Add(this.groupBoxUnitsAndGrid);
            this.tabPageGeneral.Controls.Add(this.labelUserName);
            this.tabPageGeneral.Controls.Add(this.comboBoxUnits);
            this.tabPageGeneral.Controls.Add(this.textBoxUserName);
            this.tabPageGeneral.Controls.Add(this.label1);
            this.tabPageGeneral.Controls.Add(this.labelTiffDpi);
            this.tabPageGeneral.Controls.Add(this.numericUpDownTiffDpi);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // groupBoxSnapshot
            // 
            this.groupBoxSnapshot.Controls.Add(this.checkBoxIncludeMarkupsInSnapshots);
            this.groupBoxSnapshot.Controls.Add(this.checkBoxTakeVectorSnapshots);
            this.groupBoxSnapshot.Controls.Add(this.comboBoxSnapshotResolution);
            this.groupBoxSnapshot.Controls.Add(this.labelSnapshotResolution);
            resources.ApplyResources(this.groupBoxSnapshot, "groupBoxSnapshot");
            this.groupBoxSnapshot.Name = "groupBoxSnapshot";
            this.groupBoxSnapshot.TabStop = false;
            // 
            // checkBoxIncludeMarkupsInSnapshots
            // 
            resources.ApplyResources(this.checkBoxIncludeMarkupsInSnapshots, "checkBoxIncludeMarkupsInSnapshots");
            this.checkBoxIncludeMarkupsInSnapshots.Name = "checkBoxIncludeMarkupsInSnapshots";
            this.checkBoxIncludeMarkupsInSnapshots.UseVisualStyleBackColor = true;
            // 
            // checkBoxTakeVectorSnapshots
            // 
            resources.ApplyResources(this.checkBoxTakeVectorSnapshots, "checkBoxTakeVectorSnapshots");
            this.checkBoxTakeVectorSnapshots.Name = "checkBoxTakeVectorSnapshots";
            this.checkBoxTakeVectorSnapshots.UseVisualStyleBackColor = true;
            // 
            // comboBoxSnapshotResolution
            // 
            this.comboBoxSnapshotResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSnapshotResolution.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSnapshotResolution, "comboBoxSnapshotResolution");
            this.comboBoxSnapshotResolution.Name = "comboBoxSnapshotResolution";
            // 
            // labelSnapshotResolution
            // 
            resources.ApplyResources(this.labelSnapshotResolution, "labelSnapshotResolution");
            this.labelSnapshotResolution.Name = "labelSnapshotResolution";
            // 
            // checkBoxUseLargeIcons
            // 
            resources.ApplyResources(this.checkBoxUseLargeIcons, "checkBoxUseLargeIcons");
            this.checkBoxUseLargeIcons.Name = "checkBoxUseLargeIcons";
            this.checkBoxUseLargeIcons.UseVisualStyleBackColor = true;
            // 
            // groupBoxUnitsAndGrid
            // 
            this.groupBoxUnitsAndGrid.Controls.Add(this.labelUnits);
            this.groupBoxUnitsAndGrid.Controls.Add(this.numericUpDownGridSpacing);
            this.groupBoxUnitsAndGrid.Controls.Add(this.labelGridSpacing);
            this.groupBoxUnitsAndGrid.Controls.Add(this.checkBoxSnapToGrid);
            this.groupBoxUnitsAndGrid.Controls.Add(this.checkBoxShowGrid);
            resources.ApplyResources(this.groupBoxUnitsAndGrid, "groupBoxUnitsAndGrid");
            this.groupBoxUnitsAndGrid.Name = "groupBoxUnitsAndGrid";
            this.groupBoxUnitsAndGrid.TabStop = false;
            // 
            // labelUnits
            // 
            resources.ApplyResources(this.labelUnits, "labelUnits");
            this.labelUnits.Name = "labelUnits";
            // 
            // numericUpDownGridSpacing
            // 
            this.numericUpDownGridSpacing.DecimalPlaces = 4;
            resources.ApplyResources(this.numericUpDownGridSpacing, "numericUpDownGridSpacing");
            this.numericUpDownGridSpacing.Increment = new decimal(new int[] {
            25,
            0,
            0,
            196608});
            this.numericUpDownGridSpacing.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownGridSpacing.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownGridSpacing.Name = "numericUpDownGridSpacing";
            this.numericUpDownGridSpacing.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // labelGridSpacing
            // 
            resources.ApplyResources(this.labelGridSpacing, "labelGridSpacing");
            this.labelGridSpacing.Name = "labelGridSpacing";
            // 
            // checkBoxSnapToGrid
            // 
            resources.ApplyResources(this.checkBoxSnapToGrid, "checkBoxSnapToGrid");
            this.checkBoxSnapToGrid.Name = "checkBoxSnapToGrid";
            this.checkBoxSnapToGrid.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowGrid
            // 
            resources.ApplyResources(this.checkBoxShowGrid, "checkBoxShowGrid");
            this.checkBoxShowGrid.Name = "checkBoxShowGrid";
            this.checkBoxShowGrid.UseVisualStyleBackColor = true;
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // textBoxUserName
            // 
            resources.ApplyResources(this.textBoxUserName, "textBoxUserName");
            this.textBoxUserName.Name = "textBoxUserName";
            // 
            // tabPageStartup
            // 
            this.tabPageStartup.Controls.Add(this.groupBoxStartupOptions);
            this.tabPageStartup.Controls.Add(this.groupBoxStartPanel);
            resources.ApplyResources(this.tabPageStartup, "tabPageStartup");
            this.tabPageStartup.Name = "tabPageStartup";
            this.tabPageStartup.UseVisualStyleBackColor = true;
            // 
            // groupBoxStartupOptions
            // 
            this.groupBoxStartupOptions.Controls.Add(this.checkBoxStartWithBlankPage);
            resources.ApplyResources(this.groupBoxStartupOptions, "groupBoxStartupOptions");
            this.groupBoxStartupOptions.Name = "groupBoxStartupOptions";
            this.groupBoxStartupOptions.TabStop = false;
            // 
            // checkBoxStartWithBlankPage
            // 
            resources.ApplyResources(this.checkBoxStartWithBlankPage, "checkBoxStartWithBlankPage");
            this.checkBoxStartWithBlankPage.Name = "checkBoxStartWithBlankPage";
            this.checkBoxStartWithBlankPage.UseVisualStyleBackColor = true;
            // 
            // tabPageDocument
            // 
            this.tabPageDocument.Controls.Add(this.groupBoxDocument);
            resources.ApplyResources(this.tabPageDocument, "tabPageDocument");
            this.tabPageDocument.Name = "tabPageDocument";
            this.tabPageDocument.UseVisualStyleBackColor = true;
            // 
            // groupBoxDocument
            // 
            this.groupBoxDocument.Controls.Add(this.labelSaveMode);
            this.groupBoxDocument.Controls.Add(this.comboBoxSaveMode);
            this.groupBoxDocument.Controls.Add(this.labelPageLayout);
            this.groupBoxDocument.Controls.Add(this.comboBoxPageLayout);
            this.groupBoxDocument.Controls.Add(this.comboBoxPageDisplay);
            this.groupBoxDocument.Controls.Add(this.labelPageDisplay);
            resources.ApplyResources(this.groupBoxDocument, "groupBoxDocument");
            this.groupBoxDocument.Name = "groupBoxDocument";
            this.groupBoxDocument.TabStop = false;
            // 
            // labelSaveMode
            // 
            resources.ApplyResources(this.labelSaveMode, "labelSaveMode");
            this.labelSaveMode.Name = "labelSaveMode";
            // 
            // comboBoxSaveMode
            // 
            this.comboBoxSaveMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSaveMode.FormattingEnabled = true;
            this.comboBoxSaveMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxSaveMode.Items"),
            resources.GetString("comboBoxSaveMode.Items1"),
            resources.GetString("comboBoxSaveMode.Items2")});
            resources.ApplyResources(this.comboBoxSaveMode, "comboBoxSaveMode");
            this.comboBoxSaveMode.Name = "comboBoxSaveMode";
            // 
            // labelPageLayout
            // 
            resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
            this.labelPageLayout.Name = "labelPageLayout";
            // 
            // comboBoxPageLayout
            // 
            this.comboBoxPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageLayout.FormattingEnabled = true;
            this.comboBoxPageLayout.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageLayout.Items"),
            resources.GetString("comboBoxPageLayout.Items1"),
            resources.GetString("comboBoxPageLayout.Items2"),
            resources.GetString("comboBoxPageLayout.Items3"),
            resources.GetString("comboBoxPageLayout.Items4")});
            resources.ApplyResources(this.comboBoxPageLayout, "comboBoxPageLayout");
            this.comboBoxPageLayout.Name = "comboBoxPageLayout";
            // 
            // comboBoxPageDisplay
            // 
            this.comboBoxPageDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageDisplay.FormattingEnabled = true;
            this.comboBoxPageDisplay.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageDisplay.Items"),
            resources.GetString("comboBoxPageDisplay.Items1")});
            resources.ApplyResources(this.comboBoxPageDisplay, "comboBoxPageDisplay");
            this.comboBoxPageDisplay.Name = "comboBoxPageDisplay";
            // 
            // labelPageDisplay
            // 
            resources.ApplyResources(this.labelPageDisplay, "labelPageDisplay");
            this.labelPageDisplay.Name = "labelPageDisplay";
            // 
            // tabPageRendering
            // 
            this.tabPageRendering.Controls.Add(this.groupBoxRenderOptions);
            resources.ApplyResources(this.tabPageRendering, "tabPageRendering");
            this.tabPageRendering.Name = "tabPageRendering";
            this.tabPageRendering.UseVisualStyleBackColor = true;
            // 
            // groupBoxRenderOptions
            // 
            this.groupBoxRenderOptions.Controls.Add(this.labelPixelsInch);
            this.groupBoxRenderOptions.Controls.Add(this.numericUpDownRenderResolution);
            this.groupBoxRenderOptions.Controls.Add(this.radioButtonResolutionCustom);
            this.groupBoxRenderOptions.Controls.Add(this.radioButtonResolutionSystem);
            this.groupBoxRenderOptions.Controls.Add(this.labelResolution);
            this.groupBoxRenderOptions.Controls.Add(this.labelContinuousDrawRefreshRate);
            this.groupBoxRenderOptions.Controls.Add(this.comboBoxContinuousDrawRefreshRate);
            this.groupBoxRenderOptions.Controls.Add(this.labelRenderStyle);
            this.groupBoxRenderOptions.Controls.Add(this.comboBoxRenderStyle);
            this.groupBoxRenderOptions.Controls.Add(this.checkBoxBlendModes);
            this.groupBoxRenderOptions.Controls.Add(this.checkBoxFillAntiAlias);
            this.groupBoxRenderOptions.Controls.Add(this.comboBoxMaximumPrintDPI);
            this.groupBoxRenderOptions.Controls.Add(this.labelDimmerPagePercentage);
            this.groupBoxRenderOptions.Controls.Add(this.labelMaximumPrintDPI);
            this.groupBoxRenderOptions.Controls.Add(this.numericUpDownDimmerPage);
            resources.ApplyResources(this.groupBoxRenderOptions, "groupBoxRenderOptions");
            this.groupBoxRenderOptions.Name = "groupBoxRenderOptions";
            this.groupBoxRenderOptions.TabStop = false;
            // 
            // labelPixelsInch
            // 
            resources.ApplyResources(this.labelPixelsInch, "labelPixelsInch");
            this.labelPixelsInch.Name = "labelPixelsInch";
            // 
            // numericUpDownRenderResolution
            // 
            this.numericUpDownRenderResolution.DecimalPlaces = 1;
            this.numericUpDownRenderResolution.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownRenderResolution, "numericUpDownRenderResolution");
            this.numericUpDownRenderResolution.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numericUpDownRenderResolution.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownRenderResolution.Name = "numericUpDownRenderResolution";
            this.numericUpDownRenderResolution.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // radioButtonResolutionCustom
            // 
            resources.ApplyResources(this.radioButtonResolutionCustom, "radioButtonResolutionCustom");
            this.radioButtonResolutionCustom.Name = "radioButtonResolutionCustom";
            this.radioButtonResolutionCustom.TabStop = true;
            this.radioButtonResolutionCustom.UseVisualStyleBackColor = true;
            this.radioButtonResolutionCustom.CheckedChanged += new System.EventHandler(this.radioButtonResolutionCustom_CheckedChanged);
            // 
            // radioButtonResolutionSystem
            // 
            resources.ApplyResources(this.radioButtonResolutionSystem, "radioButtonResolutionSystem");
            this.radioButtonResolutionSystem.Name = "radioButtonResolutionSystem";
            this.radioButtonResolutionSystem.TabStop = true;
            this.radioButtonResolutionSystem.UseVisualStyleBackColor = true;
            // 
            // labelResolution
            // 
            resources.ApplyResources(this.labelResolution, "labelResolution");
            this.labelResolution.Name = "labelResolution";
            // 
            // labelContinuousDrawRefreshRate
            // 
            resources.ApplyResources(this.labelContinuousDrawRefreshRate, "labelContinuousDrawRefreshRate");
            this.labelContinuousDrawRefreshRate.Name = "labelContinuousDrawRefreshRate";
            // 
            // comboBoxContinuousDrawRefreshRate
            // 
            this.comboBoxContinuousDrawRefreshRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContinuousDrawRefreshRate.FormattingEnabled = true;
            this.comboBoxContinuousDrawRefreshRate.Items.AddRange(new object[] {
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items"),
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items1"),
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items2")});
            resources.ApplyResources(this.comboBoxContinuousDrawRefreshRate, "comboBoxContinuousDrawRefreshRate");
            this.comboBoxContinuousDrawRefreshRate.Name = "comboBoxContinuousDrawRefreshRate";
            // 
            // labelRenderStyle
            // 
            resources.ApplyResources(this.labelRenderStyle, "labelRenderStyle");
            this.labelRenderStyle.Name = "labelRenderStyle";
            // 
            // comboBoxRenderStyle
            // 
            this.comboBoxRenderStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRenderStyle.FormattingEnabled = true;
            this.comboBoxRenderStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxRenderStyle.Items"),
            resources.GetString("comboBoxRenderStyle.Items1"),
            resources.GetString("comboBoxRenderStyle.Items2")});
            resources.ApplyResources(this.comboBoxRenderStyle, "comboBoxRenderStyle");
            this.comboBoxRenderStyle.Name = "comboBoxRenderStyle";
            this.comboBoxRenderStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxRenderStyle_SelectedIndexChanged);
            // 
            // comboBoxMaximumPrintDPI
            // 
            this.comboBoxMaximumPrintDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMaximumPrintDPI.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxMaximumPrintDPI, "comboBoxMaximumPrintDPI");
            this.comboBoxMaximumPrintDPI.Name = "comboBoxMaximumPrintDPI";
            // 
            // labelDimmerPagePercentage
            // 
            resources.ApplyResources(this.labelDimmerPagePercentage, "labelDimmerPagePercentage");
            this.labelDimmerPagePercentage.Name = "labelDimmerPagePercentage";
            // 
            // labelMaximumPrintDPI
            // 
            resources.ApplyResources(this.labelMaximumPrintDPI, "labelMaximumPrintDPI");
            this.labelMaximumPrintDPI.Name = "labelMaximumPrintDPI";
            // 
            // numericUpDownDimmerPage
            // 
            this.numericUpDownDimmerPage.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownDimmerPage, "numericUpDownDimmerPage");
            this.numericUpDownDimmerPage.Name = "numericUpDownDimmerPage";
            // 
            // tabPageNavigation
            // 
            this.tabPageNavigation.Controls.Add(this.groupBoxNavigationOptions);
            this.tabPageNavigation.Controls.Add(this.groupBoxMouseWheel);
            resources.ApplyResources(this.tabPageNavigation, "tabPageNavigation");
            this.tabPageNavigation.Name = "tabPageNavigation";
            this.tabPageNavigation.UseVisualStyleBackColor = true;
            // 
            // groupBoxNavigationOptions
            // 
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxEnableHorizontalScrollbar);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxSynchronizeViews);
            resources.ApplyResources(this.groupBoxNavigationOptions, "groupBoxNavigationOptions");
            this.groupBoxNavigationOptions.Name = "groupBoxNavigationOptions";
            this.groupBoxNavigationOptions.TabStop = false;
            // 
            // checkBoxEnableHorizontalScrollbar
            // 
            resources.ApplyResources(this.checkBoxEnableHorizontalScrollbar, "checkBoxEnableHorizontalScrollbar");
            this.checkBoxEnableHorizontalScrollbar.Name = "checkBoxEnableHorizontalScrollbar";
            this.checkBoxEnableHorizontalScrollbar.UseVisualStyleBackColor = true;
            // 
            // checkBoxSynchronizeViews
            // 
            resources.ApplyResources(this.checkBoxSynchronizeViews, "checkBoxSynchronizeViews");
            this.checkBoxSynchronizeViews.Name = "checkBoxSynchronizeViews";
            this.checkBoxSynchronizeViews.UseVisualStyleBackColor = true;
            // 
            // groupBoxMouseWheel
            // 
            this.groupBoxMouseWheel.Controls.Add(this.numericUpDownMouseWheelSensitivity);
            this.groupBoxMouseWheel.Controls.Add(this.labelMouseWheelSensitivity);
            this.groupBoxMouseWheel.Controls.Add(this.checkBoxInvertMouseWheelZoom);
            this.groupBoxMouseWheel.Controls.Add(this.checkBoxMouseWheelZoomContinuous);
            this.groupBoxMouseWheel.Controls.Add(this.checkBoxMouseWheelZoomSingle);
            resources.ApplyResources(this.groupBoxMouseWheel, "groupBoxMouseWheel");
            this.groupBoxMouseWheel.Name = "groupBoxMouseWheel";
            this.groupBoxMouseWheel.TabStop = false;
            // 
            // numericUpDownMouseWheelSensitivity
            // 
            resources.ApplyResources(this.numericUpDownMouseWheelSensitivity, "numericUpDownMouseWheelSensitivity");
            this.numericUpDownMouseWheelSensitivity.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownMouseWheelSensitivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMouseWheelSensitivity.Name = "numericUpDownMouseWheelSensitivity";
            this.numericUpDownMouseWheelSensitivity.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // labelMouseWheelSensitivity
            // 
            resources.ApplyResources(this.labelMouseWheelSensitivity, "labelMouseWheelSensitivity");
            this.labelMouseWheelSensitivity.Name = "labelMouseWheelSensitivity";
            // 
            // checkBoxMouseWheelZoomContinuous
            // 
            resources.ApplyResources(this.checkBoxMouseWheelZoomContinuous, "checkBoxMouseWheelZoomContinuous");
            this.checkBoxMouseWheelZoomContinuous.Name = "checkBoxMouseWheelZoomContinuous";
            this.checkBoxMouseWheelZoomContinuous.UseVisualStyleBackColor = true;
            // 
            // checkBoxMouseWheelZoomSingle
            // 
            resources.ApplyResources(this.checkBoxMouseWheelZoomSingle, "checkBoxMouseWheelZoomSingle");
            this.checkBoxMouseWheelZoomSingle.Name = "checkBoxMouseWheelZoomSingle";
            this.checkBoxMouseWheelZoomSingle.UseVisualStyleBackColor = true;
            // 
            // tabPageMarkup
            // 
            this.tabPageMarkup.Controls.Add(this.checkBoxAutoSetAsDefault);
            this.tabPageMarkup.Controls.Add(this.checkBoxZoomFitMarkups);
            this.tabPageMarkup.Controls.Add(this.checkBoxCopySelectedTextIntoTextMarkups);
            this.tabPageMarkup.Controls.Add(this.checkBoxUseRichTextInMarkupTab);
            this.tabPageMarkup.Controls.Add(this.checkBoxStickyInterractions);
            this.tabPageMarkup.Controls.Add(this.checkBoxAutoSizeFreeText);
            this.tabPageMarkup.Controls.Add(this.labelDimmerMarkupPercentange);
            this.tabPageMarkup.Controls.Add(this.numericUpDownDimmerMarkup);
            this.tabPageMarkup.Controls.Add(this.checkBoxWordWrapInMarkupTab);
            resources.ApplyResources(this.tabPageMarkup, "tabPageMarkup");
            this.tabPageMarkup.Name = "tabPageMarkup";
            this.tabPageMarkup.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoSetAsDefault
            // 
            resources.ApplyResources(this.checkBoxAutoSetAsDefault, "checkBoxAutoSetAsDefault");
            this.checkBoxAutoSetAsDefault.Name = "checkBoxAutoSetAsDefault";
            this.checkBoxAutoSetAsDefault.UseVisualStyleBackColor = true;
            // 
            // checkBoxZoomFitMarkups
            // 
            resources.ApplyResources(this.checkBoxZoomFitMarkups, "checkBoxZoomFitMarkups");
            this.checkBoxZoomFitMarkups.Name = "checkBoxZoomFitMarkups";
            this.checkBoxZoomFitMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxCopySelectedTextIntoTextMarkups
            // 
            resources.ApplyResources(this.checkBoxCopySelectedTextIntoTextMarkups, "checkBoxCopySelectedTextIntoTextMarkups");
            this.checkBoxCopySelectedTextIntoTextMarkups.Name = "checkBoxCopySelectedTextIntoTextMarkups";
            this.checkBoxCopySelectedTextIntoTextMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseRichTextInMarkupTab
            // 
            resources.ApplyResources(this.checkBoxUseRichTextInMarkupTab, "checkBoxUseRichTextInMarkupTab");
            this.checkBoxUseRichTextInMarkupTab.Name = "checkBoxUseRichTextInMarkupTab";
            this.checkBoxUseRichTextInMarkupTab.UseVisualStyleBackColor = true;
            this.checkBoxUseRichTextInMarkupTab.CheckedChanged += new System.EventHandler(this.checkBoxUseRichTextInMarkupTab_CheckedChanged);
            // 
            // checkBoxStickyInterractions
            // 
            resources.ApplyResources(this.checkBoxStickyInterractions, "checkBoxStickyInterractions");
            this.checkBoxStickyInterractions.Name = "checkBoxStickyInterractions";
            this.checkBoxStickyInterractions.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoSizeFreeText
            // 
            resources.ApplyResources(this.checkBoxAutoSizeFreeText, "checkBoxAutoSizeFreeText");
            this.checkBoxAutoSizeFreeText.Name = "checkBoxAutoSizeFreeText";
            this.checkBoxAutoSizeFreeText.UseVisualStyleBackColor = true;
            // 
            // labelDimmerMarkupPercentange
            // 
            resources.ApplyResources(this.labelDimmerMarkupPercentange, "labelDimmerMarkupPercentange");
            this.labelDimmerMarkupPercentange.Name = "labelDimmerMarkupPercentange";
            // 
            // numericUpDownDimmerMarkup
            // 
            this.numericUpDownDimmerMarkup.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownDimmerMarkup, "numericUpDownDimmerMarkup");
            this.numericUpDownDimmerMarkup.Name = "numericUpDownDimmerMarkup";
            // 
            // checkBoxWordWrapInMarkupTab
            // 
            resources.ApplyResources(this.checkBoxWordWrapInMarkupTab, "checkBoxWordWrapInMarkupTab");
            this.checkBoxWordWrapInMarkupTab.Name = "checkBoxWordWrapInMarkupTab";
            this.checkBoxWordWrapInMarkupTab.UseVisualStyleBackColor = true;
            // 
            // tabPageTablet
            // 
            this.tabPageTablet.Controls.Add(this.checkBoxEnableTabletZoom);
            this.tabPageTablet.Controls.Add(this.checkBoxEnableTextHighlighting);
            this.tabPageTablet.Controls.Add(this.labelPenCommitIntervalMS);
            this.tabPageTablet.Controls.Add(this.numericUpDownPenCommitInterval);
            this.tabPageTablet.Controls.Add(this.labelPenCommitInterval);
            this.tabPageTablet.Controls.Add(this.comboBoxPenAutoRecognizeTolerance);
            this.tabPageTablet.Controls.Add(this.labelPenAutoRecongizeTolerance);
            this.tabPageTablet.Controls.Add(this.checkBoxPenAutoRecongizeText);
            this.tabPageTablet.Controls.Add(this.checkBoxPenUseTabletCursors);
            resources.ApplyResources(this.tabPageTablet, "tabPageTablet");
            this.tabPageTablet.Name = "tabPageTablet";
            this.tabPageTablet.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableTabletZoom
            // 
            resources.ApplyResources(this.checkBoxEnableTabletZoom, "checkBoxEnableTabletZoom");
            this.checkBoxEnableTabletZoom.Name = "checkBoxEnableTabletZoom";
            this.checkBoxEnableTabletZoom.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableTextHighlighting
            // 
            resources.ApplyResources(this.checkBoxEnableTextHighlighting, "checkBoxEnableTextHighlighting");
            this.checkBoxEnableTextHighlighting.Name = "checkBoxEnableTextHighlighting";
            this.checkBoxEnableTextHighlighting.UseVisualStyleBackColor = true;
            // 
            // labelPenCommitIntervalMS
            // 
            resources.ApplyResources(this.labelPenCommitIntervalMS, "labelPenCommitIntervalMS");
            this.labelPenCommitIntervalMS.Name = "labelPenCommitIntervalMS";
            // 
            // numericUpDownPenCommitInterval
            // 
            this.numericUpDownPenCommitInterval.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownPenCommitInterval.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownPenCommitInterval, "numericUpDownPenCommitInterval");
            this.numericUpDownPenCommitInterval.Name = "numericUpDownPenCommitInterval";
            // 
            // labelPenCommitInterval
            // 
            resources.ApplyResources(this.labelPenCommitInterval, "labelPenCommitInterval");
            this.labelPenCommitInterval.Name = "labelPenCommitInterval";
            // 
            // comboBoxPenAutoRecognizeTolerance
            // 
            this.comboBoxPenAutoRecognizeTolerance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPenAutoRecognizeTolerance.FormattingEnabled = true;
            this.comboBoxPenAutoRecognizeTolerance.Items.AddRange(new object[] {
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items1"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items2")});
            resources.ApplyResources(this.comboBoxPenAutoRecognizeTolerance, "comboBoxPenAutoRecognizeTolerance");
            this.comboBoxPenAutoRecognizeTolerance.Name = "comboBoxPenAutoRecognizeTolerance";
            // 
            // labelPenAutoRecongizeTolerance
            // 
            resources.ApplyResources(this.labelPenAutoRecongizeTolerance, "labelPenAutoRecongizeTolerance");
            this.labelPenAutoRecongizeTolerance.Name = "labelPenAutoRecongizeTolerance";
            // 
            // checkBoxPenAutoRecongizeText
            // 
            resources.ApplyResources(this.checkBoxPenAutoRecongizeText, "checkBoxPenAutoRecongizeText");
            this.checkBoxPenAutoRecongizeText.Name = "checkBoxPenAutoRecongizeText";
            this.checkBoxPenAutoRecongizeText.UseVisualStyleBackColor = true;
            this.checkBoxPenAutoRecongizeText.CheckedChanged += new System.EventHandler(this.checkBoxPenAutoRecongizeText_CheckedChanged);
            // 
            // checkBoxPenUseTabletCursors
            // 
            resources.ApplyResources(this.checkBoxPenUseTabletCursors, "checkBoxPenUseTabletCursors");
            this.checkBoxPenUseTabletCursors.Name = "checkBoxPenUseTabletCursors";
            this.checkBoxPenUseTabletCursors.UseVisualStyleBackColor = true;
            // 
            // tabPageProfiles
            // 
            this.tabPageProfiles.Controls.Add(this.panelProfileBrowseContainer);
            this.tabPageProfiles.Controls.Add(this.labelProfileActive);
            this.tabPageProfiles.Controls.Add(this.comboBoxProfiles);
            this.tabPageProfiles.Controls.Add(this.buttonProfileDelete);
            this.tabPageProfiles.Controls.Add(this.buttonProfileExport);
            this.tabPageProfiles.Controls.Add(this.buttonProfileImport);
            this.tabPageProfiles.Controls.Add(this.buttonProfileEdit);
            this.tabPageProfiles.Controls.Add(this.buttonProfileAdd);
            this.tabPageProfiles.Controls.Add(this.listViewProfiles);
            this.tabPageProfiles.Controls.Add(this.textBoxProfileLocation);
            this.tabPageProfiles.Controls.Add(this.labelProfileLocation);
            resources.ApplyResources(this.tabPageProfiles, "tabPageProfiles");
            this.tabPageProfiles.Name = "tabPageProfiles";
            this.tabPageProfiles.UseVisualStyleBackColor = true;
            // 
            // panelProfileBrowseContainer
            // 
            this.panelProfileBrowseContainer.Controls.Add(this.toolStripProfileBrowse);
            resources.ApplyResources(this.panelProfileBrowseContainer, "panelProfileBrowseContainer");
            this.panelProfileBrowseContainer.Name = "panelProfileBrowseContainer";
            // 
            // toolStripProfileBrowse
            // 
            this.toolStripProfileBrowse.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripProfileBrowse.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonProfileBrowse});
            resources.ApplyResources(this.toolStripProfileBrowse, "toolStripProfileBrowse");
            this.toolStripProfileBrowse.Name = "toolStripProfileBrowse";
            // 
            // toolStripSplitButtonProfileBrowse
            // 
            this.toolStripSplitButtonProfileBrowse.AutoToolTip = false;
            this.toolStripSplitButtonProfileBrowse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButtonProfileBrowse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.browseToolStripMenuItem,
            this.resetToolStripMenuItem});
            resources.ApplyResources(this.toolStripSplitButtonProfileBrowse, "toolStripSplitButtonProfileBrowse");
            this.toolStripSplitButtonProfileBrowse.Name = "toolStripSplitButtonProfileBrowse";
            this.toolStripSplitButtonProfileBrowse.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripSplitButtonProfileBrowse.ButtonClick += new System.EventHandler(this.toolStripSplitButtonProfileBrowse_ButtonClick);
            // 
            // browseToolStripMenuItem
            // 
            this.browseToolStripMenuItem.Name = "browseToolStripMenuItem";
            resources.ApplyResources(this.browseToolStripMenuItem, "browseToolStripMenuItem");
            this.browseToolStripMenuItem.Click += new System.EventHandler(this.toolStripSplitButtonProfileBrowse_ButtonClick);
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            resources.ApplyResources(this.resetToolStripMenuItem, "resetToolStripMenuItem");
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // labelProfileActive
            // 
            resources.ApplyResources(this.labelProfileActive, "labelProfileActive");
            this.labelProfileActive.Name = "labelProfileActive";
            // 
            // comboBoxProfiles
            // 
            this.comboBoxProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProfiles.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxProfiles, "comboBoxProfiles");
            this.comboBoxProfiles.Name = "comboBoxProfiles";
            // 
            // buttonProfileDelete
            // 
            resources.ApplyResources(this.buttonProfileDelete, "buttonProfileDelete");
            this.buttonProfileDelete.Name = "buttonProfileDelete";
            this.buttonProfileDelete.UseVisualStyleBackColor = true;
            this.buttonProfileDelete.Click += new System.EventHandler(this.buttonProfileDelete_Click);
            // 
            // buttonProfileExport
            // 
            resources.ApplyResources(this.buttonProfileExport, "buttonProfileExport");
            this.buttonProfileExport.Name = "buttonProfileExport";
            this.buttonProfileExport.UseVisualStyleBackColor = true;
            this.buttonProfileExport.Click += new System.EventHandler(this.buttonProfileExport_Click);
            // 
            // buttonProfileImport
            // 
            resources.ApplyResources(this.buttonProfileImport, "buttonProfileImport");
            this.buttonProfileImport.Name = "buttonProfileImport";
            this.buttonProfileImport.UseVisualStyleBackColor = true;
            this.buttonProfileImport.Click += new System.EventHandler(this.buttonProfileImport_Click);
            // 
            // buttonProfileEdit
            // 
            resources.ApplyResources(this.buttonProfileEdit, "buttonProfileEdit");
            this.buttonProfileEdit.Name = "buttonProfileEdit";
            this.buttonProfileEdit.UseVisualStyleBackColor = true;
            this.buttonProfileEdit.Click += new System.EventHandler(this.buttonProfileEdit_Click);
            // 
            // buttonProfileAdd
            // 
            resources.ApplyResources(this.buttonProfileAdd, "buttonProfileAdd");
            this.buttonProfileAdd.Name = "buttonProfileAdd";
            this.buttonProfileAdd.UseVisualStyleBackColor = true;
            this.buttonProfileAdd.Click += new System.EventHandler(this.buttonProfileAdd_Click);
            // 
            // listViewProfiles
            // 
            this.listViewProfiles.AutoArrange = false;
            this.listViewProfiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderProfileName});
            resources.ApplyResources(this.listViewProfiles, "listViewProfiles");
            this.listViewProfiles.FullRowSelect = true;
            this.listViewProfiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewProfiles.HideSelection = false;
            this.listViewProfiles.MultiSelect = false;
            this.listViewProfiles.Name = "listViewProfiles";
            this.listViewProfiles.UseCompatibleStateImageBehavior = false;
            this.listViewProfiles.View = System.Windows.Forms.View.Details;
            this.listViewProfiles.SelectedIndexChanged += new System.EventHandler(this.listViewProfiles_SelectedIndexChanged);
            // 
            // columnHeaderProfileName
            // 
            resources.ApplyResources(this.columnHeaderProfileName, "columnHeaderProfileName");
            // 
            // textBoxProfileLocation
            // 
            resources.ApplyResources(this.textBoxProfileLocation, "textBoxProfileLocation");
            this.textBoxProfileLocation.Name = "textBoxProfileLocation";
            this.textBoxProfileLocation.ReadOnly = true;
            // 
            // labelProfileLocation
            // 
            resources.ApplyResources(this.labelProfileLocation, "labelProfileLocation");
            this.labelProfileLocation.Name = "labelProfileLocation";
            // 
            // tabPageToolChest
            // 
            this.tabPageToolChest.Controls.Add(this.buttonToolchestExport);
            this.tabPageToolChest.Controls.Add(this.buttonToolchestImport);
            this.tabPageToolChest.Controls.Add(this.buttonToolchestModify);
            this.tabPageToolChest.Controls.Add(this.buttonToolchestDelete);
            this.tabPageToolChest.Controls.Add(this.buttonToolchestDown);
            this.tabPageToolChest.Controls.Add(this.buttonToolchestUp);
            this.tabPageToolChest.Controls.Add(this.buttonToolchestAdd);
            this.tabPageToolChest.Controls.Add(this.listViewToolchest);
            resources.ApplyResources(this.tabPageToolChest, "tabPageToolChest");
            this.tabPageToolChest.Name = "tabPageToolChest";
            this.tabPageToolChest.UseVisualStyleBackColor = true;
            // 
            // buttonToolchestExport
            // 
            resources.ApplyResources(this.buttonToolchestExport, "buttonToolchestExport");
            this.buttonToolchestExport.Name = "buttonToolchestExport";
            this.buttonToolchestExport.UseVisualStyleBackColor = true;
            this.buttonToolchestExport.Click += new System.EventHandler(this.buttonToolchestExport_Click);
            // 
            // buttonToolchestImport
            // 
            resources.ApplyResources(this.buttonToolchestImport, "buttonToolchestImport");
            this.buttonToolchestImport.Name = "buttonToolchestImport";
            this.buttonToolchestImport.UseVisualStyleBackColor = true;
            this.buttonToolchestImport.Click += new System.EventHandler(this.buttonToolchestImport_Click);
            // 
            // buttonToolchestModify
            // 
            resources.ApplyResources(this.buttonToolchestModify, "buttonToolchestModify");
            this.buttonToolchestModify.Name = "buttonToolchestModify";
            this.buttonToolchestModify.UseVisualStyleBackColor = true;
            this.buttonToolchestModify.Click += new System.EventHandler(this.buttonToolchestModify_Click);
            // 
            // buttonToolchestDelete
            // 
            this.buttonToolchestDelete.Image = global::Mirilix.Redline.Properties.Resources.ᐚ();
            resources.ApplyResources(this.buttonToolchestDelete, "buttonToolchestDelete");
            this.buttonToolchestDelete.Name = "buttonToolchestDelete";
            this.buttonToolchestDelete.UseVisualStyleBackColor = true;
            this.buttonToolchestDelete.Click += new System.EventHandler(this.buttonToolchestDelete_Click);
            // 
            // buttonToolchestDown
            // 
            this.buttonToolchestDown.Image = global::Mirilix.Redline.Properties.Resources.ᐁ();
            resources.ApplyResources(this.buttonToolchestDown, "buttonToolchestDown");
            this.buttonToolchestDown.Name = "buttonToolchestDown";
            this.buttonToolchestDown.UseVisualStyleBackColor = true;
            this.buttonToolchestDown.Click += new System.EventHandler(this.buttonToolchestDown_Click);
            // 
            // buttonToolchestUp
            // 
            this.buttonToolchestUp.Image = global::Mirilix.Redline.Properties.Resources.ᐃ();
            resources.ApplyResources(this.buttonToolchestUp, "buttonToolchestUp");
            this.buttonToolchestUp.Name = "buttonToolchestUp";
            this.buttonToolchestUp.UseVisualStyleBackColor = true;
            this.buttonToolchestUp.Click += new System.EventHandler(this.buttonToolchestUp_Click);
            // 
            // buttonToolchestAdd
            // 
            resources.ApplyResources(this.buttonToolchestAdd, "buttonToolchestAdd");
            this.buttonToolchestAdd.Name = "buttonToolchestAdd";
            this.buttonToolchestAdd.UseVisualStyleBackColor = true;
            this.buttonToolchestAdd.Click += new System.EventHandler(this.buttonToolchestAdd_Click);
            // 
            // listViewToolchest
            // 
            this.listViewToolchest.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderToolchestName,
            this.columnHeaderToolchestVisible,
            this.columnHeaderToolchestPath});
            resources.ApplyResources(this.listViewToolchest, "listViewToolchest");
            this.listViewToolchest.FullRowSelect = true;
            this.listViewToolchest.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewToolchest.HideSelection = false;
            this.listViewToolchest.MultiSelect = false;
            this.listViewToolchest.Name = "listViewToolchest";
            this.listViewToolchest.UseCompatibleStateImageBehavior = false;
            this.listViewToolchest.View = System.Windows.Forms.View.Details;
            this.listViewToolchest.DoubleClick += new System.EventHandler(this.listViewToolchest_DoubleClick);
            this.listViewToolchest.SelectedIndexChanged += new System.EventHandler(this.listViewToolchest_SelectedIndexChanged);
            this.listViewToolchest.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewToolchest_KeyDown);
            // 
            // columnHeaderToolchestName
            // 
            resources.ApplyResources(this.columnHeaderToolchestName, "columnHeaderToolchestName");
            // 
            // columnHeaderToolchestVisible
            // 
            resources.ApplyResources(this.columnHeaderToolchestVisible, "columnHeaderToolchestVisible");
            // 
            // columnHeaderToolchestPath
            // 
            resources.ApplyResources(this.columnHeaderToolchestPath, "columnHeaderToolchestPath");
            // 
            // openFileDialog
            // 
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // DialogPreferences
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl);
            this.Name = "DialogPreferences";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogPreferences_FormClosed);
            this.Load += new System.EventHandler(this.DialogPreferences_Load);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTiffDpi)).EndInit();
            this.groupBoxStartPanel.ResumeLayout(false);
            this.groupBoxStartPanel.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.groupBoxSnapshot.ResumeLayout(false);
            this.groupBoxSnapshot.PerformLayout();
            this.groupBoxUnitsAndGrid.ResumeLayout(false);
            this.groupBoxUnitsAndGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSpacing)).EndInit();
            this.tabPageStartup.ResumeLayout(false);
            this.groupBoxStartupOptions.ResumeLayout(false);
            this.groupBoxStartupOptions.PerformLayout();
            this.tabPageDocument.ResumeLayout(false);
            this.groupBoxDocument.ResumeLayout(false);
            this.tabPageRendering.ResumeLayout(false);
            this.groupBoxRenderOptions.ResumeLayout(false);
            this.groupBoxRenderOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRenderResolution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerPage)).EndInit();
            this.tabPageNavigation.ResumeLayout(false);
            this.groupBoxNavigationOptions.ResumeLayout(false);
            this.groupBoxNavigationOptions.PerformLayout();
            this.groupBoxMouseWheel.ResumeLayout(false);
            this.groupBoxMouseWheel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMouseWheelSensitivity)).EndInit();
            this.tabPageMarkup.ResumeLayout(false);
            this.tabPageMarkup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerMarkup)).EndInit();
            this.tabPageTablet.ResumeLayout(false);
            this.tabPageTablet.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPenCommitInterval)).EndInit();
            this.tabPageProfiles.ResumeLayout(false);
            this.tabPageProfiles.PerformLayout();
            this.panelProfileBrowseContainer.ResumeLayout(false);
            this.panelProfileBrowseContainer.PerformLayout();
            this.toolStripProfileBrowse.ResumeLayout(false);
            this.toolStripProfileBrowse.PerformLayout();
            this.tabPageToolChest.ResumeLayout(false);
            this.tabPageToolChest.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
