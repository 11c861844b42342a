namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    partial class PreferencePanelRendering
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelRendering));
            this.groupBoxRenderOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxUseLineWeights = new System.Windows.Forms.CheckBox();
            this.checkBoxCMYKColorCalibrations = new System.Windows.Forms.CheckBox();
            this.labelPixelsInch = new System.Windows.Forms.Label();
            this.numericUpDownRenderResolution = new System.Windows.Forms.NumericUpDown();
            this.radioButtonResolutionCustom = new System.Windows.Forms.RadioButton();
            this.radioButtonResolutionSystem = new System.Windows.Forms.RadioButton();
            this.labelResolution = new System.Windows.Forms.Label();
            this.labelContinuousDrawRefreshRate = new System.Windows.Forms.Label();
            this.comboBoxContinuousDrawRefreshRate = new System.Windows.Forms.ComboBox();
            this.labelRenderStyle = new System.Windows.Forms.Label();
            this.comboBoxRenderStyle = new System.Windows.Forms.ComboBox();
            this.checkBoxBlendModes = new System.Windows.Forms.CheckBox();
            this.checkBoxFillAntiAlias = new System.Windows.Forms.CheckBox();
            this.comboBoxMaximumPrintDPI = new System.Windows.Forms.ComboBox();
            this.labelDimmerPagePercentage = new System.Windows.Forms.Label();
            this.labelMaximumPrintDPI = new System.Windows.Forms.Label();
            this.numericUpDownDimmerPage = new System.Windows.Forms.NumericUpDown();
            this.groupBoxRenderOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRenderResolution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerPage)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxRenderOptions
            // 
            resources.ApplyResources(this.groupBoxRenderOptions, "groupBoxRenderOptions");
            this.groupBoxRenderOptions.Controls.Add(this.checkBoxUseLineWeights);
            this.groupBoxRenderOptions.Controls.Add(this.checkBoxCMYKColorCalibrations);
            this.groupBoxRenderOptions.Controls.Add(this.labelPixelsInch);
            this.groupBoxRenderOptions.Controls.Add(this.numericUpDownRenderResolution);
            this.groupBoxRenderOptions.Controls.Add(this.radioButtonResolutionCustom);
            this.groupBoxRenderOptions.Controls.Add(this.radioButtonResolutionSystem);
            this.groupBoxRenderOptions.Controls.Add(this.labelResolution);
            this.groupBoxRenderOptions.Controls.Add(this.labelContinuousDrawRefreshRate);
            this.groupBoxRenderOptions.Controls.Add(this.comboBoxContinuousDrawRefreshRate);
            this.groupBoxRenderOptions.Controls.Add(this.labelRenderStyle);
            this.groupBoxRenderOptions.Controls.Add(this.comboBoxRenderStyle);
            this.groupBoxRenderOptions.Controls.Add(this.checkBoxBlendModes);
            this.groupBoxRenderOptions.Controls.Add(this.checkBoxFillAntiAlias);
            this.groupBoxRenderOptions.Controls.Add(this.comboBoxMaximumPrintDPI);
            this.groupBoxRenderOptions.Controls.Add(this.labelDimmerPagePercentage);
            this.groupBoxRenderOptions.Controls.Add(this.labelMaximumPrintDPI);
            this.groupBoxRenderOptions.Controls.Add(this.numericUpDownDimmerPage);
            this.groupBoxRenderOptions.Name = "groupBoxRenderOptions";
            this.groupBoxRenderOptions.TabStop = false;
            // 
            // checkBoxUseLineWeights
            // 
            resources.ApplyResources(this.checkBoxUseLineWeights, "checkBoxUseLineWeights");
            this.checkBoxUseLineWeights.Checked = true;
            this.checkBoxUseLineWeights.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseLineWeights.Name = "checkBoxUseLineWeights";
            this.checkBoxUseLineWeights.UseVisualStyleBackColor = true;
            // 
            // checkBoxCMYKColorCalibrations
            // 
            resources.ApplyResources(this.checkBoxCMYKColorCalibrations, "checkBoxCMYKColorCalibrations");
            this.checkBoxCMYKColorCalibrations.Checked = true;
            this.checkBoxCMYKColorCalibrations.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCMYKColorCalibrations.Name = "checkBoxCMYKColorCalibrations";
            this.checkBoxCMYKColorCalibrations.UseVisualStyleBackColor = true;
            // 
            // labelPixelsInch
            // 
            resources.ApplyResources(this.labelPixelsInch, "labelPixelsInch");
            this.labelPixelsInch.Name = "labelPixelsInch";
            // 
            // numericUpDownRenderResolution
            // 
            this.numericUpDownRenderResolution.DecimalPlaces = 1;
            this.numericUpDownRenderResolution.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownRenderResolution, "numericUpDownRenderResolution");
            this.numericUpDownRenderResolution.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numericUpDownRenderResolution.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownRenderResolution.Name = "numericUpDownRenderResolution";
            this.numericUpDownRenderResolution.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // radioButtonResolutionCustom
            // 
            resources.ApplyResources(this.radioButtonResolutionCustom, "radioButtonResolutionCustom");
            this.radioButtonResolutionCustom.Name = "radioButtonResolutionCustom";
            this.radioButtonResolutionCustom.TabStop = true;
            this.radioButtonResolutionCustom.UseVisualStyleBackColor = true;
            this.radioButtonResolutionCustom.CheckedChanged += new System.EventHandler(this.RadioButtonResolutionCustom_CheckedChanged);
            // 
            // radioButtonResolutionSystem
            // 
            resources.ApplyResources(this.radioButtonResolutionSystem, "radioButtonResolutionSystem");
            this.radioButtonResolutionSystem.Name = "radioButtonResolutionSystem";
            this.radioButtonResolutionSystem.TabStop = true;
            this.radioButtonResolutionSystem.UseVisualStyleBackColor = true;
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
            // comboBoxContinuousDrawRefreshRate
            // 
            this.comboBoxContinuousDrawRefreshRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContinuousDrawRefreshRate.FormattingEnabled = true;
            this.comboBoxContinuousDrawRefreshRate.Items.AddRange(new object[] {
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items"),
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items1"),
            resources.GetString("comboBoxContinuousDrawRefreshRate.Items2")});
            resources.ApplyResources(this.comboBoxContinuousDrawRefreshRate, "comboBoxContinuousDrawRefreshRate");
            this.comboBoxContinuousDrawRefreshRate.Name = "comboBoxContinuousDrawRefreshRate";
            // 
            // labelRenderStyle
            // 
            resources.ApplyResources(this.labelRenderStyle, "labelRenderStyle");
            this.labelRenderStyle.Name = "labelRenderStyle";
            // 
            // comboBoxRenderStyle
            // 
            this.comboBoxRenderStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRenderStyle.FormattingEnabled = true;
            this.comboBoxRenderStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxRenderStyle.Items"),
            resources.GetString("comboBoxRenderStyle.Items1"),
            resources.GetString("comboBoxRenderStyle.Items2")});
            resources.ApplyResources(this.comboBoxRenderStyle, "comboBoxRenderStyle");
            this.comboBoxRenderStyle.Name = "comboBoxRenderStyle";
            this.comboBoxRenderStyle.SelectedIndexChanged += new System.EventHandler(this.ComboBoxRenderStyle_SelectedIndexChanged);
            // 
            // checkBoxBlendModes
            // 
            resources.ApplyResources(this.checkBoxBlendModes, "checkBoxBlendModes");
            this.checkBoxBlendModes.Checked = true;
            this.checkBoxBlendModes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxBlendModes.Name = "checkBoxBlendModes";
            this.checkBoxBlendModes.UseVisualStyleBackColor = true;
            // 
            // checkBoxFillAntiAlias
            // 
            resources.ApplyResources(this.checkBoxFillAntiAlias, "checkBoxFillAntiAlias");
            this.checkBoxFillAntiAlias.Name = "checkBoxFillAntiAlias";
            this.checkBoxFillAntiAlias.UseVisualStyleBackColor = true;
            // 
            // comboBoxMaximumPrintDPI
            // 
            this.comboBoxMaximumPrintDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMaximumPrintDPI.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxMaximumPrintDPI, "comboBoxMaximumPrintDPI");
            this.comboBoxMaximumPrintDPI.Name = "comboBoxMaximumPrintDPI";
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
            // numericUpDownDimmerPage
            // 
            this.numericUpDownDimmerPage.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownDimmerPage, "numericUpDownDimmerPage");
            this.numericUpDownDimmerPage.Name = "numericUpDownDimmerPage";
            // 
            // PreferencePanelRendering
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxRenderOptions);
            this.Name = "PreferencePanelRendering";
            this.groupBoxRenderOptions.ResumeLayout(false);
            this.groupBoxRenderOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRenderResolution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerPage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxRenderOptions;
        private System.Windows.Forms.Label labelPixelsInch;
        private System.Windows.Forms.NumericUpDown numericUpDownRenderResolution;
        private System.Windows.Forms.RadioButton radioButtonResolutionCustom;
        private System.Windows.Forms.RadioButton radioButtonResolutionSystem;
        private System.Windows.Forms.Label labelResolution;
        private System.Windows.Forms.Label labelContinuousDrawRefreshRate;
        private System.Windows.Forms.ComboBox comboBoxContinuousDrawRefreshRate;
        private System.Windows.Forms.Label labelRenderStyle;
        private System.Windows.Forms.ComboBox comboBoxRenderStyle;
        private System.Windows.Forms.CheckBox checkBoxBlendModes;
        private System.Windows.Forms.CheckBox checkBoxFillAntiAlias;
        private System.Windows.Forms.ComboBox comboBoxMaximumPrintDPI;
        private System.Windows.Forms.Label labelDimmerPagePercentage;
        private System.Windows.Forms.Label labelMaximumPrintDPI;
        private System.Windows.Forms.NumericUpDown numericUpDownDimmerPage;
        private System.Windows.Forms.CheckBox checkBoxCMYKColorCalibrations;
        private System.Windows.Forms.CheckBox checkBoxUseLineWeights;
    }
}
