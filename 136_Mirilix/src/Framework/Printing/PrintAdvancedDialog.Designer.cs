namespace Mirilix.Framework.Printing
{
    using System.Windows.Forms;
    using DradeZa.PDFPrinting;
    using System;
    
    public partial class PrintAdvancedDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PrintEngineEnum mPrintEngine;
        private PrintDataType mPrintDataType;
        private bool mLegacyPrintSettings;
        private int mImageBandLimit;
        private int mImageBandSize;
        private float mPrintGridSize;
        private int mPrintRasterLevel;

        protected override void Dispose(bool disposing) // Override for Control
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Initialize()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintAdvancedDialog));
            this.comboBoxPrintingEngine = new System.Windows.Forms.ComboBox();
            this.labelPrintingEngine = new System.Windows.Forms.Label();
            this.labelGridSize = new System.Windows.Forms.Label();
            this.labelRasterLevel = new System.Windows.Forms.Label();
            this.trackBarGridSize = new System.Windows.Forms.TrackBar();
            this.trackBarRasterLevel = new System.Windows.Forms.TrackBar();
            this.labelMinSize = new System.Windows.Forms.Label();
            this.labelMaxSize = new System.Windows.Forms.Label();
            this.labelGridSizeValue = new System.Windows.Forms.Label();
            this.labelRasterLevelValue = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxPrintProcessing = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelMB = new System.Windows.Forms.Label();
            this.labelImageBandSize = new System.Windows.Forms.Label();
            this.labelImageBandLimit = new System.Windows.Forms.Label();
            this.numericUpDownImageBandSize = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownImageBandLimit = new System.Windows.Forms.NumericUpDown();
            this.comboBoxPrinterDataType = new System.Windows.Forms.ComboBox();
            this.panelDescriptor = new System.Windows.Forms.Panel();
            this.labelEngineDescription = new System.Windows.Forms.Label();
            this.labelRasterMore = new System.Windows.Forms.Label();
            this.labelRasterLess = new System.Windows.Forms.Label();
            this.labelPrintData = new System.Windows.Forms.Label();
            this.buttonDefaults = new System.Windows.Forms.Button();
            this.checkBoxUseLegacyPrintSettings = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGridSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRasterLevel)).BeginInit();
            this.groupBoxPrintProcessing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageBandSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageBandLimit)).BeginInit();
            this.panelDescriptor.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxPrintingEngine
            // 
            this.comboBoxPrintingEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrintingEngine.FormattingEnabled = true;
            this.comboBoxPrintingEngine.Items.AddRange(new object[] {
            resources.GetString("comboBoxPrintingEngine.Items"),
            resources.GetString("comboBoxPrintingEngine.Items1"),
            resources.GetString("comboBoxPrintingEngine.Items2"),
            resources.GetString("comboBoxPrintingEngine.Items3")});
            resources.ApplyResources(this.comboBoxPrintingEngine, "comboBoxPrintingEngine");
            this.comboBoxPrintingEngine.Name = "comboBoxPrintingEngine";
            this.comboBoxPrintingEngine.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrintingEngine_SelectedIndexChanged);
            // 
            // labelPrintingEngine
            // 
            resources.ApplyResources(this.labelPrintingEngine, "labelPrintingEngine");
            this.labelPrintingEngine.Name = "labelPrintingEngine";
            // 
            // labelGridSize
            // 
            resources.ApplyResources(this.labelGridSize, "labelGridSize");
            this.labelGridSize.Name = "labelGridSize";
            // 
            // labelRasterLevel
            // 
            resources.ApplyResources(this.labelRasterLevel, "labelRasterLevel");
            this.labelRasterLevel.Name = "labelRasterLevel";
            // 
            // trackBarGridSize
            // 
            resources.ApplyResources(this.trackBarGridSize, "trackBarGridSize");
            this.trackBarGridSize.LargeChange = 1;
            this.trackBarGridSize.Maximum = 4;
            this.trackBarGridSize.Name = "trackBarGridSize";
            this.trackBarGridSize.Value = 2;
            this.trackBarGridSize.Scroll += new System.EventHandler(this.trackBarGridSize_Scroll);
            // 
            // trackBarRasterLevel
            // 
            resources.ApplyResources(this.trackBarRasterLevel, "trackBarRasterLevel");
            this.trackBarRasterLevel.LargeChange = 1;
            this.trackBarRasterLevel.Maximum = 4;
            this.trackBarRasterLevel.Name = "trackBarRasterLevel";
            this.trackBarRasterLevel.Value = 4;
            this.trackBarRasterLevel.Scroll += new System.EventHandler(this.trackBarRasterLevel_Scroll);
            // 
            // labelMinSize
            // 
            resources.ApplyResources(this.labelMinSize, "labelMinSize");
            this.labelMinSize.Name = "labelMinSize";
            // 
            // labelMaxSize
            // 
            resources.ApplyResources(this.labelMaxSize, "labelMaxSize");
            this.labelMaxSize.Name = "labelMaxSize";
            // 
            // labelGridSizeValue
            // 
            resources.ApplyResources(this.labelGridSizeValue, "labelGridSizeValue");
            this.labelGridSizeValue.Name = "labelGridSizeValue";
            // 
            // labelRasterLevelValue
            // 
            resources.ApplyResources(this.labelRasterLevelValue, "labelRasterLevelValue");
            this.labelRasterLevelValue.Name = "labelRasterLevelValue";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // groupBoxPrintProcessing
            // 
            resources.ApplyResources(this.groupBoxPrintProcessing, "groupBoxPrintProcessing");
            this.groupBoxPrintProcessing.Controls.Add(this.checkBoxUseLegacyPrintSettings);
            this.groupBoxPrintProcessing.Controls.Add(this.label1);
            this.groupBoxPrintProcessing.Controls.Add(this.labelMB);
            this.groupBoxPrintProcessing.Controls.Add(this.labelImageBandSize);
            this.groupBoxPrintProcessing.Controls.Add(this.labelImageBandLimit);
            this.groupBoxPrintProcessing.Controls.Add(this.numericUpDownImageBandSize);
            this.groupBoxPrintProcessing.Controls.Add(this.numericUpDownImageBandLimit);
            this.groupBoxPrintProcessing.Controls.Add(this.comboBoxPrinterDataType);
            this.groupBoxPrintProcessing.Controls.Add(this.panelDescriptor);
            this.groupBoxPrintProcessing.Controls.Add(this.labelRasterMore);
            this.groupBoxPrintProcessing.Controls.Add(this.labelRasterLess);
            this.groupBoxPrintProcessing.Controls.Add(this.labelGridSizeValue);
            this.groupBoxPrintProcessing.Controls.Add(this.comboBoxPrintingEngine);
            this.groupBoxPrintProcessing.Controls.Add(this.labelRasterLevelValue);
            this.groupBoxPrintProcessing.Controls.Add(this.labelPrintingEngine);
            this.groupBoxPrintProcessing.Controls.Add(this.labelGridSize);
            this.groupBoxPrintProcessing.Controls.Add(this.labelMaxSize);
            this.groupBoxPrintProcessing.Controls.Add(this.labelRasterLevel);
            this.groupBoxPrintProcessing.Controls.Add(this.labelMinSize);
            this.groupBoxPrintProcessing.Controls.Add(this.trackBarRasterLevel);
            this.groupBoxPrintProcessing.Controls.Add(this.trackBarGridSize);
            this.groupBoxPrintProcessing.Controls.Add(this.labelPrintData);
            this.groupBoxPrintProcessing.Name = "groupBoxPrintProcessing";
            this.groupBoxPrintProcessing.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelMB
            // 
            resources.ApplyResources(this.labelMB, "labelMB");
            this.labelMB.Name = "labelMB";
            // 
            // labelImageBandSize
            // 
            resources.ApplyResources(this.labelImageBandSize, "labelImageBandSize");
            this.labelImageBandSize.Name = "labelImageBandSize";
            // 
            // labelImageBandLimit
            // 
            resources.ApplyResources(this.labelImageBandLimit, "labelImageBandLimit");
            this.labelImageBandLimit.Name = "labelImageBandLimit";
            // 
            // numericUpDownImageBandSize
            // 
            resources.ApplyResources(this.numericUpDownImageBandSize, "numericUpDownImageBandSize");
            this.numericUpDownImageBandSize.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownImageBandSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownImageBandSize.Name = "numericUpDownImageBandSize";
            this.numericUpDownImageBandSize.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numericUpDownImageBandSize.ValueChanged += new System.EventHandler(this.numericUpDownImageBandSize_ValueChanged);
            // 
            // numericUpDownImageBandLimit
            // 
            resources.ApplyResources(this.numericUpDownImageBandLimit, "numericUpDownImageBandLimit");
            this.numericUpDownImageBandLimit.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownImageBandLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownImageBandLimit.Name = "numericUpDownImageBandLimit";
            this.numericUpDownImageBandLimit.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownImageBandLimit.ValueChanged += new System.EventHandler(this.numericUpDownImageBandLimit_ValueChanged);
            // 
            // comboBoxPrinterDataType
            // 
            this.comboBoxPrinterDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrinterDataType.FormattingEnabled = true;
            this.comboBoxPrinterDataType.Items.AddRange(new object[] {
            resources.GetString("comboBoxPrinterDataType.Items"),
            resources.GetString("comboBoxPrinterDataType.Items1"),
            resources.GetString("comboBoxPrinterDataType.Items2")});
            resources.ApplyResources(this.comboBoxPrinterDataType, "comboBoxPrinterDataType");
            this.comboBoxPrinterDataType.Name = "comboBoxPrinterDataType";
            this.comboBoxPrinterDataType.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrinterDataType_SelectedIndexChanged);
            // 
            // panelDescriptor
            // 
            resources.ApplyResources(this.panelDescriptor, "panelDescriptor");
            this.panelDescriptor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelDescriptor.Controls.Add(this.labelEngineDescription);
            this.panelDescriptor.Name = "panelDescriptor";
            // 
            // labelEngineDescription
            // 
            resources.ApplyResources(this.labelEngineDescription, "labelEngineDescription");
            this.labelEngineDescription.Name = "labelEngineDescription";
            // 
            // labelRasterMore
            // 
            resources.ApplyResources(this.labelRasterMore, "labelRasterMore");
            this.labelRasterMore.Name = "labelRasterMore";
            // 
            // labelRasterLess
            // 
            resources.ApplyResources(this.labelRasterLess, "labelRasterLess");
            this.labelRasterLess.Name = "labelRasterLess";
            // 
            // labelPrintData
            // 
            resources.ApplyResources(this.labelPrintData, "labelPrintData");
            this.labelPrintData.Name = "labelPrintData";
            // 
            // buttonDefaults
            // 
            resources.ApplyResources(this.buttonDefaults, "buttonDefaults");
            this.buttonDefaults.Name = "buttonDefaults";
            this.buttonDefaults.UseVisualStyleBackColor = true;
            this.buttonDefaults.Click += new System.EventHandler(this.buttonDefaults_Click);
            // 
            // checkBoxUseLegacyPrintSettings
            // 
            resources.ApplyResources(this.checkBoxUseLegacyPrintSettings, "checkBoxUseLegacyPrintSettings");
            this.checkBoxUseLegacyPrintSettings.Name = "checkBoxUseLegacyPrintSettings";
            this.checkBoxUseLegacyPrintSettings.UseVisualStyleBackColor = true;
            this.checkBoxUseLegacyPrintSettings.CheckedChanged += new System.EventHandler(this.checkBoxUseLegacyPrintSettings_CheckedChanged);
            // 
            // PrintAdvancedDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonDefaults);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxPrintProcessing);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintAdvancedDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGridSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRasterLevel)).EndInit();
            this.groupBoxPrintProcessing.ResumeLayout(false);
            this.groupBoxPrintProcessing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageBandSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageBandLimit)).EndInit();
            this.panelDescriptor.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox comboBoxPrintingEngine;
        private System.Windows.Forms.Label labelPrintingEngine;
        private System.Windows.Forms.Label labelGridSize;
        private System.Windows.Forms.Label labelRasterLevel;
        private System.Windows.Forms.TrackBar trackBarGridSize;
        private System.Windows.Forms.TrackBar trackBarRasterLevel;
        private System.Windows.Forms.Label labelMinSize;
        private System.Windows.Forms.Label labelMaxSize;
        private System.Windows.Forms.Label labelGridSizeValue;
        private System.Windows.Forms.Label labelRasterLevelValue;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxPrintProcessing;
        private System.Windows.Forms.Label labelRasterMore;
        private System.Windows.Forms.Label labelRasterLess;
        private System.Windows.Forms.Panel panelDescriptor;
        private System.Windows.Forms.Label labelEngineDescription;
        private System.Windows.Forms.Label labelImageBandSize;
        private System.Windows.Forms.Label labelImageBandLimit;
        private System.Windows.Forms.NumericUpDown numericUpDownImageBandSize;
        private System.Windows.Forms.NumericUpDown numericUpDownImageBandLimit;
        private System.Windows.Forms.ComboBox comboBoxPrinterDataType;
        private System.Windows.Forms.Label labelPrintData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelMB;
        private System.Windows.Forms.Button buttonDefaults;
        private System.Windows.Forms.CheckBox checkBoxUseLegacyPrintSettings;
    }
}
