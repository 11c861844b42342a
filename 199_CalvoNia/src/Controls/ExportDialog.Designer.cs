namespace CalvoNia.Controls
{
    partial class ExportDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDialog));
            this.titleLabel = new System.Windows.Forms.Label();
            this.bimDataAnd3DModelGroupLabel = new System.Windows.Forms.Label();
            this.processBimDataLabel = new System.Windows.Forms.Label();
            this.process3DModelLabel = new System.Windows.Forms.Label();
            this.saveBimDataLabel = new System.Windows.Forms.Label();
            this.sheetsGroupLabel = new System.Windows.Forms.Label();
            this.collectSheetsMetadataLabel = new System.Windows.Forms.Label();
            this.processSheetsLabel = new System.Windows.Forms.Label();
            this.saveSheetDataLabel = new System.Windows.Forms.Label();
            this.uploadDrawing2BimLabel = new System.Windows.Forms.Label();
            this.bimDataAnd3DModelPictureBox = new System.Windows.Forms.PictureBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.processBimDataPictureBox = new System.Windows.Forms.PictureBox();
            this.process3DModelPictureBox = new System.Windows.Forms.PictureBox();
            this.saveBimDataPictureBox = new System.Windows.Forms.PictureBox();
            this.sheetsPictureBox = new System.Windows.Forms.PictureBox();
            this.collectSheetMetadataPictureBox = new System.Windows.Forms.PictureBox();
            this.processSheetsPictureBox = new System.Windows.Forms.PictureBox();
            this.saveSheetDataPictureBox = new System.Windows.Forms.PictureBox();
            this.uploadDrawing2BimPictureBox = new System.Windows.Forms.PictureBox();
            this.msgTextBox = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bimDataAnd3DModelPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.processBimDataPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.process3DModelPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveBimDataPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetsPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.collectSheetMetadataPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.processSheetsPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveSheetDataPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uploadDrawing2BimPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.titleLabel.Location = new System.Drawing.Point(27, 25);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(536, 37);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Export Revit models to Mirilix Labs";
            // 
            // bimDataAnd3DModelGroupLabel
            // 
            this.bimDataAnd3DModelGroupLabel.AutoSize = true;
            this.bimDataAnd3DModelGroupLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.bimDataAnd3DModelGroupLabel.Location = new System.Drawing.Point(100, 93);
            this.bimDataAnd3DModelGroupLabel.Name = "bimDataAnd3DModelGroupLabel";
            this.bimDataAnd3DModelGroupLabel.Size = new System.Drawing.Size(287, 29);
            this.bimDataAnd3DModelGroupLabel.TabIndex = 1;
            this.bimDataAnd3DModelGroupLabel.Text = "BIM Data and 3D Model";
            // 
            // processBimDataLabel
            // 
            this.processBimDataLabel.AutoSize = true;
            this.processBimDataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.processBimDataLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.processBimDataLabel.Location = new System.Drawing.Point(130, 130);
            this.processBimDataLabel.Name = "processBimDataLabel";
            this.processBimDataLabel.Size = new System.Drawing.Size(204, 29);
            this.processBimDataLabel.TabIndex = 2;
            this.processBimDataLabel.Text = "Process BIM Data";
            // 
            // process3DModelLabel
            // 
            this.process3DModelLabel.AutoSize = true;
            this.process3DModelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.process3DModelLabel.Location = new System.Drawing.Point(131, 170);
            this.process3DModelLabel.Name = "process3DModelLabel";
            this.process3DModelLabel.Size = new System.Drawing.Size(211, 29);
            this.process3DModelLabel.TabIndex = 3;
            this.process3DModelLabel.Text = "Process 3D Model";
            // 
            // saveBimDataLabel
            // 
            this.saveBimDataLabel.AutoSize = true;
            this.saveBimDataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.saveBimDataLabel.Location = new System.Drawing.Point(130, 209);
            this.saveBimDataLabel.Name = "saveBimDataLabel";
            this.saveBimDataLabel.Size = new System.Drawing.Size(122, 29);
            this.saveBimDataLabel.TabIndex = 4;
            this.saveBimDataLabel.Text = "Save Data";
            // 
            // sheetsGroupLabel
            // 
            this.sheetsGroupLabel.AutoSize = true;
            this.sheetsGroupLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sheetsGroupLabel.Location = new System.Drawing.Point(101, 251);
            this.sheetsGroupLabel.Name = "sheetsGroupLabel";
            this.sheetsGroupLabel.Size = new System.Drawing.Size(94, 29);
            this.sheetsGroupLabel.TabIndex = 5;
            this.sheetsGroupLabel.Text = "Sheets";
            // 
            // collectSheetsMetadataLabel
            // 
            this.collectSheetsMetadataLabel.AutoSize = true;
            this.collectSheetsMetadataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.collectSheetsMetadataLabel.Location = new System.Drawing.Point(131, 290);
            this.collectSheetsMetadataLabel.Name = "collectSheetsMetadataLabel";
            this.collectSheetsMetadataLabel.Size = new System.Drawing.Size(274, 29);
            this.collectSheetsMetadataLabel.TabIndex = 6;
            this.collectSheetsMetadataLabel.Text = "Collect Sheets Metadata";
            // 
            // processSheetsLabel
            // 
            this.processSheetsLabel.AutoSize = true;
            this.processSheetsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.processSheetsLabel.Location = new System.Drawing.Point(131, 330);
            this.processSheetsLabel.Name = "processSheetsLabel";
            this.processSheetsLabel.Size = new System.Drawing.Size(182, 29);
            this.processSheetsLabel.TabIndex = 7;
            this.processSheetsLabel.Text = "Process Sheets";
            // 
            // saveSheetDataLabel
            // 
            this.saveSheetDataLabel.AutoSize = true;
            this.saveSheetDataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.saveSheetDataLabel.Location = new System.Drawing.Point(133, 372);
            this.saveSheetDataLabel.Name = "saveSheetDataLabel";
            this.saveSheetDataLabel.Size = new System.Drawing.Size(122, 29);
            this.saveSheetDataLabel.TabIndex = 8;
            this.saveSheetDataLabel.Text = "Save Data";
            // 
            // uploadDrawing2BimLabel
            // 
            this.uploadDrawing2BimLabel.AutoSize = true;
            this.uploadDrawing2BimLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.uploadDrawing2BimLabel.Location = new System.Drawing.Point(100, 415);
            this.uploadDrawing2BimLabel.Name = "uploadDrawing2BimLabel";
            this.uploadDrawing2BimLabel.Size = new System.Drawing.Size(288, 29);
            this.uploadDrawing2BimLabel.TabIndex = 9;
            this.uploadDrawing2BimLabel.Text = "Upload to Mirilix Labs";
            // 
            // bimDataAnd3DModelPictureBox
            // 
            this.bimDataAnd3DModelPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("bimDataAnd3DModelPictureBox.ErrorImage")));
            this.bimDataAnd3DModelPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("bimDataAnd3DModelPictureBox.Image")));
            this.bimDataAnd3DModelPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("bimDataAnd3DModelPictureBox.InitialImage")));
            this.bimDataAnd3DModelPictureBox.Location = new System.Drawing.Point(61, 95);
            this.bimDataAnd3DModelPictureBox.Name = "bimDataAnd3DModelPictureBox";
            this.bimDataAnd3DModelPictureBox.Size = new System.Drawing.Size(25, 24);
            this.bimDataAnd3DModelPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.bimDataAnd3DModelPictureBox.TabIndex = 10;
            this.bimDataAnd3DModelPictureBox.TabStop = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "CheckGrey.png");
            this.imageList.Images.SetKeyName(1, "CheckBlue.png");
            this.imageList.Images.SetKeyName(2, "progress.gif");
            this.imageList.Images.SetKeyName(3, "Close.png");
            // 
            // processBimDataPictureBox
            // 
            this.processBimDataPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("processBimDataPictureBox.ErrorImage")));
            this.processBimDataPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("processBimDataPictureBox.Image")));
            this.processBimDataPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("processBimDataPictureBox.InitialImage")));
            this.processBimDataPictureBox.Location = new System.Drawing.Point(93, 133);
            this.processBimDataPictureBox.Name = "processBimDataPictureBox";
            this.processBimDataPictureBox.Size = new System.Drawing.Size(25, 24);
            this.processBimDataPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.processBimDataPictureBox.TabIndex = 11;
            this.processBimDataPictureBox.TabStop = false;
            // 
            // process3DModelPictureBox
            // 
            this.process3DModelPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("process3DModelPictureBox.ErrorImage")));
            this.process3DModelPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("process3DModelPictureBox.Image")));
            this.process3DModelPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("process3DModelPictureBox.InitialImage")));
            this.process3DModelPictureBox.Location = new System.Drawing.Point(93, 173);
            this.process3DModelPictureBox.Name = "process3DModelPictureBox";
            this.process3DModelPictureBox.Size = new System.Drawing.Size(25, 24);
            this.process3DModelPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.process3DModelPictureBox.TabIndex = 12;
            this.process3DModelPictureBox.TabStop = false;
            // 
            // saveBimDataPictureBox
            // 
            this.saveBimDataPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("saveBimDataPictureBox.ErrorImage")));
            this.saveBimDataPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("saveBimDataPictureBox.Image")));
            this.saveBimDataPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("saveBimDataPictureBox.InitialImage")));
            this.saveBimDataPictureBox.Location = new System.Drawing.Point(93, 212);
            this.saveBimDataPictureBox.Name = "saveBimDataPictureBox";
            this.saveBimDataPictureBox.Size = new System.Drawing.Size(25, 24);
            this.saveBimDataPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.saveBimDataPictureBox.TabIndex = 13;
            this.saveBimDataPictureBox.TabStop = false;
            // 
            // sheetsPictureBox
            // 
            this.sheetsPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("sheetsPictureBox.ErrorImage")));
            this.sheetsPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("sheetsPictureBox.Image")));
            this.sheetsPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("sheetsPictureBox.InitialImage")));
            this.sheetsPictureBox.Location = new System.Drawing.Point(61, 253);
            this.sheetsPictureBox.Name = "sheetsPictureBox";
            this.sheetsPictureBox.Size = new System.Drawing.Size(25, 24);
            this.sheetsPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.sheetsPictureBox.TabIndex = 14;
            this.sheetsPictureBox.TabStop = false;
            // 
            // collectSheetMetadataPictureBox
            // 
            this.collectSheetMetadataPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("collectSheetMetadataPictureBox.ErrorImage")));
            this.collectSheetMetadataPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("collectSheetMetadataPictureBox.Image")));
            this.collectSheetMetadataPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("collectSheetMetadataPictureBox.InitialImage")));
            this.collectSheetMetadataPictureBox.Location = new System.Drawing.Point(93, 293);
            this.collectSheetMetadataPictureBox.Name = "collectSheetMetadataPictureBox";
            this.collectSheetMetadataPictureBox.Size = new System.Drawing.Size(25, 24);
            this.collectSheetMetadataPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.collectSheetMetadataPictureBox.TabIndex = 15;
            this.collectSheetMetadataPictureBox.TabStop = false;
            // 
            // processSheetsPictureBox
            // 
            this.processSheetsPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("processSheetsPictureBox.ErrorImage")));
            this.processSheetsPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("processSheetsPictureBox.Image")));
            this.processSheetsPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("processSheetsPictureBox.InitialImage")));
            this.processSheetsPictureBox.Location = new System.Drawing.Point(93, 333);
            this.processSheetsPictureBox.Name = "processSheetsPictureBox";
            this.processSheetsPictureBox.Size = new System.Drawing.Size(25, 24);
            this.processSheetsPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.processSheetsPictureBox.TabIndex = 16;
            this.processSheetsPictureBox.TabStop = false;
            // 
            // saveSheetDataPictureBox
            // 
            this.saveSheetDataPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("saveSheetDataPictureBox.ErrorImage")));
            this.saveSheetDataPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("saveSheetDataPictureBox.Image")));
            this.saveSheetDataPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("saveSheetDataPictureBox.InitialImage")));
            this.saveSheetDataPictureBox.Location = new System.Drawing.Point(93, 373);
            this.saveSheetDataPictureBox.Name = "saveSheetDataPictureBox";
            this.saveSheetDataPictureBox.Size = new System.Drawing.Size(25, 24);
            this.saveSheetDataPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.saveSheetDataPictureBox.TabIndex = 17;
            this.saveSheetDataPictureBox.TabStop = false;
            // 
            // uploadDrawing2BimPictureBox
            // 
            this.uploadDrawing2BimPictureBox.ErrorImage = ((System.Drawing.Image)(resources.GetObject("uploadDrawing2BimPictureBox.ErrorImage")));
            this.uploadDrawing2BimPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("uploadDrawing2BimPictureBox.Image")));
            this.uploadDrawing2BimPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("uploadDrawing2BimPictureBox.InitialImage")));
            this.uploadDrawing2BimPictureBox.Location = new System.Drawing.Point(61, 416);
            this.uploadDrawing2BimPictureBox.Name = "uploadDrawing2BimPictureBox";
            this.uploadDrawing2BimPictureBox.Size = new System.Drawing.Size(25, 24);
            this.uploadDrawing2BimPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.uploadDrawing2BimPictureBox.TabIndex = 18;
            this.uploadDrawing2BimPictureBox.TabStop = false;
            // 
            // msgTextBox
            // 
            this.msgTextBox.BackColor = System.Drawing.Color.LimeGreen;
            this.msgTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.msgTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.msgTextBox.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.msgTextBox.Location = new System.Drawing.Point(69, 471);
            this.msgTextBox.Margin = new System.Windows.Forms.Padding(10);
            this.msgTextBox.Name = "msgTextBox";
            this.msgTextBox.ReadOnly = true;
            this.msgTextBox.Size = new System.Drawing.Size(442, 28);
            this.msgTextBox.TabIndex = 19;
            this.msgTextBox.TabStop = false;
            this.msgTextBox.Text = "Successfully exported!";
            this.msgTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.msgTextBox.Visible = false;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.DarkGray;
            this.button1.Enabled = false;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(220, 521);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(128, 39);
            this.button1.TabIndex = 20;
            this.button1.Text = "Close";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ExportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(615, 572);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.msgTextBox);
            this.Controls.Add(this.uploadDrawing2BimPictureBox);
            this.Controls.Add(this.saveSheetDataPictureBox);
            this.Controls.Add(this.processSheetsPictureBox);
            this.Controls.Add(this.collectSheetMetadataPictureBox);
            this.Controls.Add(this.sheetsPictureBox);
            this.Controls.Add(this.saveBimDataPictureBox);
            this.Controls.Add(this.process3DModelPictureBox);
            this.Controls.Add(this.processBimDataPictureBox);
            this.Controls.Add(this.bimDataAnd3DModelPictureBox);
            this.Controls.Add(this.uploadDrawing2BimLabel);
            this.Controls.Add(this.saveSheetDataLabel);
            this.Controls.Add(this.processSheetsLabel);
            this.Controls.Add(this.collectSheetsMetadataLabel);
            this.Controls.Add(this.sheetsGroupLabel);
            this.Controls.Add(this.saveBimDataLabel);
            this.Controls.Add(this.process3DModelLabel);
            this.Controls.Add(this.processBimDataLabel);
            this.Controls.Add(this.bimDataAnd3DModelGroupLabel);
            this.Controls.Add(this.titleLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ExportDialog";
            this.Text = "Mirilix";
            ((System.ComponentModel.ISupportInitialize)(this.bimDataAnd3DModelPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.processBimDataPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.process3DModelPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveBimDataPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetsPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.collectSheetMetadataPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.processSheetsPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveSheetDataPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uploadDrawing2BimPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label bimDataAnd3DModelGroupLabel;
        private System.Windows.Forms.Label processBimDataLabel;
        private System.Windows.Forms.Label process3DModelLabel;
        private System.Windows.Forms.Label saveBimDataLabel;
        private System.Windows.Forms.Label sheetsGroupLabel;
        private System.Windows.Forms.Label collectSheetsMetadataLabel;
        private System.Windows.Forms.Label processSheetsLabel;
        private System.Windows.Forms.Label saveSheetDataLabel;
        private System.Windows.Forms.Label uploadDrawing2BimLabel;
        private System.Windows.Forms.PictureBox bimDataAnd3DModelPictureBox;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.PictureBox processBimDataPictureBox;
        private System.Windows.Forms.PictureBox process3DModelPictureBox;
        private System.Windows.Forms.PictureBox saveBimDataPictureBox;
        private System.Windows.Forms.PictureBox sheetsPictureBox;
        private System.Windows.Forms.PictureBox collectSheetMetadataPictureBox;
        private System.Windows.Forms.PictureBox processSheetsPictureBox;
        private System.Windows.Forms.PictureBox saveSheetDataPictureBox;
        private System.Windows.Forms.PictureBox uploadDrawing2BimPictureBox;
        private System.Windows.Forms.TextBox msgTextBox;
        private System.Windows.Forms.Button button1;
    }
}
