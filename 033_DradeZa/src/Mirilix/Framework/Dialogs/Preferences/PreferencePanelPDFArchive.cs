/*
 * Shows and edits PDF/A preferences held on PreferenceKeg: one flag and five integer choices. Each
 * integer is the selected index of a fixed drop-down list whose items come from resources, so the
 * order of those items decides what each stored number means. LoadSettings pushes the stored
 * values into the controls, and SaveSettings reads them back.
 */
namespace Mirilix.Framework.Dialogs.Preferences
{
  using System.Windows.Forms;
  using Mirilix.Framework.Dialogs.Preferences.Panels;
  using PreferenceKeg = DradeZa.PreferenceKeg;

  public class PreferencePanelPDFArchive : APreferencePanel
  {
    #region Constants

    /// <summary>
    /// A compile-time constant returned by Key, which can be read without creating a panel.
    /// </summary>
    public const string KEY = "PDFArchive";

    #endregion

    #region Fields

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxPDFAOptions;
    private System.Windows.Forms.ComboBox transparencyComboBox;
    private System.Windows.Forms.Label labelTransparency;
    private System.Windows.Forms.ComboBox unsupportedAnnotationsComboBox;
    private System.Windows.Forms.Label labelUnsuportedAnnotations;
    private System.Windows.Forms.Label labelEmbeddedFiles;
    private System.Windows.Forms.ComboBox embeddedFilesComboBox;
    private System.Windows.Forms.Label labelFormat;
    private System.Windows.Forms.ComboBox pdfaFormatComboBox;
    private System.Windows.Forms.CheckBox pdfaReadonlyLockCheckBox;
    private System.Windows.Forms.Label labelDefaultFormatValue;
    private System.Windows.Forms.ComboBox _pdfa3DContentComboBox;
    private System.Windows.Forms.Label label3DContent;

    #endregion

    #region Public Methods and Operators

    public PreferencePanelPDFArchive()
    {
      this.InitializeComponent();
    }

    #endregion

    #region Properties

    public override string Category
    {
      get
      {
        return Mirilix.Properties.Resources.StrPreferencePanelPDFA;
      }
    }

    public override string Key
    {
      get
      {
        return PreferencePanelPDFArchive.KEY;
      }
    }

    #endregion

    #region Methods

    public override void LoadSettings()
    {
      this.pdfaReadonlyLockCheckBox.Checked = PreferenceKeg.PDFALockReadonly;
      // WinForms throws if SelectedIndex lies outside -1 to the item count minus one. The format
      // list has two items, so only -1, 0 or 1 load.
      this.pdfaFormatComboBox.SelectedIndex = PreferenceKeg.PDFAFormat;
      // This list has three items, so 0 to 2 are accepted.
      this.unsupportedAnnotationsComboBox.SelectedIndex = PreferenceKeg.PDFAUnsuportedAnnotations;      
      this._pdfa3DContentComboBox.SelectedIndex = PreferenceKeg.PDFA3DContent;
      this.transparencyComboBox.SelectedIndex = PreferenceKeg.PDFATransparence;
      this.embeddedFilesComboBox.SelectedIndex = PreferenceKeg.PDFAEmbeddedFiles;
    }

    public override void SaveSettings()
    {
      PreferenceKeg.PDFALockReadonly = this.pdfaReadonlyLockCheckBox.Checked;
      // Stores -1 when nothing is selected, and the next load accepts that as no selection.
      PreferenceKeg.PDFAFormat = this.pdfaFormatComboBox.SelectedIndex;
      PreferenceKeg.PDFAUnsuportedAnnotations = this.unsupportedAnnotationsComboBox.SelectedIndex;
      PreferenceKeg.PDFA3DContent = this._pdfa3DContentComboBox.SelectedIndex;
      PreferenceKeg.PDFATransparence = this.transparencyComboBox.SelectedIndex;
      PreferenceKeg.PDFAEmbeddedFiles = this.embeddedFilesComboBox.SelectedIndex;
    }    

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }    

    /// <summary>
    /// Control Name values and resource keys follow names such as checkBoxPDFAReadonlyLock and
    /// comboBoxFormate, not the field names. A field can be renamed freely, but each key passed to
    /// ApplyResources or GetString must match the resources.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelPDFArchive));
      this.groupBoxPDFAOptions = new System.Windows.Forms.GroupBox();
      this.label3DContent = new System.Windows.Forms.Label();
      this._pdfa3DContentComboBox = new System.Windows.Forms.ComboBox();
      this.labelDefaultFormatValue = new System.Windows.Forms.Label();
      this.pdfaReadonlyLockCheckBox = new System.Windows.Forms.CheckBox();
      this.labelEmbeddedFiles = new System.Windows.Forms.Label();
      this.embeddedFilesComboBox = new System.Windows.Forms.ComboBox();
      this.transparencyComboBox = new System.Windows.Forms.ComboBox();
      this.labelTransparency = new System.Windows.Forms.Label();
      this.pdfaFormatComboBox = new System.Windows.Forms.ComboBox();
      this.unsupportedAnnotationsComboBox = new System.Windows.Forms.ComboBox();
      this.labelFormat = new System.Windows.Forms.Label();
      this.labelUnsuportedAnnotations = new System.Windows.Forms.Label();
      this.groupBoxPDFAOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxPDFAOptions
      // 
      this.groupBoxPDFAOptions.Controls.Add(this._pdfa3DContentComboBox);
      this.groupBoxPDFAOptions.Controls.Add(this.label3DContent);
      this.groupBoxPDFAOptions.Controls.Add(this.labelDefaultFormatValue);
      this.groupBoxPDFAOptions.Controls.Add(this.pdfaReadonlyLockCheckBox);
      this.groupBoxPDFAOptions.Controls.Add(this.labelEmbeddedFiles);
      this.groupBoxPDFAOptions.Controls.Add(this.embeddedFilesComboBox);
      this.groupBoxPDFAOptions.Controls.Add(this.transparencyComboBox);
      this.groupBoxPDFAOptions.Controls.Add(this.labelTransparency);
      this.groupBoxPDFAOptions.Controls.Add(this.pdfaFormatComboBox);
      this.groupBoxPDFAOptions.Controls.Add(this.unsupportedAnnotationsComboBox);
      this.groupBoxPDFAOptions.Controls.Add(this.labelFormat);
      this.groupBoxPDFAOptions.Controls.Add(this.labelUnsuportedAnnotations);
      resources.ApplyResources(this.groupBoxPDFAOptions, "groupBoxPDFAOptions");
      this.groupBoxPDFAOptions.Name = "groupBoxPDFAOptions";
      this.groupBoxPDFAOptions.TabStop = false;
      // 
      // labelDefaultFormatValue
      // 
      resources.ApplyResources(this.labelDefaultFormatValue, "labelDefaultFormatValue");
      this.labelDefaultFormatValue.Name = "labelDefaultFormatValue";
      // 
      // pdfaReadonlyLockCheckBox
      // 
      resources.ApplyResources(this.pdfaReadonlyLockCheckBox, "checkBoxPDFAReadonlyLock");
      this.pdfaReadonlyLockCheckBox.Name = "checkBoxPDFAReadonlyLock";
      this.pdfaReadonlyLockCheckBox.UseVisualStyleBackColor = true;
      // 
      // labelEmbeddedFiles
      // 
      resources.ApplyResources(this.labelEmbeddedFiles, "labelEmbeddedFiles");
      this.labelEmbeddedFiles.Name = "labelEmbeddedFiles";
      // 
      // embeddedFilesComboBox
      // 
      this.embeddedFilesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.embeddedFilesComboBox.FormattingEnabled = true;
      this.embeddedFilesComboBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxEmbeddedFiles.Items"),
            resources.GetString("comboBoxEmbeddedFiles.Items1")});
      resources.ApplyResources(this.embeddedFilesComboBox, "comboBoxEmbeddedFiles");
      this.embeddedFilesComboBox.Name = "comboBoxEmbeddedFiles";
      // 
      // comboBoxTransparency
      // 
      this.transparencyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.transparencyComboBox.FormattingEnabled = true;
      this.transparencyComboBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxTransparency.Items"),
            resources.GetString("comboBoxTransparency.Items1")});
      resources.ApplyResources(this.transparencyComboBox, "comboBoxTransparency");
      this.transparencyComboBox.Name = "comboBoxTransparency";
      // 
      // labelTransparency
      // 
      resources.ApplyResources(this.labelTransparency, "labelTransparency");
      this.labelTransparency.Name = "labelTransparency";
      // 
      // comboBoxFormate
      // 
      this.pdfaFormatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.pdfaFormatComboBox.FormattingEnabled = true;
      this.pdfaFormatComboBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxFormate.Items"),
            resources.GetString("comboBoxFormate.Items1")});
      resources.ApplyResources(this.pdfaFormatComboBox, "comboBoxFormate");
      this.pdfaFormatComboBox.Name = "comboBoxFormate";
      // 
      // comboBoxUnsuportedAnnotations
      // 
      this.unsupportedAnnotationsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.unsupportedAnnotationsComboBox.FormattingEnabled = true;
      this.unsupportedAnnotationsComboBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxUnsuportedAnnotations.Items"),
            resources.GetString("comboBoxUnsuportedAnnotations.Items1"),
            resources.GetString("comboBoxUnsuportedAnnotations.Items2")});
      resources.ApplyResources(this.unsupportedAnnotationsComboBox, "comboBoxUnsuportedAnnotations");
      this.unsupportedAnnotationsComboBox.Name = "comboBoxUnsuportedAnnotations";
      // 
      // labelFormat
      // 
      resources.ApplyResources(this.labelFormat, "labelFormat");
      this.labelFormat.Name = "labelFormat";
      // 
      // labelUnsuportedAnnotations
      // 
      resources.ApplyResources(this.labelUnsuportedAnnotations, "labelUnsuportedAnnotations");
      this.labelUnsuportedAnnotations.Name = "labelUnsuportedAnnotations";
      // 
      // comboBox3DContent
      // 
      this._pdfa3DContentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._pdfa3DContentComboBox.FormattingEnabled = true;
      this._pdfa3DContentComboBox.Items.AddRange(new object[] {
            resources.GetString("comboBox3DContent.Items"),
            resources.GetString("comboBox3DContent.Items1")});
      resources.ApplyResources(this._pdfa3DContentComboBox, "comboBox3DContent");
      this._pdfa3DContentComboBox.Name = "comboBox3DContent";
      // 
      // label3DContent
      // 
      resources.ApplyResources(this.label3DContent, "label3DContent");
      this.label3DContent.Name = "label3DContent";
      // 
      // PreferencePanelPDFArchive
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBoxPDFAOptions);
      this.Name = "PreferencePanelPDFArchive";
      this.groupBoxPDFAOptions.ResumeLayout(false);
      this.groupBoxPDFAOptions.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
