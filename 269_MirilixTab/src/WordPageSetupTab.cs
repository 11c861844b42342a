/*
 * Provides a page setup settings tab that shows and edits margins, gutter position, paper size and
 * orientation, drawing colour and scaling for the values held in PageSetup, a key/value store
 * addressed by the string keys below. LoadSettings fetches the media list and page setup choices
 * and selects the page setup combo entry from USE_PAGE_SETUP. HandleSettings then copies every
 * stored value into the controls, and ProcessSettings enables or disables them. Event handlers
 * refresh the margin and paper size areas as the user changes them. SaveSettings, reached through
 * OnOk or the save global button, validates the custom size and margins and writes the control
 * states back, with sizes stored in points and custom sizes typed in inches. The flag
 * m_bDisableComboBoxSelect must be set around any code that selects a page setup entry without
 * wanting the selection handler to run.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.GUI;

#endregion

namespace Mirilix.Tab
{
    /// <summary>
    /// Derives from PageSetupBase and uses inherited members such as PageSetup, DataUpdater,
    /// m_oPlugin, GlobalIsWritable and the helpers HandleOnOk, HandleOnCancel,
    /// HandlePageSetupSelection and LoadPageSetups.
    /// </summary>
    public class WordPageSetupTab : PageSetupBase
    {
        #region INI

        /// <summary>
        /// Keys into the PageSetup store; LoadSettings and HandleSettings read them and
        /// SaveSettings writes them, so renaming one changes which stored value the tab uses.
        /// </summary>
        private const string
            USE_PAGE_SETUP = "UsePageSetup",
            PAPER_MARGIN_TOP = "PaperMarginTop",
            PAPER_MARGIN_BOTTOM = "PaperMarginBottom",
            PAPER_MARGIN_LEFT = "PaperMarginLeft",
            PAPER_MARGIN_RIGHT = "PaperMarginRight",
            USE_STANDARD_MARGINS = "UseStandardMargins",
            PAPER_GUTTER = "PaperGutter",
            PAPER_GUTTER_POSITION = "PaperGutterPosition",
            PAGE_ORIENTATION = "PageOrientation",
            MEDIAS = "Medias",
            PLOT_SIZE_TYPE = "PlotSizeType",
            MEDIA_NAME = "MediaName",
            PAPER_WIDTH = "PaperWidth",
            PAPER_HEIGHT = "PaperHeight",
            DRAWING_COLOR = "DrawingColor",
            UNITS = "Units",
            PAPER_SCALE_TYPE = "PaperScaleType",
            NATIVE_UNIT = "NativeUnit";

        #endregion

        #region Constants

        /// <summary>
        /// Sizes are stored in points, 72 to the inch, so a custom width of 8.5 inches is saved as
        /// 612 and shown again as 612 / 72 = 8.5.
        /// </summary>
        private const double INCHES_TO_POINTS = 72.0, MM_TO_POINTS = 2.8346456692913384408323287768523;

        /// <summary>
        /// Roughly 1 / 25.4, used to turn millimetre media sizes into inches; 210 mm becomes about
        /// 8.27 inches.
        /// </summary>
        private const double MM_TO_INCHES = 0.0393701;

        private const string INCHES_UNIT = "\"",
            MM_UNIT = " mm";

        /// <summary>
        /// Media whose Width or Height is above this value are left out of the paper size list when
        /// the plugin's runtime type is named OutlookPlugin.
        /// </summary>
        private const double MAX_OUTLOOK_SIZE = 22.0;

        #endregion

        #region UI Members

        private Label labelPageSetup;
        private ComboBox comboBoxPageSetup;
        private GroupBox groupBoxPaperMargins;
        private Label labelTop;
        private Label labelBottom;
        private Label labelLeft;
        private Label labelRight;
        private Label labelGutter;
        private Label labelGutterPosition;
        private ComboBox comboBoxGutter;
        private CheckBox checkBoxUseStandardMargins;
        private GroupBox groupBoxDrawingColor;
        private RadioButton radioButtonAutomatic;
        private RadioButton radioButtonColorGrayScale;
        private RadioButton radioButtonBlackAndWhite;
        private GroupBox groupBoxPaperSize;
        private Label labelWidth;
        private Label labelHeight;
        private ComboBox comboBoxPaperSize;
        private RadioButton radioButtonPortrait;
        private RadioButton radioButtonLandscape;
        /// <summary>
        /// Filled from the MEDIAS entry in LoadSettings and walked by HandleSettings to build the
        /// paper size list, so it has to be set before HandleSettings runs.
        /// </summary>
        private List<Media> m_oMediaList;
        private GroupBox groupBoxMiscSettings;
        private RadioButton radioButtonScaleToFit;
        private RadioButton radioButtonAdjustContent;
        private UnitHandlingUpDown unitHandlingUpDownTop;
        private UnitHandlingUpDown unitHandlingUpDownBottom;
        private UnitHandlingUpDown unitHandlingUpDownLeft;
        private UnitHandlingUpDown unitHandlingUpDownRight;
        private UnitHandlingUpDown unitHandlingUpDownGutter;
        private Label labelWidthInches;
        private Label labelHeightInches;
        private Panel panelGraphic;
        private PictureBox pictureBoxGraphic;
        private TextBox textBoxWidth;
        private TextBox textBoxHeight;
        private Button buttonManage;

        #endregion

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Misc Members

        /// <summary>
        /// While true, comboBoxPageSetup_SelectedIndexChanged returns at once, so selections made
        /// by code do not run HandlePageSetupSelection.
        /// </summary>
        private bool m_bDisableComboBoxSelect;

        #endregion

        #region Buttons

        private Button buttonSaveGlobal;

        #endregion

        #region Constructors

        public WordPageSetupTab()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // LocalizeTextContent overwrites combo items by index, so it must follow
            // InitializeComponent, which creates the three placeholder items in each of
            // comboBoxGutter and comboBoxPageSetup.
            LocalizeTextContent();

            // Init may later set m_iHelpContextID to 24 when the host application name contains
            // Outlook.
            HelpContextID = 23;
            m_bDisableComboBoxSelect = false;
            // With this true, ProcessSettings enables the tab and the manage button when a global
            // page setup entry is selected.
            GlobalIsWritable = true;

            // LoadSettings sizes the picture box from this image's aspect ratio, so the image must
            // be set before LoadSettings runs.
            pictureBoxGraphic.Image = (System.Drawing.Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
        }

        /// <summary>
        /// Replaces designer text with translated strings; the combo boxes keep their item count
        /// and only the text at indices 0 to 2 changes.
        /// </summary>
        private void LocalizeTextContent()
        {
            Caption = CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;

            // update values from resx
            comboBoxGutter.Items[0] = CoreLoc.Translated.ComboBoxGutterItems;
            comboBoxGutter.Items[1] = CoreLoc.Translated.ComboBoxGutterItems1;
            comboBoxGutter.Items[2] = CoreLoc.Translated.ComboBoxGutterItems2;
            comboBoxPageSetup.Items[0] = CoreLoc.Translated.ComboBoxPageSetupItems_WordPageSetupTab;
            labelGutter.Text = CoreLoc.Translated.LabelGutter;
            labelGutterPosition.Text = CoreLoc.Translated.LabelGutterPosition;
            radioButtonAdjustContent.Text = CoreLoc.Translated.RadioButtonAdjustContent;
            radioButtonScaleToFit.Text = CoreLoc.Translated.RadioButtonScaleToFit;
            unitHandlingUpDownBottom.Text = CoreLoc.Translated.UnitHandlingUpDownTop;
            unitHandlingUpDownGutter.Text = CoreLoc.Translated.UnitHandlingUpDownTop;
            unitHandlingUpDownLeft.Text = CoreLoc.Translated.UnitHandlingUpDownTop;
            unitHandlingUpDownRight.Text = CoreLoc.Translated.UnitHandlingUpDownTop;
            unitHandlingUpDownTop.Text = CoreLoc.Translated.UnitHandlingUpDownTop;
            buttonManage.Text = CoreLoc.Translated.ButtonManage;
            buttonSaveGlobal.Text = CoreLoc.Translated.ButtonSaveGlobal;
            checkBoxUseStandardMargins.Text = CoreLoc.Translated.CheckBoxUseStandardMargins;
            comboBoxPageSetup.Items[1] = CoreLoc.Translated.STR_CUSTOM;
            comboBoxPageSetup.Items[2] = CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;
            groupBoxDrawingColor.Text = CoreLoc.Translated.GroupBoxColorSettings;
            groupBoxMiscSettings.Text = CoreLoc.Translated.GroupBoxMiscSettings;
            groupBoxPaperMargins.Text = CoreLoc.Translated.GroupBoxPaperMargins;
            groupBoxPaperSize.Text = CoreLoc.Translated.GroupBoxPaperSize;
            labelBottom.Text = CoreLoc.Translated.LabelBottom;
            labelHeight.Text = CoreLoc.Translated.Height;
            labelHeightInches.Text = CoreLoc.Translated.StrInches;
            labelLeft.Text = CoreLoc.Translated.LabelLeft;
            labelPageSetup.Text = CoreLoc.Translated.LabelPageSetupSelect;
            labelRight.Text = CoreLoc.Translated.LabelRight;
            labelTop.Text = CoreLoc.Translated.LabelTop;
            labelWidth.Text = CoreLoc.Translated.Width;
            labelWidthInches.Text = CoreLoc.Translated.StrInches;
            radioButtonAutomatic.Text = CoreLoc.Translated.RadioButtonAutomatic;
            radioButtonBlackAndWhite.Text = CoreLoc.Translated.RadioButtonBlackAndWhite;
            radioButtonColorGrayScale.Text = CoreLoc.Translated.RadioButtonColorGrayScale;
            radioButtonLandscape.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
            radioButtonPortrait.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
        }

        #endregion

        #region Overrides

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();

            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager( typeof( WordPageSetupTab ) );
            comboBoxPageSetup = new System.Windows.Forms.ComboBox();
            labelPageSetup = new System.Windows.Forms.Label();
            groupBoxPaperMargins = new System.Windows.Forms.GroupBox();
            unitHandlingUpDownGutter = new UnitHandlingUpDown();
            unitHandlingUpDownRight = new UnitHandlingUpDown();
            unitHandlingUpDownLeft = new UnitHandlingUpDown();
            unitHandlingUpDownBottom = new UnitHandlingUpDown();
            unitHandlingUpDownTop = new UnitHandlingUpDown();
            comboBoxGutter = new System.Windows.Forms.ComboBox();
            labelGutterPosition = new System.Windows.Forms.Label();
            labelGutter = new System.Windows.Forms.Label();
            checkBoxUseStandardMargins = new System.Windows.Forms.CheckBox();
            labelRight = new System.Windows.Forms.Label();
            labelLeft = new System.Windows.Forms.Label();
            labelBottom = new System.Windows.Forms.Label();
            labelTop = new System.Windows.Forms.Label();
            groupBoxDrawingColor = new System.Windows.Forms.GroupBox();
            radioButtonBlackAndWhite = new System.Windows.Forms.RadioButton();
            radioButtonColorGrayScale = new System.Windows.Forms.RadioButton();
            radioButtonAutomatic = new System.Windows.Forms.RadioButton();
            groupBoxPaperSize = new System.Windows.Forms.GroupBox();
            textBoxHeight = new System.Windows.Forms.TextBox();
            textBoxWidth = new System.Windows.Forms.TextBox();
            labelHeightInches = new System.Windows.Forms.Label();
            labelWidthInches = new System.Windows.Forms.Label();
            radioButtonLandscape = new System.Windows.Forms.RadioButton();
            radioButtonPortrait = new System.Windows.Forms.RadioButton();
            labelHeight = new System.Windows.Forms.Label();
            labelWidth = new System.Windows.Forms.Label();
            comboBoxPaperSize = new System.Windows.Forms.ComboBox();
            groupBoxMiscSettings = new System.Windows.Forms.GroupBox();
            radioButtonAdjustContent = new System.Windows.Forms.RadioButton();
            radioButtonScaleToFit = new System.Windows.Forms.RadioButton();
            panelGraphic = new System.Windows.Forms.Panel();
            pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            buttonManage = new System.Windows.Forms.Button();
            buttonSaveGlobal = new System.Windows.Forms.Button();
            groupBoxPaperMargins.SuspendLayout();
            groupBoxDrawingColor.SuspendLayout();
            groupBoxPaperSize.SuspendLayout();
            groupBoxMiscSettings.SuspendLayout();
            panelGraphic.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( pictureBoxGraphic ) ).BeginInit();
            SuspendLayout();
            //
            // comboBoxPageSetup
            //
            comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxPageSetup.Items.AddRange( new object[]
            {
                "comboBoxPageSetup.Items", "comboBoxPageSetup.Items1", "comboBoxPageSetup.Items2"
            } );
            resources.ApplyResources( comboBoxPageSetup, "comboBoxPageSetup" );
            comboBoxPageSetup.Name = "comboBoxPageSetup";
            comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler( comboBoxPageSetup_SelectedIndexChanged );
            //
            // labelPageSetup
            //
            resources.ApplyResources( labelPageSetup, "labelPageSetup" );
            labelPageSetup.Name = "labelPageSetup";
            //
            // groupBoxPaperMargins
            //
            groupBoxPaperMargins.Controls.Add( unitHandlingUpDownGutter );
            groupBoxPaperMargins.Controls.Add( unitHandlingUpDownRight );
            groupBoxPaperMargins.Controls.Add( unitHandlingUpDownLeft );
            groupBoxPaperMargins.Controls.Add( unitHandlingUpDownBottom );
            groupBoxPaperMargins.Controls.Add( unitHandlingUpDownTop );
            groupBoxPaperMargins.Controls.Add( comboBoxGutter );
            groupBoxPaperMargins.Controls.Add( labelGutterPosition );
            groupBoxPaperMargins.Controls.Add( labelGutter );
            groupBoxPaperMargins.Controls.Add( checkBoxUseStandardMargins );
            groupBoxPaperMargins.Controls.Add( labelRight );
            groupBoxPaperMargins.Controls.Add( labelLeft );
            groupBoxPaperMargins.Controls.Add( labelBottom );
            groupBoxPaperMargins.Controls.Add( labelTop );
            resources.ApplyResources( groupBoxPaperMargins, "groupBoxPaperMargins" );
            groupBoxPaperMargins.Name = "groupBoxPaperMargins";
            groupBoxPaperMargins.TabStop = false;
            //
            // unitHandlingUpDownGutter
            //
            unitHandlingUpDownGutter.InternalValue = 0D;
            resources.ApplyResources( unitHandlingUpDownGutter, "unitHandlingUpDownGutter" );
            unitHandlingUpDownGutter.Name = "unitHandlingUpDownGutter";
            unitHandlingUpDownGutter.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
            unitHandlingUpDownGutter.Enter += new System.EventHandler( unitHandlingUpDownGutter_Enter );
            //
            // unitHandlingUpDownRight
            //
            unitHandlingUpDownRight.InternalValue = 0D;
            resources.ApplyResources( unitHandlingUpDownRight, "unitHandlingUpDownRight" );
            unitHandlingUpDownRight.Name = "unitHandlingUpDownRight";
            unitHandlingUpDownRight.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
            unitHandlingUpDownRight.Enter += new System.EventHandler( unitHandlingUpDownRight_Enter );
            //
            // unitHandlingUpDownLeft
            //
            unitHandlingUpDownLeft.InternalValue = 0D;
            resources.ApplyResources( unitHandlingUpDownLeft, "unitHandlingUpDownLeft" );
            unitHandlingUpDownLeft.Name = "unitHandlingUpDownLeft";
            unitHandlingUpDownLeft.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
            unitHandlingUpDownLeft.Enter += new System.EventHandler( unitHandlingUpDownLeft_Enter );
            //
            // unitHandlingUpDownBottom
            //
            unitHandlingUpDownBottom.InternalValue = 0D;
            resources.ApplyResources( unitHandlingUpDownBottom, "unitHandlingUpDownBottom" );
            unitHandlingUpDownBottom.Name = "unitHandlingUpDownBottom";
            unitHandlingUpDownBottom.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
            unitHandlingUpDownBottom.Enter += new System.EventHandler( unitHandlingUpDownBottom_Enter );
            //
            // unitHandlingUpDownTop
            //
            unitHandlingUpDownTop.InternalValue = 0D;
            resources.ApplyResources( unitHandlingUpDownTop, "unitHandlingUpDownTop" );
            unitHandlingUpDownTop.Name = "unitHandlingUpDownTop";
            unitHandlingUpDownTop.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
            unitHandlingUpDownTop.Enter += new System.EventHandler( unitHandlingUpDownTop_Enter );
            //
            // comboBoxGutter
            //
            comboBoxGutter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxGutter.Items.AddRange( new object[]
            {
                "comboBoxGutter.Items", "comboBoxGutter.Items1", "comboBoxGutter.Items2"
            } );
            resources.ApplyResources( comboBoxGutter, "comboBoxGutter" );
            comboBoxGutter.Name = "comboBoxGutter";
            //
            // labelGutterPosition
            //
            resources.ApplyResources( labelGutterPosition, "labelGutterPosition" );
            labelGutterPosition.Name = "labelGutterPosition";
            //
            // labelGutter
            //
            resources.ApplyResources( labelGutter, "labelGutter" );
            labelGutter.Name = "labelGutter";
            //
            // checkBoxUseStandardMargins
            //
            resources.ApplyResources( checkBoxUseStandardMargins, "checkBoxUseStandardMargins" );
            checkBoxUseStandardMargins.Name = "checkBoxUseStandardMargins";
            checkBoxUseStandardMargins.ThreeState = false;
            checkBoxUseStandardMargins.CheckedChanged +=
                new System.EventHandler( checkBoxUseStandardMargins_CheckedChanged );
            //
            // labelRight
            //
            resources.ApplyResources( labelRight, "labelRight" );
            labelRight.Name = "labelRight";
            //
            // labelLeft
            //
            resources.ApplyResources( labelLeft, "labelLeft" );
            labelLeft.Name = "labelLeft";
            //
            // labelBottom
            //
            resources.ApplyResources( labelBottom, "labelBottom" );
            labelBottom.Name = "labelBottom";
            //
            // labelTop
            //
            resources.ApplyResources( labelTop, "labelTop" );
            labelTop.Name = "labelTop";
            //
            // groupBoxDrawingColor
            //
            groupBoxDrawingColor.Controls.Add( radioButtonBlackAndWhite );
            groupBoxDrawingColor.Controls.Add( radioButtonColorGrayScale );
            groupBoxDrawingColor.Controls.Add( radioButtonAutomatic );
            resources.ApplyResources( groupBoxDrawingColor, "groupBoxDrawingColor" );
            groupBoxDrawingColor.Name = "groupBoxDrawingColor";
            groupBoxDrawingColor.TabStop = false;
            //
            // radioButtonBlackAndWhite
            //
            resources.ApplyResources( radioButtonBlackAndWhite, "radioButtonBlackAndWhite" );
            radioButtonBlackAndWhite.Name = "radioButtonBlackAndWhite";
            //
            // radioButtonColorGrayScale
            //
            resources.ApplyResources( radioButtonColorGrayScale, "radioButtonColorGrayScale" );
            radioButtonColorGrayScale.Name = "radioButtonColorGrayScale";
            //
            // radioButtonAutomatic
            //
            resources.ApplyResources( radioButtonAutomatic, "radioButtonAutomatic" );
            radioButtonAutomatic.Name = "radioButtonAutomatic";
            //
            // groupBoxPaperSize
            //
            groupBoxPaperSize.Controls.Add( textBoxHeight );
            groupBoxPaperSize.Controls.Add( textBoxWidth );
            groupBoxPaperSize.Controls.Add( labelHeightInches );
            groupBoxPaperSize.Controls.Add( labelWidthInches );
            groupBoxPaperSize.Controls.Add( radioButtonLandscape );
            groupBoxPaperSize.Controls.Add( radioButtonPortrait );
            groupBoxPaperSize.Controls.Add( labelHeight );
            groupBoxPaperSize.Controls.Add( labelWidth );
            groupBoxPaperSize.Controls.Add( comboBoxPaperSize );
            resources.ApplyResources( groupBoxPaperSize, "groupBoxPaperSize" );
            groupBoxPaperSize.Name = "groupBoxPaperSize";
            groupBoxPaperSize.TabStop = false;
            //
            // textBoxHeight
            //
            resources.ApplyResources( textBoxHeight, "textBoxHeight" );
            textBoxHeight.Name = "textBoxHeight";
            //
            // textBoxWidth
            //
            resources.ApplyResources( textBoxWidth, "textBoxWidth" );
            textBoxWidth.Name = "textBoxWidth";
            //
            // labelHeightInches
            //
            resources.ApplyResources( labelHeightInches, "labelHeightInches" );
            labelHeightInches.Name = "labelHeightInches";
            //
            // labelWidthInches
            //
            resources.ApplyResources( labelWidthInches, "labelWidthInches" );
            labelWidthInches.Name = "labelWidthInches";
            //
            // radioButtonLandscape
            //
            resources.ApplyResources( radioButtonLandscape, "radioButtonLandscape" );
            radioButtonLandscape.Name = "radioButtonLandscape";
            //
            // radioButtonPortrait
            //
            resources.ApplyResources( radioButtonPortrait, "radioButtonPortrait" );
            radioButtonPortrait.Name = "radioButtonPortrait";
            //
            // labelHeight
            //
            resources.ApplyResources( labelHeight, "labelHeight" );
            labelHeight.Name = "labelHeight";
            //
            // labelWidth
            //
            resources.ApplyResources( labelWidth, "labelWidth" );
            labelWidth.Name = "labelWidth";
            //
            // comboBoxPaperSize
            //
            comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources( comboBoxPaperSize, "comboBoxPaperSize" );
            comboBoxPaperSize.Name = "comboBoxPaperSize";
            comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler( comboBoxPaperSize_SelectedIndexChanged );
            //
            // groupBoxMiscSettings
            //
            groupBoxMiscSettings.Controls.Add( radioButtonAdjustContent );
            groupBoxMiscSettings.Controls.Add( radioButtonScaleToFit );
            resources.ApplyResources( groupBoxMiscSettings, "groupBoxMiscSettings" );
            groupBoxMiscSettings.Name = "groupBoxMiscSettings";
            groupBoxMiscSettings.TabStop = false;
            //
            // radioButtonAdjustContent
            //
            resources.ApplyResources( radioButtonAdjustContent, "radioButtonAdjustContent" );
            radioButtonAdjustContent.Name = "radioButtonAdjustContent";
            //
            // radioButtonScaleToFit
            //
            resources.ApplyResources( radioButtonScaleToFit, "radioButtonScaleToFit" );
            radioButtonScaleToFit.Name = "radioButtonScaleToFit";
            //
            // panelGraphic
            //
            panelGraphic.BackColor = System.Drawing.Color.White;
            panelGraphic.Controls.Add( pictureBoxGraphic );
            panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources( panelGraphic, "panelGraphic" );
            panelGraphic.Name = "panelGraphic";
            panelGraphic.Click += new System.EventHandler( panelGraphic_Click );
            //
            // pictureBoxGraphic
            //
            resources.ApplyResources( pictureBoxGraphic, "pictureBoxGraphic" );
            pictureBoxGraphic.Name = "pictureBoxGraphic";
            pictureBoxGraphic.TabStop = false;
            pictureBoxGraphic.Click += new System.EventHandler( panelGraphic_Click );
            //
            // buttonManage
            //
            resources.ApplyResources( buttonManage, "buttonManage" );
            buttonManage.Name = "buttonManage";
            buttonManage.Click += new System.EventHandler( buttonManage_Click );
            //
            // buttonSaveGlobal
            //
            resources.ApplyResources( buttonSaveGlobal, "buttonSaveGlobal" );
            buttonSaveGlobal.Name = "buttonSaveGlobal";
            buttonSaveGlobal.UseVisualStyleBackColor = true;
            buttonSaveGlobal.Click += new System.EventHandler( buttonSaveGlobal_Click );
            //
            // WordPageSetupTab
            //
            resources.ApplyResources( this, "$this" );
            Controls.Add( buttonSaveGlobal );
            Controls.Add( buttonManage );
            Controls.Add( panelGraphic );
            Controls.Add( groupBoxMiscSettings );
            Controls.Add( groupBoxPaperSize );
            Controls.Add( groupBoxDrawingColor );
            Controls.Add( groupBoxPaperMargins );
            Controls.Add( labelPageSetup );
            Controls.Add( comboBoxPageSetup );
            Name = "WordPageSetupTab";
            groupBoxPaperMargins.ResumeLayout( false );
            groupBoxDrawingColor.ResumeLayout( false );
            groupBoxPaperSize.ResumeLayout( false );
            groupBoxPaperSize.PerformLayout();
            groupBoxMiscSettings.ResumeLayout( false );
            panelGraphic.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( pictureBoxGraphic ) ).EndInit();
            ResumeLayout( false );
        }

        #endregion

        public override void LoadSettings()
        {
            // Keeps the logo's aspect ratio: a 400 by 100 image gives a ratio of 0.25, so a 200
            // pixel wide box becomes 50 pixels high.
            float ratio = (float)pictureBoxGraphic.Image.Height / pictureBoxGraphic.Image.Width;
            pictureBoxGraphic.Height = (int)( pictureBoxGraphic.Width * ratio );
            // Without a page setup store nothing else is loaded and the controls keep their
            // designer values.
            if( PageSetup == null )
                return;

            // Media list
            m_oMediaList = (List<Media>)PageSetup.Get( MEDIAS );

            // LOAD PAGE SETUPS
            LoadPageSetups();

            // Units
            UnitHandlingUpDown.UnitHandlingEnum eUnit = (UnitHandlingUpDown.UnitHandlingEnum)PageSetup.GetInt( NATIVE_UNIT );
            // NATIVE_UNIT is cast directly to the up/down unit enum, and all five margin controls
            // share that unit.
            unitHandlingUpDownTop.Unit = eUnit;
            unitHandlingUpDownBottom.Unit = eUnit;
            unitHandlingUpDownLeft.Unit = eUnit;
            unitHandlingUpDownRight.Unit = eUnit;
            unitHandlingUpDownGutter.Unit = eUnit;

            // Indicates to the combo box selection handler whether the callback should be disabled
            m_bDisableComboBoxSelect = true;

            // Care of the Page Setup combo box index
            if( PageSetup.IsNeutral( USE_PAGE_SETUP ) )
            {
                // No entry selected is what ProcessSettings treats as a disabled tab.
                comboBoxPageSetup.SelectedIndex = -1;
            }
            else
            {
                // Stored values map 0 to the default entry, 1 to custom and 2 to one of the global
                // entries from index 2 on; any other value leaves the selection as it was.
                switch( PageSetup.GetInt( USE_PAGE_SETUP ) )
                {
                case 0:
                    // Default
                    comboBoxPageSetup.SelectedIndex = 0;
                    break;
                case 1:
                    // Custom
                    comboBoxPageSetup.SelectedIndex = 1;
                    break;
                case 2:
                    // Global
                    bool bFound = false;
                    // Global entries are matched by Name against GlobalPageSetupSelected, scanning
                    // from index 2 because indices 0 and 1 are the default and custom entries; if
                    // none matches, the default entry is chosen.
                    string sMatchByName = PageSetup.GetString( "GlobalPageSetupSelected" );
                    for( int i = 2; i < comboBoxPageSetup.Items.Count; i++ )
                    {
                        if( ( (PageSetupListItem)comboBoxPageSetup.Items[i] ).Name == sMatchByName )
                        {
                            comboBoxPageSetup.SelectedIndex = i;
                            bFound = true;
                            break;
                        }
                    }

                    //If no corresponding global pagesetup found, use default
                    if( !bFound )
                        comboBoxPageSetup.SelectedIndex = 0;
                    break;
                }
            }
            // Cleared before HandleSettings so later user changes to the combo run the selection
            // handler again.
            m_bDisableComboBoxSelect = false;

            // Initialize fields
            HandleSettings();
        }

        /// <summary>
        /// Wraps the inherited LoadPageSetups; any exception is discarded and the combo keeps
        /// whatever items it had.
        /// </summary>
        private void LoadPageSetups()
        {
            try
            {
                LoadPageSetups( comboBoxPageSetup, buttonManage );
            }
            catch( Exception ) { }
        }

        /// <summary>
        /// A neutral key blanks the up/down by setting SelectedIndex to -1; otherwise its
        /// InternalValue gets the stored double.
        /// </summary>
        private static void UpdateUpDown( UnitHandlingUpDown upDown, IDataHash data, string key )
        {
            if( data.IsNeutral( key ) )
            {
                upDown.SelectedIndex = -1;
            }
            else
            {
                upDown.InternalValue = data.GetDouble( key );
            }
        }

        /// <summary>
        ///     Initializes all UI elements with respect to the current global page setup.
        /// </summary>
        private void HandleSettings()
        {
            // Check 'use standard margins' checkbox
            ControlUtilities.UpdateCheckbox( checkBoxUseStandardMargins, PageSetup, USE_STANDARD_MARGINS );

            // Populate the paper margin up/downs
            UpdateUpDown( unitHandlingUpDownTop, PageSetup, PAPER_MARGIN_TOP );
            UpdateUpDown( unitHandlingUpDownBottom, PageSetup, PAPER_MARGIN_BOTTOM );
            UpdateUpDown( unitHandlingUpDownLeft, PageSetup, PAPER_MARGIN_LEFT );
            UpdateUpDown( unitHandlingUpDownRight, PageSetup, PAPER_MARGIN_RIGHT );
            UpdateUpDown( unitHandlingUpDownGutter, PageSetup, PAPER_GUTTER );

            // Paper Gutter
            if( PageSetup.IsNeutral( PAPER_GUTTER_POSITION ) )
                comboBoxGutter.SelectedIndex = -1;
            else
            {
                // Gutter position is stored as text: "Right" selects index 1, "Top" index 2, and
                // "Left" or any other text index 0.
                switch( PageSetup.GetString( PAPER_GUTTER_POSITION ) )
                {
                case "Right":
                    comboBoxGutter.SelectedIndex = 1;
                    break;
                case "Top":
                    comboBoxGutter.SelectedIndex = 2;
                    break;
                case "Left":
                default:
                    comboBoxGutter.SelectedIndex = 0;
                    break;
                }
            }

            // Drawing Color
            if( PageSetup.IsNeutral( DRAWING_COLOR ) )
            {
                // A neutral drawing colour unchecks all three radios; SaveSettings then writes -1
                // unless the user picks one.
                radioButtonAutomatic.Checked = false;
                radioButtonColorGrayScale.Checked = false;
                radioButtonBlackAndWhite.Checked = false;
            }
            else
            {
                // Values 1, 2 and 3 select Automatic, Color/Grayscale and Black and White; any
                // other number falls back to Automatic.
                switch( PageSetup.GetInt( DRAWING_COLOR ) )
                {
                case 1:
                    radioButtonAutomatic.Checked = true;
                    break;
                case 2:
                    radioButtonColorGrayScale.Checked = true;
                    break;
                case 3:
                    radioButtonBlackAndWhite.Checked = true;
                    break;
                default:
                    radioButtonAutomatic.Checked = true;
                    break;
                }
            }

            // Rebuilt on each call: index 0 is Default, index 1 is Custom, and from index 2 on
            // come Media objects, which HandleSettings, SaveSettings and ProcessPaperSize cast by
            // index.
            comboBoxPaperSize.Items.Clear();

            // populate paper size combo _box
            comboBoxPaperSize.Items.Add( Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword( "Default" ) );
            comboBoxPaperSize.Items.Add( Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword( "Custom" ) );

            foreach( Media media in m_oMediaList )
            {
                // The host is recognised by the runtime type name of m_oPlugin.
                if( m_oPlugin.GetType().Name == "OutlookPlugin" )
                {
                    if( media.Height > MAX_OUTLOOK_SIZE || media.Width > MAX_OUTLOOK_SIZE )
                        continue;
                } // if outlook plugin
                // Media with Display false never appear, so a stored media name for them finds no
                // match below.
                if( media.Display )
                    comboBoxPaperSize.Items.Add( media );
            }

            //PAPER SIZE
            if( PageSetup.IsNeutral( PLOT_SIZE_TYPE ) || PageSetup.IsNeutral( MEDIA_NAME ) )
            {
                comboBoxPaperSize.SelectedIndex = -1;
                if( PageSetup.IsNeutral( PAGE_ORIENTATION ) )
                {
                    radioButtonLandscape.Checked = false;
                    radioButtonPortrait.Checked = false;
                }

                ControlUtilities.UpdateTextbox( textBoxHeight, PageSetup, PAPER_HEIGHT );
                ControlUtilities.UpdateTextbox( textBoxWidth, PageSetup, PAPER_WIDTH );
            }
            else
            {
                // PLOT_SIZE_TYPE 0 selects Default, 1 a named media and 2 Custom, matching the
                // nPaperType values that SaveSettings writes.
                switch( PageSetup.GetInt( PLOT_SIZE_TYPE ) )
                {
                case 0: //DEFAULT
                    comboBoxPaperSize.SelectedIndex = 0;
                    break;
                case 1: //PLOT_SIZE
                    // The media name is compared with MediaName of the Media items from index 2;
                    // if none matches, the check after the switch falls back to Default.
                    string sMediaName = PageSetup.GetString( MEDIA_NAME );
                    for( int i = 2; i < comboBoxPaperSize.Items.Count; i++ )
                    {
                        if( sMediaName == ( (Media)comboBoxPaperSize.Items[i] ).MediaName )
                        {
                            comboBoxPaperSize.SelectedIndex = i;
                            break;
                        }
                    }
                    // Orientation 1 means landscape, as ProcessPaperSize reads it and
                    // SaveSettings writes it.
                    if( PageSetup.GetInt( PAGE_ORIENTATION ) == 1 )
                        radioButtonLandscape.Checked = true;
                    else
                        radioButtonPortrait.Checked = true;

                    break;
                case 2: //CUSTOM
                    comboBoxPaperSize.SelectedIndex = 1;
                    // Stored points become inches, e.g. 612 / 72 = 8.5, and OnTextFormat formats
                    // each box after its text is set.
                    textBoxWidth.Text = ( PageSetup.GetDouble( PAPER_WIDTH ) / INCHES_TO_POINTS ).ToString();
                    m_oPlugin.OnTextFormat( textBoxWidth );
                    textBoxHeight.Text = ( PageSetup.GetDouble( PAPER_HEIGHT ) / INCHES_TO_POINTS ).ToString();
                    m_oPlugin.OnTextFormat( textBoxHeight );
                    break;
                } // switch type
            }

            //IF no paper size is selected any longer, set it to default
            if( comboBoxPaperSize.SelectedItem == null && !PageSetup.IsNeutral( PLOT_SIZE_TYPE ) )
                comboBoxPaperSize.SelectedItem = comboBoxPaperSize.Items[0];

            //MISC SETTINGS Scale Type
            if( PageSetup.IsNeutral( PAPER_SCALE_TYPE ) )
            {
                radioButtonScaleToFit.Checked = false;
                radioButtonAdjustContent.Checked = false;
            }
            else
            {
                // 0 checks Scale to Fit and 1 Adjust Content; other values leave both radios as
                // they were.
                switch( PageSetup.GetInt( PAPER_SCALE_TYPE ) )
                {
                case 0: //SCALE_TYPE_FIT
                    radioButtonScaleToFit.Checked = true;
                    break;
                case 1: //SCALE_TYPE_NONE
                    radioButtonAdjustContent.Checked = true;
                    break;
                } // switch scale type
            }

            // Initialize components
            ProcessSettings();

            // Set the state of the global edit button
            buttonSaveGlobal.Enabled = comboBoxPageSetup.SelectedIndex >= 2;
        }

        /// <summary>
        ///     Gathers all UI element states and writes them to the global page setup .xml
        /// </summary>
        public override void SaveSettings()
        {
            // Any exception while saving is discarded, and entries written before it stay in
            // place.
            try
            {
                // Page Setup Combobox
                switch( comboBoxPageSetup.SelectedIndex )
                {
                // The default entry writes only USE_PAGE_SETUP 0 and returns before any
                // validation.
                case 0:
                    PageSetup.Set( USE_PAGE_SETUP, ( 0 ) );

                    // NOTE: Don't save the rest, as it will just be overwritten
                    return;
                case 1:
                    PageSetup.Set( USE_PAGE_SETUP, ( 1 ) );
                    break;
                // With no entry selected (-1) USE_PAGE_SETUP is left unchanged but the remaining
                // values are still saved; a global entry stores 2 and its Name.
                default:
                    if( -1 != comboBoxPageSetup.SelectedIndex )
                    {
                        PageSetup.Set( USE_PAGE_SETUP, ( 2 ) );
                        PageSetup.Set( "GlobalPageSetupSelected",
                            ( (PageSetupListItem)comboBoxPageSetup.SelectedItem ).Name );
                    }

                    break;
                }

                // Set textbox focus to quit edit mode (to get updated value)
                m_oPlugin.OnTextFormat( textBoxHeight );
                m_oPlugin.OnTextFormat( textBoxWidth );

                //infos for paper size
                int nPaperType;
                // The paper combo index maps to the stored size type: -1 or 0 give 0 (default), 1
                // gives 2 (custom), and 2 or more give 1 (named media).
                if( comboBoxPaperSize.SelectedIndex == -1 )
                    nPaperType = 0; //PLOT_SIZE_DEFAULT
                else if( comboBoxPaperSize.SelectedIndex == 0 )
                    nPaperType = 0; //PLOT_SIZE_DEFAULT
                else if( comboBoxPaperSize.SelectedIndex == 1 )
                    nPaperType = 2; //PLOT_SIZE_CUSTOM
                else
                    nPaperType = 1; //PLOT_SIZE;

                if( nPaperType == 2 )
                {
                    double paperWidth;
                    double paperHeight;

                    // Empty or non-numeric text is reported the same way as an out-of-range size.
                    bool bParsed = Double.TryParse( textBoxWidth.Text, out paperWidth );
                    bParsed &= Double.TryParse( textBoxHeight.Text, out paperHeight );

                    // Custom sizes must lie between 1 and 129 inches on each side, so 0.5 or 130
                    // is refused; after the message the containing form's DialogResult is set to
                    // None so it does not close.
                    if( !bParsed || paperWidth < 1.0 || paperWidth > 129.0 ||
                        paperHeight < 1.0 || paperHeight > 129.0 )
                    {
                        PushbuttonPub.MsgBox( Handle, CoreLoc.Translated.PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE );
                        FindForm().DialogResult = DialogResult.None;
                        return;
                    }
                }

                // get values
                bool valid = true;
                // The & operator does not short-circuit, so UpdateText runs on all five up/downs
                // even after one fails, and any failure stops the save.
                valid &= unitHandlingUpDownTop.UpdateText();
                valid &= unitHandlingUpDownBottom.UpdateText();
                valid &= unitHandlingUpDownLeft.UpdateText();
                valid &= unitHandlingUpDownRight.UpdateText();
                valid &= unitHandlingUpDownGutter.UpdateText();

                if( !valid )
                {
                    PushbuttonPub.MsgBox( Handle, CoreLoc.Translated.WORD_PAGE_SETUP_INVALID_MARGINS );
                    FindForm().DialogResult = DialogResult.None;
                    return;
                }

                // The checkbox is stored as the string "1" or "0" through DataUpdater.
                DataUpdater.UpdateEntry( USE_STANDARD_MARGINS, checkBoxUseStandardMargins.Checked ? "1" : "0" );

                DataUpdater.UpdateEntry( PAPER_MARGIN_TOP, unitHandlingUpDownTop.InternalValue );
                DataUpdater.UpdateEntry( PAPER_MARGIN_BOTTOM, unitHandlingUpDownBottom.InternalValue );
                DataUpdater.UpdateEntry( PAPER_MARGIN_LEFT, unitHandlingUpDownLeft.InternalValue );
                DataUpdater.UpdateEntry( PAPER_MARGIN_RIGHT, unitHandlingUpDownRight.InternalValue );
                DataUpdater.UpdateEntry( PAPER_GUTTER, unitHandlingUpDownGutter.InternalValue );

                // With no gutter entry selected (-1), "Left" is written.
                string sValue = "Left";
                switch( comboBoxGutter.SelectedIndex )
                {
                case 0: //Left
                    sValue = "Left";
                    break;
                case 1: //Right
                    sValue = "Right";
                    break;
                case 2: //Top
                    sValue = "Top";
                    break;
                }

                // Gutter position goes straight into PageSetup rather than through DataUpdater.
                PageSetup.Set( PAPER_GUTTER_POSITION, sValue );

                // DRAWING COLOR
                // Colorspace stuff, should be int as follows:
                // Automatic           1
                // Color/Greyscale     2
                // Black&White         3
                int nDraweColor = -1;
                // If no radio is checked, -1 is stored, which HandleSettings later reads through
                // its default case as Automatic.
                if( radioButtonAutomatic.Checked )
                    nDraweColor = 1;
                if( radioButtonColorGrayScale.Checked )
                    nDraweColor = 2;
                if( radioButtonBlackAndWhite.Checked )
                    nDraweColor = 3;

                PageSetup.Set( DRAWING_COLOR, nDraweColor );

                // PAPER SIZE
                DataUpdater.UpdateEntry( PLOT_SIZE_TYPE, nPaperType );
                switch( nPaperType )
                {
                case 1: //PLOT_SIZE
                    // Media sizes are converted to inches and then points; an A4 entry of 210 by
                    // 297 mm gives about 8.27 by 11.69 inches, stored as about 595.3 by 841.9
                    // points whichever orientation is chosen.
                    Media mediaDefinition = (Media)comboBoxPaperSize.SelectedItem;
                    double width = ( (Media)comboBoxPaperSize.SelectedItem ).Width;
                    if( ( (Media)comboBoxPaperSize.SelectedItem ).Units == MediaUnits.Millimeters )
                        width *= MM_TO_INCHES;
                    double height = ( (Media)comboBoxPaperSize.SelectedItem ).Height;
                    if( ( (Media)comboBoxPaperSize.SelectedItem ).Units == MediaUnits.Millimeters )
                        height *= MM_TO_INCHES;
                    PageSetup.Set( MEDIA_NAME, mediaDefinition.MediaName );
                    PageSetup.Set( PAPER_HEIGHT, height * INCHES_TO_POINTS );
                    PageSetup.Set( PAPER_WIDTH, width * INCHES_TO_POINTS );
                    int nPageOrientation;
                    // Anything but Portrait is saved as landscape (1), including the case where
                    // neither radio is checked.
                    if( radioButtonPortrait.Checked )
                        nPageOrientation = 0; // portrait
                    else
                        nPageOrientation = 1; // landscape
                    PageSetup.Set( PAGE_ORIENTATION, nPageOrientation );

                    break;
                case 2: //PLOT_SIZE_CUSTOM
                    // The text boxes passed the range check above, so they parse here; 8.5 inches
                    // becomes 612 points.
                    double nPaperWidth = Double.Parse( textBoxWidth.Text ) * INCHES_TO_POINTS;
                    double nPaperHeight = Double.Parse( textBoxHeight.Text ) * INCHES_TO_POINTS;
                    PageSetup.Set( PAPER_WIDTH, nPaperWidth );
                    PageSetup.Set( PAPER_HEIGHT, nPaperHeight );
                    break;
                }

                //Paper Scale
                int nScaleType = -1;
                // With neither radio checked -1 is stored, which matches no case in
                // HandleSettings, so both radios then stay as they were.
                if( radioButtonScaleToFit.Checked )
                    nScaleType = 0; //SCALE_TYPE_FIT
                if( radioButtonAdjustContent.Checked )
                    nScaleType = 1; //SCALE_TYPE_NONE

                PageSetup.Set( PAPER_SCALE_TYPE, nScaleType );
                DataUpdater.UpdateEntry( PAPER_SCALE_TYPE, nScaleType );
            }
            catch( Exception )
            {
            }
        }

        /// <summary>
        ///     Uses the state of various preface UI elements to toggle the availability of components
        /// </summary>
        private void ProcessSettings()
        {
            try
            {
                // No selection or the default entry disables the tab, custom enables it, and a
                // global entry enables it only when GlobalIsWritable is true.
                bool bEnableTab = false;

                /////////////////////////////////////////
                // if page setup not default, enable  //
                /////////////////////////////////////////
                if( comboBoxPageSetup.SelectedIndex != -1 )
                {
                    switch( comboBoxPageSetup.SelectedIndex )
                    {
                    case 0:
                        bEnableTab = false;
                        break;
                    case 1:
                        bEnableTab = true;
                        break;
                    default:
                        bEnableTab = GlobalIsWritable;
                        break;
                    }
                }

                // Enable/Disable controls based on control secton state
                foreach( Control c in Controls )
                {
                    // Every top-level control is set first; the page setup combo and the logo
                    // panel are then always re-enabled and the manage button follows
                    // GlobalIsWritable.
                    c.Enabled = bEnableTab;
                }

                comboBoxPageSetup.Enabled = true;

                panelGraphic.Enabled = true;

                buttonManage.Enabled = GlobalIsWritable;

                // Exit as nothing else needs to be done further down this routine
                if( !bEnableTab )
                    return;

                // Only an enabled tab gets its margin and paper size areas refreshed.
                ProcessPaperMargins();

                ProcessPaperSize();
            }
            catch( Exception )
            {
            }
        }

        /// <summary>
        ///     Initializes the margin up/downs with respect to whether or not the 'use standard margins' checkbox is checked.
        /// </summary>
        private void ProcessPaperMargins()
        {
            // Standard margins disable the four margin up/downs; the gutter up/down is not touched
            // here.
            bool bEnable = !checkBoxUseStandardMargins.Checked;
            unitHandlingUpDownTop.Enabled = bEnable;
            unitHandlingUpDownBottom.Enabled = bEnable;
            unitHandlingUpDownLeft.Enabled = bEnable;
            unitHandlingUpDownRight.Enabled = bEnable;

            if( bEnable )
            {
                // Custom margins are shown from the stored values.
                unitHandlingUpDownTop.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_TOP );
                unitHandlingUpDownBottom.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_BOTTOM );
                unitHandlingUpDownLeft.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_LEFT );
                unitHandlingUpDownRight.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_RIGHT );
            }
            else
            {
                // With standard margins, the active document's page setup is initialized as native
                // before the margins are read back from PageSetup, then initialized again for the
                // selected entry: native for index 0, custom for 1, or the global page setup named
                // by the selected item.
                ANativeDoc activeDoc = m_oPlugin.GetActiveDoc();
                activeDoc.PageSetup.Initialize( activeDoc, pbPageSetupTypeEnu.pbNativePageSetup );
                unitHandlingUpDownTop.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_TOP );
                unitHandlingUpDownBottom.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_BOTTOM );
                unitHandlingUpDownLeft.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_LEFT );
                unitHandlingUpDownRight.InternalValue = PageSetup.GetDouble( PAPER_MARGIN_RIGHT );

                switch( comboBoxPageSetup.SelectedIndex )
                {
                case 0:
                    activeDoc.PageSetup.Initialize( activeDoc, pbPageSetupTypeEnu.pbNativePageSetup );
                    break;
                case 1:
                    activeDoc.PageSetup.Initialize( activeDoc, pbPageSetupTypeEnu.pbCustomPageSetup );
                    break;
                default:
                    activeDoc.PageSetup.InitalizeGlobal( activeDoc,
                        ( (PageSetupListItem)comboBoxPageSetup.SelectedItem ).Name );
                    break;
                }
            }
        }

        /// <summary>
        ///     Initializes the paper size area with respect to the state of various paper size UI elements.
        /// </summary>
        private void ProcessPaperSize()
        {
            // Default and Custom both force Landscape and lock the orientation radios; Default
            // also clears and disables the size boxes, while Custom fills them from stored points
            // divided by 72 and leaves them editable.
            if( comboBoxPaperSize.SelectedIndex == 0 ) //Default paper size
            {
                radioButtonPortrait.Checked = false;
                radioButtonLandscape.Checked = true;
                radioButtonPortrait.Enabled = false;
                radioButtonLandscape.Enabled = false;
                textBoxWidth.Text = "";
                textBoxHeight.Text = "";
                textBoxWidth.Enabled = false;
                textBoxHeight.Enabled = false;
            }
            else if( comboBoxPaperSize.SelectedIndex == 1 ) //Custom paper size
            {
                radioButtonPortrait.Checked = false;
                radioButtonLandscape.Checked = true;
                radioButtonPortrait.Enabled = false;
                radioButtonLandscape.Enabled = false;
                textBoxWidth.Enabled = true;
                textBoxHeight.Enabled = true;
                textBoxWidth.Text = ( PageSetup.GetDouble( PAPER_WIDTH ) / INCHES_TO_POINTS ).ToString();
                m_oPlugin.OnTextFormat( textBoxWidth );
                textBoxHeight.Text = ( PageSetup.GetDouble( PAPER_HEIGHT ) / INCHES_TO_POINTS ).ToString();
                m_oPlugin.OnTextFormat( textBoxHeight );
            }
            else if( comboBoxPaperSize.SelectedIndex > 1 ) // Material type
            {
                // For a named media the orientation comes from the stored PAGE_ORIENTATION, not
                // from the radios, and the size boxes show the media size in inches; index -1
                // matches no branch and leaves the area unchanged.
                radioButtonPortrait.Enabled = true;
                radioButtonLandscape.Enabled = true;
                int nRotation = PageSetup.GetInt( PAGE_ORIENTATION );
                if( nRotation == 1 ) // landscape
                {
                    radioButtonLandscape.Checked = true;
                }
                else
                {
                    radioButtonPortrait.Checked = true;
                }
                // Millimetre sizes are converted with MM_TO_INCHES; other units are shown as
                // stored.
                double width = ( (Media)comboBoxPaperSize.SelectedItem ).Width;
                if( ( (Media)comboBoxPaperSize.SelectedItem ).Units == MediaUnits.Millimeters )
                    width *= MM_TO_INCHES;
                double height = ( (Media)comboBoxPaperSize.SelectedItem ).Height;
                if( ( (Media)comboBoxPaperSize.SelectedItem ).Units == MediaUnits.Millimeters )
                    height *= MM_TO_INCHES;
                // The format "0.##" keeps at most two decimals, so 8.26772 shows as 8.27.
                textBoxWidth.Text = width.ToString( "0.##" );
                m_oPlugin.OnTextFormat( textBoxWidth );
                textBoxHeight.Text = height.ToString( "0.##" );
                m_oPlugin.OnTextFormat( textBoxHeight );
                textBoxWidth.Enabled = false;
                textBoxHeight.Enabled = false;
            }
        }

        /// <summary>
        ///     Determines whether or not each 'stage' has been populated and signals the save routine accordingly
        /// </summary>
        public override void OnOk( object sender, EventArgs e )
        {
            // SaveSettings is handed to the inherited HandleOnOk as a callback together with the
            // page setup combo.
            HandleOnOk( comboBoxPageSetup, () => { SaveSettings(); } );
        }

        /// <summary>
        ///     If the global has been modified, but not committed, the user is warned and prompted for action via dialog.
        ///     The possible outcomes are as follows:
        ///     Abort closure of normal dialog - Close No Save
        ///     Commit changes and continue to close normal dialog - Close and Save
        ///     Do not commit changes and continue to close normal dialog - Close without Saving Global
        /// </summary>
        public override void OnCancel( object sender, EventArgs e )
        {
            HandleOnCancel();
        }

        /// <summary>
        /// Runs on every paper size selection change, including those HandleSettings makes while it
        /// repopulates the list.
        /// </summary>
        private void comboBoxPaperSize_SelectedIndexChanged( object sender, EventArgs e )
        {
            ProcessPaperSize();
        }

        private void checkBoxUseStandardMargins_CheckedChanged( object sender, EventArgs e )
        {
            // Any change of the checked state, by the user or by code, refreshes the margin area.
            ProcessPaperMargins();
        }

        /// <summary>
        ///     Method for when the Page/Object/Global setup ComboBox changes values
        /// </summary>
        private void comboBoxPageSetup_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Set while LoadSettings and buttonManage_Click select entries, so their selections do
            // not trigger HandlePageSetupSelection.
            if( m_bDisableComboBoxSelect )
                return;

            // HandleSettings is passed so the controls can be reloaded for the new selection.
            HandlePageSetupSelection( comboBoxPageSetup, () => { HandleSettings(); } );
        }

        #endregion

        private void OnKeyPress_Handler( object sender, KeyPressEventArgs e )
        {
            // Only the Enter key ('\r') triggers formatting of the sending text box.
            if( e.KeyChar == '\r' )
            {
                m_oPlugin.OnTextFormat( sender );
            }
        }

        private void panelGraphic_Click( object sender, EventArgs e )
        {
            // Both the panel and its picture box use this handler; the address comes from the
            // translated strings and is opened through Process.Start.
            Process.Start( CoreLoc.Translated.CompanyURL );
        }

        private void buttonManage_Click( object sender, EventArgs e )
        {
            // Any exception from the management dialog or the reload is discarded.
            try
            {
                //refresh combo
                using( PageSetupManagementForm dlg = new PageSetupManagementForm( m_oPlugin.GetActiveDoc() ) )
                if( dlg.ShowDialog( this ) == DialogResult.OK )
                {
                    // Blocks the selection handler while the list is reloaded and the previous
                    // entry is found again by its text.
                    m_bDisableComboBoxSelect = true;
                    string sPrevSelected = comboBoxPageSetup.SelectedItem != null ? comboBoxPageSetup.SelectedItem.ToString() : null;
                    // The default page setup name is used when the previous entry no longer
                    // exists.
                    string sDefaultChoice = PageSetup.DefaultPageSetup;
                    LoadPageSetups();
                    bool bFound = false;
                    PageSetupListItem oDefaultChoiceItem = null;
                    // The scan stops at the previous entry's match, so the default item is
                    // remembered only when it comes before that point or the previous entry is
                    // missing.
                    foreach( PageSetupListItem i in comboBoxPageSetup.Items )
                    {
                        string sCurItem = i.ToString();
                        if( sCurItem == sPrevSelected )
                        {
                            comboBoxPageSetup.SelectedItem = i;
                            bFound = true;
                            break;
                        }

                        if( sCurItem == sDefaultChoice )
                            oDefaultChoiceItem = i;
                    }
                    // Cleared before the fallback selection below, so choosing the default item or
                    // index 0 runs the selection handler, while restoring the previous entry does
                    // not.
                    m_bDisableComboBoxSelect = false;

                    if( bFound )
                        return;

                    if( oDefaultChoiceItem != null )
                        comboBoxPageSetup.SelectedItem = oDefaultChoiceItem;
                    else
                        comboBoxPageSetup.SelectedIndex = 0;
                }
            }
            catch( Exception ) { }
        }

        private void unitHandlingUpDownTop_Enter( object sender, EventArgs e )
        {
            // Selecting all the text on entry lets typing replace the whole value; the other four
            // Enter handlers do the same for their own up/down.
            unitHandlingUpDownTop.Select( 0, unitHandlingUpDownTop.Text.Length );
        }

        private void unitHandlingUpDownBottom_Enter( object sender, EventArgs e )
        {
            unitHandlingUpDownBottom.Select( 0, unitHandlingUpDownBottom.Text.Length );
        }

        private void unitHandlingUpDownLeft_Enter( object sender, EventArgs e )
        {
            unitHandlingUpDownLeft.Select( 0, unitHandlingUpDownLeft.Text.Length );
        }

        private void unitHandlingUpDownRight_Enter( object sender, EventArgs e )
        {
            unitHandlingUpDownRight.Select( 0, unitHandlingUpDownRight.Text.Length );
        }

        private void unitHandlingUpDownGutter_Enter( object sender, EventArgs e )
        {
            unitHandlingUpDownGutter.Select( 0, unitHandlingUpDownGutter.Text.Length );
        }

        private void buttonSaveGlobal_Click( object sender, EventArgs e )
        {
            // Saves as the dialog's OK would, with null sender and arguments.
            OnOk( null, null );
        }

        public override void Init( APlugin pPlugin )
        {
            // Hosts whose application name contains "Outlook" get help context 24 before the base
            // initialization runs.
            if( pPlugin.GlobalConversionSettings.AppName.Contains( "Outlook" ) )
                m_iHelpContextID = 24;
            base.Init( pPlugin );
        }
    } // WordPageSetupTab
}
