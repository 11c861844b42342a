/*
 * Edits the advanced print settings of a PDFPrintSetup in a modal form. ProcessShow copies each
 * setup value through a Setting_ property, which stores it in a backing field and moves the
 * matching control. User edits come back through the control event handlers into the same fields,
 * and only an OK result copies the fields back into the setup. SetControlStatus enables the band
 * controls for image engines and the grid and raster controls for grid-flattener engines, and
 * shows a description of the chosen engine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.PDFPrinting;
using Mirilix.Properties;

namespace Mirilix.Framework.Printing
{
    /// <summary>
    /// The dialog that handles UI display of the advanced printing variables
    /// </summary>
    public class PrintAdvancedDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing fields hold the values being edited. The Setting_ setters and the control
        /// handlers both write them, and ProcessShow reads them back on OK.
        /// </summary>
        private PrintEngineEnum PrintEngineType;
        private PrintDataType PrintDataType;
        private int ImageBandLimit;
        private int ImageBandSize;
        private Single PrintGridSize;
        private int PrintRasterLevel;

        /// <summary>
        /// Designer component container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ComboBox comboBoxPrintingEngine;
        private Label labelPrintingEngine;
        private Label labelGridSize;
        private Label labelRasterLevel;
        private TrackBar trackBarGridSize;
        private TrackBar trackBarRasterLevel;
        private Label labelMinSize;
        private Label labelMaxSize;
        private Label labelGridSizeValue;
        private Label labelRasterLevelValue;
        private Button buttonOK;
        private Button buttonCancel;
        private GroupBox groupBoxPrintProcessing;
        private Label labelRasterMore;
        private Label labelRasterLess;
        private Panel panelDescriptor;
        private Label labelEngineDescription;
        private Label labelImageBandSize;
        private Label labelImageBandLimit;
        private NumericUpDown numericUpDownImageBandSize;
        private NumericUpDown numericUpDownImageBandLimit;
        private ComboBox comboBoxPrinterDataType;
        private Label labelPrintData;
        private Button buttonDefaults;
        private Label label1;
        private Label labelMB;


        public PrintAdvancedDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With enabled true every control is enabled; with false only the groups the current
        /// engine uses are enabled. For example Image with false enables the band size and limit
        /// boxes and disables the grid and raster controls, ImageVectorGridFlattener enables both
        /// groups, and Vector enables neither.
        /// </summary>
        private void SetControlStatus(bool enabled)
        {
            bool usingGridFlattener =
                (PrintEngineType == PrintEngineEnum.GridFlattener ||
                    PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener) ?
                    true :
                    enabled;

            bool usingImage =
                (PrintEngineType == PrintEngineEnum.Image ||
                    PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener) ?
                    true :
                    enabled;

            labelImageBandSize.Enabled = usingImage;
            labelImageBandLimit.Enabled = usingImage;
            numericUpDownImageBandLimit.Enabled = usingImage;
            numericUpDownImageBandSize.Enabled = usingImage;
            labelGridSize.Enabled = usingGridFlattener;
            labelGridSizeValue.Enabled = usingGridFlattener;
            labelMaxSize.Enabled = usingGridFlattener;
            labelMinSize.Enabled = usingGridFlattener;
            labelRasterLevel.Enabled = usingGridFlattener;
            labelRasterLevelValue.Enabled = usingGridFlattener;
            labelRasterLess.Enabled = usingGridFlattener;
            labelRasterMore.Enabled = usingGridFlattener;
            trackBarGridSize.Enabled = usingGridFlattener;
            trackBarRasterLevel.Enabled = usingGridFlattener;

            // An engine value outside these four cases leaves the previous description text in
            // place.
            switch (PrintEngineType)
            {
                case PrintEngineEnum.Vector:
                    labelEngineDescription.Text = Resources.StrPrintVector;
                    break;

                case PrintEngineEnum.Image:
                    labelEngineDescription.Text = Resources.StrPrintImage;
                    break;

                case PrintEngineEnum.GridFlattener:
                    labelEngineDescription.Text = Resources.StrPrintGrid;
                    break;

                case PrintEngineEnum.ImageVectorGridFlattener:
                    labelEngineDescription.Text = Resources.StrPrintImageVectorGrid;
                    break;
            }
        }

        private void comboBoxPrintingEngine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast relies on the list items being in the same order as PrintEngineEnum's
            // numeric values; Setting_PrintEngineType makes the same assumption in the other
            // direction.
            this.PrintEngineType = (PrintEngineEnum)comboBoxPrintingEngine.SelectedIndex;
            SetControlStatus(false);
        }

        private void comboBoxPrinterDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same index-to-enum mapping as the engine list, here for PrintDataType.
            this.PrintDataType = (PrintDataType)comboBoxPrinterDataType.SelectedIndex;
            SetControlStatus(false);
        }

        private void numericUpDownImageBandLimit_ValueChanged(object sender, EventArgs e)
        {
            // The control's range, set in InitializeComponent, is 1 to 32, with a designer default
            // of 12 for the limit and 4 for the size.
            this.ImageBandLimit = (int)numericUpDownImageBandLimit.Value;
            SetControlStatus(false);
        }

        private void numericUpDownImageBandSize_ValueChanged(object sender, EventArgs e)
        {
            this.ImageBandSize = (int)numericUpDownImageBandSize.Value;
            SetControlStatus(false);
        }

        /// <summary>
        /// Maps the five positions to fixed sizes: 0 to 0.25, 1 to 0.5, 2 to 1, 3 to 2 and 4 to 4
        /// inches. Scroll is raised by user moves and not by the setter assigning Value, so an
        /// exact size loaded from the setup is replaced by a step value only once the user moves
        /// the bar.
        /// </summary>
        private void trackBarGridSize_Scroll(object sender, EventArgs e)
        {
            switch (trackBarGridSize.Value)
            {
                case 0:
                    labelGridSizeValue.Text = Resources.Str0_25_inch;
                    PrintGridSize = .25f;
                    break;
                case 1:
                    labelGridSizeValue.Text = Resources.Str0_5_inch;
                    PrintGridSize = .5f;
                    break;
                case 2:
                    labelGridSizeValue.Text = Resources.Str1_inch;
                    PrintGridSize = 1f;
                    break;
                case 3:
                    labelGridSizeValue.Text = Resources.Str2_inch;
                    PrintGridSize = 2;
                    break;
                case 4:
                    labelGridSizeValue.Text = Resources.Str4_inch;
                    PrintGridSize = 4;
                    break;
            }
        }

        /// <summary>
        /// Maps positions 0 to 4 to the element counts 0, 100, 500, 1000 and 5000, with the end
        /// positions labelled as always and rarely raster.
        /// </summary>
        private void trackBarRasterLevel_Scroll(object sender, EventArgs e)
        {
            switch (trackBarRasterLevel.Value)
            {
                case 0:
                    labelRasterLevelValue.Text = Resources.StrAlwaysRaster;
                    PrintRasterLevel = 0;
                    break;
                case 1:
                    labelRasterLevelValue.Text = Resources.Str100Elements;
                    PrintRasterLevel = 100;
                    break;
                case 2:
                    labelRasterLevelValue.Text = Resources.Str500Elements;
                    PrintRasterLevel = 500;
                    break;
                case 3:
                    labelRasterLevelValue.Text = Resources.Str1000Elements;
                    PrintRasterLevel = 1000;
                    break;
                case 4:
                    labelRasterLevelValue.Text = Resources.StrRarelyRaster;
                    PrintRasterLevel = 5000;
                    break;
            }
        }

        /// <summary>
        /// Setting the combo index raises SelectedIndexChanged when the index actually changes.
        /// That handler stores the value again and reruns SetControlStatus(false), so the enabled
        /// groups follow the engine.
        /// </summary>
        private PrintEngineEnum Setting_PrintEngineType
        {
            get
            {
                return PrintEngineType;
            }

            set
            {
                PrintEngineType = value;
                comboBoxPrintingEngine.SelectedIndex = (int) PrintEngineType;
            }
        }

        private PrintDataType Setting_PrintDataType
        {
            get
            {
                return PrintDataType;
            }

            set
            {
                PrintDataType = value;
                comboBoxPrinterDataType.SelectedIndex = (int) PrintDataType;
            }
        }

        private int Setting_ImageBandLimit
        {
            get
            {
                return ImageBandLimit;
            }

            set
            {
                ImageBandLimit = value;
                // Assigning Value outside the control's 1 to 32 range throws
                // ArgumentOutOfRangeException, so setup and default values must lie in that range.
                numericUpDownImageBandLimit.Value = ImageBandLimit;
            }
        }

        private int Setting_ImageBandSize
        {
            get
            {
                return ImageBandSize;
            }

            set
            {
                ImageBandSize = value;
                numericUpDownImageBandSize.Value = ImageBandSize;
            }
        }

        private Single Setting_PrintGridSize
        {
            get
            {
                return PrintGridSize;
            }

            set
            {
                // Snaps any size to the first step at or above it for the bar but keeps the exact
                // value. For example 0.75 puts the bar at position 2 (1 inch), while PrintGridSize
                // stays 0.75 and the label reads 0.75 followed by the inch text. Every size above
                // 2 lands on position 4.
                if (value <= .25f)
                {
                    trackBarGridSize.Value = 0;
                }
                else if (value <= .5f)
                {
                    trackBarGridSize.Value = 1;
                }
                else if (value <= 1f)
                {
                    trackBarGridSize.Value = 2;
                }
                else if (value <= 2)
                {
                    trackBarGridSize.Value = 3;
                }
                else
                {
                    trackBarGridSize.Value = 4;
                }

                PrintGridSize = value;
                labelGridSizeValue.Text = value + " " + Resources.StrInch;
            }
        }

        private int Setting_PrintRasterLevel
        {
            get
            {
                return PrintRasterLevel;
            }

            set
            {
                // Snaps the count the same way: 300 puts the bar at position 2 (500) while the
                // label shows 300 elements. Zero or a negative count shows the always-raster text.
                if (value <= 0)
                {
                    trackBarRasterLevel.Value = 0;
                    labelRasterLevelValue.Text = Resources.StrAlwaysRaster;
                }
                else if (value <= 100)
                {
                    trackBarRasterLevel.Value = 1;
                    labelRasterLevelValue.Text = value + " " + Resources.StrElements;
                }
                else if (value <= 500)
                {
                    trackBarRasterLevel.Value = 2;
                    labelRasterLevelValue.Text = value + " " + Resources.StrElements;
                }
                else if (value <= 1000)
                {
                    trackBarRasterLevel.Value = 3;
                    labelRasterLevelValue.Text = value + " " + Resources.StrElements;
                }
                else
                {
                    trackBarRasterLevel.Value = 4;

                    // Above 1000 the bar sits at the last position. The rarely-raster text appears
                    // only for the exact maximum from the preferences; any other count is shown as
                    // a number.
                    if (value == PreferenceKeg.PrintRasterLevel_Max)
                    {
                        labelRasterLevelValue.Text = Resources.StrRarelyRaster;
                    }
                    else
                    {
                        labelRasterLevelValue.Text = value + " " + Resources.StrElements;
                    }
                }

                PrintRasterLevel = value;
            }
        }

        /// <summary>
        /// Shows the dialog initialized from the specified print setup.
        /// </summary>
        /// <param name="pOwner">Specifies the window to act as owner of the dialog.</param>
        /// <param name="pPrintSetup">Print setup to edit; updated when the dialog is accepted.</param>
        /// <returns>Returns the dialog result.</returns>
        public DialogResult ProcessShow(IWin32Window pOwner, PDFPrintSetup pPrintSetup)
        {
            // Enables every control before the values are loaded; the engine combo change that
            // follows narrows this to the groups the loaded engine uses whenever it changes the
            // index.
            SetControlStatus(true);

            Setting_PrintEngineType = pPrintSetup.PrintEngineType;
            Setting_PrintDataType = pPrintSetup.PrintDataType;
            Setting_ImageBandLimit = pPrintSetup.ImageBandLimit;
            Setting_ImageBandSize = pPrintSetup.ImageBandSize;
            Setting_PrintGridSize = pPrintSetup.PrintGridSize;
            Setting_PrintRasterLevel = pPrintSetup.PrintRasterLevel;
            // The group title is the processing text followed directly by the printer name.
            groupBoxPrintProcessing.Text = Resources.StrPrintProcessing +
                pPrintSetup.PrinterName;

            // Blocks until the form closes. buttonOK and buttonCancel supply the result through
            // their DialogResult, and the AcceptButton and CancelButton settings map Enter and
            // Escape to them.
            DialogResult printDialogResult = ShowDialog(pOwner);
            // Returns the enabled state to following the current engine only.
            SetControlStatus(false);

            // After Cancel or any other close, nothing is written to the setup, although the
            // edited values stay in this form's fields.
            if (printDialogResult == DialogResult.OK)
            {
                pPrintSetup.PrintEngineType = Setting_PrintEngineType;
                pPrintSetup.PrintDataType = Setting_PrintDataType;
                pPrintSetup.ImageBandLimit = Setting_ImageBandLimit;
                pPrintSetup.ImageBandSize = Setting_ImageBandSize;
                pPrintSetup.PrintGridSize = Setting_PrintGridSize;
                pPrintSetup.PrintRasterLevel = Setting_PrintRasterLevel;
            }

            // This is the form's own property, which ShowDialog has just set, so it matches
            // printDialogResult.
            return DialogResult;
        }

        /// <summary>
        /// Reloads all six settings from the preference defaults through the Setting_ setters, so
        /// controls and labels follow. Nothing reaches the setup until the user presses OK.
        /// </summary>
        private void buttonDefaults_Click(object sender, EventArgs e)
        {
            // The default engine is stored as a name and parsed; a name that matches no
            // PrintEngineEnum member makes Enum.Parse throw ArgumentException.
            Setting_PrintEngineType = (PrintEngineEnum) Enum.Parse(typeof(PrintEngineEnum),
                PreferenceKeg.PrintEngineType_Default);
            Setting_PrintDataType = PreferenceKeg.PrintDataType_Default;
            Setting_ImageBandLimit = PreferenceKeg.PrintImageBandLimit_Default;
            Setting_ImageBandSize = PreferenceKeg.PrintImageBandSize_Default;
            Setting_PrintGridSize = PreferenceKeg.PrintGridSize_Default;
            Setting_PrintRasterLevel = PreferenceKeg.PrintRasterLevel_Default;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose; the base form then
            // releases its controls.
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
            this.groupBoxPrintProcessing.Controls.Add(this.labelRasterLevelValue);
            this.groupBoxPrintProcessing.Controls.Add(this.comboBoxPrintingEngine);
            this.groupBoxPrintProcessing.Controls.Add(this.labelGridSizeValue);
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
        #endregion
    }
}
