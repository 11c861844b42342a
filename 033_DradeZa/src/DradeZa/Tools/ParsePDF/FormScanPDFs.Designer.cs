namespace DradeZa.Tools.ParsePDF
{
    partial class FormScanPDFs
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.textBoxSourceFolder = new System.Windows.Forms.TextBox();
            this.buttonSourceFolder = new System.Windows.Forms.Button();
            this.labelBaseOutputFolder = new System.Windows.Forms.Label();
            this.textBoxBaseOutputFolder = new System.Windows.Forms.TextBox();
            this.buttonBaseOutputFolder = new System.Windows.Forms.Button();
            this.checkBoxIncludeSubFolders = new System.Windows.Forms.CheckBox();
            this.checkBoxScanAllXRefs = new System.Windows.Forms.CheckBox();
            this.checkBoxScanAllPages = new System.Windows.Forms.CheckBox();
            this.checkBoxReportByFile = new System.Windows.Forms.CheckBox();
            this.checkBoxPostProcess = new System.Windows.Forms.CheckBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new Mirilix.Utilities.GUI.BBFolderBrowserDialog();
            this.textBoxScanFile = new System.Windows.Forms.TextBox();
            this.buttonSourceFile = new System.Windows.Forms.Button();
            this.radioButtonScanFile = new System.Windows.Forms.RadioButton();
            this.radioButtonScanDir = new System.Windows.Forms.RadioButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.textBoxImage = new System.Windows.Forms.TextBox();
            this.buttonImage = new System.Windows.Forms.Button();
            this.checkBoxImage = new System.Windows.Forms.CheckBox();
            this.numericUpDownImageScale = new System.Windows.Forms.NumericUpDown();
            this.labelImageScale = new System.Windows.Forms.Label();
            this.labelImageScalePercent = new System.Windows.Forms.Label();
            this.checkBox2PassDraw = new System.Windows.Forms.CheckBox();
            this.buttonSourceDir = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageScale)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxSourceFolder
            // 
            this.textBoxSourceFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSourceFolder.Location = new System.Drawing.Point(136, 16);
            this.textBoxSourceFolder.Name = "textBoxSourceFolder";
            this.textBoxSourceFolder.Size = new System.Drawing.Size(399, 22);
            this.textBoxSourceFolder.TabIndex = 1;
            this.textBoxSourceFolder.Text = "C:\\Coyote\\PDFs\\Sec 00-10\\Section 00";
            // 
            // buttonSourceFolder
            // 
            this.buttonSourceFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSourceFolder.Location = new System.Drawing.Point(535, 16);
            this.buttonSourceFolder.Name = "buttonSourceFolder";
            this.buttonSourceFolder.Size = new System.Drawing.Size(24, 23);
            this.buttonSourceFolder.TabIndex = 2;
            this.buttonSourceFolder.Text = "...";
            this.buttonSourceFolder.Click += new System.EventHandler(this.buttonSourceFolder_Click);
            // 
            // labelBaseOutputFolder
            // 
            this.labelBaseOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelBaseOutputFolder.Location = new System.Drawing.Point(24, 468);
            this.labelBaseOutputFolder.Name = "labelBaseOutputFolder";
            this.labelBaseOutputFolder.Size = new System.Drawing.Size(112, 23);
            this.labelBaseOutputFolder.TabIndex = 3;
            this.labelBaseOutputFolder.Text = "Output Folder";
            this.labelBaseOutputFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxBaseOutputFolder
            // 
            this.textBoxBaseOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxBaseOutputFolder.Location = new System.Drawing.Point(136, 468);
            this.textBoxBaseOutputFolder.Name = "textBoxBaseOutputFolder";
            this.textBoxBaseOutputFolder.Size = new System.Drawing.Size(399, 22);
            this.textBoxBaseOutputFolder.TabIndex = 4;
            this.textBoxBaseOutputFolder.Text = "C:\\Coyote\\Output\\";
            // 
            // buttonBaseOutputFolder
            // 
            this.buttonBaseOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBaseOutputFolder.Location = new System.Drawing.Point(535, 468);
            this.buttonBaseOutputFolder.Name = "buttonBaseOutputFolder";
            this.buttonBaseOutputFolder.Size = new System.Drawing.Size(24, 23);
            this.buttonBaseOutputFolder.TabIndex = 5;
            this.buttonBaseOutputFolder.Text = "...";
            this.buttonBaseOutputFolder.Click += new System.EventHandler(this.buttonBaseOutputFolder_Click);
            // 
            // checkBoxIncludeSubFolders
            // 
            this.checkBoxIncludeSubFolders.Location = new System.Drawing.Point(144, 40);
            this.checkBoxIncludeSubFolders.Name = "checkBoxIncludeSubFolders";
            this.checkBoxIncludeSubFolders.Size = new System.Drawing.Size(272, 24);
            this.checkBoxIncludeSubFolders.TabIndex = 6;
            this.checkBoxIncludeSubFolders.Text = "Include Sub-Folders";
            // 
            // checkBoxScanAllXRefs
            // 
            this.checkBoxScanAllXRefs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxScanAllXRefs.Location = new System.Drawing.Point(144, 516);
            this.checkBoxScanAllXRefs.Name = "checkBoxScanAllXRefs";
            this.checkBoxScanAllXRefs.Size = new System.Drawing.Size(264, 24);
            this.checkBoxScanAllXRefs.TabIndex = 9;
            this.checkBoxScanAllXRefs.Text = "Scan All XRefs";
            // 
            // checkBoxScanAllPages
            // 
            this.checkBoxScanAllPages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxScanAllPages.Checked = true;
            this.checkBoxScanAllPages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxScanAllPages.Location = new System.Drawing.Point(144, 540);
            this.checkBoxScanAllPages.Name = "checkBoxScanAllPages";
            this.checkBoxScanAllPages.Size = new System.Drawing.Size(168, 24);
            this.checkBoxScanAllPages.TabIndex = 10;
            this.checkBoxScanAllPages.Text = "Scan All Pages";
            this.checkBoxScanAllPages.CheckedChanged += new System.EventHandler(this.checkBoxScanAllPages_CheckedChanged);
            // 
            // checkBoxReportByFile
            // 
            this.checkBoxReportByFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxReportByFile.Location = new System.Drawing.Point(144, 564);
            this.checkBoxReportByFile.Name = "checkBoxReportByFile";
            this.checkBoxReportByFile.Size = new System.Drawing.Size(264, 24);
            this.checkBoxReportByFile.TabIndex = 10;
            this.checkBoxReportByFile.Text = "Report By File";
            // 
            // checkBoxPostProcess
            // 
            this.checkBoxPostProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxPostProcess.Location = new System.Drawing.Point(144, 588);
            this.checkBoxPostProcess.Name = "checkBoxPostProcess";
            this.checkBoxPostProcess.Size = new System.Drawing.Size(264, 24);
            this.checkBoxPostProcess.TabIndex = 10;
            this.checkBoxPostProcess.Text = "PostProcess";
            // 
            // buttonStart
            // 
            this.buttonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStart.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonStart.Location = new System.Drawing.Point(399, 628);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 13;
            this.buttonStart.Text = "Start";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(479, 628);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 14;
            this.buttonCancel.Text = "Cancel";
            // 
            // textBoxScanFile
            // 
            this.textBoxScanFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxScanFile.Location = new System.Drawing.Point(136, 64);
            this.textBoxScanFile.Multiline = true;
            this.textBoxScanFile.Name = "textBoxScanFile";
            this.textBoxScanFile.Size = new System.Drawing.Size(399, 308);
            this.textBoxScanFile.TabIndex = 15;
            this.textBoxScanFile.WordWrap = false;
            this.textBoxScanFile.TextChanged += new System.EventHandler(this.textBoxScanFile_TextChanged);
            // 
            // buttonSourceFile
            // 
            this.buttonSourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSourceFile.Location = new System.Drawing.Point(535, 64);
            this.buttonSourceFile.Name = "buttonSourceFile";
            this.buttonSourceFile.Size = new System.Drawing.Size(24, 23);
            this.buttonSourceFile.TabIndex = 16;
            this.buttonSourceFile.Text = "...";
            this.buttonSourceFile.Click += new System.EventHandler(this.buttonSourceFile_Click);
            // 
            // radioButtonScanFile
            // 
            this.radioButtonScanFile.Location = new System.Drawing.Point(24, 64);
            this.radioButtonScanFile.Name = "radioButtonScanFile";
            this.radioButtonScanFile.Size = new System.Drawing.Size(104, 24);
            this.radioButtonScanFile.TabIndex = 17;
            this.radioButtonScanFile.Text = "Scan File";
            // 
            // radioButtonScanDir
            // 
            this.radioButtonScanDir.Checked = true;
            this.radioButtonScanDir.Location = new System.Drawing.Point(24, 16);
            this.radioButtonScanDir.Name = "radioButtonScanDir";
            this.radioButtonScanDir.Size = new System.Drawing.Size(104, 24);
            this.radioButtonScanDir.TabIndex = 18;
            this.radioButtonScanDir.TabStop = true;
            this.radioButtonScanDir.Text = "Scan Folder";
            this.radioButtonScanDir.CheckedChanged += new System.EventHandler(this.radioButtonScanDir_CheckedChanged);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "pdf";
            this.openFileDialog.Filter = "PDF Files|*.pdf";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Scan PDF File";
            // 
            // textBoxImage
            // 
            this.textBoxImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxImage.Enabled = false;
            this.textBoxImage.Location = new System.Drawing.Point(137, 380);
            this.textBoxImage.Name = "textBoxImage";
            this.textBoxImage.Size = new System.Drawing.Size(399, 22);
            this.textBoxImage.TabIndex = 20;
            this.textBoxImage.Text = "C:\\Coyote\\Image";
            // 
            // buttonImage
            // 
            this.buttonImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImage.Location = new System.Drawing.Point(536, 380);
            this.buttonImage.Name = "buttonImage";
            this.buttonImage.Size = new System.Drawing.Size(24, 23);
            this.buttonImage.TabIndex = 21;
            this.buttonImage.Text = "...";
            this.buttonImage.Click += new System.EventHandler(this.buttonImage_Click);
            // 
            // checkBoxImage
            // 
            this.checkBoxImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxImage.Location = new System.Drawing.Point(24, 380);
            this.checkBoxImage.Name = "checkBoxImage";
            this.checkBoxImage.Size = new System.Drawing.Size(112, 24);
            this.checkBoxImage.TabIndex = 22;
            this.checkBoxImage.Text = "Make Images";
            this.checkBoxImage.CheckedChanged += new System.EventHandler(this.checkBoxImage_CheckedChanged);
            // 
            // numericUpDownImageScale
            // 
            this.numericUpDownImageScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericUpDownImageScale.Enabled = false;
            this.numericUpDownImageScale.Location = new System.Drawing.Point(136, 412);
            this.numericUpDownImageScale.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownImageScale.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownImageScale.Name = "numericUpDownImageScale";
            this.numericUpDownImageScale.Size = new System.Drawing.Size(72, 22);
            this.numericUpDownImageScale.TabIndex = 23;
            this.numericUpDownImageScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // labelImageScale
            // 
            this.labelImageScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelImageScale.Enabled = false;
            this.labelImageScale.Location = new System.Drawing.Point(24, 412);
            this.labelImageScale.Name = "labelImageScale";
            this.labelImageScale.Size = new System.Drawing.Size(100, 23);
            this.labelImageScale.TabIndex = 25;
            this.labelImageScale.Text = "Image Scale";
            // 
            // labelImageScalePercent
            // 
            this.labelImageScalePercent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelImageScalePercent.Enabled = false;
            this.labelImageScalePercent.Location = new System.Drawing.Point(208, 412);
            this.labelImageScalePercent.Name = "labelImageScalePercent";
            this.labelImageScalePercent.Size = new System.Drawing.Size(32, 23);
            this.labelImageScalePercent.TabIndex = 26;
            this.labelImageScalePercent.Text = "%";
            // 
            // checkBox2PassDraw
            // 
            this.checkBox2PassDraw.AutoSize = true;
            this.checkBox2PassDraw.Location = new System.Drawing.Point(318, 542);
            this.checkBox2PassDraw.Name = "checkBox2PassDraw";
            this.checkBox2PassDraw.Size = new System.Drawing.Size(109, 21);
            this.checkBox2PassDraw.TabIndex = 27;
            this.checkBox2PassDraw.Text = "2 Pass Draw";
            this.checkBox2PassDraw.UseVisualStyleBackColor = true;
            // 
            // buttonSourceDir
            // 
            this.buttonSourceDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSourceDir.Location = new System.Drawing.Point(535, 93);
            this.buttonSourceDir.Name = "buttonSourceDir";
            this.buttonSourceDir.Size = new System.Drawing.Size(24, 23);
            this.buttonSourceDir.TabIndex = 16;
            this.buttonSourceDir.Text = "...";
            this.buttonSourceDir.Click += new System.EventHandler(this.buttonSourceFile_Click);
            // 
            // FormScanPDFs
            // 
            this.ClientSize = new System.Drawing.Size(572, 662);
            this.Controls.Add(this.checkBox2PassDraw);
            this.Controls.Add(this.labelImageScalePercent);
            this.Controls.Add(this.labelImageScale);
            this.Controls.Add(this.numericUpDownImageScale);
            this.Controls.Add(this.checkBoxImage);
            this.Controls.Add(this.textBoxImage);
            this.Controls.Add(this.buttonImage);
            this.Controls.Add(this.radioButtonScanDir);
            this.Controls.Add(this.textBoxScanFile);
            this.Controls.Add(this.checkBoxScanAllPages);
            this.Controls.Add(this.checkBoxReportByFile);
            this.Controls.Add(this.checkBoxPostProcess);
            this.Controls.Add(this.textBoxBaseOutputFolder);
            this.Controls.Add(this.textBoxSourceFolder);
            this.Controls.Add(this.radioButtonScanFile);
            this.Controls.Add(this.buttonSourceDir);
            this.Controls.Add(this.buttonSourceFile);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.checkBoxScanAllXRefs);
            this.Controls.Add(this.checkBoxIncludeSubFolders);
            this.Controls.Add(this.buttonBaseOutputFolder);
            this.Controls.Add(this.labelBaseOutputFolder);
            this.Controls.Add(this.buttonSourceFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormScanPDFs";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Scan PDF Files";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageScale)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxSourceFolder;
        private System.Windows.Forms.Button buttonSourceFolder;
        private System.Windows.Forms.Label labelBaseOutputFolder;
        private System.Windows.Forms.Button buttonBaseOutputFolder;
        private System.Windows.Forms.CheckBox checkBoxScanAllPages;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxBaseOutputFolder;
        private Mirilix.Utilities.GUI.BBFolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.CheckBox checkBoxIncludeSubFolders;
        private System.Windows.Forms.CheckBox checkBoxScanAllXRefs;
        private System.Windows.Forms.TextBox textBoxScanFile;
        private System.Windows.Forms.Button buttonSourceFile;
        private System.Windows.Forms.RadioButton radioButtonScanFile;
        private System.Windows.Forms.RadioButton radioButtonScanDir;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TextBox textBoxImage;
        private System.Windows.Forms.Button buttonImage;
        private System.Windows.Forms.CheckBox checkBoxImage;
        private System.Windows.Forms.NumericUpDown numericUpDownImageScale;
        private System.Windows.Forms.Label labelImageScale;
        private System.Windows.Forms.Label labelImageScalePercent;
        private System.Windows.Forms.CheckBox checkBoxReportByFile;
        private System.Windows.Forms.CheckBox checkBoxPostProcess;
        private System.Windows.Forms.CheckBox checkBox2PassDraw;
        private System.Windows.Forms.Button buttonSourceDir;
    }
}
