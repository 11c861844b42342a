/*
 * Provides a settings tab that shows the plugin's global conversion settings as check boxes, radio
 * buttons and combo boxes, and writes them back. The constructor builds and localizes the
 * controls. LoadSettings copies each stored value into its control and decides which controls are
 * enabled, and SaveSettings copies the control states back under the same keys. OnOk saves and
 * then calls Update on the shared settings object, while OnCancel calls Restore instead, so edits
 * sit in that object until one of the two runs. Click and CheckedChanged handlers keep dependent
 * controls enabled or disabled and call ClearSelectedViews when the plot scope changes.
 */
namespace Mirilix.Tab
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Plugin.Localization;
    using SelviDex;
    using SelviDex.GUI;

    /// <summary>
    /// Part of a tab displayed on the Conversion Settings Dialog
    /// </summary>
    public class RevitConversionSettingsTab : ATabin
    {
        #region Constants

        /// <summary>
        /// Transfer HyperLinks Key
        /// </summary>
        public const string TRANSFER_HLINKS = "TransferHyperLinks";

        /// <summary>
        /// Layout as Page Label Key
        /// </summary>
        public const string LAYOUT_AS_PAGE_LABEL = "LayoutAsPageLabel";

        /// <summary>
        /// Export Sheet Properties as Tags Key
        /// </summary>
        public const string EXPORT_SHEET_PROPERTIES_AS_TAGS = "PropertiesAsTags";

        /// <summary>
        /// Export Rooms to Spaces Key
        /// </summary>
        public const string EXPORT_ROOMS_TO_SPACES = "TransferRoomsToSpaces";

        /// <summary>
        /// Room Area measurement Key
        /// </summary>
        public const string INCLUDE_ROOM_AREA_MEASUREMENT = "TransferIncludeRoomArea";

        /// <summary>
        /// Subtract Openings Key
        /// </summary>
        public const string SUBTRACT_OPENINGS = "TransferSubtractOpenings";

        /// <summary>
        /// Use Last PDF Folder Key
        /// </summary>
        public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";

        /// <summary>
        /// The location of the previously used PDF folder
        /// </summary>
        public const string LAST_PDF_FOLDER = "LastPDFFolder";

        /// <summary>
        /// Generate One PDF Per Page Key
        /// </summary>
        public const string ONE_PDF_PER_PAGE = "OnePDFPerPage";

        /// <summary>
        /// Add Model Views for All Sheets Key
        /// </summary>
        public const string ADD_VIEWS_FOR_SHEETS = "AddViewsForSheets";

        /// <summary>
        /// Add Child Views Key
        /// </summary>
        public const string ADD_CHILD_VIEWS = "AddChildViews";

        /// <summary>
        /// Reduce 3D Content Key
        /// </summary>
        public const string REDUCE_3DCONTENT = "Reduce3DContent";

        /// <summary>
        /// Reduce 3D Content DPI Key
        /// </summary>
        public const string REDUCE_3DCONTENT_DPI = "Reduce3DContentDPI";
        #endregion

        #region GUI Variables
        /// <summary>
        /// Controls created in InitializeComponent, which applies their layout and text from
        /// resources named after each control; LocalizeTextContent then overwrites most of those
        /// texts.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxGraphic;
        private System.Windows.Forms.GroupBox groupBoxGeneral;
        private System.Windows.Forms.Button buttonFolderOptions;
        private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
        private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonLineMergeAdvanced;
        private System.Windows.Forms.CheckBox checkBoxLineMerge;
        private System.Windows.Forms.Label labelLineVector;
        private System.Windows.Forms.GroupBox groupBoxPDFQuality;
        private System.Windows.Forms.Label labelRasterImage;
        private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
        private System.Windows.Forms.RadioButton radioButtonDraft;
        private System.Windows.Forms.RadioButton radioButtonPrint;
        private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
        private System.Windows.Forms.GroupBox groupBoxTransferPaperSpaceHyperlinks;
        private System.Windows.Forms.CheckBox checkBoxUseLayoutName;
        private System.Windows.Forms.CheckBox checkBoxFilePropertiesData;
        private System.Windows.Forms.CheckBox checkRoomsToSpaces;
        private System.Windows.Forms.CheckBox checkIncludeRoomAreaMeasurements;
        private System.Windows.Forms.CheckBox checkSubtractOpenings;
        private System.Windows.Forms.RadioButton radioButtonCurrentView;
        private System.Windows.Forms.RadioButton radioButtonAllSheets;
        private System.Windows.Forms.CheckBox checkBoxAllSheetsAddViews;
        private System.Windows.Forms.CheckBox checkBoxAddChildViews;
        private System.Windows.Forms.RadioButton radioButtonSelectedViewsSheets;
        private System.Windows.Forms.Button buttonSelectViewsSheets;
        /// <summary>
        /// Its four items are added in InitializeComponent as resource-name strings and replaced by
        /// index in LocalizeTextContent, so that method needs at least four items to exist.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxReduce3DContentDPI;
        private System.Windows.Forms.CheckBox checkBoxReduce3DContentDPI;
        private System.Windows.Forms.CheckBox checkBoxOnePDFPerPage;
        private System.Windows.Forms.CheckBox checkBoxExportTags;
        private System.Windows.Forms.Panel panelGraphic;

        #endregion

        #region Member Variables
        #endregion

        #region Constructor, Destructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RevitConversionSettingsTab()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must run after InitializeComponent, because it writes into controls and combo items
            // that exist only once that call has built them, and it replaces the texts that the
            // resources applied.
            LocalizeTextContent();

            this.HelpContextID = 40;
            // LoadSettings measures this image to size the picture box, so LoadSettings relies on
            // the constructor having set a non-null image.
            this.pictureBoxGraphic.Image = UtilitiesFactory.Worker.GetBrand().LogoLong;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets each control's text from the translated strings. The combo writes at indexes 0 to 3
        /// replace existing items rather than adding new ones, and an index past the last item
        /// would throw.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.GroupBox1;
            this.buttonSelectViewsSheets.Text = CoreLoc.Translated.ButtonSelectViewsSheets;
            this.buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
            this.buttonLineMergeAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
            this.checkBoxAddChildViews.Text = CoreLoc.Translated.CheckBoxAllSheetsAddViews;
            this.checkBoxAllSheetsAddViews.Text = CoreLoc.Translated.CheckBoxAllSheetsAddViews;
            this.checkBoxExportTags.Text = CoreLoc.Translated.CheckBoxExportTags;
            this.checkBoxFilePropertiesData.Text = CoreLoc.Translated.StrFilePropertiesCaption;
            this.checkBoxOnePDFPerPage.Text = CoreLoc.Translated.CheckBoxOnePDFPerPage;
            // This one string comes from the Core localization class, named in full, while the
            // others come from the CoreLoc imported through the Plugin localization namespace.
            this.checkBoxReduce3DContentDPI.Text = Mirilix.Core.Localization.CoreLoc.Translated.StrReduce3DContentDPI;
            this.checkBoxUseLayoutName.Text = CoreLoc.Translated.CheckBoxSheetNameAsPageLabel;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
            this.checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
            this.checkBoxPromptForFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
            this.checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            this.checkIncludeRoomAreaMeasurements.Text = CoreLoc.Translated.CheckIncludeRoomAreaMeasurements;
            this.checkRoomsToSpaces.Text = CoreLoc.Translated.CheckRoomsToSpaces;
            this.checkSubtractOpenings.Text = CoreLoc.Translated.CheckSubtractOpenings;
            this.comboBoxReduce3DContentDPI.Items[0] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems;
            this.comboBoxReduce3DContentDPI.Items[1] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems1;
            this.comboBoxReduce3DContentDPI.Items[2] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems2;
            this.comboBoxReduce3DContentDPI.Items[3] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems3;
            this.radioButtonAllSheets.Text = CoreLoc.Translated.RadioButtonAllSheets_RevitConversionSettingsTab;
            this.radioButtonCurrentView.Text = CoreLoc.Translated.RadioButtonCurrentView;
            this.radioButtonSelectedViewsSheets.Text = CoreLoc.Translated.RadioButtonSelectedViewsSheets;
            this.radioButtonDraft.Text = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
            this.radioButtonPrint.Text = CoreLoc.Translated.RadioButtonPrint;
            this.groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            this.groupBoxPDFQuality.Text = CoreLoc.Translated.GroupBoxPDFQuality_AcadConversionSettingsTab;
            this.groupBoxTransferPaperSpaceHyperlinks.Text = CoreLoc.Translated.MsgProcessTransferData;
            this.groupBoxWhatToPlot.Text = CoreLoc.Translated.GroupBoxWhatToPlot_AcadConversionSettingsTab;
            this.label1.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
            this.labelLineVector.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
            this.labelRasterImage.Text = CoreLoc.Translated.LabelImage;
        }

        /// <summary>
        /// Handler for when the OK button is clicked
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        public override void OnOk(object sender, EventArgs e)
        {
            // The null-conditional calls skip tracking when no worker or analytics object is
            // returned, so a missing one does not stop the save.
            UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Revit, "SaveSettings");
            // Saving comes before Update so that Update acts on the values just copied out of the
            // controls.
            SaveSettings();
            m_oPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// Handler for when a Cancel event occurs
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        public override void OnCancel(object sender, EventArgs e)
        {
            // Calls Restore on the same object that OnOk updates. buttonLineMergeAdvanced_Click
            // writes line and image values into that object before OK or Cancel, so those writes
            // are already in it when Restore runs.
            m_oPlugin.GlobalConversionSettings.Restore();
        }

        /// <summary>
        /// Builds the control tree. Each control is created, gets its layout and text from
        /// resources named after it, has its handlers attached and is added to a group box. Layout
        /// is suspended on the form and group boxes throughout and resumed only at the end, so the
        /// controls are laid out once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.Tab.RevitConversionSettingsTab));
            panelGraphic = new System.Windows.Forms.Panel();
            pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            groupBoxGeneral = new System.Windows.Forms.GroupBox();
            checkBoxOnePDFPerPage = new System.Windows.Forms.CheckBox();
            buttonFolderOptions = new System.Windows.Forms.Button();
            checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            buttonLineMergeAdvanced = new System.Windows.Forms.Button();
            checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            labelLineVector = new System.Windows.Forms.Label();
            groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
            comboBoxReduce3DContentDPI = new System.Windows.Forms.ComboBox();
            checkBoxReduce3DContentDPI = new System.Windows.Forms.CheckBox();
            labelRasterImage = new System.Windows.Forms.Label();
            comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
            radioButtonDraft = new System.Windows.Forms.RadioButton();
            radioButtonPrint = new System.Windows.Forms.RadioButton();
            groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
            buttonSelectViewsSheets = new System.Windows.Forms.Button();
            radioButtonSelectedViewsSheets = new System.Windows.Forms.RadioButton();
            checkBoxAddChildViews = new System.Windows.Forms.CheckBox();
            checkBoxAllSheetsAddViews = new System.Windows.Forms.CheckBox();
            radioButtonAllSheets = new System.Windows.Forms.RadioButton();
            radioButtonCurrentView = new System.Windows.Forms.RadioButton();
            groupBoxTransferPaperSpaceHyperlinks = new System.Windows.Forms.GroupBox();
            checkBoxExportTags = new System.Windows.Forms.CheckBox();
            checkBoxFilePropertiesData = new System.Windows.Forms.CheckBox();
            checkBoxUseLayoutName = new System.Windows.Forms.CheckBox();
            checkRoomsToSpaces = new System.Windows.Forms.CheckBox();
            checkIncludeRoomAreaMeasurements = new System.Windows.Forms.CheckBox();
            checkSubtractOpenings = new System.Windows.Forms.CheckBox();
            panelGraphic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxGraphic).BeginInit();
            groupBoxGeneral.SuspendLayout();
            groupBoxPDFQuality.SuspendLayout();
            groupBoxWhatToPlot.SuspendLayout();
            groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
            SuspendLayout();
            // 
            // panelGraphic
            // 
            panelGraphic.BackColor = System.Drawing.Color.White;
            panelGraphic.Controls.Add(pictureBoxGraphic);
            panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
            componentResourceManager.ApplyResources(panelGraphic, "panelGraphic");
            panelGraphic.Name = "panelGraphic";
            panelGraphic.Click += panelGraphic_Click;
            // 
            // pictureBoxGraphic
            // 
            componentResourceManager.ApplyResources(pictureBoxGraphic, "pictureBoxGraphic");
            pictureBoxGraphic.Name = "pictureBoxGraphic";
            pictureBoxGraphic.TabStop = false;
            pictureBoxGraphic.Click += panelGraphic_Click;
            // 
            // groupBoxGeneral
            // 
            groupBoxGeneral.Controls.Add(checkBoxOnePDFPerPage);
            groupBoxGeneral.Controls.Add(buttonFolderOptions);
            groupBoxGeneral.Controls.Add(checkBoxDeleteTemporaryPostscriptFiles);
            groupBoxGeneral.Controls.Add(checkBoxViewResultsInPDFReader);
            groupBoxGeneral.Controls.Add(checkBoxPromptForFileName);
            componentResourceManager.ApplyResources(groupBoxGeneral, "groupBoxGeneral");
            groupBoxGeneral.Name = "groupBoxGeneral";
            groupBoxGeneral.TabStop = false;
            // 
            // checkBoxOnePDFPerPage
            // 
            componentResourceManager.ApplyResources(checkBoxOnePDFPerPage, "checkBoxOnePDFPerPage");
            checkBoxOnePDFPerPage.Name = "checkBoxOnePDFPerPage";
            checkBoxOnePDFPerPage.CheckedChanged += checkBoxOnePDFPerPage_CheckedChanged;
            // 
            // buttonFolderOptions
            // 
            componentResourceManager.ApplyResources(buttonFolderOptions, "buttonFolderOptions");
            buttonFolderOptions.Name = "buttonFolderOptions";
            buttonFolderOptions.UseVisualStyleBackColor = true;
            buttonFolderOptions.Click += buttonFolderOptions_Click;
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            componentResourceManager.ApplyResources(checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
            checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            // 
            // checkBoxViewResultsInPDFReader
            // 
            componentResourceManager.ApplyResources(checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
            checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            // 
            // checkBoxPromptForFileName
            // 
            componentResourceManager.ApplyResources(checkBoxPromptForFileName, "checkBoxPromptForFileName");
            checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
            // 
            // label1
            // 
            componentResourceManager.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // buttonLineMergeAdvanced
            // 
            componentResourceManager.ApplyResources(buttonLineMergeAdvanced, "buttonLineMergeAdvanced");
            buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
            buttonLineMergeAdvanced.Click += buttonLineMergeAdvanced_Click;
            // 
            // checkBoxLineMerge
            // 
            componentResourceManager.ApplyResources(checkBoxLineMerge, "checkBoxLineMerge");
            checkBoxLineMerge.Name = "checkBoxLineMerge";
            // 
            // labelLineVector
            // 
            componentResourceManager.ApplyResources(labelLineVector, "labelLineVector");
            labelLineVector.Name = "labelLineVector";
            // 
            // groupBoxPDFQuality
            // 
            groupBoxPDFQuality.Controls.Add(comboBoxReduce3DContentDPI);
            groupBoxPDFQuality.Controls.Add(checkBoxReduce3DContentDPI);
            groupBoxPDFQuality.Controls.Add(label1);
            groupBoxPDFQuality.Controls.Add(buttonLineMergeAdvanced);
            groupBoxPDFQuality.Controls.Add(checkBoxLineMerge);
            groupBoxPDFQuality.Controls.Add(labelLineVector);
            groupBoxPDFQuality.Controls.Add(labelRasterImage);
            groupBoxPDFQuality.Controls.Add(comboBoxRasterImageQuality);
            groupBoxPDFQuality.Controls.Add(radioButtonDraft);
            groupBoxPDFQuality.Controls.Add(radioButtonPrint);
            componentResourceManager.ApplyResources(groupBoxPDFQuality, "groupBoxPDFQuality");
            groupBoxPDFQuality.Name = "groupBoxPDFQuality";
            groupBoxPDFQuality.TabStop = false;
            // 
            // comboBoxReduce3DContentDPI
            // 
            comboBoxReduce3DContentDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            componentResourceManager.ApplyResources(comboBoxReduce3DContentDPI, "comboBoxReduce3DContentDPI");
            comboBoxReduce3DContentDPI.Items.AddRange(new object[] { "comboBoxReduce3DContentDPI.Items", "comboBoxReduce3DContentDPI.Items1", "comboBoxReduce3DContentDPI.Items2", "comboBoxReduce3DContentDPI.Items3" });
            comboBoxReduce3DContentDPI.Name = "comboBoxReduce3DContentDPI";
            // 
            // checkBoxReduce3DContentDPI
            // 
            checkBoxReduce3DContentDPI.Checked = true;
            checkBoxReduce3DContentDPI.CheckState = System.Windows.Forms.CheckState.Checked;
            componentResourceManager.ApplyResources(checkBoxReduce3DContentDPI, "checkBoxReduce3DContentDPI");
            checkBoxReduce3DContentDPI.Name = "checkBoxReduce3DContentDPI";
            checkBoxReduce3DContentDPI.Click += checkBoxReduce3DContentDPI_Click;
            // 
            // labelRasterImage
            // 
            componentResourceManager.ApplyResources(labelRasterImage, "labelRasterImage");
            labelRasterImage.Name = "labelRasterImage";
            // 
            // comboBoxRasterImageQuality
            // 
            comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            componentResourceManager.ApplyResources(comboBoxRasterImageQuality, "comboBoxRasterImageQuality");
            comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
            // 
            // radioButtonDraft
            // 
            componentResourceManager.ApplyResources(radioButtonDraft, "radioButtonDraft");
            radioButtonDraft.Name = "radioButtonDraft";
            // 
            // radioButtonPrint
            // 
            componentResourceManager.ApplyResources(radioButtonPrint, "radioButtonPrint");
            radioButtonPrint.Name = "radioButtonPrint";
            // 
            // groupBoxWhatToPlot
            // 
            groupBoxWhatToPlot.Controls.Add(buttonSelectViewsSheets);
            groupBoxWhatToPlot.Controls.Add(radioButtonSelectedViewsSheets);
            groupBoxWhatToPlot.Controls.Add(checkBoxAddChildViews);
            groupBoxWhatToPlot.Controls.Add(checkBoxAllSheetsAddViews);
            groupBoxWhatToPlot.Controls.Add(radioButtonAllSheets);
            groupBoxWhatToPlot.Controls.Add(radioButtonCurrentView);
            componentResourceManager.ApplyResources(groupBoxWhatToPlot, "groupBoxWhatToPlot");
            groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            groupBoxWhatToPlot.TabStop = false;
            // 
            // buttonSelectViewsSheets
            // 
            componentResourceManager.ApplyResources(buttonSelectViewsSheets, "buttonSelectViewsSheets");
            buttonSelectViewsSheets.Name = "buttonSelectViewsSheets";
            buttonSelectViewsSheets.UseVisualStyleBackColor = true;
            buttonSelectViewsSheets.Click += buttonSelectViewsSheets_Click;
            // 
            // radioButtonSelectedViewsSheets
            // 
            componentResourceManager.ApplyResources(radioButtonSelectedViewsSheets, "radioButtonSelectedViewsSheets");
            radioButtonSelectedViewsSheets.Name = "radioButtonSelectedViewsSheets";
            radioButtonSelectedViewsSheets.Click += radioButtonSelectedViewsSheets_Click;
            // 
            // checkBoxAddChildViews
            // 
            componentResourceManager.ApplyResources(checkBoxAddChildViews, "checkBoxAddChildViews");
            checkBoxAddChildViews.Name = "checkBoxAddChildViews";
            checkBoxAddChildViews.Click += checkBoxAddChildViews_Click;
            // 
            // checkBoxAllSheetsAddViews
            // 
            componentResourceManager.ApplyResources(checkBoxAllSheetsAddViews, "checkBoxAllSheetsAddViews");
            checkBoxAllSheetsAddViews.Name = "checkBoxAllSheetsAddViews";
            checkBoxAllSheetsAddViews.Click += checkBoxAllSheetsAddViews_Click;
            // 
            // radioButtonAllSheets
            // 
            componentResourceManager.ApplyResources(radioButtonAllSheets, "radioButtonAllSheets");
            radioButtonAllSheets.Name = "radioButtonAllSheets";
            radioButtonAllSheets.Click += radioButtonAllSheets_Click;
            // 
            // radioButtonCurrentView
            // 
            componentResourceManager.ApplyResources(radioButtonCurrentView, "radioButtonCurrentView");
            radioButtonCurrentView.Name = "radioButtonCurrentView";
            radioButtonCurrentView.Click += radioButtonCurrentView_Click;
            // 
            // groupBoxTransferPaperSpaceHyperlinks
            // 
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxExportTags);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxFilePropertiesData);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkBoxUseLayoutName);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkRoomsToSpaces);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkIncludeRoomAreaMeasurements);
            groupBoxTransferPaperSpaceHyperlinks.Controls.Add(checkSubtractOpenings);
            componentResourceManager.ApplyResources(groupBoxTransferPaperSpaceHyperlinks, "groupBoxTransferPaperSpaceHyperlinks");
            groupBoxTransferPaperSpaceHyperlinks.Name = "groupBoxTransferPaperSpaceHyperlinks";
            groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
            // 
            // checkBoxExportTags
            // 
            componentResourceManager.ApplyResources(checkBoxExportTags, "checkBoxExportTags");
            checkBoxExportTags.Name = "checkBoxExportTags";
            checkBoxExportTags.UseVisualStyleBackColor = true;
            // 
            // checkBoxFilePropertiesData
            // 
            componentResourceManager.ApplyResources(checkBoxFilePropertiesData, "checkBoxFilePropertiesData");
            checkBoxFilePropertiesData.Name = "checkBoxFilePropertiesData";
            // 
            // checkBoxUseLayoutName
            // 
            componentResourceManager.ApplyResources(checkBoxUseLayoutName, "checkBoxUseLayoutName");
            checkBoxUseLayoutName.Name = "checkBoxUseLayoutName";
            checkBoxUseLayoutName.UseVisualStyleBackColor = true;
            // 
            // checkRoomsToSpaces
            // 
            componentResourceManager.ApplyResources(checkRoomsToSpaces, "checkRoomsToSpaces");
            checkRoomsToSpaces.Name = "checkRoomsToSpaces";
            checkRoomsToSpaces.UseVisualStyleBackColor = true;
            checkRoomsToSpaces.CheckedChanged += checkRoomsToSpaces_CheckedChanged;
            // 
            // checkIncludeRoomAreaMeasurements
            // 
            componentResourceManager.ApplyResources(checkIncludeRoomAreaMeasurements, "checkIncludeRoomAreaMeasurements");
            checkIncludeRoomAreaMeasurements.Name = "checkIncludeRoomAreaMeasurements";
            checkIncludeRoomAreaMeasurements.UseVisualStyleBackColor = true;
            checkIncludeRoomAreaMeasurements.CheckedChanged += checkIncludeRoomAreaMeasurements_CheckedChanged;
            // 
            // checkSubtractOpenings
            // 
            componentResourceManager.ApplyResources(checkSubtractOpenings, "checkSubtractOpenings");
            checkSubtractOpenings.Name = "checkSubtractOpenings";
            checkSubtractOpenings.UseVisualStyleBackColor = true;
            // 
            // RevitConversionSettingsTab
            // 
            componentResourceManager.ApplyResources(this, "$this");
            Controls.Add(groupBoxGeneral);
            Controls.Add(groupBoxPDFQuality);
            Controls.Add(groupBoxWhatToPlot);
            Controls.Add(groupBoxTransferPaperSpaceHyperlinks);
            Controls.Add(panelGraphic);
            Name = "RevitConversionSettingsTab";
            panelGraphic.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxGraphic).EndInit();
            groupBoxGeneral.ResumeLayout(false);
            groupBoxPDFQuality.ResumeLayout(false);
            groupBoxWhatToPlot.ResumeLayout(false);
            groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Loads the tab's settings
        /// </summary>
        public override void LoadSettings()
        {
            // Logs entry to the method before any setting is read.
            PushbuttonPub.log.Log("Tab.RevitConversionSettingsTab.LoadSettings()", "Loading...");

            //# Auto size picture. Image is selected to be in Resource View
            float fAspectRatio = (float)this.pictureBoxGraphic.Image.Height / (float)this.pictureBoxGraphic.Image.Width;
            // Scales the height to the image's aspect ratio at the current width. For example, a
            // 400 by 100 image in a 200-pixel-wide box gives a ratio of 0.25 and a height of 50.
            // The int cast truncates any fraction.
            this.pictureBoxGraphic.Height = (int)(this.pictureBoxGraphic.Width * fAspectRatio);

            // Plain string keys are read here and written in SaveSettings, so each literal must
            // match between the two methods.
            this.checkBoxViewResultsInPDFReader.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("OpenInViewer");
            this.checkBoxPromptForFileName.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("PromptForFileName");
            this.checkBoxDeleteTemporaryPostscriptFiles.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");
            this.checkBoxOnePDFPerPage.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.ONE_PDF_PER_PAGE);
            this.checkBoxAllSheetsAddViews.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.ADD_VIEWS_FOR_SHEETS);
            this.checkBoxAddChildViews.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.ADD_CHILD_VIEWS);
            this.checkBoxFilePropertiesData.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties");

            this.checkBoxUseLayoutName.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.LAYOUT_AS_PAGE_LABEL);
            this.checkBoxExportTags.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.EXPORT_SHEET_PROPERTIES_AS_TAGS);
            this.checkRoomsToSpaces.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.EXPORT_ROOMS_TO_SPACES);
            this.checkIncludeRoomAreaMeasurements.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.INCLUDE_ROOM_AREA_MEASUREMENT);
            this.checkSubtractOpenings.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool(RevitConversionSettingsTab.SUBTRACT_OPENINGS);

            // Values 0 and 4 both select the current view, because SaveSettings writes 4 only when
            // child views are added and reads that state back from ADD_CHILD_VIEWS. Any other
            // value, such as 2, leaves the radio buttons and dependent controls in their designer
            // state.
            int whatToPlot = this.m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
            switch (whatToPlot)
            {
                // Each case sets the same enable states as the matching radio button's Click
                // handler, because setting Checked in code does not raise Click.
                case 0:
                case 4: //kRevitAddViewsForSheet
                    this.radioButtonCurrentView.Checked = true;
                    this.checkBoxAllSheetsAddViews.Enabled = false;
                    this.checkBoxAddChildViews.Enabled = true;
                    this.buttonSelectViewsSheets.Enabled = false;
                    break;
                case 1:
                    this.radioButtonAllSheets.Checked = true;
                    this.checkBoxAllSheetsAddViews.Enabled = true;
                    this.checkBoxAddChildViews.Enabled = false;
                    this.buttonSelectViewsSheets.Enabled = false;
                    break;
                case 3:
                    this.radioButtonSelectedViewsSheets.Checked = true;
                    this.buttonSelectViewsSheets.Enabled = true;
                    this.checkBoxAllSheetsAddViews.Enabled = false;
                    this.checkBoxAddChildViews.Enabled = false;
                    break;
            }

            this.checkBoxLineMerge.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
            // A true LineQuality means draft, so the two radio buttons are always set as
            // opposites.
            this.radioButtonDraft.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            this.radioButtonPrint.Checked = !(this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality"));

            //# Get Current DPI setting
            this.comboBoxRasterImageQuality.Items.Clear();
            // Clearing the text lets the check after the loop tell whether any list entry matched
            // the stored value.
            this.comboBoxRasterImageQuality.Text = ""; //# Image Quality
            // The stored value is trimmed so it matches list entries that differ only by
            // surrounding spaces. A null value stays null and matches no entry.
            string rasterImageQuality = this.m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            if (rasterImageQuality != null)
            {
                rasterImageQuality = rasterImageQuality.Trim();
            }
            string[] imageRes = null;
            // The resolution list may be stored as a string array or as a List of strings. Any
            // other type, or no value at all, leaves imageRes null.
            object obj = this.m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            if (obj is string[] arr)
            {
                imageRes = arr;
            }
            else if (obj is List<string> list)
            {
                imageRes = list.ToArray();
            }

            foreach (string res in imageRes)
            {
                this.comboBoxRasterImageQuality.Items.Add(res); //# Image Quality

                //# set default as current setting
                if (res.Trim() == rasterImageQuality)
                {
                    this.comboBoxRasterImageQuality.Text = res;
                }
            }

            // When no entry matched, the last entry is selected. buttonLineMergeAdvanced_Click
            // makes the same choice for the stored value -1, which is what SaveSettings writes
            // when the Default text is chosen.
            if (this.comboBoxRasterImageQuality.Text.Length == 0 && this.comboBoxRasterImageQuality.Items.Count > 0)
            {
                this.comboBoxRasterImageQuality.SelectedIndex = this.comboBoxRasterImageQuality.Items.Count - 1;
            }

            // The combo is a DropDownList, so setting Text picks an existing item with that text
            // rather than holding free text.
            this.comboBoxReduce3DContentDPI.Text = this.m_oPlugin.GlobalConversionSettings.GetString("Reduce3DContentDPI");
            this.checkBoxReduce3DContentDPI.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("Reduce3DContent");

            //# Enabled Logic
            this.comboBoxReduce3DContentDPI.Enabled = this.checkBoxReduce3DContentDPI.Checked;
            // The enable states are worked out after every Checked value is loaded. CheckedChanged
            // handlers may already have run during loading, but these lines set the final state.
            this.checkBoxViewResultsInPDFReader.Enabled = !this.checkBoxOnePDFPerPage.Checked;

            // For version numbers up to 2014, the three room options are disabled and unchecked,
            // so SaveSettings then writes false for all three keys.
            if (AConversionSettings.RevitVersionNumber > 2014)
            {
                this.checkIncludeRoomAreaMeasurements.Enabled = this.checkRoomsToSpaces.Checked;
                // Subtract openings is enabled only when room area is both checked and enabled,
                // and room area is enabled only when rooms to spaces is checked.
                this.checkSubtractOpenings.Enabled = (this.checkIncludeRoomAreaMeasurements.Checked && this.checkIncludeRoomAreaMeasurements.Enabled);
            }
            else
            {
                this.checkRoomsToSpaces.Enabled = false;
                this.checkIncludeRoomAreaMeasurements.Enabled = false;
                this.checkSubtractOpenings.Enabled = false;
                this.checkRoomsToSpaces.Checked = false;
                this.checkIncludeRoomAreaMeasurements.Checked = false;
                this.checkSubtractOpenings.Checked = false;
            }
        }

        /// <summary>
        /// Save the Revit Conversion Settings
        /// </summary>
        public override void SaveSettings()
        {
            // Logs entry to the method before any setting is written.
            PushbuttonPub.log.Log("Tab.RevitConversionSettingsTab.SaveSettings()", "Saving...");

            // SetString is passed bools here and ints for WhatToPlot, not only strings. The keys
            // must match those read in LoadSettings.
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.LAYOUT_AS_PAGE_LABEL, checkBoxUseLayoutName.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("TransferFileProperties", this.checkBoxFilePropertiesData.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.EXPORT_SHEET_PROPERTIES_AS_TAGS, this.checkBoxExportTags.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.EXPORT_ROOMS_TO_SPACES, this.checkRoomsToSpaces.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.INCLUDE_ROOM_AREA_MEASUREMENT, this.checkIncludeRoomAreaMeasurements.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.SUBTRACT_OPENINGS, this.checkSubtractOpenings.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("OpenInViewer", this.checkBoxViewResultsInPDFReader.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("PromptForFileName", this.checkBoxPromptForFileName.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs", this.checkBoxDeleteTemporaryPostscriptFiles.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.ONE_PDF_PER_PAGE, this.checkBoxOnePDFPerPage.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.ADD_VIEWS_FOR_SHEETS, this.checkBoxAllSheetsAddViews.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString(RevitConversionSettingsTab.ADD_CHILD_VIEWS, this.checkBoxAddChildViews.Checked);

            this.m_oPlugin.GlobalConversionSettings.SetString("LineQuality", this.radioButtonDraft.Checked);
            // The translated Default text is stored as -1. Any other entry is trimmed before it is
            // stored, so ' 300 ' is saved as '300'.
            if (this.comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", this.comboBoxRasterImageQuality.Text.Trim());
            }
            this.m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);

            // The current view is stored as 0 or 4 depending on the child views box, and
            // LoadSettings maps both values back to the current view radio button.
            if (this.radioButtonCurrentView.Checked)
            {
                if (this.checkBoxAddChildViews.Checked == false)
                {
                    this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 0); //kCurrentInfoTablesTitleBloc = 0x0
                }
                else
                {
                    this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 4); //kRevitAddViewsForSheet = 0x4
                }
            }
            else if (this.radioButtonAllSheets.Checked)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 1); //kSheets = 0x1
            }
            else
            {
                // Any state in which neither of the first two radio buttons is checked is stored
                // as 3, including the case where none is checked.
                this.m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 3); //kSelectedViewsSheets = 0x3
            }

            // Stored as the combo's displayed text, which after LocalizeTextContent is the
            // translated item text.
            this.m_oPlugin.GlobalConversionSettings.SetString("Reduce3DContentDPI", this.comboBoxReduce3DContentDPI.Text);
            this.m_oPlugin.GlobalConversionSettings.SetString("Reduce3DContent", this.checkBoxReduce3DContentDPI.Checked);
        }

        /// <summary>
        /// Handler for when the graphic is clicked
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void panelGraphic_Click(object sender, System.EventArgs e)
        {
            // Opens the localized link string through the shell, so the system's default handler
            // for it is used. Both the panel and the picture box are wired to this handler.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(CoreLoc.Translated.CompanyURL) { UseShellExecute = true });
        }

        /// <summary>
        /// Handler for when the Folder options buttons is clicked
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void buttonFolderOptions_Click(object sender, System.EventArgs e)
        {
            using FolderOptionsForm folderOptionsForm = new FolderOptionsForm(this.m_oPlugin.GlobalConversionSettings, RevitConversionSettingsTab.USE_LAST_PDF_FOLDER);
            // The form gets the shared settings object and the USE_LAST_PDF_FOLDER key, and is
            // shown modally with this tab as owner. The using declaration disposes it when the
            // method returns.
            folderOptionsForm.ShowDialog(this);
        }

        /// <summary>
        /// Handler for when the Line merge Advanced button is clicked
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void buttonLineMergeAdvanced_Click(object sender, System.EventArgs e)
        {
            //# Save current settings so that the new dialog box will be populated with the current settings
            this.m_oPlugin.GlobalConversionSettings.SetString("LineQuality", this.radioButtonDraft.Checked);
            // Applies the same rules as SaveSettings, except that the image text is stored without
            // trimming.
            if (this.comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", this.comboBoxRasterImageQuality.Text);
            }
            this.m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);

            // Built with the shared settings object, null data and a null file type list, and
            // shown without an owner, unlike the folder options form.
            AdvancedSettingsForm advancedSettingsForm = new AdvancedSettingsForm(this.m_oPlugin.GlobalConversionSettings, (AdvancedSettingsForm.AdvancedSettingsData)null, false, (List<SupportedFileType>)null);
            // The controls are refreshed from the settings only on OK. On any other result they
            // keep their current state, while the values written above stay in the settings
            // object.
            if (advancedSettingsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //# Load CheckBox States
                this.radioButtonDraft.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                this.radioButtonPrint.Checked = !(this.m_oPlugin.GlobalConversionSettings.GetBool("LineQuality"));
                this.checkBoxLineMerge.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

                // #Get Current DPI setting
                try
                {
                    // A stored -1 selects the last entry, matching LoadSettings when nothing
                    // matched. Any exception from reading or applying the value is caught and
                    // ignored, so the rest of the refresh stands.
                    string dpi = this.m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
                    if (dpi == "-1")
                    {
                        this.comboBoxRasterImageQuality.SelectedIndex = this.comboBoxRasterImageQuality.Items.Count - 1;
                    }
                    else
                    {
                        this.comboBoxRasterImageQuality.Text = dpi;
                    }
                }
                catch (Exception) { }
            }
            // Disposed by an explicit call, since this form is not declared in a using block.
            advancedSettingsForm.Dispose();
        }

        /// <summary>
        /// Reads one value from a per-user registry subkey whose path includes the brand's
        /// ProductYear. It returns an empty string when the subkey cannot be opened and pDefault
        /// when the value is absent. The cast expects the stored value to be a string.
        /// </summary>
        private string GetGlobalSetting(string pKey, string pDefault)
        {
            string strDir = "";
            IBBRegistryKey regSettings = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Revit");
            if (regSettings != null)
            {
                strDir = (string)regSettings.GetValue(pKey, pDefault);
                regSettings.Close();
            }

            return strDir;
        }

        private void SetGlobalSetting(string pKey, string pValue)
        {
            // Uses the same subkey path as GetGlobalSetting, so a value written here under a key
            // is read back there under the same key. The key is closed after the single write.
            IBBRegistryKey regSettings = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Revit");
            if (regSettings != null)
            {
                regSettings.SetValue(pKey, pValue);
                regSettings.Close();
            }
        }

        /// <summary>
        /// Each scope radio handler sets the same enable states as the matching case in
        /// LoadSettings, then calls ClearSelectedViews, so a change of scope always resets the
        /// plugin's selected views.
        /// </summary>
        private void radioButtonAllSheets_Click(object sender, System.EventArgs e)
        {
            this.checkBoxAllSheetsAddViews.Enabled = true;
            this.checkBoxAddChildViews.Enabled = false;
            this.buttonSelectViewsSheets.Enabled = false;
            this.m_oPlugin.ClearSelectedViews();
        }

        private void radioButtonCurrentView_Click(object sender, System.EventArgs e)
        {
            this.checkBoxAllSheetsAddViews.Enabled = false;
            this.checkBoxAddChildViews.Enabled = true;
            this.buttonSelectViewsSheets.Enabled = false;
            this.m_oPlugin.ClearSelectedViews();
        }

        private void radioButtonSelectedViewsSheets_Click(object sender, System.EventArgs e)
        {
            this.checkBoxAllSheetsAddViews.Enabled = false;
            this.checkBoxAddChildViews.Enabled = false;
            this.buttonSelectViewsSheets.Enabled = true;
            this.m_oPlugin.ClearSelectedViews();
        }

        /// <summary>
        /// Toggling either add-views option also calls ClearSelectedViews.
        /// </summary>
        private void checkBoxAddChildViews_Click(object sender, System.EventArgs e)
        {
            this.m_oPlugin.ClearSelectedViews();
        }

        private void checkBoxAllSheetsAddViews_Click(object sender, System.EventArgs e)
        {
            this.m_oPlugin.ClearSelectedViews();
        }

        private void buttonSelectViewsSheets_Click(object sender, System.EventArgs e)
        {
            // Opens the plugin's view selection dialog. LoadSettings and the radio handlers enable
            // this button only for the selected views and sheets choice.
            this.m_oPlugin.ShowSelectViewsDialog();
        }

        private void checkBoxReduce3DContentDPI_Click(object sender, System.EventArgs e)
        {
            // Wired to Click, not CheckedChanged, so setting Checked in LoadSettings does not run
            // it. LoadSettings sets the combo's Enabled state itself.
            CheckBox cb = (CheckBox)sender;
            this.comboBoxReduce3DContentDPI.Enabled = cb.Checked;
        }

        private void checkBoxOnePDFPerPage_CheckedChanged(object sender, System.EventArgs e)
        {
            // CheckedChanged also fires when LoadSettings sets Checked, so this also runs during
            // loading.
            this.checkBoxViewResultsInPDFReader.Enabled = !this.checkBoxOnePDFPerPage.Checked;
        }

        private void checkRoomsToSpaces_CheckedChanged(object sender, System.EventArgs e)
        {
            // For example, unchecking rooms to spaces disables both dependent boxes but keeps
            // their Checked values, and SaveSettings still writes those values.
            CheckBox cb = (CheckBox)sender;
            this.checkIncludeRoomAreaMeasurements.Enabled = cb.Checked;
            this.checkSubtractOpenings.Enabled = (cb.Checked && this.checkIncludeRoomAreaMeasurements.Checked);
        }

        private void checkIncludeRoomAreaMeasurements_CheckedChanged(object sender, System.EventArgs e)
        {
            // Enables subtract openings from the room area state alone.
            // checkRoomsToSpaces_CheckedChanged and LoadSettings apply the rule that combines both
            // boxes.
            CheckBox cb = (CheckBox)sender;
            this.checkSubtractOpenings.Enabled = cb.Checked;
        }
        #endregion

        #region Non-Public Methods
        #endregion

        #region Private Methods
        #endregion
    }
}
