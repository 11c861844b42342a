/*
 * Edits a document's Excel print page setup held in the base class's PageSetup store: margins,
 * scaling, colour, draft quality, comments, cell errors, gridlines, paper size and orientation.
 * LoadSettings reads the media list and the stored page setup type, then selects the matching
 * comboBoxPageSetup entry while selection events are suppressed. It then calls HandleSettings,
 * which fills every control from the store and ends with ProcessSettings and ProcessPaperSize to
 * enable or disable controls. Picking another page setup entry goes through the base
 * HandlePageSetupSelection with HandleSettings as its callback. OnOk passes SaveSettings to the
 * base HandleOnOk; SaveSettings writes the controls back, turning the inches shown in the UI into
 * points (72 per inch) in storage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tab
{
    public class ExcelPageSetupTab : PageSetupBase
    {
        #region Constants

        #region Paper Options

        /// <summary>
        /// Keys for reading and writing each setting in PageSetup. USE_PAGE_SETUP holds a
        /// pbPageSetupTypeEnu value, and that value decides which comboBoxPageSetup entry
        /// LoadSettings selects.
        /// </summary>
        public const string USE_PAGE_SETUP = "UsePageSetup";
        public const string PAPER_MARGIN_TOP = "PaperMarginTop";
        public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
        public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
        public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
        public const string PAPER_MARGIN_HEADER = "PaperMarginHeader";
        public const string PAPER_MARGIN_FOOTER = "PaperMarginFooter";
        public const string USE_STANDARD_MARGINS = "UseStandardMargins";

        #endregion

        #region Worksheet Scale

        /// <summary>
        /// USE_ZOOM chooses between the Adjust To and Fit To radio buttons. ZOOM is a percentage
        /// and the two FIT_TO keys are page counts; all three are stored as integers taken from
        /// their spinners.
        /// </summary>
        public const string USE_ZOOM = "UseZoom";
        public const string ZOOM = "Zoom";
        public const string FIT_TO_PAGES_TALL = "FitToPagesTall";
        public const string FIT_TO_PAGES_WIDE = "FitToPagesWide";

        #endregion

        #region Miscellaneous Settings

        /// <summary>
        /// DRAWING_COLOR is 0 for colour or grayscale and 1 for black and white; HandleSettings
        /// shows any other stored value as colour.
        /// </summary>
        public const string DRAWING_COLOR = "DrawingColor";
        public const string DRAFT_QUALITY = "DraftQuality";

        #endregion

        #region Printed Worksheet

        /// <summary>
        /// PRINT_COMMENTS and PRINT_CELL_ERRORS store Excel interop enum values as integers.
        /// HandleSettings maps them to combo box indexes, and SaveSettings maps the indexes back.
        /// </summary>
        public const string PRINT_COMMENTS = "PrintComments";
        public const string PRINT_CELL_ERRORS = "PrintCellErrors";
        public const string PRINT_GRIDLINES = "PrintGridlines";

        #endregion

        #region Chart Size

        public const string CHART_SIZE = "ChartSize";

        #endregion

        #region Paper Size

        /// <summary>
        /// PLOT_SIZE_TYPE is 0 for the page setup's own paper, 1 for a named media from MEDIAS and
        /// 2 for a custom width and height. PAGE_ORIENTATION is 2 for landscape; any other value is
        /// shown as portrait.
        /// </summary>
        public const string PLOT_SIZE_TYPE = "PlotSizeType";
        public const string MEDIA_NAME = "MediaName";
        public const string MEDIAS = "Medias";
        public const string PAPER_WIDTH = "PaperWidth";
        public const string PAPER_HEIGHT = "PaperHeight";
        public const string PAGE_ORIENTATION = "PageOrientation";

        #endregion

        /// <summary>
        /// Margins and paper sizes are stored in points and shown in inches. A 0.75 inch margin is
        /// stored as 54 points, and 54 / 72 brings it back to 0.75.
        /// </summary>
        private const double INCHES_TO_POINTS = 72.0;
        private const double MM_TO_POINTS = 2.8346456692913384;
        /// <summary>
        /// Media sizes given in millimetres are multiplied by this to get inches; 210 mm gives
        /// about 8.27 inches.
        /// </summary>
        private const double MM_TO_INCHES = 0.0393701;

        #endregion

        #region Variables		

        private ComboBox comboBoxPageSetup;
        private Label labelPageSetup;
        private GroupBox groupBoxPaperMargins;
        private GroupBox groupBoxPaperSize;
        private Label labelTop;
        private Label labelBottom;
        private Label labelLeft;
        private Label labelRight;
        private ComboBox comboBoxPaperSize;
        private RadioButton radioButtonPortrait;
        private RadioButton radioButtonLandscape;
        /// <summary>
        /// Read from PageSetup under MEDIAS in LoadSettings. HandleSettings adds only the entries
        /// whose Display flag is set to the paper size combo box.
        /// </summary>
        private List<Media> m_oMediaList;
        private Label labelFooter;
        private RadioButton radioButtonAdjustTo;
        private NumericUpDown numericUpDownAdjustTo;
        private Label labelAdjustTo;
        private RadioButton radioButtonFitTo;
        private Label label1;
        private Label label2;
        private Label labelHeader;
        private NumericUpDown numericUpDownTop;
        private NumericUpDown numericUpDownBottom;
        private NumericUpDown numericUpDownLeft;
        private NumericUpDown numericUpDownFooter;
        private NumericUpDown numericUpDownRight;
        private NumericUpDown numericUpDownHeader;
        private CheckBox checkBoxUseStandardMargins;
        private NumericUpDown numericUpDownFitToPagesTall;
        private NumericUpDown numericUpDownFitToPagesWide;
        private CheckBox checkBoxDraftQuality;
        private RadioButton radioButtonBlackAndWhite;
        private RadioButton radioButtonColorGrayScale;
        private ComboBox comboBoxComments;
        private Label labelComments;
        private ComboBox comboBoxCellErrorsAs;
        private Label labelCellErrorsAs;
        private GroupBox groupBoxPrintWorksheet;
        private CheckBox checkBoxGridlines;
        private GroupBox groupBoxWorkseetScale;
        private TextBox textBoxWidth;
        private TextBox textBoxHeight;
        private Label labelWidth;
        private Label labelHeight;
        private Label labelWidthInches;
        private Label labelHeightInches;
        private GroupBox groupBoxMiscSettings;
        private GroupBox groupBoxColorSettings;
        private Button buttonManage;
        /// <summary>
        /// While this is true, comboBoxPageSetup_SelectedIndexChanged returns at once. Selections
        /// made by code during loading therefore run neither HandlePageSetupSelection nor a
        /// settings refresh.
        /// </summary>
        private bool m_bDisableComboBoxSelect;
        private Button buttonSaveGlobal;
        private System.ComponentModel.Container components;

        #endregion

        #region Constructors

        /// <summary>
        /// LocalizeTextContent must run after InitializeComponent because it overwrites combo box
        /// items by index, and those items only exist once the designer code has added them.
        /// </summary>
        public ExcelPageSetupTab()
        {
            this.InitializeComponent();

            this.LocalizeTextContent();

            this.HelpContextID = 50;

            this.m_bDisableComboBoxSelect = false;

            // Starts out allowing global page setups to be edited. ProcessSettings uses this flag
            // to enable settings for global entries and to enable the Manage button.
            this.GlobalIsWritable = true;
        }

        /// <summary>
        /// Replaces the designer's placeholder texts with translated strings. The item positions
        /// matter: comment and cell error indexes map to Excel enum values in HandleSettings and
        /// SaveSettings. In comboBoxPageSetup, index 0 is native, 1 is custom, and entries from 2
        /// on are global.
        /// </summary>
        private void LocalizeTextContent()
        {
            Caption = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;

            checkBoxDraftQuality.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxDraftQuality;
            checkBoxGridlines.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxGridlines;
            checkBoxUseStandardMargins.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxUseStandardMargins;

            comboBoxCellErrorsAs.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxCellErrorsAsItems;
            comboBoxCellErrorsAs.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxCellErrorsAsItems1;
            comboBoxCellErrorsAs.Items[2] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxCellErrorsAsItems2;
            comboBoxCellErrorsAs.Items[3] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxCellErrorsAsItems3;

            comboBoxComments.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.DefaultNone;
            comboBoxComments.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxCommentsItems1;
            comboBoxComments.Items[2] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxCommentsItems2;

            comboBoxPageSetup.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPageSetupItems_ExcelPageSetupTab;
            comboBoxPageSetup.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.STR_CUSTOM;
            comboBoxPageSetup.Items[2] = Mirilix.Plugin.Localization.CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;

            groupBoxColorSettings.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxColorSettings;
            groupBoxMiscSettings.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxMiscSettings;
            groupBoxPaperMargins.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPaperMargins;
            groupBoxPaperSize.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPaperSize;
            groupBoxPrintWorksheet.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPrintWorksheet;
            groupBoxWorkseetScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrWorksheetScale;

            label1.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Label1_ExcelPageSetupTab;
            label2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Label2_ExcelPageSetupTab;
            labelAdjustTo.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelAdjustTo;
            labelBottom.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelBottom;
            labelCellErrorsAs.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelCellErrorsAs;
            labelComments.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelComments;
            labelFooter.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelFooter;
            labelHeader.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelHeader;
            labelHeightInches.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrInches;
            labelLeft.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelLeft;
            labelRight.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelRight;
            labelTop.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelTop;
            labelWidthInches.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrInches;

            radioButtonAdjustTo.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonAdjustTo;
            radioButtonBlackAndWhite.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonBlackAndWhite;
            radioButtonColorGrayScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonColorGrayScale;
            radioButtonFitTo.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonFitTo;

            buttonManage.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonManage;

            buttonSaveGlobal.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonSaveGlobal;

            labelHeight.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Height;
            labelPageSetup.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPageSetupSelect;
            labelWidth.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Width;
            radioButtonLandscape.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonLandscapeAcad;
            radioButtonPortrait.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonPortraitAcad;
        }

        #endregion

        #region Methods		

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; child controls are released through
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Managed Code		

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelPageSetupTab));
            this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
            this.labelPageSetup = new System.Windows.Forms.Label();
            this.groupBoxPaperMargins = new System.Windows.Forms.GroupBox();
            this.numericUpDownHeader = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownRight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownFooter = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownLeft = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownBottom = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownTop = new System.Windows.Forms.NumericUpDown();
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelFooter = new System.Windows.Forms.Label();
            this.labelRight = new System.Windows.Forms.Label();
            this.labelLeft = new System.Windows.Forms.Label();
            this.labelBottom = new System.Windows.Forms.Label();
            this.labelTop = new System.Windows.Forms.Label();
            this.checkBoxUseStandardMargins = new System.Windows.Forms.CheckBox();
            this.groupBoxColorSettings = new System.Windows.Forms.GroupBox();
            this.radioButtonBlackAndWhite = new System.Windows.Forms.RadioButton();
            this.radioButtonColorGrayScale = new System.Windows.Forms.RadioButton();
            this.checkBoxDraftQuality = new System.Windows.Forms.CheckBox();
            this.groupBoxPaperSize = new System.Windows.Forms.GroupBox();
            this.labelHeightInches = new System.Windows.Forms.Label();
            this.labelWidthInches = new System.Windows.Forms.Label();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
            this.groupBoxWorkseetScale = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownFitToPagesTall = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownFitToPagesWide = new System.Windows.Forms.NumericUpDown();
            this.radioButtonFitTo = new System.Windows.Forms.RadioButton();
            this.labelAdjustTo = new System.Windows.Forms.Label();
            this.numericUpDownAdjustTo = new System.Windows.Forms.NumericUpDown();
            this.radioButtonAdjustTo = new System.Windows.Forms.RadioButton();
            this.groupBoxPrintWorksheet = new System.Windows.Forms.GroupBox();
            this.comboBoxCellErrorsAs = new System.Windows.Forms.ComboBox();
            this.labelCellErrorsAs = new System.Windows.Forms.Label();
            this.labelComments = new System.Windows.Forms.Label();
            this.comboBoxComments = new System.Windows.Forms.ComboBox();
            this.checkBoxGridlines = new System.Windows.Forms.CheckBox();
            this.groupBoxMiscSettings = new System.Windows.Forms.GroupBox();
            this.buttonManage = new System.Windows.Forms.Button();
            this.buttonSaveGlobal = new System.Windows.Forms.Button();
            this.groupBoxPaperMargins.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFooter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTop)).BeginInit();
            this.groupBoxColorSettings.SuspendLayout();
            this.groupBoxPaperSize.SuspendLayout();
            this.groupBoxWorkseetScale.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesTall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesWide)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdjustTo)).BeginInit();
            this.groupBoxPrintWorksheet.SuspendLayout();
            this.groupBoxMiscSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxPageSetup
            // 
            this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageSetup.Items.AddRange(new object[] {
            "comboBoxPageSetup.Items",
            "comboBoxPageSetup.Items1",
            "comboBoxPageSetup.Items2"});
            resources.ApplyResources(this.comboBoxPageSetup, "comboBoxPageSetup");
            this.comboBoxPageSetup.Name = "comboBoxPageSetup";
            this.comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetup_SelectedIndexChanged);
            // 
            // labelPageSetup
            // 
            resources.ApplyResources(this.labelPageSetup, "labelPageSetup");
            this.labelPageSetup.Name = "labelPageSetup";
            // 
            // groupBoxPaperMargins
            // 
            this.groupBoxPaperMargins.Controls.Add(this.numericUpDownHeader);
            this.groupBoxPaperMargins.Controls.Add(this.numericUpDownRight);
            this.groupBoxPaperMargins.Controls.Add(this.numericUpDownFooter);
            this.groupBoxPaperMargins.Controls.Add(this.numericUpDownLeft);
            this.groupBoxPaperMargins.Controls.Add(this.numericUpDownBottom);
            this.groupBoxPaperMargins.Controls.Add(this.numericUpDownTop);
            this.groupBoxPaperMargins.Controls.Add(this.labelHeader);
            this.groupBoxPaperMargins.Controls.Add(this.labelFooter);
            this.groupBoxPaperMargins.Controls.Add(this.labelRight);
            this.groupBoxPaperMargins.Controls.Add(this.labelLeft);
            this.groupBoxPaperMargins.Controls.Add(this.labelBottom);
            this.groupBoxPaperMargins.Controls.Add(this.labelTop);
            this.groupBoxPaperMargins.Controls.Add(this.checkBoxUseStandardMargins);
            resources.ApplyResources(this.groupBoxPaperMargins, "groupBoxPaperMargins");
            this.groupBoxPaperMargins.Name = "groupBoxPaperMargins";
            this.groupBoxPaperMargins.TabStop = false;
            // 
            // numericUpDownHeader
            // 
            this.numericUpDownHeader.DecimalPlaces = 2;
            this.numericUpDownHeader.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownHeader, "numericUpDownHeader");
            this.numericUpDownHeader.Name = "numericUpDownHeader";
            // 
            // numericUpDownRight
            // 
            this.numericUpDownRight.DecimalPlaces = 2;
            this.numericUpDownRight.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownRight, "numericUpDownRight");
            this.numericUpDownRight.Name = "numericUpDownRight";
            // 
            // numericUpDownFooter
            // 
            this.numericUpDownFooter.DecimalPlaces = 2;
            this.numericUpDownFooter.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownFooter, "numericUpDownFooter");
            this.numericUpDownFooter.Name = "numericUpDownFooter";
            // 
            // numericUpDownLeft
            // 
            this.numericUpDownLeft.DecimalPlaces = 2;
            this.numericUpDownLeft.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownLeft, "numericUpDownLeft");
            this.numericUpDownLeft.Name = "numericUpDownLeft";
            // 
            // numericUpDownBottom
            // 
            this.numericUpDownBottom.DecimalPlaces = 2;
            this.numericUpDownBottom.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownBottom, "numericUpDownBottom");
            this.numericUpDownBottom.Name = "numericUpDownBottom";
            // 
            // numericUpDownTop
            // 
            this.numericUpDownTop.DecimalPlaces = 2;
            this.numericUpDownTop.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTop, "numericUpDownTop");
            this.numericUpDownTop.Name = "numericUpDownTop";
            // 
            // labelHeader
            // 
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.Name = "labelHeader";
            // 
            // labelFooter
            // 
            resources.ApplyResources(this.labelFooter, "labelFooter");
            this.labelFooter.Name = "labelFooter";
            // 
            // labelRight
            // 
            resources.ApplyResources(this.labelRight, "labelRight");
            this.labelRight.Name = "labelRight";
            // 
            // labelLeft
            // 
            resources.ApplyResources(this.labelLeft, "labelLeft");
            this.labelLeft.Name = "labelLeft";
            // 
            // labelBottom
            // 
            resources.ApplyResources(this.labelBottom, "labelBottom");
            this.labelBottom.Name = "labelBottom";
            // 
            // labelTop
            // 
            resources.ApplyResources(this.labelTop, "labelTop");
            this.labelTop.Name = "labelTop";
            // 
            // checkBoxUseStandardMargins
            // 
            resources.ApplyResources(this.checkBoxUseStandardMargins, "checkBoxUseStandardMargins");
            this.checkBoxUseStandardMargins.Name = "checkBoxUseStandardMargins";
            this.checkBoxUseStandardMargins.CheckedChanged += new System.EventHandler(this.checkBoxUseStandardMargins_CheckedChanged);
            // 
            // groupBoxColorSettings
            // 
            this.groupBoxColorSettings.Controls.Add(this.radioButtonBlackAndWhite);
            this.groupBoxColorSettings.Controls.Add(this.radioButtonColorGrayScale);
            resources.ApplyResources(this.groupBoxColorSettings, "groupBoxColorSettings");
            this.groupBoxColorSettings.Name = "groupBoxColorSettings";
            this.groupBoxColorSettings.TabStop = false;
            // 
            // radioButtonBlackAndWhite
            // 
            resources.ApplyResources(this.radioButtonBlackAndWhite, "radioButtonBlackAndWhite");
            this.radioButtonBlackAndWhite.Name = "radioButtonBlackAndWhite";
            // 
            // radioButtonColorGrayScale
            // 
            resources.ApplyResources(this.radioButtonColorGrayScale, "radioButtonColorGrayScale");
            this.radioButtonColorGrayScale.Name = "radioButtonColorGrayScale";
            // 
            // checkBoxDraftQuality
            // 
            resources.ApplyResources(this.checkBoxDraftQuality, "checkBoxDraftQuality");
            this.checkBoxDraftQuality.Name = "checkBoxDraftQuality";
            // 
            // groupBoxPaperSize
            // 
            this.groupBoxPaperSize.Controls.Add(this.labelHeightInches);
            this.groupBoxPaperSize.Controls.Add(this.labelWidthInches);
            this.groupBoxPaperSize.Controls.Add(this.labelHeight);
            this.groupBoxPaperSize.Controls.Add(this.labelWidth);
            this.groupBoxPaperSize.Controls.Add(this.textBoxHeight);
            this.groupBoxPaperSize.Controls.Add(this.textBoxWidth);
            this.groupBoxPaperSize.Controls.Add(this.radioButtonLandscape);
            this.groupBoxPaperSize.Controls.Add(this.radioButtonPortrait);
            this.groupBoxPaperSize.Controls.Add(this.comboBoxPaperSize);
            resources.ApplyResources(this.groupBoxPaperSize, "groupBoxPaperSize");
            this.groupBoxPaperSize.Name = "groupBoxPaperSize";
            this.groupBoxPaperSize.TabStop = false;
            // 
            // labelHeightInches
            // 
            resources.ApplyResources(this.labelHeightInches, "labelHeightInches");
            this.labelHeightInches.Name = "labelHeightInches";
            // 
            // labelWidthInches
            // 
            resources.ApplyResources(this.labelWidthInches, "labelWidthInches");
            this.labelWidthInches.Name = "labelWidthInches";
            // 
            // labelHeight
            // 
            resources.ApplyResources(this.labelHeight, "labelHeight");
            this.labelHeight.Name = "labelHeight";
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Name = "labelWidth";
            // 
            // textBoxHeight
            // 
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            this.textBoxHeight.Name = "textBoxHeight";
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.Name = "textBoxWidth";
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
            this.radioButtonLandscape.Name = "radioButtonLandscape";
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
            this.radioButtonPortrait.Name = "radioButtonPortrait";
            // 
            // comboBoxPaperSize
            // 
            this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPaperSize, "comboBoxPaperSize");
            this.comboBoxPaperSize.Name = "comboBoxPaperSize";
            this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
            // 
            // groupBoxWorkseetScale
            // 
            this.groupBoxWorkseetScale.Controls.Add(this.label2);
            this.groupBoxWorkseetScale.Controls.Add(this.numericUpDownFitToPagesTall);
            this.groupBoxWorkseetScale.Controls.Add(this.label1);
            this.groupBoxWorkseetScale.Controls.Add(this.numericUpDownFitToPagesWide);
            this.groupBoxWorkseetScale.Controls.Add(this.radioButtonFitTo);
            this.groupBoxWorkseetScale.Controls.Add(this.labelAdjustTo);
            this.groupBoxWorkseetScale.Controls.Add(this.numericUpDownAdjustTo);
            this.groupBoxWorkseetScale.Controls.Add(this.radioButtonAdjustTo);
            resources.ApplyResources(this.groupBoxWorkseetScale, "groupBoxWorkseetScale");
            this.groupBoxWorkseetScale.Name = "groupBoxWorkseetScale";
            this.groupBoxWorkseetScale.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // numericUpDownFitToPagesTall
            // 
            resources.ApplyResources(this.numericUpDownFitToPagesTall, "numericUpDownFitToPagesTall");
            this.numericUpDownFitToPagesTall.Name = "numericUpDownFitToPagesTall";
            this.numericUpDownFitToPagesTall.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // numericUpDownFitToPagesWide
            // 
            resources.ApplyResources(this.numericUpDownFitToPagesWide, "numericUpDownFitToPagesWide");
            this.numericUpDownFitToPagesWide.Name = "numericUpDownFitToPagesWide";
            this.numericUpDownFitToPagesWide.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // radioButtonFitTo
            // 
            resources.ApplyResources(this.radioButtonFitTo, "radioButtonFitTo");
            this.radioButtonFitTo.Name = "radioButtonFitTo";
            // 
            // labelAdjustTo
            // 
            resources.ApplyResources(this.labelAdjustTo, "labelAdjustTo");
            this.labelAdjustTo.Name = "labelAdjustTo";
            // 
            // numericUpDownAdjustTo
            // 
            this.numericUpDownAdjustTo.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownAdjustTo, "numericUpDownAdjustTo");
            this.numericUpDownAdjustTo.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.numericUpDownAdjustTo.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownAdjustTo.Name = "numericUpDownAdjustTo";
            this.numericUpDownAdjustTo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // radioButtonAdjustTo
            // 
            resources.ApplyResources(this.radioButtonAdjustTo, "radioButtonAdjustTo");
            this.radioButtonAdjustTo.Name = "radioButtonAdjustTo";
            // 
            // groupBoxPrintWorksheet
            // 
            this.groupBoxPrintWorksheet.Controls.Add(this.comboBoxCellErrorsAs);
            this.groupBoxPrintWorksheet.Controls.Add(this.labelCellErrorsAs);
            this.groupBoxPrintWorksheet.Controls.Add(this.labelComments);
            this.groupBoxPrintWorksheet.Controls.Add(this.comboBoxComments);
            resources.ApplyResources(this.groupBoxPrintWorksheet, "groupBoxPrintWorksheet");
            this.groupBoxPrintWorksheet.Name = "groupBoxPrintWorksheet";
            this.groupBoxPrintWorksheet.TabStop = false;
            // 
            // comboBoxCellErrorsAs
            // 
            this.comboBoxCellErrorsAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCellErrorsAs.Items.AddRange(new object[] {
            "comboBoxCellErrorsAs.Items",
            "comboBoxCellErrorsAs.Items1",
            "comboBoxCellErrorsAs.Items2",
            "comboBoxCellErrorsAs.Items3"});
            resources.ApplyResources(this.comboBoxCellErrorsAs, "comboBoxCellErrorsAs");
            this.comboBoxCellErrorsAs.Name = "comboBoxCellErrorsAs";
            // 
            // labelCellErrorsAs
            // 
            resources.ApplyResources(this.labelCellErrorsAs, "labelCellErrorsAs");
            this.labelCellErrorsAs.Name = "labelCellErrorsAs";
            // 
            // labelComments
            // 
            resources.ApplyResources(this.labelComments, "labelComments");
            this.labelComments.Name = "labelComments";
            // 
            // comboBoxComments
            // 
            this.comboBoxComments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxComments.Items.AddRange(new object[] {
            "comboBoxComments.Items",
            "comboBoxComments.Items1",
            "comboBoxComments.Items2"});
            resources.ApplyResources(this.comboBoxComments, "comboBoxComments");
            this.comboBoxComments.Name = "comboBoxComments";
            // 
            // checkBoxGridlines
            // 
            resources.ApplyResources(this.checkBoxGridlines, "checkBoxGridlines");
            this.checkBoxGridlines.Name = "checkBoxGridlines";
            // 
            // groupBoxMiscSettings
            // 
            this.groupBoxMiscSettings.Controls.Add(this.checkBoxGridlines);
            this.groupBoxMiscSettings.Controls.Add(this.checkBoxDraftQuality);
            resources.ApplyResources(this.groupBoxMiscSettings, "groupBoxMiscSettings");
            this.groupBoxMiscSettings.Name = "groupBoxMiscSettings";
            this.groupBoxMiscSettings.TabStop = false;
            // 
            // buttonManage
            // 
            resources.ApplyResources(this.buttonManage, "buttonManage");
            this.buttonManage.Name = "buttonManage";
            this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
            // 
            // buttonSaveGlobal
            // 
            resources.ApplyResources(this.buttonSaveGlobal, "buttonSaveGlobal");
            this.buttonSaveGlobal.Name = "buttonSaveGlobal";
            this.buttonSaveGlobal.UseVisualStyleBackColor = true;
            this.buttonSaveGlobal.Click += new System.EventHandler(this.buttonSaveGlobal_Click);
            // 
            // ExcelPageSetupTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonSaveGlobal);
            this.Controls.Add(this.buttonManage);
            this.Controls.Add(this.groupBoxMiscSettings);
            this.Controls.Add(this.groupBoxPrintWorksheet);
            this.Controls.Add(this.groupBoxWorkseetScale);
            this.Controls.Add(this.groupBoxPaperSize);
            this.Controls.Add(this.groupBoxPaperMargins);
            this.Controls.Add(this.labelPageSetup);
            this.Controls.Add(this.comboBoxPageSetup);
            this.Controls.Add(this.groupBoxColorSettings);
            this.Name = "ExcelPageSetupTab";
            this.groupBoxPaperMargins.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFooter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTop)).EndInit();
            this.groupBoxColorSettings.ResumeLayout(false);
            this.groupBoxPaperSize.ResumeLayout(false);
            this.groupBoxPaperSize.PerformLayout();
            this.groupBoxWorkseetScale.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesTall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesWide)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdjustTo)).EndInit();
            this.groupBoxPrintWorksheet.ResumeLayout(false);
            this.groupBoxMiscSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public override void LoadSettings()
        {
            // The cast expects a List<Media>; a value of another type throws here, before the
            // selection flag is set.
            this.m_oMediaList = (List<Media>)PageSetup.Get(MEDIAS);
            // The flag stays set from the list reload until the final selection is made, so
            // HandleSettings runs once below instead of once per intermediate selection.
            m_bDisableComboBoxSelect = true;
            LoadPageSetups();

            // update combobox selection
            if (PageSetup.IsNeutral(USE_PAGE_SETUP))
            {
                // A neutral stored type shows no entry at all.
                comboBoxPageSetup.SelectedIndex = -1;
            }
            else
            {
                int iPageSetupType = PageSetup.GetInt(USE_PAGE_SETUP);
                switch (iPageSetupType)
                {
                    case (int)pbPageSetupTypeEnu.pbNativePageSetup:
                        comboBoxPageSetup.SelectedIndex = 0;
                        break;
                    case (int)pbPageSetupTypeEnu.pbCustomPageSetup:
                        comboBoxPageSetup.SelectedIndex = 1;
                        break;
                    case (int)pbPageSetupTypeEnu.pbGlobalPageSetup:
                        {
                            // Global entries start at index 2, after the native and custom
                            // entries. The stored name is compared with each item's Name, and a
                            // name no longer in the list falls back to the native entry at index
                            // 0.
                            bool bGlobalPageSetupFound = false;
                            string strName = PageSetup.GetString("GlobalPageSetupSelected");
                            for (int iComboSearch = 2; iComboSearch < comboBoxPageSetup.Items.Count; ++iComboSearch)
                            {
                                if (((PageSetupListItem)comboBoxPageSetup.Items[iComboSearch]).Name == strName)
                                {
                                    comboBoxPageSetup.SelectedIndex = iComboSearch;
                                    bGlobalPageSetupFound = true;
                                    break;
                                }
                            }
                            if (!bGlobalPageSetupFound)
                            {
                                comboBoxPageSetup.SelectedIndex = 0;
                            }
                        }
                        break;
                    // An unknown type leaves the selection as the reload left it.
                    default:
                        break;
                }
            }

            m_bDisableComboBoxSelect = false;

            this.HandleSettings();
        }

        /// <summary>
        /// Refills comboBoxPageSetup and buttonManage through the base loader. Any exception from
        /// it is discarded, and the combo box keeps whatever items it holds at that point.
        /// </summary>
        private void LoadPageSetups()
        {
            try
            {
                this.LoadPageSetups(this.comboBoxPageSetup, this.buttonManage);
            }
            catch (Exception) { }
        }

        public override void OnCancel(object sender, EventArgs e)
        {
            HandleOnCancel();
        }

        /// <summary>
        /// The base HandleOnOk receives the combo box and a callback that runs SaveSettings.
        /// Exceptions are logged under the buttonOK_Click name and are not rethrown.
        /// </summary>
        public override void OnOk(object sender, EventArgs e)
        {
            try
            {
                HandleOnOk(this.comboBoxPageSetup, () => 
                {
                    this.SaveSettings();
                });
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.ExcelPageSetupTab.buttonOK_Click()", null, ex);
            }
        }

        private void checkBoxUseStandardMargins_CheckedChanged(object sender, EventArgs e)
        {
            bool bEnabled;
            // Checking the box reloads the stored margins as inches (72 points show as 1.00),
            // locks the six spinners and reapplies the current page setup type. A stored value
            // outside a spinner's Minimum or Maximum makes its Value setter throw.
            if (this.checkBoxUseStandardMargins.Checked)
            {
                bEnabled = false;

                this.numericUpDownTop.Value         = (Decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_TOP) / INCHES_TO_POINTS);
                this.numericUpDownBottom.Value      = (Decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_BOTTOM) / INCHES_TO_POINTS);
                this.numericUpDownLeft.Value        = (Decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_LEFT) / INCHES_TO_POINTS);
                this.numericUpDownRight.Value       = (Decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_RIGHT) / INCHES_TO_POINTS);
                this.numericUpDownHeader.Value      = (Decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_HEADER) / INCHES_TO_POINTS);
                this.numericUpDownFooter.Value      = (Decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_FOOTER) / INCHES_TO_POINTS);

                // Only indexes 0, 1 and 2 map to a type. Global entries at index 3 or above, and
                // no selection (-1), reapply nothing.
                switch (this.comboBoxPageSetup.SelectedIndex)
                {
                    case 0:
                        this.HandlePageSetupSelection(pbPageSetupTypeEnu.pbNativePageSetup);
                        break;
                    case 1:
                        this.HandlePageSetupSelection(pbPageSetupTypeEnu.pbCustomPageSetup);
                        break;
                    case 2:
                        this.HandlePageSetupSelection(pbPageSetupTypeEnu.pbGlobalPageSetup);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                bEnabled = true;
            }

            // Unchecking only unlocks the spinners and keeps their current values.
            this.numericUpDownTop.Enabled       = bEnabled;
            this.numericUpDownBottom.Enabled    = bEnabled;
            this.numericUpDownLeft.Enabled      = bEnabled;
            this.numericUpDownRight.Enabled     = bEnabled;
            this.numericUpDownHeader.Enabled    = bEnabled;
            this.numericUpDownFooter.Enabled    = bEnabled;
        }

        private void comboBoxPageSetup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while LoadSettings or buttonManage_Click change the selection by code.
            if (this.m_bDisableComboBoxSelect)
            {
                return;
            }

            // Passes HandleSettings to the base class as the callback for refilling every control
            // once the new page setup is chosen.
            this.HandlePageSetupSelection(this.comboBoxPageSetup, () => { this.HandleSettings(); });
        }

        /// <summary>
        /// Fires for selections by the user and by code alike, including those HandleSettings
        /// makes, so the size fields follow every change.
        /// </summary>
        private void comboBoxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProcessPaperSize();
        }

        #region HandleSettings

        /// <summary>
        /// Fills every control from PageSetup. Each group sits in its own try block, so a failure
        /// in one group, such as a null media list, is logged and the other groups still load. The
        /// log's Begin and End calls bracket the whole run.
        /// </summary>
        private void HandleSettings()
        {
            try
            {
                PushbuttonPub.log.Begin("ExcelPageSetupTab.HandleSettings()");

                #region Margins

                try
                {
                    // Each spinner gets its key and a function that turns stored points into
                    // inches; 36 points shows as 0.50.
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownTop, this.PageSetup, PAPER_MARGIN_TOP, () => { return (decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_TOP) / INCHES_TO_POINTS); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownBottom, this.PageSetup, PAPER_MARGIN_BOTTOM, () => { return (decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_BOTTOM) / INCHES_TO_POINTS); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownLeft, this.PageSetup, PAPER_MARGIN_LEFT, () => { return (decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_LEFT) / INCHES_TO_POINTS); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownRight, this.PageSetup, PAPER_MARGIN_RIGHT, () => { return (decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_RIGHT) / INCHES_TO_POINTS); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownHeader, this.PageSetup, PAPER_MARGIN_HEADER, () => { return (decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_HEADER) / INCHES_TO_POINTS); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownFooter, this.PageSetup, PAPER_MARGIN_FOOTER, () => { return (decimal)(this.PageSetup.GetDouble(PAPER_MARGIN_FOOTER) / INCHES_TO_POINTS); });
                    ControlUtilities.UpdateCheckbox(this.checkBoxUseStandardMargins, PageSetup, USE_STANDARD_MARGINS);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Handling Margins", ex);
                }

                #endregion

                #region Color Settings

                try
                {
                    // A neutral value unchecks both buttons, and SaveSettings then writes no
                    // colour until one of them is checked.
                    if (PageSetup.IsNeutral(DRAWING_COLOR))
                    {
                        this.radioButtonColorGrayScale.Checked = false;
                        this.radioButtonBlackAndWhite.Checked = false;
                    }
                    else
                    {
                        switch (PageSetup.GetInt(DRAWING_COLOR))
                        {
                            case 0:	// fciColors
                                this.radioButtonColorGrayScale.Checked = true;
                                break;
                            case 1: // fciBlackAndWhite
                                this.radioButtonBlackAndWhite.Checked = true;
                                break;
                            default:
                                this.radioButtonColorGrayScale.Checked = true;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Handling Color", ex);
                }

                try
                {
                    ControlUtilities.UpdateCheckbox(checkBoxDraftQuality, PageSetup, DRAFT_QUALITY);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Handling Quality", ex);
                }

                #endregion

                #region Print Worksheet

                try
                {
                    // A neutral value clears the selection; SaveSettings skips index -1, so the
                    // stored value stays as it is.
                    if (PageSetup.IsNeutral(PRINT_COMMENTS))
                    {
                        comboBoxComments.SelectedIndex = -1;
                    }
                    else
                    {
                        //xlPrintNoComments = -4142, xlPrintSheetEnd = 1, xlPrintInPlace = 16			
                        Microsoft.Office.Interop.Excel.XlPrintLocation eLocation = (Microsoft.Office.Interop.Excel.XlPrintLocation)PageSetup.GetInt(PRINT_COMMENTS);
                        switch (eLocation)
                        {
                            case Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintNoComments:
                                comboBoxComments.SelectedIndex = 0;
                                break;
                            case Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintSheetEnd:
                                comboBoxComments.SelectedIndex = 1;
                                break;
                            case Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintInPlace:
                                comboBoxComments.SelectedIndex = 2;
                                break;
                            default:
                                comboBoxComments.SelectedIndex = 0;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure the combo box is cleared, which also makes SaveSettings leave
                    // this key untouched.
                    this.comboBoxComments.SelectedIndex = -1;
                    PushbuttonPub.log.Err(null, "Error Handling Print Comments", ex);
                }

                try
                {
                    // The four error print modes map to indexes 0 to 3 in the order
                    // LocalizeTextContent labels them; an unknown value shows as index 0,
                    // displayed errors.
                    if (PageSetup.IsNeutral(PRINT_CELL_ERRORS))
                    {
                        this.comboBoxCellErrorsAs.SelectedIndex = -1;
                    }
                    else
                    {
                        Microsoft.Office.Interop.Excel.XlPrintErrors eErrors = (Microsoft.Office.Interop.Excel.XlPrintErrors)PageSetup.GetInt(PRINT_CELL_ERRORS);
                        switch (eErrors)
                        {
                            case Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsDisplayed:
                                this.comboBoxCellErrorsAs.SelectedIndex = 0;
                                break;
                            case Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsBlank:
                                this.comboBoxCellErrorsAs.SelectedIndex = 1;
                                break;
                            case Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsDash:
                                this.comboBoxCellErrorsAs.SelectedIndex = 2;
                                break;
                            case Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsNA:
                                this.comboBoxCellErrorsAs.SelectedIndex = 3;
                                break;
                            default:
                                this.comboBoxCellErrorsAs.SelectedIndex = 0;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.comboBoxCellErrorsAs.SelectedIndex = -1;
                    PushbuttonPub.log.Err(null, "Error Handling Print Cell Errors", ex);
                }

                try
                {
                    ControlUtilities.UpdateCheckbox(this.checkBoxGridlines, PageSetup, PRINT_GRIDLINES);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Handling Gridlines", ex);
                }

                #endregion

                #region Worksheet Scale

                try
                {
                    // Zoom and fit-to counts are read as integers. The designer limits the Adjust
                    // To spinner to the range 10 to 400, stepping by 10.
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownAdjustTo, this.PageSetup, ZOOM, () => { return (decimal)(this.PageSetup.GetInt(ZOOM)); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownFitToPagesTall, this.PageSetup, FIT_TO_PAGES_TALL, () => { return (decimal)(this.PageSetup.GetInt(FIT_TO_PAGES_TALL)); });
                    ControlUtilities.UpdateNumericUpDown(this.numericUpDownFitToPagesWide, this.PageSetup, FIT_TO_PAGES_WIDE, () => { return (decimal)(this.PageSetup.GetInt(FIT_TO_PAGES_WIDE)); });

                    // True selects Adjust To and false selects Fit To. A neutral value unchecks
                    // both buttons, and SaveSettings then stores false because it writes
                    // radioButtonAdjustTo.Checked as it is.
                    if (PageSetup.IsNeutral(USE_ZOOM))
                    {
                        this.radioButtonAdjustTo.Checked = false;
                        this.radioButtonFitTo.Checked = false;
                    }
                    else if (PageSetup.GetBool(USE_ZOOM))
                    {
                        this.radioButtonAdjustTo.Checked = true;
                    }
                    else
                    {
                        this.radioButtonFitTo.Checked = true;
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Handling Scale", ex);
                }

                #endregion

                #region Paper Size

                try
                {
                    // The list is rebuilt on every call. Index 0 is the localized Default string
                    // and media follow from index 1, so a media's combo index is one more than its
                    // position among the displayed media.
                    this.comboBoxPaperSize.Items.Clear();
                    comboBoxPaperSize.Items.Add(Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword("Default"));

                    foreach (Media oMedia in this.m_oMediaList)
                    {
                        if (oMedia.Display)
                        {
                            comboBoxPaperSize.Items.Add(oMedia);
                        }
                    }

                    if (PageSetup.IsNeutral(PLOT_SIZE_TYPE))
                    {
                        this.comboBoxPaperSize.SelectedIndex = -1;
                    }
                    else
                    {
                        // Index 0 is selected before the switch, so a media name that case 1
                        // cannot find falls back to Default.
                        comboBoxPaperSize.SelectedIndex = 0;
                        int iPlotSizeType = PageSetup.GetInt(PLOT_SIZE_TYPE);
                        switch (iPlotSizeType)
                        {
                            case 0:	// pstUsePageSetup
                                this.comboBoxPaperSize.SelectedIndex = 0;
                                break;
                            case 1:	// pstUseStandardPaperSize
                                string strMediaName = PageSetup.GetString(MEDIA_NAME);
                                // The search starts at 1 because item 0 is a string, not a Media.
                                for (int iSearch = 1; iSearch < comboBoxPaperSize.Items.Count; ++iSearch)
                                {
                                    if (strMediaName == ((Media)comboBoxPaperSize.Items[iSearch]).MediaName)
                                    {
                                        comboBoxPaperSize.SelectedIndex = iSearch;
                                        break;
                                    }
                                }
                                break;
                            case 2:	// pstUseCustomPaperSize
                                // Custom sizes are shown by turning stored points into inches; a
                                // width of 612 points shows as 8.5. ProcessPaperSize, which runs
                                // at the end of HandleSettings, replaces these texts with the
                                // selected media's size whenever comboBoxPageSetup's index is
                                // above 0.
                                this.comboBoxPaperSize.SelectedIndex = 1;
                                this.textBoxWidth.Text = (this.PageSetup.GetDouble(PAPER_WIDTH) / INCHES_TO_POINTS).ToString();
                                this.m_oPlugin.OnTextFormat(this.textBoxWidth);
                                this.textBoxHeight.Text = (this.PageSetup.GetDouble(PAPER_HEIGHT) / INCHES_TO_POINTS).ToString();
                                this.m_oPlugin.OnTextFormat(this.textBoxHeight);
                                break;
                            default:
                                break;
                        }

                        // If nothing ended up selected, the Default item is chosen.
                        if (this.comboBoxPaperSize.SelectedItem == null && !PageSetup.IsNeutral(PLOT_SIZE_TYPE))
                        {
                            this.comboBoxPaperSize.SelectedItem = this.comboBoxPaperSize.Items[0];
                        }
                    }

                    if (PageSetup.IsNeutral(PAGE_ORIENTATION))
                    {
                        this.radioButtonLandscape.Checked = false;
                        this.radioButtonPortrait.Checked = false;
                    }
                    else
                    {
                        // 2 means landscape; any other stored value checks portrait.
                        int iPageOritention = PageSetup.GetInt(PAGE_ORIENTATION);
                        if (iPageOritention == 2)   // pmoLandscape
                        {
                            this.radioButtonLandscape.Checked = true;
                        }
                        else
                        {
                            this.radioButtonPortrait.Checked = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Handling PaperSize", ex);
                }

                #endregion

                // ProcessSettings first enables or disables the top-level controls by page setup
                // type. ProcessPaperSize then sets the paper-dependent controls from the final
                // paper selection.
                this.ProcessSettings();
                this.ProcessPaperSize();

                // Save Global is offered only for global entries, index 2 and up. This overrides
                // the Enabled value that the ProcessSettings loop gave the button.
                this.buttonSaveGlobal.Enabled = this.comboBoxPageSetup.SelectedIndex >= 2;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Index -1 and index 0 (default) lock all settings, and index 1 (document) unlocks them.
        /// Global entries unlock them only when GlobalIsWritable is true.
        /// </summary>
        private void ProcessSettings()
        {
            bool bEnableSettings = false;
            if (this.comboBoxPageSetup.SelectedIndex != -1)
            {
                switch (this.comboBoxPageSetup.SelectedIndex)
                {
                    case 0: // default
                        bEnableSettings = false;
                        break;
                    case 1: // document
                        bEnableSettings = true;
                        break;
                    default:
                        bEnableSettings = this.GlobalIsWritable;
                        break;
                }
            }

            // we never hide here
            foreach (Control oControl in this.Controls)
            {
                // Only direct children of the tab are touched; the controls inside each group box
                // follow their group box's enabled state.
                oControl.Visible = true;
                oControl.Enabled = bEnableSettings;
            }
            // The selector and Manage are set after the loop, so both stay usable even when the
            // settings are locked.
            this.comboBoxPageSetup.Enabled = true;
            this.buttonManage.Enabled = this.GlobalIsWritable;

            if (bEnableSettings)
            {
                this.groupBoxWorkseetScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrWorksheetScale;
            }
        }

        /// <summary>
        /// Index 0 (Default) clears and locks the size boxes and the orientation buttons. A media
        /// selection under a non-native page setup shows that media's size in inches: 210 by 297 mm
        /// gives 8.27 and 11.69 with the 0.## format. With no paper selected, or under the native
        /// entry, nothing changes.
        /// </summary>
        private void ProcessPaperSize()
        {
            if (this.comboBoxPaperSize.SelectedIndex == 0)
            {
                this.radioButtonPortrait.Enabled =
                    this.radioButtonLandscape.Enabled = false;
                this.textBoxWidth.Text =
                    this.textBoxHeight.Text = "";
                this.textBoxWidth.Enabled =
                    this.textBoxHeight.Enabled = false;
            }
            else if (this.comboBoxPageSetup.SelectedIndex > 0 && this.comboBoxPaperSize.SelectedIndex > 0)
            {
                radioButtonPortrait.Enabled =
                    radioButtonLandscape.Enabled = true;

                // Orientation is read again from PageSetup rather than from the buttons, so an
                // unsaved click on a button is replaced whenever this branch runs.
                int iPageOritention = PageSetup.GetInt(PAGE_ORIENTATION);
                if (iPageOritention == 2)   // pmoLandscape
                {
                    this.radioButtonLandscape.Checked = true;
                }
                else
                {
                    this.radioButtonPortrait.Checked = true;
                }

                double dWidth = ((Media)this.comboBoxPaperSize.SelectedItem).Width;
                if (((Media)this.comboBoxPaperSize.SelectedItem).Units == MediaUnits.Millimeters)
                {
                    dWidth *= MM_TO_INCHES;
                }

                double dHeight = ((Media)this.comboBoxPaperSize.SelectedItem).Height;
                if (((Media)this.comboBoxPaperSize.SelectedItem).Units == MediaUnits.Millimeters)
                {
                    dHeight *= MM_TO_INCHES;
                }

                this.textBoxWidth.Text = dWidth.ToString("0.##");
                this.m_oPlugin.OnTextFormat(this.textBoxWidth);

                this.textBoxHeight.Text = dHeight.ToString("0.##");
                this.m_oPlugin.OnTextFormat(this.textBoxHeight);

                // The boxes only display the media size and stay read-only.
                this.textBoxWidth.Enabled =
                    this.textBoxHeight.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Index 0 stores only the native type and returns, leaving every other key untouched.
        /// Index 1 stores the custom type. A global entry stores the global type plus the entry's
        /// Name, which LoadSettings later looks up again.
        /// </summary>
        public override void SaveSettings()
        {
            switch (this.comboBoxPageSetup.SelectedIndex)
            {
                case 0: // default
                    this.PageSetup.Set(USE_PAGE_SETUP, (int)pbPageSetupTypeEnu.pbNativePageSetup);
                    return;
                case 1: // document
                    this.PageSetup.Set(USE_PAGE_SETUP, (int)pbPageSetupTypeEnu.pbCustomPageSetup);
                    break;
                default:
                    if (this.comboBoxPageSetup.SelectedIndex != -1)
                    {
                        this.PageSetup.Set(USE_PAGE_SETUP, (int)pbPageSetupTypeEnu.pbGlobalPageSetup);
                        this.PageSetup.Set("GlobalPageSetupSelected", ((PageSetupListItem)this.comboBoxPageSetup.SelectedItem).Name);
                    }
                    break;
            }

            // When the margins do not fit, a message is shown and the parent form's DialogResult
            // is reset to None, so a modal parent does not close on this result. The values below
            // are written either way.
            if (!this.AreMarginsCorrect())
            {
                System.Windows.Forms.MessageBox.Show(Mirilix.Plugin.Localization.CoreLoc.Translated.StrMarginsTooHigh);

                ((System.Windows.Forms.ContainerControl)this).ParentForm.DialogResult = System.Windows.Forms.DialogResult.None;
            }

            #region Margins

            // Inches become points; 0.75 is stored as 54.0.
            this.DataUpdater.UpdateEntry(PAPER_MARGIN_BOTTOM, (object)(Decimal.ToDouble(this.numericUpDownBottom.Value) * INCHES_TO_POINTS));
            this.DataUpdater.UpdateEntry(PAPER_MARGIN_TOP, (object)(Decimal.ToDouble(this.numericUpDownTop.Value) * INCHES_TO_POINTS));
            this.DataUpdater.UpdateEntry(PAPER_MARGIN_RIGHT, (object)(Decimal.ToDouble(this.numericUpDownRight.Value) * INCHES_TO_POINTS));
            this.DataUpdater.UpdateEntry(PAPER_MARGIN_LEFT, (object)(Decimal.ToDouble(this.numericUpDownLeft.Value) * INCHES_TO_POINTS));
            this.DataUpdater.UpdateEntry(PAPER_MARGIN_HEADER, (object)(Decimal.ToDouble(this.numericUpDownHeader.Value) * INCHES_TO_POINTS));
            this.DataUpdater.UpdateEntry(PAPER_MARGIN_FOOTER, (object)(Decimal.ToDouble(this.numericUpDownFooter.Value) * INCHES_TO_POINTS));

            // An Indeterminate check box leaves its key unchanged; otherwise the key gets the
            // string "1" or "0". The same rule applies to draft quality and gridlines.
            if (this.checkBoxUseStandardMargins.CheckState != CheckState.Indeterminate)
            {
                this.PageSetup.Set(USE_STANDARD_MARGINS, this.checkBoxUseStandardMargins.Checked ? "1" : "0");
            }
            #endregion

            #region Worksheet Scale

            this.DataUpdater.UpdateEntry(USE_ZOOM, this.radioButtonAdjustTo.Checked);
            // Decimal.ToInt32 truncates any fraction toward zero.
            this.DataUpdater.UpdateEntry(ZOOM, Decimal.ToInt32(this.numericUpDownAdjustTo.Value));
            this.DataUpdater.UpdateEntry(FIT_TO_PAGES_TALL, Decimal.ToInt32(this.numericUpDownFitToPagesTall.Value));
            this.DataUpdater.UpdateEntry(FIT_TO_PAGES_WIDE, Decimal.ToInt32(this.numericUpDownFitToPagesWide.Value));

            #endregion

            #region Miscellaneous Settings

            // Colour is written only when one radio button is checked: "1" for black and white,
            // "0" for colour.
            if (this.radioButtonBlackAndWhite.Checked ||
                this.radioButtonColorGrayScale.Checked)
            {
                this.PageSetup.Set(DRAWING_COLOR, this.radioButtonBlackAndWhite.Checked ? "1" : "0");
            }
            if (this.checkBoxDraftQuality.CheckState != CheckState.Indeterminate)
            {
                this.PageSetup.Set(DRAFT_QUALITY, this.checkBoxDraftQuality.Checked ? "1" : "0");
            }
            #endregion

            #region Printed Worksheet

            // Indexes follow LocalizeTextContent's item order, and -1 writes nothing. The comments
            // combo box below follows the same rule.
            switch (this.comboBoxCellErrorsAs.SelectedIndex)
            {
                case 0:
                    this.PageSetup.Set(PRINT_CELL_ERRORS, (int)Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsDisplayed);
                    break;
                case 1:
                    this.PageSetup.Set(PRINT_CELL_ERRORS, (int)Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsBlank);
                    break;
                case 2:
                    this.PageSetup.Set(PRINT_CELL_ERRORS, (int)Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsDash);
                    break;
                case 3:
                    this.PageSetup.Set(PRINT_CELL_ERRORS, (int)Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsNA);
                    break;
                default:
                    if (this.comboBoxCellErrorsAs.SelectedIndex != -1)
                    {
                        this.PageSetup.Set(PRINT_CELL_ERRORS, (int)Microsoft.Office.Interop.Excel.XlPrintErrors.xlPrintErrorsDisplayed);
                    }
                    break;
            }

            switch (this.comboBoxComments.SelectedIndex)
            {
                case 0:
                    this.PageSetup.Set(PRINT_COMMENTS, (int)Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintNoComments);
                    break;
                case 1:
                    this.PageSetup.Set(PRINT_COMMENTS, (int)Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintSheetEnd);
                    break;
                case 2:
                    this.PageSetup.Set(PRINT_COMMENTS, (int)Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintInPlace);
                    break;
                default:
                    if (this.comboBoxComments.SelectedIndex != -1)
                    {
                        this.PageSetup.Set(PRINT_COMMENTS, (int)Microsoft.Office.Interop.Excel.XlPrintLocation.xlPrintNoComments);
                    }
                    break;
            }

            if (this.checkBoxGridlines.CheckState != CheckState.Indeterminate)
            {
                this.PageSetup.Set(PRINT_GRIDLINES, this.checkBoxGridlines.Checked ? "1" : "0");
            }
            #endregion

            #region Paper Size

            // Any media choice saves type 1 with its name and size, and Default saves type 0. With
            // no selection no type is written, and because the value stays 0, no media or
            // orientation is written either.
            int iPaperSizeSelection = 0;
            if (this.comboBoxPaperSize.SelectedIndex != -1)
            {
                if (this.comboBoxPaperSize.SelectedIndex == 0)
                {
                    iPaperSizeSelection = 0;
                }
                else
                {
                    iPaperSizeSelection = 1;
                }
                this.PageSetup.Set(PLOT_SIZE_TYPE, iPaperSizeSelection);
            }

            if (iPaperSizeSelection != 0)    // 0 == pstUsePageSetup
            {
                if (iPaperSizeSelection == 1)   // pstUseStandardPaperSize
                {
                    Media oMedia = (Media)this.comboBoxPaperSize.SelectedItem;

                    // The size is turned into inches and then into points; 210 mm becomes about
                    // 8.2677 inches and 595.28 points.
                    double dWidth = ((Media)this.comboBoxPaperSize.SelectedItem).Width;
                    if (((Media)this.comboBoxPaperSize.SelectedItem).Units == MediaUnits.Millimeters)
                    {
                        dWidth *= MM_TO_INCHES;
                    }

                    double dHeight = ((Media)this.comboBoxPaperSize.SelectedItem).Height;
                    if (((Media)this.comboBoxPaperSize.SelectedItem).Units == MediaUnits.Millimeters)
                    {
                        dHeight *= MM_TO_INCHES;
                    }

                    PageSetup.Set(MEDIA_NAME, oMedia.MediaName);
                    PageSetup.Set(PAPER_HEIGHT, dHeight * INCHES_TO_POINTS);
                    PageSetup.Set(PAPER_WIDTH, dWidth * INCHES_TO_POINTS);
                }

                // Landscape (2) is saved whenever Portrait is not checked, including when neither
                // button is checked.
                int iPageOritention;
                if (this.radioButtonPortrait.Checked)
                {
                    iPageOritention = 1;   // pmoPortrait
                }
                else
                {
                    iPageOritention = 2;   // pmoLandscape
                }
                PageSetup.Set(PAGE_ORIENTATION, iPageOritention);
            }
            #endregion
        }

        /// <summary>
        /// Validate the margins against the page size.
        /// </summary>
        /// <returns>true if the margins are within the page size, false otherwise.</returns>
        public bool AreMarginsCorrect()
        {
            // All values are compared in inches. With the Default paper item or none, the stored
            // size in points is divided by 72. Otherwise the selected Media is used, converted from
            // millimetres if needed.
            double pageWidth, pageHeight;
            if (this.comboBoxPaperSize.SelectedIndex <= 0)
            {
                pageWidth = this.PageSetup.GetDouble(PAPER_WIDTH) / 72.0;
                pageHeight = this.PageSetup.GetDouble(PAPER_HEIGHT) / 72.0;
            }
            else
            {
                pageWidth = ((Media)this.comboBoxPaperSize.SelectedItem).Width;
                if (((Media)this.comboBoxPaperSize.SelectedItem).Units == MediaUnits.Millimeters)
                {
                    pageWidth *= MM_TO_INCHES;
                }

                pageHeight = ((Media)this.comboBoxPaperSize.SelectedItem).Height;
                if (((Media)this.comboBoxPaperSize.SelectedItem).Units == MediaUnits.Millimeters)
                {
                    pageHeight *= MM_TO_INCHES;
                }
            }

            double bottom = Decimal.ToDouble(this.numericUpDownBottom.Value);
            double top = Decimal.ToDouble(this.numericUpDownTop.Value);
            double right = Decimal.ToDouble(this.numericUpDownRight.Value);
            double left = Decimal.ToDouble(this.numericUpDownLeft.Value);
            double header = Decimal.ToDouble(this.numericUpDownHeader.Value);
            double footer = Decimal.ToDouble(this.numericUpDownFooter.Value);

            // Top, bottom, header and footer are summed against the height, and left plus right
            // against the width. On an 8.5 by 11 inch page, 0.75 + 0.75 + 0.3 + 0.3 = 2.1 fits the
            // height, but left and right of 4.5 each total 9 and fail.
            if ((bottom + top + header + footer > pageHeight) || (right + left > pageWidth))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enter in a text box asks the plugin to reformat the sender's text, the same call made
        /// after the size boxes are filled.
        /// </summary>
        private void OnKeyPress_Handler(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.m_oPlugin.OnTextFormat(sender);	
            }
        }

        #region Manage Page Setups

        /// <summary>
        /// Opens the management dialog for the active document. After OK the list is reloaded, and
        /// the earlier entry is selected again by its display text.
        /// </summary>
        private void buttonManage_Click(object sender, EventArgs e)
        {
            try
            {
                using (PageSetupManagementForm oDlg = new PageSetupManagementForm(this.m_oPlugin.GetActiveDoc()))
                if (oDlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Selection events stay off while the list is rebuilt and the old entry is
                    // restored, so HandleSettings does not run for intermediate selections.
                    this.m_bDisableComboBoxSelect = true;

                    string strSelection = this.comboBoxPageSetup.SelectedItem != null ? this.comboBoxPageSetup.SelectedItem.ToString() : null;
                    string strDefault = PageSetup.DefaultPageSetup;
                    this.LoadPageSetups();

                    // try setting the selection to the existing selection.
                    bool bFound = false;
                    foreach (PageSetupListItem oItem in this.comboBoxPageSetup.Items)
                    {
                        if (oItem.ToString() == strSelection)
                        {
                            this.comboBoxPageSetup.SelectedItem = oItem;
                            bFound = true;
                            break;
                        }
                    }
                    this.m_bDisableComboBoxSelect = false;

                    // if that failed, set the selection to the default page setup
                    if (!bFound)
                    {
                        // This runs after the flag is cleared, so the fallback to index 0 goes
                        // through the selection handler and refills the settings.
                        this.comboBoxPageSetup.SelectedIndex = 0;
                    }
                    // A second pass matches the old text again and also remembers the item whose
                    // text equals PageSetup.DefaultPageSetup, read before the reload. That item is
                    // the fallback, and index 0 is used if it is missing.
                    PageSetupListItem oDefaultItem = null;

                    // try setting the selection to the existing selection.
                    foreach (PageSetupListItem oItem in this.comboBoxPageSetup.Items)
                    {
                        string strItem = oItem.ToString();

                        if (strItem == strSelection)
                        {
                            this.comboBoxPageSetup.SelectedItem = oItem;
                            bFound = true;
                            break;
                        }
                        else if (strItem == strDefault)
                        {
                            oDefaultItem = oItem;
                        }
                    }
                    this.m_bDisableComboBoxSelect = false;

                    // if that failed, set the selection to the default page setup
                    if (!bFound)
                    {
                        if (oDefaultItem != null)
                        {
                            this.comboBoxPageSetup.SelectedItem = oDefaultItem;
                        }
                        else
                        {
                            this.comboBoxPageSetup.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.ExcelPageSetupTab.buttonManage_Click()", null, ex);
            }
        }

        #endregion

        /// <summary>
        /// Saving goes through OnOk, so it uses the same HandleOnOk path and margin check as the
        /// dialog's OK.
        /// </summary>
        private void buttonSaveGlobal_Click(object sender, EventArgs e)
        {
            this.OnOk(null, null);
        }

        #endregion
    }
}
