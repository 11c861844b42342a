/*
 * Shows spreadsheet-to-PDF conversion options as a Windows Forms settings tab, backed by the
 * plugin's GlobalConversionSettings object. The constructor builds and localizes the controls.
 * Init hands the plugin to the base class and hides line merge when UseDistillery is set.
 * LoadSettings copies stored values into the controls, and SaveSettings writes them back. OnOk
 * runs SaveSettings and then Update, while OnCancel calls Restore. The Advanced and Folder Options
 * buttons open modal forms that read and write the same settings object, so values can change
 * there before OK or Cancel is pressed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.SyneZa;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tab
{
    public class ExcelConversionSettingsTab : ATabin
    {
        /// <summary>
        /// Prefix for log source names; LoadSettings logs as
        /// "Mirilix.Tab.ExcelConversionSettingsTab.LoadSettings()".
        /// </summary>
        private const string CLASS_NAME = "Mirilix.Tab.ExcelConversionSettingsTab.";

        /// <summary>
        /// If set to true, saved files will be placed in the last save path
        /// </summary>
        public const string USE_LAST_FOLDER = "UseLastFolder";

        /// <summary>
        /// This is used to keep track of the last folder into which a PDF
        /// file was saved.  When a file is converted and saved, this value
        /// in the Global.ini is updated.
        /// </summary>
        public const string LAST_FOLDER = "LastFolder";

        /// <summary>
        /// White panel with a hand cursor that holds the logo; clicking the panel or the picture
        /// inside it runs panelGraphic_Click.
        /// </summary>
        private Panel panelGraphic;
        #region UI objects
        #region Groupboxes

        private GroupBox groupBoxGeneral;
        private GroupBox groupBoxPlotQuality;
        private GroupBox groupBoxTransfer;
        private GroupBox groupBoxWhatToPlot;
        #endregion
        #region Checkboxes

        private CheckBox checkBoxPromptForFilename;
        private CheckBox checkBoxShowResultsInViewer;
        private CheckBox checkBoxDeleteTempFiles;
        #endregion

        #region Radiobuttons

        private RadioButton radioButtonLineQualPrint;
        private RadioButton radioButtonLineQualDraft;
        #endregion

        #region Labels

        private Label labelLineQuality;
        private Label labelImageDPI;
        #endregion

        #region ComboBoxes

        /// <summary>
        /// Drop-down list filled from ImageResolutionList in LoadSettings; a selection whose text
        /// equals the translated Default string is stored as "-1".
        /// </summary>
        private ComboBox comboBoxDPI;
        #endregion

        private CheckBox checkBoxTransferHyperlinks;
        private CheckBox checkBoxTransferProperties;

        private Label labelDPI;
        private RadioButton radioButtonSelection;
        private RadioButton radioButtonActiveSheets;
        private RadioButton radioButtonEntireWorkbook;
        private Button buttonAdvanced;
        private CheckBox checkBoxLineMerge;
        private PictureBox pictureBoxGraphic;
        private CheckBox checkBoxTransferBookmarks;
        private CheckBox checkBoxTransferHyperlinkBookmarks;
        private Button buttonFolderOptions;
        #endregion
        private Container components;
        /// <summary>
        /// Looked up again on every access and null whenever UtilitiesFactory.Worker is null, which
        /// is why every use goes through ?.
        /// </summary>
        protected static IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();
        public ExcelConversionSettingsTab()
        {
            // Must run before LocalizeTextContent, which assigns Text to controls that only exist
            // once InitializeComponent has created them.
            InitializeComponent();
            LocalizeTextContent();

            this.HelpContextID = 40;
            // Without a Worker the picture keeps whatever image ApplyResources gave it, and
            // LoadSettings' aspect-ratio step depends on that image.
            if (UtilitiesFactory.Worker != null)
                this.pictureBoxGraphic.Image = (Image)(UtilitiesFactory.Worker.GetBrand().LogoLong);
        }
        /// <summary>
        /// Replaces the Text values that ApplyResources set from resources with translated strings,
        /// and sets the tab Caption.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.GroupBox1;
            this.checkBoxDeleteTempFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
            this.checkBoxShowResultsInViewer.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            this.checkBoxTransferBookmarks.Text = CoreLoc.Translated.CheckBoxTransferBookmarks;
            this.checkBoxTransferHyperlinkBookmarks.Text = CoreLoc.Translated.CheckBoxTransferHyperlinkBookmarks;
            this.checkBoxTransferHyperlinks.Text = CoreLoc.Translated.CheckBoxTransferHyperlinks;
            this.checkBoxTransferProperties.Text = CoreLoc.Translated.CheckBoxTransferProperties;
            this.groupBoxPlotQuality.Text = CoreLoc.Translated.GroupBoxPlotQuality;
            this.groupBoxTransfer.Text = CoreLoc.Translated.GroupBoxTransfer;
            this.groupBoxWhatToPlot.Text = CoreLoc.Translated.GroupBoxWhatToPlot_ExcelConversionSettingsTab;
            this.labelImageDPI.Text = CoreLoc.Translated.LabelImage;
            this.labelLineQuality.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
            this.radioButtonActiveSheets.Text = CoreLoc.Translated.RadioButtonActiveSheets;
            this.radioButtonEntireWorkbook.Text = CoreLoc.Translated.RadioButtonEntireWorkbook;
            this.radioButtonLineQualDraft.Text = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
            this.radioButtonLineQualPrint.Text = CoreLoc.Translated.RadioButtonPrint;
            this.radioButtonSelection.Text = CoreLoc.Translated.RadioButtonSelection;
            this.buttonAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
            this.buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
            this.checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
            this.checkBoxPromptForFilename.Text = CoreLoc.Translated.CheckBoxPromptFileName;
            this.groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            this.labelDPI.Text = CoreLoc.Translated.LabelDPI;
        }

        protected override void Dispose(bool disposing)
        {

            // components is disposed only when non-null, and only on an explicit dispose.
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Layout is suspended while child controls are nested into their group boxes.
        /// ApplyResources sets position and size from resources. Both the panel and the picture are
        /// wired to panelGraphic_Click, so a click anywhere on the logo opens the same link.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExcelConversionSettingsTab));
            this.groupBoxGeneral = new GroupBox();
            this.checkBoxDeleteTempFiles = new CheckBox();
            this.checkBoxShowResultsInViewer = new CheckBox();
            this.checkBoxPromptForFilename = new CheckBox();
            this.groupBoxPlotQuality = new GroupBox();
            this.checkBoxLineMerge = new CheckBox();
            this.buttonAdvanced = new Button();
            this.labelDPI = new Label();
            this.comboBoxDPI = new ComboBox();
            this.labelImageDPI = new Label();
            this.labelLineQuality = new Label();
            this.radioButtonLineQualDraft = new RadioButton();
            this.radioButtonLineQualPrint = new RadioButton();
            this.groupBoxTransfer = new GroupBox();
            this.checkBoxTransferHyperlinkBookmarks = new CheckBox();
            this.checkBoxTransferBookmarks = new CheckBox();
            this.checkBoxTransferProperties = new CheckBox();
            this.checkBoxTransferHyperlinks = new CheckBox();
            this.groupBoxWhatToPlot = new GroupBox();
            this.radioButtonEntireWorkbook = new RadioButton();
            this.radioButtonActiveSheets = new RadioButton();
            this.radioButtonSelection = new RadioButton();
            this.panelGraphic = new Panel();
            this.pictureBoxGraphic = new PictureBox();
            this.buttonFolderOptions = new Button();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxPlotQuality.SuspendLayout();
            this.groupBoxTransfer.SuspendLayout();
            this.groupBoxWhatToPlot.SuspendLayout();
            this.panelGraphic.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.buttonFolderOptions);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTempFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxShowResultsInViewer);
            this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFilename);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // checkBoxDeleteTempFiles
            // 
            resources.ApplyResources(this.checkBoxDeleteTempFiles, "checkBoxDeleteTempFiles");
            this.checkBoxDeleteTempFiles.Name = "checkBoxDeleteTempFiles";
            // 
            // checkBoxShowResultsInViewer
            // 
            resources.ApplyResources(this.checkBoxShowResultsInViewer, "checkBoxShowResultsInViewer");
            this.checkBoxShowResultsInViewer.Name = "checkBoxShowResultsInViewer";
            // 
            // checkBoxPromptForFilename
            // 
            resources.ApplyResources(this.checkBoxPromptForFilename, "checkBoxPromptForFilename");
            this.checkBoxPromptForFilename.Name = "checkBoxPromptForFilename";
            // 
            // groupBoxPlotQuality
            // 
            this.groupBoxPlotQuality.Controls.Add(this.checkBoxLineMerge);
            this.groupBoxPlotQuality.Controls.Add(this.buttonAdvanced);
            this.groupBoxPlotQuality.Controls.Add(this.labelDPI);
            this.groupBoxPlotQuality.Controls.Add(this.comboBoxDPI);
            this.groupBoxPlotQuality.Controls.Add(this.labelImageDPI);
            this.groupBoxPlotQuality.Controls.Add(this.labelLineQuality);
            this.groupBoxPlotQuality.Controls.Add(this.radioButtonLineQualDraft);
            this.groupBoxPlotQuality.Controls.Add(this.radioButtonLineQualPrint);
            resources.ApplyResources(this.groupBoxPlotQuality, "groupBoxPlotQuality");
            this.groupBoxPlotQuality.Name = "groupBoxPlotQuality";
            this.groupBoxPlotQuality.TabStop = false;
            // 
            // checkBoxLineMerge
            // 
            resources.ApplyResources(this.checkBoxLineMerge, "checkBoxLineMerge");
            this.checkBoxLineMerge.Name = "checkBoxLineMerge";
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Click += new EventHandler(this.buttonAdvanced_Click);
            // 
            // labelDPI
            // 
            resources.ApplyResources(this.labelDPI, "labelDPI");
            this.labelDPI.Name = "labelDPI";
            // 
            // comboBoxDPI
            // 
            this.comboBoxDPI.DisplayMember = "0";
            this.comboBoxDPI.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDPI, "comboBoxDPI");
            this.comboBoxDPI.Name = "comboBoxDPI";
            // 
            // labelImageDPI
            // 
            resources.ApplyResources(this.labelImageDPI, "labelImageDPI");
            this.labelImageDPI.Name = "labelImageDPI";
            // 
            // labelLineQuality
            // 
            resources.ApplyResources(this.labelLineQuality, "labelLineQuality");
            this.labelLineQuality.Name = "labelLineQuality";
            // 
            // radioButtonLineQualDraft
            // 
            resources.ApplyResources(this.radioButtonLineQualDraft, "radioButtonLineQualDraft");
            this.radioButtonLineQualDraft.Name = "radioButtonLineQualDraft";
            // 
            // radioButtonLineQualPrint
            // 
            resources.ApplyResources(this.radioButtonLineQualPrint, "radioButtonLineQualPrint");
            this.radioButtonLineQualPrint.Name = "radioButtonLineQualPrint";
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.checkBoxTransferHyperlinkBookmarks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxTransferBookmarks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxTransferProperties);
            this.groupBoxTransfer.Controls.Add(this.checkBoxTransferHyperlinks);
            resources.ApplyResources(this.groupBoxTransfer, "groupBoxTransfer");
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.TabStop = false;
            // 
            // checkBoxTransferHyperlinkBookmarks
            // 
            resources.ApplyResources(this.checkBoxTransferHyperlinkBookmarks, "checkBoxTransferHyperlinkBookmarks");
            this.checkBoxTransferHyperlinkBookmarks.Name = "checkBoxTransferHyperlinkBookmarks";
            // 
            // checkBoxTransferBookmarks
            // 
            resources.ApplyResources(this.checkBoxTransferBookmarks, "checkBoxTransferBookmarks");
            this.checkBoxTransferBookmarks.Name = "checkBoxTransferBookmarks";
            // 
            // checkBoxTransferProperties
            // 
            resources.ApplyResources(this.checkBoxTransferProperties, "checkBoxTransferProperties");
            this.checkBoxTransferProperties.Name = "checkBoxTransferProperties";
            // 
            // checkBoxTransferHyperlinks
            // 
            resources.ApplyResources(this.checkBoxTransferHyperlinks, "checkBoxTransferHyperlinks");
            this.checkBoxTransferHyperlinks.Name = "checkBoxTransferHyperlinks";
            // 
            // groupBoxWhatToPlot
            // 
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonEntireWorkbook);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonActiveSheets);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonSelection);
            resources.ApplyResources(this.groupBoxWhatToPlot, "groupBoxWhatToPlot");
            this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            this.groupBoxWhatToPlot.TabStop = false;
            // 
            // radioButtonEntireWorkbook
            // 
            resources.ApplyResources(this.radioButtonEntireWorkbook, "radioButtonEntireWorkbook");
            this.radioButtonEntireWorkbook.Name = "radioButtonEntireWorkbook";
            // 
            // radioButtonActiveSheets
            // 
            resources.ApplyResources(this.radioButtonActiveSheets, "radioButtonActiveSheets");
            this.radioButtonActiveSheets.Name = "radioButtonActiveSheets";
            // 
            // radioButtonSelection
            // 
            resources.ApplyResources(this.radioButtonSelection, "radioButtonSelection");
            this.radioButtonSelection.Name = "radioButtonSelection";
            // 
            // panelGraphic
            // 
            this.panelGraphic.BackColor = Color.White;
            this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
            this.panelGraphic.Cursor = Cursors.Hand;
            resources.ApplyResources(this.panelGraphic, "panelGraphic");
            this.panelGraphic.Name = "panelGraphic";
            this.panelGraphic.Click += new EventHandler(this.panelGraphic_Click);
            // 
            // pictureBoxGraphic
            // 
            resources.ApplyResources(this.pictureBoxGraphic, "pictureBoxGraphic");
            this.pictureBoxGraphic.Name = "pictureBoxGraphic";
            this.pictureBoxGraphic.TabStop = false;
            this.pictureBoxGraphic.Click += new EventHandler(this.panelGraphic_Click);
            // 
            // buttonFolderOptions
            // 
            resources.ApplyResources(this.buttonFolderOptions, "buttonFolderOptions");
            this.buttonFolderOptions.Name = "buttonFolderOptions";
            this.buttonFolderOptions.UseVisualStyleBackColor = true;
            this.buttonFolderOptions.Click += new EventHandler(this.buttonFolderOptions_Click);
            // 
            // ExcelConversionSettingsTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelGraphic);
            this.Controls.Add(this.groupBoxWhatToPlot);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.groupBoxPlotQuality);
            this.Controls.Add(this.groupBoxGeneral);
            this.Name = "ExcelConversionSettingsTab";
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxPlotQuality.ResumeLayout(false);
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxWhatToPlot.ResumeLayout(false);
            this.panelGraphic.ResumeLayout(false);
            this.panelGraphic.PerformLayout();
            ((ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region ATabin overrides
        public override void LoadSettings()
        {
            PushbuttonPub.log.Log(CLASS_NAME + "LoadSettings()", "Loading...");

            // Every step shares one try block, so an exception at any point leaves all later
            // controls at their previous values; it is reported rather than rethrown.
            try
            {
                // Keeps the logo's aspect ratio at the current width: a 600×100 image gives a
                // ratio of about 0.167, so a 300-pixel-wide box becomes 50 pixels high.
                float ratio = (float)pictureBoxGraphic.Image.Height / pictureBoxGraphic.Image.Width;
                pictureBoxGraphic.Height = (int)(pictureBoxGraphic.Width * ratio);

                this.checkBoxTransferHyperlinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
                this.checkBoxTransferHyperlinkBookmarks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinkBookmarks");
                this.checkBoxTransferProperties.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties");
                this.checkBoxTransferBookmarks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");

                this.checkBoxShowResultsInViewer.Checked = m_oPlugin.GlobalConversionSettings.GetBool("OpenInViewer");

                // All three are cleared first, so a stored value outside 0–2 (say 5) falls to the
                // default case and leaves no option selected.
                this.radioButtonActiveSheets.Checked = false;
                this.radioButtonEntireWorkbook.Checked = false;
                this.radioButtonSelection.Checked = false;
                int whatToPlot = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
                switch (whatToPlot)
                {
                    case 0:
                        this.radioButtonActiveSheets.Checked = true;
                        break;
                    case 1:
                        this.radioButtonEntireWorkbook.Checked = true;
                        break;
                    case 2:
                        this.radioButtonSelection.Checked = true;
                        break;
                    default:
                        break;
                }

                // LineQuality true means Draft; the two assignments are complementary, so exactly
                // one line-quality button ends up checked.
                this.radioButtonLineQualDraft.Checked = true == m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.radioButtonLineQualPrint.Checked = false == m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.checkBoxPromptForFilename.Checked = m_oPlugin.GlobalConversionSettings.GetBool("PromptForFileName");
                this.checkBoxDeleteTempFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");
                this.checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

                // Load the resolution combo box
                this.comboBoxDPI.Items.Clear();
                // Emptied so the Length check below can tell whether any list entry matched the
                // stored DPI.
                this.comboBoxDPI.Text = "";
                string imageResolutionDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
                // A null setting is not trimmed and cannot equal any trimmed entry, so it falls
                // through to the last-item fallback.
                if (imageResolutionDPI != null)
                {
                    imageResolutionDPI = imageResolutionDPI.Trim();
                }

                // The comparison trims both sides, so a stored " 300" matches an entry "300 ".
                // With duplicate entries, the last match sets the Text.
                string[] resList = (string[])m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
                for (int i = 0; i < resList.Length; i++)
                {
                    this.comboBoxDPI.Items.Add(resList[i]);
                    if (resList[i].Trim() == imageResolutionDPI)
                    {
                        this.comboBoxDPI.Text = resList[i];
                    }
                }
                // With no match, the last item is selected (index 3 of 4 items), the same choice
                // buttonAdvanced_Click makes for "-1". An empty list leaves the box blank.
                if (this.comboBoxDPI.Text.Length == 0)
                {
                    if (this.comboBoxDPI.Items.Count > 0)
                    {
                        this.comboBoxDPI.SelectedIndex = this.comboBoxDPI.Items.Count - 1;
                    }
                }
            }
            catch (Exception e)
            {
                // Reported through analytics when it is available and always logged; the dialog
                // stays usable.
                _analytics?.HandledException(e, ExcelConstants.ERROR_LOADING_SETTINGS);
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        public override void OnCancel(object sender, EventArgs e)
        {
            // Calls Restore on the same settings object that SaveSettings and buttonAdvanced_Click
            // write into.
            m_oPlugin.GlobalConversionSettings.Restore();
        }

        public override void OnOk(object sender, EventArgs e)
        {
            // The analytics event comes first. SaveSettings must then run before Update so that
            // Update sees the values just copied from the controls.
            _analytics?.EventTrack(AnalyticsCategory.SettingsDialog, ExcelConstants.SAVE_SETTINGS);
            SaveSettings();
            m_oPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// Booleans and integers are passed to SetString, mirroring the GetBool and GetInt reads in
        /// LoadSettings.
        /// </summary>
        public override void SaveSettings()
        {
            PushbuttonPub.log.Log(CLASS_NAME + "SaveSettings()", "Saving...");

            m_oPlugin.GlobalConversionSettings.SetString("TransferHyperlinks", this.checkBoxTransferHyperlinks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("TransferHyperlinkBookmarks", this.checkBoxTransferHyperlinkBookmarks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("TransferFileProperties", this.checkBoxTransferProperties.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("TransferBookmarks", this.checkBoxTransferBookmarks.Checked);

            m_oPlugin.GlobalConversionSettings.SetString("OpenInViewer", this.checkBoxShowResultsInViewer.Checked);

            // When no option is checked (for example after an out-of-range load), WhatToPlot is
            // not written and keeps its previous value.
            if (this.radioButtonActiveSheets.Checked)
            {
                m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 0);
            }
            else if (this.radioButtonEntireWorkbook.Checked)
            {
                m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 1);
            }
            else if (this.radioButtonSelection.Checked)
            {
                m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 2);
            }

            // Stores true for Draft, the same meaning LoadSettings uses when reading it back.
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", this.radioButtonLineQualDraft.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("PromptForFileName", this.checkBoxPromptForFilename.Checked);
            m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs", this.checkBoxDeleteTempFiles.Checked);

            // The localized Default entry is saved as "-1"; any other text is stored as shown.
            if (this.comboBoxDPI.Text == CoreLoc.Translated.Default)
            {
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxDPI.Text);
            }

            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);
        }
        #endregion
        private void panelGraphic_Click(object sender, EventArgs e)
        {
            // Opens the translated CompanyURL string with Process.Start.
            System.Diagnostics.Process.Start(CoreLoc.Translated.CompanyURL);
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            // Pushes the current line quality, DPI and line-merge choices into the shared settings
            // so the advanced form starts from them. These writes stay in the settings even if
            // that form is cancelled.
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", this.radioButtonLineQualDraft.Checked);

            if (this.comboBoxDPI.Text == CoreLoc.Translated.Default)
            {
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxDPI.Text);
            }

            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);

            // The form receives the same settings object, so its changes are visible here without
            // copying.
            AdvancedSettingsForm oAdvancedForm = new AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings, null, false, m_oPlugin.GetSupportedFileTypes());
            if (oAdvancedForm.ShowDialog() == DialogResult.OK)
            {
                // After OK, the three values the advanced form may have changed are read back into
                // the controls.
                this.radioButtonLineQualDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.radioButtonLineQualPrint.Checked = false == m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
                try
                {
                    string tempDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
                    // "-1" selects the last item; with an empty list that is index -1, which
                    // clears the selection. Any other value is set as Text.
                    if (tempDPI == "-1")
                    {
                        this.comboBoxDPI.SelectedIndex = this.comboBoxDPI.Items.Count - 1;
                    }
                    else
                    {
                        this.comboBoxDPI.Text = tempDPI;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Disposed explicitly because the form is not wrapped in a using block.
            oAdvancedForm.Dispose();
        }

        public override void Init(APlugin pPlugin)
        {
            // The base call runs first; the line-merge checkbox is only hidden, so its value is
            // still loaded and saved.
            base.Init(pPlugin);

            //If the DistillerCOMprint option is true, this option is disabled.
            //COMprint and Distiller don't allow us to set this option.  COMprint also
            //sees huge memory buffers when trying to line merge.
            if (pPlugin.UseDistillery)
            {
                this.checkBoxLineMerge.Visible = false;
            }
        }

        private void buttonFolderOptions_Click(object sender, EventArgs e)
        {
            // Passes USE_LAST_FOLDER as the key the folder form uses; the form is modal, owned by
            // this tab, and disposed when the using block ends.
            using (FolderOptionsForm oFolderForm = new FolderOptionsForm(m_oPlugin.GlobalConversionSettings, ExcelConversionSettingsTab.USE_LAST_FOLDER))
            {
                //Launch our form
                oFolderForm.ShowDialog(this);
            }
        }
    }
}
