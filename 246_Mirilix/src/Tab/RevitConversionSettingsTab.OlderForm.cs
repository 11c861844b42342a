/*
 * Builds the Revit conversion settings tab and moves values between its controls and
 * m_oPlugin.GlobalConversionSettings, the state every method here shares. LoadSettings copies
 * stored values into the controls, and the user then edits them. OnOk calls SaveSettings to write
 * the controls back and then calls Update. OnCancel calls Restore instead. The click and
 * CheckedChanged handlers keep dependent controls enabled or disabled: the what-to-plot radio
 * buttons, the rooms-to-spaces chain, and the reader option that one PDF per page turns off. The
 * line-merge button writes quality values into the shared settings before it opens the advanced
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tab
{
	/// <summary>
	/// Conversion settings tab.
	/// </summary>
	public class RevitConversionSettingsTab : ATabin
	{
		/// <summary>
		/// Keys into GlobalConversionSettings used by LoadSettings and SaveSettings. Changing a
		/// value changes which stored entry is read and written.
		/// </summary>
		public const string TRANSFER_HLINKS = "TransferHyperLinks";
		public const string LAYOUT_AS_PAGE_LABEL = "LayoutAsPageLabel";
		public const string EXPORT_SHEET_PROPERTIES_AS_TAGS = "PropertiesAsTags";
		public const string EXPORT_ROOMS_TO_SPACES = "TransferRoomsToSpaces";
		public const string INCLUDE_ROOM_AREA_MEASUREMENT = "TransferIncludeRoomArea";
		public const string SUBTRACT_OPENINGS = "TransferSubtractOpenings";
		public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
		public const string LAST_PDF_FOLDER = "LastPDFFolder";
		public const string ONE_PDF_PER_PAGE = "OnePDFPerPage";
		public const string ADD_VIEWS_FOR_SHEETS = "AddViewsForSheets";
		public const string ADD_CHILD_VIEWS = "AddChildViews";
		public const string REDUCE_3DCONTENT = "Reduce3DContent";
		public const string REDUCE_3DCONTENT_DPI = "Reduce3DContentDPI";
		private PictureBox pictureBoxGraphic;
		private GroupBox groupBoxGeneral;
		private Button buttonFolderOptions;
		private CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private CheckBox checkBoxViewResultsInPDFReader;
		private CheckBox checkBoxPromptForFileName;
		private Label label1;
		private Button buttonLineMergeAdvanced;
		private CheckBox checkBoxLineMerge;
		private Label labelLineVector;
		private GroupBox groupBoxPDFQuality;
		private Label labelRasterImage;
		private ComboBox comboBoxRasterImageQuality;
		private RadioButton radioButtonDraft;
		private RadioButton radioButtonPrint;
		private GroupBox groupBoxWhatToPlot;
		private GroupBox groupBoxTransferPaperSpaceHyperlinks;
		private CheckBox checkBoxUseLayoutName;
		private CheckBox checkBoxFilePropertiesData;
		private CheckBox checkRoomsToSpaces;
		private CheckBox checkIncludeRoomAreaMeasurements;
		private CheckBox checkSubtractOpenings;
		private RadioButton radioButtonCurrentView;
		private RadioButton radioButtonAllSheets;
		private CheckBox checkBoxAllSheetsAddViews;
		private CheckBox checkBoxAddChildViews;
		private RadioButton radioButtonSelectedViewsSheets;
		private Button buttonSelectViewsSheets;
		private ComboBox comboBoxReduce3DContentDPI;
		private CheckBox checkBoxReduce3DContentDPI;
		private CheckBox checkBoxOnePDFPerPage;
		private CheckBox checkBoxExportTags;
		private Panel panelGraphic;

		/// <summary>
		/// InitializeComponent must run before LocalizeTextContent, because localization writes
		/// into the controls and combo items it creates. The logo must be set before LoadSettings,
		/// which divides by the image's width.
		/// </summary>
		public RevitConversionSettingsTab()
			: base()
		{
			InitializeComponent();
			LocalizeTextContent();
			HelpContextID = 40;
			pictureBoxGraphic.Image = (Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
		}

		/// <summary>
		/// Replaces the designer texts with translated strings.
		/// </summary>
		private void LocalizeTextContent()
		{
			Caption = CoreLoc.Translated.GroupBox1;
			buttonSelectViewsSheets.Text = CoreLoc.Translated.ButtonSelectViewsSheets;
			buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
			buttonLineMergeAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
			checkBoxAddChildViews.Text = CoreLoc.Translated.CheckBoxAllSheetsAddViews;
			checkBoxAllSheetsAddViews.Text = CoreLoc.Translated.CheckBoxAllSheetsAddViews;
			checkBoxExportTags.Text = CoreLoc.Translated.CheckBoxExportTags;
			checkBoxFilePropertiesData.Text = CoreLoc.Translated.StrFilePropertiesCaption;
			checkBoxOnePDFPerPage.Text = CoreLoc.Translated.CheckBoxOnePDFPerPage;
			checkBoxReduce3DContentDPI.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
			checkBoxUseLayoutName.Text = CoreLoc.Translated.CheckBoxSheetNameAsPageLabel;
			checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
			checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
			checkBoxPromptForFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
			checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
			checkIncludeRoomAreaMeasurements.Text = CoreLoc.Translated.CheckIncludeRoomAreaMeasurements;
			checkRoomsToSpaces.Text = CoreLoc.Translated.CheckRoomsToSpaces;
			checkSubtractOpenings.Text = CoreLoc.Translated.CheckSubtractOpenings;
			// The items are replaced by index, so this relies on the four entries
			// InitializeComponent adds. With fewer entries these assignments throw
			// ArgumentOutOfRangeException.
			comboBoxReduce3DContentDPI.Items[0] = (object)CoreLoc.Translated.ComboBoxReduce3DContentDPIItems;
			comboBoxReduce3DContentDPI.Items[1] = (object)CoreLoc.Translated.ComboBoxReduce3DContentDPIItems1;
			comboBoxReduce3DContentDPI.Items[2] = (object)CoreLoc.Translated.ComboBoxReduce3DContentDPIItems2;
			comboBoxReduce3DContentDPI.Items[3] = (object)CoreLoc.Translated.ComboBoxReduce3DContentDPIItems3;
			radioButtonAllSheets.Text = CoreLoc.Translated.RadioButtonAllSheets_RevitConversionSettingsTab;
			radioButtonCurrentView.Text = CoreLoc.Translated.RadioButtonCurrentView;
			radioButtonSelectedViewsSheets.Text = CoreLoc.Translated.RadioButtonSelectedViewsSheets;
			radioButtonDraft.Text = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
			radioButtonPrint.Text = CoreLoc.Translated.RadioButtonPrint;
			groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
			groupBoxPDFQuality.Text = CoreLoc.Translated.GroupBoxPDFQuality_AcadConversionSettingsTab;
			groupBoxTransferPaperSpaceHyperlinks.Text = CoreLoc.Translated.MsgProcessTransferData;
			groupBoxWhatToPlot.Text = CoreLoc.Translated.GroupBoxWhatToPlot_AcadConversionSettingsTab;
			label1.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
			labelLineVector.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
			labelRasterImage.Text = CoreLoc.Translated.LabelImage;
		}

		public override void OnOk(object sender, EventArgs e)
		{
			// The null-conditional calls let saving go ahead when no worker or analytics object is
			// available.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.RevitPlugin, "SaveSettings");
			// SaveSettings must come first so that Update sees the values just written from the
			// controls.
			SaveSettings();
			m_oPlugin.GlobalConversionSettings.Update();
		}

		public override void OnCancel(object sender, EventArgs e)
		{
			// Values already written into GlobalConversionSettings before OK, such as those from
			// the line-merge advanced button, reach Restore here rather than Update.
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		/// <summary>
		/// Required member for GUI design.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevitConversionSettingsTab));
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxOnePDFPerPage = new System.Windows.Forms.CheckBox();
			this.buttonFolderOptions = new System.Windows.Forms.Button();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.labelLineVector = new System.Windows.Forms.Label();
			this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
			this.comboBoxReduce3DContentDPI = new System.Windows.Forms.ComboBox();
			this.checkBoxReduce3DContentDPI = new System.Windows.Forms.CheckBox();
			this.labelRasterImage = new System.Windows.Forms.Label();
			this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
			this.buttonSelectViewsSheets = new System.Windows.Forms.Button();
			this.radioButtonSelectedViewsSheets = new System.Windows.Forms.RadioButton();
			this.checkBoxAddChildViews = new System.Windows.Forms.CheckBox();
			this.checkBoxAllSheetsAddViews = new System.Windows.Forms.CheckBox();
			this.radioButtonAllSheets = new System.Windows.Forms.RadioButton();
			this.radioButtonCurrentView = new System.Windows.Forms.RadioButton();
			this.groupBoxTransferPaperSpaceHyperlinks = new System.Windows.Forms.GroupBox();
			this.checkBoxExportTags = new System.Windows.Forms.CheckBox();
			this.checkBoxFilePropertiesData = new System.Windows.Forms.CheckBox();
			this.checkBoxUseLayoutName = new System.Windows.Forms.CheckBox();
			this.checkRoomsToSpaces = new System.Windows.Forms.CheckBox();
			this.checkIncludeRoomAreaMeasurements = new System.Windows.Forms.CheckBox();
			this.checkSubtractOpenings = new System.Windows.Forms.CheckBox();
			this.panelGraphic.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxPDFQuality.SuspendLayout();
			this.groupBoxWhatToPlot.SuspendLayout();
			this.groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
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
			this.pictureBoxGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxOnePDFPerPage);
			this.groupBoxGeneral.Controls.Add(this.buttonFolderOptions);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
			this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
			resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.TabStop = false;
			// 
			// checkBoxOnePDFPerPage
			// 
			resources.ApplyResources(this.checkBoxOnePDFPerPage, "checkBoxOnePDFPerPage");
			this.checkBoxOnePDFPerPage.Name = "checkBoxOnePDFPerPage";
			this.checkBoxOnePDFPerPage.CheckedChanged += new System.EventHandler(this.checkBoxOnePDFPerPage_CheckedChanged);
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
			// groupBoxPDFQuality
			// 
			this.groupBoxPDFQuality.Controls.Add(this.comboBoxReduce3DContentDPI);
			this.groupBoxPDFQuality.Controls.Add(this.checkBoxReduce3DContentDPI);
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
			// comboBoxReduce3DContentDPI
			// 
			this.comboBoxReduce3DContentDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxReduce3DContentDPI, "comboBoxReduce3DContentDPI");
			this.comboBoxReduce3DContentDPI.Items.AddRange(new object[] {
            "comboBoxReduce3DContentDPI.Items",
            "comboBoxReduce3DContentDPI.Items1",
            "comboBoxReduce3DContentDPI.Items2",
            "comboBoxReduce3DContentDPI.Items3"});
			this.comboBoxReduce3DContentDPI.Name = "comboBoxReduce3DContentDPI";
			// 
			// checkBoxReduce3DContentDPI
			// 
			this.checkBoxReduce3DContentDPI.Checked = true;
			this.checkBoxReduce3DContentDPI.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBoxReduce3DContentDPI, "checkBoxReduce3DContentDPI");
			this.checkBoxReduce3DContentDPI.Name = "checkBoxReduce3DContentDPI";
			this.checkBoxReduce3DContentDPI.Click += new System.EventHandler(this.checkBoxReduce3DContentDPI_Click);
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
			// groupBoxWhatToPlot
			// 
			this.groupBoxWhatToPlot.Controls.Add(this.buttonSelectViewsSheets);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonSelectedViewsSheets);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxAddChildViews);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxAllSheetsAddViews);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllSheets);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentView);
			resources.ApplyResources(this.groupBoxWhatToPlot, "groupBoxWhatToPlot");
			this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
			this.groupBoxWhatToPlot.TabStop = false;
			// 
			// buttonSelectViewsSheets
			// 
			resources.ApplyResources(this.buttonSelectViewsSheets, "buttonSelectViewsSheets");
			this.buttonSelectViewsSheets.Name = "buttonSelectViewsSheets";
			this.buttonSelectViewsSheets.UseVisualStyleBackColor = true;
			this.buttonSelectViewsSheets.Click += new System.EventHandler(this.buttonSelectViewsSheets_Click);
			// 
			// radioButtonSelectedViewsSheets
			// 
			resources.ApplyResources(this.radioButtonSelectedViewsSheets, "radioButtonSelectedViewsSheets");
			this.radioButtonSelectedViewsSheets.Name = "radioButtonSelectedViewsSheets";
			this.radioButtonSelectedViewsSheets.Click += new System.EventHandler(this.radioButtonSelectedViewsSheets_Click);
			// 
			// checkBoxAddChildViews
			// 
			resources.ApplyResources(this.checkBoxAddChildViews, "checkBoxAddChildViews");
			this.checkBoxAddChildViews.Name = "checkBoxAddChildViews";
			this.checkBoxAddChildViews.Click += new System.EventHandler(this.checkBoxAddChildViews_Click);
			// 
			// checkBoxAllSheetsAddViews
			// 
			resources.ApplyResources(this.checkBoxAllSheetsAddViews, "checkBoxAllSheetsAddViews");
			this.checkBoxAllSheetsAddViews.Name = "checkBoxAllSheetsAddViews";
			this.checkBoxAllSheetsAddViews.Click += new System.EventHandler(this.checkBoxAllSheetsAddViews_Click);
			// 
			// radioButtonAllSheets
			// 
			resources.ApplyResources(this.radioButtonAllSheets, "radioButtonAllSheets");
			this.radioButtonAllSheets.Name = "radioButtonAllSheets";
			this.radioButtonAllSheets.Click += new System.EventHandler(this.radioButtonAllSheets_Click);
			// 
			// radioButtonCurrentView
			// 
			resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
			this.radioButtonCurrentView.Name = "radioButtonCurrentView";
			this.radioButtonCurrentView.Click += new System.EventHandler(this.radioButtonCurrentView_Click);
			// 
			// groupBoxTransferPaperSpaceHyperlinks
			// 
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxExportTags);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxFilePropertiesData);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxUseLayoutName);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkRoomsToSpaces);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkIncludeRoomAreaMeasurements);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkSubtractOpenings);
			resources.ApplyResources(this.groupBoxTransferPaperSpaceHyperlinks, "groupBoxTransferPaperSpaceHyperlinks");
			this.groupBoxTransferPaperSpaceHyperlinks.Name = "groupBoxTransferPaperSpaceHyperlinks";
			this.groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
			// 
			// checkBoxExportTags
			// 
			resources.ApplyResources(this.checkBoxExportTags, "checkBoxExportTags");
			this.checkBoxExportTags.Name = "checkBoxExportTags";
			this.checkBoxExportTags.UseVisualStyleBackColor = true;
			// 
			// checkBoxFilePropertiesData
			// 
			resources.ApplyResources(this.checkBoxFilePropertiesData, "checkBoxFilePropertiesData");
			this.checkBoxFilePropertiesData.Name = "checkBoxFilePropertiesData";
			// 
			// checkBoxUseLayoutName
			// 
			resources.ApplyResources(this.checkBoxUseLayoutName, "checkBoxUseLayoutName");
			this.checkBoxUseLayoutName.Name = "checkBoxUseLayoutName";
			this.checkBoxUseLayoutName.UseVisualStyleBackColor = true;
			// 
			// checkRoomsToSpaces
			// 
			resources.ApplyResources(this.checkRoomsToSpaces, "checkRoomsToSpaces");
			this.checkRoomsToSpaces.Name = "checkRoomsToSpaces";
			this.checkRoomsToSpaces.UseVisualStyleBackColor = true;
			this.checkRoomsToSpaces.CheckedChanged += new System.EventHandler(this.checkRoomsToSpaces_CheckedChanged);
			// 
			// checkIncludeRoomAreaMeasurements
			// 
			resources.ApplyResources(this.checkIncludeRoomAreaMeasurements, "checkIncludeRoomAreaMeasurements");
			this.checkIncludeRoomAreaMeasurements.Name = "checkIncludeRoomAreaMeasurements";
			this.checkIncludeRoomAreaMeasurements.UseVisualStyleBackColor = true;
			this.checkIncludeRoomAreaMeasurements.CheckedChanged += new System.EventHandler(this.checkIncludeRoomAreaMeasurements_CheckedChanged);
			// 
			// checkSubtractOpenings
			// 
			resources.ApplyResources(this.checkSubtractOpenings, "checkSubtractOpenings");
			this.checkSubtractOpenings.Name = "checkSubtractOpenings";
			this.checkSubtractOpenings.UseVisualStyleBackColor = true;
			// 
			// RevitConversionSettingsTab
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxGeneral);
			this.Controls.Add(this.groupBoxPDFQuality);
			this.Controls.Add(this.groupBoxWhatToPlot);
			this.Controls.Add(this.groupBoxTransferPaperSpaceHyperlinks);
			this.Controls.Add(this.panelGraphic);
			this.Name = "RevitConversionSettingsTab";
			this.panelGraphic.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxPDFQuality.ResumeLayout(false);
			this.groupBoxWhatToPlot.ResumeLayout(false);
			this.groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Loads the settings from the plugin's registry.
		/// </summary>
		public override void LoadSettings()
		{
			PushbuttonPub.log.Log("Tab.RevitConversionSettingsTab.LoadSettings()", "Loading...");

			// The float cast avoids integer division. For example, a 400×100 image gives 100/400f
			// = 0.25, so a 200-pixel-wide box becomes 50 high. Without the cast the ratio would be
			// 0 and the height 0.
			float xyScaleRatio = pictureBoxGraphic.Image.Height / (float)pictureBoxGraphic.Image.Width;
			pictureBoxGraphic.Height = (int)(pictureBoxGraphic.Width * xyScaleRatio);

			checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool("OpenInViewer");
			checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool("PromptForFileName");
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");

			checkBoxOnePDFPerPage.Checked = m_oPlugin.GlobalConversionSettings.GetBool(ONE_PDF_PER_PAGE);
			checkBoxAllSheetsAddViews.Checked = m_oPlugin.GlobalConversionSettings.GetBool(ADD_VIEWS_FOR_SHEETS);
			checkBoxAddChildViews.Checked = m_oPlugin.GlobalConversionSettings.GetBool(ADD_CHILD_VIEWS);
			checkBoxFilePropertiesData.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties");
			checkBoxUseLayoutName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(LAYOUT_AS_PAGE_LABEL);

			checkBoxExportTags.Checked = m_oPlugin.GlobalConversionSettings.GetBool(EXPORT_SHEET_PROPERTIES_AS_TAGS);
			checkRoomsToSpaces.Checked = m_oPlugin.GlobalConversionSettings.GetBool(EXPORT_ROOMS_TO_SPACES);
			checkIncludeRoomAreaMeasurements.Checked = m_oPlugin.GlobalConversionSettings.GetBool(INCLUDE_ROOM_AREA_MEASUREMENT);
			checkSubtractOpenings.Checked = m_oPlugin.GlobalConversionSettings.GetBool(SUBTRACT_OPENINGS);

			// What to plot.
			int iDirective = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			// Stored codes are 0 for current view, 4 for current view plus child views, 1 for all
			// sheets and 3 for selected views. Any other value leaves the radio buttons and enable
			// states unchanged.
			switch (iDirective)
			{
				// Current view.
				case 0:
				// Both 0 and 4 select the current view. The child-views checkbox itself comes from
				// ADD_CHILD_VIEWS above, and SaveSettings derives 0 or 4 from it.
				case 4:
					// These enable states must match the matching radio click handler below.
					radioButtonCurrentView.Checked = true;
					checkBoxAllSheetsAddViews.Enabled = false;
					checkBoxAddChildViews.Enabled = true;
					buttonSelectViewsSheets.Enabled = false;
					break;
				// All sheets.
				case 1:
					radioButtonAllSheets.Checked = true;
					checkBoxAllSheetsAddViews.Enabled = true;
					checkBoxAddChildViews.Enabled = false;
					buttonSelectViewsSheets.Enabled = false;
					break;
				// Selected views and sheets.
				case 3:
					radioButtonSelectedViewsSheets.Checked = true;
					buttonSelectViewsSheets.Enabled = true;
					checkBoxAllSheetsAddViews.Enabled = false;
					checkBoxAddChildViews.Enabled = false;
					break;
			}

			// PDF Quality.
			checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
			// A true LineQuality means draft, so the two radio buttons always get opposite values.
			radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");

			// Fill the DPI droplist
			comboBoxRasterImageQuality.Items.Clear();
			// Clearing first stops repeated loads from adding duplicate entries.
			comboBoxRasterImageQuality.Text = "";
			string sDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
			// Both sides are trimmed before comparing. For example, a stored " 300 " matches a
			// list entry "300 ", and the untrimmed entry is shown so that it equals the item's own
			// text.
			if (sDPI != null) sDPI = sDPI.Trim();
			string[] sResolutionList = null;
			// The setting must hold a string[] or a List<string>. Any other value leaves
			// sResolutionList null, and the foreach below then throws NullReferenceException.
			object o = m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
			if (o is string[])
			{
				sResolutionList = (string[])o;
			}
			else if (o is List<string>)
			{
				sResolutionList = ((List<string>)o).ToArray();
			}

			foreach (string sResolution in sResolutionList)
			{
				comboBoxRasterImageQuality.Items.Add(sResolution);
				if (sResolution.Trim() == sDPI)
					comboBoxRasterImageQuality.Text = sResolution;
			}

			// When no entry matched, the last entry is selected. This is the same choice the
			// advanced-settings handler makes for the "-1" value.
			if (comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0)
				comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;

			// SaveSettings stores the displayed item text, so stored values are the translated
			// texts written by LocalizeTextContent.
			comboBoxReduce3DContentDPI.Text = m_oPlugin.GlobalConversionSettings.GetString(REDUCE_3DCONTENT_DPI);
			checkBoxReduce3DContentDPI.Checked = m_oPlugin.GlobalConversionSettings.GetBool(REDUCE_3DCONTENT);
			// Setting Checked in code does not raise Click, so the combo's enabled state has to be
			// set here as well as in checkBoxReduce3DContentDPI_Click.
			comboBoxReduce3DContentDPI.Enabled = checkBoxReduce3DContentDPI.Checked;

			// CheckedChanged fires only when the value actually changes, so this repeats the
			// handler's rule for a value loaded equal to the current one.
			checkBoxViewResultsInPDFReader.Enabled = !checkBoxOnePDFPerPage.Checked;

			// At version 2014 or below, all three room options are disabled and cleared, so
			// SaveSettings then stores false for each.
			if (AConversionSettings.RevitVersionNumber > 2014)
			{
				// The handlers raised by the Checked assignments above can leave the chain
				// inconsistent. For example, with rooms false and area true, the area handler
				// enables subtract openings. These two lines then disable area and recompute
				// subtract as true && false = false.
				checkIncludeRoomAreaMeasurements.Enabled = checkRoomsToSpaces.Checked;
				checkSubtractOpenings.Enabled = checkIncludeRoomAreaMeasurements.Checked && checkIncludeRoomAreaMeasurements.Enabled;
			}
			else
			{
				checkRoomsToSpaces.Enabled = false;
				checkIncludeRoomAreaMeasurements.Enabled = false;
				checkSubtractOpenings.Enabled = false;

				checkRoomsToSpaces.Checked = false;
				checkIncludeRoomAreaMeasurements.Checked = false;
				checkSubtractOpenings.Checked = false;
			}
		}

		/// <summary>
		/// Saves the settings from controls to the plugin's registry.
		/// </summary>
		public override void SaveSettings()
		{
			// SetString is called with bools, ints and strings alike. Disabled controls are saved
			// with whatever Checked value they hold.
			PushbuttonPub.log.Log("Tab.RevitConversionSettingsTab.SaveSettings()", "Saving...");

			// PDF Options
			m_oPlugin.GlobalConversionSettings.SetString(LAYOUT_AS_PAGE_LABEL, checkBoxUseLayoutName.Checked);

			// Sheet transfer properties as file properties
			m_oPlugin.GlobalConversionSettings.SetString("TransferFileProperties", checkBoxFilePropertiesData.Checked);

			// Export Tags
			m_oPlugin.GlobalConversionSettings.SetString(EXPORT_SHEET_PROPERTIES_AS_TAGS, checkBoxExportTags.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(EXPORT_ROOMS_TO_SPACES, checkRoomsToSpaces.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(INCLUDE_ROOM_AREA_MEASUREMENT, checkIncludeRoomAreaMeasurements.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(SUBTRACT_OPENINGS, checkSubtractOpenings.Checked);

			m_oPlugin.GlobalConversionSettings.SetString("OpenInViewer", checkBoxViewResultsInPDFReader.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("PromptForFileName", checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs", checkBoxDeleteTemporaryPostscriptFiles.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(ONE_PDF_PER_PAGE, checkBoxOnePDFPerPage.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(ADD_VIEWS_FOR_SHEETS, checkBoxAllSheetsAddViews.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(ADD_CHILD_VIEWS, checkBoxAddChildViews.Checked);

			// PDF Quality.
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
			// The translated Default entry is stored as the sentinel "-1", which the
			// advanced-settings handler maps back to the last list entry.
			if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text.Trim());
			}

			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);

			// What to plot.
			if (radioButtonCurrentView.Checked)
			{
				// For example, current view with child views checked stores 4, and without them
				// stores 0. Code 2 is never written here.
				if (!checkBoxAddChildViews.Checked)
					m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 0); // Current view
				else
					m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 4); // Current view and children views.
			}
			else if (radioButtonAllSheets.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 1);
			}
			else // Views and sheets selected by user
			{
				// This branch also covers the case where no radio button is checked, which is then
				// stored as 3.
				m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 3);
			}

			// Optional DPI and "Reduce3DContent" settings
			m_oPlugin.GlobalConversionSettings.SetString(REDUCE_3DCONTENT_DPI, comboBoxReduce3DContentDPI.Text);
			m_oPlugin.GlobalConversionSettings.SetString(REDUCE_3DCONTENT, checkBoxReduce3DContentDPI.Checked);
		}

		private void panelGraphic_Click(object sender, EventArgs e)
		{
			// Both the panel and the picture box have their Click wired here in
			// InitializeComponent.
			System.Diagnostics.Process.Start(CoreLoc.Translated.CompanyURL);
		}

		private void buttonFolderOptions_Click(object sender, EventArgs e)
		{
			// The dialog gets the shared settings object and the USE_LAST_PDF_FOLDER key. It is
			// disposed explicitly because ShowDialog does not dispose the form.
			FolderOptionsForm optionsForm = new FolderOptionsForm(m_oPlugin.GlobalConversionSettings, USE_LAST_PDF_FOLDER);
			optionsForm.ShowDialog(this);
			optionsForm.Dispose();
		}

		private void buttonLineMergeAdvanced_Click(object sender, EventArgs e)
		{
			// The tab's current quality choices are written first so the advanced dialog starts
			// from them. They stay in GlobalConversionSettings even if the dialog is cancelled,
			// until OnOk or OnCancel runs.
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
			if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
			}
			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);

			AdvancedSettingsForm advancedSettingsForm = new AdvancedSettingsForm(
				m_oPlugin.GlobalConversionSettings,
				null,
				false,
				null);

			// The controls are refreshed from the settings only when the dialog returns OK.
			if (advancedSettingsForm.ShowDialog() == DialogResult.OK)
			{
				// Update the controls
				radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
				// Any exception while reselecting the resolution is ignored, and the combo keeps
				// its previous state.
				try
				{
					string resolutionKey = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
					// "-1" is the Default sentinel written by SaveSettings and above. It maps to
					// the last entry, matching LoadSettings' fallback.
					if (resolutionKey == "-1")
					{
						comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
					}
					else
					{
						comboBoxRasterImageQuality.Text = resolutionKey;
					}
				}
				catch (Exception)
				{
				}
			}
			// The dialog is disposed whatever result it returned.
			advancedSettingsForm.Dispose();
		}

		private string GetGlobalSetting(string pKey, string pDefault)
		{
			string ret = "";
			// The path includes the brand's ProductYear, so each product year reads its own
			// subkey.
			IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Revit");
			// When the subkey can't be opened, the method returns the empty string rather than
			// pDefault.
			if (key != null)
			{
				// The cast throws InvalidCastException if the stored value is not a string.
				ret = (string)key.GetValue(pKey, pDefault);
				key.Close();
			}
			return ret;
		}

		private void SetGlobalSetting(string pKey, string pValue)
		{
			// CreateSubKey is used so that the same path used by GetGlobalSetting exists before
			// writing.
			IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Revit");
			if (key != null)
			{
				key.SetValue(pKey, pValue);
				key.Close();
			}
		}

		private void radioButtonAllSheets_Click(object sender, EventArgs e)
		{
			checkBoxAllSheetsAddViews.Enabled = true;
			checkBoxAddChildViews.Enabled = false;
			buttonSelectViewsSheets.Enabled = false;
			// Every change of plotting scope calls ClearSelectedViews on the plugin.
			m_oPlugin.ClearSelectedViews();
		}

		private void radioButtonCurrentView_Click(object sender, EventArgs e)
		{
			// These enable states mirror case 0 and case 4 of LoadSettings.
			checkBoxAllSheetsAddViews.Enabled = false;
			checkBoxAddChildViews.Enabled = true;
			buttonSelectViewsSheets.Enabled = false;
			m_oPlugin.ClearSelectedViews();
		}

		private void radioButtonSelectedViewsSheets_Click(object sender, EventArgs e)
		{
			// Only this mode enables the select button, matching case 3 of LoadSettings.
			checkBoxAllSheetsAddViews.Enabled = false;
			checkBoxAddChildViews.Enabled = false;
			buttonSelectViewsSheets.Enabled = true;
			m_oPlugin.ClearSelectedViews();
		}

		private void checkBoxAddChildViews_Click(object sender, EventArgs e)
		{
			// Toggling the child-views option also clears the plugin's selected views.
			m_oPlugin.ClearSelectedViews();
		}

		private void checkBoxAllSheetsAddViews_Click(object sender, EventArgs e)
		{
			m_oPlugin.ClearSelectedViews();
		}

		private void buttonSelectViewsSheets_Click(object sender, EventArgs e)
		{
			// The button is enabled only while the selected-views radio button is checked.
			m_oPlugin.ShowSelectViewsDialog();
		}

		private void checkBoxReduce3DContentDPI_Click(object sender, EventArgs e)
		{
			// Click is raised after a user click has toggled Checked, so this reads the new state.
			CheckBox checkbox = (CheckBox)sender;
			comboBoxReduce3DContentDPI.Enabled = checkbox.Checked;
		}

		private void checkBoxOnePDFPerPage_CheckedChanged(object sender, EventArgs e)
		{
			// Same rule as the one LoadSettings applies. This handler also fires when LoadSettings
			// changes Checked.
			checkBoxViewResultsInPDFReader.Enabled = !checkBoxOnePDFPerPage.Checked;
		}

		private void checkRoomsToSpaces_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkbox = (CheckBox)sender;
			checkIncludeRoomAreaMeasurements.Enabled = checkbox.Checked;
			// Subtract openings needs both boxes checked. For example, unchecking rooms disables
			// area measurement and subtract openings but keeps their Checked values, which
			// SaveSettings still stores.
			checkSubtractOpenings.Enabled = checkbox.Checked && checkIncludeRoomAreaMeasurements.Checked;
		}

		private void checkIncludeRoomAreaMeasurements_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkbox = (CheckBox)sender;
			// This handler does not look at the rooms checkbox. During LoadSettings it can
			// therefore enable subtract openings while rooms is unchecked, which the recompute at
			// the end of LoadSettings corrects.
			checkSubtractOpenings.Enabled = checkbox.Checked;
		}
	}
}
