/*
 * Shows and edits three form-related preferences held on PreferenceKeg: two flags and a highlight
 * color stored as one ARGB integer. LoadSettings copies the stored values into the controls, and
 * SaveSettings writes them back. While the panel is shown, the color lives in the button's
 * BackColor. The slider sets its alpha channel, and the color drop-down supplies red, green and
 * blue.
 */
namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  using System;
  using System.Windows.Forms;
  using System.Drawing;
  using Mirilix.Framework.Dialogs.Preferences.Panels;
  using PreferenceKeg = DradeZa.PreferenceKeg;
  using UtilitiesColorDropDownControl = Mirilix.Utilities.GUI.DropDown.ColorDropDownControl;
  using UtilitiesColorDropDown = Mirilix.Utilities.GUI.DropDown.ColorDropDown;  
  public class PreferencePanelForms : APreferencePanel
  {
    #region Fields

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxForms;
    private System.Windows.Forms.CheckBox checkBoxEnableSingleKeyShortcutsWithFormFields;
    private System.Windows.Forms.CheckBox checkBoxEnableJavaScript;
    private System.Windows.Forms.Button buttonHilightColor;
    private System.Windows.Forms.Label labelChangeHilightColor;
    private System.Windows.Forms.Label labelHilightOpacity;
    private System.Windows.Forms.TrackBar trackBarHilightOpacity;
    private System.Windows.Forms.Label labelHilightOpacityTransparent;
    private System.Windows.Forms.Label labelHighlightOpacityOpaque;

    #endregion

    #region Public Methods and Operators

    public PreferencePanelForms()
    {
      this.InitializeComponent();
      // Must run after InitializeComponent so the button exists. Every color picked from the
      // drop-down passes through UpdatePreviewColor.
      UtilitiesColorDropDown.AttachButton(this.buttonHilightColor, true, true, false, this.UpdatePreviewColor);
    }

    #endregion

    #region Properties

    public override string Category
    {
      get
      {
        return Mirilix.Properties.Resources.StrPreferencePanelForms;
      }
    }

    public override string Key
    {
      get
      {
        return "Forms";
      }
    }

    #endregion

    #region Public Methods and Operators

    public override void LoadSettings()
    {
      this.checkBoxEnableSingleKeyShortcutsWithFormFields.Checked = PreferenceKeg.EnableSingleKeyShortcutsWithFormFields;
      this.checkBoxEnableJavaScript.Checked = PreferenceKeg.EnableJavaScript;
      // FromArgb(int) unpacks the stored integer, so the saved alpha returns with the color.
      var p = Color.FromArgb(PreferenceKeg.FormsHighlightColor);
      this.buttonHilightColor.BackColor = p;
      // The slider holds the inverse of alpha: alpha 200 gives 54, and alpha 0 gives 254, the
      // slider maximum.
      this.trackBarHilightOpacity.Value = 254 - p.A;
    }

    public override void SaveSettings()
    {
      PreferenceKeg.EnableSingleKeyShortcutsWithFormFields = this.checkBoxEnableSingleKeyShortcutsWithFormFields.Checked;
      PreferenceKeg.EnableJavaScript = this.checkBoxEnableJavaScript.Checked;
      // Only the color is stored, with the slider's alpha inside it; the next load rebuilds the
      // slider position from that alpha.
      PreferenceKeg.FormsHighlightColor = this.buttonHilightColor.BackColor.ToArgb();
    }
    #endregion

    #region Methods

    private void UpdatePreviewColor(Color newColor)
    {
      // Drops any alpha in the picked color and uses the slider's instead; for example, slider 54
      // yields alpha 200.
      var colorWithAlpha = Color.FromArgb(254 - this.trackBarHilightOpacity.Value, newColor.R, newColor.G, newColor.B);
      this.buttonHilightColor.BackColor = colorWithAlpha;
    }

    private void TrackBarHilightOpacityScroll(object sender, EventArgs e)
    {
      var color = this.buttonHilightColor.BackColor;
      // Uses the same inversion as LoadSettings, so scrolling changes only alpha and keeps the RGB
      // chosen earlier.
      var colorWithAlpha = Color.FromArgb(254 - this.trackBarHilightOpacity.Value, color.R, color.G, color.B);
      this.buttonHilightColor.BackColor = colorWithAlpha;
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
    /// Creates the controls, then applies their sizes, positions and texts from the class
    /// resources, with layout suspended until all are added.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelForms));
      this.groupBoxForms = new System.Windows.Forms.GroupBox();
      this.labelHighlightOpacityOpaque = new System.Windows.Forms.Label();
      this.labelHilightOpacityTransparent = new System.Windows.Forms.Label();
      this.trackBarHilightOpacity = new System.Windows.Forms.TrackBar();
      this.labelHilightOpacity = new System.Windows.Forms.Label();
      this.buttonHilightColor = new System.Windows.Forms.Button();
      this.labelChangeHilightColor = new System.Windows.Forms.Label();
      this.checkBoxEnableJavaScript = new System.Windows.Forms.CheckBox();
      this.checkBoxEnableSingleKeyShortcutsWithFormFields = new System.Windows.Forms.CheckBox();
      this.groupBoxForms.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarHilightOpacity)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBoxForms
      // 
      this.groupBoxForms.Controls.Add(this.labelHilightOpacityTransparent);
      this.groupBoxForms.Controls.Add(this.labelHighlightOpacityOpaque);
      this.groupBoxForms.Controls.Add(this.trackBarHilightOpacity);
      this.groupBoxForms.Controls.Add(this.labelHilightOpacity);
      this.groupBoxForms.Controls.Add(this.buttonHilightColor);
      this.groupBoxForms.Controls.Add(this.labelChangeHilightColor);
      this.groupBoxForms.Controls.Add(this.checkBoxEnableJavaScript);
      this.groupBoxForms.Controls.Add(this.checkBoxEnableSingleKeyShortcutsWithFormFields);
      resources.ApplyResources(this.groupBoxForms, "groupBoxForms");
      this.groupBoxForms.Name = "groupBoxForms";
      this.groupBoxForms.TabStop = false;
      // 
      // labelHighlightOpacityOpaque
      // 
      resources.ApplyResources(this.labelHighlightOpacityOpaque, "labelHighlightOpacityOpaque");
      this.labelHighlightOpacityOpaque.Name = "labelHighlightOpacityOpaque";

      // 
      // labelHilightOpacityTransparent
      // 
      resources.ApplyResources(this.labelHilightOpacityTransparent, "labelHilightOpacityTransparent");
      this.labelHilightOpacityTransparent.Name = "labelHilightOpacityTransparent";
      // 
      // trackBarHilightOpacity
      // 
      resources.ApplyResources(this.trackBarHilightOpacity, "trackBarHilightOpacity");
      this.trackBarHilightOpacity.Maximum = 254;
      this.trackBarHilightOpacity.Name = "trackBarHilightOpacity";
      this.trackBarHilightOpacity.TickFrequency = 51;
      this.trackBarHilightOpacity.Scroll += new System.EventHandler(this.TrackBarHilightOpacityScroll);
      // 
      // labelHilightOpacity
      // 
      resources.ApplyResources(this.labelHilightOpacity, "labelHilightOpacity");
      this.labelHilightOpacity.Name = "labelHilightOpacity";
      // 
      // buttonHilightColor
      // 
      resources.ApplyResources(this.buttonHilightColor, "buttonHilightColor");
      this.buttonHilightColor.Name = "buttonHilightColor";
      this.buttonHilightColor.UseVisualStyleBackColor = true;
      // 
      // labelChangeHilightColor
      // 
      resources.ApplyResources(this.labelChangeHilightColor, "labelChangeHilightColor");
      this.labelChangeHilightColor.Name = "labelChangeHilightColor";
      // 
      // checkBoxEnableJavaScript
      // 
      resources.ApplyResources(this.checkBoxEnableJavaScript, "checkBoxEnableJavaScript");
      this.checkBoxEnableJavaScript.Name = "checkBoxEnableJavaScript";
      this.checkBoxEnableJavaScript.UseVisualStyleBackColor = true;
      // 
      // checkBoxEnableSingleKeyShortcutsWithFormFields
      // 
      resources.ApplyResources(this.checkBoxEnableSingleKeyShortcutsWithFormFields, "checkBoxEnableSingleKeyShortcutsWithFormFields");
      this.checkBoxEnableSingleKeyShortcutsWithFormFields.Name = "checkBoxEnableSingleKeyShortcutsWithFormFields";
      this.checkBoxEnableSingleKeyShortcutsWithFormFields.UseVisualStyleBackColor = true;

      // 
      // PreferencePanelForms
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBoxForms);
      this.Name = "PreferencePanelForms";
      this.groupBoxForms.ResumeLayout(false);
      this.groupBoxForms.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarHilightOpacity)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
