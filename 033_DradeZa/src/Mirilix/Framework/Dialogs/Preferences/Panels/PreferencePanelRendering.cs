/*
 * Copies rendering preferences between PreferenceKeg and the panel's controls: LoadSettings fills
 * the controls and SaveSettings writes them back. The engine combo is disabled, so its index is
 * shown and saved but cannot be edited here. The refresh-rate combo and its label are enabled only
 * for the second or third render style, whenever the style changes and once during load.
 * Resolution is stored as one float, where any value below 50 stands for the system resolution and
 * saving that choice writes 0.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.Preferences;
using DradeZa;
using Mirilix.Properties;
namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class PreferencePanelRendering : APreferencePanel
	{
		public override string Category
		{
			get { return Resources.StrPreferencePanelRendering; }
		}

		public override string Key
		{
			get { return "Rendering"; }
		}

		public PreferencePanelRendering()
		{
			InitializeComponent();
			// Disabled after InitializeComponent, so its state is set last.
			this.comboEngine.Enabled = false;
		}

		public override void LoadSettings()
		{
			this.comboEngine.SelectedIndex = PreferenceKeg.RenderEngine;
			this.comboStyle.SelectedIndex = PreferenceKeg.RenderStyle;
			// Runs the style handler directly, because assigning the same index as before raises
			// no SelectedIndexChanged and the rate controls' enabled state would otherwise stay
			// stale.
			this.comboBoxContinuousDrawRefreshRate_SelectedIndexChanged(null, null);
			this.comboRate.SelectedIndex = PreferenceKeg.RenderRate;
			this.checkBlend.Checked = PreferenceKeg.BlendModes;
			this.checkThinLines.Checked = PreferenceKeg.EnhanceThinLines;
			this.checkFillAA.Checked = PreferenceKeg.FillAntialiasing;
            this.checkCMYK.Checked = PreferenceKeg.CMYKColorCalibration;
            this.checkPenWidth.Checked = PreferenceKeg.LineWeightsOn;
			numericPageDimmer.Value = PreferenceKeg.PageDimPercent;

			// Rebuilt on every load from boxed ints, so SelectedItem matches the stored int by
			// value and SaveSettings can cast it back; a stored value not in the list leaves
			// nothing selected.
			comboRenderDPI.Items.Clear();
			comboRenderDPI.Items.Add(72);
			comboRenderDPI.Items.Add(96);
			comboRenderDPI.Items.Add(120);
			comboRenderDPI.Items.Add(150);
			comboRenderDPI.Items.Add(200);
			comboRenderDPI.Items.Add(250);
			comboRenderDPI.Items.Add(300);
			comboRenderDPI.Items.Add(350);
			comboRenderDPI.Items.Add(400);
			comboRenderDPI.Items.Add(450);
			comboRenderDPI.Items.Add(500);
			comboRenderDPI.Items.Add(600);
			comboRenderDPI.SelectedItem = PreferenceKeg.PrintingMaxDPI;

			float fRes = PreferenceKeg.Resolution;
			// A SystemBaseScaleX of 1.25, for example, gives 90, which the label shows as "90".
			float fSysRes = Redline.SystemBaseScaleX * 72;

			radioSystemResolution.Text = String.Format(Resources.StrSystemResolution,
														fSysRes.ToString("0"));
			
			// Catches the 0 that SaveSettings writes for the system choice; 50 is also the numeric
			// box's minimum.
			if (fRes < 50)
			{
				radioSystemResolution.Checked = true;
				radioCustomResolution.Checked = false;
				// Shows the system value while disabled, clamped to the control's 50–300 range.
				numericResolution.Value = Math.Min(Math.Max(Convert.ToDecimal(fSysRes),
					numericResolution.Minimum), numericResolution.Maximum);
				numericResolution.Enabled = false;
			}
			else
			{
				radioSystemResolution.Checked = false;
				radioCustomResolution.Checked = true;
				numericResolution.Value = Convert.ToDecimal(fRes);
				numericResolution.Enabled = true;
			}
		}

		public override void SaveSettings()
		{
			PreferenceKeg.RenderEngine = this.comboEngine.SelectedIndex;
			PreferenceKeg.RenderStyle = this.comboStyle.SelectedIndex;
			PreferenceKeg.RenderRate = this.comboRate.SelectedIndex;
			PreferenceKeg.BlendModes = this.checkBlend.Checked;
			PreferenceKeg.EnhanceThinLines = this.checkThinLines.Checked;
			PreferenceKeg.FillAntialiasing = this.checkFillAA.Checked;
            PreferenceKeg.CMYKColorCalibration = this.checkCMYK.Checked;
            PreferenceKeg.LineWeightsOn = checkPenWidth.Checked;
			
			// Decimal.ToInt32 drops any fraction toward zero.
			PreferenceKeg.PageDimPercent = Decimal.ToInt32(numericPageDimmer.Value);
			// With nothing selected the stored value is kept.
			if (comboRenderDPI.SelectedItem != null)
				PreferenceKeg.PrintingMaxDPI = (int)comboRenderDPI.SelectedItem;
			
			// Writes 0 rather than the displayed system figure, so the next load takes the
			// below-50 branch and recomputes that figure.
			if (radioSystemResolution.Checked)
				PreferenceKeg.Resolution = 0f;
			else
				PreferenceKeg.Resolution = Decimal.ToSingle(numericResolution.Value);
		}



		/// <summary>
		/// Attached to the style combo's SelectedIndexChanged, and called by LoadSettings with null
		/// arguments, which it ignores. Style index 1 or 2 enables both controls; index 0 or no
		/// selection (-1) disables them.
		/// </summary>
		private void comboBoxContinuousDrawRefreshRate_SelectedIndexChanged(object sender, EventArgs e)
		{
			labelContinuousDrawRefreshRate.Enabled = this.comboRate.Enabled = this.comboStyle.SelectedIndex == 1 || this.comboStyle.SelectedIndex == 2;
		}

		/// <summary>
		/// Only the custom radio is wired here. Both radios sit in the same group box, so checking
		/// the system radio unchecks this one and the handler still runs.
		/// </summary>
		private void radioButtonResolutionCustom_CheckedChanged(object sender, EventArgs e)
		{
			numericResolution.Enabled = radioCustomResolution.Checked;
		}

		#region Windows Form Designer generated code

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelRendering));
            this.groupBoxRenderOptions = new System.Windows.Forms.GroupBox();
            this.comboEngine = new System.Windows.Forms.ComboBox();
            this.labelRenderingEngine = new System.Windows.Forms.Label();
            this.checkThinLines = new System.Windows.Forms.CheckBox();
            this.checkPenWidth = new System.Windows.Forms.CheckBox();
            this.checkCMYK = new System.Windows.Forms.CheckBox();
            this.labelPixelsInch = new System.Windows.Forms.Label();
            this.numericResolution = new System.Windows.Forms.NumericUpDown();
            this.radioCustomResolution = new System.Windows.Forms.RadioButton();
            this.radioSystemResolution = new System.Windows.Forms.RadioButton();
            this.labelResolution = new System.Windows.Forms.Label();
            this.labelContinuousDrawRefreshRate = new System.Windows.Forms.Label();
            this.comboRate = new System.Windows.Forms.ComboBox();
            this.labelRenderStyle = new System.Windows.Forms.Label();
            this.comboStyle = new System.Windows.Forms.ComboBox();
            this.checkBlend = new System.Windows.Forms.CheckBox();
            this.checkFillAA = new System.Windows.Forms.CheckBox();
            this.comboRenderDPI = new System.Windows.Forms.ComboBox();
            this.labelDimmerPagePercentage = new System.Windows.Forms.Label();
            this.labelMaximumPrintDPI = new System.Windows.Forms.Label();
            this.numericPageDimmer = new System.Windows.Forms.NumericUpDown();
            this.groupBoxRenderOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericResolution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPageDimmer)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxRenderOptions
            // 
            resources.ApplyResources(this.groupBoxRenderOptions, "groupBoxRenderOptions");
            this.groupBoxRenderOptions.Controls.Add(this.comboEngine);
            this.groupBoxRenderOptions.Controls.Add(this.labelRenderingEngine);
            this.groupBoxRenderOptions.Controls.Add(this.checkThinLines);
            this.groupBoxRenderOptions.Controls.Add(this.checkPenWidth);
            this.groupBoxRenderOptions.Controls.Add(this.checkCMYK);
            this.groupBoxRenderOptions.Controls.Add(this.labelPixelsInch);
            this.groupBoxRenderOptions.Controls.Add(this.numericResolution);
            this.groupBoxRenderOptions.Controls.Add(this.radioCustomResolution);
            this.groupBoxRenderOptions.Controls.Add(this.radioSystemResolution);
            this.groupBoxRenderOptions.Controls.Add(this.labelResolution);
            this.groupBoxRenderOptions.Controls.Add(this.labelContinuousDrawRefreshRate);
            this.groupBoxRenderOptions.Controls.Add(this.comboRate);
            this.groupBoxRenderOptions.Controls.Add(this.labelRenderStyle);
            this.groupBoxRenderOptions.Controls.Add(this.comboStyle);
            this.groupBoxRenderOptions.Controls.Add(this.checkBlend);
            this.groupBoxRenderOptions.Controls.Add(this.checkFillAA);
            this.groupBoxRenderOptions.Controls.Add(this.comboRenderDPI);
            this.groupBoxRenderOptions.Controls.Add(this.labelDimmerPagePercentage);
            this.groupBoxRenderOptions.Controls.Add(this.labelMaximumPrintDPI);
            this.groupBoxRenderOptions.Controls.Add(this.numericPageDimmer);
            this.groupBoxRenderOptions.Name = "groupBoxRenderOptions";
            this.groupBoxRenderOptions.TabStop = false;
            // 
            // comboEngine
            // 
            this.comboEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboEngine.FormattingEnabled = true;
            this.comboEngine.Items.AddRange(new object[] {
            resources.GetString("comboBoxRenderingEngine.Items"),
            resources.GetString("comboBoxRenderingEngine.Items1"),
            resources.GetString("comboBoxRenderingEngine.Items2")});
            resources.ApplyResources(this.comboEngine, "comboBoxRenderingEngine");
            this.comboEngine.Name = "comboBoxRenderingEngine";
            // 
            // labelRenderingEngine
            // 
            resources.ApplyResources(this.labelRenderingEngine, "labelRenderingEngine");
            this.labelRenderingEngine.Name = "labelRenderingEngine";
            // 
            // checkThinLines
            // 
            resources.ApplyResources(this.checkThinLines, "checkBoxEnhanceThinLines");
            this.checkThinLines.Name = "checkBoxEnhanceThinLines";
            this.checkThinLines.UseVisualStyleBackColor = true;
            // 
            // checkPenWidth
            // 
            resources.ApplyResources(this.checkPenWidth, "checkBoxUseLineWeights");
            this.checkPenWidth.Checked = true;
            this.checkPenWidth.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkPenWidth.Name = "checkBoxUseLineWeights";
            this.checkPenWidth.UseVisualStyleBackColor = true;
            // 
            // checkCMYK
            // 
            resources.ApplyResources(this.checkCMYK, "checkBoxCMYKColorCalibrations");
            this.checkCMYK.Checked = true;
            this.checkCMYK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCMYK.Name = "checkBoxCMYKColorCalibrations";
            this.checkCMYK.UseVisualStyleBackColor = true;
            // 
            // labelPixelsInch
            // 
            resources.ApplyResources(this.labelPixelsInch, "labelPixelsInch");
            this.labelPixelsInch.Name = "labelPixelsInch";
            // 
            // numericResolution
            // 
            this.numericResolution.DecimalPlaces = 1;
            this.numericResolution.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericResolution, "numericUpDownRenderResolution");
            this.numericResolution.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numericResolution.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericResolution.Name = "numericUpDownRenderResolution";
            this.numericResolution.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // radioCustomResolution
            // 
            resources.ApplyResources(this.radioCustomResolution, "radioButtonResolutionCustom");
            this.radioCustomResolution.Name = "radioButtonResolutionCustom";
            this.radioCustomResolution.TabStop = true;
            this.radioCustomResolution.UseVisualStyleBackColor = true;
            this.radioCustomResolution.CheckedChanged += new System.EventHandler(this.radioButtonResolutionCustom_CheckedChanged);
            // 
            // radioSystemResolution
            // 
            resources.ApplyResources(this.radioSystemResolution, "radioButtonResolutionSystem");
            this.radioSystemResolution.Name = "radioButtonResolutionSystem";
            this.radioSystemResolution.TabStop = true;
            this.radioSystemResolution.UseVisualStyleBackColor = true;
            // 
            // labelResolution
            // 
            resources.ApplyResources(this.labelResolution, "labelResolution");
            this.labelResolution.Name = "labelResolution";
            // 
            // labelContinuousDrawRefreshRate
            // 
            resources.ApplyResources(this.labelContinuousDrawRefreshRate, "labelContinuousDrawRefreshRate");
            this.labelContinuousDrawRefreshRate.Name = "labelContinuousDrawRefreshRate";
            // 
            // comboRate
            // 
            this.comboRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRate.FormattingEnabled = true;
            this.comboRate.Items.AddRange(new object[] {
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items"),
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items1"),
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items2")});
            resources.ApplyResources(this.comboRate, "comboBoxContinuousDrawRefreshRate");
            this.comboRate.Name = "comboBoxContinuousDrawRefreshRate";
            // 
            // labelRenderStyle
            // 
            resources.ApplyResources(this.labelRenderStyle, "labelRenderStyle");
            this.labelRenderStyle.Name = "labelRenderStyle";
            // 
            // comboStyle
            // 
            this.comboStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStyle.FormattingEnabled = true;
            this.comboStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxRenderStyle.Items"),
            resources.GetString("comboBoxRenderStyle.Items1"),
            resources.GetString("comboBoxRenderStyle.Items2")});
            resources.ApplyResources(this.comboStyle, "comboBoxRenderStyle");
            this.comboStyle.Name = "comboBoxRenderStyle";
            this.comboStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxContinuousDrawRefreshRate_SelectedIndexChanged);
            // 
            // checkBlend
            // 
            resources.ApplyResources(this.checkBlend, "checkBoxBlendModes");
            this.checkBlend.Checked = true;
            this.checkBlend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBlend.Name = "checkBoxBlendModes";
            this.checkBlend.UseVisualStyleBackColor = true;
            // 
            // checkFillAA
            // 
            resources.ApplyResources(this.checkFillAA, "checkBoxFillAntiAlias");
            this.checkFillAA.Name = "checkBoxFillAntiAlias";
            this.checkFillAA.UseVisualStyleBackColor = true;
            // 
            // comboRenderDPI
            // 
            this.comboRenderDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRenderDPI.FormattingEnabled = true;
            resources.ApplyResources(this.comboRenderDPI, "comboBoxMaximumPrintDPI");
            this.comboRenderDPI.Name = "comboBoxMaximumPrintDPI";
            // 
            // labelDimmerPagePercentage
            // 
            resources.ApplyResources(this.labelDimmerPagePercentage, "labelDimmerPagePercentage");
            this.labelDimmerPagePercentage.Name = "labelDimmerPagePercentage";
            // 
            // labelMaximumPrintDPI
            // 
            resources.ApplyResources(this.labelMaximumPrintDPI, "labelMaximumPrintDPI");
            this.labelMaximumPrintDPI.Name = "labelMaximumPrintDPI";
            // 
            // numericPageDimmer
            // 
            this.numericPageDimmer.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.numericPageDimmer, "numericUpDownDimmerPage");
            this.numericPageDimmer.Name = "numericUpDownDimmerPage";
            // 
            // PreferencePanelRendering
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxRenderOptions);
            this.Name = "PreferencePanelRendering";
            this.groupBoxRenderOptions.ResumeLayout(false);
            this.groupBoxRenderOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericResolution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPageDimmer)).EndInit();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Not assigned in InitializeComponent, so Dispose's null check skips it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private GroupBox groupBoxRenderOptions;
		private Label labelPixelsInch;
		private NumericUpDown numericResolution;
		private RadioButton radioCustomResolution;
		private RadioButton radioSystemResolution;
		private Label labelResolution;
		private Label labelContinuousDrawRefreshRate;
		private ComboBox comboRate;
		private Label labelRenderStyle;
		private ComboBox comboStyle;
		private CheckBox checkBlend;
		private CheckBox checkFillAA;
		private ComboBox comboRenderDPI;
		private Label labelDimmerPagePercentage;
		private Label labelMaximumPrintDPI;
		private NumericUpDown numericPageDimmer;
		private CheckBox checkCMYK;
		private CheckBox checkPenWidth;
		private CheckBox checkThinLines;
		private ComboBox comboEngine;
		private Label labelRenderingEngine;

		#endregion
	}
}
