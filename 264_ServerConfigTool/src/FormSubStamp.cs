/*
 * Builds a dialog that edits one stamp setting: the stamp file, blend mode, target page or all
 * pages, opacity, rotation and X/Y position, each read and written as a string property. The
 * constructor picks the stamp folder: the per-user registry folder in mode "0" when that directory
 * exists, otherwise the common application data folder plus the fixed suffix. Files inside that
 * folder are kept as bare file names, and any other file keeps its full path. LoadStamp resolves
 * the text box against the folder and redraws the preview when the form is shown, after browsing,
 * and whenever opacity or rotation changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using Microsoft.Win32;

using Mirilix.Utilities;
using SelviDex;

namespace Server_Config_Tool
{
    /// <summary>
    /// Stamp settings dialog; it overrides buttonOK_Click to check the chosen file before closing.
    /// </summary>
    public class FormSubStamp : ASub
    {
        #region BB PRIVATE MEMBERS
        // Traditional SDK file location
        private const string STAMP_FOLDER_SUFFIX = @"\Mirilix Software\Pushbutton PDF\Samples\Stamps";

        // Stamp Editor REG Keys
        private const string REG_STAMP_EDITOR_BASE = @"Software\Mirilix Software\Pushbutton PDF\";
        private const string KEY_STAMP_EDITOR = "StampEditor";

        // User Stamp file location REG Keys
        private const string REG_STAMPS_LOCATION_BASE = @"Software\Mirilix Software\Pushbutton PDF\TextStampEx";
        private const string KEY_STAMPS_LOCATION = "TemplateFolder";

        /// <summary>
        /// Folder read from the per-user registry value; null unless the mode is "0" and that
        /// directory exists.
        /// </summary>
        private string m_sUserStampFolder;
        /// <summary>
        /// After construction, the folder that bare file names in the text box are relative to; it
        /// is used for display, preview loading and existence checks.
        /// </summary>
        private string m_sDefaultStampFolder;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox comboBoxStampBlendMode;
        private System.Windows.Forms.GroupBox groupBoxPage;
        private System.Windows.Forms.CheckBox checkBoxAllPages;
        private System.Windows.Forms.NumericUpDown numericUpDownPage;
        private System.Windows.Forms.GroupBox groupBoxLocation;
        private System.Windows.Forms.Label labelX;
        private System.Windows.Forms.Label labelY;
        private System.Windows.Forms.NumericUpDown numericUpDownX;
        private System.Windows.Forms.NumericUpDown numericUpDownY;
        private System.Windows.Forms.NumericUpDown numericUpDownRotation;
        private System.Windows.Forms.NumericUpDown numericUpDownOpacity;
        private System.Windows.Forms.Label labelRotation;
        private System.Windows.Forms.Label labelOpacity;
        private System.Windows.Forms.Label labelBlendMode;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.Button buttonStampBrowse;
        private System.Windows.Forms.TextBox textBoxStampFile;
        private System.Windows.Forms.OpenFileDialog openFileDialogStamp;
        private System.Windows.Forms.ToolTip toolTipStamps;
        private System.Windows.Forms.Button buttonStampEditor;
        /// <summary>
        /// Preview control that LoadStamp fills with the loaded stamp and the current rotation.
        /// </summary>
        private SelviDex.GUI.StampPreview stampPreviewConfigEditor;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.comboBoxStampBlendMode = new System.Windows.Forms.ComboBox();
            this.groupBoxPage = new System.Windows.Forms.GroupBox();
            this.checkBoxAllPages = new System.Windows.Forms.CheckBox();
            this.numericUpDownPage = new System.Windows.Forms.NumericUpDown();
            this.groupBoxLocation = new System.Windows.Forms.GroupBox();
            this.labelX = new System.Windows.Forms.Label();
            this.labelY = new System.Windows.Forms.Label();
            this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
            this.labelRotation = new System.Windows.Forms.Label();
            this.labelOpacity = new System.Windows.Forms.Label();
            this.labelBlendMode = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.buttonStampBrowse = new System.Windows.Forms.Button();
            this.textBoxStampFile = new System.Windows.Forms.TextBox();
            this.openFileDialogStamp = new System.Windows.Forms.OpenFileDialog();
            this.toolTipStamps = new System.Windows.Forms.ToolTip(this.components);
            this.buttonStampEditor = new System.Windows.Forms.Button();
            this.stampPreviewConfigEditor = new SelviDex.GUI.StampPreview();
            this.groupBoxPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPage)).BeginInit();
            this.groupBoxLocation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxStampBlendMode
            // 
            this.comboBoxStampBlendMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxStampBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStampBlendMode.FormattingEnabled = true;
            this.comboBoxStampBlendMode.Items.AddRange(new object[] {
            "Normal",
            "Multiply",
            "Screen",
            "Overlay",
            "Darken",
            "Lighten",
            "ColorDodge",
            "ColorBurn",
            "Hardlight",
            "Softlight",
            "Difference",
            "Exclusion",
            "Luminosity",
            "Hue",
            "Saturation",
            "Color"});
            this.comboBoxStampBlendMode.Location = new System.Drawing.Point(319, 284);
            this.comboBoxStampBlendMode.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.comboBoxStampBlendMode.Name = "comboBoxStampBlendMode";
            this.comboBoxStampBlendMode.Size = new System.Drawing.Size(88, 21);
            this.comboBoxStampBlendMode.TabIndex = 42;
            this.toolTipStamps.SetToolTip(this.comboBoxStampBlendMode, "Choose a blend mode for line merge between the stamp\r\nand the document.  To disab" +
                    "le line merge, choose \"Normal\".");
            // 
            // groupBoxPage
            // 
            this.groupBoxPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxPage.Controls.Add(this.checkBoxAllPages);
            this.groupBoxPage.Controls.Add(this.numericUpDownPage);
            this.groupBoxPage.Location = new System.Drawing.Point(124, 277);
            this.groupBoxPage.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxPage.Name = "groupBoxPage";
            this.groupBoxPage.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxPage.Size = new System.Drawing.Size(99, 72);
            this.groupBoxPage.TabIndex = 41;
            this.groupBoxPage.TabStop = false;
            this.groupBoxPage.Text = "Page";
            // 
            // checkBoxAllPages
            // 
            this.checkBoxAllPages.AutoSize = true;
            this.checkBoxAllPages.Location = new System.Drawing.Point(20, 47);
            this.checkBoxAllPages.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.checkBoxAllPages.Name = "checkBoxAllPages";
            this.checkBoxAllPages.Size = new System.Drawing.Size(70, 17);
            this.checkBoxAllPages.TabIndex = 16;
            this.checkBoxAllPages.Text = "All Pages";
            this.checkBoxAllPages.UseVisualStyleBackColor = true;
            this.checkBoxAllPages.CheckedChanged += new System.EventHandler(this.checkBoxAllPages_CheckedChanged);
            // 
            // numericUpDownPage
            // 
            this.numericUpDownPage.Location = new System.Drawing.Point(20, 21);
            this.numericUpDownPage.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.numericUpDownPage.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownPage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPage.Name = "numericUpDownPage";
            this.numericUpDownPage.Size = new System.Drawing.Size(61, 20);
            this.numericUpDownPage.TabIndex = 15;
            this.toolTipStamps.SetToolTip(this.numericUpDownPage, "Set which page to apply the text stamp.");
            this.numericUpDownPage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBoxLocation
            // 
            this.groupBoxLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxLocation.Controls.Add(this.labelX);
            this.groupBoxLocation.Controls.Add(this.labelY);
            this.groupBoxLocation.Controls.Add(this.numericUpDownX);
            this.groupBoxLocation.Controls.Add(this.numericUpDownY);
            this.groupBoxLocation.Location = new System.Drawing.Point(8, 277);
            this.groupBoxLocation.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxLocation.Name = "groupBoxLocation";
            this.groupBoxLocation.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxLocation.Size = new System.Drawing.Size(112, 72);
            this.groupBoxLocation.TabIndex = 40;
            this.groupBoxLocation.TabStop = false;
            this.groupBoxLocation.Text = "Location (Inches)";
            // 
            // labelX
            // 
            this.labelX.AutoSize = true;
            this.labelX.Location = new System.Drawing.Point(14, 23);
            this.labelX.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelX.Name = "labelX";
            this.labelX.Size = new System.Drawing.Size(17, 13);
            this.labelX.TabIndex = 5;
            this.labelX.Text = "X:";
            // 
            // labelY
            // 
            this.labelY.AutoSize = true;
            this.labelY.Location = new System.Drawing.Point(14, 46);
            this.labelY.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelY.Name = "labelY";
            this.labelY.Size = new System.Drawing.Size(17, 13);
            this.labelY.TabIndex = 6;
            this.labelY.Text = "Y:";
            // 
            // numericUpDownX
            // 
            this.numericUpDownX.DecimalPlaces = 2;
            this.numericUpDownX.Location = new System.Drawing.Point(40, 21);
            this.numericUpDownX.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.numericUpDownX.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.Size = new System.Drawing.Size(61, 20);
            this.numericUpDownX.TabIndex = 11;
            this.toolTipStamps.SetToolTip(this.numericUpDownX, "Horizontal position of the text stamp in 1/72 of an inch,\r\nstarting from the left " +
                    "side of the document.");
            // 
            // numericUpDownY
            // 
            this.numericUpDownY.DecimalPlaces = 2;
            this.numericUpDownY.Location = new System.Drawing.Point(40, 44);
            this.numericUpDownY.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.numericUpDownY.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.numericUpDownY.Name = "numericUpDownY";
            this.numericUpDownY.Size = new System.Drawing.Size(61, 20);
            this.numericUpDownY.TabIndex = 13;
            this.toolTipStamps.SetToolTip(this.numericUpDownY, "Vertical position of the text stamp in 1/72 of an inch,\r\nstarting from the bottom " +
                    "of the document.");
            // 
            // numericUpDownRotation
            // 
            this.numericUpDownRotation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownRotation.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDownRotation.Location = new System.Drawing.Point(319, 333);
            this.numericUpDownRotation.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.numericUpDownRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            this.numericUpDownRotation.Size = new System.Drawing.Size(88, 20);
            this.numericUpDownRotation.TabIndex = 39;
            this.toolTipStamps.SetToolTip(this.numericUpDownRotation, "Rotation of the text stamp (counter-clockwise).");
            this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
            // 
            // numericUpDownOpacity
            // 
            this.numericUpDownOpacity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownOpacity.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownOpacity.Location = new System.Drawing.Point(319, 310);
            this.numericUpDownOpacity.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.numericUpDownOpacity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownOpacity.Name = "numericUpDownOpacity";
            this.numericUpDownOpacity.Size = new System.Drawing.Size(88, 20);
            this.numericUpDownOpacity.TabIndex = 38;
            this.toolTipStamps.SetToolTip(this.numericUpDownOpacity, "Setting this to 0 will make the text stamp invisible, a setting of\r\n100 makes it" +
                    " an overlay, and values in between have various levels of\r\ntransparency.");
            this.numericUpDownOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
            // 
            // labelRotation
            // 
            this.labelRotation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRotation.AutoSize = true;
            this.labelRotation.Location = new System.Drawing.Point(262, 335);
            this.labelRotation.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelRotation.Name = "labelRotation";
            this.labelRotation.Size = new System.Drawing.Size(50, 13);
            this.labelRotation.TabIndex = 37;
            this.labelRotation.Text = "Rotation:";
            // 
            // labelOpacity
            // 
            this.labelOpacity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelOpacity.AutoSize = true;
            this.labelOpacity.Location = new System.Drawing.Point(266, 311);
            this.labelOpacity.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelOpacity.Name = "labelOpacity";
            this.labelOpacity.Size = new System.Drawing.Size(46, 13);
            this.labelOpacity.TabIndex = 36;
            this.labelOpacity.Text = "Opacity:";
            // 
            // labelBlendMode
            // 
            this.labelBlendMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelBlendMode.AutoSize = true;
            this.labelBlendMode.Location = new System.Drawing.Point(245, 287);
            this.labelBlendMode.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelBlendMode.Name = "labelBlendMode";
            this.labelBlendMode.Size = new System.Drawing.Size(67, 13);
            this.labelBlendMode.TabIndex = 35;
            this.labelBlendMode.Text = "Blend Mode:";
            // 
            // labelFile
            // 
            this.labelFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(6, 252);
            this.labelFile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(73, 13);
            this.labelFile.TabIndex = 34;
            this.labelFile.Text = "Select Stamp:";
            // 
            // buttonStampBrowse
            // 
            this.buttonStampBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStampBrowse.Location = new System.Drawing.Point(382, 249);
            this.buttonStampBrowse.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonStampBrowse.Name = "buttonStampBrowse";
            this.buttonStampBrowse.Size = new System.Drawing.Size(25, 20);
            this.buttonStampBrowse.TabIndex = 33;
            this.buttonStampBrowse.Text = "...";
            this.toolTipStamps.SetToolTip(this.buttonStampBrowse, "Open a file browser dialog to help choose\r\na text stamp (.brx) file.");
            this.buttonStampBrowse.UseVisualStyleBackColor = true;
            this.buttonStampBrowse.Click += new System.EventHandler(this.buttonStampBrowse_Click);
            // 
            // textBoxStampFile
            // 
            this.textBoxStampFile.AllowDrop = true;
            this.textBoxStampFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStampFile.Location = new System.Drawing.Point(83, 249);
            this.textBoxStampFile.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.textBoxStampFile.Name = "textBoxStampFile";
            this.textBoxStampFile.Size = new System.Drawing.Size(295, 20);
            this.textBoxStampFile.TabIndex = 32;
            this.toolTipStamps.SetToolTip(this.textBoxStampFile, "Path to the text stamp (BRX) file created \r\nin the Mirilix Stamp Editor.");
            // 
            // openFileDialogStamp
            // 
            this.openFileDialogStamp.DefaultExt = "brx";
            this.openFileDialogStamp.Filter = "Brx Files|*.brx";
            // 
            // toolTipStamps
            // 
            this.toolTipStamps.Active = false;
            // 
            // buttonStampEditor
            // 
            this.buttonStampEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStampEditor.Location = new System.Drawing.Point(9, 367);
            this.buttonStampEditor.Name = "buttonStampEditor";
            this.buttonStampEditor.Size = new System.Drawing.Size(80, 22);
            this.buttonStampEditor.TabIndex = 43;
            this.buttonStampEditor.Text = "Edit Stamp...";
            this.buttonStampEditor.UseVisualStyleBackColor = true;
            this.buttonStampEditor.Click += new System.EventHandler(this.buttonStampEditor_Click);
            // 
            // stampPreviewConfigEditor
            // 
            this.stampPreviewConfigEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stampPreviewConfigEditor.KeepAnnotAlive = false;
            this.stampPreviewConfigEditor.Location = new System.Drawing.Point(12, 85);
            this.stampPreviewConfigEditor.Name = "stampPreviewConfigEditor";
            this.stampPreviewConfigEditor.Rotation = 0F;
            this.stampPreviewConfigEditor.Size = new System.Drawing.Size(394, 150);
            this.stampPreviewConfigEditor.TabIndex = 44;
            // 
            // FormSubStamp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(418, 395);
            this.Controls.Add(this.stampPreviewConfigEditor);
            this.Controls.Add(this.buttonStampEditor);
            this.Controls.Add(this.comboBoxStampBlendMode);
            this.Controls.Add(this.groupBoxPage);
            this.Controls.Add(this.groupBoxLocation);
            this.Controls.Add(this.numericUpDownRotation);
            this.Controls.Add(this.numericUpDownOpacity);
            this.Controls.Add(this.labelRotation);
            this.Controls.Add(this.labelOpacity);
            this.Controls.Add(this.labelBlendMode);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.buttonStampBrowse);
            this.Controls.Add(this.textBoxStampFile);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FormSubStamp";
            this.Text = "Stamp Configuration Editor";
            this.Shown += new System.EventHandler(this.FormSubStamp_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FormSubStamp_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FormSubStamp_DragEnter);
            this.Controls.SetChildIndex(this.textBoxStampFile, 0);
            this.Controls.SetChildIndex(this.buttonStampBrowse, 0);
            this.Controls.SetChildIndex(this.labelFile, 0);
            this.Controls.SetChildIndex(this.labelBlendMode, 0);
            this.Controls.SetChildIndex(this.labelOpacity, 0);
            this.Controls.SetChildIndex(this.labelRotation, 0);
            this.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.Controls.SetChildIndex(this.numericUpDownRotation, 0);
            this.Controls.SetChildIndex(this.groupBoxLocation, 0);
            this.Controls.SetChildIndex(this.groupBoxPage, 0);
            this.Controls.SetChildIndex(this.comboBoxStampBlendMode, 0);
            this.Controls.SetChildIndex(this.buttonStampEditor, 0);
            this.Controls.SetChildIndex(this.stampPreviewConfigEditor, 0);
            this.groupBoxPage.ResumeLayout(false);
            this.groupBoxPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPage)).EndInit();
            this.groupBoxLocation.ResumeLayout(false);
            this.groupBoxLocation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        public FormSubStamp(float pDpiFactor, string pMode)
        {
            InitializeComponent();

            this.AllowDrop = true;

            // Scales the base client size by the DPI factor and replaces the designer size; for
            // example, a factor of 1.5 gives 636 x 486.
            int iWidth = (int)(424 * pDpiFactor);
            int iHeight = (int)((324) * pDpiFactor);

            this.ClientSize = new Size(iWidth, iHeight);

            m_sDefaultStampFolder = (System.Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData)).ToString() +
                STAMP_FOLDER_SUFFIX;

            // Must run before the folder choice below, because it sets m_sUserStampFolder.
            CheckUserStampFolder(pMode);

            // A valid user folder takes precedence over the common data folder.
            if (m_sUserStampFolder != null)
            {
                m_sDefaultStampFolder = m_sUserStampFolder;
            }

            // The file dialog starts in the stamp folder only if it exists; otherwise it starts in
            // the process's current directory.
            if (Directory.Exists(m_sDefaultStampFolder))
            {
                openFileDialogStamp.InitialDirectory =
                        m_sDefaultStampFolder;
            }
            else
            {
                openFileDialogStamp.InitialDirectory =
                        Directory.GetCurrentDirectory();
            }

            // Starts on the first list entry, "Normal", so Blendmode is never empty unless a
            // caller sets it.
            comboBoxStampBlendMode.Text = (string)comboBoxStampBlendMode.Items[0];
        } // End FormSubStamp

        private void CheckUserStampFolder(string pMode)
        {
            // Any mode other than "0" skips the registry entirely.
            if (pMode != "0")
            {
                m_sUserStampFolder = null;
                return;
            }

            RegistryKey rk = null;

            try
            {
                // Check for a User stamps location
                rk = Registry.CurrentUser.OpenSubKey(REG_STAMPS_LOCATION_BASE);
                string sUserStampLocation = (string)rk.GetValue(
                        KEY_STAMPS_LOCATION);

                // Directory.Exists returns false for a null or missing value, so only an existing
                // directory is kept.
                if (Directory.Exists(sUserStampLocation))
                {
                    m_sUserStampFolder = sUserStampLocation;
                }
                else
                {
                    m_sUserStampFolder = null;
                }
            }
            catch
            {
                m_sUserStampFolder = null;
            }
            finally
            {
                // The key is closed on every path, including when reading the value throws.
                if (rk != null)
                {
                    rk.Close();
                }
            }
        } // End CheckUserStampFolder

        protected override void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult to None keeps the form open so the user can correct the entry.
            if (textBoxStampFile.Text == "")
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(
                (IWin32Window)this,
                        "The Filename cannot be blank!",
                        "Stamp Editor Error");
                return;
            }

            // Path syntax is checked by ServerConfigData.IsPathValid before any file lookup.
            if (!ServerConfigData.IsPathValid(textBoxStampFile.Text))
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(
                (IWin32Window)this,
                        "The Stamp Path contains illegal characters!",
                        "Stamp Editor Error");
                return;
            }

            // The file is tried as given, then relative to the stamp folder. If neither exists,
            // the user is only warned and the dialog still closes.
            if (!File.Exists(textBoxStampFile.Text)
                    && !File.Exists(m_sDefaultStampFolder + @"\" +
                            textBoxStampFile.Text))
            {
                MessageBox.Show(
                (IWin32Window)this,
                        "Please be aware that this stamp file path cannot be verified.",
                        "Stamp Editor Warning");
            }
        } // End buttonOK_Click

        #region Public Properties
        public string Stamp
        {
            get
            {
                // Returns a bare name when the file lies directly in the stamp folder, using an
                // exact string comparison. For example, "<folder>\a.brx" gives "a.brx", while
                // files in subfolders or elsewhere keep their full path.
                if (Path.GetDirectoryName(textBoxStampFile.Text) == m_sDefaultStampFolder)
                    return Path.GetFileName(textBoxStampFile.Text);
                return textBoxStampFile.Text;
            }
            set { textBoxStampFile.Text = value; }
        }

        public string Blendmode
        {
            get { return comboBoxStampBlendMode.Text; }
            set { comboBoxStampBlendMode.Text = value; }
        }


        public string Page
        {
            get
            {
                // The checkbox wins over the number, so the getter returns "All" or a whole page
                // number such as "3".
                if (checkBoxAllPages.Checked)
                {
                    return "All";
                }

                return numericUpDownPage.Value.ToString();
            }

            set
            {
                // "All" only ticks the checkbox and leaves the page number unchanged. Any other
                // value must parse as a decimal within 1 to 10000, or the NumericUpDown setter
                // throws.
                if (value == "All")
                {
                    checkBoxAllPages.Checked = true;
                }
                else
                {
                    numericUpDownPage.Value = Decimal.Parse(value);
                }
            }
        }

        /// <summary>
        /// These string properties round-trip through Decimal.ToString and Decimal.Parse in the
        /// current culture. Opacity accepts 1 to 100, rotation 0 to 360, and X or Y 0 to 250 with
        /// two decimals, so an X of 1.5 reads back as "1.50".
        /// </summary>
        public string StampOpacity
        {
            get { return numericUpDownOpacity.Value.ToString(); }
            set { numericUpDownOpacity.Value = Decimal.Parse(value); }
        }

        public string Rotation
        {
            get { return numericUpDownRotation.Value.ToString(); }
            set { numericUpDownRotation.Value = Decimal.Parse(value); }
        }

        public string X
        {
            get { return numericUpDownX.Value.ToString(); }
            set { numericUpDownX.Value = Decimal.Parse(value); }
        }

        public string Y
        {
            get { return numericUpDownY.Value.ToString(); }
            set { numericUpDownY.Value = Decimal.Parse(value); }
        }
        #endregion

        #region Events
        private void FormSubStamp_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Leaves the effect alone if it is already set.
                if (e.Effect != System.Windows.Forms.DragDropEffects.None)
                    return;
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {

                    string[] fileNames = (string[])e.Data.GetData(
                            DataFormats.FileDrop);

                    // One non-.brx file in the drag rejects the whole drop, because the effect
                    // stays None.
                    foreach (string file in fileNames)
                    {
                        if (Path.GetExtension(file).ToLower() != ".brx")
                        {
                            return;
                        }
                    }

                    // Copy is allowed only when every dragged file has a .brx extension, compared
                    // case-insensitively.
                    e.Effect = DragDropEffects.Copy;
                }
            }
            catch (Exception)
            {
            }
        }

        private void FormSubStamp_DragDrop(object sender,
        DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    string[] fileNames = (string[])e.Data.GetData(
                            DataFormats.FileDrop);

                    // Each .brx file overwrites the text box in turn, so with several files the
                    // last one wins. The same bare-name rule as the Stamp getter applies.
                    foreach (string file in fileNames)
                    {
                        if (Path.GetExtension(file).ToLower() == ".brx")
                        {
                            if (Path.GetDirectoryName(file) == m_sDefaultStampFolder)
                            {
                                textBoxStampFile.Text = Path.GetFileName(file);
                            }
                            else
                            {
                                textBoxStampFile.Text = file;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        } // End FormSubStamp_DragDrop

        private void buttonStampBrowse_Click(object sender, EventArgs e)
        {
            DialogResult result = openFileDialogStamp.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                // Applies the same bare-name rule, then refreshes the preview right away with the
                // new file.
                if (Path.GetDirectoryName(openFileDialogStamp.FileName) == m_sDefaultStampFolder)
                {
                    textBoxStampFile.Text = Path.GetFileName(openFileDialogStamp.FileName);
                }
                else
                {
                    textBoxStampFile.Text = openFileDialogStamp.FileName;
                }

                LoadStamp();
            }
        } // End buttonStampBrowse_Click

        private void checkBoxAllPages_CheckedChanged(object sender, EventArgs e)
        {
            // Turning "All Pages" on disables the page number, and turning it off enables it
            // again.
            if (checkBoxAllPages.Checked)
            {
                numericUpDownPage.Enabled = false;
            }
            else
            {
                numericUpDownPage.Enabled = true;
            }
        }// End checkBoxAllPages_CheckedChanged

        private void buttonStampEditor_Click(object sender, EventArgs e)
        {
            // The extension check here is case-sensitive, so ".BRX" is ignored.
            if (textBoxStampFile.Text == "" || Path.GetExtension(textBoxStampFile.Text) != ".brx")
            {
                return;
            }

            string filepath;

            // A rooted path is used as is, and a relative one is taken as a name inside the stamp
            // folder.
            if (Path.IsPathRooted(textBoxStampFile.Text))
            {
                filepath = textBoxStampFile.Text;
            }
            else
            {
                filepath = m_sDefaultStampFolder + "\\" + textBoxStampFile.Text;
            }

            if (!File.Exists(filepath))
                return;

                // Start the Stamp editor
            try
            {
                // Starts the .brx file path itself rather than a named editor executable; any
                // launch failure is silently ignored.
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = filepath;

                Process.Start(start);
            }
            catch { }
        } // End buttonStampEditor_Click
        #endregion

        #region Private
        private void LoadStamp()
        {
            try
            {
                // Path.Combine returns the text unchanged when it is already rooted, so both bare
                // names and full paths resolve here.
                PubDocStamp stamp = new PubDocStamp(Path.Combine(m_sDefaultStampFolder, textBoxStampFile.Text));
                if (stamp.Loaded)
                {
                    // Opacity and rotation are copied onto the stamp before it goes to the
                    // preview, so the preview shows the current settings.
                    stamp.Opacity = (int)numericUpDownOpacity.Value;
                    stamp.Rotation = (int)numericUpDownRotation.Value;
                    stampPreviewConfigEditor.PubDocStamp = stamp;
                    stampPreviewConfigEditor.Rotation = (float)numericUpDownRotation.Value;
                    stampPreviewConfigEditor.RefreshPreview();

                }
                else
                {
                    // A stamp that fails to load clears the preview instead of keeping the
                    // previous image.
                    stampPreviewConfigEditor.ResetAnnotation();
                    stampPreviewConfigEditor.RefreshPreview();
                }
            }
            catch (System.Exception)
            {
                
            }
        }

        private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            // Each change reloads the stamp from disk, because LoadStamp builds a new PubDocStamp
            // on every call.
            LoadStamp();
        }

        private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
        {
            LoadStamp();
        }

        private void FormSubStamp_Shown(object sender, EventArgs e)
        {
            // Loads on first show, so a Stamp value set by the caller before showing appears in
            // the preview.
            if (textBoxStampFile != null)
            {
                LoadStamp();
            }
        }
        #endregion
    } // End FormSubStamp
} // End namespace Server_Config_Tool
