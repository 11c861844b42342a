/*
 * Presents a settings page for converting slide documents to PDF. It binds check boxes, radio
 * buttons and a resolution list to a conversion-settings object owned by the plugin. LoadSettings
 * copies stored values into the controls, and SaveSettings writes them back under the same keys.
 * OnOk saves and then asks the settings object to update, while OnCancel asks it to restore. The
 * Advanced button pushes the quality controls into the settings before opening a dialog on the
 * same object, and re-reads them if the dialog closes with OK.
 */
using SelviDex;
using SelviDex.GUI;
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;



namespace Mirilix.Tab
{
	public class PPTConversionSettingsTab : ATabin
	{

        /// <summary>
        /// Setting keys shared by LoadSettings and SaveSettings; the key written must match the key
        /// read, or a saved value will not come back on the next load.
        /// </summary>
        public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
        public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
        public const string TRANSFER_BOOKMARKS = "TransferBookmarks";

        /// <summary>
        /// Stored as an integer: 0 is the current slide, 1 is all slides and 2 is the selection, as
        /// mapped in LoadSettings and SaveSettings.
        /// </summary>
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string DELETE_PS = "DeleteTargetPs";
        public const string USE_LAST_FOLDER = "UseLastFolder";
		public const string LAST_FOLDER = "LastFolder";
        private System.Windows.Forms.Panel	panelGraphic;
		private System.Windows.Forms.Label	labelGraphic;
		private System.Windows.Forms.PictureBox	pictureBoxGraphic;
		private System.Windows.Forms.GroupBox groupBoxTransfer;
		private System.Windows.Forms.CheckBox checkBoxFileProperties;
		private System.Windows.Forms.CheckBox checkBoxHyperlinks;
		private System.Windows.Forms.GroupBox groupBoxPDFQuality;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonLineMergeAdvanced;
		private System.Windows.Forms.CheckBox checkBoxLineMerge;
		private System.Windows.Forms.Label labelLineVector;
		private System.Windows.Forms.Label labelRasterImage;
		private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
		private System.Windows.Forms.RadioButton radioButtonDraft;
		private System.Windows.Forms.RadioButton radioButtonPrint;
		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.CheckBox checkBoxUseLastPDFFolder;
		private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
		private System.Windows.Forms.RadioButton radioButtonAllSheets;
		private System.Windows.Forms.RadioButton radioButtonCurrentSheet;
		private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
		private System.Windows.Forms.CheckBox checkBoxBookmarks;
		private System.Windows.Forms.RadioButton radioButtonSelection;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PPTConversionSettingsTab()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            Caption = "General Settings";
            HelpContextID = 22;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PPTConversionSettingsTab));
            this.panelGraphic = new System.Windows.Forms.Panel();
            this.labelGraphic = new System.Windows.Forms.Label();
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
            this.checkBoxUseLastPDFFolder = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            this.radioButtonAllSheets = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentSheet = new System.Windows.Forms.RadioButton();
            this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
            this.radioButtonSelection = new System.Windows.Forms.RadioButton();
            this.panelGraphic.SuspendLayout();
            this.groupBoxTransfer.SuspendLayout();
            this.groupBoxPDFQuality.SuspendLayout();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxWhatToPlot.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelGraphic
            // 
            this.panelGraphic.BackColor = System.Drawing.Color.White;
            this.panelGraphic.Controls.Add(this.labelGraphic);
            this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
            this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelGraphic.Location = new System.Drawing.Point(0, 384);
            this.panelGraphic.Name = "panelGraphic";
            this.panelGraphic.Size = new System.Drawing.Size(720, 96);
            this.panelGraphic.TabIndex = 8;
            this.panelGraphic.Click += new System.EventHandler(this.pictureBoxGraphic_Click);
            // 
            // labelGraphic
            // 
            this.labelGraphic.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelGraphic.Location = new System.Drawing.Point(352, 40);
            this.labelGraphic.Name = "labelGraphic";
            this.labelGraphic.Size = new System.Drawing.Size(360, 24);
            this.labelGraphic.TabIndex = 1;
            this.labelGraphic.Text = "Copyright 2002-2006 Mirilix Software, Inc.";
            // 
            // pictureBoxGraphic
            // 
            this.pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
            this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
            this.pictureBoxGraphic.Name = "pictureBoxGraphic";
            this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
            this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxGraphic.TabIndex = 0;
            this.pictureBoxGraphic.TabStop = false;
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.checkBoxBookmarks);
            this.groupBoxTransfer.Controls.Add(this.checkBoxFileProperties);
            this.groupBoxTransfer.Controls.Add(this.checkBoxHyperlinks);
            this.groupBoxTransfer.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBoxTransfer.Location = new System.Drawing.Point(16, 224);
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.Size = new System.Drawing.Size(344, 144);
            this.groupBoxTransfer.TabIndex = 14;
            this.groupBoxTransfer.TabStop = false;
            this.groupBoxTransfer.Text = "Transfer Hyperlinks and Attributes";
            // 
            // checkBoxBookmarks
            // 
            this.checkBoxBookmarks.Location = new System.Drawing.Point(24, 104);
            this.checkBoxBookmarks.Name = "checkBoxBookmarks";
            this.checkBoxBookmarks.Size = new System.Drawing.Size(176, 24);
            this.checkBoxBookmarks.TabIndex = 2;
            this.checkBoxBookmarks.Text = "Bookmarks";
            // 
            // checkBoxFileProperties
            // 
            this.checkBoxFileProperties.Location = new System.Drawing.Point(24, 72);
            this.checkBoxFileProperties.Name = "checkBoxFileProperties";
            this.checkBoxFileProperties.Size = new System.Drawing.Size(176, 24);
            this.checkBoxFileProperties.TabIndex = 1;
            this.checkBoxFileProperties.Text = "File Properties Data";
            // 
            // checkBoxHyperlinks
            // 
            this.checkBoxHyperlinks.Location = new System.Drawing.Point(24, 40);
            this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
            this.checkBoxHyperlinks.Size = new System.Drawing.Size(168, 24);
            this.checkBoxHyperlinks.TabIndex = 0;
            this.checkBoxHyperlinks.Text = "Hyperlinks";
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
            this.groupBoxPDFQuality.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBoxPDFQuality.Location = new System.Drawing.Point(376, 16);
            this.groupBoxPDFQuality.Name = "groupBoxPDFQuality";
            this.groupBoxPDFQuality.Size = new System.Drawing.Size(328, 192);
            this.groupBoxPDFQuality.TabIndex = 13;
            this.groupBoxPDFQuality.TabStop = false;
            this.groupBoxPDFQuality.Text = "Print Quality";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(184, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 23);
            this.label1.TabIndex = 13;
            this.label1.Text = "dpi";
            // 
            // buttonLineMergeAdvanced
            // 
            this.buttonLineMergeAdvanced.Location = new System.Drawing.Point(216, 144);
            this.buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
            this.buttonLineMergeAdvanced.Size = new System.Drawing.Size(96, 28);
            this.buttonLineMergeAdvanced.TabIndex = 12;
            this.buttonLineMergeAdvanced.Text = "Advanced...";
            this.buttonLineMergeAdvanced.Click += new System.EventHandler(this.buttonLineMergeAdvanced_Click);
            // 
            // checkBoxLineMerge
            // 
            this.checkBoxLineMerge.Font = new System.Drawing.Font("Arial", 9F);
            this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 144);
            this.checkBoxLineMerge.Name = "checkBoxLineMerge";
            this.checkBoxLineMerge.Size = new System.Drawing.Size(168, 28);
            this.checkBoxLineMerge.TabIndex = 10;
            this.checkBoxLineMerge.Text = "Line Merge";
            // 
            // labelLineVector
            // 
            this.labelLineVector.Location = new System.Drawing.Point(24, 40);
            this.labelLineVector.Name = "labelLineVector";
            this.labelLineVector.Size = new System.Drawing.Size(52, 23);
            this.labelLineVector.TabIndex = 4;
            this.labelLineVector.Text = "Line:";
            this.labelLineVector.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRasterImage
            // 
            this.labelRasterImage.Location = new System.Drawing.Point(24, 88);
            this.labelRasterImage.Name = "labelRasterImage";
            this.labelRasterImage.Size = new System.Drawing.Size(56, 23);
            this.labelRasterImage.TabIndex = 3;
            this.labelRasterImage.Text = "Image:";
            // 
            // comboBoxRasterImageQuality
            // 
            this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRasterImageQuality.ItemHeight = 17;
            this.comboBoxRasterImageQuality.Location = new System.Drawing.Point(80, 84);
            this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
            this.comboBoxRasterImageQuality.Size = new System.Drawing.Size(96, 25);
            this.comboBoxRasterImageQuality.TabIndex = 2;
            // 
            // radioButtonDraft
            // 
            this.radioButtonDraft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonDraft.Location = new System.Drawing.Point(160, 40);
            this.radioButtonDraft.Name = "radioButtonDraft";
            this.radioButtonDraft.Size = new System.Drawing.Size(88, 24);
            this.radioButtonDraft.TabIndex = 1;
            this.radioButtonDraft.Text = "Draft";
            // 
            // radioButtonPrint
            // 
            this.radioButtonPrint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonPrint.Location = new System.Drawing.Point(80, 40);
            this.radioButtonPrint.Name = "radioButtonPrint";
            this.radioButtonPrint.Size = new System.Drawing.Size(80, 24);
            this.radioButtonPrint.TabIndex = 0;
            this.radioButtonPrint.Text = "Print";
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxUseLastPDFFolder);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
            this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
            this.groupBoxGeneral.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBoxGeneral.Location = new System.Drawing.Point(16, 16);
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.Size = new System.Drawing.Size(344, 192);
            this.groupBoxGeneral.TabIndex = 12;
            this.groupBoxGeneral.TabStop = false;
            this.groupBoxGeneral.Text = "General";
            // 
            // checkBoxUseLastPDFFolder
            // 
            this.checkBoxUseLastPDFFolder.Location = new System.Drawing.Point(24, 136);
            this.checkBoxUseLastPDFFolder.Name = "checkBoxUseLastPDFFolder";
            this.checkBoxUseLastPDFFolder.Size = new System.Drawing.Size(304, 24);
            this.checkBoxUseLastPDFFolder.TabIndex = 3;
            this.checkBoxUseLastPDFFolder.Text = "Use Last Saved Folder";
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            this.checkBoxDeleteTemporaryPostscriptFiles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDeleteTemporaryPostscriptFiles.Location = new System.Drawing.Point(24, 104);
            this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            this.checkBoxDeleteTemporaryPostscriptFiles.Size = new System.Drawing.Size(304, 24);
            this.checkBoxDeleteTemporaryPostscriptFiles.TabIndex = 2;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text = "Delete Temporary Postscript Files";
            // 
            // checkBoxViewResultsInPDFReader
            // 
            this.checkBoxViewResultsInPDFReader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxViewResultsInPDFReader.Location = new System.Drawing.Point(24, 72);
            this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            this.checkBoxViewResultsInPDFReader.Size = new System.Drawing.Size(304, 24);
            this.checkBoxViewResultsInPDFReader.TabIndex = 1;
            this.checkBoxViewResultsInPDFReader.Text = "Show Results in Viewer";
            // 
            // checkBoxPromptForFileName
            // 
            this.checkBoxPromptForFileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxPromptForFileName.Location = new System.Drawing.Point(24, 40);
            this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
            this.checkBoxPromptForFileName.Size = new System.Drawing.Size(304, 24);
            this.checkBoxPromptForFileName.TabIndex = 0;
            this.checkBoxPromptForFileName.Text = "Prompt for File Name";
            // 
            // radioButtonAllSheets
            // 
            this.radioButtonAllSheets.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioButtonAllSheets.Location = new System.Drawing.Point(24, 72);
            this.radioButtonAllSheets.Name = "radioButtonAllSheets";
            this.radioButtonAllSheets.Size = new System.Drawing.Size(136, 24);
            this.radioButtonAllSheets.TabIndex = 1;
            this.radioButtonAllSheets.Text = "All Slides";
            // 
            // radioButtonCurrentSheet
            // 
            this.radioButtonCurrentSheet.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioButtonCurrentSheet.Location = new System.Drawing.Point(24, 40);
            this.radioButtonCurrentSheet.Name = "radioButtonCurrentSheet";
            this.radioButtonCurrentSheet.Size = new System.Drawing.Size(136, 24);
            this.radioButtonCurrentSheet.TabIndex = 0;
            this.radioButtonCurrentSheet.Text = "Current Slide";
            // 
            // groupBoxWhatToPlot
            // 
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonSelection);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllSheets);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentSheet);
            this.groupBoxWhatToPlot.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBoxWhatToPlot.Location = new System.Drawing.Point(376, 224);
            this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            this.groupBoxWhatToPlot.Size = new System.Drawing.Size(328, 144);
            this.groupBoxWhatToPlot.TabIndex = 15;
            this.groupBoxWhatToPlot.TabStop = false;
            this.groupBoxWhatToPlot.Text = "What to Print";
            // 
            // radioButtonSelection
            // 
            this.radioButtonSelection.Location = new System.Drawing.Point(24, 104);
            this.radioButtonSelection.Name = "radioButtonSelection";
            this.radioButtonSelection.Size = new System.Drawing.Size(136, 24);
            this.radioButtonSelection.TabIndex = 2;
            this.radioButtonSelection.Text = "Selection";
            // 
            // PPTConversionSettingsTab
            // 
            this.Controls.Add(this.groupBoxWhatToPlot);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.groupBoxPDFQuality);
            this.Controls.Add(this.groupBoxGeneral);
            this.Controls.Add(this.panelGraphic);
            this.Name = "PPTConversionSettingsTab";
            this.panelGraphic.ResumeLayout(false);
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxPDFQuality.ResumeLayout(false);
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxWhatToPlot.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Order matters: the controls are written into the settings object first, so Update sees
        /// the edited values.
        /// </summary>
        public override void OnOk(object sender, System.EventArgs e)
        {
            SaveSettings();

            // notify the plugin/framework of the changed settings
            m_oPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// Discards edits by asking the settings object to restore; the controls are not touched,
        /// so they keep showing the edited values until the next LoadSettings.
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs e)
        {
            m_oPlugin.GlobalConversionSettings.Restore();
        }

        public override void LoadSettings()
        {
            PushbuttonPub.log.Log("Tab.PPTConversionSettingsTab.LoadSettings()", "Loading...");

            // Transfer Hyperlinks and Other Attributes
            checkBoxHyperlinks.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_HYPERLINKS);
            checkBoxFileProperties.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_FILE_PROPERTIES);
            checkBoxBookmarks.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_BOOKMARKS);
            checkBoxViewResultsInPDFReader.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);

            // Values other than 0, 1 or 2 leave all three radio buttons as they already were.
            int nChoice = (int)m_oPlugin.GlobalConversionSettings.GetInt(WHAT_TO_PLOT);

            switch (nChoice)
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

            checkBoxUseLastPDFFolder.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(USE_LAST_FOLDER);
            
            // One boolean drives both buttons: true selects Draft and false selects Print, so
            // exactly one of the pair is checked.
            radioButtonDraft.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            radioButtonPrint.Checked = !(bool)m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            checkBoxPromptForFileName.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
            checkBoxDeleteTemporaryPostscriptFiles.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);
            checkBoxLineMerge.Checked = (bool)m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
			
            // The list is rebuilt on every load, so repeated loads do not duplicate entries.
            comboBoxRasterImageQuality.Items.Clear();
            comboBoxRasterImageQuality.Text = "";

            // Trimmed so that a stored value like " 300" matches the list item "300 ", which is
            // also compared after its own trim; the untrimmed item text is what gets shown.
            string oDef = (string)m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            if (oDef!=null)
                oDef = oDef.Trim();

            string[] oList = (string[])m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            foreach (string sDPI in oList)
            {
                comboBoxRasterImageQuality.Items.Add(sDPI);
                if (sDPI.Trim()==oDef)
                    comboBoxRasterImageQuality.Text = sDPI;
            }

            // With no match the last entry is selected; for a list of four entries that is index
            // 3. An empty list leaves the box blank.
            if (comboBoxRasterImageQuality.Text.Length==0 && comboBoxRasterImageQuality.Items.Count>0)
                comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count-1;
		}

        public void SaveSettings()
        {
            PushbuttonPub.log.Log("Tab.SwConversionSettingsTab.SaveSettings()", "Saving...");

            m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_HYPERLINKS, (object)checkBoxHyperlinks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_FILE_PROPERTIES, (object)checkBoxFileProperties.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_BOOKMARKS, (object)checkBoxBookmarks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, (object)checkBoxViewResultsInPDFReader.Checked);

            // If no radio button is checked, WHAT_TO_PLOT keeps its previous value in the
            // settings.
            if (radioButtonCurrentSheet.Checked)
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, (object)0);
            else if (radioButtonAllSheets.Checked)
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, (object)1);
            else if (radioButtonSelection.Checked)
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, (object)2);
            
            m_oPlugin.GlobalConversionSettings.SetString(USE_LAST_FOLDER, (object)checkBoxUseLastPDFFolder.Checked);

            // Stores only Draft's state; Print is derived as its opposite when loaded.
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", (object)radioButtonDraft.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, (object)checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS, (object)checkBoxDeleteTemporaryPostscriptFiles.Checked);

            // The "[Default]" entry is stored as "-1" rather than as its text; the Advanced
            // handler maps "-1" back to the last list entry.
            if (comboBoxRasterImageQuality.Text=="[Default]")
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", (object)"-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", (object)comboBoxRasterImageQuality.Text);

            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", (object)checkBoxLineMerge.Checked);
        }

		/// <summary>
		/// Returns an empty string, not strDef, when the key cannot be opened; strDef applies only
		/// when the key exists but the value does not.
		/// </summary>
		private string GetRegistryValue(string strKey, string strDef)
		{
			string strVal = "";
			RegistryKey koAppKey = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\PowerPoint");
			if (koAppKey!=null)
			{
				strVal = (string)koAppKey.GetValue(strKey, strDef);
				koAppKey.Close();
			}
			return strVal;
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it if absent, so the value is written even when
		/// the key does not exist yet.
		/// </summary>
		private void SetRegistryValue(string strKey, string strValue)
		{
			RegistryKey koAppKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\PowerPoint");
			if (koAppKey!=null)
			{
				koAppKey.SetValue(strKey, (object)strValue);
				koAppKey.Close();
			}
		}

		/// <summary>
		/// The three quality values are written first, so the dialog, which works on the same
		/// settings object, starts from the current unsaved choices.
		/// </summary>
		private void buttonLineMergeAdvanced_Click(object sender, System.EventArgs e)
		{
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", (object)radioButtonDraft.Checked);
			if (comboBoxRasterImageQuality.Text=="[Default]")
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", (object)"-1");
			else
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", (object)comboBoxRasterImageQuality.Text);

			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", (object)checkBoxLineMerge.Checked);

			// If the dialog is not closed with OK, the controls are left alone, but the values
			// written above stay in the settings object until it is restored or updated.
			AdvancedSettingsForm oForm = new AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings);
			if (oForm.ShowDialog()==DialogResult.OK)
			{
				radioButtonDraft.Checked = (bool) m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				radioButtonPrint.Checked = !(bool) m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				checkBoxLineMerge.Checked = (bool) m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

				try 
				{
					// Any exception while reading or applying the resolution is swallowed, which
					// leaves the box as it was.
					string sVal = (string)m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
					if (sVal=="-1")
						comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count-1;
					else
						comboBoxRasterImageQuality.Text = sVal;
				} 
				catch (Exception) {}
			}
			// Disposed explicitly because a form shown with ShowDialog is not disposed when it
			// closes.
			oForm.Dispose();
		}

        /// <summary>
        /// Wired to the panel's Click rather than the picture box's; it opens a fixed web address
        /// through the shell's default handler.
        /// </summary>
        private void pictureBoxGraphic_Click(object sender, System.EventArgs e)
        {
            Process.Start("http://www.mirilix.com");
        }
	}
}
