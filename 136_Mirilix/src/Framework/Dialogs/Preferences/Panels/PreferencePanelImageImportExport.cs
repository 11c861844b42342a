/*
 * Shows and edits the import and export options. LoadSettings copies Keg settings straight into
 * the import controls and into private fields for the export options, and SaveSettings writes both
 * back to Keg. The export fields are edited only through four modal sub-dialogs opened by buttons;
 * each handler fills its dialog from the fields and copies the values back only when the dialog
 * returns OK. Nothing reaches Keg until SaveSettings runs, and LoadSettings must run before the
 * buttons are used, or the fields keep their type defaults and those are what the dialogs show and
 * SaveSettings stores.
 */
using DradeZa.PDFTypes;
using static DradeZa.APreferences;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class PreferencePanelImageImportExport : APreferencePanel
    {
        /// <summary>
        /// Returned by Key; being a const, its value is copied into any assembly that reads it when
        /// that assembly is compiled.
        /// </summary>
        public const string KEY = "Images";
        /// <summary>
        /// Working copies of the export settings: filled by LoadSettings, changed by the sub-dialog
        /// handlers and written to Keg by SaveSettings; no control on this panel shows them.
        /// </summary>
        private ImageColorspace exportImageColorspace;
        private int exportImageDpi;
        private string exportImagePageNumbering;
        private int exportImageTiffCompression;
        private bool exportCreateMultiPageTiffs;
        private int excelWorksheetMode;
        private bool excelIncludeNonTableContent;
        private bool excelCombineTables;
        private int excelThousandsSeparator;
        private int excelDecimalSymbol;
        private bool pptDetectLists;
        private bool pptIncludeMarkups;
        private WordReconstructionEnu wordReconstructionMode;
        private WordHeadersFooters wordHeadersFooters;
        private bool wordDetectLists;
        private bool wordIncludeMarkups;
        private IContainer components;
        private GroupBox groupBoxConvertFromImage;
        private ComboBox comboBoxImportResolution;
        private ComboBox comboBoxImportColorspace;
        private Label labelImportResolution;
        private Label labelImportColorspace;
        private GroupBox groupBoxConvertFromPDF;
        private Button buttonPowerPointExport;
        private Button buttonWordExport;
        private Button buttonImageExport;
        private Button buttonExcelExport;
        private CheckBox checkBoxOpenFileAfterExport;
        private Label labelImages;
        private CheckBox checkBoxScanColorImagesAsJPEG;
        private ComboBox comboBoxTextRecovery;
        private Label labelTextRecovery;
        private CheckBox checkBoxKeepInvisibleText;
        public PreferencePanelImageImportExport()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Text comes from the project resources, while Key stays the fixed KEY string.
        /// </summary>
        public override string Category
        {
            get
            {
                return Properties.Resources.StrPreferencePanelImportExport;
            }
        }

        public override string Key
        {
            get
            {
                return KEY;
            }
        }


        /// <summary>
        /// Turns stored values into control states and caches the export values; every combo index
        /// chosen here must line up with the index that SaveSettings reads back.
        /// </summary>
        public override void LoadSettings()
        {
            // List order is 1 grayscale 8-bit, 2 color 8-bit and 3 true color; index 0 takes every
            // other value, and SaveSettings stores index 0 as DetermineAutomatically.
            switch (Keg.ImportImageColorspace)
            {
                case ImageColorspace.Grayscale8bit:
                    comboBoxImportColorspace.SelectedIndex = 1;
                    break;

                case ImageColorspace.Color8bit:
                    comboBoxImportColorspace.SelectedIndex = 2;
                    break;

                case ImageColorspace.TrueColor:
                    comboBoxImportColorspace.SelectedIndex = 3;
                    break;

                default:
                    comboBoxImportColorspace.SelectedIndex = 0;
                    break;
            }

            // A stored DPI is rounded up to the first list entry not below it. For example, 110
            // fails the 100 test and passes the 120 test, so it gets index 4, and SaveSettings
            // later stores 120. Negative values pick index 0, which is saved as -1.
            int importDpi = (int)Keg.ImportImageDPI;
            if (importDpi < 0)
            {
                comboBoxImportResolution.SelectedIndex = 0;
            }
            else if (importDpi <= 0x48)
            {
                // Zero and any value from 1 to 0x48 (72) also land here, so after a save they come
                // back as 0x48.
                comboBoxImportResolution.SelectedIndex = 1;
            }
            else if (importDpi <= 0x60)
            {
                comboBoxImportResolution.SelectedIndex = 2;
            }
            else if (importDpi <= 100)
            {
                comboBoxImportResolution.SelectedIndex = 3;
            }
            else if (importDpi <= 120)
            {
                comboBoxImportResolution.SelectedIndex = 4;
            }
            else if (importDpi <= 150)
            {
                comboBoxImportResolution.SelectedIndex = 5;
            }
            else if (importDpi <= 200)
            {
                comboBoxImportResolution.SelectedIndex = 6;
            }
            else if (importDpi <= 250)
            {
                comboBoxImportResolution.SelectedIndex = 7;
            }
            else if (importDpi <= 300)
            {
                comboBoxImportResolution.SelectedIndex = 8;
            }
            else if (importDpi <= 350)
            {
                comboBoxImportResolution.SelectedIndex = 9;
            }
            else if (importDpi <= 400)
            {
                comboBoxImportResolution.SelectedIndex = 10;
            }
            else if (importDpi <= 450)
            {
                comboBoxImportResolution.SelectedIndex = 11;
            }
            else if (importDpi <= 600)
            {
                comboBoxImportResolution.SelectedIndex = 12;
            }
            else if (importDpi <= 0x4b0)
            {
                comboBoxImportResolution.SelectedIndex = 13;
            }
            else
            {
                // Anything above 0x4b0 (1200) picks the last entry, and SaveSettings stores that
                // entry as 0x960 (2400), so 1500 comes back as 2400.
                comboBoxImportResolution.SelectedIndex = 14;
            }

            checkBoxScanColorImagesAsJPEG.Checked = Keg.ImportScanImageAsJPEG;
            checkBoxOpenFileAfterExport.Checked = Keg.ExportImageOpenInViewer;

            // These go into fields, not controls, because only the sub-dialogs edit them.
            exportImageColorspace = Keg.ExportImageColorspace;
            exportImageDpi = (int)Keg.ExportImageDPI;
            exportImagePageNumbering = Keg.ExportImagePageNumbering;
            exportImageTiffCompression = (int)Keg.ExportImageMonochromeTiffCompression;
            exportCreateMultiPageTiffs = Keg.ExportCreateMultiPageTIFFs;
            excelWorksheetMode = (int)Keg.ExportExcelWorksheetMode;
            excelIncludeNonTableContent = Keg.ExportExcelIncludeNonTableContent;
            excelCombineTables = Keg.ExportExcelCombineTables;
            excelThousandsSeparator = (int)Keg.ExportExcelThousandsSeparator;
            excelDecimalSymbol = (int)Keg.ExportExcelDecimalSymbol;
            pptDetectLists = Keg.ExportPptDetectLists;
            pptIncludeMarkups = Keg.ExportPptIncludeMarkups;
            wordReconstructionMode = Keg.ExportWordReconstructionMode;
            wordHeadersFooters = Keg.ExportWordHeadersFooters;
            wordDetectLists = Keg.ExportWordDetectLists;
            wordIncludeMarkups = Keg.ExportWordIncludeMarkups;
            // Clamped to 2, the last of the three list entries, so a larger stored value shows the
            // last choice and is saved back as 2.
            comboBoxTextRecovery.SelectedIndex = Math.Min(2, (int)Keg.ExportOfficeOcrUsage);
            // Replaces the checked default set in InitializeComponent.
            checkBoxKeepInvisibleText.Checked = Keg.ExportOfficeKeepInvisibleText;
        }

        /// <summary>
        /// Fills the Excel dialog from the cached fields, with the worksheet mode carried by the
        /// dialog's ExcelNumberSets property. On any result other than OK all five fields keep
        /// their values.
        /// </summary>
        private void ExcelPreferencesButton_Click(object sender, EventArgs e)
        {
            DialogExportExcelPrefs prefs = new DialogExportExcelPrefs();
            prefs.ExcelNumberSets = excelWorksheetMode;
            prefs.ExcelIncludeNonTables = excelIncludeNonTableContent;
            prefs.ExcelCombineTables = excelCombineTables;
            prefs.ExcelThousandsSeparator = excelThousandsSeparator;
            prefs.ExcelDecimalSymbol = excelDecimalSymbol;
            if (prefs.ShowDialog(this) == DialogResult.OK)
            {
                excelWorksheetMode = prefs.ExcelNumberSets;
                excelIncludeNonTableContent = prefs.ExcelIncludeNonTables;
                excelCombineTables = prefs.ExcelCombineTables;
                excelThousandsSeparator = prefs.ExcelThousandsSeparator;
                excelDecimalSymbol = prefs.ExcelDecimalSymbol;
            }
        }

        /// <summary>
        /// Resolution and TIFF compression stay plain ints here and are cast to ResolutionEnu and
        /// CompressionEnu only in SaveSettings. A cancelled dialog leaves all five fields as they
        /// were.
        /// </summary>
        private void ImagePreferencesButton_Click(object sender, EventArgs e)
        {
            DialogExportImagePrefs prefs = new DialogExportImagePrefs();
            prefs.OutputColorspace = exportImageColorspace;
            prefs.OutputResolution = exportImageDpi;
            prefs.ExportFileNamingFormat = exportImagePageNumbering;
            prefs.MonochromeTiffCompression = exportImageTiffCompression;
            prefs.MultiPageTiffsSingleFile = exportCreateMultiPageTiffs;
            if (prefs.ShowDialog(this) == DialogResult.OK)
            {                
                exportImageColorspace = prefs.OutputColorspace;
                exportImageDpi = prefs.OutputResolution;
                exportImagePageNumbering = prefs.ExportFileNamingFormat;
                exportImageTiffCompression = prefs.MonochromeTiffCompression;
                exportCreateMultiPageTiffs = prefs.MultiPageTiffsSingleFile;
            }
        }

        /// <summary>
        /// The detect-lists field is carried by the dialog's PowerPointSplitTextIntoLinesParagraphs
        /// property; only these two values go in and out.
        /// </summary>
        private void PowerPointPreferencesButton_Click(object sender, EventArgs e)
        {
            DialogExportPowerPointPrefs prefs = new DialogExportPowerPointPrefs();
            prefs.PowerPointSplitTextIntoLinesParagraphs = pptDetectLists;
            prefs.PptIncludeMarkups = pptIncludeMarkups;
            if (prefs.ShowDialog(this) == DialogResult.OK)
            {
                pptDetectLists = prefs.PowerPointSplitTextIntoLinesParagraphs;
                pptIncludeMarkups = prefs.PptIncludeMarkups;
            }
        }

        /// <summary>
        /// Disposes the components container only on a Dispose(true) call and only when it is
        /// non-null, then lets the base class release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reverses LoadSettings: combo indices become stored values, and the cached export fields
        /// are cast back to their Keg enum types.
        /// </summary>
        public override void SaveSettings()
        {
            switch (comboBoxImportColorspace.SelectedIndex)
            {
                case 1:
                    Keg.ImportImageColorspace = ImageColorspace.Grayscale8bit;
                    break;

                case 2:
                    Keg.ImportImageColorspace = ImageColorspace.Color8bit;
                    break;

                case 3:
                    Keg.ImportImageColorspace = ImageColorspace.TrueColor;
                    break;

                default:
                    Keg.ImportImageColorspace = ImageColorspace.DetermineAutomatically;
                    break;
            }
            // Each index stores the upper bound of its LoadSettings range, so a value already on
            // the list survives a load and save unchanged. Index 14 stores 0x960, and index 0 or
            // no selection stores -1.
            switch (comboBoxImportResolution.SelectedIndex)
            {
                case 0:
                    Keg.ImportImageDPI = (ResolutionEnu)(-1);
                    break;

                case 1:
                    Keg.ImportImageDPI = (ResolutionEnu)0x48;
                    break;

                case 2:
                    Keg.ImportImageDPI = (ResolutionEnu)0x60;
                    break;

                case 3:
                    Keg.ImportImageDPI = (ResolutionEnu)100;
                    break;

                case 4:
                    Keg.ImportImageDPI = (ResolutionEnu)120;
                    break;

                case 5:
                    Keg.ImportImageDPI = (ResolutionEnu)150;
                    break;

                case 6:
                    Keg.ImportImageDPI = (ResolutionEnu)200;
                    break;

                case 7:
                    Keg.ImportImageDPI = (ResolutionEnu)250;
                    break;

                case 8:
                    Keg.ImportImageDPI = (ResolutionEnu)300;
                    break;

                case 9:
                    Keg.ImportImageDPI = (ResolutionEnu)350;
                    break;

                case 10:
                    Keg.ImportImageDPI = (ResolutionEnu)400;
                    break;

                case 11:
                    Keg.ImportImageDPI = (ResolutionEnu)450;
                    break;

                case 12:
                    Keg.ImportImageDPI = (ResolutionEnu)600;
                    break;

                case 13:
                    Keg.ImportImageDPI = (ResolutionEnu)0x4b0;
                    break;

                case 14:
                    Keg.ImportImageDPI = (ResolutionEnu)0x960;
                    break;

                default:
                    Keg.ImportImageDPI = (ResolutionEnu)(-1);
                    break;
            }
            Keg.ImportScanImageAsJPEG = checkBoxScanColorImagesAsJPEG.Checked;
            Keg.ExportImageOpenInViewer = checkBoxOpenFileAfterExport.Checked;

            Keg.ExportImageColorspace = exportImageColorspace;
            Keg.ExportImageDPI = (ResolutionEnu)exportImageDpi;
            Keg.ExportImagePageNumbering = exportImagePageNumbering;
            Keg.ExportImageMonochromeTiffCompression = (CompressionEnu)exportImageTiffCompression;
            Keg.ExportCreateMultiPageTIFFs = exportCreateMultiPageTiffs;

            Keg.ExportExcelWorksheetMode = (WorkbookSettingsEnu)excelWorksheetMode;
            Keg.ExportExcelIncludeNonTableContent = excelIncludeNonTableContent;
            Keg.ExportExcelCombineTables = excelCombineTables;
            Keg.ExportExcelThousandsSeparator = (ThousandsEnu)excelThousandsSeparator;
            Keg.ExportExcelDecimalSymbol = (SymbolEnu)excelDecimalSymbol;

            Keg.ExportPptDetectLists = pptDetectLists;
            Keg.ExportPptIncludeMarkups = pptIncludeMarkups;

            Keg.ExportWordReconstructionMode = wordReconstructionMode;
            Keg.ExportWordHeadersFooters = wordHeadersFooters;
            Keg.ExportWordDetectLists = wordDetectLists;
            Keg.ExportWordIncludeMarkups = wordIncludeMarkups;
            // Stores the list index itself as the enum value, so list order must match the enum's
            // numbering, which is also what LoadSettings assumes when it reads the value back as
            // an index.
            Keg.ExportOfficeOcrUsage = (RecoveryTypeEnu)this.comboBoxTextRecovery.SelectedIndex;
            Keg.ExportOfficeKeepInvisibleText = checkBoxKeepInvisibleText.Checked;
        }

        /// <summary>
        /// Builds two group boxes: image import with resolution and colorspace combos, and PDF
        /// conversion with the four sub-dialog buttons and their Click handlers. Item text comes
        /// from resource strings, and the item order fixes the indices that LoadSettings and
        /// SaveSettings translate: 15 resolution entries, 4 colorspaces and 3 text-recovery
        /// choices. Layout is suspended while controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(PreferencePanelImageImportExport));
            this.groupBoxConvertFromImage = new GroupBox();
            this.labelImages = new Label();
            this.checkBoxScanColorImagesAsJPEG = new CheckBox();
            this.comboBoxImportResolution = new ComboBox();
            this.comboBoxImportColorspace = new ComboBox();
            this.labelImportResolution = new Label();
            this.labelImportColorspace = new Label();
            this.groupBoxConvertFromPDF = new GroupBox();
            this.checkBoxKeepInvisibleText = new CheckBox();
            this.comboBoxTextRecovery = new ComboBox();
            this.labelTextRecovery = new Label();
            this.buttonPowerPointExport = new Button();
            this.buttonWordExport = new Button();
            this.buttonImageExport = new Button();
            this.buttonExcelExport = new Button();
            this.checkBoxOpenFileAfterExport = new CheckBox();
            this.groupBoxConvertFromImage.SuspendLayout();
            this.groupBoxConvertFromPDF.SuspendLayout();
            base.SuspendLayout();
            this.groupBoxConvertFromImage.Controls.Add(this.labelImages);
            this.groupBoxConvertFromImage.Controls.Add(this.checkBoxScanColorImagesAsJPEG);
            this.groupBoxConvertFromImage.Controls.Add(this.comboBoxImportResolution);
            this.groupBoxConvertFromImage.Controls.Add(this.comboBoxImportColorspace);
            this.groupBoxConvertFromImage.Controls.Add(this.labelImportResolution);
            this.groupBoxConvertFromImage.Controls.Add(this.labelImportColorspace);
            manager.ApplyResources(this.groupBoxConvertFromImage, "groupBoxConvertFromImage");
            this.groupBoxConvertFromImage.Name = "groupBoxConvertFromImage";
            this.groupBoxConvertFromImage.TabStop = false;
            manager.ApplyResources(this.labelImages, "labelImages");
            this.labelImages.Name = "labelImages";
            manager.ApplyResources(this.checkBoxScanColorImagesAsJPEG, "checkBoxScanColorImagesAsJPEG");
            this.checkBoxScanColorImagesAsJPEG.Name = "checkBoxScanColorImagesAsJPEG";
            this.checkBoxScanColorImagesAsJPEG.UseVisualStyleBackColor = true;
            this.comboBoxImportResolution.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxImportResolution.FormattingEnabled = true;
            this.comboBoxImportResolution.Items.AddRange(new object[] { 
                manager.GetString("comboBoxImportResolution.Items"), manager.GetString("comboBoxImportResolution.Items1"), manager.GetString("comboBoxImportResolution.Items2"), manager.GetString("comboBoxImportResolution.Items3"), manager.GetString("comboBoxImportResolution.Items4"), manager.GetString("comboBoxImportResolution.Items5"), manager.GetString("comboBoxImportResolution.Items6"), manager.GetString("comboBoxImportResolution.Items7"), manager.GetString("comboBoxImportResolution.Items8"), manager.GetString("comboBoxImportResolution.Items9"), manager.GetString("comboBoxImportResolution.Items10"), manager.GetString("comboBoxImportResolution.Items11"), 
                manager.GetString("comboBoxImportResolution.Items12"), manager.GetString("comboBoxImportResolution.Items13"), manager.GetString("comboBoxImportResolution.Items14")
             });
            manager.ApplyResources(this.comboBoxImportResolution, "comboBoxImportResolution");
            this.comboBoxImportResolution.Name = "comboBoxImportResolution";
            this.comboBoxImportColorspace.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxImportColorspace.FormattingEnabled = true;
            this.comboBoxImportColorspace.Items.AddRange(new object[] { manager.GetString("comboBoxImportColorspace.Items"), manager.GetString("comboBoxImportColorspace.Items1"), manager.GetString("comboBoxImportColorspace.Items2"), manager.GetString("comboBoxImportColorspace.Items3") });
            manager.ApplyResources(this.comboBoxImportColorspace, "comboBoxImportColorspace");
            this.comboBoxImportColorspace.Name = "comboBoxImportColorspace";
            manager.ApplyResources(this.labelImportResolution, "labelImportResolution");
            this.labelImportResolution.Name = "labelImportResolution";
            manager.ApplyResources(this.labelImportColorspace, "labelImportColorspace");
            this.labelImportColorspace.Name = "labelImportColorspace";
            this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxKeepInvisibleText);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxTextRecovery);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelTextRecovery);
            this.groupBoxConvertFromPDF.Controls.Add(this.buttonPowerPointExport);
            this.groupBoxConvertFromPDF.Controls.Add(this.buttonWordExport);
            this.groupBoxConvertFromPDF.Controls.Add(this.buttonImageExport);
            this.groupBoxConvertFromPDF.Controls.Add(this.buttonExcelExport);
            this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxOpenFileAfterExport);
            manager.ApplyResources(this.groupBoxConvertFromPDF, "groupBoxConvertFromPDF");
            this.groupBoxConvertFromPDF.Name = "groupBoxConvertFromPDF";
            this.groupBoxConvertFromPDF.TabStop = false;
            manager.ApplyResources(this.checkBoxKeepInvisibleText, "checkBoxKeepInvisibleText");
            this.checkBoxKeepInvisibleText.Checked = true;
            this.checkBoxKeepInvisibleText.CheckState = CheckState.Checked;
            this.checkBoxKeepInvisibleText.Name = "checkBoxKeepInvisibleText";
            this.checkBoxKeepInvisibleText.UseVisualStyleBackColor = true;
            this.comboBoxTextRecovery.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTextRecovery.FormattingEnabled = true;
            this.comboBoxTextRecovery.Items.AddRange(new object[] { manager.GetString("comboBoxTextRecovery.Items"), manager.GetString("comboBoxTextRecovery.Items1"), manager.GetString("comboBoxTextRecovery.Items2") });
            manager.ApplyResources(this.comboBoxTextRecovery, "comboBoxTextRecovery");
            this.comboBoxTextRecovery.Name = "comboBoxTextRecovery";
            manager.ApplyResources(this.labelTextRecovery, "labelTextRecovery");
            this.labelTextRecovery.Name = "labelTextRecovery";
            manager.ApplyResources(this.buttonPowerPointExport, "buttonPowerPointExport");
            this.buttonPowerPointExport.Name = "buttonPowerPointExport";
            this.buttonPowerPointExport.UseVisualStyleBackColor = true;
            this.buttonPowerPointExport.Click += new EventHandler(this.PowerPointPreferencesButton_Click);
            manager.ApplyResources(this.buttonWordExport, "buttonWordExport");
            this.buttonWordExport.Name = "buttonWordExport";
            this.buttonWordExport.UseVisualStyleBackColor = true;
            this.buttonWordExport.Click += new EventHandler(this.WordPreferencesButton_Click);
            manager.ApplyResources(this.buttonImageExport, "buttonImageExport");
            this.buttonImageExport.Name = "buttonImageExport";
            this.buttonImageExport.UseVisualStyleBackColor = true;
            this.buttonImageExport.Click += new EventHandler(this.ImagePreferencesButton_Click);
            manager.ApplyResources(this.buttonExcelExport, "buttonExcelExport");
            this.buttonExcelExport.Name = "buttonExcelExport";
            this.buttonExcelExport.UseVisualStyleBackColor = true;
            this.buttonExcelExport.Click += new EventHandler(this.ExcelPreferencesButton_Click);
            manager.ApplyResources(this.checkBoxOpenFileAfterExport, "checkBoxOpenFileAfterExport");
            this.checkBoxOpenFileAfterExport.Name = "checkBoxOpenFileAfterExport";
            this.checkBoxOpenFileAfterExport.UseVisualStyleBackColor = true;
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.groupBoxConvertFromPDF);
            base.Controls.Add(this.groupBoxConvertFromImage);
            base.Name = "PreferencePanelImageImportExport";
            this.groupBoxConvertFromImage.ResumeLayout(false);
            this.groupBoxConvertFromImage.PerformLayout();
            this.groupBoxConvertFromPDF.ResumeLayout(false);
            this.groupBoxConvertFromPDF.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The detect-lists field is carried by the dialog's WordCreateTables property; on OK all
        /// four values are copied back, otherwise none.
        /// </summary>
        private void WordPreferencesButton_Click(object sender, EventArgs e)
        {
            DialogExportWordPrefs prefs = new DialogExportWordPrefs();
            prefs.WordReconstructionMode = wordReconstructionMode;
            prefs.WordHeadersFootersMode = wordHeadersFooters;
            prefs.WordCreateTables = wordDetectLists;
            prefs.DocIncludeMarkups = wordIncludeMarkups;
            if (prefs.ShowDialog(this) == DialogResult.OK)
            {
                wordReconstructionMode = prefs.WordReconstructionMode;
                wordHeadersFooters = prefs.WordHeadersFootersMode;
                wordDetectLists = prefs.WordCreateTables;
                wordIncludeMarkups = prefs.DocIncludeMarkups;
            }
        }
    }
}
