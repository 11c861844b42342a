/*
 * Binds checkboxes, radio buttons and a resolution combo box to string-keyed values in the
 * plugin's GlobalConversionSettings store. LoadSettings copies stored values into the controls
 * while m_bLoadingSettings is set, and SaveSettings writes them back under the same keys. OnOk
 * saves and then calls Update on the store, while OnCancel calls Restore instead. Plugin version
 * strings containing "16." or "17.0" hide the SHX option and force its stored value to false, on
 * both load and save. Button handlers open child dialogs that read and write the same store
 * directly, and a per-user registry flag decides whether a block-attribute warning is shown.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using SelviDex;
using SelviDex.GUI;
using Mirilix.Core.Brand;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.SharedUtilities;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;


#endregion

namespace Mirilix.Tab
{
    public class AcadConversionSettingsTab : ATabin
    {
        // Registry settings

        public const string TRANS_HLINKS = "TransferHyperLinks";
        public const string TRANS_ATTRIBUTES = "TransferAttributes";
        public const string TRANS_CUSTPROPS = "TransferCustProps";
        public const string TRANS_SHX_FONTS = "TransferSHXFonts";
        public const string LAYOUT_AS_PAGE_LABEL = "LayoutAsPageLabel";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string DELETE_PS = "DeleteTargetPs";
        /// <summary>
        /// Passed by name to FolderOptionsForm rather than read in this class.
        /// </summary>
        public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
        public const string LAST_PDF_FOLDER = "LastPDFFolder";
        public const string INCLUDE_MODEL = "IncludeModel";
        /// <summary>
        /// This key and the four that follow are read and written only by buttonConfigure_Click,
        /// which round-trips them through WhatToPlotForm; LoadSettings and SaveSettings do not
        /// touch them.
        /// </summary>
        public const string FILE_NAME_ONLY = "FileNameOnly";
        public const string APPEND_LAYOUT_NAME = "AppendLayoutName";
        public const string LAYOUT_NAME_ONLY = "LayoutNameOnly";
        public const string PLOT_IN_ALPHABETICAL_ORDER = "AlphabeticalOrder";
        public const string DELIMITER = "Delimiter";

        /// <summary>
        /// Read only by LoadSettings, where a stored value of 15 hides the custom-properties
        /// checkbox; this class never writes it.
        /// </summary>
        public const string VERSION = "Version";

        /// <summary>
        /// Designer component container; Dispose releases it only when disposing is true and it is
        /// not null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private GroupBox groupBoxGeneral;
        private GroupBox groupBoxWhatToPlot;
        private GroupBox groupBoxTransferPaperSpaceHyperlinks;
        private Panel panelGraphic;
        private PictureBox pictureBoxGraphic;
        private CheckBox checkBoxPromptForFileName;
        private CheckBox checkBoxViewResultsInPDFReader;
        private CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private RadioButton radioButtonCurrentTab;
        private RadioButton radioButtonAllLayoutTabs;
        private RadioButton radioButtonPrint;
        private RadioButton radioButtonDraft;
        private CheckBox checkBoxIncludeModel;
        private RadioButton radioButtonAllModelViews;
        private ComboBox comboBoxRasterImageQuality;
        private Label labelRasterImage;
        private Label labelLineVector;
        private GroupBox groupBoxPDFQuality;
        private CheckBox checkBoxTransferBlockAttributeData;
        private CheckBox checkBoxLineMerge;
        private Button buttonLineMergeAdvanced;
        private Label label1;
        private CheckBox checkBoxHLinks;
        private CheckBox checkBoxTransferCustProps;
        private CheckBox checkBoxUseLayoutName;
        private Button buttonFolderOptions;
        private CheckBox checkBoxSHXText;
        private Button buttonConfigure;

        /// <summary>
        /// True while LoadSettings assigns control values, so
        /// checkBoxTransferBlockAttributeData_CheckedChanged does not raise its warning for
        /// programmatic changes. LoadSettings resets it to false when done.
        /// </summary>
        private bool m_bLoadingSettings;



        public AcadConversionSettingsTab()
        {
            // LocalizeTextContent must run after InitializeComponent, because it overwrites the
            // texts the designer applied from resources.
            InitializeComponent();

            LocalizeTextContent();
            HelpContextID = 40;

            m_bLoadingSettings = false;

            // LoadSettings later sizes the picture box from this image's aspect ratio, so an image
            // must be present by then.
            pictureBoxGraphic.Image = UtilitiesFactory.Worker.GetBrand().LogoLong;
            // Replaces the hyperlink label set by LocalizeTextContent; for "16." plugin versions
            // UpdateDisplayForUnsupportedFeatures swaps it again.
            checkBoxHLinks.Text = CoreLoc.Translated.StrHyperlinksModelAndPaperSpace;
            radioButtonCurrentTab.Text = CoreLoc.Translated.RadioButtonCurrentTab;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region ATabin implementation

        public override void OnOk(object sender, EventArgs e)
        {
            // Analytics is optional: the null-conditional calls skip tracking when there is no
            // worker or no handler.
            AnalyticsHandler analytics = UtilitiesFactory.Worker?.GetAnalytics();
            analytics?.EventTrack(AnalyticsCategory.Conversion, "SaveSettings");

            // Control values are written into the store before Update is called on it, so Update
            // sees the edited values.
            SaveSettings();


            m_oPlugin.GlobalConversionSettings.Update();
        }

        public override void OnCancel(object sender, EventArgs e)
        {
            // restore to the values they had when this tabin was brought up
            m_oPlugin.GlobalConversionSettings.Restore();
        }

        public override void OnHelp(object sender, EventArgs e)
        {
        }

        public override void OnAddPage(PubDoc pPubDoc, String pSheetName, Boolean pSilent, Boolean? prefixSheets = null)
        {
        }

        #endregion

        /// <summary>
        /// Appends every entry of the store's ImageResolutionList to the combo and makes each entry
        /// whose trimmed text equals resolution the current text. The list can be a string array or
        /// a List&lt;string&gt;, and the branch is chosen from the runtime type name: String[]
        /// contains "String", List`1 does not. Entries are appended, so the caller clears the combo
        /// first. If resolution is null, no entry matches and the text stays empty.
        /// </summary>
        private void UpdateComboBoxRasterImageQuality(String resolution)
        {
            object imageResolutions = m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            if (imageResolutions.GetType().Name.Contains("String")) //if it's a string[]
            {
                String[] oList = (String[])m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");

                foreach (String item in oList)
                {
                    comboBoxRasterImageQuality.Items.Add(item);
                    if (item.Trim() == resolution)
                        comboBoxRasterImageQuality.Text = item;
                }
            }
            else  //otherwise it's a List<string>
            {
                List<String> oList = (List<String>)m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
                foreach (String item in oList)
                {
                    comboBoxRasterImageQuality.Items.Add(item);
                    if (item.Trim() == resolution)
                        comboBoxRasterImageQuality.Text = item;
                }
            }
        }

        /// <summary>
        /// Unsupported-feature handling runs first so that the SHX value it forces to false in the
        /// store is the value the checkbox then loads.
        /// </summary>
        public override void LoadSettings()
        {
            // Some features are no longer relevant to a version of Mirilix software.
            UpdateDisplayForUnsupportedFeatures();

            // Keeps the logo's aspect ratio at the box's current width. For example, a 400x100
            // image in a 200-pixel-wide box gives a ratio of 0.25 and a height of 50, and the int
            // cast drops any fraction.
            float selectRatio = (float)pictureBoxGraphic.Image.Height / (float)(pictureBoxGraphic.Image.Width);
            pictureBoxGraphic.Height = (int)(pictureBoxGraphic.Width * selectRatio);

            m_bLoadingSettings = true;

            PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.LoadSettings()", "Loading...");

            checkBoxHLinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_HLINKS);
            checkBoxTransferBlockAttributeData.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_ATTRIBUTES);
            checkBoxTransferCustProps.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_CUSTPROPS);
            checkBoxUseLayoutName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(LAYOUT_AS_PAGE_LABEL);

            checkBoxSHXText.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_SHX_FONTS);

            checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);
            // Maps 0, 1 and 2 to the three plot-scope radio buttons; any other stored value checks
            // none of them and leaves the group as it was.
            switch (m_oPlugin.GlobalConversionSettings.GetInt(WHAT_TO_PLOT))
            {
                case 0:
                    radioButtonCurrentTab.Checked = true;
                    break;
                case 1:
                    radioButtonAllLayoutTabs.Checked = true;
                    break;
                case 2:
                    radioButtonAllModelViews.Checked = true;
                    break;
            }
            checkBoxIncludeModel.Checked = m_oPlugin.GlobalConversionSettings.GetBool(INCLUDE_MODEL);

            // Both buttons are set from the same bool so that exactly one is checked: LineQuality
            // true means Draft.
            radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");

            checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
            checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);
            checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

            // Clearing items and text before refilling keeps a repeated load from duplicating
            // entries or keeping a stale selection.
            comboBoxRasterImageQuality.Items.Clear();
            comboBoxRasterImageQuality.Text = "";
            String resolution = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            if (resolution != null)
                resolution = resolution.Trim();

            UpdateComboBoxRasterImageQuality(resolution);

            // Fallback when the stored DPI matched no entry or was null: select the last entry,
            // the same choice button1_Click makes for a stored -1.
            if ((comboBoxRasterImageQuality.Text.Length == 0) && (comboBoxRasterImageQuality.Items.Count > 0))
                comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;

            // The checkbox is hidden when the stored Version is 15, but SaveSettings still writes
            // its state.
            checkBoxTransferCustProps.Visible = (m_oPlugin.GlobalConversionSettings.GetInt(VERSION) != 15);

            m_bLoadingSettings = false;

        }

        /// <summary>
        /// Runs before values are loaded. Versions containing "16." or "17.0" hide and disable the
        /// SHX checkbox and store false for it. "16." versions also get the restricted hyperlink
        /// and current-tab labels; of the two current-tab assignments, the localized one comes last
        /// and is the one shown.
        /// </summary>
        private void UpdateDisplayForUnsupportedFeatures()
        {
            // BB-603
            // AutoCAD no longer supports SHX fonts for Vista 2016 and Vista 2017.
            if (m_oPlugin.PluginVersion.Contains("16."))
            {
                checkBoxSHXText.Visible = false;
                checkBoxSHXText.Enabled = false;
                m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, false);

                // BB-602
                // AutoCAD 2016 no longer supports Paper Space to model space
                // hyperlinks.
                radioButtonCurrentTab.Text = "Current Tab";
                checkBoxHLinks.Text = CoreLoc.Translated.StrHyperlinksModelSpaceOnly;
                radioButtonCurrentTab.Text = CoreLoc.Translated.StrCurrentTabOnly;
            }

            // BB-603
            // AutoCAD no longer supports SHX fonts for 2017 Vista.
            if (m_oPlugin.PluginVersion.Contains("17.0"))
            {
                checkBoxSHXText.Visible = false;
                checkBoxSHXText.Enabled = false;
                m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, false);
            }
        }

        /// <summary>
        /// Runs at the end of SaveSettings and overwrites the SHX value just written from the
        /// checkbox. For the same version strings, the store therefore ends up false whatever the
        /// checkbox state.
        /// </summary>
        private void UpdateSettingsForUnsupportedFeatures()
        {
            // BB-603
            // AutoCAD no longer supports SHX fonts for Vista 2016 and Vista 2017.
            if (m_oPlugin.PluginVersion.Contains("16.") ||
                m_oPlugin.PluginVersion.Contains("17.0"))
            {
                m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, false);
            }
        }

        /// <summary>
        /// Writes each control back under the keys LoadSettings reads; bool and int values go
        /// through SetString as well. The unsupported-feature override is applied last so it wins.
        /// </summary>
        public override void SaveSettings()
        {
            PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.SaveSettings()", "Saving...");

            m_oPlugin.GlobalConversionSettings.SetString(TRANS_HLINKS, checkBoxHLinks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(TRANS_ATTRIBUTES, checkBoxTransferBlockAttributeData.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(TRANS_CUSTPROPS, checkBoxTransferCustProps.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(LAYOUT_AS_PAGE_LABEL, checkBoxUseLayoutName.Checked);

            // Include SHX text/fonts. BB-601.
            m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, checkBoxSHXText.Checked);

            // Inverse of the LoadSettings switch: when neither of the other two buttons is
            // checked, the current-tab value 0 is stored.
            if(radioButtonAllLayoutTabs.Checked)
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 1);
            else if (radioButtonAllModelViews.Checked)
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 2);
            else
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 0);

            m_oPlugin.GlobalConversionSettings.SetString(INCLUDE_MODEL, checkBoxIncludeModel.Checked);

            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);

            m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked);

            // The localized Default entry is stored as -1, which button1_Click maps back to the
            // last combo entry; any other entry is stored trimmed.
            if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text.Trim());

            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);

            // Some features are no longer relevant to a version of Mirilix software.
            UpdateSettingsForUnsupportedFeatures();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: resources supply positions and initial texts, and LocalizeTextContent
        /// replaces those texts afterwards. Event handlers are wired here, and the logo panel and
        /// its picture box share one click handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AcadConversionSettingsTab));
            groupBoxGeneral = new GroupBox();
            buttonFolderOptions = new Button();
            checkBoxDeleteTemporaryPostscriptFiles = new CheckBox();
            checkBoxViewResultsInPDFReader = new CheckBox();
            checkBoxPromptForFileName = new CheckBox();
            groupBoxWhatToPlot = new GroupBox();
            buttonConfigure = new Button();
            radioButtonAllModelViews = new RadioButton();
            checkBoxIncludeModel = new CheckBox();
            radioButtonAllLayoutTabs = new RadioButton();
            radioButtonCurrentTab = new RadioButton();
            groupBoxTransferPaperSpaceHyperlinks = new GroupBox();
            checkBoxSHXText = new CheckBox();
            checkBoxUseLayoutName = new CheckBox();
            checkBoxTransferCustProps = new CheckBox();
            checkBoxTransferBlockAttributeData = new CheckBox();
            checkBoxHLinks = new CheckBox();
            groupBoxPDFQuality = new GroupBox();
            label1 = new Label();
            buttonLineMergeAdvanced = new Button();
            checkBoxLineMerge = new CheckBox();
            labelLineVector = new Label();
            labelRasterImage = new Label();
            comboBoxRasterImageQuality = new ComboBox();
            radioButtonDraft = new RadioButton();
            radioButtonPrint = new RadioButton();
            panelGraphic = new Panel();
            pictureBoxGraphic = new PictureBox();
            groupBoxGeneral.SuspendLayout();
            groupBoxWhatToPlot.SuspendLayout();
            groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
            groupBoxPDFQuality.SuspendLayout();
            panelGraphic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBoxGraphic)).BeginInit();
            SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            groupBoxGeneral.Controls.Add(buttonFolderOptions);
            groupBoxGeneral.Controls.Add(checkBoxDeleteTemporaryPostscriptFiles);
            groupBoxGeneral.Controls.Add(checkBoxViewResultsInPDFReader);
            groupBoxGeneral.Controls.Add(checkBoxPromptForFileName);
            resources.ApplyResources(groupBoxGeneral, "groupBoxGeneral");
            groupBoxGeneral.Name = "groupBoxGeneral";
            groupBoxGeneral.TabStop = false;
            // 
            // buttonFolderOptions
            // 
            resources.ApplyResources(buttonFolderOptions, "buttonFolderOptions");
            buttonFolderOptions.Name = "buttonFolderOptions";
            buttonFolderOptions.UseVisualStyleBackColor = true;
            buttonFolderOptions.Click += new EventHandler(buttonFolderOptions_Click);
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            resources.ApplyResources(checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
            checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            // 
            // checkBoxViewResultsInPDFReader
            // 
            resources.ApplyResources(checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
            checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            // 
            // checkBoxPromptForFileName
            // 
            resources.ApplyResources(checkBoxPromptForFileName, "checkBoxPromptForFileName");
            checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
            // 
            // groupBoxWhatToPlot
            // 
            groupBoxWhatToPlot.Controls.Add(buttonConfigure);
            groupBoxWhatToPlot.Controls.Add(radioButtonAllModelViews);
            groupBoxWhatToPlot.Controls.Add(checkBoxIncludeModel);
            groupBoxWhatToPlot.Controls.Add(radioButtonAllLayoutTabs);
            groupBoxWhatToPlot.Controls.Add(radioButtonCurrentTab);
            resources.ApplyResources(groupBoxWhatToPlot, "groupBoxWhatToPlot");
            groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            groupBoxWhatToPlot.TabStop = false;
            // 
            // buttonConfigure
            // 
            resources.ApplyResources(buttonConfigure, "buttonConfigure");
            buttonConfigure.Name = "buttonConfigure";
            buttonConfigure.UseVisualStyleBackColor = true;
            buttonConfigure.Click += new EventHandler(buttonConfigure_Click);
            // 
            // radioButtonAllModelViews
            // 
            resources.ApplyResources(radioButtonAllModelViews, "radioButtonAllModelViews");
            radioButtonAllModelViews.Name = "radioButtonAllModelViews";
            // 
            // checkBoxIncludeModel
            // 
            resources.ApplyResources(checkBoxIncludeModel, "checkBoxIncludeModel");
            checkBoxIncludeModel.Name = "checkBoxIncludeModel";
            // 
            // radioButtonAllLayoutTabs
            // 
            resources.ApplyResources(radioButtonAllLayoutTabs, "radioButtonAllLayoutTabs");
            radioButtonAllLayoutTabs.Name = "radioButtonAllLayoutTabs";
            radioButtonAllLayoutTabs.CheckedChanged += new EventHandler(radioButtonAllLayoutTabs_CheckedChanged);
            // 
            // radioButtonCurrentTab
            // 
            resources.ApplyResources(radioButtonCurrentTab, "radioButtonCurrentTab");
            radioButtonCurrentTab.Name = "radioButtonCurrentTab";
            // 
            // groupBoxTransferPaperSpaceHyperlinks
            // 
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxSHXText);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxUseLayoutName);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxTransferCustProps);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxTransferBlockAttributeData);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxHLinks);
            resources.ApplyResources(groupBoxTransferPaperSpaceHyperlinks, "groupBoxTransferPaperSpaceHyperlinks");
            groupBoxTransferPaperSpaceHyperlinks.Name = "groupBoxTransferPaperSpaceHyperlinks";
            groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
            // 
            // checkBoxSHXText
            // 
            resources.ApplyResources(checkBoxSHXText, "checkBoxSHXText");
            checkBoxSHXText.Name = "checkBoxSHXText";
            checkBoxSHXText.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseLayoutName
            // 
            resources.ApplyResources(checkBoxUseLayoutName, "checkBoxUseLayoutName");
            checkBoxUseLayoutName.Name = "checkBoxUseLayoutName";
            checkBoxUseLayoutName.UseVisualStyleBackColor = true;
            // 
            // checkBoxTransferCustProps
            // 
            resources.ApplyResources(checkBoxTransferCustProps, "checkBoxTransferCustProps");
            checkBoxTransferCustProps.Name = "checkBoxTransferCustProps";
            // 
            // checkBoxTransferBlockAttributeData
            // 
            resources.ApplyResources(checkBoxTransferBlockAttributeData, "checkBoxTransferBlockAttributeData");
            checkBoxTransferBlockAttributeData.Name = "checkBoxTransferBlockAttributeData";
            checkBoxTransferBlockAttributeData.CheckedChanged += new EventHandler(checkBoxTransferBlockAttributeData_CheckedChanged);
            // 
            // checkBoxHLinks
            // 
            resources.ApplyResources(checkBoxHLinks, "checkBoxHLinks");
            checkBoxHLinks.Name = "checkBoxHLinks";
            // 
            // groupBoxPDFQuality
            // 
            groupBoxPDFQuality.Controls.Add(label1);
            groupBoxPDFQuality.Controls.Add(buttonLineMergeAdvanced);
            groupBoxPDFQuality.Controls.Add(checkBoxLineMerge);
            groupBoxPDFQuality.Controls.Add(labelLineVector);
            groupBoxPDFQuality.Controls.Add(labelRasterImage);
            groupBoxPDFQuality.Controls.Add(comboBoxRasterImageQuality);
            groupBoxPDFQuality.Controls.Add(radioButtonDraft);
            groupBoxPDFQuality.Controls.Add(radioButtonPrint);
            resources.ApplyResources(groupBoxPDFQuality, "groupBoxPDFQuality");
            groupBoxPDFQuality.Name = "groupBoxPDFQuality";
            groupBoxPDFQuality.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // buttonLineMergeAdvanced
            // 
            resources.ApplyResources(buttonLineMergeAdvanced, "buttonLineMergeAdvanced");
            buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
            buttonLineMergeAdvanced.Click += new EventHandler(button1_Click);
            // 
            // checkBoxLineMerge
            // 
            resources.ApplyResources(checkBoxLineMerge, "checkBoxLineMerge");
            checkBoxLineMerge.Name = "checkBoxLineMerge";
            // 
            // labelLineVector
            // 
            resources.ApplyResources(labelLineVector, "labelLineVector");
            labelLineVector.Name = "labelLineVector";
            // 
            // labelRasterImage
            // 
            resources.ApplyResources(labelRasterImage, "labelRasterImage");
            labelRasterImage.Name = "labelRasterImage";
            // 
            // comboBoxRasterImageQuality
            // 
            comboBoxRasterImageQuality.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(comboBoxRasterImageQuality, "comboBoxRasterImageQuality");
            comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
            // 
            // radioButtonDraft
            // 
            resources.ApplyResources(radioButtonDraft, "radioButtonDraft");
            radioButtonDraft.Name = "radioButtonDraft";
            // 
            // radioButtonPrint
            // 
            resources.ApplyResources(radioButtonPrint, "radioButtonPrint");
            radioButtonPrint.Name = "radioButtonPrint";
            // 
            // panelGraphic
            // 
            panelGraphic.BackColor = Color.White;
            panelGraphic.Controls.Add(pictureBoxGraphic);
            panelGraphic.Cursor = Cursors.Hand;
            resources.ApplyResources(panelGraphic, "panelGraphic");
            panelGraphic.Name = "panelGraphic";
            panelGraphic.Click += new EventHandler(panelGraphic_Click);
            // 
            // pictureBoxGraphic
            // 
            resources.ApplyResources(pictureBoxGraphic, "pictureBoxGraphic");
            pictureBoxGraphic.Name = "pictureBoxGraphic";
            pictureBoxGraphic.TabStop = false;
            pictureBoxGraphic.Click += new EventHandler(panelGraphic_Click);
            // 
            // AcadConversionSettingsTab
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(panelGraphic);
            Controls.Add(groupBoxPDFQuality);
            Controls.Add(groupBoxTransferPaperSpaceHyperlinks);
            Controls.Add(groupBoxWhatToPlot);
            Controls.Add(groupBoxGeneral);
            Name = "AcadConversionSettingsTab";
            groupBoxGeneral.ResumeLayout(false);
            groupBoxWhatToPlot.ResumeLayout(false);
            groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
            groupBoxPDFQuality.ResumeLayout(false);
            panelGraphic.ResumeLayout(false);
            panelGraphic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBoxGraphic)).EndInit();
            ResumeLayout(false);

        }
        #endregion

        private void panelGraphic_Click(object sender, EventArgs e)
        {
            // Hands the localized URL string to the shell; both the panel and the picture box on
            // it call this handler.
            System.Diagnostics.Process.Start(CoreLoc.Translated.CompanyURL);
        }

        private void checkBoxTransferBlockAttributeData_CheckedChanged(object sender, EventArgs e)
        {
            // Warns only when the user ticks the box, not during LoadSettings and not while the
            // tab is hidden. The warning appears while the registry value BlockAttribRemindAgain
            // is "1", which is also the default when it is absent. Answering No stores "0", which
            // suppresses later warnings; unticking never warns.
            if (!m_bLoadingSettings && Visible)
            {
                if ("1" == GetGlobalSetting("BlockAttribRemindAgain", "1"))
                {
                    if (checkBoxTransferBlockAttributeData.Checked)
                    {
                        if (System.Windows.Forms.DialogResult.No == PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.StrWarnBlockAttrib))
                        {
                            SetGlobalSetting("BlockAttribRemindAgain", "0");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a string from the per-user registry; a missing key or missing value yields
        /// pDefault.
        /// </summary>
        private string GetGlobalSetting(string pKey, string pDefault)
        {
            string oValue = pDefault;

            // The key path includes the brand's product year, so each year keeps its own value. If
            // the key is missing, the result is pDefault.
            IBBRegistryKey oKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(
                @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear.ToString() + @"\Plugins\AutoCAD");

            if (oKey != null)
            {
                oValue = (string)oKey.GetValue(pKey, pDefault);

                oKey.Close();
            }
            return oValue;
        }

        /// <summary>
        /// Counterpart of GetGlobalSetting. CreateSubKey opens the key or creates it, so the first
        /// write works too; a null key skips the write.
        /// </summary>
        private void SetGlobalSetting(string pKey, string pValue)
        {
            IBBRegistryKey oKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(
                @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear.ToString() + @"\Plugins\AutoCAD");

            if (oKey != null)
            {
                oKey.SetValue(pKey, pValue);

                oKey.Close();
            }
        }

        private void radioButtonAllLayoutTabs_CheckedChanged(object sender, EventArgs e)
        {
            // Include Model applies only to All Layout Tabs. CheckedChanged fires on both gaining
            // and losing the check, so the box is enabled and disabled in step with that button.
            checkBoxIncludeModel.Enabled = radioButtonAllLayoutTabs.Checked;
        }

        /// <summary>
        /// Copies the three quality controls into the store before opening the advanced dialog,
        /// which receives the same store, so the dialog starts from the on-screen values. Unlike
        /// SaveSettings, the DPI text is stored here without trimming.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
            if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);

            AdvancedSettingsForm f = new AdvancedSettingsForm(
                m_oPlugin.GlobalConversionSettings, null, false, null);
            // Values are read back only on OK; otherwise the controls keep their current state.
            if (DialogResult.OK == f.ShowDialog())
            {
                radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");

                checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

                // A stored -1 selects the last combo entry, matching the Default mapping; any
                // other value is assigned as text. Any exception from this combo update is
                // discarded and the dialog result is otherwise kept.
                try
                {
                    String imageResDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");

                    if (imageResDPI == "-1")
                    {
                        comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
                    }
                    else
                    {
                        comboBoxRasterImageQuality.Text = imageResDPI;
                    }
                }
                catch (Exception)
                {
                }
            }
            // ShowDialog does not dispose a form when it closes, so the form is disposed here.
            f.Dispose();
        }

        private void buttonFolderOptions_Click(object sender, EventArgs e)
        {
            // The dialog gets the store and the key name. Its result is not checked here, so any
            // change is whatever the dialog itself writes to the store.
            FolderOptionsForm oForm = new FolderOptionsForm(m_oPlugin.GlobalConversionSettings, USE_LAST_PDF_FOLDER);
            oForm.ShowDialog(this);
            oForm.Dispose();
        }

        private void buttonConfigure_Click(object sender, EventArgs e)
        {
            // Copies the five naming and ordering settings into public fields of WhatToPlotForm,
            // and writes them back to the store only when the dialog returns OK.
            WhatToPlotForm oForm = new WhatToPlotForm();
            oForm.m_bFileNameOnly = m_oPlugin.GlobalConversionSettings.GetBool(FILE_NAME_ONLY);
            oForm.m_bAppendLayoutName = m_oPlugin.GlobalConversionSettings.GetBool(APPEND_LAYOUT_NAME);
            oForm.m_bLayoutNameOnly = m_oPlugin.GlobalConversionSettings.GetBool(LAYOUT_NAME_ONLY);
            oForm.m_bAlphabeticalOrder = m_oPlugin.GlobalConversionSettings.GetBool(PLOT_IN_ALPHABETICAL_ORDER);
            oForm.m_sDelimiter = m_oPlugin.GlobalConversionSettings.GetString(DELIMITER);
            if (oForm.ShowDialog() == DialogResult.OK)
            {
                m_oPlugin.GlobalConversionSettings.SetString(FILE_NAME_ONLY, oForm.m_bFileNameOnly);
                m_oPlugin.GlobalConversionSettings.SetString(APPEND_LAYOUT_NAME, oForm.m_bAppendLayoutName);
                m_oPlugin.GlobalConversionSettings.SetString(LAYOUT_NAME_ONLY, oForm.m_bLayoutNameOnly);
                m_oPlugin.GlobalConversionSettings.SetString(PLOT_IN_ALPHABETICAL_ORDER, oForm.m_bAlphabeticalOrder);
                m_oPlugin.GlobalConversionSettings.SetString(DELIMITER, oForm.m_sDelimiter);
            }
            oForm.Dispose();
        }
        /// <summary>
        /// Sets the tab caption and replaces the resource texts from InitializeComponent with
        /// localized strings; the constructor calls it right after InitializeComponent.
        /// </summary>
        private void LocalizeTextContent()
        {
            Caption = CoreLoc.Translated.GroupBox1;
            buttonConfigure.Text = CoreLoc.Translated.ButtonConfigure_AcadConversionSettingsTab;
            buttonLineMergeAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
            checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
            checkBoxHLinks.Text = CoreLoc.Translated.CheckBoxHyperlinks;
            checkBoxIncludeModel.Text = CoreLoc.Translated.CheckBoxIncludeModel;
            checkBoxPromptForFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
            checkBoxSHXText.Text = CoreLoc.Translated.CheckBoxSHXText;
            checkBoxTransferBlockAttributeData.Text = CoreLoc.Translated.CheckBoxTransferBlockAttributeData;
            checkBoxTransferCustProps.Text = CoreLoc.Translated.CheckBoxTransferCustProps;
            checkBoxUseLayoutName.Text = CoreLoc.Translated.CheckBoxUseLayoutName_AcadConversionSettingsTab;
            groupBoxPDFQuality.Text = CoreLoc.Translated.GroupBoxPDFQuality_AcadConversionSettingsTab;
            groupBoxTransferPaperSpaceHyperlinks.Text = CoreLoc.Translated.MsgProcessTransferData;
            groupBoxWhatToPlot.Text = CoreLoc.Translated.GroupBoxWhatToPlot_AcadConversionSettingsTab;
            label1.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
            labelLineVector.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
            labelRasterImage.Text = CoreLoc.Translated.LabelImage;
            radioButtonAllLayoutTabs.Text = CoreLoc.Translated.RadioButtonAllLayoutTabs;
            radioButtonAllModelViews.Text = CoreLoc.Translated.RadioButtonAllModelViews;
            radioButtonCurrentTab.Text = CoreLoc.Translated.RadioButtonCurrentTab;
            buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
            checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
            radioButtonDraft.Text = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
            radioButtonPrint.Text = CoreLoc.Translated.RadioButtonPrint;
        }
    }
}
