/*
 * A modal dialog that edits the four markup summary margins held in APreferences.Keg. The Load
 * handler copies the stored values into the spinners. The OK button writes them back through
 * SaveMargins before the dialog closes with OK, while Cancel leaves the preferences as they were.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
  public class DialogPDFSummaryMargins:Form
  {
    #region Constructors
    public DialogPDFSummaryMargins(float pMaxTopMargin)
    {
      this.InitializeComponent();
      // This replaces the designer maximum for the top margin: the caller's value is divided by
      // 72, so 360 gives a maximum of 5.
      this.numericUpDownMarginTop.Maximum = (decimal)(pMaxTopMargin/72.0f);
    }
    #endregion Constructors


    #region Methods
    // Event handlers
    private void DialogMarkupSummaryMargins_Load(object sender, EventArgs e)
    {
      //Load values here
      this.numericUpDownMarginLeft.Value = (decimal)DradeZa.APreferences.Keg.MarkupSummaryLeftMargin; 
      // Assigning Value outside a spinner's Minimum and Maximum throws
      // ArgumentOutOfRangeException, so the stored margins must fit those ranges.
      this.numericUpDownMarginTop.Value = (decimal)DradeZa.APreferences.Keg.MarkupSummaryTopMargin; 
      this.numericUpDownMarginRight.Value = (decimal)DradeZa.APreferences.Keg.MarkupSummaryRightMargin; 
      this.numericUpDownMarginBottom.Value = (decimal)DradeZa.APreferences.Keg.MarkupSummaryBottomMargin; 
    }


    private void OK_Click(object sender, EventArgs e)
    {
      // The button's DialogResult is OK, so the form closes after this handler saves.
      SaveMargins();
    }
    #endregion Methods

    protected void SaveMargins()
    {
      // Decimal spinner values are narrowed back to the float preferences.
      DradeZa.APreferences.Keg.MarkupSummaryLeftMargin = (float)this.numericUpDownMarginLeft.Value;
      DradeZa.APreferences.Keg.MarkupSummaryTopMargin = (float)this.numericUpDownMarginTop.Value;
      DradeZa.APreferences.Keg.MarkupSummaryRightMargin = (float)this.numericUpDownMarginRight.Value;
      DradeZa.APreferences.Keg.MarkupSummaryBottomMargin = (float)this.numericUpDownMarginBottom.Value;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #region Windows Designer
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPDFSummaryMargins));
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.groupBoxMargins = new System.Windows.Forms.GroupBox();
      this.labelMarginRight = new System.Windows.Forms.Label();
      this.numericUpDownMarginRight = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownMarginLeft = new System.Windows.Forms.NumericUpDown();
      this.labelMarginLeft = new System.Windows.Forms.Label();
      this.numericUpDownMarginBottom = new System.Windows.Forms.NumericUpDown();
      this.labelBottom = new System.Windows.Forms.Label();
      this.labelMarginTop = new System.Windows.Forms.Label();
      this.numericUpDownMarginTop = new System.Windows.Forms.NumericUpDown();
      this.groupBoxMargins.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).BeginInit();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.OK_Click);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // groupBoxMargins
      // 
      this.groupBoxMargins.Controls.Add(this.labelMarginRight);
      this.groupBoxMargins.Controls.Add(this.numericUpDownMarginRight);
      this.groupBoxMargins.Controls.Add(this.numericUpDownMarginLeft);
      this.groupBoxMargins.Controls.Add(this.labelMarginLeft);
      this.groupBoxMargins.Controls.Add(this.numericUpDownMarginBottom);
      this.groupBoxMargins.Controls.Add(this.labelBottom);
      this.groupBoxMargins.Controls.Add(this.labelMarginTop);
      this.groupBoxMargins.Controls.Add(this.numericUpDownMarginTop);
      resources.ApplyResources(this.groupBoxMargins, "groupBoxMargins");
      this.groupBoxMargins.Name = "groupBoxMargins";
      this.groupBoxMargins.TabStop = false;
      // 
      // labelMarginRight
      // 
      resources.ApplyResources(this.labelMarginRight, "labelMarginRight");
      this.labelMarginRight.Name = "labelMarginRight";
      // 
      // numericUpDownMarginRight
      // 
      this.numericUpDownMarginRight.DecimalPlaces = 2;
      this.numericUpDownMarginRight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      resources.ApplyResources(this.numericUpDownMarginRight, "numericUpDownMarginRight");
      this.numericUpDownMarginRight.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
      this.numericUpDownMarginRight.Name = "numericUpDownMarginRight";
      // 
      // numericUpDownMarginLeft
      // 
      this.numericUpDownMarginLeft.DecimalPlaces = 2;
      this.numericUpDownMarginLeft.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      resources.ApplyResources(this.numericUpDownMarginLeft, "numericUpDownMarginLeft");
      this.numericUpDownMarginLeft.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
      this.numericUpDownMarginLeft.Name = "numericUpDownMarginLeft";
      // 
      // labelMarginLeft
      // 
      resources.ApplyResources(this.labelMarginLeft, "labelMarginLeft");
      this.labelMarginLeft.Name = "labelMarginLeft";
      // 
      // numericUpDownMarginBottom
      // 
      this.numericUpDownMarginBottom.DecimalPlaces = 2;
      this.numericUpDownMarginBottom.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      resources.ApplyResources(this.numericUpDownMarginBottom, "numericUpDownMarginBottom");
      this.numericUpDownMarginBottom.Maximum = new decimal(new int[] {
            55,
            0,
            0,
            65536});
      this.numericUpDownMarginBottom.Name = "numericUpDownMarginBottom";
      // 
      // labelBottom
      // 
      resources.ApplyResources(this.labelBottom, "labelBottom");
      this.labelBottom.Name = "labelBottom";
      // 
      // labelMarginTop
      // 
      resources.ApplyResources(this.labelMarginTop, "labelMarginTop");
      this.labelMarginTop.Name = "labelMarginTop";
      // 
      // numericUpDownMarginTop
      // 
      this.numericUpDownMarginTop.DecimalPlaces = 2;
      this.numericUpDownMarginTop.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      resources.ApplyResources(this.numericUpDownMarginTop, "numericUpDownMarginTop");
      this.numericUpDownMarginTop.Maximum = new decimal(new int[] {
            55,
            0,
            0,
            65536});
      this.numericUpDownMarginTop.Name = "numericUpDownMarginTop";
      // 
      // DialogMarkupSummaryMargins
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.groupBoxMargins);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DialogPDFSummaryMargins";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.DialogMarkupSummaryMargins_Load);
      this.groupBoxMargins.ResumeLayout(false);
      this.groupBoxMargins.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion Windows Designer

    #region Member Variables
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.GroupBox groupBoxMargins;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginTop;
    private System.Windows.Forms.Label labelMarginTop;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginBottom;
    private System.Windows.Forms.Label labelBottom;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginLeft;
    private System.Windows.Forms.Label labelMarginLeft;
    private System.Windows.Forms.Label labelMarginRight;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginRight;
    #endregion Member Variables
  }
}
