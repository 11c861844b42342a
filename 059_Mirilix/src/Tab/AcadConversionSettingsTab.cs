/*
 * A settings tab that moves the conversion options between the plugin's GlobalConversionSettings
 * store and a set of check boxes, radio buttons and a resolution combo. LoadSettings copies stored
 * values into the controls, SaveSettings writes them back, and OnOk calls SaveSettings before
 * committing with Update, while OnCancel only calls Restore. The Configure, Folder Options and
 * line-merge Advanced buttons open dialogs that read and write the same store directly, without
 * going through SaveSettings. A per-user registry value controls whether a warning is shown when
 * block attribute transfer is switched on, and m_bLoadingSettings keeps that warning from firing
 * while LoadSettings fills the controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tab
{
	public class AcadConversionSettingsTab : ATabin
	{
		/// <summary>
		/// Key names for GlobalConversionSettings. Several other keys ("LineQuality",
		/// "ImageResDPI", "LineMergeOn") are written as literals below, and the literals passed by
		/// the Configure and Folder Options handlers match the values of the constants here.
		/// </summary>
		public const string TRANS_HLINKS = "TransferHyperLinks";

		public const string TRANS_ATTRIBUTES = "TransferAttributes";

		public const string TRANS_CUSTPROPS = "TransferCustProps";

		public const string TRANS_SHX_FONTS = "TransferSHXFonts";

		public const string LAYOUT_AS_PAGE_LABEL = "LayoutAsPageLabel";

		public const string OPEN_IN_VIEWER = "OpenInViewer";

		public const string WHAT_TO_PLOT = "WhatToPlot";

		public const string PROMPT_FILENAME = "PromptForFileName";

		public const string DELETE_PS = "DeleteTargetPs";

		public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";

		public const string LAST_PDF_FOLDER = "LastPDFFolder";

		public const string INCLUDE_MODEL = "IncludeModel";

		public const string FILE_NAME_ONLY = "FileNameOnly";

		public const string APPEND_LAYOUT_NAME = "AppendLayoutName";

		public const string LAYOUT_NAME_ONLY = "LayoutNameOnly";

		public const string PLOT_IN_ALPHABETICAL_ORDER = "AlphabeticalOrder";

		public const string DELIMITER = "Delimiter";

		public const string VERSION = "Version";

		private System.ComponentModel.Container components;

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
		/// True only while LoadSettings is assigning control states, so
		/// checkBoxTransferBlockAttributeData_CheckedChanged can tell a programmatic change from a
		/// user click.
		/// </summary>
		private bool m_bLoadingSettings;

		/// <summary>
		/// InitializeComponent must run first because it creates every control that
		/// LocalizeTextContent writes to. The two Text assignments after localization replace what
		/// LocalizeTextContent set for those controls. The logo image set here is later read by
		/// LoadSettings to compute an aspect ratio.
		/// </summary>
		public AcadConversionSettingsTab()
		{
			InitializeComponent();
			LocalizeTextContent();
			HelpContextID = 40;
			m_bLoadingSettings = false;
			pictureBoxGraphic.Image = (Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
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

		/// <summary>
		/// Control values are copied into the store first, and only then does Update commit the
		/// store.
		/// </summary>
		public override void OnOk(object sender, EventArgs e)
		{
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Plugin, "SaveSettings");
			SaveSettings();
			m_oPlugin.GlobalConversionSettings.Update();
		}

		/// <summary>
		/// Only Restore is called, so control states are not written. Values that the dialog
		/// buttons already wrote straight into the store are left to Restore.
		/// </summary>
		public override void OnCancel(object sender, EventArgs e)
		{
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		public override void OnHelp(object sender, EventArgs e)
		{
		}

		public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
		{
		}

		/// <summary>
		/// "ImageResolutionList" may be held either as a string array or as a List&lt;string&gt;. A
		/// string[] reports the type name "String[]", while a List&lt;string&gt; reports "List`1",
		/// so the Contains("String") test chooses the array branch. Every entry is added, and an
		/// entry becomes the combo text when its trimmed form equals resolution. For example, list
		/// {" 150", "300"} with resolution "150" selects " 150". If several entries match, the last
		/// one wins, and a null resolution matches nothing.
		/// </summary>
		private void UpdateComboBoxRasterImageQuality(string resolution)
		{
			object obj = m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
			if (obj.GetType().Name.Contains("String"))
			{
				string[] resolutions = (string[])m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
				foreach (string text in resolutions)
				{
					comboBoxRasterImageQuality.Items.Add(text);
					if (text.Trim() == resolution)
					{
						comboBoxRasterImageQuality.Text = text;
					}
				}
			}
			else
			{
				List<string> list = (List<string>)m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
				foreach (string item in list)
				{
					comboBoxRasterImageQuality.Items.Add(item);
					if (item.Trim() == resolution)
					{
						comboBoxRasterImageQuality.Text = item;
					}
				}
			}
		}

		/// <summary>
		/// UpdateDisplayForUnsupportedFeatures runs first because it may force TRANS_SHX_FONTS to
		/// false in the store before that key is read into checkBoxSHXText below.
		/// </summary>
		public override void LoadSettings()
		{
			UpdateDisplayForUnsupportedFeatures();
			// Keeps the logo's proportions at the current width. For example, a 400x100 image in a
			// 200-wide box gets a height of 200 * 0.25 = 50.
			float aspectRatio = (float)pictureBoxGraphic.Image.Height / (float)pictureBoxGraphic.Image.Width;
			pictureBoxGraphic.Height = (int)((float)pictureBoxGraphic.Width * aspectRatio);
			// Must be set before any Checked assignment, otherwise loading a true TRANS_ATTRIBUTES
			// value would show the block attribute warning.
			m_bLoadingSettings = true;
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.LoadSettings()", "Loading...");
			checkBoxHLinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_HLINKS);
			checkBoxTransferBlockAttributeData.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_ATTRIBUTES);
			checkBoxTransferCustProps.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_CUSTPROPS);
			checkBoxUseLayoutName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(LAYOUT_AS_PAGE_LABEL);
			checkBoxSHXText.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_SHX_FONTS);
			checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);
			// 0 selects the current tab, 1 all layout tabs and 2 all model views. Any other value
			// leaves all three radio buttons as they were.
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
			// A stored true for "LineQuality" means Draft and false means Print, so exactly one of
			// the pair is checked.
			radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);
			checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
			// The combo is emptied before it is refilled so that repeated loads do not duplicate
			// entries.
			comboBoxRasterImageQuality.Items.Clear();
			comboBoxRasterImageQuality.Text = "";
			string text = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
			if (text != null)
			{
				text = text.Trim();
			}

			UpdateComboBoxRasterImageQuality(text);
			// When no entry matched the stored DPI (for example a null value or "-1"), the last
			// entry is selected. The Advanced button handler selects the last entry for "-1" in
			// the same way.
			if (comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0)
			{
				comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
			}

			// The custom properties box is hidden when VERSION is 15. SaveSettings still writes
			// its Checked state.
			checkBoxTransferCustProps.Visible = m_oPlugin.GlobalConversionSettings.GetInt(VERSION) != 15;
			m_bLoadingSettings = false;
		}

		/// <summary>
		/// Matching is by substring, so "16.2" hits the first branch and "17.05" hits the second.
		/// For 16.x, the literal "Current Tab" is immediately replaced by the translated text on
		/// the next line but one. Both branches write false for SHX fonts directly into the store.
		/// </summary>
		private void UpdateDisplayForUnsupportedFeatures()
		{
			if (m_oPlugin.PluginVersion.Contains("16."))
			{
				checkBoxSHXText.Visible = false;
				checkBoxSHXText.Enabled = false;
				m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, false);
				radioButtonCurrentTab.Text = "Current Tab";
				checkBoxHLinks.Text = CoreLoc.Translated.StrHyperlinksModelSpaceOnly;
				radioButtonCurrentTab.Text = CoreLoc.Translated.StrCurrentTabOnly;
			}

			if (m_oPlugin.PluginVersion.Contains("17.0"))
			{
				checkBoxSHXText.Visible = false;
				checkBoxSHXText.Enabled = false;
				m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, false);
			}
		}

		/// <summary>
		/// Runs last in SaveSettings so that, for 16.x and 17.0 plugins, it overrides the SHX value
		/// just taken from the hidden check box.
		/// </summary>
		private void UpdateSettingsForUnsupportedFeatures()
		{
			if (m_oPlugin.PluginVersion.Contains("16.") || m_oPlugin.PluginVersion.Contains("17.0"))
			{
				m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, false);
			}
		}

		/// <summary>
		/// SetString receives bools, ints and strings alike. The key order does not matter except
		/// for the final UpdateSettingsForUnsupportedFeatures call.
		/// </summary>
		public override void SaveSettings()
		{
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.SaveSettings()", "Saving...");
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_HLINKS, checkBoxHLinks.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_ATTRIBUTES, checkBoxTransferBlockAttributeData.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_CUSTPROPS, checkBoxTransferCustProps.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(LAYOUT_AS_PAGE_LABEL, checkBoxUseLayoutName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_SHX_FONTS, checkBoxSHXText.Checked);
			// All layout tabs stores 1 and all model views stores 2. Anything else, including no
			// radio button checked, stores 0, the current-tab value used by LoadSettings.
			if (radioButtonAllLayoutTabs.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 1);
			}
			else if (radioButtonAllModelViews.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 2);
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 0);
			}

			m_oPlugin.GlobalConversionSettings.SetString(INCLUDE_MODEL, checkBoxIncludeModel.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked);
			// Choosing the translated "Default" entry stores "-1" instead of its text. Any other
			// entry is stored trimmed.
			if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text.Trim());
			}

			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
			UpdateSettingsForUnsupportedFeatures();
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcadConversionSettingsTab));
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.buttonFolderOptions = new System.Windows.Forms.Button();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
			this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
			this.buttonConfigure = new System.Windows.Forms.Button();
			this.radioButtonAllModelViews = new System.Windows.Forms.RadioButton();
			this.checkBoxIncludeModel = new System.Windows.Forms.CheckBox();
			this.radioButtonAllLayoutTabs = new System.Windows.Forms.RadioButton();
			this.radioButtonCurrentTab = new System.Windows.Forms.RadioButton();
			this.groupBoxTransferPaperSpaceHyperlinks = new System.Windows.Forms.GroupBox();
			this.checkBoxSHXText = new System.Windows.Forms.CheckBox();
			this.checkBoxUseLayoutName = new System.Windows.Forms.CheckBox();
			this.checkBoxTransferCustProps = new System.Windows.Forms.CheckBox();
			this.checkBoxTransferBlockAttributeData = new System.Windows.Forms.CheckBox();
			this.checkBoxHLinks = new System.Windows.Forms.CheckBox();
			this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.labelLineVector = new System.Windows.Forms.Label();
			this.labelRasterImage = new System.Windows.Forms.Label();
			this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxWhatToPlot.SuspendLayout();
			this.groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
			this.groupBoxPDFQuality.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
			this.SuspendLayout();
			this.groupBoxGeneral.Controls.Add(this.buttonFolderOptions);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
			this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
			resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.TabStop = false;
			resources.ApplyResources(this.buttonFolderOptions, "buttonFolderOptions");
			this.buttonFolderOptions.Name = "buttonFolderOptions";
			this.buttonFolderOptions.UseVisualStyleBackColor = true;
			this.buttonFolderOptions.Click += new System.EventHandler(buttonFolderOptions_Click);
			resources.ApplyResources(this.checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
			this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
			resources.ApplyResources(this.checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
			this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
			resources.ApplyResources(this.checkBoxPromptForFileName, "checkBoxPromptForFileName");
			this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
			this.groupBoxWhatToPlot.Controls.Add(this.buttonConfigure);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllModelViews);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxIncludeModel);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllLayoutTabs);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentTab);
			resources.ApplyResources(this.groupBoxWhatToPlot, "groupBoxWhatToPlot");
			this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
			this.groupBoxWhatToPlot.TabStop = false;
			resources.ApplyResources(this.buttonConfigure, "buttonConfigure");
			this.buttonConfigure.Name = "buttonConfigure";
			this.buttonConfigure.UseVisualStyleBackColor = true;
			this.buttonConfigure.Click += new System.EventHandler(buttonConfigure_Click);
			resources.ApplyResources(this.radioButtonAllModelViews, "radioButtonAllModelViews");
			this.radioButtonAllModelViews.Name = "radioButtonAllModelViews";
			resources.ApplyResources(this.checkBoxIncludeModel, "checkBoxIncludeModel");
			this.checkBoxIncludeModel.Name = "checkBoxIncludeModel";
			resources.ApplyResources(this.radioButtonAllLayoutTabs, "radioButtonAllLayoutTabs");
			this.radioButtonAllLayoutTabs.Name = "radioButtonAllLayoutTabs";
			this.radioButtonAllLayoutTabs.CheckedChanged += new System.EventHandler(radioButtonAllLayoutTabs_CheckedChanged);
			resources.ApplyResources(this.radioButtonCurrentTab, "radioButtonCurrentTab");
			this.radioButtonCurrentTab.Name = "radioButtonCurrentTab";
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxSHXText);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxUseLayoutName);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxTransferCustProps);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxTransferBlockAttributeData);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxHLinks);
			resources.ApplyResources(this.groupBoxTransferPaperSpaceHyperlinks, "groupBoxTransferPaperSpaceHyperlinks");
			this.groupBoxTransferPaperSpaceHyperlinks.Name = "groupBoxTransferPaperSpaceHyperlinks";
			this.groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
			resources.ApplyResources(this.checkBoxSHXText, "checkBoxSHXText");
			this.checkBoxSHXText.Name = "checkBoxSHXText";
			this.checkBoxSHXText.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.checkBoxUseLayoutName, "checkBoxUseLayoutName");
			this.checkBoxUseLayoutName.Name = "checkBoxUseLayoutName";
			this.checkBoxUseLayoutName.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.checkBoxTransferCustProps, "checkBoxTransferCustProps");
			this.checkBoxTransferCustProps.Name = "checkBoxTransferCustProps";
			resources.ApplyResources(this.checkBoxTransferBlockAttributeData, "checkBoxTransferBlockAttributeData");
			this.checkBoxTransferBlockAttributeData.Name = "checkBoxTransferBlockAttributeData";
			this.checkBoxTransferBlockAttributeData.CheckedChanged += new System.EventHandler(checkBoxTransferBlockAttributeData_CheckedChanged);
			resources.ApplyResources(this.checkBoxHLinks, "checkBoxHLinks");
			this.checkBoxHLinks.Name = "checkBoxHLinks";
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
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this.buttonLineMergeAdvanced, "buttonLineMergeAdvanced");
			this.buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
			this.buttonLineMergeAdvanced.Click += new System.EventHandler(button1_Click);
			resources.ApplyResources(this.checkBoxLineMerge, "checkBoxLineMerge");
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			resources.ApplyResources(this.labelLineVector, "labelLineVector");
			this.labelLineVector.Name = "labelLineVector";
			resources.ApplyResources(this.labelRasterImage, "labelRasterImage");
			this.labelRasterImage.Name = "labelRasterImage";
			this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxRasterImageQuality, "comboBoxRasterImageQuality");
			this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
			resources.ApplyResources(this.radioButtonDraft, "radioButtonDraft");
			this.radioButtonDraft.Name = "radioButtonDraft";
			resources.ApplyResources(this.radioButtonPrint, "radioButtonPrint");
			this.radioButtonPrint.Name = "radioButtonPrint";
			this.panelGraphic.BackColor = System.Drawing.Color.White;
			this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
			this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.panelGraphic, "panelGraphic");
			this.panelGraphic.Name = "panelGraphic";
			this.panelGraphic.Click += new System.EventHandler(panelGraphic_Click);
			resources.ApplyResources(this.pictureBoxGraphic, "pictureBoxGraphic");
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.TabStop = false;
			this.pictureBoxGraphic.Click += new System.EventHandler(panelGraphic_Click);
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxPDFQuality);
			this.Controls.Add(this.groupBoxTransferPaperSpaceHyperlinks);
			this.Controls.Add(this.groupBoxWhatToPlot);
			this.Controls.Add(this.groupBoxGeneral);
			this.Name = "AcadConversionSettingsTab";
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxWhatToPlot.ResumeLayout(false);
			this.groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
			this.groupBoxPDFQuality.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.panelGraphic.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Both the panel and the picture box are wired to this handler. The translated company URL
		/// is opened through the shell so the system's default handler receives it.
		/// </summary>
		private void panelGraphic_Click(object sender, EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo
			{
				FileName = CoreLoc.Translated.CompanyURL,
				UseShellExecute = true
			};
			System.Diagnostics.Process.Start(startInfo);
		}

		private void checkBoxTransferBlockAttributeData_CheckedChanged(object sender, EventArgs e)
		{
			// The conditions short-circuit, so the message box appears only when not loading, the
			// tab is visible, the reminder value is "1" and the box has just been checked.
			// Answering No stores "0", which turns the reminder off for later checks.
			if (!m_bLoadingSettings && base.Visible && GetGlobalSetting("BlockAttribRemindAgain", "1") == "1" && checkBoxTransferBlockAttributeData.Checked && PushbuttonPub.MsgBox(base.Handle, CoreLoc.Translated.StrWarnBlockAttrib) == DialogResult.No)
			{
				SetGlobalSetting("BlockAttribRemindAgain", "0");
			}
		}

		private string GetGlobalSetting(string pKey, string pDefault)
		{
			// The cast to string assumes the value was stored as a string, as SetGlobalSetting
			// does.
			string result = pDefault;
			// The values live under the current user's key for the brand's product year. If that
			// key is missing, the result is pDefault.
			IBBRegistryKey iBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\AutoCAD");
			if (iBBRegistryKey != null)
			{
				result = (string)iBBRegistryKey.GetValue(pKey, pDefault);
				iBBRegistryKey.Close();
			}

			return result;
		}

		private void SetGlobalSetting(string pKey, string pValue)
		{
			// CreateSubKey opens the same per-user key used by GetGlobalSetting, creating it first
			// if it does not exist.
			IBBRegistryKey iBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\AutoCAD");
			if (iBBRegistryKey != null)
			{
				iBBRegistryKey.SetValue(pKey, pValue);
				iBBRegistryKey.Close();
			}
		}

		private void radioButtonAllLayoutTabs_CheckedChanged(object sender, EventArgs e)
		{
			// Include Model is only editable while all layout tabs are selected. LoadSettings
			// triggers this handler when it checks that radio button.
			checkBoxIncludeModel.Enabled = radioButtonAllLayoutTabs.Checked;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// The on-screen quality values are pushed into the store first so the advanced dialog
			// opens with them, not with the last saved values. Unlike SaveSettings, the DPI text
			// is stored here untrimmed.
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
			AdvancedSettingsForm advancedSettingsForm = new AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings);
			// On OK the controls are refreshed from the store the dialog edited. On Cancel the
			// values pushed above stay in the store.
			if (advancedSettingsForm.ShowDialog() == DialogResult.OK)
			{
				radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
				try
				{
					// "-1" maps back to the last combo entry, mirroring LoadSettings. Any
					// exception while applying the resolution is caught and the combo keeps its
					// previous selection.
					string @string = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
					if (@string == "-1")
					{
						comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
					}
					else
					{
						comboBoxRasterImageQuality.Text = @string;
					}
				}
				catch (Exception)
				{
				}
			}
			advancedSettingsForm.Dispose();
		}

		private void buttonFolderOptions_Click(object sender, EventArgs e)
		{
			// The form receives the shared store and the key name. The using block disposes it
			// after the modal dialog closes.
			using (FolderOptionsForm folderOptionsForm = new FolderOptionsForm(m_oPlugin.GlobalConversionSettings, "UseLastPDFFolder"))
			{
				folderOptionsForm.ShowDialog(this);
			}
		}

		private void buttonConfigure_Click(object sender, EventArgs e)
		{
			// Five naming and order options are copied into public fields of the dialog. They are
			// written back only on OK, straight into the store and not through SaveSettings.
			WhatToPlotForm whatToPlotForm = new WhatToPlotForm();
			whatToPlotForm.m_bFileNameOnly = m_oPlugin.GlobalConversionSettings.GetBool("FileNameOnly");
			whatToPlotForm.m_bAppendLayoutName = m_oPlugin.GlobalConversionSettings.GetBool("AppendLayoutName");
			whatToPlotForm.m_bLayoutNameOnly = m_oPlugin.GlobalConversionSettings.GetBool("LayoutNameOnly");
			whatToPlotForm.m_bAlphabeticalOrder = m_oPlugin.GlobalConversionSettings.GetBool("AlphabeticalOrder");
			whatToPlotForm.m_sDelimiter = m_oPlugin.GlobalConversionSettings.GetString("Delimiter");
			if (whatToPlotForm.ShowDialog() == DialogResult.OK)
			{
				m_oPlugin.GlobalConversionSettings.SetString("FileNameOnly", whatToPlotForm.m_bFileNameOnly);
				m_oPlugin.GlobalConversionSettings.SetString("AppendLayoutName", whatToPlotForm.m_bAppendLayoutName);
				m_oPlugin.GlobalConversionSettings.SetString("LayoutNameOnly", whatToPlotForm.m_bLayoutNameOnly);
				m_oPlugin.GlobalConversionSettings.SetString("AlphabeticalOrder", whatToPlotForm.m_bAlphabeticalOrder);
				m_oPlugin.GlobalConversionSettings.SetString("Delimiter", whatToPlotForm.m_sDelimiter);
			}
			whatToPlotForm.Dispose();
		}

		/// <summary>
		/// Some of these texts are replaced afterwards: checkBoxHLinks and radioButtonCurrentTab
		/// are set again in the constructor, and again for 16.x plugins in
		/// UpdateDisplayForUnsupportedFeatures.
		/// </summary>
		private void LocalizeTextContent()
		{
			base.Caption = CoreLoc.Translated.GroupBox1;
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
