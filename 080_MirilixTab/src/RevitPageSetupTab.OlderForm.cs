/*
 * Provides a Windows Forms settings tab for a document's page setup: paper size and orientation,
 * paper placement and margins, hidden-line processing, zoom, raster quality, colour depth and
 * view-visibility options. LoadSettings fetches the active document's page setup and media list
 * and fills the page-setup selector with a native entry, a custom entry and any global setups. It
 * then selects the stored choice, and that selection raises SelectedIndexChanged, which
 * reinitializes the document's page setup and calls HandleSettings to copy stored values into the
 * controls. ProcessSettings then enables or locks controls depending on whether the choice is
 * native, custom or a writable global setup. SaveSettings, run by OnOk and the save button, writes
 * control state back under the same string keys and calls Update with the selected entry's name,
 * while LoadSettingsFromFile fills the same controls from a positional string array.
 */
using System;

using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using SelviDex.GUI;
using Mirilix.Core.Logger;
using Utilities = Mirilix.Plugin.Localization.Utilities;

namespace Mirilix.Tab
{
    /// <summary>
    /// m_oPlugin, Caption, HelpContextID and the overridden LoadSettings, SaveSettings,
    /// LoadSettingsFromFile and OnOk hooks all come from the ATabin base class.
    /// </summary>
    public class RevitPageSetupTab : SelviDex.GUI.ATabin
    {
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button buttonSaveGlobal;
        private System.Windows.Forms.Button buttonManage;
        private System.Windows.Forms.ComboBox comboBoxPageSetup;
        private System.Windows.Forms.Label labelPageSetupSelect;
        private System.Windows.Forms.GroupBox groupBoxPaperSizeAndOrientation;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Item 0 is always a localized default string and the following items are SelviDex.Media
        /// objects, so every loop that casts items to Media starts at index 1.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxPaperSize;
        private System.Windows.Forms.RadioButton radioButtonPortrait;
        private System.Windows.Forms.RadioButton radioButtonLandscape;
        private System.Windows.Forms.Label labelPaperSize;
        private System.Windows.Forms.GroupBox groupBoxPaperPlacement;
        private System.Windows.Forms.GroupBox groupBoxHiddenLineViews;
        private System.Windows.Forms.GroupBox groupBoxZoom;
        private System.Windows.Forms.GroupBox groupBoxAppearance;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.CheckBox checkBoxHideRefWorkPlanes;
        private System.Windows.Forms.CheckBox checkBoxViewLinksInBlue;
        private System.Windows.Forms.RadioButton radioButtonZoom;
        private System.Windows.Forms.RadioButton radioButtonFitToPage;
        private System.Windows.Forms.CheckBox checkBoxReplaceHalftoneWithThinLines;
        private System.Windows.Forms.CheckBox checkBoxHideCropBoundaries;
        private System.Windows.Forms.CheckBox checkBoxHideScopeBoxes;
        private System.Windows.Forms.CheckBox checkBoxHideUnreferencedViewTags;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Has a minimum of 1 and starts at 100; whenever fit-to-page is loaded, the value is
        /// forced back to 100.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownZoomSize;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Its selected index is stored directly as MARGIN_TYPE and compared with
        /// pbPageSetupMarginTypeEnu values, so the item order must follow that enum.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxOffsetFromCorner;
        private System.Windows.Forms.RadioButton radioButtonOffsetFromCorner;
        private System.Windows.Forms.RadioButton radioButtonCenter;
        private System.Windows.Forms.RadioButton radioButtonRasterProcessing;
        private System.Windows.Forms.RadioButton radioButtonVectorProcessing;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBoxRasterQuality;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxOffsetFromCornerX;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxOffsetFromCornerY;
        private System.Windows.Forms.ComboBox comboBoxColorDepth;
        private System.Windows.Forms.Label label7;

        /// <summary>
        /// Keys into the page-setup store. HandleSettings reads and SaveSettingsStub writes under
        /// these same names, so changing one on only one side breaks the round trip.
        /// </summary>
        private const string USE_PAGE_SETUP = "UsePageSetup";
        public const string PAGE_ORIENTATION = "PageOrientation";
        public const string HIDDEN_LINE_VIEWS = "HiddenLineViews";
        public const string PAPER_PLACEMENT = "PaperPlacement";
        public const string MARGIN_TYPE = "MarginType";
        public const string USER_DEFINED_MARGIN_X = "UserDefinedMarginX";
        public const string USER_DEFINED_MARGIN_Y = "UserDefinedMarginY";
        public const string ZOOM_TYPE = "ZoomType";
        public const string ZOOM = "Zoom";
        public const string VIEW_LINKS_IN_BLUE = "ViewLinksInBlue";
        public const string HIDE_REF_OR_WORK_PLANES = "HideRefOrWorkPlanes";
        public const string HIDE_UNREFERENCED_VIEW_TAGS = "HideUnreferencedViewTags";
        public const string HIDE_SCOPE_BOXES = "HideScopeBoxes";
        public const string HIDE_CROP_BOUNDARIES = "HideCropBoundaries";
        public const string REPLACE_HALFTONE_WITH_THIN_LINES = "ReplaceHalftoneWithThinLines";
        public const string RASTER_QUALITY = "RasterQuality";
        public const string COLOR_DEPTH = "ColorDepth";
        public const string MEDIAS = "Medias";
        public const string PLOT_SIZE_TYPE = "PlotSizeType";
        public const string MEDIA_NAME = "MediaName";
        public const string PAPER_WIDTH = "PaperWidth";
        public const string PAPER_HEIGHT = "PaperHeight";

        /// <summary>
        /// Set by LoadSettings. HandleSettings returns at once while this is null, so the controls
        /// keep their designed values until LoadSettings has run.
        /// </summary>
        private SelviDex.APageSetup m_oPageSetup = null;
        /// <summary>
        /// Kept so that HandleSettings and LoadSettingsFromFile can rebuild the paper-size list
        /// from it; only entries whose Display flag is set are shown.
        /// </summary>
        private List<SelviDex.Media> m_oMediaList = null;
        /// <summary>
        /// Computed in LoadPageSetups. It gates the Manage button, decides whether global setups
        /// can be edited in ProcessSettings, and marks global list items read-only when false.
        /// </summary>
        private bool m_bGlobalIsWritable;
        /// <summary>
        /// Owns the tooltip created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must run first, because LocalizeTextContent writes into controls and
        /// placeholder combo items that it creates.
        /// </summary>
        public RevitPageSetupTab()
        {
            InitializeComponent();
            LocalizeTextContent();
            HelpContextID = 50;
        }

        /// <summary>
        /// Replaces the designer's resource text with translated strings. Combo entries are
        /// overwritten by position, so each combo must already hold at least as many items as the
        /// highest index used here.
        /// </summary>
        void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.ToolBarButtonPageSetupToolTipText; 

            this.checkBoxHideCropBoundaries.Text = CoreLoc.Translated.CheckBoxHideCropBoundaries;
            this.checkBoxHideRefWorkPlanes.Text = CoreLoc.Translated.CheckBoxHideRefWorkPlanes;
            this.checkBoxHideScopeBoxes.Text = CoreLoc.Translated.CheckBoxHideScopeBoxes;
            this.checkBoxHideUnreferencedViewTags.Text = CoreLoc.Translated.CheckBoxHideUnreferencedViewTags;
            this.checkBoxReplaceHalftoneWithThinLines.Text = CoreLoc.Translated.CheckBoxReplaceHalftoneWithThinLines;
            this.checkBoxViewLinksInBlue.Text = CoreLoc.Translated.CheckBoxViewLinksInBlue;

            // Positions 0 to 2 exist because InitializeComponent adds three placeholder items to
            // this combo; the raster-quality combo gets four the same way.
            this.comboBoxColorDepth.Items[0] = CoreLoc.Translated.ComboBoxColorDepthItems;
            this.comboBoxColorDepth.Items[1] = CoreLoc.Translated.RadioButtonGrayscale;
            this.comboBoxColorDepth.Items[2] = CoreLoc.Translated.StrBlendModeColor;

            this.comboBoxOffsetFromCorner.Items[0] = CoreLoc.Translated.ComboBoxOffsetFromCornerItems;
            this.comboBoxOffsetFromCorner.Items[1] = CoreLoc.Translated.ComboBoxOffsetFromCornerItems1;
            this.comboBoxOffsetFromCorner.Items[2] = CoreLoc.Translated.ComboBoxOffsetFromCornerItems2;

            // LoadPageSetups clears and rebuilds comboBoxPageSetup, so these three entries are
            // shown only until it runs.
            this.comboBoxPageSetup.Items[0] = CoreLoc.Translated.ComboBoxPageSetupItems_RevitPageSetupTab;
            this.comboBoxPaperSize.Items[0] = CoreLoc.Translated.StrDefault;

            this.comboBoxRasterQuality.Items[0] = CoreLoc.Translated.SaveAsDialogJPEGQualityLow;
            this.comboBoxRasterQuality.Items[1] = CoreLoc.Translated.SaveAsDialogJPEGQualityMedium;
            this.comboBoxRasterQuality.Items[2] = CoreLoc.Translated.SaveAsDialogJPEGQualityHigh;
            this.comboBoxRasterQuality.Items[3] = CoreLoc.Translated.ComboBoxRasterQualityItems3;
            
            this.comboBoxPageSetup.Items[1] = CoreLoc.Translated.STR_CUSTOM;
            this.comboBoxPageSetup.Items[2] = CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;

            

            this.groupBoxAppearance.Text = CoreLoc.Translated.GroupBoxAppearance;
            this.groupBoxHiddenLineViews.Text = CoreLoc.Translated.GroupBoxHiddenLineViews;
            this.groupBoxOptions.Text = CoreLoc.Translated.GroupBoxOptions;
            this.groupBoxPaperPlacement.Text = CoreLoc.Translated.GroupBoxPaperPlacement;
            this.groupBoxPaperSizeAndOrientation.Text = CoreLoc.Translated.GroupBoxPaperSizeAndOrientation_RevitPageSetupTab;
            this.groupBoxZoom.Text = CoreLoc.Translated.RadioButtonZoom;

            this.label1.Text = CoreLoc.Translated.Label2_RevitPageSetupTab;
            this.label2.Text = CoreLoc.Translated.Label2_RevitPageSetupTab;
            this.label3.Text = CoreLoc.Translated.PaperSizeCaption;
            this.label4.Text = CoreLoc.Translated.Label4;
            this.label5.Text = CoreLoc.Translated.Label5;
            this.label6.Text = CoreLoc.Translated.Label6;
            this.label7.Text = CoreLoc.Translated.Label7;
            this.label8.Text = CoreLoc.Translated.Label8;
            this.label9.Text = CoreLoc.Translated.Label9;
            this.labelPaperSize.Text = CoreLoc.Translated.LabelPaperSize_RevitPageSetupTab;
            this.labelPageSetupSelect.Text = CoreLoc.Translated.LabelPageSetupSelect;

            this.radioButton1.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
            this.radioButton2.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;

            this.radioButtonCenter.Text = CoreLoc.Translated.RadioButtonCenter;
            this.radioButtonFitToPage.Text = CoreLoc.Translated.RadioButtonFitToPage;
            this.radioButtonOffsetFromCorner.Text = CoreLoc.Translated.RadioButtonOffsetFromCorner;
            this.radioButtonRasterProcessing.Text = CoreLoc.Translated.RadioButtonRasterProcessing;
            this.radioButtonVectorProcessing.Text = CoreLoc.Translated.RadioButtonVectorProcessing;
            this.radioButtonZoom.Text = CoreLoc.Translated.RadioButtonZoom;

            this.radioButtonLandscape.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
            this.radioButtonPortrait.Text = CoreLoc.Translated.RadioButtonPortraitAcad;

            // Placeholder only; HandleSettings and LoadSettingsFromFile replace both boxes with
            // the stored margin followed by the active unit.
            this.textBoxOffsetFromCornerX.Text = CoreLoc.Translated.TextBoxOffsetFromCornerY;
            this.textBoxOffsetFromCornerY.Text = CoreLoc.Translated.TextBoxOffsetFromCornerY;

            this.buttonManage.Text = CoreLoc.Translated.ButtonManage;
            this.buttonSaveGlobal.Text = CoreLoc.Translated.ButtonSaveGlobal;
        }

        /// <summary>
        /// Accepting the dialog commits the tab's controls to the page setup through SaveSettings.
        /// </summary>
        public override void OnOk(object sender, EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Entry point for filling the tab. The page setup and media list must be fetched before
        /// LoadPageSetups and HandleSettings, which both read them.
        /// </summary>
        public override void LoadSettings()
        {
            m_oPageSetup = m_oPlugin.GetActiveDoc().PageSetup;
            m_oMediaList = (List<SelviDex.Media>)m_oPageSetup.Get(MEDIAS);

            // Must run before the switch below, because the switch selects positions in the list
            // this call rebuilds.
            LoadPageSetups();

            int nVal = m_oPageSetup.GetInt(USE_PAGE_SETUP);

            // Uses the stored enum value as a combo index, which relies on LoadPageSetups putting
            // the native entry and then the custom entry at positions equal to those enum values.
            // A value matching none of the cases leaves no entry selected. Because LoadPageSetups
            // cleared the list, the assignment changes the index, so SelectedIndexChanged fires
            // and fills the controls.
            switch (nVal)
            {
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE:
                    comboBoxPageSetup.SelectedIndex = (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE;
                    break;
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM:
                    comboBoxPageSetup.SelectedIndex = (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM;
                    break;
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_GLOBAL:
                    bool found = false;
                    String pageSetupName = m_oPageSetup.GetString("GlobalPageSetupSelected");
                    // Starts at 2 to skip the native and custom entries; only global entries are
                    // matched by name.
                    for (int i = 2; i < comboBoxPageSetup.Items.Count; i++)
                    {
                        if (((SelviDex.GUI.PageSetupListItem)comboBoxPageSetup.Items[i]).Name == pageSetupName)
                        {
                            comboBoxPageSetup.SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }
                    // A global setup that no longer exists under the stored name falls back to the
                    // native entry.
                    if (!found)
                        comboBoxPageSetup.SelectedIndex = (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE;
                    break;
            }
        }

        /// <summary>
        /// Reads a saved page setup as a positional string array. Index 2 holds orientation, 3
        /// hidden-line mode, 4 placement, 5 margin type, 6 and 7 the margins, 8 and 9 zoom type and
        /// zoom, 10 to 15 the six check boxes, 16 raster quality, 17 colour depth, 18 plot size
        /// type and 19 media name.
        /// </summary>
        public override void LoadSettingsFromFile(String pathName)
        {
            String[] values = m_oPlugin.GetActiveDoc().GetNativeDataFromFile("PageSetup", pathName);
            try
            {
                SelviDex.PushbuttonPub.log.Log("Tab.RevitPageSetupTab.LoadSettingsFromFile()", "Importing Settings.");
                // Selecting the entry first raises SelectedIndexChanged, which reinitializes the
                // page setup and fills the controls from it; the file values below then overwrite
                // those controls.
                int nSelectedPageSetup = Convert.ToInt32(m_oPlugin.GetActiveDoc().GetNativeDataFromFile("SelectedPageSetup", pathName)[0]);
                comboBoxPageSetup.SelectedIndex = nSelectedPageSetup;
                // For the native choice the controls keep whatever the selection handler loaded,
                // and no file values are applied.
                if (nSelectedPageSetup == (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE)
                {
                    return;
                }

                // 1 means landscape; any other number means portrait.
                int nPageOrientation = Convert.ToInt32(values[2]);
                if (nPageOrientation == 1)
                {
                    radioButtonLandscape.Checked = true;
                } else
                {
                    radioButtonPortrait.Checked = true;
                }

                int nHiddenLineViews = Convert.ToInt32(values[3]);
                if (nHiddenLineViews == 0)
                {
                    radioButtonVectorProcessing.Checked = true;
                }
                else
                {
                    radioButtonRasterProcessing.Checked = true;
                }

                int nPaperPlacement = Convert.ToInt32(values[4]);
                if (nPaperPlacement == 0)
                {
                    radioButtonCenter.Checked = true;
                }
                else
                {
                    radioButtonOffsetFromCorner.Checked = true;
                }

                // An index outside the combo's range throws, and the catch below logs it and stops
                // loading the remaining values.
                int nMarginType = Convert.ToInt32(values[5]);
                comboBoxOffsetFromCorner.SelectedIndex = nMarginType;

                // The unit suffix added here is removed again by the letter-stripping regex in
                // SaveSettingsStub, so a saved "0.5" shows as "0.5" plus the unit and is stored
                // back as "0.5".
                String sUnit = m_oPlugin.ActiveUnit();

                String UserDefMarginX = values[6];
                textBoxOffsetFromCornerX.Text = UserDefMarginX + sUnit;

                String UserDefMarginY = values[7];
                textBoxOffsetFromCornerY.Text = UserDefMarginY + sUnit;

                // 0 means fit to page; any other value reads the zoom percentage from index 9, and
                // a value outside the control's Minimum and Maximum throws when assigned.
                int nZoomType = Convert.ToInt32(values[8]);
                if (nZoomType == 0)
                {
                    this.radioButtonFitToPage.Checked = true;
                    this.numericUpDownZoomSize.Value = 100;
                }
                else
                {
                    this.radioButtonZoom.Checked = true;
                    int nZoom = Convert.ToInt32(values[9]);
                    this.numericUpDownZoomSize.Value = nZoom;
                }

                // Only the exact string "1" checks a box; "0", "true" or an empty string leave it
                // unchecked.
                checkBoxViewLinksInBlue.Checked = ((values[10] == "1") ? true : false);
                checkBoxHideRefWorkPlanes.Checked = ((values[11] == "1")? true : false);
                checkBoxHideUnreferencedViewTags.Checked = ((values[12] == "1") ? true : false);
                checkBoxHideScopeBoxes.Checked = ((values[13] == "1") ? true : false);
                checkBoxHideCropBoundaries.Checked = ((values[14] == "1") ? true : false);
                checkBoxReplaceHalftoneWithThinLines.Checked = ((values[15] == "1") ? true : false);

                int nRasterQuality = Convert.ToInt32(values[16]);
                comboBoxRasterQuality.SelectedIndex = nRasterQuality;

                int nColorDepth = Convert.ToInt32(values[17]);
                comboBoxColorDepth.SelectedIndex = nColorDepth;

                // Rebuilt on every load so that the list matches the current media list, with the
                // default entry at position 0.
                comboBoxPaperSize.Items.Clear();
                comboBoxPaperSize.Items.Add(Utilities.GetLocalizedKeyword("Default"));
                foreach (SelviDex.Media m_aMedia in m_oMediaList)
                {
                    if (m_aMedia.Display)
                    {
                        comboBoxPaperSize.Items.Add(m_aMedia);
                    }
                }

                String sMediaName = "";
                int nPlotSizeType = Convert.ToInt32(values[18]);
                switch (nPlotSizeType)
                {
                    case (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_PBRIPDEFAULTTYPE:
                        sMediaName = values[19];
                        // Media entries are compared by MediaName, and the first match wins.
                        for (int i = 1; i < comboBoxPaperSize.Items.Count; i++)
                        {
                            if (sMediaName == ((SelviDex.Media)comboBoxPaperSize.Items[i]).MediaName)
                            {
                                comboBoxPaperSize.SelectedIndex = i;
                                break;
                            }
                        }
                        break;
                    case (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_NATIVE:
                        sMediaName = values[19];
                        for (int i = 1; i < comboBoxPaperSize.Items.Count; i++)
                        {
                            if (sMediaName == ((SelviDex.Media)comboBoxPaperSize.Items[i]).MediaName)
                            {
                                comboBoxPaperSize.SelectedIndex = i;
                                break;
                            }
                        }
                        break;
                }

                // sanity
                if (comboBoxPaperSize.SelectedItem == null)
                {
                    // Selects the default entry when the media name matches no displayed media or
                    // the plot size type matches neither case.
                    comboBoxPaperSize.SelectedItem = comboBoxPaperSize.Items[0];
                }

                // Re-applies the enabled state, since the radio buttons and the selector may have
                // changed.
                ProcessSettings();
            }
            catch (System.Exception e)
            {
                // Any parse or index error ends the import here, leaving the controls that were
                // set before the failing value.
                SelviDex.PushbuttonPub.log.Err("Mirilix.Tab.RevitPageSetupTabe.LoadSettingsFromFile", null, e);
            }
        }

        /// <summary>
        /// Rebuilds the selector as the native entry at position 0, the custom entry at position 1
        /// and one entry for each global setup after them.
        /// </summary>
        private void LoadPageSetups()
        {
            try
            {
                // The writability check is per application name and is reflected at once in the
                // Manage button.
                m_bGlobalIsWritable = SelviDex.APageSetup.IsGlobalWritable(m_oPlugin.GlobalConversionSettings.AppName);
                buttonManage.Enabled = m_bGlobalIsWritable;
                comboBoxPageSetup.Items.Clear();

                String currentPageSetupName = m_oPageSetup.NativePageSetupName;

                // The native entry shows the native page setup's name; -1 is passed for the
                // non-global entries, while global entries get their position in the name array.
                comboBoxPageSetup.Items.Add(new SelviDex.GUI.PageSetupListItem(SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE, currentPageSetupName, -1, false));
                comboBoxPageSetup.Items.Add(new SelviDex.GUI.PageSetupListItem(SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM, "Custom", -1, false));
                // The names are read before LoadGlobalPageSetups runs, so the list reflects the
                // names available at that moment.
                String[] GlobalPageSetupNames = m_oPageSetup.GlobalPageSetupNames;
                m_oPageSetup.LoadGlobalPageSetups(m_oPlugin.GetActiveDoc());

                // Populate the dialog.

                for (int i = 0; i < GlobalPageSetupNames.Length; i++)
                {
                    // Global entries are flagged read-only when the global store is not writable.
                    comboBoxPageSetup.Items.Add(new SelviDex.GUI.PageSetupListItem(SelviDex.pbPageSetupTypeEnu.PBPAGE_GLOBAL, GlobalPageSetupNames[i], i, !m_bGlobalIsWritable));
                }
            }
            catch (System.Exception e)
            {
                // On error the list may be left partly built; the error is only logged.
                SelviDex.PushbuttonPub.log.Err("Tab.RevitPageSetupTab.LoadPageSetups()", null, e);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.Tab.RevitPageSetupTab));
            toolTip = new System.Windows.Forms.ToolTip(components);
            buttonSaveGlobal = new System.Windows.Forms.Button();
            buttonManage = new System.Windows.Forms.Button();
            comboBoxPageSetup = new System.Windows.Forms.ComboBox();
            labelPageSetupSelect = new System.Windows.Forms.Label();
            groupBoxPaperSizeAndOrientation = new System.Windows.Forms.GroupBox();
            label1 = new System.Windows.Forms.Label();
            comboBoxPaperSize = new System.Windows.Forms.ComboBox();
            radioButtonPortrait = new System.Windows.Forms.RadioButton();
            radioButtonLandscape = new System.Windows.Forms.RadioButton();
            labelPaperSize = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            comboBox1 = new System.Windows.Forms.ComboBox();
            radioButton1 = new System.Windows.Forms.RadioButton();
            radioButton2 = new System.Windows.Forms.RadioButton();
            label3 = new System.Windows.Forms.Label();
            groupBoxPaperPlacement = new System.Windows.Forms.GroupBox();
            label9 = new System.Windows.Forms.Label();
            textBoxOffsetFromCornerY = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            textBoxOffsetFromCornerX = new System.Windows.Forms.TextBox();
            comboBoxOffsetFromCorner = new System.Windows.Forms.ComboBox();
            radioButtonOffsetFromCorner = new System.Windows.Forms.RadioButton();
            radioButtonCenter = new System.Windows.Forms.RadioButton();
            groupBoxHiddenLineViews = new System.Windows.Forms.GroupBox();
            radioButtonRasterProcessing = new System.Windows.Forms.RadioButton();
            radioButtonVectorProcessing = new System.Windows.Forms.RadioButton();
            label6 = new System.Windows.Forms.Label();
            groupBoxZoom = new System.Windows.Forms.GroupBox();
            label4 = new System.Windows.Forms.Label();
            numericUpDownZoomSize = new System.Windows.Forms.NumericUpDown();
            radioButtonZoom = new System.Windows.Forms.RadioButton();
            radioButtonFitToPage = new System.Windows.Forms.RadioButton();
            groupBoxAppearance = new System.Windows.Forms.GroupBox();
            comboBoxColorDepth = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            comboBoxRasterQuality = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            groupBoxOptions = new System.Windows.Forms.GroupBox();
            checkBoxReplaceHalftoneWithThinLines = new System.Windows.Forms.CheckBox();
            checkBoxHideCropBoundaries = new System.Windows.Forms.CheckBox();
            checkBoxHideScopeBoxes = new System.Windows.Forms.CheckBox();
            checkBoxHideUnreferencedViewTags = new System.Windows.Forms.CheckBox();
            checkBoxHideRefWorkPlanes = new System.Windows.Forms.CheckBox();
            checkBoxViewLinksInBlue = new System.Windows.Forms.CheckBox();
            groupBoxPaperSizeAndOrientation.SuspendLayout();
            groupBoxPaperPlacement.SuspendLayout();
            groupBoxHiddenLineViews.SuspendLayout();
            groupBoxZoom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownZoomSize)).BeginInit();
            groupBoxAppearance.SuspendLayout();
            groupBoxOptions.SuspendLayout();
            SuspendLayout();
            // 
            // buttonSaveGlobal
            // 
            resources.ApplyResources(buttonSaveGlobal, "buttonSaveGlobal");
            buttonSaveGlobal.Name = "buttonSaveGlobal";
            buttonSaveGlobal.UseVisualStyleBackColor = true;
            buttonSaveGlobal.Click += new System.EventHandler(buttonSaveGlobal_Click);
            // 
            // buttonManage
            // 
            resources.ApplyResources(buttonManage, "buttonManage");
            buttonManage.Name = "buttonManage";
            buttonManage.Click += new System.EventHandler(buttonManage_Click);
            // 
            // comboBoxPageSetup
            // 
            comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(comboBoxPageSetup, "comboBoxPageSetup");
            comboBoxPageSetup.Items.AddRange(new object[] {
            "comboBoxPageSetup.Items",
            "comboBoxPageSetup.Items1",
            "comboBoxPageSetup.Items2"});
            comboBoxPageSetup.Name = "comboBoxPageSetup";
            comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(comboBoxPageSetupSelect_SelectedIndexChanged);
            // 
            // labelPageSetupSelect
            // 
            resources.ApplyResources(labelPageSetupSelect, "labelPageSetupSelect");
            labelPageSetupSelect.Name = "labelPageSetupSelect";
            // 
            // groupBoxPaperSizeAndOrientation
            // 
            groupBoxPaperSizeAndOrientation.Controls.Add(label1);
            groupBoxPaperSizeAndOrientation.Controls.Add(comboBoxPaperSize);
            groupBoxPaperSizeAndOrientation.Controls.Add(radioButtonPortrait);
            groupBoxPaperSizeAndOrientation.Controls.Add(radioButtonLandscape);
            groupBoxPaperSizeAndOrientation.Controls.Add(labelPaperSize);
            resources.ApplyResources(groupBoxPaperSizeAndOrientation, "groupBoxPaperSizeAndOrientation");
            groupBoxPaperSizeAndOrientation.Name = "groupBoxPaperSizeAndOrientation";
            groupBoxPaperSizeAndOrientation.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // comboBoxPaperSize
            // 
            comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(comboBoxPaperSize, "comboBoxPaperSize");
            comboBoxPaperSize.Items.Add("comboBoxPaperSize.Items");
            comboBoxPaperSize.Name = "comboBoxPaperSize";
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(radioButtonPortrait, "radioButtonPortrait");
            radioButtonPortrait.Name = "radioButtonPortrait";
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(radioButtonLandscape, "radioButtonLandscape");
            radioButtonLandscape.Name = "radioButtonLandscape";
            // 
            // labelPaperSize
            // 
            resources.ApplyResources(labelPaperSize, "labelPaperSize");
            labelPaperSize.Name = "labelPaperSize";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(comboBox1, "comboBox1");
            comboBox1.Name = "comboBox1";
            // 
            // radioButton1
            // 
            resources.ApplyResources(radioButton1, "radioButton1");
            radioButton1.Name = "radioButton1";
            // 
            // radioButton2
            // 
            resources.ApplyResources(radioButton2, "radioButton2");
            radioButton2.Name = "radioButton2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // groupBoxPaperPlacement
            // 
            groupBoxPaperPlacement.Controls.Add(label9);
            groupBoxPaperPlacement.Controls.Add(textBoxOffsetFromCornerY);
            groupBoxPaperPlacement.Controls.Add(label8);
            groupBoxPaperPlacement.Controls.Add(textBoxOffsetFromCornerX);
            groupBoxPaperPlacement.Controls.Add(comboBoxOffsetFromCorner);
            groupBoxPaperPlacement.Controls.Add(radioButtonOffsetFromCorner);
            groupBoxPaperPlacement.Controls.Add(radioButtonCenter);
            resources.ApplyResources(groupBoxPaperPlacement, "groupBoxPaperPlacement");
            groupBoxPaperPlacement.Name = "groupBoxPaperPlacement";
            groupBoxPaperPlacement.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // textBoxOffsetFromCornerY
            // 
            resources.ApplyResources(textBoxOffsetFromCornerY, "textBoxOffsetFromCornerY");
            textBoxOffsetFromCornerY.Name = "textBoxOffsetFromCornerY";
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // textBoxOffsetFromCornerX
            // 
            resources.ApplyResources(textBoxOffsetFromCornerX, "textBoxOffsetFromCornerX");
            textBoxOffsetFromCornerX.Name = "textBoxOffsetFromCornerX";
            // 
            // comboBoxOffsetFromCorner
            // 
            comboBoxOffsetFromCorner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxOffsetFromCorner.FormattingEnabled = true;
            comboBoxOffsetFromCorner.Items.AddRange(new object[] {
            "comboBoxOffsetFromCorner.Items",
            "comboBoxOffsetFromCorner.Items1",
            "comboBoxOffsetFromCorner.Items2"});
            resources.ApplyResources(comboBoxOffsetFromCorner, "comboBoxOffsetFromCorner");
            comboBoxOffsetFromCorner.Name = "comboBoxOffsetFromCorner";
            comboBoxOffsetFromCorner.SelectedIndexChanged += new System.EventHandler(comboBoxOffsetFromCorner_SelectedIndexChanged);
            // 
            // radioButtonOffsetFromCorner
            // 
            resources.ApplyResources(radioButtonOffsetFromCorner, "radioButtonOffsetFromCorner");
            radioButtonOffsetFromCorner.Name = "radioButtonOffsetFromCorner";
            radioButtonOffsetFromCorner.TabStop = true;
            radioButtonOffsetFromCorner.UseVisualStyleBackColor = true;
            radioButtonOffsetFromCorner.Click += new System.EventHandler(radioButtonOffsetFromCorner_Click);
            // 
            // radioButtonCenter
            // 
            resources.ApplyResources(radioButtonCenter, "radioButtonCenter");
            radioButtonCenter.Name = "radioButtonCenter";
            radioButtonCenter.TabStop = true;
            radioButtonCenter.UseVisualStyleBackColor = true;
            radioButtonCenter.Click += new System.EventHandler(radioButtonCenter_Click);
            // 
            // groupBoxHiddenLineViews
            // 
            groupBoxHiddenLineViews.Controls.Add(radioButtonRasterProcessing);
            groupBoxHiddenLineViews.Controls.Add(radioButtonVectorProcessing);
            groupBoxHiddenLineViews.Controls.Add(label6);
            resources.ApplyResources(groupBoxHiddenLineViews, "groupBoxHiddenLineViews");
            groupBoxHiddenLineViews.Name = "groupBoxHiddenLineViews";
            groupBoxHiddenLineViews.TabStop = false;
            // 
            // radioButtonRasterProcessing
            // 
            resources.ApplyResources(radioButtonRasterProcessing, "radioButtonRasterProcessing");
            radioButtonRasterProcessing.Name = "radioButtonRasterProcessing";
            radioButtonRasterProcessing.TabStop = true;
            radioButtonRasterProcessing.UseVisualStyleBackColor = true;
            // 
            // radioButtonVectorProcessing
            // 
            resources.ApplyResources(radioButtonVectorProcessing, "radioButtonVectorProcessing");
            radioButtonVectorProcessing.Name = "radioButtonVectorProcessing";
            radioButtonVectorProcessing.TabStop = true;
            radioButtonVectorProcessing.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // groupBoxZoom
            // 
            groupBoxZoom.Controls.Add(label4);
            groupBoxZoom.Controls.Add(numericUpDownZoomSize);
            groupBoxZoom.Controls.Add(radioButtonZoom);
            groupBoxZoom.Controls.Add(radioButtonFitToPage);
            resources.ApplyResources(groupBoxZoom, "groupBoxZoom");
            groupBoxZoom.Name = "groupBoxZoom";
            groupBoxZoom.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // numericUpDownZoomSize
            // 
            resources.ApplyResources(numericUpDownZoomSize, "numericUpDownZoomSize");
            numericUpDownZoomSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            numericUpDownZoomSize.Name = "numericUpDownZoomSize";
            numericUpDownZoomSize.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // radioButtonZoom
            // 
            resources.ApplyResources(radioButtonZoom, "radioButtonZoom");
            radioButtonZoom.Name = "radioButtonZoom";
            radioButtonZoom.TabStop = true;
            radioButtonZoom.UseVisualStyleBackColor = true;
            radioButtonZoom.Click += new System.EventHandler(radioButtonZoom_Click);
            // 
            // radioButtonFitToPage
            // 
            resources.ApplyResources(radioButtonFitToPage, "radioButtonFitToPage");
            radioButtonFitToPage.Name = "radioButtonFitToPage";
            radioButtonFitToPage.TabStop = true;
            radioButtonFitToPage.UseVisualStyleBackColor = true;
            radioButtonFitToPage.Click += new System.EventHandler(radioButtonFitToPage_Click);
            // 
            // groupBoxAppearance
            // 
            groupBoxAppearance.Controls.Add(comboBoxColorDepth);
            groupBoxAppearance.Controls.Add(label7);
            groupBoxAppearance.Controls.Add(comboBoxRasterQuality);
            groupBoxAppearance.Controls.Add(label5);
            resources.ApplyResources(groupBoxAppearance, "groupBoxAppearance");
            groupBoxAppearance.Name = "groupBoxAppearance";
            groupBoxAppearance.TabStop = false;
            // 
            // comboBoxColorDepth
            // 
            comboBoxColorDepth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxColorDepth.FormattingEnabled = true;
            comboBoxColorDepth.Items.AddRange(new object[] {
            "comboBoxColorDepth.Items",
            "comboBoxColorDepth.Items1",
            "comboBoxColorDepth.Items2"});
            resources.ApplyResources(comboBoxColorDepth, "comboBoxColorDepth");
            comboBoxColorDepth.Name = "comboBoxColorDepth";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // comboBoxRasterQuality
            // 
            comboBoxRasterQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxRasterQuality.FormattingEnabled = true;
            comboBoxRasterQuality.Items.AddRange(new object[] {
            "comboBoxRasterQuality.Items",
            "comboBoxRasterQuality.Items1",
            "comboBoxRasterQuality.Items2",
            "comboBoxRasterQuality.Items3"});
            resources.ApplyResources(comboBoxRasterQuality, "comboBoxRasterQuality");
            comboBoxRasterQuality.Name = "comboBoxRasterQuality";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // groupBoxOptions
            // 
            groupBoxOptions.Controls.Add(checkBoxReplaceHalftoneWithThinLines);
            groupBoxOptions.Controls.Add(checkBoxHideCropBoundaries);
            groupBoxOptions.Controls.Add(checkBoxHideScopeBoxes);
            groupBoxOptions.Controls.Add(checkBoxHideUnreferencedViewTags);
            groupBoxOptions.Controls.Add(checkBoxHideRefWorkPlanes);
            groupBoxOptions.Controls.Add(checkBoxViewLinksInBlue);
            resources.ApplyResources(groupBoxOptions, "groupBoxOptions");
            groupBoxOptions.Name = "groupBoxOptions";
            groupBoxOptions.TabStop = false;
            // 
            // checkBoxReplaceHalftoneWithThinLines
            // 
            resources.ApplyResources(checkBoxReplaceHalftoneWithThinLines, "checkBoxReplaceHalftoneWithThinLines");
            checkBoxReplaceHalftoneWithThinLines.Name = "checkBoxReplaceHalftoneWithThinLines";
            checkBoxReplaceHalftoneWithThinLines.UseVisualStyleBackColor = true;
            // 
            // checkBoxHideCropBoundaries
            // 
            resources.ApplyResources(checkBoxHideCropBoundaries, "checkBoxHideCropBoundaries");
            checkBoxHideCropBoundaries.Name = "checkBoxHideCropBoundaries";
            checkBoxHideCropBoundaries.UseVisualStyleBackColor = true;
            // 
            // checkBoxHideScopeBoxes
            // 
            resources.ApplyResources(checkBoxHideScopeBoxes, "checkBoxHideScopeBoxes");
            checkBoxHideScopeBoxes.Name = "checkBoxHideScopeBoxes";
            checkBoxHideScopeBoxes.UseVisualStyleBackColor = true;
            // 
            // checkBoxHideUnreferencedViewTags
            // 
            resources.ApplyResources(checkBoxHideUnreferencedViewTags, "checkBoxHideUnreferencedViewTags");
            checkBoxHideUnreferencedViewTags.Name = "checkBoxHideUnreferencedViewTags";
            checkBoxHideUnreferencedViewTags.UseVisualStyleBackColor = true;
            // 
            // checkBoxHideRefWorkPlanes
            // 
            resources.ApplyResources(checkBoxHideRefWorkPlanes, "checkBoxHideRefWorkPlanes");
            checkBoxHideRefWorkPlanes.Name = "checkBoxHideRefWorkPlanes";
            checkBoxHideRefWorkPlanes.UseVisualStyleBackColor = true;
            // 
            // checkBoxViewLinksInBlue
            // 
            resources.ApplyResources(checkBoxViewLinksInBlue, "checkBoxViewLinksInBlue");
            checkBoxViewLinksInBlue.Name = "checkBoxViewLinksInBlue";
            checkBoxViewLinksInBlue.UseVisualStyleBackColor = true;
            // 
            // RevitPageSetupTab
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(groupBoxOptions);
            Controls.Add(groupBoxAppearance);
            Controls.Add(groupBoxZoom);
            Controls.Add(groupBoxHiddenLineViews);
            Controls.Add(groupBoxPaperPlacement);
            Controls.Add(groupBoxPaperSizeAndOrientation);
            Controls.Add(buttonSaveGlobal);
            Controls.Add(buttonManage);
            Controls.Add(comboBoxPageSetup);
            Controls.Add(labelPageSetupSelect);
            // 
            // RevitPageSetupTab
            // 
            Name = "RevitPageSetupTab";
            groupBoxPaperSizeAndOrientation.ResumeLayout(false);
            groupBoxPaperSizeAndOrientation.PerformLayout();
            StretchRadioButton(radioButtonOffsetFromCorner);
            groupBoxPaperPlacement.ResumeLayout(false);
            groupBoxPaperPlacement.PerformLayout();
            groupBoxHiddenLineViews.ResumeLayout(false);
            groupBoxZoom.ResumeLayout(false);
            groupBoxZoom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownZoomSize)).EndInit();
            groupBoxAppearance.ResumeLayout(false);
            groupBoxAppearance.PerformLayout();
            groupBoxOptions.ResumeLayout(false);
            groupBoxOptions.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Makes room for wrapped text: when the label wants more width than it has, the height
        /// grows by one font line while the width stays the same. For example, a 120×17 button
        /// whose text wants 150 pixels with a 13-pixel font becomes 120×30.
        /// </summary>
        private void StretchRadioButton(RadioButton radioButton)
        {
            if (radioButton.PreferredSize.Width > radioButton.Size.Width)
            {
                radioButton.Size = new System.Drawing.Size(radioButton.Size.Width, radioButton.Size.Height + radioButton.Font.Height);
            }
        }

        #endregion
        //--------------------------------
        // event
        //--------------------------------

        void comboBoxPageSetupSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Applies the newly selected entry to the document's page setup and then refreshes the
            // controls from it.
            var activeDoc = m_oPlugin.GetActiveDoc();
            switch (comboBoxPageSetup.SelectedIndex)
            {
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE:
                    activeDoc.PageSetup.Initialize(activeDoc, SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE);
                    break;
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM:
                    activeDoc.PageSetup.Initialize(activeDoc, SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM);
                    break;
                default:
                    // Every position past the custom entry is a global setup, which is initialized
                    // by its name.
                    activeDoc.PageSetup.InitalizeGlobal(activeDoc, ((SelviDex.GUI.PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
                    break;
            }
            // Runs for each selection change, including the ones made by LoadSettings,
            // LoadSettingsFromFile and buttonManage_Click.
            HandleSettings();
        }

        /// <summary>
        /// Copies stored values from m_oPageSetup into every control and ends with ProcessSettings
        /// to set which controls are editable.
        /// </summary>
        public void HandleSettings()
        {
            // Nothing can be read before LoadSettings has set the page setup.
            if (m_oPageSetup == null || m_oPlugin == null)
            {
                return;
            }

            try
            {
                SelviDex.PushbuttonPub.log.Log("Tab.RevitPageSetupTab.HeandleSettings()", "Handling Settings.");
                // An orientation of 1 means landscape; any other value shows portrait.
                int nPageOrientation = m_oPageSetup.GetInt(PAGE_ORIENTATION);
                if (nPageOrientation == 1)
                {
                    radioButtonLandscape.Checked = true;
                }
                else
                {
                    radioButtonPortrait.Checked = true;
                }

                // 0 selects vector processing; any other value selects raster processing.
                int nHiddenLineViews = m_oPageSetup.GetInt(HIDDEN_LINE_VIEWS);
                if (nHiddenLineViews == 0)
                {
                    radioButtonVectorProcessing.Checked = true;
                }
                else
                {
                    radioButtonRasterProcessing.Checked = true;
                }

                // 0 selects centred placement; any other value selects offset from corner.
                int nPaperPlacement = m_oPageSetup.GetInt(PAPER_PLACEMENT);
                if (nPaperPlacement == 0)
                {
                    radioButtonCenter.Checked = true;
                }
                else
                {
                    radioButtonOffsetFromCorner.Checked = true;
                }

                int nMarginType = m_oPageSetup.GetInt(MARGIN_TYPE);
                // Setting the index raises comboBoxOffsetFromCorner_SelectedIndexChanged, which
                // may reset both margin boxes to zero. The stored margins are written after this
                // line, so they win.
                comboBoxOffsetFromCorner.SelectedIndex = nMarginType;

                String sUnit = m_oPlugin.ActiveUnit();

                String UserDefMarginX = m_oPageSetup.GetString(USER_DEFINED_MARGIN_X);
                textBoxOffsetFromCornerX.Text = UserDefMarginX + sUnit;

                String UserDefMarginY = m_oPageSetup.GetString(USER_DEFINED_MARGIN_Y);
                textBoxOffsetFromCornerY.Text = UserDefMarginY + sUnit;

                int nZoomType = m_oPageSetup.GetInt(ZOOM_TYPE);
                if (nZoomType == (int)SelviDex.pbPageSetupZoomTypeEnu.ZOOM_FITTOPAGE)
                {
                    this.radioButtonFitToPage.Checked = true;
                    this.numericUpDownZoomSize.Value = 100;
                }
                else
                {
                    this.radioButtonZoom.Checked = true;
                    // The zoom is read as a string and parsed, so a stored "150" becomes 150 in
                    // the control.
                    int nZoom = Convert.ToInt32(m_oPageSetup.GetString(ZOOM));
                    this.numericUpDownZoomSize.Value = nZoom;
                }

                checkBoxViewLinksInBlue.Checked = m_oPageSetup.GetBool(VIEW_LINKS_IN_BLUE);
                checkBoxHideRefWorkPlanes.Checked = m_oPageSetup.GetBool(HIDE_REF_OR_WORK_PLANES);
                checkBoxHideUnreferencedViewTags.Checked = m_oPageSetup.GetBool(HIDE_UNREFERENCED_VIEW_TAGS);
                checkBoxHideScopeBoxes.Checked = m_oPageSetup.GetBool(HIDE_SCOPE_BOXES);
                checkBoxHideCropBoundaries.Checked = m_oPageSetup.GetBool(HIDE_CROP_BOUNDARIES);
                checkBoxReplaceHalftoneWithThinLines.Checked = m_oPageSetup.GetBool(REPLACE_HALFTONE_WITH_THIN_LINES);

                int nRasterQuality = m_oPageSetup.GetInt(RASTER_QUALITY);
                comboBoxRasterQuality.SelectedIndex = nRasterQuality;

                int nColorDepth = m_oPageSetup.GetInt(COLOR_DEPTH);
                comboBoxColorDepth.SelectedIndex = nColorDepth;

                // Rebuilding the list clears the selection, so the sanity check below always has a
                // selection to fall back on.
                comboBoxPaperSize.Items.Clear();
                comboBoxPaperSize.Items.Add(CoreLoc.Translated.StrDefault);
                foreach( SelviDex.Media m_aMedia in m_oMediaList){
                    if (m_aMedia.Display)
                    {
                        comboBoxPaperSize.Items.Add(m_aMedia);
                    }
                }

                String sMediaName = "";
                int nPlotSizeType = m_oPageSetup.GetInt(PLOT_SIZE_TYPE);
                switch (nPlotSizeType)
                {
                    case (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_PBRIPDEFAULTTYPE:
                        sMediaName = m_oPageSetup.GetString(MEDIA_NAME);
                        // Search from 1 past the default string entry; both plot size types select
                        // by media name the same way.
                        for (int i = 1; i < comboBoxPaperSize.Items.Count; i++)
                        {
                            if (sMediaName == ((SelviDex.Media)comboBoxPaperSize.Items[i]).MediaName) {
                                comboBoxPaperSize.SelectedIndex = i;
                                break;
                            }
                        }
                        break;
                    case (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_NATIVE:
                        sMediaName = m_oPageSetup.GetString(MEDIA_NAME);
                        for (int i = 1; i < comboBoxPaperSize.Items.Count; i++)
                        {
                            if (sMediaName == ((SelviDex.Media)comboBoxPaperSize.Items[i]).MediaName)
                            {
                                comboBoxPaperSize.SelectedIndex = i;
                                break;
                            }
                        }
                        break;
                }

                // sanity
                if (comboBoxPaperSize.SelectedItem == null)
                {
                    comboBoxPaperSize.SelectedItem = comboBoxPaperSize.Items[0];
                }

                // Must come last so that the enabled state reflects the radio buttons just set.
                ProcessSettings();
            }
            catch (System.Exception e)
            {
                SelviDex.PushbuttonPub.log.Err("Mirilix.Tab.RevitPageSetupTabe.HandleSettings", null, e);
            }
        }

        /// <summary>
        /// Sets which controls can be edited. Native is locked, custom is editable, and a global
        /// setup is editable only when the global store is writable.
        /// </summary>
        private void ProcessSettings()
        {
            try
            {
                bool bEnableControl = false;
                switch (comboBoxPageSetup.SelectedIndex)
                {
                    case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE:
                        bEnableControl = false;
                        break;
                    case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM:
                        bEnableControl = true;
                        break;
                    default:
                        bEnableControl = m_bGlobalIsWritable;
                        break;
                }

                // Only the tab's direct children are visited, which are the group boxes, buttons,
                // label and selector; disabling a group box also disables everything inside it.
                foreach (Control control in Controls)
                {
                    control.Enabled = bEnableControl;
                }

                // Centred placement always disables the margin controls. Otherwise only the combo
                // is re-enabled, and the text boxes keep the state the margin-type handler gave
                // them.
                if (radioButtonCenter.Checked)
                {
                    comboBoxOffsetFromCorner.Enabled = false;
                    textBoxOffsetFromCornerX.Enabled = false;
                    textBoxOffsetFromCornerY.Enabled = false;
                } else if (bEnableControl) {
                    comboBoxOffsetFromCorner.Enabled = true;
                }

                if (radioButtonFitToPage.Checked)
                {
                    numericUpDownZoomSize.Enabled = false;
                } else if (bEnableControl) {
                    numericUpDownZoomSize.Enabled = true;
                }
                
                // The selector stays enabled even when everything else is locked, so the user can
                // always switch to another setup.
                comboBoxPageSetup.Enabled = true;
                buttonManage.Enabled = m_bGlobalIsWritable;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Opens the page-setup management dialog. When it closes with OK, the selector is rebuilt
        /// and the previous choice is restored by its display text, falling back to the default
        /// page setup and then to the native entry.
        /// </summary>
        void buttonManage_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (SelviDex.GUI.PageSetupManagementForm frm = new SelviDex.GUI.PageSetupManagementForm(m_oPlugin.GetActiveDoc()))
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // The previous choice and the default setup name are captured before
                    // LoadPageSetups replaces the list items.
                    String selectedItem = comboBoxPageSetup.SelectedItem.ToString();
                    String defaultItem = m_oPageSetup.DefaultPageSetup;
                    LoadPageSetups();
                    // reset selected item from drawing
                    bool found = false;
                    SelviDex.GUI.PageSetupListItem defaultPageSetup = null;
                    // Stops at the first entry whose text matches the previous choice; the default
                    // entry is remembered only if it appears before such a match.
                    foreach (SelviDex.GUI.PageSetupListItem item in comboBoxPageSetup.Items)
                    {
                        String itemString = item.ToString();
                        if (itemString == selectedItem)
                        {
                            comboBoxPageSetup.SelectedItem = item;
                            found = true;
                            break;
                        }
                        else if (itemString == defaultItem)
                        {
                            defaultPageSetup = item;
                        }
                    }
                    // Assigning the selection raises SelectedIndexChanged, so the restored entry
                    // is reinitialized and shown.
                    if (!found) {
                        if (defaultPageSetup != null)
                        {
                            comboBoxPageSetup.SelectedItem = defaultPageSetup;
                        }
                        else
                        {
                            comboBoxPageSetup.SelectedIndex = (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE;
                        }
                    }
                }
            }
            catch (System.Exception ee)
            {
                SelviDex.PushbuttonPub.log.Err("Tab.RevitPageSetupTab.buttonManage_Click()", null, ee);
            }
        }

        /// <summary>
        /// Saving here uses the same path as OnOk.
        /// </summary>
        void buttonSaveGlobal_Click(object sender, System.EventArgs e)
        {
            SaveSettings();
        }

        //--------------------------------
        // public
        //--------------------------------


        /** 
         * @brief
         *      Saves the settings
         */
        public override void SaveSettings()
        {
            // Writes the controls into the page setup and then lets the document apply it under
            // the selected entry's name; any failure is logged rather than thrown.
            try
            {
                SaveSettingsStub();
                SelviDex.ANativeDoc doc = m_oPlugin.GetActiveDoc();
                // The name is the native setup's name, "Custom", or the chosen global setup's
                // name, as set in LoadPageSetups.
                doc.PageSetup.Update(doc, ((SelviDex.GUI.PageSetupListItem) comboBoxPageSetup.SelectedItem).Name);
            }
            catch (System.Exception e)
            {
                SelviDex.PushbuttonPub.log.Err("Tab.RevitPageSetupTab.SaveSettings()", null, e);
            }
        }

        /// <summary>
        /// Stores the selected mode, and unless the mode is native, every control value under its
        /// key.
        /// </summary>
        void SaveSettingsStub()
        {
            switch (comboBoxPageSetup.SelectedIndex)
            {
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE:
                    // For the native mode only the mode itself is stored; the other fields are
                    // left as they were.
                    m_oPageSetup.Set(USE_PAGE_SETUP, (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_NATIVE);
                    return;
                case (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM:
                    m_oPageSetup.Set(USE_PAGE_SETUP, (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_CUSTOM);
                    break;
                default:
                    m_oPageSetup.Set(USE_PAGE_SETUP, (int)SelviDex.pbPageSetupTypeEnu.PBPAGE_GLOBAL);
                    // The global name stored here is what LoadSettings searches for to reselect
                    // the entry.
                    m_oPageSetup.Set("GlobalPageSetupSelected", ((SelviDex.GUI.PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
                    break;
            }

            int nPlotSizeType = (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_PBRIPDEFAULTTYPE; // Default to RIP Setting
            // Position 0 is the default string, so any higher position means a specific medium was
            // chosen.
            if (comboBoxPaperSize.SelectedIndex > 0)
            {
                nPlotSizeType = (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_NATIVE;
            }
            m_oPageSetup.Set(PLOT_SIZE_TYPE, nPlotSizeType);
            switch (nPlotSizeType)
            {
                case (int)SelviDex.pbPageSetupMediaTypeEnu.MEDIA_NATIVE:
                    // A position above 0 holds a Media object added by HandleSettings or
                    // LoadSettingsFromFile, which matches this cast.
                    SelviDex.Media oMedia = (SelviDex.Media)comboBoxPaperSize.SelectedItem;
                    m_oPageSetup.Set(MEDIA_NAME, oMedia.MediaName);
                    break;
            }
            
            // Booleans are stored as 1 or 0; HandleSettings reads them back with GetBool and
            // LoadSettingsFromFile compares them with "1".
            int nControlBooleanValue = (checkBoxViewLinksInBlue.Checked == true)? 1 : 0;
            m_oPageSetup.Set(VIEW_LINKS_IN_BLUE, nControlBooleanValue);

            nControlBooleanValue = (checkBoxHideRefWorkPlanes.Checked == true) ? 1 : 0;
            m_oPageSetup.Set(HIDE_REF_OR_WORK_PLANES, nControlBooleanValue);

            nControlBooleanValue = (checkBoxHideUnreferencedViewTags.Checked == true) ? 1 : 0;
            m_oPageSetup.Set(HIDE_UNREFERENCED_VIEW_TAGS, nControlBooleanValue);

            nControlBooleanValue = (checkBoxHideScopeBoxes.Checked == true) ? 1 : 0;
            m_oPageSetup.Set(HIDE_SCOPE_BOXES, nControlBooleanValue);

            nControlBooleanValue = (checkBoxHideCropBoundaries.Checked == true) ? 1 : 0;
            m_oPageSetup.Set(HIDE_CROP_BOUNDARIES, nControlBooleanValue);

            nControlBooleanValue = (checkBoxReplaceHalftoneWithThinLines.Checked == true) ? 1 : 0;
            m_oPageSetup.Set(REPLACE_HALFTONE_WITH_THIN_LINES, nControlBooleanValue);

            // Portrait unless landscape is checked.
            int nPageOrientation = (int)SelviDex.pbPageSetupPageOrientationEnu.ORIENTATION_PORTRAIT;
            if (radioButtonLandscape.Checked)
            {
                nPageOrientation = (int)SelviDex.pbPageSetupPageOrientationEnu.ORIENTATION_LANDSCAPE;
            }
            m_oPageSetup.Set(PAGE_ORIENTATION, nPageOrientation);

            // The extend method unless raster processing is checked, which stores shaded instead.
            int nHiddenLineViewsMethod = (int)SelviDex.pbPageSetupHiddenLineViewEnu.HIDDENLINE_EXTEND;
            if (radioButtonRasterProcessing.Checked)
            {
                nHiddenLineViewsMethod = (int)SelviDex.pbPageSetupHiddenLineViewEnu.HIDDENLINE_SHADED;
            }
            m_oPageSetup.Set(HIDDEN_LINE_VIEWS, nHiddenLineViewsMethod);

            // Centred unless offset from corner is checked.
            int nPaperPlacement = (int)SelviDex.pbPageSetupPaperPlacementTypeEnu.PLACEMENT_CENTERED;
            if (radioButtonOffsetFromCorner.Checked)
            {
                nPaperPlacement = (int)SelviDex.pbPageSetupPaperPlacementTypeEnu.PLACEMENT_USERDEFINED;
            }
            m_oPageSetup.Set(PAPER_PLACEMENT, nPaperPlacement);

            int nOffsetFromCorner = comboBoxOffsetFromCorner.SelectedIndex;
            m_oPageSetup.Set(MARGIN_TYPE, nOffsetFromCorner);

            String UserDefMarginX = textBoxOffsetFromCornerX.Text;
            // Removes ASCII letters, commas and apostrophes, so "0.5000mm" is stored as "0.5000".
            UserDefMarginX = Regex.Replace(UserDefMarginX, "[a-z,A-Z,']", "");
            m_oPageSetup.Set(USER_DEFINED_MARGIN_X, UserDefMarginX);

            String UserDefMarginY = textBoxOffsetFromCornerY.Text;
            UserDefMarginY = Regex.Replace(UserDefMarginY, "[a-z,A-Z,']", "");
            m_oPageSetup.Set(USER_DEFINED_MARGIN_Y, UserDefMarginY);

            int nZoomType = (int)SelviDex.pbPageSetupZoomTypeEnu.ZOOM_FITTOPAGE;
            if (radioButtonZoom.Checked)
            {
                nZoomType = (int)SelviDex.pbPageSetupZoomTypeEnu.ZOOM_ZOOM;
            }
            m_oPageSetup.Set(ZOOM_TYPE, nZoomType);

            // The zoom value is written whatever the zoom type is.
            m_oPageSetup.Set(ZOOM, numericUpDownZoomSize.Value);

            // The combo's position is stored as the quality value, so item order must match what
            // readers of RASTER_QUALITY expect; colour depth below works the same way.
            int nRasterQuality = comboBoxRasterQuality.SelectedIndex;
            m_oPageSetup.Set(RASTER_QUALITY, nRasterQuality);

            int nColorDepth = comboBoxColorDepth.SelectedIndex;
            m_oPageSetup.Set(COLOR_DEPTH, nColorDepth);
        }
        
        /// <summary>
        /// Choosing centred placement moves the margin type to position 1 and locks all margin
        /// inputs.
        /// </summary>
        private void radioButtonCenter_Click(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (radioButton.Checked)
            {
                // The index is set before the controls are disabled, because the index change
                // raises the margin-type handler, which may enable the text boxes; the lines that
                // follow disable them again.
                this.comboBoxOffsetFromCorner.SelectedIndex = 1;
                this.comboBoxOffsetFromCorner.Enabled = false;
                this.textBoxOffsetFromCornerX.Enabled = false;
                this.textBoxOffsetFromCornerY.Enabled = false;
            }
        }

        /// <summary>
        /// Re-enables the margin-type combo. The X and Y boxes become editable only when the
        /// user-defined margin type is selected.
        /// </summary>
        private void radioButtonOffsetFromCorner_Click(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (radioButton.Checked)
            {
                this.comboBoxOffsetFromCorner.Enabled = true;
                if (this.comboBoxOffsetFromCorner.SelectedIndex == (int)SelviDex.pbPageSetupMarginTypeEnu.MARGIN_USERDEFINED)
                {
                    this.textBoxOffsetFromCornerX.Enabled = true;
                    this.textBoxOffsetFromCornerY.Enabled = true;
                } else {
                    this.textBoxOffsetFromCornerX.Enabled = false;
                    this.textBoxOffsetFromCornerY.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The zoom value cannot be edited while fit-to-page is chosen.
        /// </summary>
        private void radioButtonFitToPage_Click(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (radioButton.Checked)
            {
                this.numericUpDownZoomSize.Enabled = false;
            }
        }

        /// <summary>
        /// Choosing an explicit zoom unlocks the percentage control.
        /// </summary>
        private void radioButtonZoom_Click(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (radioButton.Checked)
            {
                this.numericUpDownZoomSize.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps the margin boxes in step with the margin type. User-defined unlocks them, any
        /// other type locks them, and the default type also resets both to zero in the active unit.
        /// </summary>
        private void comboBoxOffsetFromCorner_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((ComboBox)sender).SelectedIndex == (int)SelviDex.pbPageSetupMarginTypeEnu.MARGIN_USERDEFINED)
            {
                this.textBoxOffsetFromCornerX.Enabled = true;
                this.textBoxOffsetFromCornerY.Enabled = true;
            }
            else
            {
                this.textBoxOffsetFromCornerX.Enabled = false;
                this.textBoxOffsetFromCornerY.Enabled = false;
                if (((ComboBox)sender).SelectedIndex == (int)SelviDex.pbPageSetupMarginTypeEnu.MARGIN_DEFAULT)
                {
                    // For example, with a unit string of "mm" both boxes show "0.0000mm", which
                    // SaveSettingsStub stores as "0.0000".
                    String unit = m_oPlugin.ActiveUnit();
                    this.textBoxOffsetFromCornerX.Text = "0.0000" + unit;
                    this.textBoxOffsetFromCornerY.Text = "0.0000" + unit;
                }
            }
        }
    }
}
