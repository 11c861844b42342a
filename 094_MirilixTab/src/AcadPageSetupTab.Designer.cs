using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SelviDex;

namespace Mirilix.Tab
{
    public class AcadPageSetupTab : SelviDex.GUI.PageSetupBase
    {
        #region Data Members
        private const string CONFIG_NAME = "ConfigName";
        private const string CANONICAL_MEDIA_NAME = "CanonicalMediaName";
        private const string LOCALE_MEDIA_NAME = "LocaleMediaName";
        private const string PLOT_ROTATION = "PlotRotation";
        private const string PLOT_TYPE = "PlotType";
        private const string VIEW_TO_PLOT = "ViewToPlot";
        private const string WIN_LOWER_LEFT_X = "WinLowerLeftX";
        private const string WIN_LOWER_LEFT_Y = "WinLowerLeftY";
        private const string WIN_UPPER_RIGHT_X = "WinUpperRightX";
        private const string WIN_UPPER_RIGHT_Y = "WinUpperRightY";
        private const string CENTER_PLOT = "CenterPlot";
        private const string PLOT_ORIGIN_X = "PlotOriginX";
        private const string PLOT_ORIGIN_Y = "PlotOriginY";
        private const string PLOT_HIDDEN = "PlotHidden";
        private const string USE_STANDARD_SCALE = "UseStandardScale";
        private const string PLOT_WITH_LINE_WEIGHTS = "PlotWithLineWeights";
        private const string PLOT_TRANSPARENCY = "PlotTransparency";
        private const string PLOT_WITH_PLOTSTYLES = "PlotWithPlotStyles";
        private const string SCALE_LINE_WEIGHTS = "ScaleLineWeights";
        private const string SHOW_PLOT_STYLE = "ShowPlotStyle";
        private const string PLOT_VIEWPORTS_FIRST = "PlotViewportsFirst";
        private const string PLOT_VIEWPORT_BORDERS = "PlotViewportBorder";
        private const string STANDARD_SCALE = "StandardScale";
        private const string PAPER_UNITS = "PaperUnits";
        private const string SCALE_NUMER = "ScaleNumer";
        private const string SCALE_DENOM = "ScaleDenom";
        private const string STYLE_SHEET = "StyleSheet";
        private const string PAPER_WIDTH = "PaperWidth";
        private const string PAPER_HEIGHT = "PaperHeight";
        private const string USE_PAGE_SETUP = "UsePageSetup";
        private const string PAGE_SETUP_FILENAME = "PageSetupFileName";
        private const string PAGE_SETUP_NAME = "PageSetupName";
        private const string MEDIAS = "Medias";
        private const string VIEWS = "Views";
        private const string PLOT_STYLES = "PlotStyles";
        private const string VERSION = "Version";
        private const string VERSION_18 = "18";
        private const string IMPORTED = "Imported";
        private const string AUTOCAD = "AutoCAD";
        
        private GroupBox groupBoxPaperSizeAndOrientation;
        private ComboBox comboBoxPaperSize;
        private RadioButton radioButtonPortrait;
        private RadioButton radioButtonLandscape;
        private Label labelPaperSize;
        private GroupBox groupBoxPlotStyleTable;
        private GroupBox groupBoxPlotArea;
        private Button buttonWindow;
        private GroupBox groupBoxPlotScale;
        private CheckBox checkBoxScaleLineweights;
        private Label labelDrawingUnits;
        private Label labelPlotScaleScale;
        private GroupBox groupBoxPlotOffset;
        private TextBox textBoxCenterThePlotY;
        private TextBox textBoxCenterThePlotX;
        private Label labelCenterThePlotY;
        private Label labelCenterThePlotX;
        private CheckBox checkBoxCenterThePlot;
        private GroupBox groupBoxPlotOptions;
        private CheckBox checkBoxHideObjects;
        private CheckBox checkBoxPlotPaperspaceLast;
        private CheckBox checkBoxPlotWithPlotStyles;
        private CheckBox checkBoxPlotObjectLineweights;
        private CheckBox checkBoxPlotTransparency;
        private ComboBox comboBoxUnits;
        private ComboBox comboBoxPenAssignments;
        private ComboBox comboBoxView;
        private ComboBox comboBoxPlotScale;
        private TextBox textBoxScaleDenom;
        private Label labelCenterThePlotUnitsX;
        private Label labelCenterThePlotUnitsY;
        private TextBox textBoxScaleNumer;
        private IContainer components;
        private System.Collections.Generic.List<SDK.Media> m_oMediaList;
        private System.Collections.Generic.HashSet<SDK.PageSetupItem> m_oImportedPageSetups;
        private double WinX1;
        private double WinY1;
        private double WinX2;
        private double WinY2;
        private bool m_bHandleSettings;
        private ComboBox comboBoxPageSetupSelect;
        private Label labelPageSetupSelect;
        private ToolTip toolTip;
        private bool m_bDisableCombBoxSelectEvent = false;
        private Button buttonManage;
        private SDK.Units.BbUnits m_eUnitBase = SDK.Units.BbUnits.MILLIMETERS;
        private ComboBox comboBoxWhatToPlot;
        private CheckBox checkBoxFitToPage;
        private Label labelEquals;
        private GroupBox groupBoxShaded;
        private TextBox textBox1;
        private ComboBox comboBoxShadeQuality;
        private ComboBox comboBoxShadePlot;
        private Label labelShadeDPI;
        private Label labelQuality;
        private Label labelShadePlot;
        private Label labelWhatToPlot;
        private Button buttonImport;
        private OpenFileDialog pageSetupImport;
        private Button buttonSaveGlobal;
        #endregion
        
        public AcadPageSetupTab() : base()
        {
            GlobalIsWritable = true;
            this.InitializeComponent();
            LocalizeTextContent();
            HelpContextID = 50;
            this.WinX1 = 0.0;
            this.WinY1 = 0.0;
            this.WinX2 = 0.0;
            this.WinY2 = 0.0;
            this.m_oImportedPageSetups = new System.Collections.Generic.HashSet<SDK.PageSetupItem>(new SelviDex.PageSetupItemComparer());
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void OnOk(object sender, EventArgs e)
        {
            base.HandleOnOk(
                comboBoxPageSetupSelect,
                () =>
                {
                    this.SaveSettings();
                });
        }

        public override void OnCancel(object sender, EventArgs e)
        {
            base.HandleOnCancel();
        }
        
        public override void OnGetRectangle(double x1, double y1, double x2, double y2)
        {
            this.WinX1 = x1;
            this.WinY1 = y1;
            this.WinX2 = x2;
            this.WinY2 = y2;
            if (this.WinX1 != this.WinX2 && this.WinY1 != this.WinY2)
            {
                comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MsgWindow;
            }
        }
        
        public override void OnUnitsChanged(SDK.Units.BbUnits pNewUnit)
        {
            // Converting labels to current unit
            this.labelCenterThePlotUnitsY.Text = Tab.AcadPageSetupTab.m_oUnits.UnitText(pNewUnit);
            this.labelCenterThePlotUnitsX.Text = Tab.AcadPageSetupTab.m_oUnits.UnitText(pNewUnit);

            // Third side effect fix: B3-656
            this.textBoxCenterThePlotX.Text = Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit( this.textBoxCenterThePlotX.Text , pNewUnit );
            this.textBoxCenterThePlotY.Text = Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit( this.textBoxCenterThePlotY.Text, pNewUnit );
            this.textBoxScaleNumer.Text = Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit( this.textBoxScaleNumer.Text, pNewUnit );

            // Converting the values to current unit.
            this.FormatTextBoxes(pNewUnit);
        }
        
        private void ProcessDisplay()
        {
            if (this.PageSetup == null)
                return;
            bool bEnabled = false;
            if (((IDataHash)this.PageSetup).IsNeutral(USE_PAGE_SETUP) == false)
            {
                switch (this.comboBoxPageSetupSelect.SelectedIndex)
                {
                    case 0:
                        bEnabled = false;
                        break;
                    case 1:
                        bEnabled = true;
                        break;
                    default:
                        bEnabled = this.GlobalIsWritable;
                        break;
                }

                if (comboBoxPageSetupSelect.SelectedItem is SDK.GUI.PageSetupListItem psli && psli.PageSetupType == SDK.pbPageSetupTypeEnu.Import)
                    bEnabled = false;
            }
            foreach (Control oControl in Controls)
            {
                oControl.Enabled = bEnabled;
            }
            this.comboBoxPageSetupSelect.Enabled = true;
            this.buttonManage.Enabled = this.GlobalIsWritable;
            // TB3-1311: Disable Window button when plotting a batch because Window selection doesn't work.
            this.buttonWindow.Enabled = (m_oPlugin.IsBatchEnabled == false); 
            this.ProcessPlotType(false);
            this.ProcessCenterPlot();
            this.ProcessScale();
            this.ProcessPlotWithPlotStyles();
            ProcessFitToPage();
            bool bListEnabled = comboBoxView.Items.Count > 0;
            comboBoxView.Enabled = bListEnabled;
            this.FormatTextBoxes();
        }
        
        private void ProcessPlotType(bool pLoading)
        {
            this.checkBoxCenterThePlot.Enabled = true;
            this.checkBoxFitToPage.Enabled = true;
            this.comboBoxView.Visible = false;
            this.buttonWindow.Visible = false;
            
            if (comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseLayout)
            {
                this.checkBoxCenterThePlot.Checked = false;
                this.checkBoxCenterThePlot.Enabled = false;
                this.checkBoxFitToPage.Enabled = false;
                this.checkBoxFitToPage.Checked = false;
            }
            
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.StrLimits)
            {
                this.checkBoxCenterThePlot.Checked = false;
                this.checkBoxCenterThePlot.Enabled = false;
            }
            
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.MsgView)
            {
                this.comboBoxView.Visible = true;
            }
            
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.MsgWindow)
            {
                this.buttonWindow.Visible = true;
            }
            
            if (this.textBoxCenterThePlotX.Text.Length == 0 || pLoading)
            {
                if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ORIGIN_X))
                    this.textBoxCenterThePlotX.Text = string.Empty;
                else
                    this.textBoxCenterThePlotX.Text = m_oUnits.ConvertToBaseUnit(((IDataHash)this.PageSetup).GetDouble(PLOT_ORIGIN_X).ToString(), SDK.Units.BbUnits.MILLIMETERS);
            }
            
            if (this.textBoxCenterThePlotY.Text.Length == 0 || pLoading)
            {
                if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ORIGIN_Y))
                    this.textBoxCenterThePlotY.Text = string.Empty;
                else
                    this.textBoxCenterThePlotY.Text = m_oUnits.ConvertToBaseUnit(((IDataHash)this.PageSetup).GetDouble(PLOT_ORIGIN_Y).ToString(), SDK.Units.BbUnits.MILLIMETERS);
            }
            
            if (this.checkBoxCenterThePlot.Checked)
            {
                this.textBoxCenterThePlotX.Text = string.Empty;
                this.textBoxCenterThePlotY.Text = string.Empty;
            }
            else
            {
                // Various fields are converted using m_oUnits above. We need the UI in the current unit.
                FormatTextBoxes();
            }
            this.textBoxCenterThePlotX.Enabled = !this.checkBoxCenterThePlot.Checked;
            this.textBoxCenterThePlotY.Enabled = !this.checkBoxCenterThePlot.Checked;
        }
        
        private void ProcessCenterPlot()
        {
            if (this.checkBoxCenterThePlot.Checked)
            {
                if (this.textBoxCenterThePlotX.Text.Length > 0)
                {
                    ((IDataHash)this.PageSetup).Set(PLOT_ORIGIN_X, m_oUnits.ConvertFromBaseUnit(double.Parse(this.textBoxCenterThePlotX.Text), SDK.Units.BbUnits.MILLIMETERS));
                }
                if (this.textBoxCenterThePlotY.Text.Length > 0)
                {
                    ((IDataHash)this.PageSetup).Set(PLOT_ORIGIN_Y, m_oUnits.ConvertFromBaseUnit(double.Parse(this.textBoxCenterThePlotY.Text), SDK.Units.BbUnits.MILLIMETERS));
                }
                this.textBoxCenterThePlotX.Text = "";
                this.textBoxCenterThePlotY.Text = "";
                this.textBoxCenterThePlotX.Enabled = false;
                this.textBoxCenterThePlotY.Enabled = false;
                return;
            }
            if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ORIGIN_X))
            {
                this.textBoxCenterThePlotX.Text = string.Empty;
            }
            else
            {
                // B3-656: The stored value is converted to the base unit here; leaving it to FormatTextBoxes
                // would keep it in user defined units and break the formatting.
                this.textBoxCenterThePlotX.Text = m_oUnits.ConvertToBaseUnit(((IDataHash)this.PageSetup).GetDouble(PLOT_ORIGIN_X).ToString(), SDK.Units.BbUnits.MILLIMETERS);
            }
            if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ORIGIN_Y))
            {
                this.textBoxCenterThePlotY.Text = string.Empty;
            }
            else
            {
                this.textBoxCenterThePlotY.Text = m_oUnits.ConvertToBaseUnit(((IDataHash)this.PageSetup).GetDouble(PLOT_ORIGIN_Y).ToString(), SDK.Units.BbUnits.MILLIMETERS);
            }

            // TB3-1900: Formatting text boxes
            FormatTextBoxes();

            this.textBoxCenterThePlotX.Enabled = true;
            this.textBoxCenterThePlotY.Enabled = true;
        }
        
        private void ProcessScale()
        {
            if (this.comboBoxPlotScale.SelectedIndex == 0)
            {
                this.textBoxScaleNumer.Enabled = true;
                this.textBoxScaleDenom.Enabled = true;
                this.textBoxScaleNumer.UpdateTextbox( (IDataHash)this.PageSetup, SCALE_NUMER);
                this.textBoxScaleDenom.UpdateTextbox( (IDataHash)this.PageSetup, SCALE_DENOM);
                return;
            }
            try
            {
                if (this.textBoxScaleNumer.Text.Length > 0)
                {
                    ((IDataHash)this.PageSetup).Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
                    ((IDataHash)this.PageSetup).Set(SCALE_DENOM, double.Parse(this.textBoxScaleDenom.Text));
                }
            }
            catch (Exception)
            {
            }
            this.textBoxScaleNumer.Enabled = false;
            this.textBoxScaleDenom.Enabled = false;
            this.textBoxScaleNumer.Text = "";
            this.textBoxScaleDenom.Text = "";
        }
        
        private void ProcessPlotStyles()
        {
            if (this.comboBoxPenAssignments.SelectedIndex == 0)
            {
                this.checkBoxPlotWithPlotStyles.Checked = false;
                this.ProcessPlotWithPlotStyles();
            }
            else
            {
                this.checkBoxPlotWithPlotStyles.Checked = true;
                this.ProcessPlotWithPlotStyles();
            }
        }
        
        private void ProcessPlotWithPlotStyles()
        {
            if (this.checkBoxPlotWithPlotStyles.Checked)
            {
                this.checkBoxPlotObjectLineweights.Checked = true; // TB3-927: This behavior matches AutoCAD
                this.checkBoxPlotObjectLineweights.Enabled = false;
            }
            else
            {
                this.checkBoxPlotObjectLineweights.Enabled = true;
            }
        }
        
        private void ProcessPaperSize()
        {
            var oMedia = (SDK.Media)this.comboBoxPaperSize.Items[this.comboBoxPaperSize.SelectedIndex];
            if (HasOppositeMedia(oMedia))
            {
                if (oMedia.Width > oMedia.Height)
                    this.radioButtonLandscape.Checked = true;
                else
                    this.radioButtonPortrait.Checked = true;
            }

            if (!this.m_bHandleSettings)
            {
                switch (oMedia.Units)
                {
                    case SDK.MediaUnits.INCHES:
                        this.comboBoxUnits.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsInches;
                        break;
                    case SDK.MediaUnits.MILLIMETERS:
                        this.comboBoxUnits.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsMM;
                        break;
                }
            }
        }
        
        private void ProcessOrientation(bool bLandscape)
        {
            var oMedia = (SDK.Media)this.comboBoxPaperSize.SelectedItem;
            if (HasOppositeMedia(oMedia))
            {
                if ((bLandscape && oMedia.Height > oMedia.Width) ||
                    (!bLandscape && oMedia.Width > oMedia.Height))
                {
                    foreach (SDK.Media oOppositeMedia in this.comboBoxPaperSize.Items)
                    {
                        if (oOppositeMedia.Width == oMedia.Height && oOppositeMedia.Height == oMedia.Width)
                        {
                            this.comboBoxPaperSize.SelectedItem = oOppositeMedia;
                            return;
                        }
                    }
                }
            }
        }

        private bool HasOppositeMedia(SDK.Media pSelMedia)
        {
            if (pSelMedia != null)
                foreach(var media in m_oMediaList)
                    if (media.Width == pSelMedia.Height && media.Height == pSelMedia.Width)
                        return true;

            return false;
        }
        
        public override void LoadSettings()
        {
            this.m_oImportedPageSetups.Clear();
            this.m_oMediaList = (System.Collections.Generic.List<SDK.Media>)((IDataHash)this.PageSetup).Get(MEDIAS);
            this.m_bDisableCombBoxSelectEvent = true;
            this.UpdateDisplayForAutoCAD16();
            this.UpdateDisplayForACADPre19();
            this.LoadPageSetups();
            this.LoadPageScales();
            if (((IDataHash)this.PageSetup).IsNeutral(USE_PAGE_SETUP))
            {
                this.comboBoxPageSetupSelect.SelectedIndex = -1;
            }
            else
            {
                switch (((IDataHash)this.PageSetup).GetInt(USE_PAGE_SETUP))
                {
                    case 0:
                        this.comboBoxPageSetupSelect.SelectedIndex = 0;
                        break;
                    case 1:
                        this.comboBoxPageSetupSelect.SelectedIndex = 1;
                        break;
                    case 2:
                        {
                            string pName = ((IDataHash)this.PageSetup).GetString("GlobalPageSetupSelected");
                            FindSelectedPageSetup(pName, string.Empty);
                            break;
                        }
                    // TB3-1801: New native support for "Import" page setups
                    case 3:
                        string importName = ((IDataHash)PageSetup).GetString(PAGE_SETUP_NAME);
                        string importFileName = ((IDataHash)PageSetup).GetString(PAGE_SETUP_FILENAME);
                        FindSelectedPageSetup(importName, importFileName);
                        break;
                }
            }
            this.m_bDisableCombBoxSelectEvent = false;
            HandleSettings();
        }
        
        private void LoadPageScales()
        {
            System.Collections.Generic.List<string> oPageScales = this.m_oPlugin.AvailablePageScales;
            this.comboBoxPlotScale.Items.Clear();
            object[] scales = oPageScales.ToArray();
            this.comboBoxPlotScale.Items.AddRange(scales);
        }


        private bool IsVersion16
        {
            get
            {
                string version = this.m_oPlugin.PluginVersion;
                return (version.Contains("16.") == true);
            }
        }

        private void UpdateDisplayForAutoCAD16()
        {
            if (this.IsVersion16)
            {
                this.buttonImport.Visible = false;
                this.buttonImport.Enabled = false;
            }
        }

        // TB3-1814: Hide unsupported options for versions older than 2019
        private void UpdateDisplayForACADPre19()
        {
            try
            {
                string ver = this.m_oPlugin.PluginVersion;
                string[] values = ver.Split('.');
                int version = Convert.ToInt32(values[0]);
                if (version < 19)
                {
                    if (this.checkBoxPlotTransparency.Enabled == true || this.checkBoxPlotTransparency.Visible == true)
                    {
                        this.checkBoxPlotTransparency.Enabled = false;
                        this.checkBoxPlotTransparency.Visible = false;

                        this.checkBoxPlotWithPlotStyles.Location = new System.Drawing.Point(this.checkBoxPlotWithPlotStyles.Location.X, this.checkBoxPlotWithPlotStyles.Location.Y - 30);
                        this.checkBoxPlotPaperspaceLast.Location = new System.Drawing.Point(this.checkBoxPlotPaperspaceLast.Location.X, this.checkBoxPlotPaperspaceLast.Location.Y - 30);
                        this.checkBoxHideObjects.Location = new System.Drawing.Point(this.checkBoxHideObjects.Location.X, this.checkBoxHideObjects.Location.Y - 30);
                    }
                }
            }
            catch (Exception) { }
        }
        
        private void FindSelectedPageSetup(string pName, string pFileName)
        {
            bool bFound = false;
            for (int i = 2; i < this.comboBoxPageSetupSelect.Items.Count; i++)
            {
                SDK.GUI.PageSetupListItem psli = (SDK.GUI.PageSetupListItem)this.comboBoxPageSetupSelect.Items[i];
                if (psli.Name == pName)
                {
                    if (!string.IsNullOrEmpty(pFileName) && string.Compare(pFileName, psli.FileName, true) == 0)
                    {
                        this.comboBoxPageSetupSelect.SelectedIndex = i;
                        bFound = true;
                        break;
                    }
                    
                    if (string.IsNullOrEmpty(pFileName))
                    {
                        this.comboBoxPageSetupSelect.SelectedIndex = i;
                        bFound = true;
                        break;
                    }
                }
            }
            if (!bFound)
            {
                this.comboBoxPageSetupSelect.SelectedIndex = 0;
            }
        }

        private void LoadPageSetups()
        {
            LoadPageSetups(comboBoxPageSetupSelect, buttonManage);
        }
        
        public void HandleSettings()
        {
            try
            {
                this.m_bHandleSettings = true;
                SDK.PushbuttonPub.log.Log("Tab.AcadPageSetupTab.HeandleSettings()", "Handling Settings.");
                if (((IDataHash)this.PageSetup).IsNeutral(PAPER_UNITS))
                {
                    Tab.AcadPageSetupTab.m_oUnits.Unit = SDK.Units.BbUnits.NONE;
                }
                else
                {
                    Tab.AcadPageSetupTab.m_oUnits.Unit = (SDK.Units.BbUnits)((IDataHash)this.PageSetup).GetInt(PAPER_UNITS);
                }
                switch (Tab.AcadPageSetupTab.m_oUnits.Unit)
                {
                    case SDK.Units.BbUnits.INCHES:
                        this.comboBoxUnits.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsInches;
                        break;
                    case SDK.Units.BbUnits.MILLIMETERS:
                        this.comboBoxUnits.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsMM;
                        break;
                }
                
                this.WinX1 = ((IDataHash)base.PageSetup).GetDouble(WIN_LOWER_LEFT_X);
                this.WinY1 = ((IDataHash)base.PageSetup).GetDouble(WIN_LOWER_LEFT_Y);
                this.WinX2 = ((IDataHash)base.PageSetup).GetDouble(WIN_UPPER_RIGHT_X);
                this.WinY2 = ((IDataHash)base.PageSetup).GetDouble(WIN_UPPER_RIGHT_Y);
                this.m_bDisableCombBoxSelectEvent = true;
                System.Collections.Generic.List<string> oViews = (System.Collections.Generic.List<string>)((IDataHash)this.PageSetup).Get(VIEWS);
                this.comboBoxView.Items.Clear();
                if (oViews != null)
                {
                    foreach (string sView in oViews)
                    {
                        this.comboBoxView.Items.Add(sView);
                    }
                }
                this.comboBoxView.UpdateComboBoxText( (IDataHash)this.PageSetup, VIEW_TO_PLOT);
                if (this.comboBoxView.Text == "" && this.comboBoxView.Items.Count > 0)
                {
                    comboBoxView.Text = (string)comboBoxView.Items[0];
                }
                this.comboBoxWhatToPlot.Items.Clear();
                this.comboBoxWhatToPlot.Items.Add(Mirilix.Plugin.Localization.CoreLoc.Translated.MsgDisplay);
                this.comboBoxWhatToPlot.Items.Add(Mirilix.Plugin.Localization.CoreLoc.Translated.StrExtents);
                switch (this.PageSetup.CurrentPageType) // B3-242
                {
                    case "MODEL":
                        this.comboBoxWhatToPlot.Items.Add(Mirilix.Plugin.Localization.CoreLoc.Translated.StrLimits);
                        this.checkBoxScaleLineweights.Enabled = false;
                        break;
                    case "PAPER":
                        this.comboBoxWhatToPlot.Items.Add(Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseLayout);
                        this.checkBoxScaleLineweights.Enabled = true;
                        break;
                    default:
                        this.comboBoxWhatToPlot.SelectedIndex = -1;
                        break;
                }
                if (this.comboBoxView.Items.Count > 0)
                    this.comboBoxWhatToPlot.Items.Add(Mirilix.Plugin.Localization.CoreLoc.Translated.MsgView);
                this.comboBoxWhatToPlot.Items.Add(Mirilix.Plugin.Localization.CoreLoc.Translated.MsgWindow);
                if (((IDataHash)this.PageSetup).IsNeutral(PLOT_TYPE))
                {
                    this.comboBoxWhatToPlot.Text = string.Empty;
                    this.comboBoxWhatToPlot.SelectedIndex = -1;
                }
                else
                {
                    switch ((AcPlotType)((IDataHash)this.PageSetup).GetInt(PLOT_TYPE))
                    {
                        case AcPlotType.acLayout:
                            this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseLayout;
                            break;
                        case AcPlotType.acWindow:
                            this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MsgWindow;
                            break;
                        case AcPlotType.acExtents:
                            this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrExtents;
                            break;
                        case AcPlotType.acDisplay:
                            this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MsgDisplay;
                            break;
                        case AcPlotType.acView:
                            this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MsgView;
                            break;
                        case AcPlotType.acLimits:
                            this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrLimits;
                            break;
                    }
                }
                this.m_bDisableCombBoxSelectEvent = false;

                System.Collections.Generic.List<string> oStyles = (System.Collections.Generic.List<string>)((IDataHash)this.PageSetup).Get(PLOT_STYLES);
                this.comboBoxPenAssignments.Items.Clear();
                foreach (string sStyle in oStyles)
                {
                    this.comboBoxPenAssignments.Items.Add(sStyle);
                }

                this.comboBoxPenAssignments.UpdateComboBoxText( (IDataHash)this.PageSetup, STYLE_SHEET);
                if ( !((IDataHash)this.PageSetup).IsNeutral(STYLE_SHEET) && this.comboBoxPenAssignments.Text == "" && this.comboBoxPenAssignments.Items.Count > 0)
                {
                    this.comboBoxPenAssignments.Text = (string)this.comboBoxPenAssignments.Items[0];
                }
                
                
                
                this.comboBoxPaperSize.Items.Clear();
                string pCanonicalMedia = null;
                
                if (!((IDataHash)this.PageSetup).IsNeutral(CANONICAL_MEDIA_NAME))
                {
                    pCanonicalMedia = ((IDataHash)this.PageSetup).GetString(CANONICAL_MEDIA_NAME);
                }
                
                foreach (SDK.Media oMedia in this.m_oMediaList)
                {
                    if (oMedia.Display)
                    {
                        this.comboBoxPaperSize.Items.Add(oMedia);
                        if (pCanonicalMedia == oMedia.MediaName)
                        {
                            this.comboBoxPaperSize.SelectedItem = oMedia;
                        }
                    }
                }
                if (!((IDataHash)this.PageSetup).IsNeutral(CANONICAL_MEDIA_NAME))
                {
                    if (this.comboBoxPaperSize.SelectedItem == null)
                    {
                        this.comboBoxPaperSize.SelectedItem = this.comboBoxPaperSize.Items[0];
                    }
                }
                else
                {
                    this.comboBoxPaperSize.SelectedItem = null;
                }
                this.comboBoxPaperSize.UpdateComboBoxText( (IDataHash)this.PageSetup, CANONICAL_MEDIA_NAME);
                if (!HasOppositeMedia((SDK.Media)this.comboBoxPaperSize.SelectedItem))
                { 
                    if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ROTATION))
                    {
                        this.radioButtonPortrait.Checked = false;
                        this.radioButtonLandscape.Checked = false;
                    }
                    else
                    {
                        int iRotation = ((IDataHash)this.PageSetup).GetInt(PLOT_ROTATION);
                        this.radioButtonPortrait.Checked = (iRotation == 0 || iRotation == 2);
                        this.radioButtonLandscape.Checked = (iRotation == 1 || iRotation == 3);
                    }
                }

                if (((IDataHash)this.PageSetup).IsNeutral(USE_STANDARD_SCALE))
                {
                    this.checkBoxFitToPage.CheckState = CheckState.Indeterminate;
                    this.comboBoxPlotScale.Text = string.Empty;
                }
                else if (((IDataHash)this.PageSetup).GetBool(USE_STANDARD_SCALE))
                {
                    int index = ((IDataHash)this.PageSetup).GetInt(STANDARD_SCALE);
                    this.checkBoxFitToPage.Checked = (index == 0);
                    string scale = m_oPlugin.ScaleConverter.GetScale(index);
                    comboBoxPlotScale.Text = scale;
                }
                else
                {
                    this.checkBoxFitToPage.Checked = false;
                    this.comboBoxPlotScale.Text = (string)this.comboBoxPlotScale.Items[0];
                }
                
                this.textBoxScaleNumer.UpdateTextbox((IDataHash)this.PageSetup, SCALE_NUMER);
                this.textBoxScaleDenom.UpdateTextbox((IDataHash)this.PageSetup, SCALE_DENOM);
                this.checkBoxCenterThePlot.UpdateCheckbox((IDataHash)this.PageSetup, CENTER_PLOT);
                if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ORIGIN_X))
                {
                    this.textBoxCenterThePlotX.Text = string.Empty;
                }
                else
                {
                    this.textBoxCenterThePlotX.Text = m_oUnits.ConvertToBaseUnit(((IDataHash)this.PageSetup).GetDouble(PLOT_ORIGIN_X), m_eUnitBase).ToString();
                }
                if (((IDataHash)this.PageSetup).IsNeutral(PLOT_ORIGIN_Y))
                {
                    this.textBoxCenterThePlotY.Text = string.Empty;
                }
                else
                {
                    this.textBoxCenterThePlotY.Text = m_oUnits.ConvertToBaseUnit(((IDataHash)this.PageSetup).GetDouble(PLOT_ORIGIN_Y), m_eUnitBase).ToString();
                }
                this.checkBoxHideObjects.UpdateCheckbox((IDataHash)this.PageSetup, PLOT_HIDDEN);
                this.checkBoxPlotObjectLineweights.UpdateCheckbox((IDataHash)this.PageSetup, PLOT_WITH_LINE_WEIGHTS);
                this.checkBoxPlotTransparency.UpdateCheckbox((IDataHash)this.PageSetup, PLOT_TRANSPARENCY);
                this.checkBoxPlotWithPlotStyles.UpdateCheckbox((IDataHash)this.PageSetup, PLOT_WITH_PLOTSTYLES);
                this.checkBoxScaleLineweights.UpdateCheckbox((IDataHash)this.PageSetup, SCALE_LINE_WEIGHTS);
                this.checkBoxPlotPaperspaceLast.UpdateCheckbox((IDataHash)this.PageSetup, PLOT_VIEWPORTS_FIRST);
                this.ProcessDisplay();

                // AutoCAD 2016 Import functionality isn't available
                if (!this.IsVersion16)
                {
                    this.buttonImport.Enabled = true;
                }

                this.buttonSaveGlobal.Enabled = (this.comboBoxPageSetupSelect.SelectedIndex >= ImportPageSetupIndex);
                this.DataUpdater.TakeSnapshot();
            }
            catch (Exception e)
            {
                SDK.PushbuttonPub.log.Err("Mirilix.Tab.AcadPageSetupTab.HandleSettings", null, e);
            }
            finally { m_bHandleSettings = false; }
        }
        
        public override void SaveSettings()
        {
            SDK.PushbuttonPub.log.Log("Tab.AcadPageSetupTab.SaveSettings()", "Saving...");
            var selectIndex = comboBoxPageSetupSelect.SelectedIndex;
            switch (selectIndex)
            {
                case 0:
                    ((IDataHash)this.PageSetup).Set(USE_PAGE_SETUP, 0);
                    return;
                case 1:
                    ((IDataHash)this.PageSetup).Set(USE_PAGE_SETUP, 1);
                    break;
                default:
                    if (selectIndex != -1)
                    {
                        var psli = comboBoxPageSetupSelect.SelectedItem as SDK.GUI.PageSetupListItem;
                        if (psli != null && psli.PageSetupType == SDK.pbPageSetupTypeEnu.Global)
                        {
                            ((IDataHash)this.PageSetup).Set(USE_PAGE_SETUP, 2);
                            ((IDataHash)this.PageSetup).Set("GlobalPageSetupSelected", ((SDK.GUI.PageSetupListItem)this.comboBoxPageSetupSelect.SelectedItem).Name);
                        }
                        // TB3-1801: New native support for "Import" page setups
                        else
                        {
                            ((IDataHash)this.PageSetup).Set(USE_PAGE_SETUP, 3);
                            ((IDataHash)this.PageSetup).Set(PAGE_SETUP_NAME, psli.Name);
                            ((IDataHash)this.PageSetup).Set(PAGE_SETUP_FILENAME, psli.FileName);
                        }
                    }
                    break;
            }
            this.DataUpdater.UpdateEntry(PAPER_UNITS, (int)Tab.AcadPageSetupTab.m_oUnits.Unit);
            try
            {
                if (this.textBoxCenterThePlotX.Text.Length > 0)
                {
                    this.DataUpdater.UpdateEntry(PLOT_ORIGIN_X, double.Parse(Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, m_eUnitBase)));
                }
                if (this.textBoxCenterThePlotY.Text.Length > 0)
                {
                    this.DataUpdater.UpdateEntry(PLOT_ORIGIN_Y, double.Parse(Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, m_eUnitBase)));
                }
            }
            catch (Exception) { }
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.MsgDisplay)
            {
                ((IDataHash)this.PageSetup).Set(PLOT_TYPE, 0);
            }
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.StrExtents)
            {
                ((IDataHash)this.PageSetup).Set(PLOT_TYPE, 1);
            }
            
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseLayout)
            {
                ((IDataHash)this.PageSetup).Set(PLOT_TYPE, 5);
            }
            
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.StrLimits)
            {
                ((IDataHash)this.PageSetup).Set(PLOT_TYPE, 2);
            }
            
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.MsgView)
            {
                ((IDataHash)this.PageSetup).Set(PLOT_TYPE, 3);
            }
            if (this.comboBoxWhatToPlot.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.MsgWindow)
            {
                ((IDataHash)this.PageSetup).Set(PLOT_TYPE, 4);
            }
            this.DataUpdater.UpdateEntry(WIN_LOWER_LEFT_X, this.WinX1);
            this.DataUpdater.UpdateEntry(WIN_LOWER_LEFT_Y, this.WinY1);
            this.DataUpdater.UpdateEntry(WIN_UPPER_RIGHT_X, this.WinX2);
            this.DataUpdater.UpdateEntry(WIN_UPPER_RIGHT_Y, this.WinY2);
            this.DataUpdater.UpdateEntry(VIEW_TO_PLOT, this.comboBoxView.Text);
            if (this.comboBoxPenAssignments.Text.Length > 0)
            {
                if (this.comboBoxPenAssignments.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.StrNone)
                {
                    ((IDataHash)this.PageSetup).SetString(STYLE_SHEET, "");
                }
                else
                {
                    ((IDataHash)this.PageSetup).SetString(STYLE_SHEET, this.comboBoxPenAssignments.Text);
                }
            }
            SDK.Media oMedia = null;
            if (this.comboBoxPaperSize.Text != "" && this.comboBoxPaperSize.Items.Count > 0)
            {
                oMedia = (SDK.Media)this.comboBoxPaperSize.SelectedItem;
                base.PageSetup.SetMedia(oMedia);
            }

            if (!HasOppositeMedia(oMedia))
            {
                ((IDataHash)this.PageSetup).Set(PLOT_ROTATION, this.radioButtonPortrait.Checked ? 0 : 1);
            }
            else
            {
                ((IDataHash)this.PageSetup).Set(PLOT_ROTATION, 0);
            }

            if (this.comboBoxPlotScale.Items.Count > 0)
            {
                if (!this.checkBoxFitToPage.Checked && this.comboBoxPlotScale.Text == (string)this.comboBoxPlotScale.Items[0])
                {
                    ((IDataHash)this.PageSetup).Set(USE_STANDARD_SCALE, false);
                }
                else
                {
                    ((IDataHash)this.PageSetup).Set(USE_STANDARD_SCALE, true);
                }
            }
            int index = this.GetScaleIndex();
            if (this.checkBoxFitToPage.Checked)
                index = 0;
            else if (index == 0)
                index = -1;
            this.DataUpdater.UpdateEntry(STANDARD_SCALE, index);
            try
            {
                if (this.textBoxScaleNumer.Text != null && this.textBoxScaleNumer.Text.Length > 0)
                {
                    ((IDataHash)this.PageSetup).Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
                }
                if (this.textBoxScaleDenom.Text != null && this.textBoxScaleDenom.Text.Length > 0)
                {
                    ((IDataHash)this.PageSetup).Set(SCALE_DENOM, double.Parse(this.textBoxScaleDenom.Text));
                }
            }
            catch (Exception) { }
            this.DataUpdater.UpdateEntry(CENTER_PLOT, this.checkBoxCenterThePlot.Checked);
            this.DataUpdater.UpdateEntry(PLOT_HIDDEN, this.checkBoxHideObjects.Checked);
            this.DataUpdater.UpdateEntry(PLOT_WITH_LINE_WEIGHTS, this.checkBoxPlotObjectLineweights.Checked);
            this.DataUpdater.UpdateEntry(PLOT_TRANSPARENCY, this.checkBoxPlotTransparency.Checked);
            this.DataUpdater.UpdateEntry(PLOT_WITH_PLOTSTYLES, this.checkBoxPlotWithPlotStyles.Checked);
            this.DataUpdater.UpdateEntry(SCALE_LINE_WEIGHTS, this.checkBoxScaleLineweights.Checked);
            this.DataUpdater.UpdateEntry(PLOT_VIEWPORTS_FIRST, this.checkBoxPlotPaperspaceLast.Checked);
        }
        
        private int GetScaleIndex()
        {
            int index = 0;
            var scale = (string)this.comboBoxPlotScale.SelectedItem;
            if (string.IsNullOrEmpty(scale))
            {
                return index;
            }
            index = m_oPlugin.ScaleConverter.GetScaleIndex(scale);
            return index;
        }
        
        private string AutocadVersion
        {
            get
            {
                try
                {
                    return (string)this.m_oPlugin.NativeApp.GetType().InvokeMember(VERSION, System.Reflection.BindingFlags.GetProperty, null, this.m_oPlugin.NativeApp, null);
                }
                catch (Exception)
                {
                    return VERSION_18;
                }
            }
        }
        
        private void FormatTextBoxes(SDK.Units.BbUnits pUnit)
        {
            if (this.textBoxCenterThePlotX.Text.Length > 0)
            {
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotX, pUnit);
                ((IDataHash)this.PageSetup).Set(PLOT_ORIGIN_X, double.Parse(Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, m_eUnitBase)));
            }
            if (this.textBoxCenterThePlotY.Text.Length > 0)
            {
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotY, pUnit);
                ((IDataHash)this.PageSetup).Set(PLOT_ORIGIN_Y, double.Parse(Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, m_eUnitBase)));
            }
            if (this.textBoxScaleNumer.Text.Length > 0)
            {
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref this.textBoxScaleNumer, pUnit);
                ((IDataHash)this.PageSetup).Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
            }
        }

        private void FormatTextBoxes()
        {
            if (this.textBoxCenterThePlotX.Text.Length > 0)
            {
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotX);
                ((IDataHash)this.PageSetup).Set(PLOT_ORIGIN_X, double.Parse(Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, m_eUnitBase)));
            }
            if (this.textBoxCenterThePlotY.Text.Length > 0)
            {
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotY);
                ((IDataHash)this.PageSetup).Set(PLOT_ORIGIN_Y, double.Parse(Tab.AcadPageSetupTab.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, m_eUnitBase)));
            }
            if (this.textBoxScaleNumer.Text.Length > 0)
            {
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref this.textBoxScaleNumer);
                ((IDataHash)this.PageSetup).Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
            }
        }

        //Required for Windows.Forms Class Support
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcadPageSetupTab));
            this.comboBoxUnits = new System.Windows.Forms.ComboBox();
            this.groupBoxPaperSizeAndOrientation = new System.Windows.Forms.GroupBox();
            this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.labelPaperSize = new System.Windows.Forms.Label();
            this.groupBoxPlotStyleTable = new System.Windows.Forms.GroupBox();
            this.comboBoxPenAssignments = new System.Windows.Forms.ComboBox();
            this.groupBoxPlotArea = new System.Windows.Forms.GroupBox();
            this.labelWhatToPlot = new System.Windows.Forms.Label();
            this.buttonWindow = new System.Windows.Forms.Button();
            this.comboBoxWhatToPlot = new System.Windows.Forms.ComboBox();
            this.comboBoxView = new System.Windows.Forms.ComboBox();
            this.groupBoxPlotScale = new System.Windows.Forms.GroupBox();
            this.checkBoxFitToPage = new System.Windows.Forms.CheckBox();
            this.checkBoxScaleLineweights = new System.Windows.Forms.CheckBox();
            this.labelDrawingUnits = new System.Windows.Forms.Label();
            this.textBoxScaleDenom = new System.Windows.Forms.TextBox();
            this.textBoxScaleNumer = new System.Windows.Forms.TextBox();
            this.comboBoxPlotScale = new System.Windows.Forms.ComboBox();
            this.labelPlotScaleScale = new System.Windows.Forms.Label();
            this.labelEquals = new System.Windows.Forms.Label();
            this.groupBoxPlotOffset = new System.Windows.Forms.GroupBox();
            this.labelCenterThePlotUnitsX = new System.Windows.Forms.Label();
            this.labelCenterThePlotUnitsY = new System.Windows.Forms.Label();
            this.textBoxCenterThePlotY = new System.Windows.Forms.TextBox();
            this.textBoxCenterThePlotX = new System.Windows.Forms.TextBox();
            this.labelCenterThePlotY = new System.Windows.Forms.Label();
            this.labelCenterThePlotX = new System.Windows.Forms.Label();
            this.checkBoxCenterThePlot = new System.Windows.Forms.CheckBox();
            this.groupBoxPlotOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxPlotTransparency = new System.Windows.Forms.CheckBox();
            this.checkBoxHideObjects = new System.Windows.Forms.CheckBox();
            this.checkBoxPlotPaperspaceLast = new System.Windows.Forms.CheckBox();
            this.checkBoxPlotWithPlotStyles = new System.Windows.Forms.CheckBox();
            this.checkBoxPlotObjectLineweights = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxPageSetupSelect = new System.Windows.Forms.ComboBox();
            this.labelPageSetupSelect = new System.Windows.Forms.Label();
            this.buttonManage = new System.Windows.Forms.Button();
            this.groupBoxShaded = new System.Windows.Forms.GroupBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.comboBoxShadeQuality = new System.Windows.Forms.ComboBox();
            this.comboBoxShadePlot = new System.Windows.Forms.ComboBox();
            this.labelShadeDPI = new System.Windows.Forms.Label();
            this.labelQuality = new System.Windows.Forms.Label();
            this.labelShadePlot = new System.Windows.Forms.Label();
            this.buttonSaveGlobal = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.pageSetupImport = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxPaperSizeAndOrientation.SuspendLayout();
            this.groupBoxPlotStyleTable.SuspendLayout();
            this.groupBoxPlotArea.SuspendLayout();
            this.groupBoxPlotScale.SuspendLayout();
            this.groupBoxPlotOffset.SuspendLayout();
            this.groupBoxPlotOptions.SuspendLayout();
            this.groupBoxShaded.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxUnits, "comboBoxUnits");
            this.comboBoxUnits.Items.AddRange(new object[] {
            "comboBoxUnits.Items",
            "comboBoxUnits.Items1"});
            this.comboBoxUnits.Name = "comboBoxUnits";
            this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
            // 
            // groupBoxPaperSizeAndOrientation
            // 
            this.groupBoxPaperSizeAndOrientation.Controls.Add(this.comboBoxPaperSize);
            this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonPortrait);
            this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonLandscape);
            this.groupBoxPaperSizeAndOrientation.Controls.Add(this.labelPaperSize);
            resources.ApplyResources(this.groupBoxPaperSizeAndOrientation, "groupBoxPaperSizeAndOrientation");
            this.groupBoxPaperSizeAndOrientation.Name = "groupBoxPaperSizeAndOrientation";
            this.groupBoxPaperSizeAndOrientation.TabStop = false;
            // 
            // comboBoxPaperSize
            // 
            this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPaperSize, "comboBoxPaperSize");
            this.comboBoxPaperSize.Name = "comboBoxPaperSize";
            this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
            this.radioButtonPortrait.Name = "radioButtonPortrait";
            this.radioButtonPortrait.Click += new System.EventHandler(this.radioButtonPortrait_Click);
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
            this.radioButtonLandscape.Name = "radioButtonLandscape";
            this.radioButtonLandscape.Click += new System.EventHandler(this.radioButtonLandscape_Click);
            // 
            // labelPaperSize
            // 
            resources.ApplyResources(this.labelPaperSize, "labelPaperSize");
            this.labelPaperSize.Name = "labelPaperSize";
            // 
            // groupBoxPlotStyleTable
            // 
            this.groupBoxPlotStyleTable.Controls.Add(this.comboBoxPenAssignments);
            resources.ApplyResources(this.groupBoxPlotStyleTable, "groupBoxPlotStyleTable");
            this.groupBoxPlotStyleTable.Name = "groupBoxPlotStyleTable";
            this.groupBoxPlotStyleTable.TabStop = false;
            // 
            // comboBoxPenAssignments
            // 
            this.comboBoxPenAssignments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPenAssignments, "comboBoxPenAssignments");
            this.comboBoxPenAssignments.Name = "comboBoxPenAssignments";
            this.comboBoxPenAssignments.SelectedIndexChanged += new System.EventHandler(this.comboBoxPenAssignments_SelectedIndexChanged);
            // 
            // groupBoxPlotArea
            // 
            this.groupBoxPlotArea.Controls.Add(this.labelWhatToPlot);
            this.groupBoxPlotArea.Controls.Add(this.buttonWindow);
            this.groupBoxPlotArea.Controls.Add(this.comboBoxWhatToPlot);
            this.groupBoxPlotArea.Controls.Add(this.comboBoxView);
            resources.ApplyResources(this.groupBoxPlotArea, "groupBoxPlotArea");
            this.groupBoxPlotArea.Name = "groupBoxPlotArea";
            this.groupBoxPlotArea.TabStop = false;
            // 
            // labelWhatToPlot
            // 
            resources.ApplyResources(this.labelWhatToPlot, "labelWhatToPlot");
            this.labelWhatToPlot.Name = "labelWhatToPlot";
            // 
            // buttonWindow
            // 
            resources.ApplyResources(this.buttonWindow, "buttonWindow");
            this.buttonWindow.Name = "buttonWindow";
            this.buttonWindow.Click += new System.EventHandler(this.buttonWindow_Click);
            // 
            // comboBoxWhatToPlot
            // 
            this.comboBoxWhatToPlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWhatToPlot.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxWhatToPlot, "comboBoxWhatToPlot");
            this.comboBoxWhatToPlot.Name = "comboBoxWhatToPlot";
            this.comboBoxWhatToPlot.SelectedIndexChanged += new System.EventHandler(this.comboBoxWhatToPlot_SelectedIndexChanged);
            // 
            // comboBoxView
            // 
            this.comboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxView, "comboBoxView");
            this.comboBoxView.Name = "comboBoxView";
            this.comboBoxView.SelectedIndexChanged += new System.EventHandler(this.comboBoxView_SelectedIndexChanged);
            // 
            // groupBoxPlotScale
            // 
            this.groupBoxPlotScale.Controls.Add(this.checkBoxFitToPage);
            this.groupBoxPlotScale.Controls.Add(this.checkBoxScaleLineweights);
            this.groupBoxPlotScale.Controls.Add(this.labelDrawingUnits);
            this.groupBoxPlotScale.Controls.Add(this.textBoxScaleDenom);
            this.groupBoxPlotScale.Controls.Add(this.textBoxScaleNumer);
            this.groupBoxPlotScale.Controls.Add(this.comboBoxPlotScale);
            this.groupBoxPlotScale.Controls.Add(this.labelPlotScaleScale);
            this.groupBoxPlotScale.Controls.Add(this.comboBoxUnits);
            this.groupBoxPlotScale.Controls.Add(this.labelEquals);
            resources.ApplyResources(this.groupBoxPlotScale, "groupBoxPlotScale");
            this.groupBoxPlotScale.Name = "groupBoxPlotScale";
            this.groupBoxPlotScale.TabStop = false;
            // 
            // checkBoxFitToPage
            // 
            resources.ApplyResources(this.checkBoxFitToPage, "checkBoxFitToPage");
            this.checkBoxFitToPage.Name = "checkBoxFitToPage";
            this.checkBoxFitToPage.UseVisualStyleBackColor = true;
            this.checkBoxFitToPage.CheckedChanged += new System.EventHandler(this.checkBoxFitToPage_CheckedChanged);
            // 
            // checkBoxScaleLineweights
            // 
            resources.ApplyResources(this.checkBoxScaleLineweights, "checkBoxScaleLineweights");
            this.checkBoxScaleLineweights.Name = "checkBoxScaleLineweights";
            // 
            // labelDrawingUnits
            // 
            resources.ApplyResources(this.labelDrawingUnits, "labelDrawingUnits");
            this.labelDrawingUnits.Name = "labelDrawingUnits";
            // 
            // textBoxScaleDenom
            // 
            resources.ApplyResources(this.textBoxScaleDenom, "textBoxScaleDenom");
            this.textBoxScaleDenom.Name = "textBoxScaleDenom";
            this.textBoxScaleDenom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
            this.textBoxScaleDenom.Leave += new System.EventHandler(this.textBoxValidator);
            // 
            // textBoxScaleNumer
            // 
            resources.ApplyResources(this.textBoxScaleNumer, "textBoxScaleNumer");
            this.textBoxScaleNumer.Name = "textBoxScaleNumer";
            this.textBoxScaleNumer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
            this.textBoxScaleNumer.Leave += new System.EventHandler(this.textBoxValidator);
            // 
            // comboBoxPlotScale
            // 
            this.comboBoxPlotScale.DropDownHeight = 212;
            this.comboBoxPlotScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPlotScale, "comboBoxPlotScale");
            this.comboBoxPlotScale.Items.AddRange(new object[] {
            "comboBoxPlotScale.Items",
            "comboBoxPlotScale.Items1",
            "comboBoxPlotScale.Items2",
            "comboBoxPlotScale.Items3",
            "comboBoxPlotScale.Items4",
            "comboBoxPlotScale.Items5",
            "comboBoxPlotScale.Items6",
            "comboBoxPlotScale.Items7",
            "comboBoxPlotScale.Items8",
            "comboBoxPlotScale.Items9",
            "comboBoxPlotScale.Items10",
            "comboBoxPlotScale.Items11",
            "comboBoxPlotScale.Items12",
            "comboBoxPlotScale.Items13",
            "comboBoxPlotScale.Items14",
            "comboBoxPlotScale.Items15",
            "comboBoxPlotScale.Items16",
            "comboBoxPlotScale.Items17",
            "comboBoxPlotScale.Items18",
            "comboBoxPlotScale.Items19",
            "comboBoxPlotScale.Items20",
            "comboBoxPlotScale.Items21",
            "comboBoxPlotScale.Items22",
            "comboBoxPlotScale.Items23",
            "comboBoxPlotScale.Items24",
            "comboBoxPlotScale.Items25",
            "comboBoxPlotScale.Items26",
            "comboBoxPlotScale.Items27",
            "comboBoxPlotScale.Items28",
            "comboBoxPlotScale.Items29",
            "comboBoxPlotScale.Items30",
            "comboBoxPlotScale.Items31",
            "comboBoxPlotScale.Items32"});
            this.comboBoxPlotScale.Name = "comboBoxPlotScale";
            this.comboBoxPlotScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlotScale_SelectedIndexChanged);
            // 
            // labelPlotScaleScale
            // 
            resources.ApplyResources(this.labelPlotScaleScale, "labelPlotScaleScale");
            this.labelPlotScaleScale.Name = "labelPlotScaleScale";
            // 
            // labelEquals
            // 
            resources.ApplyResources(this.labelEquals, "labelEquals");
            this.labelEquals.Name = "labelEquals";
            // 
            // groupBoxPlotOffset
            // 
            this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotUnitsX);
            this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotUnitsY);
            this.groupBoxPlotOffset.Controls.Add(this.textBoxCenterThePlotY);
            this.groupBoxPlotOffset.Controls.Add(this.textBoxCenterThePlotX);
            this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotY);
            this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotX);
            this.groupBoxPlotOffset.Controls.Add(this.checkBoxCenterThePlot);
            resources.ApplyResources(this.groupBoxPlotOffset, "groupBoxPlotOffset");
            this.groupBoxPlotOffset.Name = "groupBoxPlotOffset";
            this.groupBoxPlotOffset.TabStop = false;
            // 
            // labelCenterThePlotUnitsX
            // 
            resources.ApplyResources(this.labelCenterThePlotUnitsX, "labelCenterThePlotUnitsX");
            this.labelCenterThePlotUnitsX.Name = "labelCenterThePlotUnitsX";
            // 
            // labelCenterThePlotUnitsY
            // 
            resources.ApplyResources(this.labelCenterThePlotUnitsY, "labelCenterThePlotUnitsY");
            this.labelCenterThePlotUnitsY.Name = "labelCenterThePlotUnitsY";
            // 
            // textBoxCenterThePlotY
            // 
            resources.ApplyResources(this.textBoxCenterThePlotY, "textBoxCenterThePlotY");
            this.textBoxCenterThePlotY.Name = "textBoxCenterThePlotY";
            this.textBoxCenterThePlotY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
            this.textBoxCenterThePlotY.Leave += new System.EventHandler(this.textBoxValidator);
            // 
            // textBoxCenterThePlotX
            // 
            resources.ApplyResources(this.textBoxCenterThePlotX, "textBoxCenterThePlotX");
            this.textBoxCenterThePlotX.Name = "textBoxCenterThePlotX";
            this.textBoxCenterThePlotX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
            this.textBoxCenterThePlotX.Leave += new System.EventHandler(this.textBoxValidator);
            // 
            // labelCenterThePlotY
            // 
            resources.ApplyResources(this.labelCenterThePlotY, "labelCenterThePlotY");
            this.labelCenterThePlotY.Name = "labelCenterThePlotY";
            // 
            // labelCenterThePlotX
            // 
            resources.ApplyResources(this.labelCenterThePlotX, "labelCenterThePlotX");
            this.labelCenterThePlotX.Name = "labelCenterThePlotX";
            // 
            // checkBoxCenterThePlot
            // 
            resources.ApplyResources(this.checkBoxCenterThePlot, "checkBoxCenterThePlot");
            this.checkBoxCenterThePlot.Name = "checkBoxCenterThePlot";
            this.checkBoxCenterThePlot.Click += new System.EventHandler(this.checkBoxCenterThePlot_Click);
            // 
            // groupBoxPlotOptions
            // 
            this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotTransparency);
            this.groupBoxPlotOptions.Controls.Add(this.checkBoxHideObjects);
            this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotPaperspaceLast);
            this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotWithPlotStyles);
            this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotObjectLineweights);
            resources.ApplyResources(this.groupBoxPlotOptions, "groupBoxPlotOptions");
            this.groupBoxPlotOptions.Name = "groupBoxPlotOptions";
            this.groupBoxPlotOptions.TabStop = false;
            // 
            // checkBoxPlotTransparency
            // 
            resources.ApplyResources(this.checkBoxPlotTransparency, "checkBoxPlotTransparency");
            this.checkBoxPlotTransparency.Name = "checkBoxPlotTransparency";
            // 
            // checkBoxHideObjects
            // 
            resources.ApplyResources(this.checkBoxHideObjects, "checkBoxHideObjects");
            this.checkBoxHideObjects.Name = "checkBoxHideObjects";
            // 
            // checkBoxPlotPaperspaceLast
            // 
            resources.ApplyResources(this.checkBoxPlotPaperspaceLast, "checkBoxPlotPaperspaceLast");
            this.checkBoxPlotPaperspaceLast.Name = "checkBoxPlotPaperspaceLast";
            // 
            // checkBoxPlotWithPlotStyles
            // 
            resources.ApplyResources(this.checkBoxPlotWithPlotStyles, "checkBoxPlotWithPlotStyles");
            this.checkBoxPlotWithPlotStyles.Name = "checkBoxPlotWithPlotStyles";
            this.checkBoxPlotWithPlotStyles.Click += new System.EventHandler(this.checkBoxPlotWithPlotStyles_Click);
            // 
            // checkBoxPlotObjectLineweights
            // 
            resources.ApplyResources(this.checkBoxPlotObjectLineweights, "checkBoxPlotObjectLineweights");
            this.checkBoxPlotObjectLineweights.Name = "checkBoxPlotObjectLineweights";
            // 
            // comboBoxPageSetupSelect
            // 
            this.comboBoxPageSetupSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageSetupSelect.DropDownWidth = 350;
            this.comboBoxPageSetupSelect.Items.AddRange(new object[] {
            "comboBoxPageSetupSelect.Items",
            "comboBoxPageSetupSelect.Items1",
            "comboBoxPageSetupSelect.Items2"});
            resources.ApplyResources(this.comboBoxPageSetupSelect, "comboBoxPageSetupSelect");
            this.comboBoxPageSetupSelect.Name = "comboBoxPageSetupSelect";
            this.comboBoxPageSetupSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetupSelect_SelectedIndexChanged);
            // 
            // labelPageSetupSelect
            // 
            resources.ApplyResources(this.labelPageSetupSelect, "labelPageSetupSelect");
            this.labelPageSetupSelect.Name = "labelPageSetupSelect";
            // 
            // buttonManage
            // 
            resources.ApplyResources(this.buttonManage, "buttonManage");
            this.buttonManage.Name = "buttonManage";
            this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
            // 
            // groupBoxShaded
            // 
            this.groupBoxShaded.Controls.Add(this.textBox1);
            this.groupBoxShaded.Controls.Add(this.comboBoxShadeQuality);
            this.groupBoxShaded.Controls.Add(this.comboBoxShadePlot);
            this.groupBoxShaded.Controls.Add(this.labelShadeDPI);
            this.groupBoxShaded.Controls.Add(this.labelQuality);
            this.groupBoxShaded.Controls.Add(this.labelShadePlot);
            resources.ApplyResources(this.groupBoxShaded, "groupBoxShaded");
            this.groupBoxShaded.Name = "groupBoxShaded";
            this.groupBoxShaded.TabStop = false;
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // comboBoxShadeQuality
            // 
            this.comboBoxShadeQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxShadeQuality.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxShadeQuality, "comboBoxShadeQuality");
            this.comboBoxShadeQuality.Name = "comboBoxShadeQuality";
            // 
            // comboBoxShadePlot
            // 
            this.comboBoxShadePlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxShadePlot.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxShadePlot, "comboBoxShadePlot");
            this.comboBoxShadePlot.Name = "comboBoxShadePlot";
            // 
            // labelShadeDPI
            // 
            resources.ApplyResources(this.labelShadeDPI, "labelShadeDPI");
            this.labelShadeDPI.Name = "labelShadeDPI";
            // 
            // labelQuality
            // 
            resources.ApplyResources(this.labelQuality, "labelQuality");
            this.labelQuality.Name = "labelQuality";
            // 
            // labelShadePlot
            // 
            resources.ApplyResources(this.labelShadePlot, "labelShadePlot");
            this.labelShadePlot.Name = "labelShadePlot";
            // 
            // buttonSaveGlobal
            // 
            resources.ApplyResources(this.buttonSaveGlobal, "buttonSaveGlobal");
            this.buttonSaveGlobal.Name = "buttonSaveGlobal";
            this.buttonSaveGlobal.UseVisualStyleBackColor = true;
            this.buttonSaveGlobal.Click += new System.EventHandler(this.buttonSaveGlobal_Click);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // pageSetupImport
            // 
            this.pageSetupImport.DefaultExt = "dwg";
            resources.ApplyResources(this.pageSetupImport, "pageSetupImport");
            this.pageSetupImport.Multiselect = true;
            // 
            // AcadPageSetupTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonSaveGlobal);
            this.Controls.Add(this.buttonManage);
            this.Controls.Add(this.comboBoxPageSetupSelect);
            this.Controls.Add(this.labelPageSetupSelect);
            this.Controls.Add(this.groupBoxPlotOptions);
            this.Controls.Add(this.groupBoxPlotOffset);
            this.Controls.Add(this.groupBoxPlotScale);
            this.Controls.Add(this.groupBoxPlotArea);
            this.Controls.Add(this.groupBoxPlotStyleTable);
            this.Controls.Add(this.groupBoxPaperSizeAndOrientation);
            this.Controls.Add(this.groupBoxShaded);
            this.Name = "AcadPageSetupTab";
            this.groupBoxPaperSizeAndOrientation.ResumeLayout(false);
            this.groupBoxPaperSizeAndOrientation.PerformLayout();
            this.groupBoxPlotStyleTable.ResumeLayout(false);
            this.groupBoxPlotArea.ResumeLayout(false);
            this.groupBoxPlotArea.PerformLayout();
            this.groupBoxPlotScale.ResumeLayout(false);
            this.groupBoxPlotScale.PerformLayout();
            this.groupBoxPlotOffset.ResumeLayout(false);
            this.groupBoxPlotOffset.PerformLayout();
            this.groupBoxPlotOptions.ResumeLayout(false);
            this.groupBoxShaded.ResumeLayout(false);
            this.groupBoxShaded.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #region UI handlers
        private void checkBoxCenterThePlot_Click(object sender, EventArgs e)
        {
            this.ProcessCenterPlot();
        }
        
        private void checkBoxPlotWithPlotStyles_Click(object sender, EventArgs e)
        {
            this.ProcessPlotWithPlotStyles();
        }
        
        private void comboBoxPenAssignments_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProcessPlotStyles();
        }
        
        private void comboBoxWhatToPlot_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProcessPlotType(true);
        }
        
        private void comboBoxPlotScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProcessScale();
        }
        
        private void comboBoxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProcessPaperSize();
        }
        
        private void radioButtonLandscape_Click(object sender, EventArgs e)
        {
            this.ProcessOrientation(true);
        }
        
        private void radioButtonPortrait_Click(object sender, EventArgs e)
        {
            this.ProcessOrientation(false);
        }

        private void comboBoxUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxUnits.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsInches)
            {
                Tab.AcadPageSetupTab.m_oUnits.Unit = SDK.Units.BbUnits.INCHES;
            }
            if (comboBoxUnits.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsMM)
            {
                Tab.AcadPageSetupTab.m_oUnits.Unit = SDK.Units.BbUnits.MILLIMETERS;
            }
        }
        
        private void textBoxKeyPressHandler(object sender, KeyPressEventArgs e)
        {
            var txtbox = (TextBox)sender;
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref txtbox);
            }
        }

        private void textBoxValidator(object sender, EventArgs e)
        {
            var txtbox = (TextBox)sender;
            try
            {
                double value = double.Parse(txtbox.Text);
                txtbox.Text = value.ToString();
            }
            catch (Exception)
            {
                txtbox.Text = "0";
            }
            Tab.AcadPageSetupTab.m_oUnits.FormatTextBox(ref txtbox);
        }
        
        private void buttonWindow_Click(object sender, EventArgs e)
        {
            GetRectangle();
        }
        
        private void comboBoxView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.comboBoxView, this.comboBoxView.Text);
            if (!this.m_bDisableCombBoxSelectEvent)
            {
                this.comboBoxWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MsgView;
            }
        }
        
        private void comboBoxPageSetupSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_bDisableCombBoxSelectEvent)
            {
                return;
            }
            HandlePageSetupSelection(comboBoxPageSetupSelect, () => HandleSettings() );
        }

	    private void buttonManage_Click(object sender, EventArgs e)
	    {
		    try
		    {
			    using (var form = new SDK.GUI.PageSetupManagementForm(m_oPlugin.GetActiveDoc()))
			    if (form.ShowDialog(this) == DialogResult.OK)
			    {
				    m_bDisableCombBoxSelectEvent = true;

				    string selectedSetupName = comboBoxPageSetupSelect.SelectedItem != null ? comboBoxPageSetupSelect.SelectedItem.ToString() : null;
				    string defaultSetupName = PageSetup.DefaultPageSetup;

				    LoadPageSetups();

				    bool found = false;
				    SDK.GUI.PageSetupListItem defaultItem = null;
				    foreach (SDK.GUI.PageSetupListItem item in comboBoxPageSetupSelect.Items)
				    {
					    string itemText = item.ToString();
					    if (itemText == selectedSetupName)
					    {
						    comboBoxPageSetupSelect.SelectedItem = item;
						    found = true;
						    break;
					    }
					    
					    if (itemText == defaultSetupName)
					    {
						    defaultItem = item;
					    }
				    }
				    
				    m_bDisableCombBoxSelectEvent = false;

				    // TB3-1792: The selected item was deleted in this case, so we need to select the default
				    // page setup. This is less confusing for the user than leaving a saved page setup selected in the
				    // drop-down while they're editing values that they don't understand aren't stored.
				    if (!found)
				    {
					    if (defaultItem != null)
					    {
						    comboBoxPageSetupSelect.SelectedItem = defaultItem;
					    }
					    else
					    {
						    // There's no sensible default if the item that's selected doesn't exist. 
						    comboBoxPageSetupSelect.SelectedIndex = 0;
					    }
				    }
			    }
		    }
		    catch (System.Exception ex)
		    {
			    SDK.PushbuttonPub.log.Err("Tab.AcadPageSetupTab.buttonManage_Click()", null, ex);
		    }
	    }
        
        private void ProcessFitToPage()
        {
            bool bEnable = !checkBoxFitToPage.Checked;
            this.comboBoxPlotScale.Enabled = bEnable;
            this.labelPlotScaleScale.Enabled = bEnable;

            if (bEnable)
                ProcessScale();
            else
            {
                this.textBoxScaleNumer.Enabled = bEnable;
                this.textBoxScaleDenom.Enabled = bEnable;
            }

            this.labelDrawingUnits.Enabled = bEnable;
            this.labelEquals.Enabled = bEnable;
        }

        private void checkBoxFitToPage_CheckedChanged(object sender, EventArgs e)
        {
            ProcessFitToPage();
        }

        private void buttonSaveGlobal_Click(object sender, EventArgs e)
        {
            this.OnOk(null, null);
        }
        #endregion

        private bool ContainsPageSetup(SDK.PageSetupItem pItem)
        {
            return comboBoxPageSetupSelect.Items.Cast<SDK.GUI.PageSetupListItem>().Any(psli => string.Compare(psli.Name, pItem.PageSetup, true) == 0 &&
                                                                                               string.Compare(psli.FileName, pItem.PageSetupFileName, true) == 0);
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.pageSetupImport.ShowDialog(this) == DialogResult.OK)
                {
                    var fileNames = this.pageSetupImport.FileNames;
                    if (fileNames != null)
                    {
                        foreach (var fileName in fileNames)
                        {
                            var pageSetups = this.m_oPlugin.GetApplicationPageSetups(fileName);
                            foreach (var pageSettingName in pageSetups)
                            {
                                var item = new SDK.PageSetupItem();
                                item.PageSetup = pageSettingName;
                                item.PageSetupFileName = fileName;

                                if (!this.m_oImportedPageSetups.Contains(item) &&
                                    !ContainsPageSetup(item))
                                {
                                    // TB3-1801: New native support for "Import" page setups
                                    this.comboBoxPageSetupSelect.Items.Insert(ImportPageSetupIndex, new SDK.GUI.PageSetupListItem(SDK.pbPageSetupTypeEnu.Import, pageSettingName, pageSettingName + " (Imported)", fileName, ImportPageSetupIndex++, true));
                                    this.m_oImportedPageSetups.Add(item);
                                } 
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                SDK.PushbuttonPub.log.Err("buttonImport_Click()", null, ex);
            }
        }

        public override string  ApplicationName 
        {
		    get {return AUTOCAD;}
	    }
 
        public override string ImportedTag
        {
		    get { return IMPORTED;}
	    }
        private void LocalizeTextContent()
        {
            Caption = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;
            buttonImport.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonImport_AcadPageSetupTab;
            buttonManage.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonManage;
            buttonSaveGlobal.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonSaveGlobal;
            buttonWindow.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonWindow;
            checkBoxCenterThePlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxCenterThePlot;
            checkBoxFitToPage.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxFitToPage;
            checkBoxHideObjects.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxHideObjects;
            checkBoxPlotObjectLineweights.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxPlotObjectLineweights;
            checkBoxPlotPaperspaceLast.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxPlotPaperspaceLast;
            checkBoxPlotTransparency.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxPlotTransparency;
            checkBoxPlotWithPlotStyles.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxPlotWithPlotStyles;
            checkBoxScaleLineweights.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxScaleLineweights;
            comboBoxPageSetupSelect.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPageSetupSelectItems;
            comboBoxPageSetupSelect.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.STR_CUSTOM;
            comboBoxPageSetupSelect.Items[2] = Mirilix.Plugin.Localization.CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;
            comboBoxPlotScale.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.STR_CUSTOM;
            comboBoxPlotScale.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems1;
            comboBoxPlotScale.Items[10] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems10;
            comboBoxPlotScale.Items[11] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems11;
            comboBoxPlotScale.Items[12] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems12;
            comboBoxPlotScale.Items[13] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems13;
            comboBoxPlotScale.Items[14] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems14;
            comboBoxPlotScale.Items[15] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems15;
            comboBoxPlotScale.Items[16] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems16;
            comboBoxPlotScale.Items[17] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems17;
            comboBoxPlotScale.Items[18] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems18;
            comboBoxPlotScale.Items[19] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems19;
            comboBoxPlotScale.Items[2] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems2;
            comboBoxPlotScale.Items[20] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems20;
            comboBoxPlotScale.Items[21] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems21;
            comboBoxPlotScale.Items[22] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems22;
            comboBoxPlotScale.Items[23] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems23;
            comboBoxPlotScale.Items[24] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems24;
            comboBoxPlotScale.Items[25] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems25;
            comboBoxPlotScale.Items[26] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems26;
            comboBoxPlotScale.Items[27] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems27;
            comboBoxPlotScale.Items[28] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems28;
            comboBoxPlotScale.Items[29] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems29;
            comboBoxPlotScale.Items[3] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems3;
            comboBoxPlotScale.Items[30] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems30;
            comboBoxPlotScale.Items[31] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems31;
            comboBoxPlotScale.Items[32] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems32;
            comboBoxPlotScale.Items[4] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems4;
            comboBoxPlotScale.Items[5] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems5;
            comboBoxPlotScale.Items[6] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems6;
            comboBoxPlotScale.Items[7] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems7;
            comboBoxPlotScale.Items[8] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems8;
            comboBoxPlotScale.Items[9] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxPlotScaleItems9;
            comboBoxUnits.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsInches;
            comboBoxUnits.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxUnitsItems1;
            groupBoxPaperSizeAndOrientation.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPaperSizeAndOrientation_AcadPageSetupTab;
            groupBoxPlotArea.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPlotArea;
            groupBoxPlotOffset.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPlotOffset;
            groupBoxPlotOptions.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPlotOptions;
            groupBoxPlotScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPlotScale;
            groupBoxPlotStyleTable.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPlotStyleTable;
            groupBoxShaded.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxShaded;
            labelCenterThePlotUnitsX.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsInches;
            labelCenterThePlotUnitsY.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.UtilMsgUnitsInches;
            labelCenterThePlotX.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelCenterThePlotX;
            labelCenterThePlotY.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelCenterThePlotY;
            labelDrawingUnits.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelDrawingUnits;
            labelEquals.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelEquals;
            labelPageSetupSelect.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPageSetupSelect;
            labelPaperSize.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.PaperSizeCaption;
            labelPlotScaleScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPlotScaleScale;
            labelQuality.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelQuality;
            labelShadeDPI.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelShadeDPI;
            labelShadePlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelShadePlot;
            labelWhatToPlot.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelWhatToPlot;
            pageSetupImport.Filter = Mirilix.Plugin.Localization.CoreLoc.Translated.PageSetupImportFilter;
            radioButtonPortrait.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonPortraitAcad;
            radioButtonLandscape.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonLandscapeAcad;
        }
    }
}
