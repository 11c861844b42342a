/*
 * Shows and edits the print page setup of the active document. The user picks the document's
 * native setup, a custom one, or one of the named global setups, and then edits options such as
 * orientation, placement, zoom, paper size and quality. LoadSettings takes the document's page
 * setup object and media list, builds the selector and selects the stored entry. Each selector
 * change re-initializes the document's page setup, then HandleSettings copies its values into the
 * controls and ProcessSettings decides which controls may be edited. SaveSettings writes control
 * state back under the string keys declared below and then calls Update. The selector order
 * (native at 0, custom at 1, globals from 2) is relied on by every switch that compares
 * SelectedIndex with the page setup type enum.
 */
namespace Mirilix.Tab
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using SelviDex;
  using SelviDex.GUI;
  using Mirilix.Plugin.Localization;

  public class RevitPageSetupTab : ATabin
  {
    /// <summary>
    /// Key for the page setup type, stored as the integer value of pbPageSetupTypeEnu.
    /// </summary>
    private const string USE_PAGE_SETUP = "UsePageSetup";
    /// <summary>
    /// These public keys name each option in the page setup object; they are passed to the
    /// Get/GetInt/GetString/GetBool readers and to Set.
    /// </summary>
    public const string PAGE_ORIENTATION = "PageOrientation";
    public const string HIDDEN_LINE_VIEWS = "HiddenLineViews";
    public const string PAPER_PLACEMENT = "PaperPlacement";
    public const string MARGIN_TYPE = "MarginType";
    public const string USER_DEFINED_MARGIN_X = "UserDefinedMarginX";
    public const string USER_DEFINED_MARGIN_Y = "UserDefinedMarginY";
    public const string ZOOM_TYPE = "ZoomType";
    public const string ZOOM = "Zoom";
    public const string VIEW_LINKS_IN_BLUE = "ViewLinksInBlue";
    public const string HIDE_REF_OR_WORK_PLANES = "HideRefOrWorkPlanes";
    public const string HIDE_UNREFERENCED_VIEW_TAGS = "HideUnreferencedViewTags";
    public const string HIDE_SCOPE_BOXES = "HideScopeBoxes";
    public const string HIDE_CROP_BOUNDARIES = "HideCropBoundaries";
    public const string REPLACE_HALFTONE_WITH_THIN_LINES = "ReplaceHalftoneWithThinLines";
    public const string RASTER_QUALITY = "RasterQuality";
    public const string COLOR_DEPTH = "ColorDepth";
    /// <summary>
    /// The value under this key is cast to List&lt;Media&gt; in LoadSettings, so it must hold that
    /// type.
    /// </summary>
    public const string MEDIAS = "Medias";
    public const string PLOT_SIZE_TYPE = "PlotSizeType";
    public const string MEDIA_NAME = "MediaName";
    public const string PAPER_WIDTH = "PaperWidth";
    public const string PAPER_HEIGHT = "PaperHeight";
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Button buttonSaveGlobal;
    private System.Windows.Forms.Button buttonManage;
		private System.Windows.Forms.ComboBox comboBoxPageSetup;
    private System.Windows.Forms.Label labelPageSetupSelect;
    private System.Windows.Forms.GroupBox groupBoxPaperSizeAndOrientation;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox comboBox1;
    private System.Windows.Forms.RadioButton radioButton1;
    private System.Windows.Forms.RadioButton radioButton2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxPaperSize;
    private System.Windows.Forms.RadioButton radioButtonPortrait;
    private System.Windows.Forms.RadioButton radioButtonLandscape;
    private System.Windows.Forms.Label labelPaperSize;
    private GroupBox groupBoxPaperPlacement;
    private GroupBox groupBoxHiddenLineViews;
    private GroupBox groupBoxZoom;
    private GroupBox groupBoxAppearance;
    private GroupBox groupBoxOptions;
    private CheckBox checkBoxHideRefWorkPlanes;
    private CheckBox checkBoxViewLinksInBlue;
    private RadioButton radioButtonZoom;
    private RadioButton radioButtonFitToPage;
    private CheckBox checkBoxReplaceHalftoneWithThinLines;
    private CheckBox checkBoxHideCropBoundaries;
    private CheckBox checkBoxHideScopeBoxes;
    private CheckBox checkBoxHideUnreferencedViewTags;
    private Label label4;
    private NumericUpDown numericUpDownZoomSize;
    private Label label5;
    private ComboBox comboBoxOffsetFromCorner;
    private RadioButton radioButtonOffsetFromCorner;
    private RadioButton radioButtonCenter;
    private RadioButton radioButtonRasterProcessing;
    private RadioButton radioButtonVectorProcessing;
    private Label label6;
    private ComboBox comboBoxRasterQuality;
    private Label label8;
    private TextBox textBoxOffsetFromCornerX;
    private Label label9;
    private TextBox textBoxOffsetFromCornerY;
    private ComboBox comboBoxColorDepth;
    private Label label7;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Page setup of the active document, taken in LoadSettings. HandleSettings does nothing while
    /// it is still null.
    /// </summary>
    private APageSetup m_oPageSetup;
    /// <summary>
    /// All media known to the page setup; only entries whose Display flag is set are offered in the
    /// paper size list.
    /// </summary>
    private System.Collections.Generic.List<Media> m_oMediaList;
    /// <summary>
    /// Whether global page setups may be written. It is set in LoadPageSetups and controls the
    /// manage button and whether options are editable while a global setup is selected.
    /// </summary>
    private bool m_bGlobalIsWritable;

    #region *** Constructor ***

    /// <summary>
    /// Localization must run after InitializeComponent because it overwrites, by index, the
    /// placeholder items the designer put into the combo boxes.
    /// </summary>
    public RevitPageSetupTab()
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();
      LocalizeTextContent();
      HelpContextID = 50;
    }
    #endregion
    #region *** localization ***

    /// <summary>
    /// Replaces designer texts with translated strings. The indexed Items assignments need the
    /// combo boxes to already hold at least that many items: page setup 3, paper size 1, offset 3,
    /// raster quality 4, color depth 3.
    /// </summary>
    private void LocalizeTextContent()
    {
      this.Caption = CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;

      this.checkBoxHideCropBoundaries.Text = CoreLoc.Translated.CheckBoxHideCropBoundaries;
      this.checkBoxHideRefWorkPlanes.Text = CoreLoc.Translated.CheckBoxHideRefWorkPlanes;
      this.checkBoxHideScopeBoxes.Text = CoreLoc.Translated.CheckBoxHideScopeBoxes;
      this.checkBoxHideUnreferencedViewTags.Text = CoreLoc.Translated.CheckBoxHideUnreferencedViewTags;
      this.checkBoxReplaceHalftoneWithThinLines.Text = CoreLoc.Translated.CheckBoxReplaceHalftoneWithThinLines;
      this.checkBoxViewLinksInBlue.Text = CoreLoc.Translated.CheckBoxViewLinksInBlue;
      this.comboBoxColorDepth.Items[0] = CoreLoc.Translated.ComboBoxColorDepthItems;
      this.comboBoxColorDepth.Items[1] = CoreLoc.Translated.RadioButtonGrayscale;
      this.comboBoxColorDepth.Items[2] = CoreLoc.Translated.StrBlendModeColor;
      this.comboBoxOffsetFromCorner.Items[0] = CoreLoc.Translated.ComboBoxOffsetFromCornerItems;
      this.comboBoxOffsetFromCorner.Items[1] = CoreLoc.Translated.ComboBoxOffsetFromCornerItems1;
      this.comboBoxOffsetFromCorner.Items[2] = CoreLoc.Translated.ComboBoxOffsetFromCornerItems2;
      // These page setup placeholders exist only until LoadPageSetups clears the list and refills
      // it with PageSetupListItem entries.
      this.comboBoxPageSetup.Items[0] = CoreLoc.Translated.ComboBoxPageSetupItems_RevitPageSetupTab;
      this.comboBoxPaperSize.Items[0] = CoreLoc.Translated.StrDefault;
      this.comboBoxRasterQuality.Items[0] = CoreLoc.Translated.SaveAsDialogJPEGQualityLow;
      this.comboBoxRasterQuality.Items[1] = CoreLoc.Translated.SaveAsDialogJPEGQualityMedium;
      this.comboBoxRasterQuality.Items[2] = CoreLoc.Translated.SaveAsDialogJPEGQualityHigh;
      this.comboBoxRasterQuality.Items[3] = CoreLoc.Translated.ComboBoxRasterQualityItems3;
      this.comboBoxPageSetup.Items[1] = CoreLoc.Translated.STR_CUSTOM;
      this.comboBoxPageSetup.Items[2] = CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;
      this.groupBoxAppearance.Text = CoreLoc.Translated.GroupBoxAppearance;
      this.groupBoxHiddenLineViews.Text = CoreLoc.Translated.GroupBoxHiddenLineViews;
      this.groupBoxOptions.Text = CoreLoc.Translated.GroupBoxOptions;
      this.groupBoxPaperPlacement.Text = CoreLoc.Translated.GroupBoxPaperPlacement;
      this.groupBoxPaperSizeAndOrientation.Text = CoreLoc.Translated.GroupBoxPaperSizeAndOrientation_RevitPageSetupTab;
      this.groupBoxZoom.Text = CoreLoc.Translated.RadioButtonZoom;
      this.label1.Text = CoreLoc.Translated.Label2_RevitPageSetupTab;
      this.label2.Text = CoreLoc.Translated.Label2_RevitPageSetupTab;
      this.label3.Text = CoreLoc.Translated.PaperSizeCaption;
      this.label4.Text = CoreLoc.Translated.Label4;
      this.label5.Text = CoreLoc.Translated.Label5;
      this.label6.Text = CoreLoc.Translated.Label6;
      this.label7.Text = CoreLoc.Translated.Label7;
      this.label8.Text = CoreLoc.Translated.Label8;
      this.label9.Text = CoreLoc.Translated.Label9;
      this.labelPaperSize.Text = CoreLoc.Translated.LabelPaperSize_RevitPageSetupTab;
      this.labelPageSetupSelect.Text = CoreLoc.Translated.LabelPageSetupSelect;
      this.radioButton1.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
      this.radioButton2.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
      this.radioButtonCenter.Text = CoreLoc.Translated.RadioButtonCenter;
      this.radioButtonFitToPage.Text = CoreLoc.Translated.RadioButtonFitToPage;
      this.radioButtonOffsetFromCorner.Text = CoreLoc.Translated.RadioButtonOffsetFromCorner;
      this.radioButtonRasterProcessing.Text = CoreLoc.Translated.RadioButtonRasterProcessing;
      this.radioButtonVectorProcessing.Text = CoreLoc.Translated.RadioButtonVectorProcessing;
      this.radioButtonZoom.Text = CoreLoc.Translated.RadioButtonZoom;
      this.radioButtonLandscape.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
      this.radioButtonPortrait.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
      this.textBoxOffsetFromCornerX.Text = CoreLoc.Translated.TextBoxOffsetFromCornerY;
      this.textBoxOffsetFromCornerY.Text = CoreLoc.Translated.TextBoxOffsetFromCornerY;
      this.buttonManage.Text = CoreLoc.Translated.ButtonManage;
      this.buttonSaveGlobal.Text = CoreLoc.Translated.ButtonSaveGlobal;
    }

    #endregion *** localization ***

    #region *** Public Functions ***

    /// <summary>
    /// Confirming the dialog saves exactly as the save button does.
    /// </summary>
    public override void OnOk(object sender, EventArgs e)
    {
      this.SaveSettings();
    }

    /// <summary>
    /// Order matters here. The page setup and media list must be set before LoadPageSetups reads
    /// names from them. Setting SelectedIndex below fires the selector handler, which
    /// re-initializes the document setup and runs HandleSettings, and that needs the media list.
    /// </summary>
    public override void LoadSettings()
    {
      this.m_oPageSetup = this.m_oPlugin.GetActiveDoc().PageSetup;
      this.m_oMediaList = (System.Collections.Generic.List<Media>)this.m_oPageSetup.Get(MEDIAS);

      this.LoadPageSetups();

      //
      //This will select the pagesetup that is loaded in the docuement.
      //
      int pagesetup = this.m_oPageSetup.GetInt(USE_PAGE_SETUP);

      // A stored type matching none of these cases leaves no entry selected, so no handler runs
      // and the controls are not refreshed.
      switch (pagesetup)
      {
        case (int)pbPageSetupTypeEnu.pbNativePageSetup:
          this.comboBoxPageSetup.SelectedIndex = 0;
          break;

        case (int)pbPageSetupTypeEnu.pbCustomPageSetup:
          this.comboBoxPageSetup.SelectedIndex = 1;
          break;

        case (int)pbPageSetupTypeEnu.pbGlobalPageSetup:
          // Global setups are matched by name, starting after the native and custom entries.
          // Example: global names A and B give items [native, custom, A, B], so a stored name B
          // selects index 3.
          string currentPageSetupSelected = this.m_oPageSetup.GetString("GlobalPageSetupSelected");
          bool found = false;
          for (int i = 2; i < this.comboBoxPageSetup.Items.Count; i++)
          {
            if (((PageSetupListItem)this.comboBoxPageSetup.Items[i]).Name == currentPageSetupSelected)
            {
              this.comboBoxPageSetup.SelectedIndex = i;
              found = true;
              break;
            }
          }
          // A stored global setup that no longer exists falls back to the native entry.
          if (!found)
          {
            this.comboBoxPageSetup.SelectedIndex = 0;
          }
          break;
      }
    }

    /// <summary>
    /// Fills the controls from a positional string array read from a file. Elements 2 to 19 hold
    /// orientation, hidden line mode, placement, margin type, margins X and Y, zoom type, zoom
    /// size, six flags, raster quality, color depth, plot size type and media name. A missing
    /// element or a value that does not parse throws; the catch logs it and leaves the controls
    /// partly updated.
    /// </summary>
    public override void LoadSettingsFromFile(string pathName)
    {
      // This read is outside the try, so a failure here reaches the caller instead of the log.
      string[] oPageSetupCachedValues = this.m_oPlugin.GetActiveDoc().GetNativeDataFromFile("PageSetup", pathName);
      
      try
      {
        PushbuttonPub.log.Log("Tab.RevitPageSetupTab.LoadSettingsFromFile()", "Importing Settings.");

        // The first element of the SelectedPageSetup data is used directly as a selector position,
        // not as a global setup name.
        int iPageSetup = Convert.ToInt32(this.m_oPlugin.GetActiveDoc().GetNativeDataFromFile("SelectedPageSetup", pathName)[0]);

        // This fires the selector handler, which fills every control from the re-initialized page
        // setup; the lines below then overwrite those controls with the file's values.
        this.comboBoxPageSetup.SelectedIndex = iPageSetup;

        // For the native setup the controls stay as HandleSettings left them, already disabled by
        // ProcessSettings.
        if (iPageSetup == (int)pbPageSetupTypeEnu.pbNativePageSetup)
        {
          return;
        }

        // Page Orientation
        int iPageOrientation = Convert.ToInt32(oPageSetupCachedValues[2]);
        // The value 1 means landscape; any other value shows portrait.
        if (iPageOrientation == 1)
        {
          radioButtonLandscape.Checked = true;
        }
        else
        {
          radioButtonPortrait.Checked = true;
        }

        //Hidden Line Views
        int iHiddenLineView = Convert.ToInt32(oPageSetupCachedValues[3]);
        // The value 0 means vector processing; any other value selects raster.
        if (iHiddenLineView == 0)
        {
          radioButtonVectorProcessing.Checked = true;
        }
        else
        {
          radioButtonRasterProcessing.Checked = true;
        }


        //Paper Placement
        int iPaperPlacement = Convert.ToInt32(oPageSetupCachedValues[4]);
        // The value 0 means centered; any other value selects offset from corner.
        if (iPaperPlacement == 0)
        {
          radioButtonCenter.Checked = true;
        }
        else
        {
          radioButtonOffsetFromCorner.Checked = true;
        }

        //Margin Type
        int iMarginType = Convert.ToInt32(oPageSetupCachedValues[5]);
        // The value must be 0 to 2, or setting the index throws. The combo's change handler runs
        // here and, for index 1, resets both margin boxes to zero; the margin lines below must
        // follow so the file's values win.
        this.comboBoxOffsetFromCorner.SelectedIndex = iMarginType;

        //User Defined Margin X
        String sActiveUnits = this.m_oPlugin.ActiveUnit();
        string userDefinedMarginX = oPageSetupCachedValues[6];
        // The unit text is appended for display and stripped again on save. Example: if ActiveUnit
        // returned "mm", a stored "12.5" shows as "12.5mm" and saves back as "12.5".
        this.textBoxOffsetFromCornerX.Text = userDefinedMarginX + sActiveUnits;

        //User Defined Margin Y
        string userDefinedMarginY = oPageSetupCachedValues[7];
        this.textBoxOffsetFromCornerY.Text = userDefinedMarginY + sActiveUnits;


        //Zoom Type
        int iZoomType = Convert.ToInt32(oPageSetupCachedValues[8]);

        // Zoom type 0 means fit to page, and the size box is reset to 100. Otherwise element 9 is
        // used, and a value below the box's Minimum of 1 throws.
        if (iZoomType == 0)
        {
          this.radioButtonFitToPage.Checked = true;
          this.numericUpDownZoomSize.Value = 100;
        }
        else
        {
          this.radioButtonZoom.Checked = true;
          int iZoomSize = Convert.ToInt32(oPageSetupCachedValues[9]);
          this.numericUpDownZoomSize.Value = iZoomSize;
        }

        //View Links in Blue
        this.checkBoxViewLinksInBlue.Checked = (oPageSetupCachedValues[10] == "1");

        //Hide Reference or Working Planes
        this.checkBoxHideRefWorkPlanes.Checked = (oPageSetupCachedValues[11] == "1");

        //Hide Unreferenced View Tags
        this.checkBoxHideUnreferencedViewTags.Checked = (oPageSetupCachedValues[12] == "1");

        //Hide Scope Boxes
        this.checkBoxHideScopeBoxes.Checked = (oPageSetupCachedValues[13] == "1");

        //Hide Crop Boundaries
        this.checkBoxHideCropBoundaries.Checked = (oPageSetupCachedValues[14] == "1");

        //Replace Halftones with Thin Lines
        this.checkBoxReplaceHalftoneWithThinLines.Checked = (oPageSetupCachedValues[15] == "1");

        //Raster Quality
        int iRasterQuality = Convert.ToInt32(oPageSetupCachedValues[16]);
        // Must be 0 to 3 to match the four quality items.
        this.comboBoxRasterQuality.SelectedIndex = iRasterQuality;

        //Color Depth
        int iColorDepth = Convert.ToInt32(oPageSetupCachedValues[17]);
        // Must be 0 to 2 to match the three color depth items.
        this.comboBoxColorDepth.SelectedIndex = iColorDepth;

        // Paper Size

        this.comboBoxPaperSize.Items.Clear();
        // The paper list is rebuilt with the default entry at index 0 and displayable media from
        // index 1, so media searches below start at 1.
        this.comboBoxPaperSize.Items.Add(Utilities.GetLocalizedKeyword("Default"));

        foreach (Media media in this.m_oMediaList)
        {
          if (media.Display) { this.comboBoxPaperSize.Items.Add(media); }
        }

        string mediaName = string.Empty;
        int iPlotSizeType = Convert.ToInt32(oPageSetupCachedValues[18]);

        // Both plot size types look up the media by name. An unknown type, or a name that matches
        // no listed media, selects nothing, and the check below then falls back to the default
        // entry.
        switch (iPlotSizeType)
        {
          case ((int)pbPlotSizeTypeEnu.pbPlotSizeTypeDefault):
            mediaName = oPageSetupCachedValues[19];

            //Get the media.
            for (int i = 1; i < this.comboBoxPaperSize.Items.Count; i++)
            {
              if (mediaName == ((Media)this.comboBoxPaperSize.Items[i]).MediaName)
              {
                this.comboBoxPaperSize.SelectedIndex = i;
                break;
              }
            }

            break;

          case ((int)pbPlotSizeTypeEnu.pbPlotSizeTypeUserDefined):

            mediaName = oPageSetupCachedValues[19];

            for (int i = 1; i < this.comboBoxPaperSize.Items.Count; i++)
            {
              if (mediaName == ((Media)this.comboBoxPaperSize.Items[i]).MediaName)
              {
                this.comboBoxPaperSize.SelectedIndex = i;
                break;
              }
            }
            break;
        }

        //shouldn't happen but this catch default behavior
        if (this.comboBoxPaperSize.SelectedItem == null) { this.comboBoxPaperSize.SelectedItem = this.comboBoxPaperSize.Items[0]; }
        // Reapplies which controls are editable now that the radio buttons hold the file's values.
        this.ProcessSettings();
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err("Mirilix.Tab.RevitPageSetupTabe.LoadSettingsFromFile", null, e);
      }
    }

    #endregion *** Public Functions ***

    #region *** Private Functions ***

    /// <summary>
    /// Rebuilds the selector as native, custom, then one entry per global setup name. Each global
    /// entry carries its array position and is flagged read-only when globals are not writable.
    /// </summary>
    private void LoadPageSetups()
    {
      try
      {
        // The check uses the application name from the global conversion settings. ProcessSettings
        // and buttonManage_Click rely on the result as well.
        m_bGlobalIsWritable = APageSetup.IsGlobalWritable(this.m_oPlugin.GlobalConversionSettings.AppName);
        this.buttonManage.Enabled = m_bGlobalIsWritable;

        this.comboBoxPageSetup.Items.Clear();

        String sActivePageSetup = this.m_oPageSetup.NativePageSetupName;

        // The native entry is labelled with the document's own native page setup name.
        this.comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup,
                                                               sActivePageSetup,
                                                               -1,
                                                               false));
        this.comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));

        String[] oGlobalPageSetups = this.m_oPageSetup.GlobalPageSetupNames;

        this.m_oPageSetup.LoadGlobalPageSetups(this.m_oPlugin.GetActiveDoc());

        for (int i = 0; i < oGlobalPageSetups.Length; i++)
        {
          this.comboBoxPageSetup.Items.Add(new PageSetupListItem(
            pbPageSetupTypeEnu.pbGlobalPageSetup, 
            oGlobalPageSetups[i], 
            i, 
            !m_bGlobalIsWritable));
        }
      }
      catch (Exception ex)
      {
        // On failure the selector may be left with only some of its entries.
        PushbuttonPub.log.Err("Tab.RevitPageSetupTab.LoadPageSetups()", null, ex);
      }
    }
    #endregion *** Private Functions ***

    #region Design code

    /// <summary>
    /// Designer code. It creates the controls, applies layout and text from the form's resources,
    /// nests controls in group boxes and wires the click and selection handlers. Item strings added
    /// here are placeholders that LocalizeTextContent later replaces.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(RevitPageSetupTab));
        this.toolTip = new ToolTip(this.components);
        this.buttonSaveGlobal = new System.Windows.Forms.Button();
        this.buttonManage = new System.Windows.Forms.Button();
        this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
        this.labelPageSetupSelect = new System.Windows.Forms.Label();
        this.groupBoxPaperSizeAndOrientation = new System.Windows.Forms.GroupBox();
        this.label1 = new System.Windows.Forms.Label();
        this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
        this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
        this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
        this.labelPaperSize = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.comboBox1 = new System.Windows.Forms.ComboBox();
        this.radioButton1 = new System.Windows.Forms.RadioButton();
        this.radioButton2 = new System.Windows.Forms.RadioButton();
        this.label3 = new System.Windows.Forms.Label();
        this.groupBoxPaperPlacement = new System.Windows.Forms.GroupBox();
        this.label9 = new System.Windows.Forms.Label();
        this.textBoxOffsetFromCornerY = new System.Windows.Forms.TextBox();
        this.label8 = new System.Windows.Forms.Label();
        this.textBoxOffsetFromCornerX = new System.Windows.Forms.TextBox();
        this.comboBoxOffsetFromCorner = new System.Windows.Forms.ComboBox();
        this.radioButtonOffsetFromCorner = new System.Windows.Forms.RadioButton();
        this.radioButtonCenter = new System.Windows.Forms.RadioButton();
        this.groupBoxHiddenLineViews = new System.Windows.Forms.GroupBox();
        this.radioButtonRasterProcessing = new System.Windows.Forms.RadioButton();
        this.radioButtonVectorProcessing = new System.Windows.Forms.RadioButton();
        this.label6 = new System.Windows.Forms.Label();
        this.groupBoxZoom = new System.Windows.Forms.GroupBox();
        this.label4 = new System.Windows.Forms.Label();
        this.numericUpDownZoomSize = new System.Windows.Forms.NumericUpDown();
        this.radioButtonZoom = new System.Windows.Forms.RadioButton();
        this.radioButtonFitToPage = new System.Windows.Forms.RadioButton();
        this.groupBoxAppearance = new System.Windows.Forms.GroupBox();
        this.comboBoxColorDepth = new System.Windows.Forms.ComboBox();
        this.label7 = new System.Windows.Forms.Label();
        this.comboBoxRasterQuality = new System.Windows.Forms.ComboBox();
        this.label5 = new System.Windows.Forms.Label();
        this.groupBoxOptions = new System.Windows.Forms.GroupBox();
        this.checkBoxReplaceHalftoneWithThinLines = new System.Windows.Forms.CheckBox();
        this.checkBoxHideCropBoundaries = new System.Windows.Forms.CheckBox();
        this.checkBoxHideScopeBoxes = new System.Windows.Forms.CheckBox();
        this.checkBoxHideUnreferencedViewTags = new System.Windows.Forms.CheckBox();
        this.checkBoxHideRefWorkPlanes = new System.Windows.Forms.CheckBox();
        this.checkBoxViewLinksInBlue = new System.Windows.Forms.CheckBox();
        this.groupBoxPaperSizeAndOrientation.SuspendLayout();
        this.groupBoxPaperPlacement.SuspendLayout();
        this.groupBoxHiddenLineViews.SuspendLayout();
        this.groupBoxZoom.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZoomSize)).BeginInit();
        this.groupBoxAppearance.SuspendLayout();
        this.groupBoxOptions.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonSaveGlobal
        // 
        resources.ApplyResources(this.buttonSaveGlobal, "buttonSaveGlobal");
        this.buttonSaveGlobal.Name = "buttonSaveGlobal";
        this.buttonSaveGlobal.UseVisualStyleBackColor = true;
        this.buttonSaveGlobal.Click += new System.EventHandler(this.buttonSaveGlobal_Click);
        // 
        // buttonManage
        // 
        resources.ApplyResources(this.buttonManage, "buttonManage");
        this.buttonManage.Name = "buttonManage";
        this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
        // 
        // comboBoxPageSetup
        // 
        this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        resources.ApplyResources(this.comboBoxPageSetup, "comboBoxPageSetup");
        this.comboBoxPageSetup.Items.AddRange(new object[] {
            "comboBoxPageSetup.Items",
            "comboBoxPageSetup.Items1",
            "comboBoxPageSetup.Items2"});
        this.comboBoxPageSetup.Name = "comboBoxPageSetup";
        this.comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetupSelect_SelectedIndexChanged);
        // 
        // labelPageSetupSelect
        // 
        resources.ApplyResources(this.labelPageSetupSelect, "labelPageSetupSelect");
        this.labelPageSetupSelect.Name = "labelPageSetupSelect";
        // 
        // groupBoxPaperSizeAndOrientation
        // 
        this.groupBoxPaperSizeAndOrientation.Controls.Add(this.label1);
        this.groupBoxPaperSizeAndOrientation.Controls.Add(this.comboBoxPaperSize);
        this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonPortrait);
        this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonLandscape);
        this.groupBoxPaperSizeAndOrientation.Controls.Add(this.labelPaperSize);
        resources.ApplyResources(this.groupBoxPaperSizeAndOrientation, "groupBoxPaperSizeAndOrientation");
        this.groupBoxPaperSizeAndOrientation.Name = "groupBoxPaperSizeAndOrientation";
        this.groupBoxPaperSizeAndOrientation.TabStop = false;
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // comboBoxPaperSize
        // 
        this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        resources.ApplyResources(this.comboBoxPaperSize, "comboBoxPaperSize");
        this.comboBoxPaperSize.Items.AddRange(new object[] {
            "comboBoxPaperSize.Items"});
        this.comboBoxPaperSize.Name = "comboBoxPaperSize";
        // 
        // radioButtonPortrait
        // 
        resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
        this.radioButtonPortrait.Name = "radioButtonPortrait";
        // 
        // radioButtonLandscape
        // 
        resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
        this.radioButtonLandscape.Name = "radioButtonLandscape";
        // 
        // labelPaperSize
        // 
        resources.ApplyResources(this.labelPaperSize, "labelPaperSize");
        this.labelPaperSize.Name = "labelPaperSize";
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // comboBox1
        // 
        this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        resources.ApplyResources(this.comboBox1, "comboBox1");
        this.comboBox1.Name = "comboBox1";
        // 
        // radioButton1
        // 
        resources.ApplyResources(this.radioButton1, "radioButton1");
        this.radioButton1.Name = "radioButton1";
        // 
        // radioButton2
        // 
        resources.ApplyResources(this.radioButton2, "radioButton2");
        this.radioButton2.Name = "radioButton2";
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        // 
        // groupBoxPaperPlacement
        // 
        this.groupBoxPaperPlacement.Controls.Add(this.label9);
        this.groupBoxPaperPlacement.Controls.Add(this.textBoxOffsetFromCornerY);
        this.groupBoxPaperPlacement.Controls.Add(this.label8);
        this.groupBoxPaperPlacement.Controls.Add(this.textBoxOffsetFromCornerX);
        this.groupBoxPaperPlacement.Controls.Add(this.comboBoxOffsetFromCorner);
        this.groupBoxPaperPlacement.Controls.Add(this.radioButtonOffsetFromCorner);
        this.groupBoxPaperPlacement.Controls.Add(this.radioButtonCenter);
        resources.ApplyResources(this.groupBoxPaperPlacement, "groupBoxPaperPlacement");
        this.groupBoxPaperPlacement.Name = "groupBoxPaperPlacement";
        this.groupBoxPaperPlacement.TabStop = false;
        // 
        // label9
        // 
        resources.ApplyResources(this.label9, "label9");
        this.label9.Name = "label9";
        // 
        // textBoxOffsetFromCornerY
        // 
        resources.ApplyResources(this.textBoxOffsetFromCornerY, "textBoxOffsetFromCornerY");
        this.textBoxOffsetFromCornerY.Name = "textBoxOffsetFromCornerY";
        // 
        // label8
        // 
        resources.ApplyResources(this.label8, "label8");
        this.label8.Name = "label8";
        // 
        // textBoxOffsetFromCornerX
        // 
        resources.ApplyResources(this.textBoxOffsetFromCornerX, "textBoxOffsetFromCornerX");
        this.textBoxOffsetFromCornerX.Name = "textBoxOffsetFromCornerX";
        // 
        // comboBoxOffsetFromCorner
        // 
        this.comboBoxOffsetFromCorner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxOffsetFromCorner.FormattingEnabled = true;
        this.comboBoxOffsetFromCorner.Items.AddRange(new object[] {
            "comboBoxOffsetFromCorner.Items",
            "comboBoxOffsetFromCorner.Items1",
            "comboBoxOffsetFromCorner.Items2"});
        resources.ApplyResources(this.comboBoxOffsetFromCorner, "comboBoxOffsetFromCorner");
        this.comboBoxOffsetFromCorner.Name = "comboBoxOffsetFromCorner";
        this.comboBoxOffsetFromCorner.SelectedIndexChanged += new System.EventHandler(this.comboBoxOffsetFromCorner_SelectedIndexChanged);
        // 
        // radioButtonOffsetFromCorner
        // 
        resources.ApplyResources(this.radioButtonOffsetFromCorner, "radioButtonOffsetFromCorner");
        this.radioButtonOffsetFromCorner.Name = "radioButtonOffsetFromCorner";
        this.radioButtonOffsetFromCorner.TabStop = true;
        this.radioButtonOffsetFromCorner.UseVisualStyleBackColor = true;
        this.radioButtonOffsetFromCorner.Click += new System.EventHandler(this.radioButtonOffsetFromCorner_Click);
        // 
        // radioButtonCenter
        // 
        resources.ApplyResources(this.radioButtonCenter, "radioButtonCenter");
        this.radioButtonCenter.Name = "radioButtonCenter";
        this.radioButtonCenter.TabStop = true;
        this.radioButtonCenter.UseVisualStyleBackColor = true;
        this.radioButtonCenter.Click += new System.EventHandler(this.radioButtonCenter_Click);
        // 
        // groupBoxHiddenLineViews
        // 
        this.groupBoxHiddenLineViews.Controls.Add(this.radioButtonRasterProcessing);
        this.groupBoxHiddenLineViews.Controls.Add(this.radioButtonVectorProcessing);
        this.groupBoxHiddenLineViews.Controls.Add(this.label6);
        resources.ApplyResources(this.groupBoxHiddenLineViews, "groupBoxHiddenLineViews");
        this.groupBoxHiddenLineViews.Name = "groupBoxHiddenLineViews";
        this.groupBoxHiddenLineViews.TabStop = false;
        // 
        // radioButtonRasterProcessing
        // 
        resources.ApplyResources(this.radioButtonRasterProcessing, "radioButtonRasterProcessing");
        this.radioButtonRasterProcessing.Name = "radioButtonRasterProcessing";
        this.radioButtonRasterProcessing.TabStop = true;
        this.radioButtonRasterProcessing.UseVisualStyleBackColor = true;
        // 
        // radioButtonVectorProcessing
        // 
        resources.ApplyResources(this.radioButtonVectorProcessing, "radioButtonVectorProcessing");
        this.radioButtonVectorProcessing.Name = "radioButtonVectorProcessing";
        this.radioButtonVectorProcessing.TabStop = true;
        this.radioButtonVectorProcessing.UseVisualStyleBackColor = true;
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        // 
        // groupBoxZoom
        // 
        this.groupBoxZoom.Controls.Add(this.label4);
        this.groupBoxZoom.Controls.Add(this.numericUpDownZoomSize);
        this.groupBoxZoom.Controls.Add(this.radioButtonZoom);
        this.groupBoxZoom.Controls.Add(this.radioButtonFitToPage);
        resources.ApplyResources(this.groupBoxZoom, "groupBoxZoom");
        this.groupBoxZoom.Name = "groupBoxZoom";
        this.groupBoxZoom.TabStop = false;
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        // 
        // numericUpDownZoomSize
        // 
        resources.ApplyResources(this.numericUpDownZoomSize, "numericUpDownZoomSize");
        this.numericUpDownZoomSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.numericUpDownZoomSize.Name = "numericUpDownZoomSize";
        this.numericUpDownZoomSize.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // radioButtonZoom
        // 
        resources.ApplyResources(this.radioButtonZoom, "radioButtonZoom");
        this.radioButtonZoom.Name = "radioButtonZoom";
        this.radioButtonZoom.TabStop = true;
        this.radioButtonZoom.UseVisualStyleBackColor = true;
        this.radioButtonZoom.Click += new System.EventHandler(this.radioButtonZoom_Click);
        // 
        // radioButtonFitToPage
        // 
        resources.ApplyResources(this.radioButtonFitToPage, "radioButtonFitToPage");
        this.radioButtonFitToPage.Name = "radioButtonFitToPage";
        this.radioButtonFitToPage.TabStop = true;
        this.radioButtonFitToPage.UseVisualStyleBackColor = true;
        this.radioButtonFitToPage.Click += new System.EventHandler(this.radioButtonFitToPage_Click);
        // 
        // groupBoxAppearance
        // 
        this.groupBoxAppearance.Controls.Add(this.comboBoxColorDepth);
        this.groupBoxAppearance.Controls.Add(this.label7);
        this.groupBoxAppearance.Controls.Add(this.comboBoxRasterQuality);
        this.groupBoxAppearance.Controls.Add(this.label5);
        resources.ApplyResources(this.groupBoxAppearance, "groupBoxAppearance");
        this.groupBoxAppearance.Name = "groupBoxAppearance";
        this.groupBoxAppearance.TabStop = false;
        // 
        // comboBoxColorDepth
        // 
        this.comboBoxColorDepth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxColorDepth.FormattingEnabled = true;
        this.comboBoxColorDepth.Items.AddRange(new object[] {
            "comboBoxColorDepth.Items",
            "comboBoxColorDepth.Items1",
            "comboBoxColorDepth.Items2"});
        resources.ApplyResources(this.comboBoxColorDepth, "comboBoxColorDepth");
        this.comboBoxColorDepth.Name = "comboBoxColorDepth";
        // 
        // label7
        // 
        resources.ApplyResources(this.label7, "label7");
        this.label7.Name = "label7";
        // 
        // comboBoxRasterQuality
        // 
        this.comboBoxRasterQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxRasterQuality.FormattingEnabled = true;
        this.comboBoxRasterQuality.Items.AddRange(new object[] {
            "comboBoxRasterQuality.Items",
            "comboBoxRasterQuality.Items1",
            "comboBoxRasterQuality.Items2",
            "comboBoxRasterQuality.Items3"});
        resources.ApplyResources(this.comboBoxRasterQuality, "comboBoxRasterQuality");
        this.comboBoxRasterQuality.Name = "comboBoxRasterQuality";
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        // 
        // groupBoxOptions
        // 
        this.groupBoxOptions.Controls.Add(this.checkBoxReplaceHalftoneWithThinLines);
        this.groupBoxOptions.Controls.Add(this.checkBoxHideCropBoundaries);
        this.groupBoxOptions.Controls.Add(this.checkBoxHideScopeBoxes);
        this.groupBoxOptions.Controls.Add(this.checkBoxHideUnreferencedViewTags);
        this.groupBoxOptions.Controls.Add(this.checkBoxHideRefWorkPlanes);
        this.groupBoxOptions.Controls.Add(this.checkBoxViewLinksInBlue);
        resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
        this.groupBoxOptions.Name = "groupBoxOptions";
        this.groupBoxOptions.TabStop = false;
        // 
        // checkBoxReplaceHalftoneWithThinLines
        // 
        resources.ApplyResources(this.checkBoxReplaceHalftoneWithThinLines, "checkBoxReplaceHalftoneWithThinLines");
        this.checkBoxReplaceHalftoneWithThinLines.Name = "checkBoxReplaceHalftoneWithThinLines";
        this.checkBoxReplaceHalftoneWithThinLines.UseVisualStyleBackColor = true;
        // 
        // checkBoxHideCropBoundaries
        // 
        resources.ApplyResources(this.checkBoxHideCropBoundaries, "checkBoxHideCropBoundaries");
        this.checkBoxHideCropBoundaries.Name = "checkBoxHideCropBoundaries";
        this.checkBoxHideCropBoundaries.UseVisualStyleBackColor = true;
        // 
        // checkBoxHideScopeBoxes
        // 
        resources.ApplyResources(this.checkBoxHideScopeBoxes, "checkBoxHideScopeBoxes");
        this.checkBoxHideScopeBoxes.Name = "checkBoxHideScopeBoxes";
        this.checkBoxHideScopeBoxes.UseVisualStyleBackColor = true;
        // 
        // checkBoxHideUnreferencedViewTags
        // 
        resources.ApplyResources(this.checkBoxHideUnreferencedViewTags, "checkBoxHideUnreferencedViewTags");
        this.checkBoxHideUnreferencedViewTags.Name = "checkBoxHideUnreferencedViewTags";
        this.checkBoxHideUnreferencedViewTags.UseVisualStyleBackColor = true;
        // 
        // checkBoxHideRefWorkPlanes
        // 
        resources.ApplyResources(this.checkBoxHideRefWorkPlanes, "checkBoxHideRefWorkPlanes");
        this.checkBoxHideRefWorkPlanes.Name = "checkBoxHideRefWorkPlanes";
        this.checkBoxHideRefWorkPlanes.UseVisualStyleBackColor = true;
        // 
        // checkBoxViewLinksInBlue
        // 
        resources.ApplyResources(this.checkBoxViewLinksInBlue, "checkBoxViewLinksInBlue");
        this.checkBoxViewLinksInBlue.Name = "checkBoxViewLinksInBlue";
        this.checkBoxViewLinksInBlue.UseVisualStyleBackColor = true;
        // 
        // RevitPageSetupTab
        // 
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.groupBoxOptions);
        this.Controls.Add(this.groupBoxAppearance);
        this.Controls.Add(this.groupBoxZoom);
        this.Controls.Add(this.groupBoxHiddenLineViews);
        this.Controls.Add(this.groupBoxPaperPlacement);
        this.Controls.Add(this.groupBoxPaperSizeAndOrientation);
        this.Controls.Add(this.buttonSaveGlobal);
        this.Controls.Add(this.buttonManage);
        this.Controls.Add(this.comboBoxPageSetup);
        this.Controls.Add(this.labelPageSetupSelect);
        this.Name = "RevitPageSetupTab";
        this.groupBoxPaperSizeAndOrientation.ResumeLayout(false);
        this.groupBoxPaperSizeAndOrientation.PerformLayout();
        this.StretchRadioButton(this.radioButtonOffsetFromCorner);
        this.groupBoxPaperPlacement.ResumeLayout(false);
        this.groupBoxPaperPlacement.PerformLayout();
        this.groupBoxHiddenLineViews.ResumeLayout(false);
        this.groupBoxZoom.ResumeLayout(false);
        this.groupBoxZoom.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZoomSize)).EndInit();
        this.groupBoxAppearance.ResumeLayout(false);
        this.groupBoxAppearance.PerformLayout();
        this.groupBoxOptions.ResumeLayout(false);
        this.groupBoxOptions.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    /// <summary>
    /// When the text is wider than the button, the button keeps its width and grows by one font
    /// line so the text can wrap. Example: size 120x17 with a Font.Height of 13 becomes 120x30.
    /// </summary>
    private void StretchRadioButton(RadioButton radioButton)
    {
      if (radioButton.PreferredSize.Width > radioButton.Size.Width)
      {
        radioButton.Size = new Size(radioButton.Size.Width, radioButton.Size.Height + radioButton.Font.Height);
      }
    }
    #endregion Design code

    #region *** Event Handlers ***

    /// <summary>
    /// Fires for user picks and for every SelectedIndex or SelectedItem assignment in this class.
    /// Index 0 and 1 are compared directly with the native and custom enum values, so those values
    /// must match the positions LoadPageSetups gives them. Any other index is a global setup and is
    /// initialized by the entry's name.
    /// </summary>
    private void comboBoxPageSetupSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
      ANativeDoc doc = this.m_oPlugin.GetActiveDoc();

      switch (this.comboBoxPageSetup.SelectedIndex)
      {
        case ((int)pbPageSetupTypeEnu.pbNativePageSetup):

          doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);
          break;

        case ((int)pbPageSetupTypeEnu.pbCustomPageSetup):

          doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup);
          break;

        default:
          doc.PageSetup.InitalizeGlobal(doc, ((PageSetupListItem)this.comboBoxPageSetup.SelectedItem).Name);
          
          break;
      }

      this.HandleSettings();
    }

    /// <summary>
    /// Copies every option from the page setup into the controls, reading each key with its typed
    /// getter, and then updates which controls are enabled. It returns early if called before
    /// LoadSettings has set the page setup.
    /// </summary>
    public void HandleSettings()
    {
      if (this.m_oPageSetup == null || this.m_oPlugin == null) { return; }

      try
      {
        PushbuttonPub.log.Log("Tab.RevitPageSetupTab.HeandleSettings()", "Handling Settings.");

        //Page Orientation
        int orientation = this.m_oPageSetup.GetInt(PAGE_ORIENTATION);

        // Only the landscape value checks landscape; any other stored value shows portrait.
        if (orientation == (int)pbPaperOrientationEnu.pbPaperOrientationLandscape)
        {
          radioButtonLandscape.Checked = true;
        }
        else
        {
          radioButtonPortrait.Checked = true;
        }

        //Hidden Line Views
        int hiddenLineView = this.m_oPageSetup.GetInt(HIDDEN_LINE_VIEWS);

        // Only the vector value selects vector; anything else shows raster.
        if (hiddenLineView == (int)pbHiddenLineViewEnu.pbHiddenLineViewVector)
        {
          radioButtonVectorProcessing.Checked = true;
        }
        else
        {
          radioButtonRasterProcessing.Checked = true;
        }


        //PaperPlacement
        int placement = this.m_oPageSetup.GetInt(PAPER_PLACEMENT);

        // Only the center value selects center; anything else shows offset from corner.
        if (placement == (int)pbPaperPlacementEnu.pbPaperPlacementCenter)
        {
          radioButtonCenter.Checked = true;
        }
        else
        {
          radioButtonOffsetFromCorner.Checked = true;
        }

        //Margin Type
        int marginType = this.m_oPageSetup.GetInt(MARGIN_TYPE);
        // Setting this index fires the offset combo handler. For index 1 that handler zeroes both
        // margin boxes, so the stored margins must be written after this line.
        this.comboBoxOffsetFromCorner.SelectedIndex = marginType;

        //User Defined Margin X
        String sActiveUnits = this.m_oPlugin.ActiveUnit();
        string userDefinedMarginX = this.m_oPageSetup.GetString(USER_DEFINED_MARGIN_X);
        this.textBoxOffsetFromCornerX.Text = userDefinedMarginX + sActiveUnits;

        //User Defined Margin Y
        string userDefinedMarginY = this.m_oPageSetup.GetString(USER_DEFINED_MARGIN_Y);
        this.textBoxOffsetFromCornerY.Text = userDefinedMarginY + sActiveUnits;

        //Zoom Type
        int iZoomType = this.m_oPageSetup.GetInt(ZOOM_TYPE);

        // In zoom mode the size is stored as a string and parsed as an integer. A value such as
        // "75.5" throws; the catch then logs it and the check boxes, quality and paper size below
        // keep their earlier state.
        if (iZoomType == (int)pbZommTypeEnu.pbZoomTypeFitToPage)
        {
          this.radioButtonFitToPage.Checked = true;
          this.numericUpDownZoomSize.Value = 100;
        }
        else
        {
          this.radioButtonZoom.Checked = true;
          int iZoomSize = Convert.ToInt32(this.m_oPageSetup.GetString(ZOOM));
          this.numericUpDownZoomSize.Value = iZoomSize;
        }

        //View Links in Blue
        this.checkBoxViewLinksInBlue.Checked = (
          this.m_oPageSetup.GetBool(VIEW_LINKS_IN_BLUE));

        //Hide Reference or Working Planes
        this.checkBoxHideRefWorkPlanes.Checked = (
        this.m_oPageSetup.GetBool(HIDE_REF_OR_WORK_PLANES));

        //Hide Unreferenced View Tags
        this.checkBoxHideUnreferencedViewTags.Checked = (
        this.m_oPageSetup.GetBool(HIDE_UNREFERENCED_VIEW_TAGS));

        //Hide Scope Boxes
        this.checkBoxHideScopeBoxes.Checked = (
        this.m_oPageSetup.GetBool(HIDE_SCOPE_BOXES));

        //Hide Crop Boundaries
        this.checkBoxHideCropBoundaries.Checked = (
        this.m_oPageSetup.GetBool(HIDE_CROP_BOUNDARIES));

        //Replace Halftones with Thin Lines
        this.checkBoxReplaceHalftoneWithThinLines.Checked = (
        this.m_oPageSetup.GetBool(REPLACE_HALFTONE_WITH_THIN_LINES));

        //Raster Quality
        int rasterQuality = this.m_oPageSetup.GetInt(RASTER_QUALITY);
        this.comboBoxRasterQuality.SelectedIndex = rasterQuality;

        //Color Depth
        int colorDepth = this.m_oPageSetup.GetInt(COLOR_DEPTH);
        this.comboBoxColorDepth.SelectedIndex = colorDepth;

        // Paper Size

        this.comboBoxPaperSize.Items.Clear();
        this.comboBoxPaperSize.Items.Add(CoreLoc.Translated.StrDefault);
        foreach (Media media in this.m_oMediaList)
        {
          if (media.Display) { this.comboBoxPaperSize.Items.Add(media); }
        }

        string mediaName = string.Empty;
        int plotType = this.m_oPageSetup.GetInt(PLOT_SIZE_TYPE);

        // A media name that matches no displayed media selects nothing here, and the check below
        // falls back to the default entry.
        switch (plotType)
        {
          case ((int)pbPlotSizeTypeEnu.pbPlotSizeTypeDefault):
            mediaName = this.m_oPageSetup.GetString(MEDIA_NAME);

            //Get the media.
            for (int i = 1; i < this.comboBoxPaperSize.Items.Count; i++)
            {
              if (mediaName == ((Media)this.comboBoxPaperSize.Items[i]).MediaName)
              {
                this.comboBoxPaperSize.SelectedIndex = i;
                break;
              }
            }

            break;

          case ((int)pbPlotSizeTypeEnu.pbPlotSizeTypeUserDefined):

            mediaName = this.m_oPageSetup.GetString(MEDIA_NAME);
            for (int i = 1; i < this.comboBoxPaperSize.Items.Count; i++)
            {
              if (mediaName == ((Media)this.comboBoxPaperSize.Items[i]).MediaName)
              {
                this.comboBoxPaperSize.SelectedIndex = i;
                break;
              }
            }

            break;
        }

        //shouldn't happen but this catch default behavior
        if (this.comboBoxPaperSize.SelectedItem == null) { this.comboBoxPaperSize.SelectedItem = this.comboBoxPaperSize.Items[0]; }

        // The radio buttons now reflect the stored values, so the enabled state can be derived
        // from them.
        this.ProcessSettings();
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err("Mirilix.Tab.RevitPageSetupTabe.HandleSettings", null, ex);
      }
    }

    /// <summary>
    /// Derives which controls may be edited. Native setups are read-only, custom setups are
    /// editable, and global setups are editable only when globals are writable. Dependent fields
    /// are then narrowed by the placement and zoom radio buttons.
    /// </summary>
    private void ProcessSettings()
    {
      try
      {
        bool enabled = false;

        switch (this.comboBoxPageSetup.SelectedIndex)
        {
          case ((int)pbPageSetupTypeEnu.pbNativePageSetup):
            enabled = false;
            break;

          case ((int)pbPageSetupTypeEnu.pbCustomPageSetup):
            enabled = true;
            break;

          default:
            enabled = m_bGlobalIsWritable;
            break;
        }

        // Only the direct children of the tab are set. Controls inside a group box become unusable
        // through their disabled parent, while keeping their own Enabled flags.
        foreach (Control control in this.Controls)
        {
          control.Enabled = enabled;
        }

        // Centered placement never allows offset editing. In offset mode the margin boxes are left
        // as the offset combo handler set them.
        if (this.radioButtonCenter.Checked)
        {
          this.comboBoxOffsetFromCorner.Enabled = false;
          this.textBoxOffsetFromCornerX.Enabled = false;
          this.textBoxOffsetFromCornerY.Enabled = false;
        }
        else if (enabled)
        {
          this.comboBoxOffsetFromCorner.Enabled = true;
        }

        // Fit to page never allows a zoom size; zoom mode allows it only when editing is allowed
        // at all.
        if (this.radioButtonFitToPage.Checked)
        {
          this.numericUpDownZoomSize.Enabled = false;
        }
        else if (enabled)
        {
          this.numericUpDownZoomSize.Enabled = true;
        }

        // The selector stays usable even for a read-only native setup so the user can switch to
        // another setup.
        this.comboBoxPageSetup.Enabled = true;
        this.buttonManage.Enabled = m_bGlobalIsWritable;
      }
      catch (Exception ex)
      {

      }
    }

    /// <summary>
    /// Opens the management dialog modally. On OK it rebuilds the selector, because global setups
    /// may have been added, renamed or removed, and then reselects. It tries the entry with the
    /// same text as before first, then the document's default setup, then the native entry.
    /// Example: if the selected global B was deleted and the default is A, then A is selected.
    /// </summary>
    private void buttonManage_Click(object sender, EventArgs e)
    {
      try
      {
        using (PageSetupManagementForm form = new PageSetupManagementForm(this.m_oPlugin.GetActiveDoc()))
        if (form.ShowDialog(this) == DialogResult.OK)
        {

          // The selected text is captured before LoadPageSetups clears the list and with it the
          // selection.
          string selectedPageSetup = this.comboBoxPageSetup.SelectedItem.ToString();
          string defaultPageSetup = this.m_oPageSetup.DefaultPageSetup;

          this.LoadPageSetups();

          bool found = false;
          PageSetupListItem pageSetupDefault = null;

          // Items are matched by their ToString text. The loop stops at the first match, so a
          // default seen only after that match is not recorded.
          foreach (PageSetupListItem item in this.comboBoxPageSetup.Items)
          {
            string currentItemName = item.ToString();
            if (currentItemName == selectedPageSetup)
            {
              this.comboBoxPageSetup.SelectedItem = item;
              found = true;
              break;
            }
            else if (currentItemName == defaultPageSetup)
            {
              pageSetupDefault = item;
            }
          }

          if (!found)
          {
            if (pageSetupDefault != null)
            {
              this.comboBoxPageSetup.SelectedItem = pageSetupDefault;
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
        PushbuttonPub.log.Err("Tab.RevitPageSetupTab.buttonManage_Click()", null, ex);
      }
    }

    /// <summary>
    /// Saves the current control state without closing the dialog.
    /// </summary>
    private void buttonSaveGlobal_Click(object sender, EventArgs e)
    {
      this.SaveSettings();
    }

    #endregion *** Event Handlers ***

    #region *** Save Settings ***

    /// <summary>
    /// The options are written into the page setup object first, and only then applied to the
    /// document under the selected entry's name. If nothing is selected the Name access throws, the
    /// catch logs it, and Update is not reached.
    /// </summary>
    public override void SaveSettings()
    {
      try
      {
        this.SaveSettingsStub();
        
        ANativeDoc doc = this.m_oPlugin.GetActiveDoc();
        doc.PageSetup.Update(doc, ((PageSetupListItem)this.comboBoxPageSetup.SelectedItem).Name);
      }
      catch (Exception ee)
      {
        PushbuttonPub.log.Err("Tab.RevitPageSetupTab.SaveSettings()", null, ee);
      }
    }

    /// <summary>
    /// A native setup records only its type and returns, so its other options are never written
    /// from the controls. A global setup also stores its name, which LoadSettings uses to reselect
    /// it.
    /// </summary>
    private void SaveSettingsStub()
    {
      int selectedIndex = this.comboBoxPageSetup.SelectedIndex;

      switch (selectedIndex)
      {
        //Native Mode.
        case ((int)pbPageSetupTypeEnu.pbNativePageSetup):

          this.m_oPageSetup.Set(USE_PAGE_SETUP, (int)pbPageSetupTypeEnu.pbNativePageSetup);
          return;

        case ((int)pbPageSetupTypeEnu.pbCustomPageSetup):

          this.m_oPageSetup.Set(USE_PAGE_SETUP, (int)pbPageSetupTypeEnu.pbCustomPageSetup);
          break;
        default:
          this.m_oPageSetup.Set(USE_PAGE_SETUP, (int)pbPageSetupTypeEnu.pbGlobalPageSetup);
          this.m_oPageSetup.Set("GlobalPageSetupSelected", ((PageSetupListItem)this.comboBoxPageSetup.SelectedItem).Name);
          break;
      }
      //Plot Size 
      int plotType = (int)pbPlotSizeTypeEnu.pbPlotSizeTypeDefault;
      // Index 0 is the default entry, so no media name is written. Any later index stores that
      // media's name. Example: picking the entry at index 2 stores the MediaName of the second
      // displayed media.
      if (this.comboBoxPaperSize.SelectedIndex > 0)
        plotType = (int)pbPlotSizeTypeEnu.pbPlotSizeTypeUserDefined;

      this.m_oPageSetup.Set(PLOT_SIZE_TYPE, plotType);

      switch (plotType)
      {
        case ((int)pbPlotSizeTypeEnu.pbPlotSizeTypeDefault):
          break;
        case ((int)pbPlotSizeTypeEnu.pbPlotSizeTypeUserDefined):
          Media media = (Media)this.comboBoxPaperSize.SelectedItem;
          this.m_oPageSetup.Set(MEDIA_NAME, media.MediaName);
          break;
      }

      // View Links in Blue
      int setValue = 0;
      // Flags are stored as 1 or 0 and read back with GetBool in HandleSettings.
      setValue = (this.checkBoxViewLinksInBlue.Checked) ? 1 : 0;
      this.m_oPageSetup.Set(VIEW_LINKS_IN_BLUE, setValue);

      //Hide Refernce or work planes
      setValue = (this.checkBoxHideRefWorkPlanes.Checked) ? 1 : 0;
      this.m_oPageSetup.Set(HIDE_REF_OR_WORK_PLANES, setValue);

      //Hide Unreferenced View Tags
      setValue = (this.checkBoxHideUnreferencedViewTags.Checked) ? 1 : 0;
      this.m_oPageSetup.Set(HIDE_UNREFERENCED_VIEW_TAGS, setValue);

      //Hide Scope Boxes
      setValue = (this.checkBoxHideScopeBoxes.Checked) ? 1 : 0;
      this.m_oPageSetup.Set(HIDE_SCOPE_BOXES, setValue);

      //Hide Crop Boundaires
      setValue = (this.checkBoxHideCropBoundaries.Checked) ? 1 : 0;
      this.m_oPageSetup.Set(HIDE_CROP_BOUNDARIES, setValue);

      //Replace halftone with thin lines
      setValue = (this.checkBoxReplaceHalftoneWithThinLines.Checked) ? 1 : 0;
      this.m_oPageSetup.Set(REPLACE_HALFTONE_WITH_THIN_LINES, setValue);

      //Orientation.
      int orientation = (int)pbPaperOrientationEnu.pbPaperOrientationPortrait;
      // Each choice below defaults to one value and switches only when the other radio button is
      // checked: portrait or landscape, vector or raster, center or offset.
      if (this.radioButtonLandscape.Checked)
        orientation = (int)pbPaperOrientationEnu.pbPaperOrientationLandscape;

      this.m_oPageSetup.Set(PAGE_ORIENTATION, orientation);

      //Hidden Line Views
      int hiddenLineView = (int)pbHiddenLineViewEnu.pbHiddenLineViewVector;
      if (this.radioButtonRasterProcessing.Checked)
        hiddenLineView = (int)pbHiddenLineViewEnu.pbHiddenLineViewRaster;

      this.m_oPageSetup.Set(HIDDEN_LINE_VIEWS, hiddenLineView);

      //Paper Placement
      int paperPlacement = (int)pbPaperPlacementEnu.pbPaperPlacementCenter;
      if (this.radioButtonOffsetFromCorner.Checked)
        paperPlacement = (int)pbPaperPlacementEnu.pbPaperPlacementOffsetFromCorner;

      this.m_oPageSetup.Set(PAPER_PLACEMENT, paperPlacement);

      //Margin type
      int marginType = this.comboBoxOffsetFromCorner.SelectedIndex;
      // The offset combo's index is stored as the margin type; it is -1 when nothing is selected.
      this.m_oPageSetup.Set(MARGIN_TYPE, marginType);

      //Regular expression to read in strings in case user enters an invalid value
      string userDefinedMarginX = this.textBoxOffsetFromCornerX.Text;
      // The character class removes ASCII letters, commas and apostrophes, and keeps digits, dots
      // and other symbols. Example: "12.5mm" becomes "12.5" and "1,000" becomes "1000".
      userDefinedMarginX = System.Text.RegularExpressions.Regex.Replace(userDefinedMarginX, "[a-z,A-Z,']", "");
      this.m_oPageSetup.Set(USER_DEFINED_MARGIN_X, userDefinedMarginX);

      string userDefinedMarginY = this.textBoxOffsetFromCornerY.Text;
      userDefinedMarginY = System.Text.RegularExpressions.Regex.Replace(userDefinedMarginY, "[a-z,A-Z,']", "");
      this.m_oPageSetup.Set(USER_DEFINED_MARGIN_Y, userDefinedMarginY);

      //Zoom
      int zoomType = (int)pbZommTypeEnu.pbZoomTypeFitToPage;
      // The zoom size is written even in fit-to-page mode; HandleSettings then ignores it and
      // shows 100.
      if (this.radioButtonZoom.Checked)
        zoomType = (int)pbZommTypeEnu.pbZoomTypeVariable;
      this.m_oPageSetup.Set(ZOOM_TYPE, zoomType);
      this.m_oPageSetup.Set(ZOOM, this.numericUpDownZoomSize.Value);

      //Raster Quality
      int rasterQuality = this.comboBoxRasterQuality.SelectedIndex;
      // The quality and color depth indices are stored as raw positions in their lists.
      this.m_oPageSetup.Set(RASTER_QUALITY, rasterQuality);

      //Color Depth
      int colorDepth = this.comboBoxColorDepth.SelectedIndex;
      this.m_oPageSetup.Set(COLOR_DEPTH, colorDepth);
    }
    #endregion *** Save Settings ***

    #region *** Radio Button ***

    /// <summary>
    /// Choosing center forces margin type index 1. Through the combo handler this also resets both
    /// margins to zero with the unit suffix, and then all offset controls are disabled.
    /// </summary>
    private void radioButtonCenter_Click(object sender, EventArgs e)
    {
      if (((RadioButton)sender).Checked)
      {
        this.comboBoxOffsetFromCorner.SelectedIndex = 1;
        this.comboBoxOffsetFromCorner.Enabled = false;
        this.textBoxOffsetFromCornerX.Enabled = false;
        this.textBoxOffsetFromCornerY.Enabled = false;
      }
    }

    /// <summary>
    /// Re-enables the margin type; the margin boxes become editable only for index 2, matching the
    /// combo's own handler.
    /// </summary>
    private void radioButtonOffsetFromCorner_Click(object sender, EventArgs e)
    {
      if (((RadioButton)sender).Checked)
      {
        this.comboBoxOffsetFromCorner.Enabled = true;
        if (this.comboBoxOffsetFromCorner.SelectedIndex == 2)
        {
          this.textBoxOffsetFromCornerX.Enabled = true;
          this.textBoxOffsetFromCornerY.Enabled = true;
        }
        else
        {
          this.textBoxOffsetFromCornerX.Enabled = false;
          this.textBoxOffsetFromCornerY.Enabled = false;
        }
      }
    }


    /// <summary>
    /// Fit to page locks the zoom size box.
    /// </summary>
    private void radioButtonFitToPage_Click(object sender, EventArgs e)
    {
      if (((RadioButton)sender).Checked)
      {
        this.numericUpDownZoomSize.Enabled = false;
      }
    }

    /// <summary>
    /// Zoom mode unlocks the zoom size box.
    /// </summary>
    private void radioButtonZoom_Click(object sender, EventArgs e)
    {
      if (((RadioButton)sender).Checked)
      {
        this.numericUpDownZoomSize.Enabled = true;
      }
    }

    /// <summary>
    /// Runs for user changes and for index assignments from HandleSettings, LoadSettingsFromFile
    /// and radioButtonCenter_Click. Index 2 enables the margin boxes, index 1 writes zeros into
    /// them, and index 0 disables them without changing their text. Example: with a unit of "mm",
    /// both boxes show "0.0000mm", which saves as "0.0000".
    /// </summary>
    private void comboBoxOffsetFromCorner_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (((ComboBox)sender).SelectedIndex == 2)
      {
        this.textBoxOffsetFromCornerX.Enabled = true;
        this.textBoxOffsetFromCornerY.Enabled = true;
      }
      else
      {
        this.textBoxOffsetFromCornerX.Enabled = false;
        this.textBoxOffsetFromCornerY.Enabled = false;
      }

      if (((ComboBox)sender).SelectedIndex == 1)
      {
        var units = this.m_oPlugin.ActiveUnit();

        this.textBoxOffsetFromCornerX.Text = "0.0000" + units;
        this.textBoxOffsetFromCornerY.Text = "0.0000" + units;
      }
    }
    #endregion *** Radio Button ***
  }
}
