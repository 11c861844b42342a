/*
 * Copies rendering preferences from APreferences.Keg into the panel's controls in LoadSettings and
 * writes them back in SaveSettings. The three combo boxes are stored by their SelectedIndex, so
 * the order of their resource items must match the stored values. Resolution has two modes:
 * SaveSettings stores 0 for the system resolution, and LoadSettings treats any stored value below
 * 50 as that mode. The render style selection decides whether the refresh-rate controls are
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  public class PreferencePanelRendering : APreferencePanel
  {
    private IContainer components;
    private GroupBox m_groupBoxRenderOptions;
    private Label m_labelPixelsInch;
    private NumericUpDown m_numericUpDownRenderResolution;
    private RadioButton m_radioButtonResolutionCustom;
    private RadioButton m_radioButtonResolutionSystem;
    private Label m_labelResolution;
    private Label m_labelContinuousDrawRefreshRate;
    private ComboBox m_comboBoxContinuousDrawRenderRate;
    private Label m_labelRenderStyle;
    private ComboBox m_comboBoxRenderStyle;
    private CheckBox m_checkBoxBlendModes;
    private CheckBox m_checkBoxFillAntiAlias;
    private ComboBox m_comboBoxMaximumPrintDPI;
    private Label m_labelDimmerPagePercentage;
    private Label m_labelMaximumPrintDPI;
    private NumericUpDown m_numericUpDownDimmerPage;
    private CheckBox m_checkBoxCMYKColorCalibration;
    private CheckBox m_checkBoxUseLineWeights;
    private CheckBox m_checkBoxEnhanceThinLines;
    private ComboBox m_comboBoxRenderingEngine;
    private Label m_labelRenderingEngine;

    public PreferencePanelRendering()
    {
      this.InitializeComponent();
      // The engine combo is disabled as soon as it is built, so the user cannot change it, but
      // LoadSettings and SaveSettings still carry its index through unchanged.
      m_comboBoxRenderingEngine.Enabled = false;
    }

    public override string Category
    {
      get { return Resources.StrPreferencePanelRendering; }
    }

    public override string Key
    {
      get { return "Rendering"; }
    }

    public override void LoadSettings()
    {
      // The enum value is used directly as an index into the three resource items, so it must lie
      // between 0 and 2, or SelectedIndex throws.
      m_comboBoxRenderingEngine.SelectedIndex = (int)APreferences.Keg.RenderEngine;
      m_comboBoxRenderStyle.SelectedIndex = APreferences.Keg.RenderStyle;
      // SelectedIndexChanged does not fire when the stored index equals the current one, so the
      // handler is called directly to bring the refresh-rate controls in line; it ignores its null
      // arguments.
      m_comboBoxRenderStyle_OnSelectedIndexChanged(null, null);
      m_comboBoxContinuousDrawRenderRate.SelectedIndex = APreferences.Keg.RenderRate;

      m_checkBoxBlendModes.Checked = APreferences.Keg.BlendModes;
      m_checkBoxEnhanceThinLines.Checked = APreferences.Keg.EnhanceThinLines;
      m_checkBoxFillAntiAlias.Checked = APreferences.Keg.FillAntialiasing;
      m_checkBoxCMYKColorCalibration.Checked = APreferences.Keg.CMYKColorCalibration;
      m_checkBoxUseLineWeights.Checked = APreferences.Keg.LineWeightsOn;


      //Set Page Dim Percentage
      m_numericUpDownDimmerPage.Value = (decimal)APreferences.Keg.PageDimPercent;

      //Set Printing PPI
      m_comboBoxMaximumPrintDPI.Items.Clear();
      // The items must stay boxed ints, because SaveSettings unboxes SelectedItem straight to int.
      m_comboBoxMaximumPrintDPI.Items.Add(72);
      m_comboBoxMaximumPrintDPI.Items.Add(96);
      m_comboBoxMaximumPrintDPI.Items.Add(120);
      m_comboBoxMaximumPrintDPI.Items.Add(150);
      m_comboBoxMaximumPrintDPI.Items.Add(200);
      m_comboBoxMaximumPrintDPI.Items.Add(250);
      m_comboBoxMaximumPrintDPI.Items.Add(300);
      m_comboBoxMaximumPrintDPI.Items.Add(350);
      m_comboBoxMaximumPrintDPI.Items.Add(400);
      m_comboBoxMaximumPrintDPI.Items.Add(450);
      m_comboBoxMaximumPrintDPI.Items.Add(500);
      m_comboBoxMaximumPrintDPI.Items.Add(600);
      // SelectedItem matches by boxed int equality, so a stored DPI not in this list (e.g. 550)
      // leaves nothing selected, and SaveSettings then keeps the stored value.
      m_comboBoxMaximumPrintDPI.SelectedItem = APreferences.Keg.PrintingMaxDPI;

      // A value below 50 means system resolution; SaveSettings writes 0 for that case.
      float res = APreferences.Keg.Resolution;


      //System Res
      float systemResolution = Redline.SystemBaseScaleX*72f;
      // The format "0" rounds to a whole number; for example, a scale of 1.25 gives 90, and 90 is
      // shown in the label.
      m_radioButtonResolutionSystem.Text = string.Format(Resources.StrSystemResolution, systemResolution.ToString("0"));
      
      // The threshold equals the spinner's Minimum, so the 0 written by SaveSettings, and any
      // other value below the spinner's range, selects the system option.
      if (res < 50)
      {
        m_radioButtonResolutionSystem.Checked = true;
        m_radioButtonResolutionCustom.Checked = false;
        // The spinner range is 50 to 300, so a system resolution outside it is clamped to that range.
        m_numericUpDownRenderResolution.Value = Math.Min(Math.Max((decimal) systemResolution,
          m_numericUpDownRenderResolution.Minimum), m_numericUpDownRenderResolution.Maximum);
        // The spinner shows the system value but stays read-only until the custom option is
        // chosen.
        m_numericUpDownRenderResolution.Enabled = false;
      }
      else
      {
        m_radioButtonResolutionSystem.Checked = false;
        m_radioButtonResolutionCustom.Checked = true;
        // There is no clamp on this path, so a stored custom value must lie within 50 to 300 for
        // the assignment to be accepted.
        m_numericUpDownRenderResolution.Value = (decimal) res;
        m_numericUpDownRenderResolution.Enabled = true;
      }
    }

    public override void SaveSettings()
    {
      // The selected index is cast back to the enum, which again relies on the item order matching
      // the enum values.
      APreferences.Keg.RenderEngine = (APreferences.RenderingEngine2D)m_comboBoxRenderingEngine.SelectedIndex;
      APreferences.Keg.RenderStyle = m_comboBoxRenderStyle.SelectedIndex;
      APreferences.Keg.RenderRate = m_comboBoxContinuousDrawRenderRate.SelectedIndex;

      APreferences.Keg.BlendModes = m_checkBoxBlendModes.Checked;
      APreferences.Keg.EnhanceThinLines = m_checkBoxEnhanceThinLines.Checked;
      APreferences.Keg.FillAntialiasing = m_checkBoxFillAntiAlias.Checked;
      APreferences.Keg.CMYKColorCalibration = m_checkBoxCMYKColorCalibration.Checked;
      APreferences.Keg.LineWeightsOn = m_checkBoxUseLineWeights.Checked;

      //Set Page Dim Percentage
      APreferences.Keg.PageDimPercent = decimal.ToInt32(m_numericUpDownDimmerPage.Value);

      //Set Printing PPI
      if (m_comboBoxMaximumPrintDPI.SelectedItem != null)
        APreferences.Keg.PrintingMaxDPI = (int)m_comboBoxMaximumPrintDPI.SelectedItem;

      // The 0 stored here is read by LoadSettings as below 50, which restores the system option.
      if (m_radioButtonResolutionSystem.Checked)
      {
        APreferences.Keg.Resolution = 0;
      }
      else
      {
        // The spinner keeps one decimal place, so, for example, 96.5 is stored as 96.5f.
        APreferences.Keg.Resolution = decimal.ToSingle(m_numericUpDownRenderResolution.Value);
      }
    } 


    private void m_comboBoxRenderStyle_OnSelectedIndexChanged(object sender, EventArgs e)
    {
      // Only the second and third styles enable the label and combo; index 0, or -1 when nothing
      // is selected, disables both.
      m_labelContinuousDrawRefreshRate.Enabled = m_comboBoxContinuousDrawRenderRate.Enabled = 
        m_comboBoxRenderStyle.SelectedIndex == 1 || m_comboBoxRenderStyle.SelectedIndex == 2;
    }

    void m_radioButtonResolutionCustom_CheckedChanged(object sender, EventArgs e)
    {
      // Only the custom button has this handler, but the two radio buttons share a group box, so
      // checking the system button unchecks this one, and the handler runs then as well.
      m_numericUpDownRenderResolution.Enabled = m_radioButtonResolutionCustom.Checked;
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
    /// Builds the controls and applies their localized layout from resources; the DPI combo is left
    /// empty here and is filled in LoadSettings.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelRendering));
      m_groupBoxRenderOptions = new GroupBox();
      m_comboBoxRenderingEngine = new ComboBox();
      m_labelRenderingEngine = new Label();
      m_checkBoxEnhanceThinLines = new CheckBox();
      m_checkBoxUseLineWeights = new CheckBox();
      m_checkBoxCMYKColorCalibration = new CheckBox();
      m_labelPixelsInch = new Label();
      m_numericUpDownRenderResolution = new NumericUpDown();
      m_radioButtonResolutionCustom = new RadioButton();
      m_radioButtonResolutionSystem = new RadioButton();
      m_labelResolution = new Label();
      m_labelContinuousDrawRefreshRate = new Label();
      m_comboBoxContinuousDrawRenderRate = new ComboBox();
      m_labelRenderStyle = new Label();
      m_comboBoxRenderStyle = new ComboBox();
      m_checkBoxBlendModes = new CheckBox();
      m_checkBoxFillAntiAlias = new CheckBox();
      m_comboBoxMaximumPrintDPI = new ComboBox();
      m_labelDimmerPagePercentage = new Label();
      m_labelMaximumPrintDPI = new Label();
      m_numericUpDownDimmerPage = new NumericUpDown();
      m_groupBoxRenderOptions.SuspendLayout();
      ((ISupportInitialize)m_numericUpDownRenderResolution).BeginInit();
      ((ISupportInitialize)m_numericUpDownDimmerPage).BeginInit();
      this.SuspendLayout();
      // 
      // m_groupBoxRenderOptions
      // 
      resources.ApplyResources(m_groupBoxRenderOptions, "groupBoxRenderOptions");
      m_groupBoxRenderOptions.Controls.Add(m_comboBoxRenderingEngine);
      m_groupBoxRenderOptions.Controls.Add(m_labelRenderingEngine);
      m_groupBoxRenderOptions.Controls.Add(m_checkBoxEnhanceThinLines);
      m_groupBoxRenderOptions.Controls.Add(m_checkBoxUseLineWeights);
      m_groupBoxRenderOptions.Controls.Add(m_checkBoxCMYKColorCalibration);
      m_groupBoxRenderOptions.Controls.Add(m_labelPixelsInch);
      m_groupBoxRenderOptions.Controls.Add(m_numericUpDownRenderResolution);
      m_groupBoxRenderOptions.Controls.Add(m_radioButtonResolutionCustom);
      m_groupBoxRenderOptions.Controls.Add(m_radioButtonResolutionSystem);
      m_groupBoxRenderOptions.Controls.Add(m_labelResolution);
      m_groupBoxRenderOptions.Controls.Add(m_labelContinuousDrawRefreshRate);
      m_groupBoxRenderOptions.Controls.Add(m_comboBoxContinuousDrawRenderRate);
      m_groupBoxRenderOptions.Controls.Add(m_labelRenderStyle);
      m_groupBoxRenderOptions.Controls.Add(m_comboBoxRenderStyle);
      m_groupBoxRenderOptions.Controls.Add(m_checkBoxBlendModes);
      m_groupBoxRenderOptions.Controls.Add(m_checkBoxFillAntiAlias);
      m_groupBoxRenderOptions.Controls.Add(m_comboBoxMaximumPrintDPI);
      m_groupBoxRenderOptions.Controls.Add(m_labelDimmerPagePercentage);
      m_groupBoxRenderOptions.Controls.Add(m_labelMaximumPrintDPI);
      m_groupBoxRenderOptions.Controls.Add(m_numericUpDownDimmerPage);
      m_groupBoxRenderOptions.Name = "groupBoxRenderOptions";
      m_groupBoxRenderOptions.TabStop = false;
      // 
      // m_comboBoxRenderingEngine
      // 
      m_comboBoxRenderingEngine.DropDownStyle = ComboBoxStyle.DropDownList;
      m_comboBoxRenderingEngine.FormattingEnabled = true;
      m_comboBoxRenderingEngine.Items.AddRange(new object[] {
        resources.GetString("comboBoxRenderingEngine.Items"),
        resources.GetString("comboBoxRenderingEngine.Items1"),
        resources.GetString("comboBoxRenderingEngine.Items2")});
      resources.ApplyResources(m_comboBoxRenderingEngine, "comboBoxRenderingEngine");
      m_comboBoxRenderingEngine.Name = "comboBoxRenderingEngine";
      // 
      // m_labelRenderingEngine
      // 
      resources.ApplyResources(m_labelRenderingEngine, "labelRenderingEngine");
      m_labelRenderingEngine.Name = "labelRenderingEngine";
      // 
      // m_checkBoxEnhanceThinLines
      // 
      resources.ApplyResources(m_checkBoxEnhanceThinLines, "checkBoxEnhanceThinLines");
      m_checkBoxEnhanceThinLines.Name = "checkBoxEnhanceThinLines";
      m_checkBoxEnhanceThinLines.UseVisualStyleBackColor = true;
      // 
      // m_checkBoxUseLineWeights
      // 
      resources.ApplyResources(m_checkBoxUseLineWeights, "checkBoxUseLineWeights");
      m_checkBoxUseLineWeights.Checked = true;
      m_checkBoxUseLineWeights.CheckState = CheckState.Checked;
      m_checkBoxUseLineWeights.Name = "checkBoxUseLineWeights";
      m_checkBoxUseLineWeights.UseVisualStyleBackColor = true;
      // 
      // m_checkBoxCMYKColorCalibration
      // 
      resources.ApplyResources(m_checkBoxCMYKColorCalibration, "checkBoxCMYKColorCalibrations");
      m_checkBoxCMYKColorCalibration.Checked = true;
      m_checkBoxCMYKColorCalibration.CheckState = CheckState.Checked;
      m_checkBoxCMYKColorCalibration.Name = "checkBoxCMYKColorCalibrations";
      m_checkBoxCMYKColorCalibration.UseVisualStyleBackColor = true;
      // 
      // m_labelPixelsInch
      // 
      resources.ApplyResources(m_labelPixelsInch, "labelPixelsInch");
      m_labelPixelsInch.Name = "labelPixelsInch";
      // 
      // m_numericUpDownRenderResolution
      // 
      m_numericUpDownRenderResolution.DecimalPlaces = 1;
      m_numericUpDownRenderResolution.Increment = new decimal(new int[] { 10, 0, 0, 0 });
      resources.ApplyResources(m_numericUpDownRenderResolution, "numericUpDownRenderResolution");
      m_numericUpDownRenderResolution.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
      m_numericUpDownRenderResolution.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
      m_numericUpDownRenderResolution.Name = "numericUpDownRenderResolution";
      m_numericUpDownRenderResolution.Value = new decimal(new int[] { 50, 0, 0, 0 });
      // 
      // m_radioButtonResolutionCustom
      // 
      resources.ApplyResources(m_radioButtonResolutionCustom, "radioButtonResolutionCustom");
      m_radioButtonResolutionCustom.Name = "radioButtonResolutionCustom";
      m_radioButtonResolutionCustom.TabStop = true;
      m_radioButtonResolutionCustom.UseVisualStyleBackColor = true;
      m_radioButtonResolutionCustom.CheckedChanged += new EventHandler(m_radioButtonResolutionCustom_CheckedChanged);
      // 
      // m_radioButtonResolutionSystem
      // 
      resources.ApplyResources(m_radioButtonResolutionSystem, "radioButtonResolutionSystem");
      m_radioButtonResolutionSystem.Name = "radioButtonResolutionSystem";
      m_radioButtonResolutionSystem.TabStop = true;
      m_radioButtonResolutionSystem.UseVisualStyleBackColor = true;
      // 
      // m_labelResolution
      // 
      resources.ApplyResources(m_labelResolution, "labelResolution");
      m_labelResolution.Name = "labelResolution";
      // 
      // m_labelContinuousDrawRefreshRate
      // 
      resources.ApplyResources(m_labelContinuousDrawRefreshRate, "labelContinuousDrawRefreshRate");
      m_labelContinuousDrawRefreshRate.Name = "labelContinuousDrawRefreshRate";
      // 
      // m_comboBoxContinuousDrawRenderRate
      // 
      m_comboBoxContinuousDrawRenderRate.DropDownStyle = ComboBoxStyle.DropDownList;
      m_comboBoxContinuousDrawRenderRate.FormattingEnabled = true;
      m_comboBoxContinuousDrawRenderRate.Items.AddRange(new object[] {
        resources.GetString("comboBoxContinuousDrawRefreshRate.Items"),
        resources.GetString("comboBoxContinuousDrawRefreshRate.Items1"),
        resources.GetString("comboBoxContinuousDrawRefreshRate.Items2")});
      resources.ApplyResources(m_comboBoxContinuousDrawRenderRate, "comboBoxContinuousDrawRefreshRate");
      m_comboBoxContinuousDrawRenderRate.Name = "comboBoxContinuousDrawRefreshRate";
      // 
      // m_labelRenderStyle
      // 
      resources.ApplyResources(m_labelRenderStyle, "labelRenderStyle");
      m_labelRenderStyle.Name = "labelRenderStyle";
      // 
      // m_comboBoxRenderStyle
      // 
      m_comboBoxRenderStyle.DropDownStyle = ComboBoxStyle.DropDownList;
      m_comboBoxRenderStyle.FormattingEnabled = true;
      m_comboBoxRenderStyle.Items.AddRange(new object[] {
        resources.GetString("comboBoxRenderStyle.Items"),
        resources.GetString("comboBoxRenderStyle.Items1"),
        resources.GetString("comboBoxRenderStyle.Items2")});
      resources.ApplyResources(m_comboBoxRenderStyle, "comboBoxRenderStyle");
      m_comboBoxRenderStyle.Name = "comboBoxRenderStyle";
      m_comboBoxRenderStyle.SelectedIndexChanged += new EventHandler(m_comboBoxRenderStyle_OnSelectedIndexChanged);
      // 
      // m_checkBoxBlendModes
      // 
      resources.ApplyResources(m_checkBoxBlendModes, "checkBoxBlendModes");
      m_checkBoxBlendModes.Checked = true;
      m_checkBoxBlendModes.CheckState = CheckState.Checked;
      m_checkBoxBlendModes.Name = "checkBoxBlendModes";
      m_checkBoxBlendModes.UseVisualStyleBackColor = true;
      // 
      // m_checkBoxFillAntiAlias
      // 
      resources.ApplyResources(m_checkBoxFillAntiAlias, "checkBoxFillAntiAlias");
      m_checkBoxFillAntiAlias.Name = "checkBoxFillAntiAlias";
      m_checkBoxFillAntiAlias.UseVisualStyleBackColor = true;
      // 
      // m_comboBoxMaximumPrintDPI
      // 
      m_comboBoxMaximumPrintDPI.DropDownStyle = ComboBoxStyle.DropDownList;
      m_comboBoxMaximumPrintDPI.FormattingEnabled = true;
      resources.ApplyResources(m_comboBoxMaximumPrintDPI, "comboBoxMaximumPrintDPI");
      m_comboBoxMaximumPrintDPI.Name = "comboBoxMaximumPrintDPI";
      // 
      // m_labelDimmerPagePercentage
      // 
      resources.ApplyResources(m_labelDimmerPagePercentage, "labelDimmerPagePercentage");
      m_labelDimmerPagePercentage.Name = "labelDimmerPagePercentage";
      // 
      // m_labelMaximumPrintDPI
      // 
      resources.ApplyResources(m_labelMaximumPrintDPI, "labelMaximumPrintDPI");
      m_labelMaximumPrintDPI.Name = "labelMaximumPrintDPI";
      // 
      // m_numericUpDownDimmerPage
      // 
      m_numericUpDownDimmerPage.Increment = new decimal(new int[] { 5, 0, 0, 0 });
      resources.ApplyResources(m_numericUpDownDimmerPage, "numericUpDownDimmerPage");
      m_numericUpDownDimmerPage.Name = "numericUpDownDimmerPage";
      // 
      // PreferencePanelRendering
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(m_groupBoxRenderOptions);
      this.Name = "PreferencePanelRendering";
      m_groupBoxRenderOptions.ResumeLayout(false);
      m_groupBoxRenderOptions.PerformLayout();
      ((ISupportInitialize)m_numericUpDownRenderResolution).EndInit();
      ((ISupportInitialize)m_numericUpDownDimmerPage).EndInit();
      this.ResumeLayout(false);
    }
  }
}
