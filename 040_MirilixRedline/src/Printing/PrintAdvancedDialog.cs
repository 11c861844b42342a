/*
 * Edits a PDFPrintSetup's print processing options in a modal dialog. ProcessShow pushes the
 * setup's values through private properties, whose setters store each field and move the matching
 * control. Control events then copy the user's changes back into the same fields, and
 * HandlePageSetupChange enables or disables control groups to suit the chosen engine. Only when
 * the dialog closes with OK are the fields written back to the setup. The defaults button reloads
 * all six properties from PreferenceKeg without closing the dialog.
 */
using System;
using System.Windows.Forms;
using DradeZa;
using DradeZa.PDFPrinting;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Printing
{
    /// <summary>
    /// Dialog process for configuring print output
    /// </summary>
    public partial class PrintAdvancedDialog : Form
    {
        /// <summary>
        /// Working copies of the setup values. They are written by the property setters below and
        /// by the control event handlers, and ProcessShow reads them back after OK.
        /// </summary>
        private PrintEngineEnum         printEngineType;
        private PrintDataType           printDataType;
        private int                     imageBandLimit;
        private int                     imageBandSize;
        private float                   gridSize;
        private int                     rasterLevel;

        public PrintAdvancedDialog()
        {
            InitializeComponent();
        }

        private void HandlePageSetupChange(bool pIsInitialSetup)
        {
            // Band controls apply to the two image-band engines and grid and raster controls to
            // Normal and FallbackImageBands. So Hybrid disables both groups and FallbackImageBands
            // enables both, while pIsInitialSetup turns both groups on whatever the engine.
            bool imageBandsEnabled = (printEngineType == PrintEngineEnum.ImaebandsOnly ||
                                      printEngineType == PrintEngineEnum.FallbackImageBands)
                                     || pIsInitialSetup;

            bool gridSizeEnabled = (printEngineType == PrintEngineEnum.Normal ||
                                    printEngineType == PrintEngineEnum.FallbackImageBands)
                                   || pIsInitialSetup;

            labelImageBandLimit.Enabled = imageBandsEnabled;
            labelImageBandSize.Enabled = imageBandsEnabled;
            numericUpDownImageBandSize.Enabled = imageBandsEnabled;
            numericUpDownImageBandLimit.Enabled = imageBandsEnabled;

            labelGridSize.Enabled = gridSizeEnabled;
            labelGridSizeValue.Enabled = gridSizeEnabled;
            labelMinSize.Enabled = gridSizeEnabled;
            labelMaxSize.Enabled = gridSizeEnabled;
            labelRasterLevel.Enabled = gridSizeEnabled;
            labelRasterLevelValue.Enabled = gridSizeEnabled;
            labelRasterLess.Enabled = gridSizeEnabled;
            labelRasterMore.Enabled = gridSizeEnabled;
            trackBarGridSize.Enabled = gridSizeEnabled;
            trackBarRasterLevel.Enabled = gridSizeEnabled;

            // There is no default case, so an engine value outside these four leaves the previous
            // description text in place.
            switch (printEngineType)
            {
                case PrintEngineEnum.Normal: 
                    labelEngineDescription.Text = Resources.PrintAdvancedDialog_FormatNormal;
                    break;
                case PrintEngineEnum.Hybrid:
                    labelEngineDescription.Text = Resources.PrintAdvancedDialog_FormatHybrid;
                    break;
                case PrintEngineEnum.FallbackImageBands:
                    labelEngineDescription.Text = Resources.PrintAdvancedDialog_FormatImageBandsImprovise;
                    break;
                case PrintEngineEnum.ImaebandsOnly:
                    labelEngineDescription.Text = Resources.PrintAdvancedDialog_FormatImageBandsOnly;
                    break;
            }

        }

        void OnPrintEngineTypeSelected(object sender, EventArgs e)
        {
            // The enum is cast straight from the list position, so the combo's item order must
            // match PrintEngineEnum's values. This also runs when the PrintEngineType setter
            // changes SelectedIndex.
            printEngineType = (PrintEngineEnum)comboBoxPrintingEngine.SelectedIndex;
            HandlePageSetupChange(false);
        }

        void OnPrintDataTypeSelected(object sender, EventArgs e)
        {
            // As with the engine combo, the item order must match the PrintDataType values.
            printDataType = (PrintDataType)comboBoxPrinterDataType.SelectedIndex;
            HandlePageSetupChange(false);
        }

        void OnImageBandLimitChange(object sender, EventArgs e)
        {
            // This is also raised by the ImageBandLimit setter, and the control's 1 to 32 range
            // bounds the value.
            imageBandLimit = (int)numericUpDownImageBandLimit.Value;
            HandlePageSetupChange(false);
        }

        void OnImageBandSizeChange(object sender, EventArgs e)
        {
            imageBandSize = (int)numericUpDownImageBandSize.Value;
            HandlePageSetupChange(false);
        }

        void OnGridSizeChange(object sender, EventArgs e)
        {
            // Positions 0 to 4 double the grid at each step: 0.25, 0.5, 1, 2, 4. Scroll fires only
            // when the user moves the slider, so values set through GridSize do not pass through
            // here and keep their numeric label.
            switch (trackBarGridSize.Value)
            {
                case 0: 
                    labelGridSizeValue.Text = Resources.PrintTab_GridSizeFinest;
                    gridSize = 0.25f;
                    break;
                case 1:
                    labelGridSizeValue.Text = Resources.PrintTab_GridSizeCoarser;
                    gridSize = 0.5f;
                    break;
                case 2:
                    labelGridSizeValue.Text = Resources.PrintTab_GridSizeStandard;
                    gridSize = 1.0f;
                    break;
                case 3:
                    labelGridSizeValue.Text = Resources.PrintTab_GridSizeCoarse;
                    gridSize = 2.0f;
                    break;
                case 4:
                    labelGridSizeValue.Text = Resources.PrintTab_GridSizeCoarsest;
                    gridSize = 4.0f;
                    break;
            }
        }

        void OnRasterLevelChange(object sender, EventArgs e)
        {
            // Positions map to 0 (automatic), 100, 500, 1000 and 5000. Like the grid handler, this
            // runs only on user scrolls.
            switch (trackBarRasterLevel.Value)
            {
                case 0:
                    labelRasterLevelValue.Text = Resources.PrintTab_RasterAuto;
                    rasterLevel = 0;
                    break;
                case 1:
                    labelRasterLevelValue.Text = Resources.PrintTab_RasterLevelLow;
                    rasterLevel = 100;
                    break;
                case 2:
                    labelRasterLevelValue.Text = Resources.PrintTab_RasterLevelMedium;
                    rasterLevel = 500;
                    break;
                case 3:
                    labelRasterLevelValue.Text = Resources.PrintTab_RasterLevelHigh;
                    rasterLevel = 1000;
                    break;
                case 4:
                    labelRasterLevelValue.Text = Resources.PrintTab_RasterLevelMax;
                    rasterLevel = 5000;
                    break;
            }
        }

        /// <summary>
        /// Printing engine to use for rasterizing vector elements
        /// </summary>
        private PrintEngineEnum PrintEngineType
        {
            get { return this.printEngineType; }
            set
            {
                this.printEngineType = value;
                // The field is set first, so the SelectedIndexChanged handler this triggers reads
                // back the same value. An index past the four items throws
                // ArgumentOutOfRangeException.
                comboBoxPrintingEngine.SelectedIndex = (int)printEngineType;
            }
        }

        /// <summary>
        /// Type of print data to provide windows
        /// </summary>
        private PrintDataType PrintDataType
        {
            get { return this.printDataType; }
            set
            {
                this.printDataType = value;
                comboBoxPrinterDataType.SelectedIndex = (int)printDataType;
            }
        }

        /// <summary>
        /// Maximum number or image bands to produce before resorting to fallback engine
        /// </summary>
        private int ImageBandLimit
        {
            get { return this.imageBandLimit; }
            set
            {
                this.imageBandLimit = value;
                // NumericUpDown throws ArgumentOutOfRangeException for values outside its 1 to 32
                // range, so callers must pass a value within it.
                numericUpDownImageBandLimit.Value = imageBandLimit;
            }
        }

        /// <summary>
        /// Size of an image band in mpix
        /// </summary>
        private int ImageBandSize
        {
            get { return this.imageBandSize; }
            set
            {
                this.imageBandSize = value;
                numericUpDownImageBandSize.Value = imageBandSize;
            }
        }

        /// <summary>
        /// Size of the grid to use for printing
        /// </summary>
        private float GridSize
        {
            get { return gridSize; }
            set
            {
                // This snaps to the first position whose step is not below the value: 0.75 gives
                // position 2 and 3 gives position 4. The field still keeps the exact value, and
                // the label shows it, for example "0.75" plus the unit text.
                if (value <= 0.25f)
                    trackBarGridSize.Value = 0;
                else if (value <= 0.5f)
                    trackBarGridSize.Value = 1;
                else if (value <= 1.0f)
                    trackBarGridSize.Value = 2;
                else if (value <= 2.0f)
                    trackBarGridSize.Value = 3;
                else
                    trackBarGridSize.Value = 4;

                this.gridSize = value;
                labelGridSizeValue.Text = value + " " + Resources.PrintTab_GridSizeMillinch; 
            }
        }

        private int RasterLevel
        {
            get { return this.rasterLevel; }
            set
            {
                // The bucketing works like GridSize. For example, 250 moves the slider to position
                // 2 and labels it "250" with the percent text, while zero or a negative value
                // shows the automatic label.
                if (value <= 0)
                {
                    trackBarRasterLevel.Value = 0;
                    labelRasterLevelValue.Text = Resources.PrintTab_RasterAuto;
                }
                else if (value <= 100)
                {
                    trackBarRasterLevel.Value = 1;
                    labelRasterLevelValue.Text = value + " " + Resources.PrintTab_RasterPercent;
                }
                else if (value <= 500)
                {
                    trackBarRasterLevel.Value = 2;
                    labelRasterLevelValue.Text = value + " " + Resources.PrintTab_RasterPercent;
                }
                else if (value <= 1000)
                {
                    trackBarRasterLevel.Value = 3;
                    labelRasterLevelValue.Text = value + " " + Resources.PrintTab_RasterPercent;
                }
                else
                {
                    trackBarRasterLevel.Value = 4;
                    // Only the exact PreferenceKeg maximum gets the named label; any other value
                    // above 1000 shows as a number.
                    if (value == PreferenceKeg.PrintRasterLevel_Max)
                        labelRasterLevelValue.Text = Resources.PrintTab_RasterLevelMax;
                    else
                        labelRasterLevelValue.Text = value + " " + Resources.PrintTab_RasterPercent;
                }

                this.rasterLevel = value;
            }
        }

        public DialogResult ProcessShow( IWin32Window pOwner, PDFPrintSetup pPrintSetup)
        {
            // All controls are enabled first. When the PrintEngineType assignment changes the
            // combo selection, it fires the combo handler, which recomputes the enable state for
            // the loaded engine.
            HandlePageSetupChange(true);
            PrintEngineType     = pPrintSetup.PrintEngineType;
            PrintDataType       = pPrintSetup.PrintDataType;
            ImageBandLimit      = (int)pPrintSetup.ImageBandLimit;
            ImageBandSize       = pPrintSetup.ImageBandSize;
            GridSize            = pPrintSetup.PrintGridSize;
            RasterLevel         = pPrintSetup.PrintRasterLevel;
            // The printer name is appended directly to the resource text.
            groupBoxPrintProcessing.Text = Resources.PrintAdvancedDialog_PrintProcessing + pPrintSetup.PrinterName;

            DialogResult 
                result          = ShowDialog(pOwner);
            // This runs after the dialog closes, so the enable state matches the final engine
            // selection.
            HandlePageSetupChange(false);
            
            // If we are cool.. save changes
            if (result == DialogResult.OK)
            {
                // Values reach the setup only on OK. On Cancel the setup keeps its original
                // values, though the fields keep the user's edits.
                pPrintSetup.PrintEngineType     = PrintEngineType;
                pPrintSetup.PrintDataType       = PrintDataType;
                pPrintSetup.ImageBandLimit      = ImageBandLimit;
                pPrintSetup.ImageBandSize       = ImageBandSize;
                pPrintSetup.PrintGridSize       = GridSize;
                pPrintSetup.PrintRasterLevel    = RasterLevel;
            }

            // This is the same value as result, since ShowDialog returns the form's DialogResult.
            return this.DialogResult;
        }

        private void OnRestoreDefaultSettings(object sender, EventArgs e)
        {
            // The engine default is stored as a name and parsed, and Enum.Parse throws if it
            // matches no PrintEngineEnum member. The button has no DialogResult, so the dialog
            // stays open with the restored values.
            PrintEngineType = (PrintEngineEnum)Enum.Parse(typeof(PrintEngineEnum), PreferenceKeg.PrintEngineType_Default);
            PrintDataType = PreferenceKeg.PrintDataType_Default;
            ImageBandLimit = PreferenceKeg.PrintImageBandLimit_Default;
            ImageBandSize = PreferenceKeg.PrintImageBandSize_Default;
            GridSize = PreferenceKeg.PrintGridSize_Default;
            RasterLevel = PreferenceKeg.PrintRasterLevel_Default;
        }
    }
}
