/*
 * Maps two boolean preferences in APreferences.Keg onto two-entry combo boxes, where index 0
 * stands for true and index 1 for false; LoadSettings and SaveSettings convert between the two in
 * each direction.
 */
using System;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  /// <summary>
  /// Sketch To Scale preferences
  /// </summary>
  public class PreferencePanelSketchToScale : APreferencePanel
  {
    public PreferencePanelSketchToScale()
    {
      InitializeComponent();
    }

    public override String Category
    {
      get { return Resources.StrPreferencePanelSketchToScale; }
    }

    public override String Key
    {
      get { return "SketchToScale"; }
    }

    public override void LoadSettings()
    {
      // A stored true selects the first entry and false selects the second.
      comboBoxRotationInput.SelectedIndex = APreferences.Keg.SketchToScaleRelativeRotationInput ? 0 : 1;
      comboBoxDefaultEllipseMode.SelectedIndex = APreferences.Keg.SketchToScaleDefaultEllipseMode ? 0 : 1;
    }

    public override void SaveSettings()
    {
      // Only index 0 saves true, so entry 1 or no selection (-1) saves false.
      APreferences.Keg.SketchToScaleRelativeRotationInput = ( comboBoxRotationInput.SelectedIndex == 0 );
      APreferences.Keg.SketchToScaleDefaultEllipseMode = ( comboBoxDefaultEllipseMode.SelectedIndex == 0 );
    }

    #region component designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSketchToScale));
      this.groupBoxSketchToScale = new System.Windows.Forms.GroupBox();
      this.comboBoxDefaultEllipseMode = new System.Windows.Forms.ComboBox();
      this.labelDefaultEllipseMode = new System.Windows.Forms.Label();
      this.comboBoxRotationInput = new System.Windows.Forms.ComboBox();
      this.labelRotationInput = new System.Windows.Forms.Label();
      this.groupBoxSketchToScale.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxSketchToScale
      // 
      this.groupBoxSketchToScale.Controls.Add(this.comboBoxDefaultEllipseMode);
      this.groupBoxSketchToScale.Controls.Add(this.labelDefaultEllipseMode);
      this.groupBoxSketchToScale.Controls.Add(this.comboBoxRotationInput);
      this.groupBoxSketchToScale.Controls.Add(this.labelRotationInput);
      resources.ApplyResources(this.groupBoxSketchToScale, "groupBoxSketchToScale");
      this.groupBoxSketchToScale.Name = "groupBoxSketchToScale";
      this.groupBoxSketchToScale.TabStop = false;
      // 
      // comboBoxDefaultEllipseMode
      // 
      this.comboBoxDefaultEllipseMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDefaultEllipseMode.FormattingEnabled = true;
      this.comboBoxDefaultEllipseMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultEllipseMode.Items"),
            resources.GetString("comboBoxDefaultEllipseMode.Items1")});
      resources.ApplyResources(this.comboBoxDefaultEllipseMode, "comboBoxDefaultEllipseMode");
      this.comboBoxDefaultEllipseMode.Name = "comboBoxDefaultEllipseMode";
      // 
      // labelDefaultEllipseMode
      // 
      resources.ApplyResources(this.labelDefaultEllipseMode, "labelDefaultEllipseMode");
      this.labelDefaultEllipseMode.Name = "labelDefaultEllipseMode";
      // 
      // comboBoxRotationInput
      // 
      this.comboBoxRotationInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxRotationInput.FormattingEnabled = true;
      this.comboBoxRotationInput.Items.AddRange(new object[] {
            resources.GetString("comboBoxRotationInput.Items"),
            resources.GetString("comboBoxRotationInput.Items1")});
      resources.ApplyResources(this.comboBoxRotationInput, "comboBoxRotationInput");
      this.comboBoxRotationInput.Name = "comboBoxRotationInput";
      // 
      // labelRotationInput
      // 
      resources.ApplyResources(this.labelRotationInput, "labelRotationInput");
      this.labelRotationInput.Name = "labelRotationInput";
      // 
      // PreferencePanelSketchToScale
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBoxSketchToScale);
      this.Name = "PreferencePanelSketchToScale";
      this.groupBoxSketchToScale.ResumeLayout(false);
      this.ResumeLayout(false);

    }
        
    private System.Windows.Forms.GroupBox groupBoxSketchToScale;
    private System.Windows.Forms.ComboBox comboBoxDefaultEllipseMode;
    private System.Windows.Forms.Label labelDefaultEllipseMode;
    private System.Windows.Forms.ComboBox comboBoxRotationInput;
    private System.Windows.Forms.Label labelRotationInput;
    #endregion
  }
}
