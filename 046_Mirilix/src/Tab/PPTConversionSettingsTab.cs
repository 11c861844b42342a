/*
 * A Windows Forms tab that shows and edits the PowerPoint-to-PDF conversion settings held in the
 * plugin's shared GlobalConversionSettings object. LoadSettings copies stored values into the
 * controls, and SaveSettings writes them back under the same keys. OnOk records an analytics
 * event, saves, then calls Update, while OnCancel calls Restore. The Advanced button pushes the
 * tab's current quality values into the shared settings before opening its dialog, then reads them
 * back on OK, so the dialog and the tab work on one set of values. Two private helpers read and
 * write values under a registry key built from the brand's product year.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;

namespace Mirilix.Tab
{
	public class PPTConversionSettingsTab : SelviDex.GUI.ATabin
	{
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private GroupBox groupBoxTransfer;
		private CheckBox checkBoxFileProperties;
		private CheckBox checkBoxHyperlinks;
		private GroupBox groupBoxPDFQuality;
		private Label label1;
		private Button buttonLineMergeAdvanced;
		private CheckBox checkBoxLineMerge;
		private Label labelLineVector;
		private Label labelRasterImage;
		private ComboBox comboBoxRasterImageQuality;
		private RadioButton radioButtonDraft;
		private RadioButton radioButtonPrint;
		private GroupBox groupBoxGeneral;
		private CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private CheckBox checkBoxViewResultsInPDFReader;
		private CheckBox checkBoxPromptForFileName;
		private RadioButton radioButtonAllSheets;
		private RadioButton radioButtonCurrentSheet;
		private GroupBox groupBoxWhatToPlot;
		private CheckBox checkBoxBookmarks;
		private RadioButton radioButtonSelection;
		private Button buttonFolderOptions;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
        /// <summary>
        /// Key names for GlobalConversionSettings lookups; OPEN_IN_VIEWER and PROMPT_FILENAME are
        /// read in LoadSettings and written in SaveSettings, and USE_LAST_FOLDER is handed to the
        /// folder options dialog.
        /// </summary>
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string USE_LAST_FOLDER = "UseLastFolder";
        public const string LAST_FOLDER = "LastFolder";

        /// <summary>
        /// Evaluated on every access and null when UtilitiesFactory.Worker is null, which is why
        /// callers invoke it through ?. and go on without tracking.
        /// </summary>
        protected static Core.Utilities.Interfaces.IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();
		
		/// <summary>
		/// The steps run in order: build the controls, translate their texts, set the help context,
		/// then load the brand logo whose size LoadSettings later uses to scale the picture box.
		/// </summary>
		public PPTConversionSettingsTab()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it sets Text on controls created there and
			// overrides the texts ApplyResources loaded.
			LocalizeTextContent();

			HelpContextID = 22;

			//set pic
			pictureBoxGraphic.Image = (Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
		}

		/// <summary>
		/// Each visible text and the tab's Caption come from CoreLoc.Translated; some entries reuse
		/// keys named for other dialogs, such as the Excel tab's what-to-plot caption.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Caption = CoreLoc.Translated.GroupBox1;
			checkBoxBookmarks.Text = CoreLoc.Translated.CheckBoxBookmarks;
			checkBoxFileProperties.Text = CoreLoc.Translated.CheckBoxTransferProperties;
			checkBoxHyperlinks.Text = CoreLoc.Translated.CheckBoxHyperlinks;
			groupBoxPDFQuality.Text = CoreLoc.Translated.GroupBoxPlotQuality;
			radioButtonAllSheets.Text = CoreLoc.Translated.RadioButtonAllSheets_PPTConversionSettingsTab;
			radioButtonCurrentSheet.Text = CoreLoc.Translated.RadioButtonCurrentSheet_PPTConversionSettingsTab;
			buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
			buttonLineMergeAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
			checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
			checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
			checkBoxPromptForFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
			checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
			groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
			groupBoxTransfer.Text = CoreLoc.Translated.GroupBoxTransfer;
			groupBoxWhatToPlot.Text = CoreLoc.Translated.GroupBoxWhatToPlot_ExcelConversionSettingsTab;
			label1.Text = CoreLoc.Translated.SaveAsDialogLabelDpi;
			labelLineVector.Text = CoreLoc.Translated.SaveAsDialogLabelResolutionLine;
			labelRasterImage.Text = CoreLoc.Translated.LabelImage;
			radioButtonDraft.Text = CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft;
			radioButtonPrint.Text = CoreLoc.Translated.RadioButtonPrint;
			radioButtonSelection.Text = CoreLoc.Translated.RadioButtonSelection;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are released only on an explicit Dispose, not from a finalizer,
			// while base.Dispose runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PPTConversionSettingsTab));
            this.panelGraphic = new System.Windows.Forms.Panel();
            this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
            this.checkBoxBookmarks = new System.Windows.Forms.CheckBox();
            this.checkBoxFileProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
            this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
            this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            this.labelLineVector = new System.Windows.Forms.Label();
            this.labelRasterImage = new System.Windows.Forms.Label();
            this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
            this.radioButtonDraft = new System.Windows.Forms.RadioButton();
            this.radioButtonPrint = new System.Windows.Forms.RadioButton();
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            this.radioButtonAllSheets = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentSheet = new System.Windows.Forms.RadioButton();
            this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
            this.radioButtonSelection = new System.Windows.Forms.RadioButton();
            this.buttonFolderOptions = new System.Windows.Forms.Button();
            this.panelGraphic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
            this.groupBoxTransfer.SuspendLayout();
            this.groupBoxPDFQuality.SuspendLayout();
            this.groupBoxGeneral.SuspendLayout();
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
            this.pictureBoxGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.checkBoxBookmarks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxFileProperties);
            this.groupBoxTransfer.Controls.Add(this.checkBoxHyperlinks);
            resources.ApplyResources(this.groupBoxTransfer, "groupBoxTransfer");
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.TabStop = false;
            // 
            // checkBoxBookmarks
            // 
            resources.ApplyResources(this.checkBoxBookmarks, "checkBoxBookmarks");
            this.checkBoxBookmarks.Name = "checkBoxBookmarks";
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
            // groupBoxPDFQuality
            // 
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
            // groupBoxWhatToPlot
            // 
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonSelection);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllSheets);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentSheet);
            resources.ApplyResources(this.groupBoxWhatToPlot, "groupBoxWhatToPlot");
            this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            this.groupBoxWhatToPlot.TabStop = false;
            // 
            // radioButtonSelection
            // 
            resources.ApplyResources(this.radioButtonSelection, "radioButtonSelection");
            this.radioButtonSelection.Name = "radioButtonSelection";
            // 
            // buttonFolderOptions
            // 
            resources.ApplyResources(this.buttonFolderOptions, "buttonFolderOptions");
            this.buttonFolderOptions.Name = "buttonFolderOptions";
            this.buttonFolderOptions.UseVisualStyleBackColor = true;
            this.buttonFolderOptions.Click += new System.EventHandler(this.buttonFolderOptions_Click);
            // 
            // PPTConversionSettingsTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxWhatToPlot);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.groupBoxPDFQuality);
            this.Controls.Add(this.groupBoxGeneral);
            this.Controls.Add(this.panelGraphic);
            this.Name = "PPTConversionSettingsTab";
            this.panelGraphic.ResumeLayout(false);
            this.panelGraphic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxPDFQuality.ResumeLayout(false);
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxWhatToPlot.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region Abstract members
        /// <summary>
        /// Occurs when the user clicks OK in the Properties dialog. Settings should be saved.
        /// </summary>
        public override void OnOk(object sender, EventArgs e)
		{
			// Tracking comes first; with no analytics available the call is skipped and saving
			// still happens.
			_analytics?.EventTrack(AnalyticsCategory.OfficePowerPoint, BelnoTia.PowerPointConstants.SAVE_SETTINGS);
			SaveSettings();
			// Update is called only after SaveSettings has written every control value into the
			// shared settings.
			m_oPlugin.GlobalConversionSettings.Update();
		}

        /// <summary>
        /// Occurs when the user clicks Cancel in the Properties dialog. 
        /// </summary>
        public override void OnCancel(object sender, EventArgs e)
		{
			// Cancel does more than skip SaveSettings: the Advanced button handler may already
			// have written LineQuality, ImageResDPI and LineMergeOn into this same settings
			// object.
			m_oPlugin.GlobalConversionSettings.Restore();
		}

        public override void LoadSettings()
		{
			SelviDex.PushbuttonPub.log.Log("Tab.PPTConversionSettingsTab.LoadSettings()", "Loading...");

			// The float casts avoid integer division; a 400x100 logo gives 0.25, whereas 100/400
			// in integers would be 0.
			float ratio = (float)pictureBoxGraphic.Image.Height / (float)pictureBoxGraphic.Image.Width;
			// Keeps the logo's aspect ratio at the box's current width, for example width 200 with
			// ratio 0.25 gives height 50.
			pictureBoxGraphic.Height = (int)(pictureBoxGraphic.Width * ratio);

			checkBoxHyperlinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
			checkBoxFileProperties.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties");
			checkBoxBookmarks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");
			checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);

			// Stored 0, 1 and 2 select current sheet, all sheets and selection; any other value
			// leaves the three radio buttons as they were.
			switch (m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot"))
			{
				case 0:
					radioButtonCurrentSheet.Checked = true;
					break;
				case 1:
					radioButtonAllSheets.Checked = true;
					break;
				case 2:
					radioButtonSelection.Checked = true;
					break;
			}

			// One LineQuality flag drives both buttons, true meaning Draft and false Print, and
			// both are set explicitly so the pair always disagrees.
			radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");
			checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

			// Clearing first stops repeated loads from duplicating entries and keeps a stale text
			// from surviving when no item matches.
			comboBoxRasterImageQuality.Items.Clear();
			comboBoxRasterImageQuality.Text = "";
			string savedImageResDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
			
			// Trimming here and on each item below lets " 300" match "300"; a null value simply
			// matches no item.
			if (savedImageResDPI != null)
			{
				savedImageResDPI = savedImageResDPI.Trim();
			}
			
			string[] items = null;
			
			// The resolution list may be stored as a string array or a List<string>; both become
			// an array before the loop.
			object itemsObject = m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
			
			if (itemsObject is string[])
			{
				items = (string[])itemsObject;
			}
			else if (itemsObject is List<string>)
			{
				items = ((List<string>)itemsObject).ToArray();
			}

			// Every item is added, and the one whose trimmed text equals the saved value becomes
			// the shown text; if several match, the last wins.
			foreach (string item in items)
			{
				comboBoxRasterImageQuality.Items.Add(item);

				if (item.Trim() == savedImageResDPI)
				{
					comboBoxRasterImageQuality.Text = item;
				}
			}

			// If the Raster Image Quality wasn't set in the global conversion settings, set it to the default of the combobox as long as the combobox has items
			if (comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0)
			{
				// Set the index as the last item which is supposed to be "Default"
				comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
			}
		}

		/// <summary>
		/// Writes each control back under the keys LoadSettings reads, passing bools and ints to
		/// SetString as they are.
		/// </summary>
		public override void SaveSettings()
		{
			SelviDex.PushbuttonPub.log.Log("Tab.SwConversionSettingsTab.SaveSettings()", "Saving...");

			m_oPlugin.GlobalConversionSettings.SetString("TransferHyperlinks", checkBoxHyperlinks.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("TransferFileProperties", checkBoxFileProperties.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("TransferBookmarks", checkBoxBookmarks.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);

			// If none of the three buttons is checked, WhatToPlot is not written and keeps its
			// previous value.
			if (radioButtonCurrentSheet.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 0);
			}
			else if (radioButtonAllSheets.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 1);
			}
			else if (radioButtonSelection.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString("WhatToPlot", 2);
			}

			// Only Draft's state is stored, since Print is simply its opposite.
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs", checkBoxDeleteTemporaryPostscriptFiles.Checked);

			// The localized word "Default" is saved as "-1", so the stored value does not depend
			// on the UI language; on load no item normally matches "-1" and the last item is
			// selected instead.
			if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
			}

			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
        }
        #endregion

		/// <summary>
		/// Returns an empty string, not pDefault, when the key itself is missing; pDefault applies
		/// only when the key exists but lacks the value.
		/// </summary>
		private string GetGlobalSetting(string pKey, string pDefault)
		{
			string ret = "";

			IBBRegistryKey subKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(@"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\PowerPoint");

			if(subKey != null)
			{
				ret = (string)subKey.GetValue(pKey, pDefault);
				subKey.Close();
			}

			return ret;
		}

		/// <summary>
		/// CreateSubKey opens the same path GetGlobalSetting reads, creating it if absent, and the
		/// key is closed after the single write.
		/// </summary>
		private void SetGlobalSetting(string pKey, string pValue)
		{
			IBBRegistryKey subKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(@"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\PowerPoint");

			if(subKey != null)
			{
				subKey.SetValue(pKey, pValue);
				subKey.Close();
			}
		}

		/// <summary>
		/// Pushes the tab's current, unsaved quality values into the shared settings so the dialog
		/// starts from what the user sees; on OK it copies the results back, and on any other
		/// result the controls stay as they were.
		/// </summary>
		private void buttonLineMergeAdvanced_Click(object sender, EventArgs e)
		{

			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", this.radioButtonDraft.Checked);

			if (comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", this.comboBoxRasterImageQuality.Text);
			}

			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);

			SelviDex.GUI.AdvancedSettingsForm advancedSettings = new SelviDex.GUI.AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings, null, false, null);
			advancedSettings.SetHelpCode(521);

			if (advancedSettings.ShowDialog() == DialogResult.OK)
			{
				radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

				try
				{
					string resDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");

					// "-1" is the Default sentinel written above, so it selects the last item, the
					// same fallback LoadSettings uses; any exception here is swallowed so the
					// dialog is still disposed.
					if (resDPI == "-1")
					{
						comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
					}
					else
					{
						comboBoxRasterImageQuality.Text = resDPI;
					}
				}
				catch (Exception)
				{
				}
			}
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
			// released here.
			advancedSettings.Dispose();
		}

		private void panelGraphic_Click(object sender, EventArgs e)
		{
			// Opens the translated company URL through the shell; both the panel and the picture
			// box send their clicks here.
			System.Diagnostics.Process.Start(CoreLoc.Translated.CompanyURL);
		}

		private void buttonFolderOptions_Click(object sender, EventArgs e)
		{
			// The dialog receives the shared settings and the USE_LAST_FOLDER key; its result is
			// ignored and it is disposed after closing.
			SelviDex.GUI.FolderOptionsForm folderOptions = new SelviDex.GUI.FolderOptionsForm(m_oPlugin.GlobalConversionSettings, USE_LAST_FOLDER);
			folderOptions.ShowDialog(this);
			folderOptions.Dispose();
		}
    }
}
