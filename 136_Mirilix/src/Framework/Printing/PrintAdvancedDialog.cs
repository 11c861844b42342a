/*
 * Edits a printer's advanced processing settings in a modal dialog. ProcessShow copies values from
 * a PDFPrintSetup into private properties whose setters also move the controls, shows the dialog,
 * and writes the values back only when the result is OK. Control handlers copy user edits into the
 * backing fields and, except for the two track bars, call UpdateState, which enables control
 * groups by print engine and sets the engine description. The track bars map five positions to
 * fixed grid sizes and raster thresholds, and the defaults button reloads every value from
 * WinPreferences.Keg.
 */
namespace Mirilix.Framework.Printing
{
    using System;
    using System.Windows.Forms;
    using DradeZa.PDFPrinting;
    using Mirilix.Core.Application.Rendering.PDFPrinting;
    using Mirilix.Framework.Dependencies;

    public partial class PrintAdvancedDialog : Form
    {
        public PrintAdvancedDialog()
        {
            this.Initialize();
        }

        /// <summary>
        /// pEngineChanged set to true enables both setting groups whatever the engine; ProcessShow
        /// passes true once before loading values, and every other call passes false.
        /// </summary>
        private void UpdateState(bool pEngineChanged)
        {
            // The data-type list can be changed only while legacy print settings are checked.
            this.comboBoxPrinterDataType.Enabled = this.checkBoxUseLegacyPrintSettings.Checked;

            // Grid and raster controls apply to GridFlattener and ImageVectorGridFlattener; for
            // example, with Vector and pEngineChanged false both this and the image flag are
            // false, while Image enables only the band controls.
            bool aAdvancedSettingEnable = 
                this.mPrintEngine == PrintEngineEnum.GridFlattener || this.mPrintEngine == PrintEngineEnum.ImageVectorGridFlattener ? true : pEngineChanged;

            bool aImageSettingEnable =
                this.mPrintEngine == PrintEngineEnum.Image || this.mPrintEngine == PrintEngineEnum.ImageVectorGridFlattener ? true : pEngineChanged;

            this.labelImageBandLimit.Enabled = aImageSettingEnable;
            this.labelImageBandSize.Enabled = aImageSettingEnable;
            this.numericUpDownImageBandLimit.Enabled = aImageSettingEnable;
            this.numericUpDownImageBandSize.Enabled = aImageSettingEnable;

            this.labelGridSize.Enabled = aAdvancedSettingEnable;
            this.labelMaxSize.Enabled = aAdvancedSettingEnable;
            this.labelMinSize.Enabled = aAdvancedSettingEnable;
            this.labelGridSizeValue.Enabled = aAdvancedSettingEnable;
            this.labelRasterLevel.Enabled = aAdvancedSettingEnable;
            this.labelRasterLevelValue.Enabled = aAdvancedSettingEnable;
            this.labelRasterLess.Enabled = aAdvancedSettingEnable;
            this.labelRasterMore.Enabled = aAdvancedSettingEnable;
            this.trackBarGridSize.Enabled = aAdvancedSettingEnable;
            this.trackBarRasterLevel.Enabled = aAdvancedSettingEnable;

            // An engine outside the four cases leaves the previous description text in place.
            switch (this.mPrintEngine)
            {
                case DradeZa.PDFPrinting.PrintEngineEnum.Vector:
                    this.labelEngineDescription.Text = Properties.Resources.StrPrintVector;
                    break;
                case DradeZa.PDFPrinting.PrintEngineEnum.Image:
                    this.labelEngineDescription.Text = Properties.Resources.StrPrintImage;
                    break;
                case DradeZa.PDFPrinting.PrintEngineEnum.GridFlattener:
                    this.labelEngineDescription.Text = Properties.Resources.StrPrintGrid;
                    break;
                case DradeZa.PDFPrinting.PrintEngineEnum.ImageVectorGridFlattener:
                    this.labelEngineDescription.Text = Properties.Resources.StrPrintImageVectorGrid;
                    break;
                default:
                    break;
            }   
        }

        private void comboBoxPrintingEngine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast relies on the four combo items standing in the same order as the
            // PrintEngineEnum values.
            this.mPrintEngine = (PrintEngineEnum) this.comboBoxPrintingEngine.SelectedIndex;
            this.UpdateState(false);
        }

        private void comboBoxPrinterDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Likewise the three data-type items must follow the PrintDataType order.
            this.mPrintDataType = (PrintDataType)this.comboBoxPrinterDataType.SelectedIndex;
            this.UpdateState(false);
        }

        private void checkBoxUseLegacyPrintSettings_CheckedChanged(object sender, EventArgs e)
        {
            this.mLegacyPrintSettings = this.checkBoxUseLegacyPrintSettings.Checked;
            this.UpdateState(false);
        }

        /// <summary>
        /// NumericUpDown raises ValueChanged for changes made in code too, so the LimitImageBands
        /// and ImageBandSize setters also end up here.
        /// </summary>
        private void numericUpDownImageBandLimit_ValueChanged(object sender, EventArgs e)
        {
            this.mImageBandLimit = (int)this.numericUpDownImageBandLimit.Value;
            this.UpdateState(false);
        }

        private void numericUpDownImageBandSize_ValueChanged(object sender, EventArgs e)
        {
            this.mImageBandSize = (int)this.numericUpDownImageBandSize.Value;
            this.UpdateState(false);
        }

        /// <summary>
        /// Scroll fires only for mouse or keyboard moves, not when Value is set in code, so the
        /// PrintGridSize setter updates the label itself. Position 3, for instance, stores 2.0
        /// inches with its own label text.
        /// </summary>
        private void trackBarGridSize_Scroll(object sender, EventArgs e)
        {
            switch (this.trackBarGridSize.Value)
            {
                case 0:
                    this.labelGridSizeValue.Text = Properties.Resources.Str0_25_inch;
                    mPrintGridSize = 0.25f;
                    break;
                case 1:
                    this.labelGridSizeValue.Text = Properties.Resources.Str0_5_inch;
                    mPrintGridSize = 0.5f;
                    break;
                case 2:
                    this.labelGridSizeValue.Text = Properties.Resources.Str1_inch;
                    mPrintGridSize = 1.0f;
                    break;
                case 3:
                    this.labelGridSizeValue.Text = Properties.Resources.Str2_inch;
                    mPrintGridSize = 2.0f;
                    break;
                case 4:
                    this.labelGridSizeValue.Text = Properties.Resources.Str4_inch;
                    mPrintGridSize = 4.0f;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Positions 0 to 4 store 0, 100, 500, 1000 and 5000 elements; position 4 always stores
        /// 5000, whatever PrintRasterLevel_Max holds.
        /// </summary>
        private void trackBarRasterLevel_Scroll(object sender, EventArgs e)
        {
            switch (this.trackBarRasterLevel.Value)
            {
                case 0:
                    this.labelRasterLevelValue.Text = Properties.Resources.StrAlwaysRaster;
                    mPrintRasterLevel = 0;
                    break;
                case 1:
                    this.labelRasterLevelValue.Text = Properties.Resources.Str100Elements;
                    mPrintRasterLevel = 100;
                    break;
                case 2:
                    this.labelRasterLevelValue.Text = Properties.Resources.Str500Elements;
                    mPrintRasterLevel = 500;
                    break;
                case 3:
                    this.labelRasterLevelValue.Text = Properties.Resources.Str1000Elements;
                    mPrintRasterLevel = 1000;
                    break;
                case 4:
                    this.labelRasterLevelValue.Text = Properties.Resources.StrRarelyRaster;
                    mPrintRasterLevel = 5000;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Setting SelectedIndex to a new index raises SelectedIndexChanged, whose handler rewrites
        /// mPrintEngine from the index and reruns UpdateState(false), replacing the all-enabled
        /// state from ProcessShow.
        /// </summary>
        private PrintEngineEnum PrintEngine
        {
            set
            {
                this.mPrintEngine = value;
                this.comboBoxPrintingEngine.SelectedIndex = (int)this.mPrintEngine;
            }

            get
            {
                return this.mPrintEngine;
            }
        }

        private PrintDataType PrintDataType
        {
            set
            {
                this.mPrintDataType = value;
                this.comboBoxPrinterDataType.SelectedIndex = (int)this.mPrintDataType;
            }

            get
            {
                return this.mPrintDataType;
            }
        }

        /// <summary>
        /// Changing Checked raises CheckedChanged, so the handler re-stores the flag and refreshes
        /// the data-type list's enabled state.
        /// </summary>
        private bool UseLegacyPrintSettings
        {
            set
            {
                this.mLegacyPrintSettings = value;
                this.checkBoxUseLegacyPrintSettings.Checked = value;
            }

            get
            {
                return this.mLegacyPrintSettings;
            }
        }

        /// <summary>
        /// NumericUpDown.Value throws ArgumentOutOfRangeException for values outside its range,
        /// which the designer sets to 1 through 32.
        /// </summary>
        private int LimitImageBands
        {
            set
            {
                this.mImageBandLimit = value;
                this.numericUpDownImageBandLimit.Value = (decimal)this.mImageBandLimit;
            }

            get
            {
                return this.mImageBandLimit;
            }
        }

        private int ImageBandSize
        {
            set
            {
                this.mImageBandSize = value;
                this.numericUpDownImageBandSize.Value = (decimal)this.mImageBandSize;
            }

            get
            {
                return this.mImageBandSize;
            }
        }

        /// <summary>
        /// Values are bucketed by upper bound: 0.75 lands on position 2 (above 0.5, at most 1), but
        /// the unrounded 0.75 is stored and the label reads 0.75 followed by the inch text.
        /// </summary>
        private float PrintGridSize
        {
            set
            {
                if (value <= 0.25f)
                    this.trackBarGridSize.Value = 0;
                else if (value <= 0.5f)
                    this.trackBarGridSize.Value = 1;
                else if (value <= 1)
                    this.trackBarGridSize.Value = 2;
                else if (value <= 2)
                    this.trackBarGridSize.Value = 3;
                else
                    this.trackBarGridSize.Value = 4;
                this.mPrintGridSize = value;
                this.labelGridSizeValue.Text = value.ToString() + " " + Properties.Resources.StrInch;
            }

            get
            {
                return this.mPrintGridSize;
            }
        }

        private int PrintRasterLevel
        {
            set
            {
                // Zero or less selects position 0 with the always-raster text; 250 selects
                // position 2 with the label 250 followed by the elements text.
                if(value <= 0)
                {
                    this.trackBarRasterLevel.Value = 0;
                    this.labelRasterLevelValue.Text = Properties.Resources.StrAlwaysRaster;
                }
                else if (value <= 100)
                {
                    this.trackBarRasterLevel.Value = 1;
                    this.labelRasterLevelValue.Text = value.ToString() + " " + Properties.Resources.StrElements;
                }
                else if (value <= 500)
                {
                    this.trackBarRasterLevel.Value = 2;
                    this.labelRasterLevelValue.Text = value.ToString() + " " + Properties.Resources.StrElements;
                }
                else if (value <= 1000)
                {
                    this.trackBarRasterLevel.Value = 3;
                    this.labelRasterLevelValue.Text = value.ToString() + " " + Properties.Resources.StrElements;
                }
                else
                {
                    this.trackBarRasterLevel.Value = 4;
                    // Above 1000 the slider sits at position 4, and the rarely-raster text is used
                    // only for exactly PrintRasterLevel_Max; any other value shows its number.
                    if (value == WinPreferences.Keg.PrintRasterLevel_Max)
                    {
                        this.labelRasterLevelValue.Text = Properties.Resources.StrRarelyRaster;
                    }
                    else
                    {
                        this.labelRasterLevelValue.Text = value.ToString() + " " + Properties.Resources.StrElements;
                    }
                }
                // The exact value is kept, so an unchanged dialog writes back what it was given
                // rather than a slider step.
                this.mPrintRasterLevel = value;
            }

            get
            {
                return this.mPrintRasterLevel;
            }
        }

        /// <summary>
        /// Applies the setup to the controls, shows the dialog modally, and copies the values back
        /// into pPrintSetup only when the user confirms with OK.
        /// </summary>
        public DialogResult ProcessShow(IWin32Window pOwner, PDFPrintSetup pPrintSetup)
        {
            this.UpdateState(true);
            
            this.PrintEngine                    = pPrintSetup.PrintEngineType;
            this.PrintDataType                  = pPrintSetup.PrintDataType;
            this.UseLegacyPrintSettings         = pPrintSetup.UseLegacyPrintSettings;
            
            this.LimitImageBands                = pPrintSetup.ImageBandLimit;
            this.ImageBandSize                  = pPrintSetup.ImageBandSize;
            this.PrintGridSize                  = pPrintSetup.PrintGridSize;
            this.PrintRasterLevel               = pPrintSetup.PrintRasterLevel;
            
            // The printer name is appended straight after the resource text in the group box
            // title.
            this.groupBoxPrintProcessing.Text   = Properties.Resources.StrPrintProcessing + pPrintSetup.PrinterName;
            
            DialogResult retVal = this.ShowDialog(pOwner);
            
            // Called after the dialog closes, so the enabled states match the engine when the form
            // is shown again.
            this.UpdateState(false);
            
            if (retVal == DialogResult.OK)
            {
                pPrintSetup.PrintEngineType         = this.PrintEngine;
                pPrintSetup.PrintDataType           = this.PrintDataType;
                pPrintSetup.UseLegacyPrintSettings  = this.UseLegacyPrintSettings;

                pPrintSetup.ImageBandLimit          = this.LimitImageBands;
                pPrintSetup.ImageBandSize           = this.ImageBandSize;
                pPrintSetup.PrintGridSize           = this.PrintGridSize;
                pPrintSetup.PrintRasterLevel        = this.PrintRasterLevel;
            }

            return this.DialogResult;
        }

        private void buttonDefaults_Click(object sender, EventArgs e)
        {
            // The default engine is stored as a name and parsed with Enum.Parse, which throws
            // ArgumentException for a name that is not a PrintEngineEnum member; the other
            // defaults are assigned as typed values.
            this.PrintEngine = (PrintEngineEnum)Enum.Parse(typeof(PrintEngineEnum), WinPreferences.Keg.PrintEngineType_Default);
            this.PrintDataType                  = WinPreferences.Keg.PrintDataType_Default;
            this.UseLegacyPrintSettings         = WinPreferences.Keg.PrintUseLegacyPrintSettings_Default;

            this.LimitImageBands                = WinPreferences.Keg.PrintImageBandLimit_Default;
            this.ImageBandSize                  = WinPreferences.Keg.PrintImageBandSize_Default;
            this.PrintGridSize                  = WinPreferences.Keg.PrintGridSize_Default;
            this.PrintRasterLevel               = WinPreferences.Keg.PrintRasterLevel_Default;
        }
    }
}
