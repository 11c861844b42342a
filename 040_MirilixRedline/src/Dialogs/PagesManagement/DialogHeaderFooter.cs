/*
 * Lets the user set header and footer texts, font, colour and margins for the chosen pages of one
 * or more documents, previews the result page by page, and then stamps or deletes headers and
 * footers, with one transaction per document. Control edits write into the manager's current item,
 * and RefreshDisplay copies that item back into the controls and the preview. Most edits (margins
 * and fit-content aside) also restart a 250 ms timer whose tick calls DocChanged to rebuild the
 * preview texts. The insert buttons paste <<...>> tokens into the text box entered last. The
 * formats they collect stay in the dialog's fields until OK copies them to the manager. OK and the
 * delete-all button run the work inside a modal progress dialog whose process handler walks
 * DocItemList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Util;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Utilities.GUI.Support;

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using BBMath = Mirilix.Core.Graphics.BBMath;
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;
    using FontFamilyItem = Mirilix.Windows.Support.Annotations.ComboBoxItems.FontFamilyItem;
    using HeaderFooterItem = Mirilix.Core.Application.HeaderFooterItem;
    using HeaderFooterManager = Mirilix.Core.Application.HeaderFooterManagerBase;
    using PageHeaderFooter = DradeZa.HeaderFooter.PageHeaderFooter;
    using HeaderFooterDefaults = DradeZa.HeaderFooter.HeaderFooterDefaults;

    /// <summary>
    /// The header and footer form built on the page-management base, which supplies CurrentDocItem,
    /// DocItemList, TmpDocuments, the page range dialog and the OK and Cancel buttons used here.
    /// </summary>
    public class DialogHeaderFooter : DialogPageManBase
    {
        #region Constructor

        /// <summary>
        /// The fields are set before InitializeComponent because the designer code assigns spinner
        /// values and combo items, and those raise change events. With m_bIgnoreEvents true, those
        /// handlers do nothing, and m_oManager is still null at that point.
        /// </summary>
        public DialogHeaderFooter()
        {
            m_oManager = null;
            m_bIgnoreEvents = true;
            m_bUseInches = true;

            InitializeComponent();

            // The two tool strips get the control background and a custom renderer so that they
            // blend into the group boxes around them.
            toolStripFontStyle.BackColor = SystemColors.Control;
            toolStripNavigation.BackColor = SystemColors.Control;
            toolStripFontStyle.Renderer = new FormsUtil.NorraReltripRenderer();
            toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();

            comboBoxFontSize.Items.Clear();
            // Replaces the font sizes filled in from the designer resources with the application's
            // supported size list.
            comboBoxFontSize.Items.AddRange(Mirilix.Framework.Constants.SUPPORTED_FONT_SIZES);
            // The colour drop-down on buttonTextColor reports each chosen colour through
            // ColorChanged.
            ColorDropDown.AttachButton(buttonTextColor, false, true, false, ColorChanged);
        }

        /// <summary>
        /// The program's form: set up on pManager's current item for the pages given, shown only
        /// when IsInitialized. When editing, the settings of the headers and footers already in the
        /// document are loaded; without batch the documents cannot be chosen. Errors are shown
        /// through the message manager.
        /// </summary>
        public DialogHeaderFooter(HeaderFooterManager pManager, Document pDocument, int pCurrentPage, List<int> pPages, bool pIsEditing, bool pIsBatch,
            Mirilix.Windows.IShowMessage pMessageManager, Mirilix.Windows.DMS.IWinDMSManager pDMSManager) : this()
        {
            // The message manager is stored before Init runs, so errors raised from here on can go
            // through it.
            m_oMessageManager = pMessageManager;
            // The batch button, which opens the page range dialog in its batch mode, is shown only
            // for batch use.
            buttonBatch.Visible = pIsBatch;
            // Document settings are loaded only after a successful Init. LoadDocumentSettings
            // relies on m_oManager and CurrentDocItem being set.
            IsInitialized = Init(pManager, pDocument, pCurrentPage, pPages);
            if(IsInitialized && pIsEditing)
                LoadDocumentSettings();
        }

        #endregion

        #region Members

        /// <summary>
        /// A process-wide unique number fetched once. It is passed as the job number to both update
        /// methods on every run.
        /// </summary>
        private static readonly int SIGNATURE = UniqueID.Get();
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxMargins;
        private NumericUpDown numericUpDownMarginRight;
        private NumericUpDown numericUpDownMarginBottom;
        private NumericUpDown numericUpDownMarginLeft;
        private NumericUpDown numericUpDownMarginTop;
        private Label labelMarginRight;
        private Label labelMarginLeft;
        private Label labelMarginBottom;
        private Label labelMarginTop;
        private GroupBox groupBoxFontStyle;
        public ToolStrip toolStripFontStyle;
        public ToolStripButton toolStripButtonFontBold;
        public ToolStripButton toolStripButtonFontItalic;
        private ToolStripButton toolStripButtonFontUnderline;
        private Button buttonTextColor;
        private Panel panelStyleHolder;
        protected ComboBox comboBoxFont;
        protected ComboBox comboBoxFontSize;
        private Label labelSaveSettings;
        private ComboBox comboBoxSavedSettings;
        private Button buttonSaveSettings;
        private Button buttonDeleteSettings;
        private GroupBox groupBoxHeaderAndFooter;
        private Label labelFooterLeft;
        private Label labelHeaderRight;
        private Label labelHeaderMiddle;
        private Label labelHeaderLeft;
        private TextBox textBoxFooterRight;
        private TextBox textBoxFooterMiddle;
        private TextBox textBoxFooterLeft;
        private TextBox textBoxHeaderRight;
        private TextBox textBoxHeaderMiddle;
        private TextBox textBoxHeaderLeft;
        private GroupBox groupBoxPreview;
        private LinkLabel linkLabelPreviewPageRange;
        private Label labelPreviewFileName;
        private Panel panelNavigation;
        private ToolStrip toolStripNavigation;
        private ToolStripButton toolStripButtonFirst;
        private ToolStripButton toolStripButtonPrev;
        private ToolStripTextBox toolStripTextBoxPage;
        private ToolStripButton toolStripButtonNext;
        private ToolStripButton toolStripButtonLast;
        private Button buttonBatch;
        private Button buttonInsertBatesNumber;
        private Button buttonInsertDate;
        private Button buttonInsertPageNumber;
        private Label labelInsert;
        private Button buttonFileData;
        private ToolTip toolTip;
        /// <summary>
        /// The custom preview control. It is given the core object, the temporary documents, the
        /// margins, the fit flag and the page to draw.
        /// </summary>
        private HeaderFooterPreview headerFooterPreview;
        /// <summary>
        /// The debounce timer for control edits. Its 250 ms interval is set in InitializeComponent.
        /// </summary>
        private Timer timerControlChange;
        /// <summary>
        /// The source and sink of all settings. Its CurrentItem holds the font, colour, margins and
        /// the six templates being edited.
        /// </summary>
        private HeaderFooterManager m_oManager;
        /// <summary>
        /// True when the application units are inches, false for centimetres. It selects the unit
        /// scalar, the spinner maxima and the margin conversions.
        /// </summary>
        private bool m_bUseInches;
        /// <summary>
        /// One progress dialog is created per form in Init and reused for each add or remove run.
        /// </summary>
        private DialogProgress m_oProgress;
        /// <summary>
        /// The text box that receives tokens from the insert buttons. Init starts it on the left
        /// header box, and OnTxtBoxEnter moves it.
        /// </summary>
        private TextBox m_oCurrentTextBoxHeaderFooter;
        /// <summary>
        /// Date, page number and Bates settings are edited here by the insert dialogs. They reach
        /// the manager only when OK is pressed.
        /// </summary>
        private string m_sDateFormat;
        private string m_sPageNumberFormat;
        private int m_nPageNumberStart;
        private int m_nBatesNumberOfDigits;
        private int m_nBatesNumberStart;
        private string m_sBatesNumberPrefix;
        private string m_sBatesNumberSuffix;
        /// <summary>
        /// While true, the change handlers for settings, font, margins and texts return at once. It
        /// stays true from construction until the end of Init's control setup.
        /// </summary>
        private bool m_bIgnoreEvents;
        private Button buttonDeleteAllHeaders;
        private CheckBox checkBoxFitContent;
        /// <summary>
        /// The outcome of the current document's update. False when the finally block runs means
        /// the transaction is cancelled rather than ended.
        /// </summary>
        private bool m_bProcessRunning;
        /// <summary>
        /// The sum of the chosen pages over all documents, used as the denominator of the progress
        /// fraction.
        /// </summary>
        private int m_nTotalPages;
        /// <summary>
        /// Static, so it is shared by all instances of this form. It is reset before each run and
        /// read by the engine's abort callback and by the removal loop.
        /// </summary>
        private static bool m_bUserAbort;
        private Mirilix.Windows.IShowMessage m_oMessageManager;
        private delegate void AbortTransEvent(bool pUndoEdit);

        #endregion

        #region Disposal

        /// <summary>
        /// Disposes the designer's components (the tool tip and the timer) when disposing, then
        /// lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer builds the margin spinners with two decimals, a step of 0.1 and a maximum
        /// of 10. Their starting values are 0.5 for left and right and 1 for top and bottom.
        /// RefreshDisplay later replaces the maxima with limits taken from the current page.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogHeaderFooter));
            this.groupBoxMargins = new System.Windows.Forms.GroupBox();
            this.numericUpDownMarginRight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMarginBottom = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMarginLeft = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMarginTop = new System.Windows.Forms.NumericUpDown();
            this.labelMarginRight = new System.Windows.Forms.Label();
            this.labelMarginLeft = new System.Windows.Forms.Label();
            this.labelMarginBottom = new System.Windows.Forms.Label();
            this.labelMarginTop = new System.Windows.Forms.Label();
            this.groupBoxFontStyle = new System.Windows.Forms.GroupBox();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.panelStyleHolder = new System.Windows.Forms.Panel();
            this.toolStripFontStyle = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFontBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontItalic = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontUnderline = new System.Windows.Forms.ToolStripButton();
            this.labelSaveSettings = new System.Windows.Forms.Label();
            this.comboBoxSavedSettings = new System.Windows.Forms.ComboBox();
            this.buttonSaveSettings = new System.Windows.Forms.Button();
            this.buttonDeleteSettings = new System.Windows.Forms.Button();
            this.groupBoxHeaderAndFooter = new System.Windows.Forms.GroupBox();
            this.buttonFileData = new System.Windows.Forms.Button();
            this.labelInsert = new System.Windows.Forms.Label();
            this.buttonInsertBatesNumber = new System.Windows.Forms.Button();
            this.buttonInsertDate = new System.Windows.Forms.Button();
            this.buttonInsertPageNumber = new System.Windows.Forms.Button();
            this.textBoxFooterRight = new System.Windows.Forms.TextBox();
            this.textBoxFooterMiddle = new System.Windows.Forms.TextBox();
            this.textBoxFooterLeft = new System.Windows.Forms.TextBox();
            this.labelFooterLeft = new System.Windows.Forms.Label();
            this.labelHeaderRight = new System.Windows.Forms.Label();
            this.labelHeaderMiddle = new System.Windows.Forms.Label();
            this.labelHeaderLeft = new System.Windows.Forms.Label();
            this.textBoxHeaderRight = new System.Windows.Forms.TextBox();
            this.textBoxHeaderMiddle = new System.Windows.Forms.TextBox();
            this.textBoxHeaderLeft = new System.Windows.Forms.TextBox();
            this.checkBoxFitContent = new System.Windows.Forms.CheckBox();
            this.groupBoxPreview = new System.Windows.Forms.GroupBox();
            this.headerFooterPreview = new Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter.HeaderFooterPreview();
            this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
            this.labelPreviewFileName = new System.Windows.Forms.Label();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBoxPage = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.buttonBatch = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonDeleteAllHeaders = new System.Windows.Forms.Button();
            this.timerControlChange = new System.Windows.Forms.Timer(this.components);
            this.groupBoxMargins.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).BeginInit();
            this.groupBoxFontStyle.SuspendLayout();
            this.panelStyleHolder.SuspendLayout();
            this.toolStripFontStyle.SuspendLayout();
            this.groupBoxHeaderAndFooter.SuspendLayout();
            this.groupBoxPreview.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click_5);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxMargins
            // 
            this.groupBoxMargins.Controls.Add(this.numericUpDownMarginRight);
            this.groupBoxMargins.Controls.Add(this.numericUpDownMarginBottom);
            this.groupBoxMargins.Controls.Add(this.numericUpDownMarginLeft);
            this.groupBoxMargins.Controls.Add(this.numericUpDownMarginTop);
            this.groupBoxMargins.Controls.Add(this.labelMarginRight);
            this.groupBoxMargins.Controls.Add(this.labelMarginLeft);
            this.groupBoxMargins.Controls.Add(this.labelMarginBottom);
            this.groupBoxMargins.Controls.Add(this.labelMarginTop);
            resources.ApplyResources(this.groupBoxMargins, "groupBoxMargins");
            this.groupBoxMargins.Name = "groupBoxMargins";
            this.groupBoxMargins.TabStop = false;
            // 
            // numericUpDownMarginRight
            // 
            this.numericUpDownMarginRight.DecimalPlaces = 2;
            this.numericUpDownMarginRight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numericUpDownMarginRight, "numericUpDownMarginRight");
            this.numericUpDownMarginRight.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMarginRight.Name = "numericUpDownMarginRight";
            this.numericUpDownMarginRight.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDownMarginRight.ValueChanged += new System.EventHandler(this.OnMarginSpinnerValueChanged);
            // 
            // numericUpDownMarginBottom
            // 
            this.numericUpDownMarginBottom.DecimalPlaces = 2;
            this.numericUpDownMarginBottom.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numericUpDownMarginBottom, "numericUpDownMarginBottom");
            this.numericUpDownMarginBottom.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMarginBottom.Name = "numericUpDownMarginBottom";
            this.numericUpDownMarginBottom.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarginBottom.ValueChanged += new System.EventHandler(this.OnMarginSpinnerValueChanged);
            // 
            // numericUpDownMarginLeft
            // 
            this.numericUpDownMarginLeft.DecimalPlaces = 2;
            this.numericUpDownMarginLeft.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numericUpDownMarginLeft, "numericUpDownMarginLeft");
            this.numericUpDownMarginLeft.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMarginLeft.Name = "numericUpDownMarginLeft";
            this.numericUpDownMarginLeft.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDownMarginLeft.ValueChanged += new System.EventHandler(this.OnMarginSpinnerValueChanged);
            // 
            // numericUpDownMarginTop
            // 
            this.numericUpDownMarginTop.DecimalPlaces = 2;
            this.numericUpDownMarginTop.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numericUpDownMarginTop, "numericUpDownMarginTop");
            this.numericUpDownMarginTop.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMarginTop.Name = "numericUpDownMarginTop";
            this.numericUpDownMarginTop.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarginTop.ValueChanged += new System.EventHandler(this.OnMarginSpinnerValueChanged);
            // 
            // labelMarginRight
            // 
            resources.ApplyResources(this.labelMarginRight, "labelMarginRight");
            this.labelMarginRight.Name = "labelMarginRight";
            // 
            // labelMarginLeft
            // 
            resources.ApplyResources(this.labelMarginLeft, "labelMarginLeft");
            this.labelMarginLeft.Name = "labelMarginLeft";
            // 
            // labelMarginBottom
            // 
            resources.ApplyResources(this.labelMarginBottom, "labelMarginBottom");
            this.labelMarginBottom.Name = "labelMarginBottom";
            // 
            // labelMarginTop
            // 
            resources.ApplyResources(this.labelMarginTop, "labelMarginTop");
            this.labelMarginTop.Name = "labelMarginTop";
            // 
            // groupBoxFontStyle
            // 
            this.groupBoxFontStyle.Controls.Add(this.comboBoxFont);
            this.groupBoxFontStyle.Controls.Add(this.comboBoxFontSize);
            this.groupBoxFontStyle.Controls.Add(this.buttonTextColor);
            this.groupBoxFontStyle.Controls.Add(this.panelStyleHolder);
            resources.ApplyResources(this.groupBoxFontStyle, "groupBoxFontStyle");
            this.groupBoxFontStyle.Name = "groupBoxFontStyle";
            this.groupBoxFontStyle.TabStop = false;
            // 
            // comboBoxFont
            // 
            this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFont.FormattingEnabled = true;
            this.comboBoxFont.Items.AddRange(new object[] {
            resources.GetString("comboBoxFont.Items"),
            resources.GetString("comboBoxFont.Items1"),
            resources.GetString("comboBoxFont.Items2"),
            resources.GetString("comboBoxFont.Items3"),
            resources.GetString("comboBoxFont.Items4")});
            resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
            // 
            // comboBoxFontSize
            // 
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Items.AddRange(new object[] {
            resources.GetString("comboBoxFontSize.Items"),
            resources.GetString("comboBoxFontSize.Items1"),
            resources.GetString("comboBoxFontSize.Items2"),
            resources.GetString("comboBoxFontSize.Items3"),
            resources.GetString("comboBoxFontSize.Items4"),
            resources.GetString("comboBoxFontSize.Items5"),
            resources.GetString("comboBoxFontSize.Items6"),
            resources.GetString("comboBoxFontSize.Items7"),
            resources.GetString("comboBoxFontSize.Items8"),
            resources.GetString("comboBoxFontSize.Items9"),
            resources.GetString("comboBoxFontSize.Items10"),
            resources.GetString("comboBoxFontSize.Items11"),
            resources.GetString("comboBoxFontSize.Items12"),
            resources.GetString("comboBoxFontSize.Items13"),
            resources.GetString("comboBoxFontSize.Items14"),
            resources.GetString("comboBoxFontSize.Items15")});
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
            this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxFontSize_KeyUp);
            // 
            // buttonTextColor
            // 
            resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            // 
            // panelStyleHolder
            // 
            this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
            resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
            this.panelStyleHolder.Name = "panelStyleHolder";
            // 
            // toolStripFontStyle
            // 
            resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
            this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic,
            this.toolStripButtonFontUnderline});
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            this.toolStripFontStyle.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFontBold
            // 
            this.toolStripButtonFontBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontBold.Image = global::Mirilix.Redline.Properties.Resources.ToolStripButtonBoldImage;
            resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
            this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
            this.toolStripButtonFontBold.Click += new System.EventHandler(this.ClickFontBold);
            // 
            // toolStripButtonFontItalic
            // 
            this.toolStripButtonFontItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontItalic.Image = global::Mirilix.Redline.Properties.Resources.ToolStripButtonItalicImage;
            resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
            this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
            this.toolStripButtonFontItalic.Click += new System.EventHandler(this.ClickFontItalic);
            // 
            // toolStripButtonFontUnderline
            // 
            this.toolStripButtonFontUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontUnderline.Image = global::Mirilix.Redline.Properties.Resources.ToolStripButtonUnderlineImage;
            resources.ApplyResources(this.toolStripButtonFontUnderline, "toolStripButtonFontUnderline");
            this.toolStripButtonFontUnderline.Name = "toolStripButtonFontUnderline";
            this.toolStripButtonFontUnderline.Click += new System.EventHandler(this.ClickFontUnderline);
            // 
            // labelSaveSettings
            // 
            resources.ApplyResources(this.labelSaveSettings, "labelSaveSettings");
            this.labelSaveSettings.Name = "labelSaveSettings";
            // 
            // comboBoxSavedSettings
            // 
            this.comboBoxSavedSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSavedSettings.FormattingEnabled = true;
            this.comboBoxSavedSettings.Items.AddRange(new object[] {
            resources.GetString("comboBoxSavedSettings.Items")});
            resources.ApplyResources(this.comboBoxSavedSettings, "comboBoxSavedSettings");
            this.comboBoxSavedSettings.Name = "comboBoxSavedSettings";
            this.comboBoxSavedSettings.SelectedIndexChanged += new System.EventHandler(OnSavedSettingsChange);
            // 
            // buttonSaveSettings
            // 
            resources.ApplyResources(this.buttonSaveSettings, "buttonSaveSettings");
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.UseVisualStyleBackColor = true;
            this.buttonSaveSettings.Click += new System.EventHandler(this.OnButtonSaveSettings);
            // 
            // buttonDeleteSettings
            // 
            resources.ApplyResources(this.buttonDeleteSettings, "buttonDeleteSettings");
            this.buttonDeleteSettings.Name = "buttonDeleteSettings";
            this.buttonDeleteSettings.UseVisualStyleBackColor = true;
            this.buttonDeleteSettings.Click += new System.EventHandler(this.OnButtonDeleteSettings);
            // 
            // groupBoxHeaderAndFooter
            // 
            this.groupBoxHeaderAndFooter.Controls.Add(this.buttonFileData);
            this.groupBoxHeaderAndFooter.Controls.Add(this.labelInsert);
            this.groupBoxHeaderAndFooter.Controls.Add(this.buttonInsertBatesNumber);
            this.groupBoxHeaderAndFooter.Controls.Add(this.buttonInsertDate);
            this.groupBoxHeaderAndFooter.Controls.Add(this.buttonInsertPageNumber);
            this.groupBoxHeaderAndFooter.Controls.Add(this.textBoxHeaderRight);
            this.groupBoxHeaderAndFooter.Controls.Add(this.textBoxHeaderMiddle);
            this.groupBoxHeaderAndFooter.Controls.Add(this.textBoxHeaderLeft);
            this.groupBoxHeaderAndFooter.Controls.Add(this.labelFooterLeft);
            this.groupBoxHeaderAndFooter.Controls.Add(this.labelHeaderRight);
            this.groupBoxHeaderAndFooter.Controls.Add(this.labelHeaderMiddle);
            this.groupBoxHeaderAndFooter.Controls.Add(this.labelHeaderLeft);
            this.groupBoxHeaderAndFooter.Controls.Add(this.textBoxFooterRight);
            this.groupBoxHeaderAndFooter.Controls.Add(this.textBoxFooterMiddle);
            this.groupBoxHeaderAndFooter.Controls.Add(this.textBoxFooterLeft);
            resources.ApplyResources(this.groupBoxHeaderAndFooter, "groupBoxHeaderAndFooter");
            this.groupBoxHeaderAndFooter.Name = "groupBoxHeaderAndFooter";
            this.groupBoxHeaderAndFooter.TabStop = false;
            // 
            // buttonFileData
            // 
            resources.ApplyResources(this.buttonFileData, "buttonFileData");
            this.buttonFileData.Name = "buttonFileData";
            this.buttonFileData.UseVisualStyleBackColor = true;
            this.buttonFileData.Click += new System.EventHandler(OnButtonFileData_Click);
            // 
            // labelInsert
            // 
            resources.ApplyResources(this.labelInsert, "labelInsert");
            this.labelInsert.Name = "labelInsert";
            // 
            // buttonInsertBatesNumber
            // 
            resources.ApplyResources(this.buttonInsertBatesNumber, "buttonInsertBatesNumber");
            this.buttonInsertBatesNumber.Name = "buttonInsertBatesNumber";
            this.buttonInsertBatesNumber.UseVisualStyleBackColor = true;
            this.buttonInsertBatesNumber.Click += new System.EventHandler(OnButtonInsertBatesNumber_Click);
            // 
            // buttonInsertDate
            // 
            resources.ApplyResources(this.buttonInsertDate, "buttonInsertDate");
            this.buttonInsertDate.Name = "buttonInsertDate";
            this.buttonInsertDate.UseVisualStyleBackColor = true;
            this.buttonInsertDate.Click += new System.EventHandler(OnButtonInsertDate_Click);
            // 
            // buttonInsertPageNumber
            // 
            resources.ApplyResources(this.buttonInsertPageNumber, "buttonInsertPageNumber");
            this.buttonInsertPageNumber.Name = "buttonInsertPageNumber";
            this.buttonInsertPageNumber.UseVisualStyleBackColor = true;
            this.buttonInsertPageNumber.Click += new System.EventHandler(OnButtonInsertPageNumber_Click);
            // 
            // textBoxFooterRight
            // 
            this.textBoxFooterRight.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxFooterRight, "textBoxFooterRight");
            this.textBoxFooterRight.Name = "textBoxFooterRight";
            this.textBoxFooterRight.TextChanged += new System.EventHandler(OnFooterRightChanged);
            this.textBoxFooterRight.Enter += new System.EventHandler(this.OnTxtBoxEnter);
            // 
            // textBoxFooterMiddle
            // 
            this.textBoxFooterMiddle.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxFooterMiddle, "textBoxFooterMiddle");
            this.textBoxFooterMiddle.Name = "textBoxFooterMiddle";
            this.textBoxFooterMiddle.TextChanged += new System.EventHandler(this.OnTextBoxFooterMiddleChanged);
            this.textBoxFooterMiddle.Enter += new System.EventHandler(this.OnTxtBoxEnter);
            // 
            // textBoxFooterLeft
            // 
            this.textBoxFooterLeft.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxFooterLeft, "textBoxFooterLeft");
            this.textBoxFooterLeft.Name = "textBoxFooterLeft";
            this.textBoxFooterLeft.TextChanged += new System.EventHandler(this.OnTextBoxFooterLeftChanged);
            this.textBoxFooterLeft.Enter += new System.EventHandler(this.OnTxtBoxEnter);
            // 
            // labelFooterLeft
            // 
            resources.ApplyResources(this.labelFooterLeft, "labelFooterLeft");
            this.labelFooterLeft.Name = "labelFooterLeft";
            // 
            // labelHeaderRight
            // 
            resources.ApplyResources(this.labelHeaderRight, "labelHeaderRight");
            this.labelHeaderRight.Name = "labelHeaderRight";
            // 
            // labelHeaderMiddle
            // 
            resources.ApplyResources(this.labelHeaderMiddle, "labelHeaderMiddle");
            this.labelHeaderMiddle.Name = "labelHeaderMiddle";
            // 
            // labelHeaderLeft
            // 
            resources.ApplyResources(this.labelHeaderLeft, "labelHeaderLeft");
            this.labelHeaderLeft.Name = "labelHeaderLeft";
            // 
            // textBoxHeaderRight
            // 
            this.textBoxHeaderRight.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxHeaderRight, "textBoxHeaderRight");
            this.textBoxHeaderRight.Name = "textBoxHeaderRight";
            this.textBoxHeaderRight.TextChanged += new System.EventHandler(this.OnHeaderRightChanged);
            this.textBoxHeaderRight.Enter += new System.EventHandler(this.OnTxtBoxEnter);
            // 
            // textBoxHeaderMiddle
            // 
            this.textBoxHeaderMiddle.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxHeaderMiddle, "textBoxHeaderMiddle");
            this.textBoxHeaderMiddle.Name = "textBoxHeaderMiddle";
            this.textBoxHeaderMiddle.TextChanged += new System.EventHandler(OnTextBoxHeaderMiddleChange);
            this.textBoxHeaderMiddle.Enter += new System.EventHandler(this.OnTxtBoxEnter);
            // 
            // textBoxHeaderLeft
            // 
            this.textBoxHeaderLeft.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxHeaderLeft, "textBoxHeaderLeft");
            this.textBoxHeaderLeft.Name = "textBoxHeaderLeft";
            this.textBoxHeaderLeft.TextChanged += new System.EventHandler(OnHeaderLeftChange);
            this.textBoxHeaderLeft.Enter += new System.EventHandler(this.OnTxtBoxEnter);
            // 
            // checkBoxFitContent
            // 
            resources.ApplyResources(this.checkBoxFitContent, "checkBoxFitContent");
            this.checkBoxFitContent.Name = "checkBoxFitContent";
            this.checkBoxFitContent.UseVisualStyleBackColor = true;
            this.checkBoxFitContent.CheckedChanged += new System.EventHandler(this.OnCheckFitContentChanged);
            // 
            // groupBoxPreview
            // 
            resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
            this.groupBoxPreview.Controls.Add(this.headerFooterPreview);
            this.groupBoxPreview.Controls.Add(this.linkLabelPreviewPageRange);
            this.groupBoxPreview.Controls.Add(this.labelPreviewFileName);
            this.groupBoxPreview.Controls.Add(this.panelNavigation);
            this.groupBoxPreview.Name = "groupBoxPreview";
            this.groupBoxPreview.TabStop = false;
            // 
            // headerFooterPreview
            // 
            resources.ApplyResources(this.headerFooterPreview, "headerFooterPreview");
            this.headerFooterPreview.Name = "headerFooterPreview";
            this.headerFooterPreview.Offset = ((System.Drawing.PointF)(resources.GetObject("headerFooterPreview.Offset")));
            this.headerFooterPreview.RotateContent = 0F;
            this.headerFooterPreview.ScaleContent = 1F;
            // 
            // linkLabelPreviewPageRange
            // 
            resources.ApplyResources(this.linkLabelPreviewPageRange, "linkLabelPreviewPageRange");
            this.linkLabelPreviewPageRange.Name = "linkLabelPreviewPageRange";
            this.linkLabelPreviewPageRange.TabStop = true;
            this.linkLabelPreviewPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkPageRange);
            // 
            // labelPreviewFileName
            // 
            resources.ApplyResources(this.labelPreviewFileName, "labelPreviewFileName");
            this.labelPreviewFileName.Name = "labelPreviewFileName";
            // 
            // panelNavigation
            // 
            resources.ApplyResources(this.panelNavigation, "panelNavigation");
            this.panelNavigation.Controls.Add(this.toolStripNavigation);
            this.panelNavigation.Name = "panelNavigation";
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFirst,
            this.toolStripButtonPrev,
            this.toolStripTextBoxPage,
            this.toolStripButtonNext,
            this.toolStripButtonLast});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.Name = "toolStripNavigation";
            this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = global::Mirilix.Redline.Properties.Resources.ImageToolBarPreviousFile;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.clickFirst);
            // 
            // toolStripButtonPrev
            // 
            this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrev.Image = global::Mirilix.Redline.Properties.Resources.ImageToolBarPrevious;
            resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
            this.toolStripButtonPrev.Name = "toolStripButtonPrev";
            this.toolStripButtonPrev.Click += new System.EventHandler(this.clickPrev);
            // 
            // toolStripTextBoxPage
            // 
            resources.ApplyResources(this.toolStripTextBoxPage, "toolStripTextBoxPage");
            this.toolStripTextBoxPage.Name = "toolStripTextBoxPage";
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNext.Image = global::Mirilix.Redline.Properties.Resources.ImageToolBarNext;
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Click += new System.EventHandler(this.clickNext);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = global::Mirilix.Redline.Properties.Resources.ImageToolBarNextFile;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.clickLast);
            // 
            // buttonBatch
            // 
            resources.ApplyResources(this.buttonBatch, "buttonBatch");
            this.buttonBatch.Name = "buttonBatch";
            this.buttonBatch.UseVisualStyleBackColor = true;
            this.buttonBatch.Click += new System.EventHandler(this.OnButtonBatch_Click);
            // 
            // buttonDeleteAllHeaders
            // 
            resources.ApplyResources(this.buttonDeleteAllHeaders, "buttonDeleteAllHeaders");
            this.buttonDeleteAllHeaders.Name = "buttonDeleteAllHeaders";
            this.toolTip.SetToolTip(this.buttonDeleteAllHeaders, resources.GetString("buttonDeleteAllHeaders.ToolTip"));
            this.buttonDeleteAllHeaders.UseVisualStyleBackColor = true;
            this.buttonDeleteAllHeaders.Click += new System.EventHandler(this.OnDeletePagesClick);
            // 
            // timerControlChange
            // 
            this.timerControlChange.Interval = 250;
            this.timerControlChange.Tick += new System.EventHandler(this.Timer_controlChanged_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxFitContent);
            this.Controls.Add(this.groupBoxFontStyle);
            this.Controls.Add(this.buttonDeleteAllHeaders);
            this.Controls.Add(this.groupBoxHeaderAndFooter);
            this.Controls.Add(this.buttonDeleteSettings);
            this.Controls.Add(this.buttonSaveSettings);
            this.Controls.Add(this.comboBoxSavedSettings);
            this.Controls.Add(this.buttonBatch);
            this.Controls.Add(this.groupBoxPreview);
            this.Controls.Add(this.labelSaveSettings);
            this.Controls.Add(this.groupBoxMargins);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "DialogHeaderFooter";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.baseForm_FormClosed);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.groupBoxMargins, 0);
            this.Controls.SetChildIndex(this.labelSaveSettings, 0);
            this.Controls.SetChildIndex(this.groupBoxPreview, 0);
            this.Controls.SetChildIndex(this.buttonBatch, 0);
            this.Controls.SetChildIndex(this.comboBoxSavedSettings, 0);
            this.Controls.SetChildIndex(this.buttonSaveSettings, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonDeleteSettings, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxHeaderAndFooter, 0);
            this.Controls.SetChildIndex(this.buttonDeleteAllHeaders, 0);
            this.Controls.SetChildIndex(this.groupBoxFontStyle, 0);
            this.Controls.SetChildIndex(this.checkBoxFitContent, 0);
            this.groupBoxMargins.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).EndInit();
            this.groupBoxFontStyle.ResumeLayout(false);
            this.panelStyleHolder.ResumeLayout(false);
            this.panelStyleHolder.PerformLayout();
            this.toolStripFontStyle.ResumeLayout(false);
            this.toolStripFontStyle.PerformLayout();
            this.groupBoxHeaderAndFooter.ResumeLayout(false);
            this.groupBoxHeaderAndFooter.PerformLayout();
            this.groupBoxPreview.ResumeLayout(false);
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Overrides

        /// <summary>
        /// The order matters. The manager is stored first, then the base is set up with the
        /// documents and pages, then the fields and preview are filled, and only after
        /// RefreshDisplay has run are events let through. Returns false, after cleaning up, when
        /// the base refuses the documents.
        /// </summary>
        internal bool Init(HeaderFooterManager pManager, Document pXDoc, int pCurrentPage, List<int> pPages)
        {
            Text = Resources.HeadersAndFootersActionName;

            m_oManager = pManager;

            // A failed base setup disposes the progress dialog through CleanUp. That dialog has
            // not been created yet at this point, so the null check inside CleanUp matters.
            if(base.Init(pXDoc, pCurrentPage, pPages) == false)
            {
                CleanUp();
                return false;
            }
            checkBoxFitContent.Checked = false;
            // Unit example: with inches the spinners show 0.5 for 36 points; with centimetres 36
            // points show as 1.27.
            m_bUseInches = APreferences.Keg.ApplicationUnits == Mirilix.Types.Core.Enums.UnitsEnu.Inches;
            groupBoxMargins.Text = Resources.MarginsDialogName + (m_bUseInches ? Resources.InchesUnits : Resources.CentimetersUnits) + ")";
            // These are copied from the manager, so that an insert dialog closed with Cancel, or
            // the whole form closed with Cancel, leaves the manager's defaults as they were.
            m_sDateFormat = m_oManager.DateFormat;
            m_sPageNumberFormat = m_oManager.PageNumFormat;
            m_nPageNumberStart = m_oManager.StartPageNumber;
            m_nBatesNumberOfDigits = m_oManager.BatesDigits;
            m_nBatesNumberStart = m_oManager.BatesStart;
            m_sBatesNumberPrefix = m_oManager.BatesPrefix;
            m_sBatesNumberSuffix = m_oManager.BatesSuffix;
            headerFooterPreview.SetRedline(Redline.Core);
            headerFooterPreview.Reset(TmpDocuments);
            buttonDeleteSettings.Enabled = false;
            buttonSaveSettings.Enabled = false;

            // Not abortable. The cancel and close handlers are hooked once here, and
            // OnProgressClose unhooks them.
            m_oProgress = new DialogProgress();
            m_oProgress.Abortable = false;
            m_oProgress.OnProgressCancel += OnCancel;
            m_oProgress.OnProgressClose += OnProgressClose;

            // Selecting item 0 with no name makes the manager's unnamed entry current before
            // anything reads m_oManager.CurrentItem.
            m_oManager.SetItem(0, null);
            RefreshSettingsCombo();
            RefreshDisplay();

            m_oCurrentTextBoxHeaderFooter = textBoxHeaderLeft;
            // Index 0 is the single entry loaded from the designer resources. Because events are
            // still ignored, this selection does not call SetItem a second time.
            comboBoxSavedSettings.SelectedIndex = 0;

            // From here on, user edits of any control reach the manager.
            m_bIgnoreEvents = false;

            // Saved setting names are appended after index 0 and empty names are skipped. Adding
            // items does not change the selection, so no handler runs.
            foreach(string cItem in m_oManager.HeaderFooterItemNames)
                if(string.IsNullOrEmpty(cItem) == false)
                    comboBoxSavedSettings.Items.Add(cItem);

            return true;
        }

        /// <summary>
        /// True when the constructor's Init succeeded.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Takes the margins, page range and texts from the header and footer settings the engine
        /// stored in the document, then rebuilds the preview texts from them.
        /// </summary>
        private void LoadDocumentSettings()
        {
            // Nothing is loaded when there is no current document, when it has no chosen pages, or
            // when the engine reports that its headers and footers cannot be edited.
            if(CurrentDocItem == null || CurrentDocItem.Pages.Count == 0 || PageHeaderFooter.CanEnableEditHeadersAndFooters(CurrentDocItem.Document) == false)
                return;

            // The manager first reads the document's stored header and footer data. The margin,
            // page-range and template updates that follow all read from it.
            m_oManager.InitHeaderFooterXML(CurrentDocItem);
            // The stored margins are in points, the item's own unit.
            m_oManager.CurrentItem.UnitScalar = 1;
            m_oManager.UpdateMarginsFromXml();
            m_oManager.UpdatePageRangeFromXml(CurrentDocItem);
            m_oManager.UpdateHeaderFooterTemplatesFromXml();
            // Rebuilds the resolved texts for the current page with the loaded templates, then
            // refreshes the controls.
            DocChanged(true);
        }

        /// <summary>
        /// Copies the current item into every control and into the preview. It does not check
        /// m_bIgnoreEvents, but assigning a control the value it already shows raises no change
        /// event, so the handlers it sets off stop once the controls match the item.
        /// </summary>
        protected override void RefreshDisplay()
        {
            if(m_oManager == null || m_oManager.CurrentItem == null)
                return;

            HeaderFooterItem oCurr = m_oManager.CurrentItem;
            // The item keeps its margins in points; the spinners show inches or centimetres.
            oCurr.UnitScalar = (m_bUseInches ? 1f : 2.54f) / 72f;
            AFontItem cFontItem = oCurr.FontItem;
            // The family entry matching the item's font drives both the combo selection and the
            // style checks below.
            FontFamilyItem cFFItem = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FindFamily(cFontItem);
            comboBoxFont.SelectedItem = cFFItem;

            float cFontSize = oCurr.FontSize;
            string sFontSize;
            // Whole sizes show without decimals and others with one: 8 shows as "8", 10.5 as
            // "10.5".
            if(BBMath.CompareFloat(cFontSize - (float)Math.Round(cFontSize), 0) == true)
                sFontSize = cFontSize.ToString("0");
            else
                sFontSize = cFontSize.ToString("0.0");

            comboBoxFontSize.Text = sFontSize;

            buttonTextColor.BackColor = oCurr.FontColor.ToGDIColor();

            bool italicSupported;
            bool boldSupported;
            bool boldAndItalicSupported;
            // Bold stays usable on an italic font only if the family has a bold-italic face, and
            // italic on a bold font likewise. A disabled button is also shown unchecked, so the
            // toggles never claim a face the family lacks.
            cFFItem.CheckSupportedStyles(out italicSupported, out boldSupported, out boldAndItalicSupported);
            toolStripButtonFontBold.Enabled = boldSupported && (!cFontItem.Italic || boldAndItalicSupported);
            toolStripButtonFontItalic.Enabled = italicSupported && (!cFontItem.Bold || boldAndItalicSupported);

            if(toolStripButtonFontBold.Enabled == false)
                toolStripButtonFontBold.Checked = false;
            else
                toolStripButtonFontBold.Checked = cFontItem.Bold;

            if(toolStripButtonFontItalic.Enabled == false)
                toolStripButtonFontItalic.Checked = false;
            else
                toolStripButtonFontItalic.Checked = cFontItem.Italic;

            toolStripButtonFontUnderline.Checked = oCurr.FontUnderline;

            // Limits come from the current page, whose size is in points (72 per inch). A 612 by
            // 792 point page allows top and bottom margins up to 5.5 in (13.97 cm) and left and
            // right margins up to 8.0 in.
            if(CurrentDocItem.CurrentPage != null)
            {
                float nCurrMaxHeight = CurrentDocItem.CurrentPage.Height / 72.0f;
                float nCurrMaxWidth = CurrentDocItem.CurrentPage.Width / 72.0f;
                numericUpDownMarginTop.Maximum = (decimal)((m_bUseInches ? nCurrMaxHeight : (nCurrMaxHeight * 2.54f))/2);
                numericUpDownMarginBottom.Maximum = (decimal)((m_bUseInches ? nCurrMaxHeight : (nCurrMaxHeight * 2.54f)) / 2);
                numericUpDownMarginLeft.Maximum = (decimal)((m_bUseInches ? nCurrMaxWidth : (nCurrMaxWidth * 2.54f)) - 0.5f);
                numericUpDownMarginRight.Maximum = (decimal)((m_bUseInches ? nCurrMaxWidth : (nCurrMaxWidth * 2.54f)) - 0.5f);
            }

            // NumericUpDown.Value throws when given a value outside Minimum to Maximum, so each
            // stored margin is clamped into the spinner's range before it is assigned.
            decimal nNewMaxValue = (decimal)oCurr.GetMarginsTop(m_bUseInches);
            if(nNewMaxValue > numericUpDownMarginTop.Maximum)
                numericUpDownMarginTop.Value = numericUpDownMarginTop.Maximum;
            else if(nNewMaxValue < numericUpDownMarginTop.Minimum)
                numericUpDownMarginTop.Value = numericUpDownMarginTop.Minimum;
            else
                numericUpDownMarginTop.Value = nNewMaxValue;

            nNewMaxValue = (decimal)oCurr.GetMarginsBottom(m_bUseInches);
            if(nNewMaxValue > numericUpDownMarginBottom.Maximum)
                numericUpDownMarginBottom.Value = numericUpDownMarginBottom.Maximum;
            else if(nNewMaxValue < numericUpDownMarginBottom.Minimum)
                numericUpDownMarginBottom.Value = numericUpDownMarginBottom.Minimum;
            else
                numericUpDownMarginBottom.Value = nNewMaxValue;

            nNewMaxValue = (decimal)oCurr.GetMarginsLeft(m_bUseInches);
            if(nNewMaxValue > numericUpDownMarginLeft.Maximum)
                numericUpDownMarginLeft.Value = numericUpDownMarginLeft.Maximum;
            else if(nNewMaxValue < numericUpDownMarginLeft.Minimum)
                numericUpDownMarginLeft.Value = numericUpDownMarginLeft.Minimum;
            else
                numericUpDownMarginLeft.Value = nNewMaxValue;

            nNewMaxValue = (decimal)oCurr.GetMarginsRight(m_bUseInches);
            if(nNewMaxValue > numericUpDownMarginRight.Maximum)
                numericUpDownMarginRight.Value = numericUpDownMarginRight.Maximum;
            else if(nNewMaxValue < numericUpDownMarginRight.Minimum)
                numericUpDownMarginRight.Value = numericUpDownMarginRight.Minimum;
            else
                numericUpDownMarginRight.Value = nNewMaxValue;

            // The preview gets the item's margins in points and the fit flag. The item's
            // FitContentInMargins is only updated here, from the checkbox.
            headerFooterPreview.SetReplace(oCurr.Margins);
            headerFooterPreview.SetFitContent(checkBoxFitContent.Checked);
            oCurr.FitContentInMargins = checkBoxFitContent.Checked;

            // Slots 0, 1 and 2 are left, middle and right. An empty slot is null, and its text box
            // is shown empty.
            PageHeaderFooter[] pHeaders = oCurr.PageHeaders;
            textBoxHeaderLeft.Text = (pHeaders[0] != null) ? pHeaders[0].Template : "";
            textBoxHeaderMiddle.Text = (pHeaders[1] != null) ? pHeaders[1].Template : "";
            textBoxHeaderRight.Text = (pHeaders[2] != null) ? pHeaders[2].Template : "";

            PageHeaderFooter[] pFooters = oCurr.PageFooters;
            textBoxFooterLeft.Text = (pFooters[0] != null) ? pFooters[0].Template : "";
            textBoxFooterMiddle.Text = (pFooters[1] != null) ? pFooters[1].Template : "";
            textBoxFooterRight.Text = (pFooters[2] != null) ? pFooters[2].Template : "";

            labelPreviewFileName.Text = CurrentDocItem.ShortFileName;
            List<int> pPages = CurrentDocItem.Pages;
            int pCurrentDocPageIndex = CurrentDocItem.CurrentPageIndex;
            // Next and Prev move within the current document's chosen pages. First and Last stay
            // enabled at the ends when another document lies before or after in the list.
            toolStripButtonNext.Enabled = pCurrentDocPageIndex < (pPages.Count - 1);
            toolStripButtonPrev.Enabled = pCurrentDocPageIndex > 0;
            toolStripButtonFirst.Enabled = toolStripButtonPrev.Enabled || DocItemListCanGoPrevious;
            toolStripButtonLast.Enabled = toolStripButtonNext.Enabled || DocItemListCanGoNext;
            linkLabelPreviewPageRange.Text = FormsUtil.ParsePageListToRanges(pPages, Resources.PageRangeOf, ")");

            // Delete is possible only for a named, saved item, and Save only once the item has
            // unsaved changes.
            buttonDeleteSettings.Enabled = oCurr.Name != null;
            buttonSaveSettings.Enabled = oCurr.IsDirty;

            // With no chosen pages, the preview is given no page and the page box is cleared.
            if(pPages.Count == 0)
            {
                toolStripTextBoxPage.Text = "";
                headerFooterPreview.SetPage(null, oCurr);
            }
            else
            {
                Page pCurrPage = CurrentDocItem.Document.DocCatalog.Pages[pPages[pCurrentDocPageIndex]];
                toolStripTextBoxPage.Text = pCurrPage.PageLabel(true);
                // The preview may refuse a page while busy. It is retried every 25 ms for up to
                // 101 attempts, about 2.5 s, and after that the method returns with the preview
                // not updated.
                for(int tries = 0; headerFooterPreview.SetPage(pCurrPage, oCurr) == false; ++tries)
                {
                    if(tries == 100)
                        return;
                    System.Threading.Thread.Sleep(25);
                }
            }
        }

        /// <summary>
        /// Fills the owner-drawn font list: the standard 14 families, a separator entry, then the
        /// system families. Helvetica, 8 and black are only control defaults until RefreshDisplay
        /// shows the current item.
        /// </summary>
        private void RefreshSettingsCombo()
        {
            comboBoxFont.Items.Clear();
            comboBoxFont.MaxDropDownItems = 16;
            comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFont.DrawItem += this.OnComboBoxFontDrawItem;

            List<FontFamilyItem> cFFListStandard14 = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FontFamiliesStandard14;
            List<FontFamilyItem> cFFListSystem = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FontFamiliesSystem;

            foreach(FontFamilyItem cItem in cFFListStandard14)
                comboBoxFont.Items.Add(cItem);

            comboBoxFont.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

            foreach(FontFamilyItem cItem in cFFListSystem)
                comboBoxFont.Items.Add(cItem);

            comboBoxFont.Text = "Helvetica";

            comboBoxFontSize.Text = "8";

            buttonTextColor.BackColor = Color.Black;

        }


        /// <summary>
        /// Entries that are FontFamilyItem draw themselves. When no item is being drawn (index -1),
        /// the bounds are filled with the window colour, or with the control colour when the combo
        /// is disabled.
        /// </summary>
        void OnComboBoxFontDrawItem(object sender, DrawItemEventArgs e)
        {
            if(e.Index > -1)
            {
                FontFamilyItem pFF = comboBoxFont.Items[e.Index] as FontFamilyItem;
                if(pFF != null)
                {
                    pFF.DrawItem(e);
                    return;
                }
            }
            else
            {
                Brush brush = ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled) ?
                    SystemBrushes.Control : SystemBrushes.Window;

                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }

        /// <summary>
        /// Disposes the progress dialog, if one was made, before the base cleanup. Failed Init, the
        /// end of an add run and FormClosed all lead here.
        /// </summary>
        protected override void CleanUp()
        {
            if(m_oProgress != null)
                m_oProgress.Dispose();
            base.CleanUp();
        }

        /// <summary>
        /// The preview's cleanup is the only document cleanup this form adds.
        /// </summary>
        protected override void CleanupDocuments()
        {
            headerFooterPreview.Cleanup();
        }

        /// <summary>
        /// When the progress dialog closes, the cancel and close handlers hooked in Init are
        /// removed.
        /// </summary>
        private void OnProgressClose(DialogProgress pDialog)
        {
            m_oProgress.OnProgressCancel -= OnCancel;
            m_oProgress.OnProgressClose -= OnProgressClose;
        }

        /// <summary>
        /// Runs an add (pRemove false) or a removal (pRemove true) in the modal progress dialog. If
        /// the current document has no chosen pages, a message is shown, the form stays open and
        /// nothing runs.
        /// </summary>
        private void applyToDocuments(bool pRemove)
        {
            List<int> pPages = CurrentDocItem.Pages;
            if(pPages.Count == 0)
            {
                new DialogMessage(DialogMessage.DialogMessageEnum.Msg){Statement = pRemove ? Resources.HeaderFooterDeleteMsgPageEmpty : Resources.HeaderFooterAddMsgPageEmpty}.ShowDialog(this);
                DialogResult = DialogResult.None;
                return;
            }

            m_oProgress.Message = pRemove ? Resources.RemoveHeaderFooterMsg : Resources.AddHeaderFooterMsg;
            m_bProcessRunning = false;
            m_bUserAbort = false;
            // The process handler is hooked just before ShowDialog and unhooked after it returns,
            // so repeated runs never stack handlers.
            if(pRemove)
                m_oProgress.OnProgressProcess += OnProgressProcessRemove;
            else
                m_oProgress.OnProgressProcess += OnProgressProcessAdd;
            m_oProgress.ShowDialog(this);

            if(pRemove)
                m_oProgress.OnProgressProcess -= OnProgressProcessRemove;
            else
            {
                m_oProgress.OnProgressProcess -= OnProgressProcessAdd;
                // After an add, the progress dialog is disposed. After a removal it is kept, since
                // the form may stay in use.
                CleanUp();
            }
            
        }

        /// <summary>
        /// While focus is in the page box, the font size box or a margin spinner, OK commits that
        /// entry and keeps the form open instead of closing. Setting DialogResult to None in the
        /// click handler is what stops the close.
        /// </summary>
        private void buttonOK_Click_5(object sender, EventArgs e)
        {
            if(ActiveControl == toolStripTextBoxPage.TextBox)
            {
                DialogResult = DialogResult.None;
                toolStripTextBoxPage_KeyPress();
                return;
            }
            else if(ActiveControl == comboBoxFontSize)
            {
                DialogResult = DialogResult.None;
                comboBoxFontSize_SelectedIndexChanged(ActiveControl, null);
                return;
            }
            else
            {
                if(ActiveControl == numericUpDownMarginTop || ActiveControl == numericUpDownMarginBottom ||
                    ActiveControl == numericUpDownMarginLeft || ActiveControl == numericUpDownMarginRight)
                {
                    DialogResult = DialogResult.None;
                    OnMarginSpinnerValueChanged(ActiveControl, null);
                    RefreshDisplay();
                    return;
                }
            }
            // When TmpDocuments is not empty, the user confirms through a dialog that can be
            // silenced under its key. Declining keeps the form open.
            if(TmpDocuments.Count > 0)
            {
                if(Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.TransDescHeaderFooterApply, "HeaderFooterMuiltiModMsg") != DialogResult.OK)
                {
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            
            // The format values collected by the insert dialogs are handed to the manager even
            // when nothing is applied below.
            m_oManager.DateFormat = m_sDateFormat;
            m_oManager.PageNumFormat = m_sPageNumberFormat;
            m_oManager.StartPageNumber = m_nPageNumberStart;
            m_oManager.BatesDigits = m_nBatesNumberOfDigits;
            m_oManager.BatesStart = m_nBatesNumberStart;
            m_oManager.BatesPrefix = m_sBatesNumberPrefix;
            m_oManager.BatesSuffix = m_sBatesNumberSuffix;

            // If all six text boxes are empty, the form closes without stamping anything.
            if(string.IsNullOrEmpty(textBoxHeaderLeft.Text) == false || string.IsNullOrEmpty(textBoxHeaderMiddle.Text) == false || string.IsNullOrEmpty(textBoxHeaderRight.Text) == false ||
                string.IsNullOrEmpty(textBoxFooterLeft.Text) == false || string.IsNullOrEmpty(textBoxFooterMiddle.Text) == false || string.IsNullOrEmpty(textBoxFooterRight.Text) == false)
            {
                applyToDocuments(false);
            }
        }

        /// <summary>
        /// First sums the chosen pages of every document for the progress denominator. It then
        /// deletes headers and footers document by document, each inside its own whole-file
        /// transaction.
        /// </summary>
        private void OnProgressProcessRemove(DialogProgress pDialog)
        {
            int nTotalPagesProcessed = 0;
            m_nTotalPages = 0;
            foreach(var item in DocItemList)
            {
                m_nTotalPages += item.Pages.Count;
            }
            Document pXDoc;
            foreach(var item in DocItemList)
            {
                pXDoc = item.Document;

                string sDescription = Resources.TransDescHeaderFooterRemove;
                pXDoc.TransactionStart(sDescription, DocTransRebuildEnum.WholeFile, null);
                try
                {
                    // Cleared before the call, so that if the update throws past its own catch,
                    // the finally block still sees false and cancels the transaction.
                    m_bProcessRunning = false;
                    m_bProcessRunning = uppdateDocument(item, nTotalPagesProcessed, SIGNATURE);
                    nTotalPagesProcessed += item.Pages.Count;
                }
                finally
                {
                    if(m_bProcessRunning == false)
                        pXDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    else
                        pXDoc.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the removal handler, but stamps the current item's headers and
        /// footers. The count of chosen pages from earlier documents is passed on so numbering and
        /// progress continue across documents.
        /// </summary>
        private void OnProgressProcessAdd(DialogProgress pDialog)
        {
            int nTotalPagesProcessed = 0;
            m_nTotalPages = 0;
            foreach(var item in DocItemList)
            {
                m_nTotalPages += item.Pages.Count;
            }
            Document pXDoc;
            foreach(var item in DocItemList)
            {
                pXDoc = item.Document;

                string sDescription = Resources.TransDescHeaderFooterAdd;
                pXDoc.TransactionStart(sDescription, DocTransRebuildEnum.WholeFile, null);
                try
                {
                    m_bProcessRunning = false;
                    m_bProcessRunning = UpdateDocument(item, m_oManager.CurrentItem, nTotalPagesProcessed, SIGNATURE);
                    nTotalPagesProcessed += item.Pages.Count;
                }
                finally
                {
                    if(m_bProcessRunning == false)
                        pXDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    else
                        pXDoc.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Sets the abort flag read between pages. A run stopped this way returns false, and its
        /// document's transaction is cancelled.
        /// </summary>
        private void OnCancel(DialogProgress pDialog)
        {
            m_bUserAbort = true;
            m_bProcessRunning = false;
        }

        /// <summary>
        /// Progress is a fraction from 0 to 1: 30 of 120 pages gives 0.25.
        /// </summary>
        private void IncrementProgress(int pPage, int pPages)
        {
            m_oProgress.Progress = (float)pPage / (float)pPages;
        }

        /// <summary>
        /// Returns true only if the engine finished without an abort. Null input, an abort or an
        /// exception all return false, which makes the caller cancel this document's transaction.
        /// Exceptions are reported and shown, not rethrown.
        /// </summary>
        private bool UpdateDocument(PageRangeDocItem pXPages, HeaderFooterItem pXItem, int nStartTotalPages, int pJobNumber)
        {
            try
            {
                if(pXPages == null || pXItem == null)
                    return false;

                // The engine stamps the chosen pages in one pass. It numbers them across the span from
                // the first to the last chosen page (for pages {2, 5, 9}, page 5 gets 4 of 8), counts
                // the processed pages on from those of the documents already done, and stops at an
                // abort.
                pXPages.Document.DocCatalog.Pages.AddHeaderFooters(pXItem.PageHeaders, pXItem.PageFooters,
                    new HeaderFooterDefaults(m_sDateFormat, m_sPageNumberFormat, m_nPageNumberStart), pXPages.GetPageRangeData(), pXItem.Margins,
                    pXItem.FontItem, pXItem.FontSize, pXItem.FontColor, pXItem.FontUnderline, pXItem.FitContentInMargins, nStartTotalPages, pXPages.Pages,
                    () => m_bUserAbort, pProcessed => IncrementProgress(pProcessed, m_nTotalPages));

                return m_bUserAbort == false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                ShowError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes headers and footers page by page for the chosen pages. After an abort, the
        /// remaining pages are skipped but progress is still reported, and false is returned so the
        /// caller cancels this document's transaction.
        /// </summary>
        private bool uppdateDocument(PageRangeDocItem pXPages, int nStartTotalPages, int pJobNumber)
        {
            try
            {
                if(pXPages == null)
                    return false;

                List<int> pChosenPages = pXPages.Pages;
                int curMergeStart;

                foreach(int cInt in pChosenPages)
                {
                    Page pCurrPage = pXPages.Document.DocCatalog.Pages[cInt];

                    // The value reported as progress is the page's index in the document plus the
                    // chosen pages of the earlier documents.
                    curMergeStart = cInt + nStartTotalPages;
                    if(m_bUserAbort == false)
                        pCurrPage.DeleteAllHeaderFooters();
                    IncrementProgress(curMergeStart, m_nTotalPages);
                }
                return m_bUserAbort == false;
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
                ShowError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Through the program's message manager when it gave one, else through Redline.Core,
        /// which runs it on the thread that owns it.
        /// </summary>
        private void ShowError(string pMessage)
        {
            if(m_oMessageManager != null)
                m_oMessageManager.DoErrorMessage(pMessage);
            else
                Redline.Core.DoErrorMessage(pMessage);
        }

        /// <summary>
        /// Takes a 1-based page number typed into the page box. If that page is among the chosen
        /// pages, the preview moves to it. Otherwise RefreshDisplay writes the current page's label
        /// back into the box.
        /// </summary>
        private void toolStripTextBoxPage_KeyPress()
        {
            int pageNumber = 0;
            if(int.TryParse(toolStripTextBoxPage.Text, out pageNumber))
            {
                pageNumber--;//the text box page number is 1 based not 0
                if(CurrentDocItem.Pages.Contains(pageNumber))
                {
                    CurrentDocItem.CurrentPageIndex = CurrentDocItem.Pages.IndexOf(pageNumber);
                    DocChanged(false);
                    return;
                }
            }

            toolStripTextBoxPage.Text = CurrentDocItem.Pages[CurrentDocItem.CurrentPageIndex].ToString();
            RefreshDisplay();
        }

        /// <summary>
        /// The drop-down's colour is converted to the engine's colour type and stored on the item.
        /// The preview texts are rebuilt only after the debounce delay.
        /// </summary>
        private void ColorChanged(Color pNewColor)
        {
            m_oManager.CurrentItem.FontColor = pNewColor.ToBBColor();
            controlValsChanged();
        }

        /// <summary>
        /// Makes the selected saved setting the current item, by index and name. Index 0 is the
        /// unnamed entry.
        /// </summary>
        private void OnSavedSettingsChange(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.SetItem(comboBoxSavedSettings.SelectedIndex, comboBoxSavedSettings.Text);
                RefreshDisplay();
            }
        }

        /// <summary>
        /// A saved name selected in the combo is offered for overwriting, while index 0 offers an
        /// empty name. A new name is appended to the combo, and setting Text then selects it, which
        /// runs OnSavedSettingsChange.
        /// </summary>
        private void OnButtonSaveSettings(object sender, EventArgs e)
        {
            string cCurrSelectedText = comboBoxSavedSettings.SelectedIndex != 0 ? comboBoxSavedSettings.Text : "";
            bool bNewName = false;
            string cSettingsName = "";
            if(ShowSaveName(cCurrSelectedText, out bNewName, out cSettingsName))
            {
                if(bNewName)
                    comboBoxSavedSettings.Items.Add(cSettingsName);
                comboBoxSavedSettings.Text = cSettingsName;
            }
        }

        /// <summary>
        /// Asks the name the current item is saved under, offering pName; a saved name may be
        /// replaced. oNewName is true when the name was not saved before.
        /// </summary>
        private bool ShowSaveName(string pName, out bool oNewName, out string oSaveName)
        {
            // The out values default to false and null, and stay so when the name dialog is
            // cancelled.
            oNewName = false;
            oSaveName = null;
            using(DialogSaveName dialog = new DialogSaveName())
            {
                dialog.SetSaveSettingList(Resources.HeaderFooterSettings, Resources.HeaderFooterSettings, m_oManager.HeaderFooterItemNames, pName, false, true);
                if(dialog.ShowDialog(this) != DialogResult.OK)
                    return false;

                oSaveName = dialog.SaveName;
                // The manager stores the item under the chosen name and reports whether that name
                // is new.
                oNewName = m_oManager.SaveSettingsToItem(oSaveName);
                return true;
            }
        }

        /// <summary>
        /// Index 0 cannot be deleted. After a confirmed delete, the name is removed from the
        /// manager and the combo, and the selection returns to index 0, which loads that entry.
        /// </summary>
        private void OnButtonDeleteSettings(object sender, EventArgs e)
        {
            if(comboBoxSavedSettings.SelectedIndex != 0)
            {
                DialogQuestion dQuestion = new DialogQuestion();
                dQuestion.SetupQuestion(Resources.HeadersAndFootersDeletePageSet, Resources.PageRangeDeletePageSetButtonYes,
                    DialogQuestion.DialogQuestionEnum.Yes_No);
                if(dQuestion.ShowDialog(this) == DialogResult.Yes)
                {
                    string cLastSelected = comboBoxSavedSettings.Text;
                    m_oManager.DeleteSettingsInItem(cLastSelected);
                    comboBoxSavedSettings.Items.Remove(cLastSelected);
                    comboBoxSavedSettings.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Looks up the face of the selected family that matches the italic and bold toggles.
        /// RefreshDisplay may then uncheck a toggle the family cannot support.
        /// </summary>
        private void ChangeFont()
        {
            FontFamilyItem cFFItem = comboBoxFont.SelectedItem as FontFamilyItem;
            m_oManager.CurrentItem.FontItem = cFFItem.Lookup(toolStripButtonFontItalic.Checked, toolStripButtonFontBold.Checked);
            RefreshDisplay();
            controlValsChanged();
        }

        private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
                ChangeFont();
        }

        /// <summary>
        /// Also called from OK while the size box has focus. Text that does not parse as a number
        /// is ignored and the size stays as it was.
        /// </summary>
        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                try
                {
                    m_oManager.CurrentItem.FontSize = float.Parse(comboBoxFontSize.Text);
                    RefreshDisplay();
                    controlValsChanged();
                }
                catch
                {
                }
            }
        }

        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(comboBoxFontSize.Text, e);
        }

        /// <summary>
        /// Enter commits a typed size. Sizes below 1 become 8 and sizes above 144 become 144, so
        /// 0.5 gives 8 and 200 gives 144. Unparsable text is left alone.
        /// </summary>
        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs args)
        {
            if(args.KeyCode != Keys.Enter)
                return;

            float cFontSize;
            if(float.TryParse(comboBoxFontSize.Text, out cFontSize) == false)
                return;
            cFontSize = cFontSize < 1f ? 8f : cFontSize;
            cFontSize = cFontSize > 144f ? 144f : cFontSize;
            m_oManager.CurrentItem.FontSize = cFontSize;
            RefreshDisplay();
            controlValsChanged();
        }

        /// <summary>
        /// The click toggles the state first, so ChangeFont looks up the face with the new bold
        /// setting.
        /// </summary>
        private void ClickFontBold(object sender, EventArgs e)
        {
            toolStripButtonFontBold.Checked = !toolStripButtonFontBold.Checked;
            ChangeFont();
        }

        private void ClickFontItalic(object sender, EventArgs e)
        {
            toolStripButtonFontItalic.Checked = !toolStripButtonFontItalic.Checked;
            ChangeFont();
        }

        /// <summary>
        /// Underline is a flag on the item and does not depend on the font family's faces.
        /// </summary>
        private void ClickFontUnderline(object sender, EventArgs e)
        {
            toolStripButtonFontUnderline.Checked = !toolStripButtonFontUnderline.Checked;
            m_oManager.CurrentItem.FontUnderline = toolStripButtonFontUnderline.Checked;
            RefreshDisplay();
            controlValsChanged();
        }

        /// <summary>
        /// Converts the spinner value from the display unit and stores it on the item. Only the
        /// display is refreshed here; the debounce timer is not restarted.
        /// </summary>
        private void OnMarginSpinnerValueChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                if(sender == numericUpDownMarginTop)
                {
                    m_oManager.CurrentItem.SetMarginsTop((float)numericUpDownMarginTop.Value, m_bUseInches);
                }
                else if(sender == numericUpDownMarginBottom)
                {
                    m_oManager.CurrentItem.SetMarginsBottom((float)numericUpDownMarginBottom.Value, m_bUseInches);
                }
                else if(sender == numericUpDownMarginLeft)
                {
                    m_oManager.CurrentItem.SetMarginsLeft((float)numericUpDownMarginLeft.Value, m_bUseInches);
                }
                else if(sender == numericUpDownMarginRight)
                {
                    m_oManager.CurrentItem.SetMarginsRight((float)numericUpDownMarginRight.Value, m_bUseInches);
                }
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Each of the six text boxes writes its template into its own slot: headers 0 to 2 and
        /// footers 0 to 2, left to right.
        /// </summary>
        private void OnHeaderLeftChange(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.CurrentItem.SetPageHeadersTemplete(0, textBoxHeaderLeft.Text);
                RefreshDisplay();
                controlValsChanged();
            }
        }

        /// <summary>
        /// Middle header, slot 1. Like the other text handlers, it restarts the debounce timer so
        /// that typing rebuilds the texts only once.
        /// </summary>
        private void OnTextBoxHeaderMiddleChange(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.CurrentItem.SetPageHeadersTemplete(1, textBoxHeaderMiddle.Text);
                RefreshDisplay();
                controlValsChanged();
            }
        }

        /// <summary>
        /// Right header, slot 2.
        /// </summary>
        private void OnHeaderRightChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.CurrentItem.SetPageHeadersTemplete(2, textBoxHeaderRight.Text);
                RefreshDisplay();
                controlValsChanged();
            }
        }

        /// <summary>
        /// Left footer, slot 0, in the footer array.
        /// </summary>
        private void OnTextBoxFooterLeftChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.CurrentItem.SetPageFooterTemplete(0, textBoxFooterLeft.Text);
                RefreshDisplay();
                controlValsChanged();
            }
        }

        /// <summary>
        /// Middle footer, slot 1.
        /// </summary>
        private void OnTextBoxFooterMiddleChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.CurrentItem.SetPageFooterTemplete(1, textBoxFooterMiddle.Text);
                RefreshDisplay();
                controlValsChanged();
            }
        }

        /// <summary>
        /// Right footer, slot 2.
        /// </summary>
        private void OnFooterRightChanged(object sender, EventArgs e)
        {
            if(m_bIgnoreEvents == false)
            {
                m_oManager.CurrentItem.SetPageFooterTemplete(2, textBoxFooterRight.Text);
                RefreshDisplay();
                controlValsChanged();
            }
        }

        /// <summary>
        /// Builds a page number token from the chosen format, adding "#start" only when the start
        /// is not 1: format F starting at 5 gives "&lt;&lt;F#5&gt;&gt;". TextBox.Paste replaces the
        /// selection in the target box. Focus returns to that box whether or not the dialog was
        /// confirmed.
        /// </summary>
        private void OnButtonInsertPageNumber_Click(object sender, EventArgs e)
        {
            DialogPageNumberFormat cPNFormatDialog = new DialogPageNumberFormat();
            cPNFormatDialog.SetPageNumberFormat(m_sPageNumberFormat);
            cPNFormatDialog.SetStartPageNumber(m_nPageNumberStart);
            if(cPNFormatDialog.ShowDialog(this) == DialogResult.OK)
            {
                string cFormat = cPNFormatDialog.GetPageNumberFormat();
                if(cFormat != null)
                {
                    m_sPageNumberFormat = cFormat;
                    m_nPageNumberStart = cPNFormatDialog.GetStartPageNumber();

                    StringBuilder sb = new StringBuilder();
                    sb.Append("<<");
                    sb.Append(m_sPageNumberFormat);
                    if(m_nPageNumberStart != 1)
                    {
                        sb.Append("#");
                        sb.Append(m_nPageNumberStart.ToString());
                    }
                    sb.Append(">>");
                    m_oCurrentTextBoxHeaderFooter.Paste(sb.ToString());
                }
            }
            m_oCurrentTextBoxHeaderFooter.Focus();
        }

        /// <summary>
        /// Pastes the chosen date format as a "&lt;&lt;format&gt;&gt;" token and keeps the format
        /// for the next insert and for OK.
        /// </summary>
        private void OnButtonInsertDate_Click(object sender, EventArgs e)
        {
            DialogDateFormat cPNDateFormatDialog = new DialogDateFormat();
            cPNDateFormatDialog.SetDateFormat(m_sDateFormat);
            if(cPNDateFormatDialog.ShowDialog(this) == DialogResult.OK)
            {
                string cFormat = cPNDateFormatDialog.GetDateFormat();
                if(cFormat != null)
                {
                    m_sDateFormat = cFormat;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<<");
                    sb.Append(m_sDateFormat);
                    sb.Append(">>");
                    m_oCurrentTextBoxHeaderFooter.Paste(sb.ToString());
                }
            }
            m_oCurrentTextBoxHeaderFooter.Focus();
        }

        /// <summary>
        /// The token is "&lt;&lt;Bates Number#digits#start&gt;&gt;". Prefix and suffix are added
        /// only when either is non-empty, each with "#" escaped as "\#". For example, 6 digits,
        /// start 1 and prefix "A#" give "&lt;&lt;Bates Number#6#1#A\##&gt;&gt;".
        /// </summary>
        private void OnButtonInsertBatesNumber_Click(object sender, EventArgs e)
        {
            DialogBatesNumberFormat cDialog = new DialogBatesNumberFormat();
            cDialog.BatesNumberOfDigits = m_nBatesNumberOfDigits;
            cDialog.BatesStartNumber = m_nBatesNumberStart;
            cDialog.BatesPrefix = m_sBatesNumberPrefix;
            cDialog.BatesSuffix = m_sBatesNumberSuffix;
            if(cDialog.ShowDialog(this) == DialogResult.OK)
            {
                m_nBatesNumberOfDigits = cDialog.BatesNumberOfDigits;
                m_nBatesNumberStart = cDialog.BatesStartNumber;
                m_sBatesNumberPrefix = cDialog.BatesPrefix;
                m_sBatesNumberSuffix = cDialog.BatesSuffix;

                StringBuilder sb = new StringBuilder();
                sb.Append("<<");
                sb.Append("Bates Number");
                sb.Append("#");
                sb.Append(m_nBatesNumberOfDigits.ToString());
                sb.Append("#");
                sb.Append(m_nBatesNumberStart.ToString());
                if(m_sBatesNumberPrefix.Length > 0 || m_sBatesNumberSuffix.Length > 0)
                {
                    sb.Append("#");
                    sb.Append(m_sBatesNumberPrefix.Replace("#", "\\#"));
                    sb.Append("#");
                    sb.Append(m_sBatesNumberSuffix.Replace("#", "\\#"));
                }
                sb.Append(">>");
                m_oCurrentTextBoxHeaderFooter.Paste(sb.ToString());
            }
            m_oCurrentTextBoxHeaderFooter.Focus();
        }

        /// <summary>
        /// The file-data dialog is given the current document and page. The item picked is pasted
        /// as "&lt;&lt;name&gt;&gt;".
        /// </summary>
        private void OnButtonFileData_Click(object sender, EventArgs e)
        {
            DialogFileDataSelection cDialog = new DialogFileDataSelection();
            cDialog.SetDocument(Redline.Core, CurrentDocItem != null ? CurrentDocItem.Document : null, CurrentDocItem.CurrentPageIndex);
            if(cDialog.ShowDialog(this) == DialogResult.OK)
            {
                string cName = cDialog.SelectedItem;
                if(cName != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<<");
                    sb.Append(cName);
                    sb.Append(">>");
                    m_oCurrentTextBoxHeaderFooter.Paste(sb.ToString());
                }
            }
            m_oCurrentTextBoxHeaderFooter.Focus();
        }

        #region navigation buttons

        /// <summary>
        /// When DocItemPrevious returns false, the current document jumps to its first chosen page.
        /// The texts are then rebuilt without the error flag.
        /// </summary>
        private void clickFirst(object sender, EventArgs e)
        {
            if(DocItemPrevious() == false)
                CurrentDocItem.CurrentPageIndex = 0;
            DocChanged(false);
        }

        /// <summary>
        /// Prev and Next stay within the current document's chosen pages and do nothing at its
        /// ends.
        /// </summary>
        private void clickPrev(object sender, EventArgs e)
        {
            if(CurrentDocItem.CurrentPageIndex > 0)
            {
                CurrentDocItem.CurrentPageIndex--;
                DocChanged(false);
            }
        }

        private void clickNext(object sender, EventArgs e)
        {
            if(CurrentDocItem.CurrentPageIndex < (CurrentDocItem.Pages.Count - 1))
            {
                CurrentDocItem.CurrentPageIndex++;
                DocChanged(false);
            }
        }

        /// <summary>
        /// When DocItemNext returns false, the current document jumps to its last chosen page.
        /// </summary>
        private void clickLast(object sender, EventArgs e)
        {
            if(DocItemNext() == false)
                if(CurrentDocItem.CurrentPageIndex < (CurrentDocItem.Pages.Count - 1))
                    CurrentDocItem.CurrentPageIndex = CurrentDocItem.Pages.Count - 1;
            DocChanged(false);
        }

        #endregion

        /// <summary>
        /// The preview's page-range link and the batch button open the same range dialog, with the
        /// second argument false or true. Texts are rebuilt only when the dialog reports a change.
        /// </summary>
        private void OnLinkPageRange(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if(ShowPageRange(this, false, false))
            {
                DocChanged(true);
            }
        }

        private void OnButtonBatch_Click(object sender, EventArgs e)
        {
            if(ShowPageRange(this, true, false))
            {
                DocChanged(true);
            }
        }

        private void baseForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// All six text boxes share this handler, so the insert buttons target whichever of them
        /// was entered last.
        /// </summary>
        private void OnTxtBoxEnter(object pSender, EventArgs pArgs)
        {
            if(pSender is TextBox)
                m_oCurrentTextBoxHeaderFooter = pSender as TextBox;
        }

        /// <summary>
        /// Prevent Update the control on every heading inputs.
        /// </summary>
        private void controlValsChanged()
        {
            // Stop followed by Start restarts the 250 ms interval. Three keys typed 100 ms apart
            // give a single tick 250 ms after the last one.
            timerControlChange.Stop();
            timerControlChange.Start();
        }

        /// <summary>
        /// Update the control after X millisecond after finish the stroke.
        /// </summary>
        private void Timer_controlChanged_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes each burst of edits produce exactly one rebuild.
            timerControlChange.Stop();
            DocChanged(true);
        }
        
        /// <summary>
        /// Resolves the current item's templates for the previewed page, then refreshes the
        /// controls. Edits pass true and navigation passes false as RefreshText's pErrorOK. With no
        /// document, item or chosen pages, only the display is refreshed.
        /// </summary>
        private void DocChanged(bool pErrorOK)
        {
            
            if(CurrentDocItem != null && m_oManager != null && m_oManager.CurrentItem != null && CurrentDocItem.Pages.Count > 0)
            {
                List<int> pChosenPages = CurrentDocItem.Pages;
                int pCurrentDocPageIndex = CurrentDocItem.CurrentPageIndex;
                Page pCurrPage = CurrentDocItem.Document.DocCatalog.Pages[pChosenPages[pCurrentDocPageIndex]];

                // Numbering spans the chosen range. For chosen pages {0, 3} at index 1, nPage is 4
                // and count is 4. curMergeStart adds the chosen pages of earlier documents: index
                // 2 after documents with 3 and 5 chosen pages gives 10.
                int nPage = pChosenPages[pCurrentDocPageIndex] - pChosenPages[0] + 1;
                int count = pChosenPages[pChosenPages.Count - 1] - pChosenPages[0] + 1;
                int curMergeStart = pCurrentDocPageIndex + GetTotalPagesBeforeIndex();
                m_oManager.CurrentItem.RefreshText(CurrentDocItem.Document, pCurrPage, pErrorOK, nPage, count, curMergeStart);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Get the total page before current file.
        /// </summary>
        /// <returns>An integer of total page before this file.</returns>
        private int GetTotalPagesBeforeIndex()
        {
            // Counts chosen pages, not document pages, for the documents before DocItemIndex. It
            // is 0 for the first document.
            int nPages = 0;

            for(int x = 0; x < DocItemIndex; x++)
                nPages += DocItemList[x].Pages.Count;

            return nPages;
        }

        private void OnDeletePagesClick(object pSender, EventArgs pArgs)
        {
            // Deleting needs confirmation through a dialog that can be silenced under its own key.
            // After the removal run, the preview is redrawn.
            if(Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.TransDescHeaderFooterDelete, "HeaderFooterMuiltiDeleteMsg") == DialogResult.OK)
            {
                applyToDocuments(true);
                headerFooterPreview.RefreshPreview();
            }
        }

        /// <summary>
        /// Fit-content has no handler that writes to the item. RefreshDisplay copies the checkbox
        /// into both the item and the preview.
        /// </summary>
        private void OnCheckFitContentChanged(object pSender, EventArgs pArgs)
        {
            RefreshDisplay();
        }
    }
}
#endregion
