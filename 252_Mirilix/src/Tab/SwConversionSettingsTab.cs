/*
 * A WinForms tab that shows and edits conversion options held in the plugin's global conversion
 * settings, reached through m_oPlugin.GlobalConversionSettings. LoadSettings copies each stored
 * value into its control: booleans into check boxes, a 0/1 plot choice into two radio buttons, and
 * a resolution list plus the current DPI into the combo box. It then calls ProcessDisplay so
 * relative links are enabled only while hyperlinks are checked. OnOk logs an analytics event,
 * writes the controls back through SaveSettings and then calls Update, while OnCancel calls
 * Restore instead. The line-merge advanced button and the folder options button open dialogs that
 * work on the same shared settings object, so values they change are visible to this tab straight
 * away.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.RalmeTix;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tab
{
    public class SwConversionSettingsTab : ATabin
    {
        /// <summary>
        /// Keys under which this tab reads and writes its options in the global conversion
        /// settings; other options use string literals inline, and USE_LAST_FOLDER is instead
        /// handed to FolderOptionsForm.
        /// </summary>
        public const string TRANSFER_SHEET_AS_PAGE_LABEL = "TransferSheetAsPageLabel";
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string USE_LAST_FOLDER = "UseLastFolder";
        public const string LAST_FOLDER = "LastFolder";
        /// <summary>
        /// Bound to checkBoxConvertDraftQualityViews in both LoadSettings and SaveSettings, so the
        /// key and the control name differ.
        /// </summary>
        public const string CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY = "ConvertDrawingViewsToHighQuality";

        private Panel panelGraphic;
        private PictureBox pictureBoxGraphic;
        private GroupBox groupBoxGeneral;
        private CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private CheckBox checkBoxViewResultsInPDFReader;
        private CheckBox checkBoxPromptForFileName;
        private GroupBox groupBoxPDFQuality;
        private Label label1;
        private Button buttonLineMergeAdvanced;
        private CheckBox checkBoxLineMerge;
        private Label labelLineVector;
        private Label labelRasterImage;
        private ComboBox comboBoxRasterImageQuality;
        private RadioButton radioButtonDraft;
        private RadioButton radioButtonPrint;
        private GroupBox groupBoxTransfer;
        private GroupBox groupBoxWhatToPlot;
        private CheckBox checkBoxHyperlinks;
        private CheckBox checkBoxFileProperties;
        private RadioButton radioButtonCurrentSheet;
        private RadioButton radioButtonAllSheets;
        private CheckBox checkBoxRelativeLinks;
        private CheckBox checkBoxSheetNameAsPageLabel;
        private Button buttonFolderOptions;
        private CheckBox checkBoxConvertDraftQualityViews;
        /// <summary>
        /// Disposed by Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// InitializeComponent must run first because LocalizeTextContent sets Text on the controls
        /// it creates; running localization afterwards also lets the translated strings override
        /// the texts ApplyResources set.
        /// </summary>
        public SwConversionSettingsTab()
        {
            InitializeComponent();
            LocalizeTextContent();

            // set the help context ID so that F1 brings up the correct web page when the tab is shown
            HelpContextID = 40;

            // LoadSettings divides this image's height by its width to size the picture box, so
            // the logo must be assigned before LoadSettings is called.
            pictureBoxGraphic.Image = (System.Drawing.Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
        }

        private void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.GroupBox1;
            this.buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
            this.buttonLineMergeAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
            this.checkBoxConvertDraftQualityViews.Text = CoreLoc.Translated.CheckBoxConvertDraftQualityViews;
            this.checkBoxRelativeLinks.Text = CoreLoc.Translated.CheckBoxRelativeLinks;
            this.checkBoxSheetNameAsPageLabel.Text = CoreLoc.Translated.CheckBoxSheetNameAsPageLabel;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
            this.checkBoxFileProperties.Text = CoreLoc.Translated.CheckBoxTransferProperties;
            this.checkBoxHyperlinks.Text = CoreLoc.Translated.CheckBoxHyperlinks;
            this.checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
            this.checkBoxPromptForFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
            this.checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            this.groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            this.groupBoxPDFQuality.Text = CoreLoc.Translated.GroupBoxPDFQuality_AcadConversionSettingsTab;
            this.groupBoxTransfer.Text = CoreLoc.Translated.GroupBoxTransfer;
            this.groupBoxWhatToPlot.Text = CoreLoc.Translated.GroupBoxWhatToPlot_ExcelConversionSettingsTab;
            this.label1.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
            this.labelLineVector.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
            this.labelRasterImage.Text = CoreLoc.Translated.LabelImage;
            this.radioButtonAllSheets.Text = CoreLoc.Translated.RadioButtonAllSheets_SwConversionSettingsTab;
            this.radioButtonCurrentSheet.Text = CoreLoc.Translated.RadioButtonCurrentSheet_SwConversionSettingsTab;
            this.radioButtonDraft.Text = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
            this.radioButtonPrint.Text = CoreLoc.Translated.RadioButtonPrint;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose call, not when called
            // from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwConversionSettingsTab));
            this.panelGraphic = new System.Windows.Forms.Panel();
            this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.buttonFolderOptions = new System.Windows.Forms.Button();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
            this.checkBoxConvertDraftQualityViews = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
            this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            this.labelLineVector = new System.Windows.Forms.Label();
            this.labelRasterImage = new System.Windows.Forms.Label();
            this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
            this.radioButtonDraft = new System.Windows.Forms.RadioButton();
            this.radioButtonPrint = new System.Windows.Forms.RadioButton();
            this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
            this.checkBoxSheetNameAsPageLabel = new System.Windows.Forms.CheckBox();
            this.checkBoxRelativeLinks = new System.Windows.Forms.CheckBox();
            this.checkBoxFileProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
            this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
            this.radioButtonAllSheets = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentSheet = new System.Windows.Forms.RadioButton();
            this.panelGraphic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxPDFQuality.SuspendLayout();
            this.groupBoxTransfer.SuspendLayout();
            this.groupBoxWhatToPlot.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelGraphic
            // 
            this.panelGraphic.BackColor = System.Drawing.Color.White;
            this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
            this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelGraphic, "panelGraphic");
            this.panelGraphic.Name = "panelGraphic";
            this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
            // 
            // pictureBoxGraphic
            // 
            resources.ApplyResources(this.pictureBoxGraphic, "pictureBoxGraphic");
            this.pictureBoxGraphic.Name = "pictureBoxGraphic";
            this.pictureBoxGraphic.TabStop = false;
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.buttonFolderOptions);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
            this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // buttonFolderOptions
            // 
            resources.ApplyResources(this.buttonFolderOptions, "buttonFolderOptions");
            this.buttonFolderOptions.Name = "buttonFolderOptions";
            this.buttonFolderOptions.UseVisualStyleBackColor = true;
            this.buttonFolderOptions.Click += new System.EventHandler(this.buttonFolderOptions_Click);
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            resources.ApplyResources(this.checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
            this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            // 
            // checkBoxViewResultsInPDFReader
            // 
            resources.ApplyResources(this.checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
            this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            // 
            // checkBoxPromptForFileName
            // 
            resources.ApplyResources(this.checkBoxPromptForFileName, "checkBoxPromptForFileName");
            this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
            // 
            // groupBoxPDFQuality
            // 
            this.groupBoxPDFQuality.Controls.Add(this.checkBoxConvertDraftQualityViews);
            this.groupBoxPDFQuality.Controls.Add(this.label1);
            this.groupBoxPDFQuality.Controls.Add(this.buttonLineMergeAdvanced);
            this.groupBoxPDFQuality.Controls.Add(this.checkBoxLineMerge);
            this.groupBoxPDFQuality.Controls.Add(this.labelLineVector);
            this.groupBoxPDFQuality.Controls.Add(this.labelRasterImage);
            this.groupBoxPDFQuality.Controls.Add(this.comboBoxRasterImageQuality);
            this.groupBoxPDFQuality.Controls.Add(this.radioButtonDraft);
            this.groupBoxPDFQuality.Controls.Add(this.radioButtonPrint);
            resources.ApplyResources(this.groupBoxPDFQuality, "groupBoxPDFQuality");
            this.groupBoxPDFQuality.Name = "groupBoxPDFQuality";
            this.groupBoxPDFQuality.TabStop = false;
            // 
            // checkBoxConvertDraftQualityViews
            // 
            resources.ApplyResources(this.checkBoxConvertDraftQualityViews, "checkBoxConvertDraftQualityViews");
            this.checkBoxConvertDraftQualityViews.Name = "checkBoxConvertDraftQualityViews";
            this.checkBoxConvertDraftQualityViews.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonLineMergeAdvanced
            // 
            resources.ApplyResources(this.buttonLineMergeAdvanced, "buttonLineMergeAdvanced");
            this.buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
            this.buttonLineMergeAdvanced.Click += new System.EventHandler(this.buttonLineMergeAdvanced_Click);
            // 
            // checkBoxLineMerge
            // 
            resources.ApplyResources(this.checkBoxLineMerge, "checkBoxLineMerge");
            this.checkBoxLineMerge.Name = "checkBoxLineMerge";
            // 
            // labelLineVector
            // 
            resources.ApplyResources(this.labelLineVector, "labelLineVector");
            this.labelLineVector.Name = "labelLineVector";
            // 
            // labelRasterImage
            // 
            resources.ApplyResources(this.labelRasterImage, "labelRasterImage");
            this.labelRasterImage.Name = "labelRasterImage";
            // 
            // comboBoxRasterImageQuality
            // 
            this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxRasterImageQuality, "comboBoxRasterImageQuality");
            this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
            // 
            // radioButtonDraft
            // 
            resources.ApplyResources(this.radioButtonDraft, "radioButtonDraft");
            this.radioButtonDraft.Name = "radioButtonDraft";
            // 
            // radioButtonPrint
            // 
            resources.ApplyResources(this.radioButtonPrint, "radioButtonPrint");
            this.radioButtonPrint.Name = "radioButtonPrint";
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.checkBoxSheetNameAsPageLabel);
            this.groupBoxTransfer.Controls.Add(this.checkBoxRelativeLinks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxFileProperties);
            this.groupBoxTransfer.Controls.Add(this.checkBoxHyperlinks);
            resources.ApplyResources(this.groupBoxTransfer, "groupBoxTransfer");
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.TabStop = false;
            // 
            // checkBoxSheetNameAsPageLabel
            // 
            resources.ApplyResources(this.checkBoxSheetNameAsPageLabel, "checkBoxSheetNameAsPageLabel");
            this.checkBoxSheetNameAsPageLabel.Name = "checkBoxSheetNameAsPageLabel";
            this.checkBoxSheetNameAsPageLabel.UseVisualStyleBackColor = true;
            // 
            // checkBoxRelativeLinks
            // 
            resources.ApplyResources(this.checkBoxRelativeLinks, "checkBoxRelativeLinks");
            this.checkBoxRelativeLinks.Name = "checkBoxRelativeLinks";
            this.checkBoxRelativeLinks.UseVisualStyleBackColor = true;
            // 
            // checkBoxFileProperties
            // 
            resources.ApplyResources(this.checkBoxFileProperties, "checkBoxFileProperties");
            this.checkBoxFileProperties.Name = "checkBoxFileProperties";
            // 
            // checkBoxHyperlinks
            // 
            resources.ApplyResources(this.checkBoxHyperlinks, "checkBoxHyperlinks");
            this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
            this.checkBoxHyperlinks.CheckedChanged += new System.EventHandler(this.checkBoxHyperlinks_CheckedChanged);
            // 
            // groupBoxWhatToPlot
            // 
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllSheets);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentSheet);
            resources.ApplyResources(this.groupBoxWhatToPlot, "groupBoxWhatToPlot");
            this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            this.groupBoxWhatToPlot.TabStop = false;
            // 
            // radioButtonAllSheets
            // 
            resources.ApplyResources(this.radioButtonAllSheets, "radioButtonAllSheets");
            this.radioButtonAllSheets.Name = "radioButtonAllSheets";
            // 
            // radioButtonCurrentSheet
            // 
            resources.ApplyResources(this.radioButtonCurrentSheet, "radioButtonCurrentSheet");
            this.radioButtonCurrentSheet.Name = "radioButtonCurrentSheet";
            // 
            // SwConversionSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBoxWhatToPlot);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.groupBoxPDFQuality);
            this.Controls.Add(this.groupBoxGeneral);
            this.Controls.Add(this.panelGraphic);
            resources.ApplyResources(this, "$this");
            this.Name = "SwConversionSettingsTab";
            this.panelGraphic.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxPDFQuality.ResumeLayout(false);
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxTransfer.PerformLayout();
            this.groupBoxWhatToPlot.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Tab methods required for all tabs

        /// <summary>
        /// This method handles the OnOk event.  It saves the tab's settings to the global conversion settings.
        /// When the event occurs control will return to the caller.
        /// </summary>
        /// <param name="sender">obligatory; not used</param>
        /// <param name="e">obligatory; not used</param>
        public override void OnOk(Object sender, System.EventArgs e)
        {
            //Reporting button click
            UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Plugin, SolidworksConstants.SAVE_SETTINGS);

            // Save whatever settings your tab needs here.
            SaveSettings();
            // Called after SaveSettings so that it acts on the values just copied from the
            // controls.
            m_oPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// This method handles the OnCancel event.  It restores the global conversion settings.
        /// When the event occurs control will return to the caller.
        /// </summary>
        /// <param name="sender">obligatory; not used</param>
        /// <param name="e">obligatory; not used</param>
        public override void OnCancel(Object sender, System.EventArgs e)
        {
            // Cancel your tab's settings here
            m_oPlugin.GlobalConversionSettings.Restore();
        }

        /// <summary>
        /// This method loads the settings from the global conversion settings.
        /// </summary>
        public override void LoadSettings()
        {
            PushbuttonPub.log.Log("Tab.SwConversionSettingsTab.LoadSettings()", "Loading...");

            // adjust the size of the picture window to display the logo
            float fScale = ((float)this.pictureBoxGraphic.Image.Height
                / (float)this.pictureBoxGraphic.Image.Width);
            // Keeps the logo's aspect ratio at the box's current width; for example, a 400x100
            // image gives fScale 0.25, so a 200-pixel-wide box becomes 50 pixels high.
            this.pictureBoxGraphic.Height = (int)(pictureBoxGraphic.Width * fScale);

            // Read in the settings

            // General
            checkBoxHyperlinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
            // Read even when hyperlinks are off; ProcessDisplay at the end disables the box but
            // leaves its checked state as loaded.
            checkBoxRelativeLinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinksRelative");
            checkBoxFileProperties.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties");
            checkBoxSheetNameAsPageLabel.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_SHEET_AS_PAGE_LABEL);
            checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);

            // 0 selects the current sheet and 1 selects all sheets; any other value leaves both
            // radio buttons as they already were.
            int ptoSetting = m_oPlugin.GlobalConversionSettings.GetInt(WHAT_TO_PLOT);
            switch (ptoSetting)
            {
                case 0:
                    radioButtonCurrentSheet.Checked = true;
                    break;
                case 1:
                    radioButtonAllSheets.Checked = true;
                    break;
            }

            // Draft and Print come from the same LineQuality flag: true checks Draft, false checks
            // Print. Only Draft's state is written back in SaveSettings.
            radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            radioButtonPrint.Checked = !(m_oPlugin.GlobalConversionSettings.GetBool("LineQuality"));
            checkBoxConvertDraftQualityViews.Checked = m_oPlugin.GlobalConversionSettings.GetBool(CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY);
            checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
            checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");
            checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

            // Clearing the items and text first keeps repeated loads from stacking duplicate
            // resolutions or keeping an earlier selection.
            comboBoxRasterImageQuality.Items.Clear();
            comboBoxRasterImageQuality.Text = "";
            // Trimmed so that surrounding whitespace in the stored value does not stop it from
            // matching a list entry; a null value stays null and matches nothing.
            string curImgResDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            if (curImgResDPI != null)
                curImgResDPI = curImgResDPI.Trim();
            string[] res = null;
            // The resolution list may be stored either as a string array or as a List<string>; the
            // list form is copied into an array so one loop handles both.
            object resolutionList = m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            if (resolutionList is string[])
            {
                res = (string[])resolutionList;
            }
            else if (resolutionList is List<string>)
            {
                res = ((List<string>)resolutionList).ToArray();
            }
            foreach (string resolution in res)
            {
                comboBoxRasterImageQuality.Items.Add(resolution);
                // Each entry is trimmed only for the comparison, so a stored "300" matches an item
                // " 300". The item's untrimmed text becomes the combo text, and if several entries
                // match, the last one wins.
                if (resolution.Trim() == curImgResDPI)
                    comboBoxRasterImageQuality.Text = resolution;
            }
            // When nothing matched, for example a stored "-1" or a null value, the last item is
            // selected. The advanced-dialog handler applies the same rule and maps "-1" to the
            // last item.
            if (comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0)
                comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;

            // update the display, so the controls are enabled or disabled as necessary
            ProcessDisplay();


        }

        /// <summary>
        /// Relative links are only editable while hyperlinks are checked. Runs at the end of
        /// LoadSettings and on every hyperlink toggle; it changes only Enabled, never Checked.
        /// </summary>
        private void ProcessDisplay()
        {
            checkBoxRelativeLinks.Enabled = (checkBoxHyperlinks.Checked == true);
        }

        /// <summary>
        /// This method stores the current, in memory settings in the global conversion settings.
        /// </summary>
        public override void SaveSettings()
        {
            PushbuttonPub.log.Log("Tab.SwConversionSettingsTab.SaveSettings()", "Saving...");

            // general
            m_oPlugin.GlobalConversionSettings.SetString("TransferHyperlinks", checkBoxHyperlinks.Checked);
            // Saved even while the box is disabled, so a relative-links choice survives turning
            // hyperlinks off and on again.
            m_oPlugin.GlobalConversionSettings.SetString("TransferHyperlinksRelative", checkBoxRelativeLinks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("TransferFileProperties", checkBoxFileProperties.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_SHEET_AS_PAGE_LABEL, checkBoxSheetNameAsPageLabel.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);
            // If neither radio button is checked, for example after a stored value other than 0 or
            // 1, WHAT_TO_PLOT is not written and keeps its previous value.
            if (radioButtonCurrentSheet.Checked == true)
            {
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 0);
            }
            else if (radioButtonAllSheets.Checked == true)
            {
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 1);
            }

            // Print is not stored separately; it is implied as the opposite of Draft when the
            // settings are loaded.
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY, checkBoxConvertDraftQualityViews.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs", checkBoxDeleteTemporaryPostscriptFiles.Checked);
            // The localized Default entry is stored as "-1", and any other choice is stored
            // exactly as its text appears in the combo box, without trimming.
            if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
            // Line merge is written last, and the advanced-dialog handler writes the same three
            // quality values in the same way.
            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
        }

        /// <summary>Read setting from registry passed as pKey. If not present exists then return passed default parameter</summary>
        private string GetGlobalSetting(string pKey, string pDefault)
        {
            // Returns "" when the subkey itself is missing; pDefault only applies when the subkey
            // exists but lacks the value. The path includes the brand's ProductYear, so each
            // product year reads its own key.
            string val = "";
            IBBRegistryKey keySetting = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\SolidWorks");
            if (keySetting != null)
            {
                val = (string)keySetting.GetValue(pKey, pDefault);
                // The key is closed as soon as the value has been read, on the only path where it
                // was opened.
                keySetting.Close();
            }
            return val;
        }

        /// <summary>Write setting to registry passed as pKey. it it's not exists then create new key</summary>
        private void SetGlobalSetting(string pKey, string pValue)
        {
            // CreateSubKey opens the key if it already exists and creates it otherwise, using the
            // same per-ProductYear path as GetGlobalSetting.
            IBBRegistryKey keySetting = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\SolidWorks");
            if (keySetting != null)
            {
                keySetting.SetValue(pKey, pValue);
                keySetting.Close();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// This method handles the Click event for the panel.  It launches a link to the company web site.
        /// When the event occurs control will return to the caller.
        /// </summary>
        /// <param name="sender">obligatory; not used</param>
        /// <param name="e">obligatory; not used</param>
        private void panelGraphic_Click(object sender, System.EventArgs e)
        {
            // Opens the localized company URL through the shell when the logo panel is clicked.
            Process.Start(CoreLoc.Translated.CompanyURL);
        }

        /// <summary>
        /// Copies the tab's unsaved line quality, resolution and line-merge values into the shared
        /// settings so the advanced dialog opens with what the tab currently shows. If the user
        /// accepts the dialog, the values are read back into the controls.
        /// </summary>
        private void buttonLineMergeAdvanced_Click(object sender, EventArgs e)
        {
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
            if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);

            // The dialog receives the same settings object the tab uses, so anything it changes is
            // read straight back from that object below.
            AdvancedSettingsForm advSettingDialog = new AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings, null, false, null);
            if (advSettingDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Draft and Print are set from one flag, as in LoadSettings, so exactly one of
                // them ends up checked.
                radioButtonDraft.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                radioButtonPrint.Checked = !((bool)m_oPlugin.GlobalConversionSettings.GetBool("LineQuality"));
                checkBoxLineMerge.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
                try
                {
                    // "-1" is the stored form of Default and selects the last item, matching
                    // LoadSettings; any other value is applied as the combo text.
                    string curResValue = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
                    if (curResValue == "-1")
                        comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
                    else
                        comboBoxRasterImageQuality.Text = curResValue;
                }
                catch (Exception ex)
                {
                    // A failure while restoring the resolution is logged rather than raised,
                    // leaving the combo box as it was.
                    PushbuttonPub.log.Err("", "", ex);
                }
            }
            // Disposed explicitly after its results are read, because it is not created in a using
            // block.
            advSettingDialog.Dispose();
        }

        private void buttonFolderOptions_Click(object sender, System.EventArgs e)
        {
            // The dialog gets the shared settings and the USE_LAST_FOLDER key; its dialog result
            // is ignored, and the using block disposes it when it closes.
            using (FolderOptionsForm foDialog = new FolderOptionsForm(m_oPlugin.GlobalConversionSettings, USE_LAST_FOLDER))
                foDialog.ShowDialog(this);
        }
        #endregion

        /// <summary>
        /// Keeps the relative-links box's Enabled state in step with the hyperlinks box as the user
        /// toggles it.
        /// </summary>
        private void checkBoxHyperlinks_CheckedChanged(object sender, EventArgs e)
        {
            ProcessDisplay();
        }
    }
}
