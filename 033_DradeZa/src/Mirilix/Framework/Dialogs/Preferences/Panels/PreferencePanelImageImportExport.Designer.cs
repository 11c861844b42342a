namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  partial class PreferencePanelImageImportExport
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelImageImportExport));
            this.groupBoxConvertFromImage = new System.Windows.Forms.GroupBox();
            this.checkBoxScanColorImagesAsJPEG = new System.Windows.Forms.CheckBox();
            this.comboBoxImportResolution = new System.Windows.Forms.ComboBox();
            this.comboBoxImportColorspace = new System.Windows.Forms.ComboBox();
            this.labelImportResolution = new System.Windows.Forms.Label();
            this.labelImportColorspace = new System.Windows.Forms.Label();
            this.groupBoxConvertFromPDF = new System.Windows.Forms.GroupBox();
            this.checkBoxCreateMultiPageTIFFs = new System.Windows.Forms.CheckBox();
            this.labelExportTiffCompression = new System.Windows.Forms.Label();
            this.comboBoxMonochromeTiffCompression = new System.Windows.Forms.ComboBox();
            this.checkBoxExportOpenInViewer = new System.Windows.Forms.CheckBox();
            this.textBoxExportPageNumberingFormat = new System.Windows.Forms.TextBox();
            this.comboBoxExportResolution = new System.Windows.Forms.ComboBox();
            this.comboBoxExportColorspace = new System.Windows.Forms.ComboBox();
            this.labelExportPageNumbering = new System.Windows.Forms.Label();
            this.labelExportResolution = new System.Windows.Forms.Label();
            this.labelExportColorspace = new System.Windows.Forms.Label();
            this.groupBoxConvertFromImage.SuspendLayout();
            this.groupBoxConvertFromPDF.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxConvertFromImage
            // 
            this.groupBoxConvertFromImage.Controls.Add(this.checkBoxScanColorImagesAsJPEG);
            this.groupBoxConvertFromImage.Controls.Add(this.comboBoxImportResolution);
            this.groupBoxConvertFromImage.Controls.Add(this.comboBoxImportColorspace);
            this.groupBoxConvertFromImage.Controls.Add(this.labelImportResolution);
            this.groupBoxConvertFromImage.Controls.Add(this.labelImportColorspace);
            resources.ApplyResources(this.groupBoxConvertFromImage, "groupBoxConvertFromImage");
            this.groupBoxConvertFromImage.Name = "groupBoxConvertFromImage";
            this.groupBoxConvertFromImage.TabStop = false;
            // 
            // checkBoxScanColorImagesAsJPEG
            // 
            resources.ApplyResources(this.checkBoxScanColorImagesAsJPEG, "checkBoxScanColorImagesAsJPEG");
            this.checkBoxScanColorImagesAsJPEG.Name = "checkBoxScanColorImagesAsJPEG";
            this.checkBoxScanColorImagesAsJPEG.UseVisualStyleBackColor = true;
            // 
            // comboBoxImportResolution
            // 
            this.comboBoxImportResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportResolution.FormattingEnabled = true;
            this.comboBoxImportResolution.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportResolution.Items"),
            resources.GetString("comboBoxImportResolution.Items1"),
            resources.GetString("comboBoxImportResolution.Items2"),
            resources.GetString("comboBoxImportResolution.Items3"),
            resources.GetString("comboBoxImportResolution.Items4"),
            resources.GetString("comboBoxImportResolution.Items5"),
            resources.GetString("comboBoxImportResolution.Items6"),
            resources.GetString("comboBoxImportResolution.Items7"),
            resources.GetString("comboBoxImportResolution.Items8"),
            resources.GetString("comboBoxImportResolution.Items9"),
            resources.GetString("comboBoxImportResolution.Items10"),
            resources.GetString("comboBoxImportResolution.Items11"),
            resources.GetString("comboBoxImportResolution.Items12"),
            resources.GetString("comboBoxImportResolution.Items13"),
            resources.GetString("comboBoxImportResolution.Items14")});
            resources.ApplyResources(this.comboBoxImportResolution, "comboBoxImportResolution");
            this.comboBoxImportResolution.Name = "comboBoxImportResolution";
            // 
            // comboBoxImportColorspace
            // 
            this.comboBoxImportColorspace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportColorspace.FormattingEnabled = true;
            this.comboBoxImportColorspace.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportColorspace.Items"),
            resources.GetString("comboBoxImportColorspace.Items1"),
            resources.GetString("comboBoxImportColorspace.Items2"),
            resources.GetString("comboBoxImportColorspace.Items3")});
            resources.ApplyResources(this.comboBoxImportColorspace, "comboBoxImportColorspace");
            this.comboBoxImportColorspace.Name = "comboBoxImportColorspace";
            // 
            // labelImportResolution
            // 
            resources.ApplyResources(this.labelImportResolution, "labelImportResolution");
            this.labelImportResolution.Name = "labelImportResolution";
            // 
            // labelImportColorspace
            // 
            resources.ApplyResources(this.labelImportColorspace, "labelImportColorspace");
            this.labelImportColorspace.Name = "labelImportColorspace";
            // 
            // groupBoxConvertFromPDF
            // 
            this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxCreateMultiPageTIFFs);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportTiffCompression);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxMonochromeTiffCompression);
            this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxExportOpenInViewer);
            this.groupBoxConvertFromPDF.Controls.Add(this.textBoxExportPageNumberingFormat);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxExportResolution);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxExportColorspace);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportPageNumbering);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportResolution);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportColorspace);
            resources.ApplyResources(this.groupBoxConvertFromPDF, "groupBoxConvertFromPDF");
            this.groupBoxConvertFromPDF.Name = "groupBoxConvertFromPDF";
            this.groupBoxConvertFromPDF.TabStop = false;
            // 
            // labelExportTiffCompression
            // 
            resources.ApplyResources(this.labelExportTiffCompression, "labelExportTiffCompression");
            this.labelExportTiffCompression.Name = "labelExportTiffCompression";
            // 
            // comboBoxMonochromeTiffCompression
            // 
            this.comboBoxMonochromeTiffCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMonochromeTiffCompression.FormattingEnabled = true;
            this.comboBoxMonochromeTiffCompression.Items.AddRange(new object[] {
            resources.GetString("comboBoxMonochromeTiffCompression.Items"),
            resources.GetString("comboBoxMonochromeTiffCompression.Items1")});
            resources.ApplyResources(this.comboBoxMonochromeTiffCompression, "comboBoxMonochromeTiffCompression");
            this.comboBoxMonochromeTiffCompression.Name = "comboBoxMonochromeTiffCompression";
            // 
            // checkBoxExportOpenInViewer
            // 
            resources.ApplyResources(this.checkBoxExportOpenInViewer, "checkBoxExportOpenInViewer");
            this.checkBoxExportOpenInViewer.Name = "checkBoxExportOpenInViewer";
            this.checkBoxExportOpenInViewer.UseVisualStyleBackColor = true;
            // 
            // textBoxExportPageNumberingFormat
            // 
            resources.ApplyResources(this.textBoxExportPageNumberingFormat, "textBoxExportPageNumberingFormat");
            this.textBoxExportPageNumberingFormat.Name = "textBoxExportPageNumberingFormat";
            // 
            // comboBoxExportResolution
            // 
            this.comboBoxExportResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExportResolution.FormattingEnabled = true;
            this.comboBoxExportResolution.Items.AddRange(new object[] {
            resources.GetString("comboBoxExportResolution.Items"),
            resources.GetString("comboBoxExportResolution.Items1"),
            resources.GetString("comboBoxExportResolution.Items2"),
            resources.GetString("comboBoxExportResolution.Items3"),
            resources.GetString("comboBoxExportResolution.Items4"),
            resources.GetString("comboBoxExportResolution.Items5"),
            resources.GetString("comboBoxExportResolution.Items6"),
            resources.GetString("comboBoxExportResolution.Items7"),
            resources.GetString("comboBoxExportResolution.Items8"),
            resources.GetString("comboBoxExportResolution.Items9"),
            resources.GetString("comboBoxExportResolution.Items10"),
            resources.GetString("comboBoxExportResolution.Items11"),
            resources.GetString("comboBoxExportResolution.Items12"),
            resources.GetString("comboBoxExportResolution.Items13"),
            resources.GetString("comboBoxExportResolution.Items14")});
            resources.ApplyResources(this.comboBoxExportResolution, "comboBoxExportResolution");
            this.comboBoxExportResolution.Name = "comboBoxExportResolution";
            // 
            // comboBoxExportColorspace
            // 
            this.comboBoxExportColorspace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExportColorspace.FormattingEnabled = true;
            this.comboBoxExportColorspace.Items.AddRange(new object[] {
            resources.GetString("comboBoxExportColorspace.Items"),
            resources.GetString("comboBoxExportColorspace.Items1"),
            resources.GetString("comboBoxExportColorspace.Items2"),
            resources.GetString("comboBoxExportColorspace.Items3")});
            resources.ApplyResources(this.comboBoxExportColorspace, "comboBoxExportColorspace");
            this.comboBoxExportColorspace.Name = "comboBoxExportColorspace";
            // 
            // labelExportPageNumbering
            // 
            resources.ApplyResources(this.labelExportPageNumbering, "labelExportPageNumbering");
            this.labelExportPageNumbering.Name = "labelExportPageNumbering";
            // 
            // labelExportResolution
            // 
            resources.ApplyResources(this.labelExportResolution, "labelExportResolution");
            this.labelExportResolution.Name = "labelExportResolution";
            // 
            // labelExportColorspace
            // 
            resources.ApplyResources(this.labelExportColorspace, "labelExportColorspace");
            this.labelExportColorspace.Name = "labelExportColorspace";
            // 
            // checkBoxCreateMultiPageTIFFs
            // 
            resources.ApplyResources(this.checkBoxCreateMultiPageTIFFs, "checkBoxCreateMultiPageTIFFs");
            this.checkBoxCreateMultiPageTIFFs.Name = "checkBoxCreateMultiPageTIFFs";
            this.checkBoxCreateMultiPageTIFFs.UseVisualStyleBackColor = true;
            // 
            // PreferencePanelImageImportExport
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxConvertFromPDF);
            this.Controls.Add(this.groupBoxConvertFromImage);
            this.Name = "PreferencePanelImageImportExport";
            this.groupBoxConvertFromImage.ResumeLayout(false);
            this.groupBoxConvertFromImage.PerformLayout();
            this.groupBoxConvertFromPDF.ResumeLayout(false);
            this.groupBoxConvertFromPDF.PerformLayout();
            this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox groupBoxConvertFromImage;
    private System.Windows.Forms.GroupBox groupBoxConvertFromPDF;
    private System.Windows.Forms.ComboBox comboBoxImportResolution;
    private System.Windows.Forms.ComboBox comboBoxImportColorspace;
    private System.Windows.Forms.Label labelImportResolution;
    private System.Windows.Forms.Label labelImportColorspace;
    private System.Windows.Forms.TextBox textBoxExportPageNumberingFormat;
    private System.Windows.Forms.ComboBox comboBoxExportResolution;
    private System.Windows.Forms.ComboBox comboBoxExportColorspace;
    private System.Windows.Forms.Label labelExportPageNumbering;
    private System.Windows.Forms.Label labelExportResolution;
    private System.Windows.Forms.Label labelExportColorspace;
    private System.Windows.Forms.Label labelExportTiffCompression;
    private System.Windows.Forms.ComboBox comboBoxMonochromeTiffCompression;
    private System.Windows.Forms.CheckBox checkBoxExportOpenInViewer;
    private System.Windows.Forms.CheckBox checkBoxScanColorImagesAsJPEG;
    private System.Windows.Forms.CheckBox checkBoxCreateMultiPageTIFFs;
  }
}
