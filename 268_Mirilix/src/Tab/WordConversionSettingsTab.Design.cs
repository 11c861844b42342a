/*
 * Shows the Word conversion options as a Windows Forms tab and binds its checkboxes, radio
 * buttons, text box and combo boxes to the plugin's shared GlobalConversionSettings store. The
 * constructor builds the controls and then overwrites their texts with translated strings.
 * LoadSettings copies stored keys into the controls and SaveSettings writes them back under the
 * same keys; OnOk saves and then calls Update, while OnCancel only calls Restore. Change handlers
 * keep dependent controls enabled only while their parent option is on. The Advanced and Folder
 * Options buttons open dialogs that edit the same settings store the tab reads.
 */
namespace Mirilix.Tab
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using Mirilix.Core.Utilities.Dependencies;
    using SelviDex;
    using SelviDex.GUI;
    using Mirilix.Plugin.Localization;
    using Mirilix.Core.Analytics;

    /// <summary>
    /// Settings tab for the Word conversion options
    /// </summary>
    public class WordConversionSettingsTab : ATabin
    {
        // These are the keys in the dictionary of global conversion settings
        /// <summary>
        /// Value defined when we must transfer headings as Bookmarks
        /// </summary>
        public const string BOOKMARKS_HEADING = "BookmarksHeading";

        /// <summary>
        /// Value defined when we must transfer the Table of Contents
        /// </summary>
        public const string TABLE_OF_CONTENTS = "Contents";

        /// <summary>
        /// Value defined when we must transfer headings
        /// </summary>
        public const string HEADINGS = "Headings";

        /// <summary>
        /// Open in PDF Reader after Converting
        /// </summary>
        public const string OPEN_IN_VIEWER = "OpenInViewer";

        /// <summary>
        /// Prompt the user for a filename of the conversion process
        /// </summary>
        public const string PROMPT_FILENAME = "PromptForFileName";

        /// <summary>
        /// Format hidden paragraphs
        /// </summary>
        public const string FORMAT_HIDDEN_PARAGRAPHS = "FormatHiddenParagraphs";

        /// <summary>
        /// Use the last used folder
        /// </summary>
        public const string USE_LAST_FOLDER = "UseLastFolder";

        /// <summary>
        /// Last used folder
        /// </summary>
        public const string LAST_FOLDER = "LastFolder";

        /// <summary>
        /// Bookmark Absolute pages
        /// </summary>
        public const string USE_ABSOLUTE_PAGES = "UseAbsolutePages";

        /// <summary>
        /// Controls created in InitializeComponent; the input controls among them are read and
        /// written by LoadSettings and SaveSettings under keys in the plugin's global conversion
        /// settings.
        /// </summary>
        private GroupBox groupBoxGeneral;
        private GroupBox groupBoxWhatToPlot;
        private GroupBox groupBoxTransfer;
        private GroupBox groupBoxPlotQuality;
        private CheckBox checkBoxHyperlinks;
        private CheckBox checkBoxFileProperties;
        private RadioButton radioButtonPlotAll;
        private RadioButton radioButtonPlotCurrent;
        private RadioButton radioButtonPlotPages;
        private TextBox textBoxPlotPages;
        private Label labelLine;
        private Label labelImage;
        private Label labeldpi;
        private Button buttonAdvanced;
        private CheckBox checkBoxLineMerge;
        private CheckBox checkBoxViewResultsInPDFReader;
        private RadioButton radioButtonDraft;
        private RadioButton radioButtonPrint;
        private CheckBox checkBoxPromptForFileName;
        private CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private ComboBox comboBoxRasterImageQuality;
        private Panel panelGraphic;
        private PictureBox pictureBoxGraphic;
        private CheckBox checkBoxBookmarks;
        private RadioButton radioButtonPlotSelection;
        private CheckBox checkBoxBookmarksHeadings;
        private CheckBox checkBoxWordBookmarks;
        /// <summary>
        /// Its SelectedIndex is stored as BOOKMARKS_HEADING, so the order of its nine items is part
        /// of the stored meaning.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxBookmarksHeadings;
        private CheckBox checkBoxAbsolutePages;
        /// <summary>
        /// Registry subkey under the current user, built from the brand's product year; only
        /// GetGlobalSetting and SetGlobalSetting use it. As a static initializer it runs when the
        /// type is first used, so UtilitiesFactory.Worker must already be available then.
        /// </summary>
        private static readonly string PLUGINS_WORD_SETTINGS_KEY = @"Software\Mirilix Software\" +
                                                 UtilitiesFactory.Worker.GetBrand().ProductYear +
                                                 @"\Plugins\Office\Word";
        private Button buttonFolderOptions;
        private ComboBox comboBoxShowRevisions;
        private Label labelShowMarkup;
        private CheckBox checkBoxFormFields;
        private CheckBox checkBoxFormatHiddenParagraphs;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Re-evaluated on every access and yields null when Worker is null, which is why callers
        /// go through it with the null-conditional operator.
        /// </summary>
        protected static Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();



        /// <summary>
        /// Initializes a new instance of the <see cref="WordConversionSettingsTab" /> class.
        /// </summary>
        public WordConversionSettingsTab()
        {
            // Must run first: LocalizeTextContent assigns into controls and Items entries that
            // only exist after this call.
            this.InitializeComponent();

            // Replaces the placeholder texts and item strings loaded from the resource file with
            // translated ones.
            this.LocalizeTextContent();

            this.HelpContextID = 20;

            // LoadSettings later divides by this image's width to size the picture box, so the
            // image has to be set before settings are loaded.
            this.pictureBoxGraphic.Image = (Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
        }

        /// <summary>
        /// Assigns by index into Items, so it relies on the item counts added in
        /// InitializeComponent (9 for bookmark headings, 3 for revisions, 7 for raster quality); an
        /// index past the count throws ArgumentOutOfRangeException.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.GroupBox1;
            this.checkBoxAbsolutePages.Text = CoreLoc.Translated.CheckBoxAbsolutePages;
            this.checkBoxBookmarksHeadings.Text =
                CoreLoc.Translated.CheckBoxBookmarksHeadings;
            this.checkBoxFileProperties.Text =
                CoreLoc.Translated.StrFilePropertiesCaption;
            this.checkBoxFormatHiddenParagraphs.Text =
                CoreLoc.Translated.CheckBoxFormatHiddenParagraphs;
            this.checkBoxFormFields.Text = CoreLoc.Translated.CheckBoxFormFields;
            this.checkBoxWordBookmarks.Text = CoreLoc.Translated.CheckBoxWordBookmarks;
            // Items 0 to 8 keep their positions because the selected index, not the text, is what
            // gets saved.
            this.comboBoxBookmarksHeadings.Items[0] =
            CoreLoc.Translated.ToolBarButton1Tag;
            this.comboBoxBookmarksHeadings.Items[1] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems1;
            this.comboBoxBookmarksHeadings.Items[2] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems2;
            this.comboBoxBookmarksHeadings.Items[3] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems3;
            this.comboBoxBookmarksHeadings.Items[4] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems4;
            this.comboBoxBookmarksHeadings.Items[5] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems5;
            this.comboBoxBookmarksHeadings.Items[6] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems6;
            this.comboBoxBookmarksHeadings.Items[7] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems7;
            this.comboBoxBookmarksHeadings.Items[8] =
                CoreLoc.Translated.ComboBoxBookmarksHeadingsItems8;
            // Items 0 to 2 line up with the PrintMarkup index stored by SaveSettings.
            this.comboBoxShowRevisions.Items[0] = 
                CoreLoc.Translated.ComboBoxShowRevisionsItems;
            this.comboBoxShowRevisions.Items[1] =
                CoreLoc.Translated.ComboBoxShowRevisionsItems1;
            this.comboBoxShowRevisions.Items[2] =
                CoreLoc.Translated.ComboBoxShowRevisionsItems2;
            this.labelLine.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
            this.labelShowMarkup.Text = CoreLoc.Translated.LabelShowMarkup;
            this.radioButtonPlotAll.Text = CoreLoc.Translated.RadioButtonPlotAll;
            this.radioButtonPlotCurrent.Text =
                CoreLoc.Translated.RadioButtonPlotCurrent;
            this.radioButtonPlotPages.Text = CoreLoc.Translated.RadioButtonPlotPages;
            this.radioButtonPlotSelection.Text = CoreLoc.Translated.RadioButtonSelection;
            this.buttonAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
            this.buttonFolderOptions.Text =
                CoreLoc.Translated.ButtonFolderOptions;
            this.checkBoxBookmarks.Text = CoreLoc.Translated.CheckBoxBookmarks;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text =
                CoreLoc.Translated.CheckBoxDeleteTempFiles;
            this.checkBoxHyperlinks.Text = CoreLoc.Translated.CheckBoxHyperlinks;
            this.checkBoxLineMerge.Text =
                CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
            this.checkBoxPromptForFileName.Text =
                CoreLoc.Translated.CheckBoxPromptFileName;
            this.checkBoxViewResultsInPDFReader.Text =
                CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            // These translated entries only last until LoadSettings clears the list and rebuilds
            // it from the stored resolution list.
            this.comboBoxRasterImageQuality.Items[0] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems;
            this.comboBoxRasterImageQuality.Items[1] =
                CoreLoc.Translated.ComboBoxRasterImageQualityItems1;
            this.comboBoxRasterImageQuality.Items[2] =
                CoreLoc.Translated.ComboBoxReduce3DContentDPIItems2;
            this.comboBoxRasterImageQuality.Items[3] =
                CoreLoc.Translated.ComboBoxReduce3DContentDPIItems3;
            this.comboBoxRasterImageQuality.Items[4] =
                CoreLoc.Translated.ComboBoxRasterImageQualityItems4;
            this.comboBoxRasterImageQuality.Items[5] =
                CoreLoc.Translated.ComboBoxRasterImageQualityItems5;
            this.comboBoxRasterImageQuality.Items[6] =
                CoreLoc.Translated.ComboBoxRasterImageQualityItems6;
            this.groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            this.groupBoxPlotQuality.Text =
                CoreLoc.Translated.GroupBoxPlotQuality;
            this.groupBoxTransfer.Text = CoreLoc.Translated.GroupBoxTransfer;
            this.groupBoxWhatToPlot.Text =
                CoreLoc.Translated.GroupBoxWhatToPlot_ExcelConversionSettingsTab;
            this.labeldpi.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
            this.labelImage.Text = CoreLoc.Translated.LabelImage;
            this.radioButtonDraft.Text =
                CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
            this.radioButtonPrint.Text = CoreLoc.Translated.RadioButtonPrint;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal; the base class is disposed in
            // both cases.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WordConversionSettingsTab));
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxFormatHiddenParagraphs = new System.Windows.Forms.CheckBox();
            this.buttonFolderOptions = new System.Windows.Forms.Button();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
            this.labelShowMarkup = new System.Windows.Forms.Label();
            this.comboBoxShowRevisions = new System.Windows.Forms.ComboBox();
            this.checkBoxAbsolutePages = new System.Windows.Forms.CheckBox();
            this.textBoxPlotPages = new System.Windows.Forms.TextBox();
            this.radioButtonPlotSelection = new System.Windows.Forms.RadioButton();
            this.radioButtonPlotPages = new System.Windows.Forms.RadioButton();
            this.radioButtonPlotCurrent = new System.Windows.Forms.RadioButton();
            this.radioButtonPlotAll = new System.Windows.Forms.RadioButton();
            this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
            this.checkBoxFormFields = new System.Windows.Forms.CheckBox();
            this.comboBoxBookmarksHeadings = new System.Windows.Forms.ComboBox();
            this.checkBoxBookmarksHeadings = new System.Windows.Forms.CheckBox();
            this.checkBoxWordBookmarks = new System.Windows.Forms.CheckBox();
            this.checkBoxBookmarks = new System.Windows.Forms.CheckBox();
            this.checkBoxFileProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
            this.groupBoxPlotQuality = new System.Windows.Forms.GroupBox();
            this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
            this.radioButtonDraft = new System.Windows.Forms.RadioButton();
            this.radioButtonPrint = new System.Windows.Forms.RadioButton();
            this.labeldpi = new System.Windows.Forms.Label();
            this.labelImage = new System.Windows.Forms.Label();
            this.labelLine = new System.Windows.Forms.Label();
            this.panelGraphic = new System.Windows.Forms.Panel();
            this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxWhatToPlot.SuspendLayout();
            this.groupBoxTransfer.SuspendLayout();
            this.groupBoxPlotQuality.SuspendLayout();
            this.panelGraphic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxFormatHiddenParagraphs);
            this.groupBoxGeneral.Controls.Add(this.buttonFolderOptions);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
            this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // checkBoxFormatHiddenParagraphs
            // 
            resources.ApplyResources(this.checkBoxFormatHiddenParagraphs, "checkBoxFormatHiddenParagraphs");
            this.checkBoxFormatHiddenParagraphs.Name = "checkBoxFormatHiddenParagraphs";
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
            // groupBoxWhatToPlot
            // 
            this.groupBoxWhatToPlot.Controls.Add(this.labelShowMarkup);
            this.groupBoxWhatToPlot.Controls.Add(this.comboBoxShowRevisions);
            this.groupBoxWhatToPlot.Controls.Add(this.checkBoxAbsolutePages);
            this.groupBoxWhatToPlot.Controls.Add(this.textBoxPlotPages);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotSelection);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotPages);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotCurrent);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotAll);
            resources.ApplyResources(this.groupBoxWhatToPlot, "groupBoxWhatToPlot");
            this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            this.groupBoxWhatToPlot.TabStop = false;
            // 
            // labelShowMarkup
            // 
            resources.ApplyResources(this.labelShowMarkup, "labelShowMarkup");
            this.labelShowMarkup.Name = "labelShowMarkup";
            // 
            // comboBoxShowRevisions
            // 
            this.comboBoxShowRevisions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxShowRevisions.Items.AddRange(new object[] {
            "comboBoxShowRevisions.Items",
            "comboBoxShowRevisions.Items1",
            "comboBoxShowRevisions.Items2"});
            resources.ApplyResources(this.comboBoxShowRevisions, "comboBoxShowRevisions");
            this.comboBoxShowRevisions.Name = "comboBoxShowRevisions";
            // 
            // checkBoxAbsolutePages
            // 
            resources.ApplyResources(this.checkBoxAbsolutePages, "checkBoxAbsolutePages");
            this.checkBoxAbsolutePages.Name = "checkBoxAbsolutePages";
            this.checkBoxAbsolutePages.UseVisualStyleBackColor = true;
            // 
            // textBoxPlotPages
            // 
            resources.ApplyResources(this.textBoxPlotPages, "textBoxPlotPages");
            this.textBoxPlotPages.Name = "textBoxPlotPages";
            // 
            // radioButtonPlotSelection
            // 
            resources.ApplyResources(this.radioButtonPlotSelection, "radioButtonPlotSelection");
            this.radioButtonPlotSelection.Name = "radioButtonPlotSelection";
            this.radioButtonPlotSelection.CheckedChanged += new System.EventHandler(this.radioButtonPlotNotPages_CheckedChanged);
            // 
            // radioButtonPlotPages
            // 
            resources.ApplyResources(this.radioButtonPlotPages, "radioButtonPlotPages");
            this.radioButtonPlotPages.Name = "radioButtonPlotPages";
            this.radioButtonPlotPages.CheckedChanged += new System.EventHandler(this.radioButtonPlotPages_CheckedChanged);
            // 
            // radioButtonPlotCurrent
            // 
            resources.ApplyResources(this.radioButtonPlotCurrent, "radioButtonPlotCurrent");
            this.radioButtonPlotCurrent.Name = "radioButtonPlotCurrent";
            this.radioButtonPlotCurrent.CheckedChanged += new System.EventHandler(this.radioButtonPlotNotPages_CheckedChanged);
            // 
            // radioButtonPlotAll
            // 
            resources.ApplyResources(this.radioButtonPlotAll, "radioButtonPlotAll");
            this.radioButtonPlotAll.Name = "radioButtonPlotAll";
            this.radioButtonPlotAll.CheckedChanged += new System.EventHandler(this.radioButtonPlotNotPages_CheckedChanged);
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.checkBoxFormFields);
            this.groupBoxTransfer.Controls.Add(this.comboBoxBookmarksHeadings);
            this.groupBoxTransfer.Controls.Add(this.checkBoxBookmarksHeadings);
            this.groupBoxTransfer.Controls.Add(this.checkBoxWordBookmarks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxBookmarks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxFileProperties);
            this.groupBoxTransfer.Controls.Add(this.checkBoxHyperlinks);
            resources.ApplyResources(this.groupBoxTransfer, "groupBoxTransfer");
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.TabStop = false;
            // 
            // checkBoxFormFields
            // 
            resources.ApplyResources(this.checkBoxFormFields, "checkBoxFormFields");
            this.checkBoxFormFields.Name = "checkBoxFormFields";
            // 
            // comboBoxBookmarksHeadings
            // 
            this.comboBoxBookmarksHeadings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxBookmarksHeadings, "comboBoxBookmarksHeadings");
            this.comboBoxBookmarksHeadings.FormattingEnabled = true;
            this.comboBoxBookmarksHeadings.Items.AddRange(new object[] {
            "comboBoxBookmarksHeadings.Items",
            "comboBoxBookmarksHeadings.Items1",
            "comboBoxBookmarksHeadings.Items2",
            "comboBoxBookmarksHeadings.Items3",
            "comboBoxBookmarksHeadings.Items4",
            "comboBoxBookmarksHeadings.Items5",
            "comboBoxBookmarksHeadings.Items6",
            "comboBoxBookmarksHeadings.Items7",
            "comboBoxBookmarksHeadings.Items8"});
            this.comboBoxBookmarksHeadings.Name = "comboBoxBookmarksHeadings";
            // 
            // checkBoxBookmarksHeadings
            // 
            this.checkBoxBookmarksHeadings.Checked = true;
            this.checkBoxBookmarksHeadings.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxBookmarksHeadings, "checkBoxBookmarksHeadings");
            this.checkBoxBookmarksHeadings.Name = "checkBoxBookmarksHeadings";
            this.checkBoxBookmarksHeadings.UseVisualStyleBackColor = true;
            this.checkBoxBookmarksHeadings.CheckedChanged += new System.EventHandler(this.checkBoxBookmarksHeadings_CheckedChanged);
            this.checkBoxBookmarksHeadings.EnabledChanged += new System.EventHandler(this.checkBoxBookmarksHeadings_EnabledChanged);
            // 
            // checkBoxWordBookmarks
            // 
            resources.ApplyResources(this.checkBoxWordBookmarks, "checkBoxWordBookmarks");
            this.checkBoxWordBookmarks.Name = "checkBoxWordBookmarks";
            this.checkBoxWordBookmarks.UseVisualStyleBackColor = true;
            // 
            // checkBoxBookmarks
            // 
            resources.ApplyResources(this.checkBoxBookmarks, "checkBoxBookmarks");
            this.checkBoxBookmarks.Name = "checkBoxBookmarks";
            this.checkBoxBookmarks.CheckedChanged += new System.EventHandler(this.checkBoxBookmarks_CheckedChanged);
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
            // 
            // groupBoxPlotQuality
            // 
            this.groupBoxPlotQuality.Controls.Add(this.checkBoxLineMerge);
            this.groupBoxPlotQuality.Controls.Add(this.buttonAdvanced);
            this.groupBoxPlotQuality.Controls.Add(this.comboBoxRasterImageQuality);
            this.groupBoxPlotQuality.Controls.Add(this.radioButtonDraft);
            this.groupBoxPlotQuality.Controls.Add(this.radioButtonPrint);
            this.groupBoxPlotQuality.Controls.Add(this.labeldpi);
            this.groupBoxPlotQuality.Controls.Add(this.labelImage);
            this.groupBoxPlotQuality.Controls.Add(this.labelLine);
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
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonLineMergeAdvanced_Click);
            // 
            // comboBoxRasterImageQuality
            // 
            this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRasterImageQuality.Items.AddRange(new object[] {
            "comboBoxRasterImageQuality.Items",
            "comboBoxRasterImageQuality.Items1",
            "comboBoxRasterImageQuality.Items2",
            "comboBoxRasterImageQuality.Items3",
            "comboBoxRasterImageQuality.Items4",
            "comboBoxRasterImageQuality.Items5",
            "comboBoxRasterImageQuality.Items6"});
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
            // labeldpi
            // 
            resources.ApplyResources(this.labeldpi, "labeldpi");
            this.labeldpi.Name = "labeldpi";
            // 
            // labelImage
            // 
            resources.ApplyResources(this.labelImage, "labelImage");
            this.labelImage.Name = "labelImage";
            // 
            // labelLine
            // 
            resources.ApplyResources(this.labelLine, "labelLine");
            this.labelLine.Name = "labelLine";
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
            this.pictureBoxGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
            // 
            // WordConversionSettingsTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelGraphic);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.groupBoxGeneral);
            this.Controls.Add(this.groupBoxWhatToPlot);
            this.Controls.Add(this.groupBoxPlotQuality);
            this.Name = "WordConversionSettingsTab";
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxWhatToPlot.ResumeLayout(false);
            this.groupBoxWhatToPlot.PerformLayout();
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxPlotQuality.ResumeLayout(false);
            this.panelGraphic.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region SDK Functions

        /// <summary>
        /// Called when user clicks on 'OK' button
        /// </summary>
        /// <param name="sender">Object that raised this event</param>
        /// <param name="e">Event args</param>
        public override void OnOk(object sender, EventArgs e)
        {
            // SaveSettings writes every control into the store first, so Update runs after all
            // values from this tab are in place.
            _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.OfficeWord, "SaveSettings"); // the Word category
            this.SaveSettings();
            this.m_oPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// Called when user clicks on 'Cancel' button
        /// </summary>
        /// <param name="sender">Object that raised this event</param>
        /// <param name="e">Event args</param>
        public override void OnCancel(object sender, EventArgs e)
        {
            // Nothing from the controls is written on cancel; only Restore is called on the store.
            this.m_oPlugin.GlobalConversionSettings.Restore();
        }

        /// <summary>
        /// Called when control has to load settings
        /// </summary>
        public override void LoadSettings()
        {
            PushbuttonPub.log.Log("Tab.WordConversionSettingsTab.LoadSettings()", "Loading...");

            // Keeps the logo's proportions at the current width: a 400x100 image gives 0.25, so a
            // 200 pixel wide box becomes 50 pixels high.
            float aspectRatio = (float)this.pictureBoxGraphic.Image.Height / (float)this.pictureBoxGraphic.Image.Width;
            this.pictureBoxGraphic.Height = (int)(this.pictureBoxGraphic.Width * aspectRatio);

            // Checkboxes
            this.checkBoxHyperlinks.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
            this.checkBoxFormFields.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("TransferFormFields");
            this.checkBoxFileProperties.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties");
            this.checkBoxBookmarks.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");
            // Called directly because assigning Checked its current value raises no
            // CheckedChanged, and the two sub-options would otherwise keep a stale Enabled state.
            this.checkBoxBookmarks_CheckedChanged(this, EventArgs.Empty);
            // Set after the parent checkbox so its CheckedChanged and EnabledChanged handlers see
            // both flags when deciding whether the level combo is enabled.
            this.checkBoxBookmarksHeadings.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("TransferWordHeadings");
            this.checkBoxWordBookmarks.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("TransferWordBookmarks");
            // The stored value must be -1 to 8; anything else makes SelectedIndex throw
            // ArgumentOutOfRangeException.
            this.comboBoxBookmarksHeadings.SelectedIndex =
                this.m_oPlugin.GlobalConversionSettings.GetInt(BOOKMARKS_HEADING);
            this.checkBoxViewResultsInPDFReader.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);

            // Radio
            int nInfo =
                this.m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");

            // Same mapping as SaveSettings: 0 current, 1 all, 2 pages, 3 selection. Any other
            // value checks no radio and leaves the page text unchanged. Checking a radio raises
            // its CheckedChanged, which sets whether the page text box is enabled.
            switch (nInfo)
            {
                case 0:
                    this.radioButtonPlotCurrent.Checked = true;
                    this.textBoxPlotPages.Text =
                        this.m_oPlugin.GlobalConversionSettings.GetString("PlotPages");
                    break;
                case 1:
                    this.radioButtonPlotAll.Checked = true;
                    this.textBoxPlotPages.Text =
                        this.m_oPlugin.GlobalConversionSettings.GetString("PlotPages");
                    break;
                case 2:
                    this.radioButtonPlotPages.Checked = true;
                    this.textBoxPlotPages.Text =
                        this.m_oPlugin.GlobalConversionSettings.GetString("PlotPages");
                    break;
                case 3:
                    this.radioButtonPlotSelection.Checked = true;
                    this.textBoxPlotPages.Text = m_oPlugin.GlobalConversionSettings.GetString("PlotPages");
                    break;
            }
            // Index into the three revisions items; it must be -1 to 2.
            this.comboBoxShowRevisions.SelectedIndex =
                    this.m_oPlugin.GlobalConversionSettings.GetInt("PrintMarkup");
            this.checkBoxAbsolutePages.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool(USE_ABSOLUTE_PAGES);
            // One stored bool drives both radios: true checks Draft, false checks Print.
            this.radioButtonDraft.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            this.radioButtonPrint.Checked =
                !this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");

            this.checkBoxPromptForFileName.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
            this.checkBoxFormatHiddenParagraphs.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool(FORMAT_HIDDEN_PARAGRAPHS);
            this.checkBoxDeleteTemporaryPostscriptFiles.Checked =
                this.m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");

            this.checkBoxLineMerge.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

            // ComboBox
            this.comboBoxRasterImageQuality.Items.Clear();
            this.comboBoxRasterImageQuality.Text = string.Empty;

            // Trimmed so it can be compared with trimmed item texts; for example a stored " 150 "
            // matches an item "150".
            string asGlobalImageQualityValue = this.m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            if (asGlobalImageQualityValue != null)
            {
                asGlobalImageQualityValue = asGlobalImageQualityValue.Trim();
            }

            // The resolution list may be stored as a string array or a List<string>; any other
            // type leaves asSettings null.
            string[] asSettings = null;
            object objecttmp =
                this.m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            if (objecttmp is string[])
            {
                asSettings = (string[])objecttmp;
            }
            else if (objecttmp is List<string>)
            {
                asSettings = ((List<string>)objecttmp).ToArray();
            }

            // Every entry is added in stored order; when several entries match after trimming, the
            // last one becomes the shown text.
            foreach (string sQuality in asSettings)
            {
                this.comboBoxRasterImageQuality.Items.Add(sQuality);
                if (sQuality.Trim() == asGlobalImageQualityValue)
                {
                    this.comboBoxRasterImageQuality.Text = sQuality;
                }
            }

            // With no match, the last entry is selected; for seven entries and a stored "-1" that
            // is index 6, the same choice the Advanced handler makes for "-1".
            if (this.comboBoxRasterImageQuality.Text.Length == 0 && this.comboBoxRasterImageQuality.Items.Count > 0)
            {
                this.comboBoxRasterImageQuality.SelectedIndex = this.comboBoxRasterImageQuality.Items.Count - 1;
            }
        }

        /// <summary>
        /// Called when control has to save settings
        /// </summary>
        public override void SaveSettings()
        {
            PushbuttonPub.log.Log("Tab.WordConversionSettingsTab.SaveSettings()", "Saving...");
                                              
            // Checkboxes
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "TransferHyperlinks",
                this.checkBoxHyperlinks.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "TransferFormFields",
                this.checkBoxFormFields.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "TransferFileProperties",
                this.checkBoxFileProperties.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "TransferBookmarks",
                this.checkBoxBookmarks.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "TransferWordHeadings",
                this.checkBoxBookmarksHeadings.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "TransferWordBookmarks",
                this.checkBoxWordBookmarks.Checked);
            // Stores -1 when no item is selected.
            this.m_oPlugin.GlobalConversionSettings.SetString(
                BOOKMARKS_HEADING,
                this.comboBoxBookmarksHeadings.SelectedIndex);
            this.m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, this.checkBoxViewResultsInPDFReader.Checked);
                                
            // Radio
            if (this.radioButtonPlotCurrent.Checked)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 0);
            }
            else if (this.radioButtonPlotAll.Checked)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 1);
            }
            else if (this.radioButtonPlotPages.Checked)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 2);
            }
            else if (this.radioButtonPlotSelection.Checked)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 3);
            }
            this.m_oPlugin.GlobalConversionSettings.SetString("PrintMarkup", this.comboBoxShowRevisions.SelectedIndex);
            // Saved in every mode, so the page range survives switching away from Pages and back.
            this.m_oPlugin.GlobalConversionSettings.SetString("PlotPages", this.textBoxPlotPages.Text);
            this.m_oPlugin.GlobalConversionSettings.SetString(USE_ABSOLUTE_PAGES, this.checkBoxAbsolutePages.Checked);
            // Only Draft is stored; LoadSettings derives Print as its opposite.
            this.m_oPlugin.GlobalConversionSettings.SetString("LineQuality", this.radioButtonDraft.Checked);
                                
            this.m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, this.checkBoxPromptForFileName.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs",this.checkBoxDeleteTemporaryPostscriptFiles.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(FORMAT_HIDDEN_PARAGRAPHS, this.checkBoxFormatHiddenParagraphs.Checked);
                                
            // The translated Default entry is stored as the string "-1"; any other entry is stored
            // as its displayed text.
            if (this.comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                this.m_oPlugin.GlobalConversionSettings.SetString(
                    "ImageResDPI",
                    this.comboBoxRasterImageQuality.Text);
            }

            this.m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);
        }

        /// <summary>
        /// Returns an empty string when the subkey does not exist and pDefault when the subkey
        /// exists but the value does not.
        /// </summary>
        private string GetGlobalSetting(string pKey, string pDefault)
        {
            string szValue = string.Empty;

            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(PLUGINS_WORD_SETTINGS_KEY);
            if (key != null)
            {
                szValue = (string)key.GetValue(pKey, pDefault);
                key.Close();
            }

            return szValue;
        }

        /// <summary>
        /// CreateSubKey opens or creates the subkey; when it returns null nothing is written.
        /// </summary>
        private void SetGlobalSetting(string pKey, string pValue)
        {
            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(PLUGINS_WORD_SETTINGS_KEY);
            if (key != null)
            {
                key.SetValue(pKey, pValue);
                key.Close();
            }
        }
        #endregion

        /// <summary>
        /// Initializes the tab
        /// </summary>
        /// <param name="pPlugin">Plugin running</param>
        public override void Init(APlugin pPlugin)
        {
            // Base initialization runs before the Distillery check below.
            base.Init(pPlugin);

            // Hides the line quality label, both line quality radios and line merge; the dpi and
            // image quality controls stay visible.
            if (pPlugin.UseDistillery)
            {
                // These fields are not needed for Distillery convert
                this.labelLine.Visible = false;
                this.radioButtonPrint.Visible = false;
                this.radioButtonDraft.Visible = false;
                this.checkBoxLineMerge.Visible = false;
            }
        }

        /// <summary>
        /// Wired to both the panel and the picture box, so a click on either passes the translated
        /// link string to Process.Start.
        /// </summary>
        private void panelGraphic_Click(object sender, EventArgs e)
        {
            Process.Start(CoreLoc.Translated.CompanyURL);
        }

        /// <summary>
        /// Writes the current, possibly unsaved, line quality, image resolution and line merge
        /// values into the store first, using the same mapping as SaveSettings, so the dialog edits
        /// what the tab currently shows.
        /// </summary>
        private void buttonLineMergeAdvanced_Click(object sender, EventArgs e)
        {
            this.m_oPlugin.GlobalConversionSettings.SetString(
                "LineQuality",
                this.radioButtonDraft.Checked);
            if (this.comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                this.m_oPlugin.GlobalConversionSettings.SetString(
                    "ImageResDPI",
                    this.comboBoxRasterImageQuality.Text);
            }

            this.m_oPlugin.GlobalConversionSettings.SetString(
                "LineMergeOn",
                this.checkBoxLineMerge.Checked);

            // The dialog receives the same settings object, so changes it makes are visible
            // through GlobalConversionSettings afterwards.
            AdvancedSettingsForm oAdvancedSettings =
                new AdvancedSettingsForm(
                    this.m_oPlugin.GlobalConversionSettings,
                    null,
                    false,
                    this.m_oPlugin.GetSupportedFileTypes());
            // Only an OK result copies values back into the controls; otherwise the controls stay
            // as they were, while the store already holds the values written above.
            if (oAdvancedSettings.ShowDialog() == DialogResult.OK)
            {
                this.radioButtonDraft.Checked =
                    this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.radioButtonPrint.Checked =
                    !this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.checkBoxLineMerge.Checked =
                    this.m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
                try
                {
                    string sImageQuality =
                        this.m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");

                    // "-1" stands for the Default entry and selects the last item, matching the
                    // fallback in LoadSettings.
                    if (sImageQuality == "-1")
                    {
                        this.comboBoxRasterImageQuality.SelectedIndex =
                            this.comboBoxRasterImageQuality.Items.Count - 1;
                    }
                    else
                    {
                        // Any exception while restoring the image quality is swallowed, so the
                        // line quality and line merge values already copied back are kept.
                        this.comboBoxRasterImageQuality.Text = sImageQuality;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Disposed after either dialog result.
            oAdvancedSettings.Dispose();
        }

        /// <summary>
        /// Shared by the current, all and selection radios and runs on every Checked change,
        /// checking or unchecking, without looking at the sender.
        /// </summary>
        private void radioButtonPlotNotPages_CheckedChanged(object sender, EventArgs e)
        {
            this.textBoxPlotPages.Enabled = false;
            this.checkBoxAbsolutePages.Enabled = false;
        }

        /// <summary>
        /// Enables the page range and absolute pages option only for the Pages radio.
        /// </summary>
        private void radioButtonPlotPages_CheckedChanged(object sender, EventArgs e)
        {
            this.textBoxPlotPages.Enabled = true;
            this.checkBoxAbsolutePages.Enabled = true;
        }

        /// <summary>
        /// Disabling the headings checkbox raises its EnabledChanged, which in turn disables the
        /// level combo, so one change here can cascade through both handlers.
        /// </summary>
        private void checkBoxBookmarks_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxWordBookmarks.Enabled = this.checkBoxBookmarks.Checked;
            this.checkBoxBookmarksHeadings.Enabled = this.checkBoxBookmarks.Checked;
        }

        /// <summary>
        /// The combo is enabled only when the headings checkbox is both enabled and checked; for
        /// example, with bookmarks off and headings checked it stays disabled.
        /// </summary>
        private void checkBoxBookmarksHeadings_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxBookmarksHeadings.Enabled && this.checkBoxBookmarksHeadings.Checked)
            {
                this.comboBoxBookmarksHeadings.Enabled = true;
            }
            else
            {
                this.comboBoxBookmarksHeadings.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as the CheckedChanged handler, so the combo also follows changes to the
        /// headings checkbox's Enabled state that come from checkBoxBookmarks.
        /// </summary>
        private void checkBoxBookmarksHeadings_EnabledChanged(object sender, EventArgs e)
        {
            if (this.checkBoxBookmarksHeadings.Enabled && this.checkBoxBookmarksHeadings.Checked)
            {
                this.comboBoxBookmarksHeadings.Enabled = true;
            }
            else
            {
                this.comboBoxBookmarksHeadings.Enabled = false;
            }
        }

        /// <summary>
        /// The dialog gets the store and the USE_LAST_FOLDER key, is shown modally with this tab as
        /// its owner, and is disposed when the using block ends.
        /// </summary>
        private void buttonFolderOptions_Click(object sender, EventArgs e)
        {
            using (FolderOptionsForm form = new FolderOptionsForm(
                this.m_oPlugin.GlobalConversionSettings,
                USE_LAST_FOLDER))
            {
                form.ShowDialog(this);
            }
        }
    }
}
