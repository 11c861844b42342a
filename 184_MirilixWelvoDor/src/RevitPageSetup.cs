/*
 * Holds the Revit print settings for one document as string codes (keys defined below), can take
 * them from four places, and writes them back into Revit's print parameters. Initialize picks the
 * source from the document's stored page-setup choice: a saved custom array, a named global setup,
 * or Revit's current print settings. Registry defaults can also be loaded. Update writes the
 * choice and the custom or global data back. SetPageSetup and SetPaperSize then turn the codes
 * into Revit enum values. Initialize must run first, because it loads the printer-form list that
 * the media-matching methods search.
 */
using System;
using System.Collections.Generic;

using SelviDex;
using Microsoft.Win32;
using System.Reflection;

namespace Mirilix.WelvoDor
{
  /// <summary>
  /// Page-setup type for Revit documents, built on APageSetup. Every value is kept through the base
  /// Set/Get methods as a string code, such as "0"/"1" flags or small enum indices.
  /// </summary>
  public class RevitPageSetup : APageSetup
  {
    #region Configuration Keys

    /// <summary>
    /// Prefix for log messages. The method name is appended directly after it, with no separator.
    /// </summary>
    private const string CLASS_NAME = "WelvoDor.RevitPageSetup";
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER that holds the per-user default values read by LoadSetting.
    /// </summary>
    private const string PBPDF_REVIT_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\Revit";

    /// <summary>
    /// Setting keys. The nineteen from CANONICAL_MEDIA_NAME to MEDIA_NAME, minus PAPER_WIDTH,
    /// PAPER_HEIGHT and MEDIAS, are persisted. They must stay in the same order in
    /// LoadDefaultGlobalPageSetup, PersistantList and the custom array slots 1 to 19.
    /// </summary>
    public const string CONFIG_NAME = "ConfigName";
    public const string CANONICAL_MEDIA_NAME = "CanonicalMediaName";
    /// <summary>
    /// PAPER_WIDTH and PAPER_HEIGHT hold the raw sizes read from Revit's PaperSize by reflection.
    /// They are not persisted.
    /// </summary>
    public const string PAPER_WIDTH = "PaperWidth";
    public const string PAPER_HEIGHT = "PaperHeight";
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
    /// Key under which the printer-form list is stored after Initialize.
    /// </summary>
    public const string MEDIAS = "Medias";

    public const string PLOT_SIZE_TYPE = "PlotSizeType";
    public const string MEDIA_NAME = "MediaName";

    /// <summary>
    /// Fallback media name. It is used when the registry has no value and when a native paper size
    /// matches no printer form.
    /// </summary>
    private const string DEFAULT_CANONICAL_MEDIA_NAME = "ANSI_A_(11.00_x_8.50_Inches)";  
    private const string DEFAULT_PAGE_ORIENTATION = "1";//Landscape
    private const string DEFAULT_HIDDEN_LINE_VIEWS = "0";//Vector processing
    private const string DEFAULT_PAPER_PLACEMENT = "0";//Centered
    private const string DEFAULT_MARGIN_TYPE = "0";//Printer Limit
    /// <summary>
    /// Margins are stored as decimal text. For metric documents they are in millimetres, and
    /// SetPageSetup converts them back.
    /// </summary>
    private const string DEFAULT_USER_DEFINED_MARGIN_X = "0";
    private const string DEFAULT_USER_DEFINED_MARGIN_Y = "0";
    private const string DEFAULT_ZOOM_TYPE = "0"; //Fit to page
    private const string DEFAULT_ZOOM = "100";
    private const string DEFAULT_VIEW_LINKS_IN_BLUE = "0";
    private const string DEFAULT_HIDE_REF_OR_WORK_PLANES = "1";
    private const string DEFAULT_HIDE_UNREFERENCED_VIEW_TAGS = "0";
    private const string DEFAULT_HIDE_SCOPE_BOXES = "1";
    private const string DEFAULT_HIDE_CROP_BOUNDARIES = "1";
    private const string DEFAULT_REPLACE_HALFTONE_WITH_THIN_LINES = "0";
    private const string DEFAULT_RASTER_QUALITY = "2";//300
    private const string DEFAULT_COLOR_DEPTH = "2";//Color
    /// <summary>
    /// Length of the custom array written to the document. Only slots 0 to 19 are filled; slots 20
    /// to 27 stay null. On reading, an array shorter than this is treated as absent.
    /// </summary>
    private const int MAX_PAGE_SETUP_SETTINGS = 28;
    //Revit PDF creator
    private const string REVIT_PAGE_SETUP = "PageSetup";
    /// <summary>
    /// Native-data key for the page-setup choice. Slot 0 holds the UsePageSetup code ("0" Native,
    /// "2" Global, anything else Custom) and slot 1 holds the selected global setup name.
    /// </summary>
    private const string REVIT_USE_PAGE_SETUP = "SelectedPageSetup";
    /// <summary>
    /// "0" is the only plot size type this class ever writes; GetNativePageSetup always resets to
    /// it.
    /// </summary>
    private const string DEFAULT_PLOT_SIZE_TYPE = "0"; //paper size
    private const string DEFAULT_MEDIA_NAME = "Default";

    #endregion

    #region Public methods
    
    /// <summary>
    /// Settings are not forced, so Initialize will read the document's stored choice. The canonical
    /// media default is read from the registry straight away.
    /// </summary>
    public RevitPageSetup()
    {
      m_bForceSettings = false;
      LoadDefaultCanonicalMedia();
    }

    /// <summary>
    /// Runs in this order: load the global setups, optionally read the document's stored choice,
    /// refresh the media list, then fill settings from the chosen source. The result is whether
    /// that source loaded, and any exception gives false. UsePageSetup is rewritten to match the
    /// source actually used.
    /// </summary>
    public override bool Initialize(ANativeDoc pNativeDoc)
    {
      try
      {
        m_bIsInitialed = false;

        // Load global and current page setup in case user wants to use the saved page setup.
        LoadGlobalPageSetups(pNativeDoc);

        // Once the two-argument overload has set m_bForceSettings, nothing here resets it. Later
        // calls to this overload on the same instance also skip the stored choice and keep
        // m_epbPageSetupType as it is.
        if (!m_bForceSettings)
        {
          // The user can force the page setup type if they are using the API, otherwise we will come off of
          // the options that the user has selected in the plugin.
          LoadUsePageSetup((RevitNativeDoc)pNativeDoc);
        }

        // This is the list that MatchMedia and MediaFromPaperSize search. It is replaced on every
        // Initialize.
        m_oMediaList = PushbuttonPub.GetPrinterForms();
        Set(MEDIAS, m_oMediaList);

        switch (m_epbPageSetupType)
        {
          case pbPageSetupTypeEnu.Custom:
            m_bIsInitialed = GetCustomPageSetup((RevitNativeDoc)pNativeDoc);
            Set("UsePageSetup", "1");
            break;
          case pbPageSetupTypeEnu.Global:
            string globalPageSetup = GetString("GlobalPageSetupSelected");
            // An empty or unknown selection falls back to the setup named "Global". For example, a
            // stored name that was later deleted from the global list resolves to "Global".
            if (globalPageSetup == null || globalPageSetup == "" || ContainsGlobalPageSetup(globalPageSetup) == false)
            {
              globalPageSetup = "Global";            
            }

            m_bIsInitialed = GetGlobalPageSetup(globalPageSetup);
            if (m_bIsInitialed)
            {
              Set("GlobalPageSetupSelected", globalPageSetup);
              Set("UsePageSetup", "2");
            }
            else
            {
              // If even the fallback global setup cannot load, the type drops to Native. This
              // change is visible to the two-argument overload's check.
              m_epbPageSetupType = pbPageSetupTypeEnu.Native;
              m_bIsInitialed = GetNativePageSetup((RevitNativeDoc)pNativeDoc);
              Set("UsePageSetup", "0");
            }
            break;
          case pbPageSetupTypeEnu.Native:
            m_bIsInitialed = GetNativePageSetup((RevitNativeDoc)pNativeDoc);
            Set("UsePageSetup", "0");
            break;
        }
        
        UpdateSettings();
        return m_bIsInitialed;
      }
      catch (Exception theException)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, theException);
        return false;
      }
    }

    /// <summary>
    /// Forces the given type and skips the document's stored choice. The result is false when
    /// Initialize ended on a different type, for example a request for Global that fell back to
    /// Native, even if the fallback loaded.
    /// </summary>
    public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType)
    {
      m_bForceSettings = true;
      m_epbPageSetupType = pPageSetupType;
      m_bIsInitialed = Initialize(pNativeDoc);
      m_bIsInitialed = (m_epbPageSetupType == pPageSetupType ? m_bIsInitialed : false);
      return m_bIsInitialed;
    }

    /// <summary>
    /// Loads one named global setup without reading the document or the media list. On failure
    /// nothing is changed and false is returned.
    /// </summary>
    public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
    {
      LoadGlobalPageSetups(pNativeDoc);
      if (GetGlobalPageSetup(pName)) 
      {
        m_epbPageSetupType = pbPageSetupTypeEnu.Global;
        Set("UsePageSetup", "2");
        Set("GlobalPageSetupSelected", pName);
        UpdateSettings();
        return true;
      }

      return false;
    }

    /// <summary>
    /// SaveUsePageSetup runs first. It re-derives m_epbPageSetupType from the UsePageSetup code, so
    /// a code changed since Initialize decides which branch saves. Native has nothing to save, so
    /// it always succeeds.
    /// </summary>
    protected override bool Update(ANativeDoc pNativeDoc)
    {
      bool isSuccessful = false;
      SaveUsePageSetup((RevitNativeDoc)pNativeDoc);
      switch (m_epbPageSetupType)
      {
        case pbPageSetupTypeEnu.Custom:
          isSuccessful = SaveCustomPageSetup((RevitNativeDoc)pNativeDoc);
          break;
        case pbPageSetupTypeEnu.Global:
          // Copies the current values into the global setup named by m_sCurrentPageSetup before
          // the global setups are saved.
          SetGlobalPageSetup(m_sCurrentPageSetup);
          isSuccessful = SaveGlobalPageSetups(pNativeDoc);
          break;
        case pbPageSetupTypeEnu.Native:
          isSuccessful = true;
          break;
      }

      UpdateSettings();
      return isSuccessful;
    }

    public override void Restore() 
    {
      RestoreSettings();
    }

    public override void SetMedia(Media pMedia)
    {
    }
    #endregion

    #region Public properties

    public override string CurrentPageType
    {
      get { return string.Empty; }
    }

    public override string NativePageSetupName
    {
      // Display label for the native choice.
      get { return "Native (Revit)"; }
    }

    public override string GlobalXMLFileName
    {
      get 
      {
        return "Revit.plugin.xml";
      }
    }

    #endregion

    #region Public methods to call from Revit

    /// <summary>
    /// Picks a Revit paper size for a requested media name and size, and sets both Revit's
    /// orientation and the job orientation: 0 for portrait, 3 for landscape. An exact name match
    /// comes first. Otherwise the first paper within 10 units in either orientation is used. With
    /// no match, nothing changes.
    /// </summary>
    public void SetPaperSize(Autodesk.Revit.PrintManager printManager, string mediaName, int width, int height, JobOpts pJobOptions)
    {
      Autodesk.Revit.PrintParameters printParams = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
      bool matchFound = false;
      foreach (Autodesk.Revit.PaperSize paperSize in printManager.PaperSizes)
      {
        if (paperSize.Name == mediaName)
        {
          printParams.PaperSize = paperSize;
          matchFound = true;
          // The paper dimensions are private instance fields of PaperSize, read by name through
          // reflection. Their units are whatever Revit stores in those fields.
          FieldInfo paperWidthInfo = typeof(Autodesk.Revit.PaperSize).GetField("m_width", BindingFlags.NonPublic | BindingFlags.Instance);
          int paperWidth =  (int) paperWidthInfo.GetValue(paperSize);
          FieldInfo paperHeightInfo = typeof(Autodesk.Revit.PaperSize).GetField("m_height", BindingFlags.NonPublic | BindingFlags.Instance);
          int paperHeight = (int) paperHeightInfo.GetValue(paperSize);
          printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Portrait;
          pJobOptions.Orient = 0;
          // Portrait is chosen when the requested width is closer to the paper's width than to its
          // height. For example, width 2790 with paper width 2160 and height 2790 gives 630
          // against 0, so landscape is chosen. A tie also gives landscape.
          if (Math.Abs(width - paperWidth) < Math.Abs(width - paperHeight))
          {
            printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Portrait;
            pJobOptions.Orient = 0;
            break;
          }
          printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Landscape;
          pJobOptions.Orient = 3;
          break;
        }
      }
      //If paper size of that name not exist in this revit instance, we will search for the paper of the same size.
      if (!matchFound)
      {
        try
        {
          foreach (Autodesk.Revit.PaperSize paperSize in printManager.PaperSizes)
          {
            FieldInfo paperWidthInfo = typeof(Autodesk.Revit.PaperSize).GetField("m_width", BindingFlags.NonPublic | BindingFlags.Instance);
            int paperWidth = (int)paperWidthInfo.GetValue(paperSize);
            FieldInfo paperHeightInfo = typeof(Autodesk.Revit.PaperSize).GetField("m_height", BindingFlags.NonPublic | BindingFlags.Instance);
            int paperHeight = (int)paperHeightInfo.GetValue(paperSize);
            // Accepts a paper whose sides are each within 10 units of the request, either as given
            // or swapped. For example, request 2790×2160 matches a paper stored as 2160×2790.
            if (Math.Abs(width - paperWidth) < 10 && Math.Abs(height - paperHeight) < 10 ||
              Math.Abs(width - paperHeight) < 10 && Math.Abs(height - paperWidth) < 10)
            {
              printParams.PaperSize = paperSize;
              printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Portrait;
              pJobOptions.Orient = 0;
              if (Math.Abs(width - paperWidth) < Math.Abs(width - paperHeight))
              {
                printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Portrait;
                pJobOptions.Orient = 0;
                break;
              }
              printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Landscape;
              pJobOptions.Orient = 3;
              break;
            }
          }
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Writes every stored code into Revit's current print parameters. Codes outside the handled
    /// ranges, such as raster quality 7 or margin type 5, leave the Revit value unchanged. The
    /// paper size is also left alone when no Revit paper has the stored media name.
    /// </summary>
    public void SetPageSetup(Autodesk.Revit.PrintManager printManager, JobOpts jobOption, Autodesk.Revit.Document activeDoc)
    {
      Autodesk.Revit.PrintParameters printParams = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
      string mediaName = GetString(MEDIA_NAME);
      //Get and set the paper size
      foreach (Autodesk.Revit.PaperSize paperSize in printManager.PaperSizes)
      {
        if (paperSize.Name == mediaName)
        {
          printParams.PaperSize = paperSize;
          break;
        }
      }

      //Get and set the page orientation
      int pageOrientation = GetInt(PAGE_ORIENTATION);
      // Any orientation code other than 0 gives landscape. The job orientation mirrors it, using 3
      // for landscape as SetPaperSize does.
      if (pageOrientation == 0)
      {
        printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Portrait;
        jobOption.Orient = 0;
      }
      else
      {
        printParams.PageOrientation = Autodesk.Revit.Enums.PageOrientationType.Landscape;
        jobOption.Orient = 3;
      }

      //Get and set the paper placement
      int paperPlacement = GetInt(PAPER_PLACEMENT);
      // Margin type and user margins are applied only when placement is not centred. With
      // placement 0, the stored margin values are ignored.
      if (paperPlacement == 0)
      {
        printParams.PaperPlacement = Autodesk.Revit.Enums.PaperPlacementType.Center;
      }
      else
      {
        printParams.PaperPlacement = Autodesk.Revit.Enums.PaperPlacementType.Margin;

        //Get and set the margin type
        int marginType = GetInt(MARGIN_TYPE);
        if (marginType == 0)
        {
          printParams.MarginType = Autodesk.Revit.Enums.MarginType.LimitMargin;
        }
        else
        {
          if (marginType == 1)
          {
            printParams.MarginType = Autodesk.Revit.Enums.MarginType.NoMargin;
          }
          else
          {
            if (marginType == 2)
            {
              printParams.MarginType = Autodesk.Revit.Enums.MarginType.UserDefinedMargin;
              double UserDefinedMarginX = GetDouble(USER_DEFINED_MARGIN_X);
              double UserDefinedMarginY = GetDouble(USER_DEFINED_MARGIN_Y);
              if ( activeDoc.DisplayUnitSystem == Autodesk.Revit.Enums.DisplayUnit.Metric )
              {
                // Inverts the millimetre conversion done in GetNativePageSetup. For example, a
                // stored 12.700 becomes 0.5.
                UserDefinedMarginX /= 25.4;
                UserDefinedMarginY /= 25.4;
              }
  
              printParams.UserDefinedMarginX = UserDefinedMarginX;
              printParams.UserDefinedMarginY = UserDefinedMarginY;
            }
          }
        }
      }

      //Get and set the zoom
      int zoomType = GetInt(ZOOM_TYPE);
      if (zoomType == 0)
      {
        printParams.ZoomType = Autodesk.Revit.Enums.ZoomType.FitToPage;
      }
      else
      {
        printParams.ZoomType = Autodesk.Revit.Enums.ZoomType.Zoom;
        // Zoom is parsed from text. A value that is not an integer makes Convert.ToInt32 throw,
        // and this method does not catch it.
        int zoom = Convert.ToInt32(GetString(ZOOM));
        printParams.Zoom = zoom;
      }

      //Get and set the hidden line view mode
      int hiddenLineViewsMode = GetInt(HIDDEN_LINE_VIEWS);
      if (hiddenLineViewsMode == 0)
      {
        printParams.HiddenLineViews = Autodesk.Revit.Enums.HiddenLineViewsType.VectorProcessing;
      }
      else
      {
        printParams.HiddenLineViews = Autodesk.Revit.Enums.HiddenLineViewsType.RasterProcessing;
      }

      // Each flag below is true only for the value 1. Any other value gives false.
      int showValue = 0;
      //If the value is 0, hide the links in blue; if the value is 1, show the links in blue.
      showValue = GetInt(VIEW_LINKS_IN_BLUE);
      printParams.ViewLinksinBlue  = (showValue == 1)? true:false;

      //If the value is 0, show the ref or work planes; if the value is 1, hide the ref or work planes.
      showValue = GetInt(HIDE_REF_OR_WORK_PLANES);
      printParams.HideReforWorkPlanes = (showValue == 1) ? true : false;

      //If the value is 0, show the unreferenced view tags; if the value is 1, hide the unreferenced view tags.
      showValue = GetInt(HIDE_UNREFERENCED_VIEW_TAGS);
      printParams.HideUnreferencedViewTages = (showValue == 1) ? true : false;

      //If the value is 0, show the scope boxes; if the value is 1, hide the scope boxes.
      showValue = GetInt(HIDE_SCOPE_BOXES);
      printParams.HideScopeBoxes = (showValue == 1) ? true : false;

      //If the value is 0, show the crop boundaries; if the value is 1, hide the crop boundaries.
      showValue = GetInt(HIDE_CROP_BOUNDARIES);
      printParams.HideCropBoundaries = (showValue == 1) ? true : false;

      //If the value is 0, not replace halftone with thin lines; if the value is 1, replace halftone with thin lines.
      showValue = GetInt(REPLACE_HALFTONE_WITH_THIN_LINES);
      printParams.ReplaceHalftoneWithThinLines = (showValue == 1) ? true : false;

      //Get and set the raster quality
      int rasterQuality = GetInt(RASTER_QUALITY);
      // Codes 0 to 3 map to 72, 150, 300 and 600 DPI. This is the same mapping that
      // GetNativePageSetup produces in reverse.
      switch (rasterQuality)
      {
        case 0://72
          printParams.RasterQuality = Autodesk.Revit.Enums.RasterQualityType.DPI_72;
          break;
        case 1://150
          printParams.RasterQuality = Autodesk.Revit.Enums.RasterQualityType.DPI_150;
          break;
        case 2://300
          printParams.RasterQuality = Autodesk.Revit.Enums.RasterQualityType.DPI_300;
          break;
        case 3://600
          printParams.RasterQuality = Autodesk.Revit.Enums.RasterQualityType.DPI_600;
          break;
      }

      //Get and set the color depth
      int colorDepth = GetInt(COLOR_DEPTH);
      // Codes 0 to 2 map to black line, grayscale and colour. This matches GetNativePageSetup's
      // reverse mapping.
      switch (colorDepth)
      {
        case 0://Bitmap
          printParams.ColorDepth = Autodesk.Revit.Enums.ColorDepthType.BlackLine;
          break;
        case 1://Grayscale
          printParams.ColorDepth = Autodesk.Revit.Enums.ColorDepthType.GrayScale;
          break;
        case 2://Color
          printParams.ColorDepth = Autodesk.Revit.Enums.ColorDepthType.Color;
          break;
      }      
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Reads only the canonical media name, so GetNativePageSetup has a fallback before any other
    /// settings load. Registry errors are logged and ignored, leaving the value unset.
    /// </summary>
    private void LoadDefaultCanonicalMedia()
    {
      try
      {
        // CreateSubKey opens the key, creating it if absent. The key is closed after loading, so
        // the field afterwards holds a closed key.
        m_oRegKey = Registry.CurrentUser.CreateSubKey(PBPDF_REVIT_SETTINGS_KEY);
        if (m_oRegKey != null)
        {
          LoadSetting(CANONICAL_MEDIA_NAME, DEFAULT_CANONICAL_MEDIA_NAME);
          m_oRegKey.Close();
        }
      }
      catch (Exception theException)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "LoadDefaultCanonicalMedia()", null, theException);
      }
    }

    /// <summary>
    /// Sets each persisted key from the registry, using the built-in default for any value that is
    /// absent. It also returns true when CreateSubKey returns null and nothing is loaded; only an
    /// exception gives false.
    /// </summary>
    public override bool LoadDefaultGlobalPageSetup()
    {
      try
      {
        m_oRegKey = Registry.CurrentUser.CreateSubKey(PBPDF_REVIT_SETTINGS_KEY);
        if (m_oRegKey != null)
        {
          LoadSetting(CANONICAL_MEDIA_NAME, DEFAULT_CANONICAL_MEDIA_NAME);
          LoadSetting(PAGE_ORIENTATION, DEFAULT_PAGE_ORIENTATION);
          LoadSetting(HIDDEN_LINE_VIEWS, DEFAULT_HIDDEN_LINE_VIEWS);
          LoadSetting(PAPER_PLACEMENT, DEFAULT_PAPER_PLACEMENT);
          LoadSetting(MARGIN_TYPE, DEFAULT_MARGIN_TYPE);
          LoadSetting(USER_DEFINED_MARGIN_X, DEFAULT_USER_DEFINED_MARGIN_X);
          LoadSetting(USER_DEFINED_MARGIN_Y, DEFAULT_USER_DEFINED_MARGIN_Y);
          LoadSetting(ZOOM_TYPE, DEFAULT_ZOOM_TYPE);
          LoadSetting(ZOOM, DEFAULT_ZOOM);
          LoadSetting(VIEW_LINKS_IN_BLUE, DEFAULT_VIEW_LINKS_IN_BLUE);
          LoadSetting(HIDE_REF_OR_WORK_PLANES, DEFAULT_HIDE_REF_OR_WORK_PLANES);
          LoadSetting(HIDE_UNREFERENCED_VIEW_TAGS, DEFAULT_HIDE_UNREFERENCED_VIEW_TAGS);
          LoadSetting(HIDE_SCOPE_BOXES, DEFAULT_HIDE_SCOPE_BOXES);
          LoadSetting(HIDE_CROP_BOUNDARIES, DEFAULT_HIDE_CROP_BOUNDARIES);
          LoadSetting(REPLACE_HALFTONE_WITH_THIN_LINES, DEFAULT_REPLACE_HALFTONE_WITH_THIN_LINES);
          LoadSetting(RASTER_QUALITY, DEFAULT_RASTER_QUALITY);
          LoadSetting(COLOR_DEPTH, DEFAULT_COLOR_DEPTH);
          LoadSetting(PLOT_SIZE_TYPE, DEFAULT_PLOT_SIZE_TYPE);
          LoadSetting(MEDIA_NAME, DEFAULT_MEDIA_NAME);
          m_oRegKey.Close();
        }
      }
      catch (Exception theException)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "LoadDefaultGlobalPageSetup()", null, theException);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns a new list on every call, holding the same nineteen keys in the same order as
    /// LoadDefaultGlobalPageSetup and the custom array.
    /// </summary>
    protected override List<string> PersistantList
    {
      get
      {
        return new List<string>()
        {
          CANONICAL_MEDIA_NAME,
          PAGE_ORIENTATION,
          HIDDEN_LINE_VIEWS,
          PAPER_PLACEMENT,
          MARGIN_TYPE,
          USER_DEFINED_MARGIN_X,
          USER_DEFINED_MARGIN_Y,
          ZOOM_TYPE,
          ZOOM,
          VIEW_LINKS_IN_BLUE,
          HIDE_REF_OR_WORK_PLANES,
          HIDE_UNREFERENCED_VIEW_TAGS,
          HIDE_SCOPE_BOXES,
          HIDE_CROP_BOUNDARIES,
          REPLACE_HALFTONE_WITH_THIN_LINES,
          RASTER_QUALITY,
          COLOR_DEPTH,
          PLOT_SIZE_TYPE,
          MEDIA_NAME
        };
      }
    }

    /// <summary>
    /// Returns the name of the closest printer form within 10 units, or an empty string when none
    /// qualifies. It needs the list loaded by Initialize.
    /// </summary>
    public string MediaFromPaperSize(int paperWidth, int paperHeight)
    {
      string mediaName = string.Empty;
      int foundIndex = MatchMedia(paperWidth, paperHeight); 
      
      if (foundIndex != -1)
      {
        mediaName = m_oMediaList[foundIndex].MediaName;
      }

      return mediaName;
    }

    /// <summary>
    /// Returns the index of the best form, or -1. Each form's inch sizes are converted to
    /// millimetres, truncated after adding 0.5, then multiplied by 10. For example, 11 × 8.5 inches
    /// gives 279.4 and 215.9, then 2790 and 2160. A form qualifies when both differences are at or
    /// under the current tolerances. Those tolerances start at 10 and shrink to each accepted
    /// match, and later forms win ties.
    /// </summary>
    private int MatchMedia(int paperWidth, int paperHeight)
    {
      int foundIndex = -1;
      int previousWidthTolerance = 10;
      int previousHeightTolerance = 10;
      int index = 0;
      foreach (Media media in m_oMediaList)
      {
        double height = media.Height * 25.4;
        double width = media.Width * 25.4;
        int mediaSmallerDimension = (int)(height + 0.5) * 10;
        int mediaLargerDimension = (int)(width + 0.5) * 10;
        int compareWidthResult = Math.Abs(mediaLargerDimension - paperWidth);
        int compareHeightResult = Math.Abs(mediaSmallerDimension - paperHeight);
        if (previousWidthTolerance >= compareWidthResult && previousHeightTolerance >= compareHeightResult)
        {
          previousWidthTolerance = compareWidthResult;
          previousHeightTolerance = compareHeightResult;
          foundIndex = index;
        }
        else //If the current medias and the paper size doesn't match the right way, check the wrong way.
        {
          // The swapped comparison is tried only when the direct one fails. A swapped match also
          // tightens the tolerances for the remaining forms.
          compareWidthResult = Math.Abs(mediaLargerDimension - paperHeight);
          compareHeightResult = Math.Abs(mediaSmallerDimension - paperWidth);
          if (previousWidthTolerance >= compareWidthResult && previousHeightTolerance >= compareHeightResult)
          {
            previousWidthTolerance = compareWidthResult;
            previousHeightTolerance = compareHeightResult;
            foundIndex = index;
          }
        }
        ++index;
      }

      return foundIndex;
    }

    /// <summary>
    /// Returns the first form whose name matches exactly. Only when no name matches does it fall
    /// back to matching by size.
    /// </summary>
    private int MatchMedia(string mediaName, int paperWidth, int paperHeight)
    {
      int foundIndex = -1;
      int index = 0;
      foreach (Media media in m_oMediaList)
      {
        if (media.MediaName == mediaName)
        {
          return index;
        }
        ++index;
      }
      foundIndex = MatchMedia(paperWidth, paperHeight);
      return foundIndex;
    }

    /// <summary>
    /// Copies Revit's current print parameters into the string codes, and always returns true. The
    /// media name becomes the matching printer form's name, or the canonical default when no form
    /// matches by name or size.
    /// </summary>
    private bool GetNativePageSetup(RevitNativeDoc pRevitNativeDoc)
    {
      Autodesk.Revit.PrintManager printManager =  pRevitNativeDoc.RevitDoc.PrintManager;
      Autodesk.Revit.PrintParameters printParams = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
      Autodesk.Revit.PaperSize currentPaperSize = printParams.PaperSize;
      string mediaName = currentPaperSize.Name;
      FieldInfo paperWidthInfo = typeof(Autodesk.Revit.PaperSize).GetField("m_width", BindingFlags.NonPublic | BindingFlags.Instance);
      // The boxed field values are unboxed to int here and in the MatchMedia call. That cast
      // requires the private fields to be of type int.
      object paperWidth = paperWidthInfo.GetValue(currentPaperSize);
      Set(PAPER_WIDTH, (int) paperWidth);
      FieldInfo paperHeightInfo = typeof(Autodesk.Revit.PaperSize).GetField("m_height", BindingFlags.NonPublic | BindingFlags.Instance);
      object paperHeight = paperHeightInfo.GetValue(currentPaperSize);
      Set(PAPER_HEIGHT, (int) paperHeight);
      string stringValue = string.Empty;
      int mediaIndex = MatchMedia(mediaName, (int)paperWidth, (int)paperHeight);
      if (mediaIndex >= 0)
      {
        mediaName = m_oMediaList[mediaIndex].MediaName;
      }
      else
      {
        mediaName = GetString(CANONICAL_MEDIA_NAME);
      }
      Set(MEDIA_NAME, mediaName);
      stringValue = "0";
      Autodesk.Revit.Enums.PageOrientationType pageOrientation = printParams.PageOrientation;
      // Only landscape maps to "1". Every other Revit orientation is stored as "0" (portrait).
      if (pageOrientation == Autodesk.Revit.Enums.PageOrientationType.Landscape)
      {
        stringValue = "1";
      }
      Set(PAGE_ORIENTATION, stringValue);
      stringValue = (printParams.ViewLinksinBlue == true)? "1": "0" ;
      Set(VIEW_LINKS_IN_BLUE, stringValue);
      stringValue = (printParams.HideReforWorkPlanes == true)? "1": "0" ;
      Set(HIDE_REF_OR_WORK_PLANES, stringValue);
      stringValue = (printParams.HideUnreferencedViewTages == true)? "1": "0" ;
      Set(HIDE_UNREFERENCED_VIEW_TAGS, stringValue);
      stringValue = (printParams.HideScopeBoxes == true)? "1": "0" ;
      Set(HIDE_SCOPE_BOXES, stringValue);
      stringValue = (printParams.HideCropBoundaries == true)? "1": "0" ;
      Set(HIDE_CROP_BOUNDARIES, stringValue);
      stringValue = (printParams.ReplaceHalftoneWithThinLines == true)? "1": "0" ;
      Set(REPLACE_HALFTONE_WITH_THIN_LINES, stringValue);
      stringValue = "0";
      Autodesk.Revit.Enums.HiddenLineViewsType hiddenLineViewsType = printParams.HiddenLineViews;
      if (hiddenLineViewsType == Autodesk.Revit.Enums.HiddenLineViewsType.RasterProcessing)
      {
        stringValue = "1";
      }
      Set(HIDDEN_LINE_VIEWS, stringValue);
      stringValue = "0";
      pRevitNativeDoc.Unit();
      // The user-defined margins are stored from the document, in millimetres for metric
      // documents, matching what SetPageSetup reads back.
      double xPlotMarginOffset = printParams.UserDefinedMarginX;
      double yPlotMarginOffset = printParams.UserDefinedMarginY;
      if (pRevitNativeDoc.RevitDoc.DisplayUnitSystem == Autodesk.Revit.Enums.DisplayUnit.Metric)
      {
        // For example, a Revit margin of 0.5 in a metric document is stored as 12.700. The "0.000"
        // format with PushbuttonPub.NFI fixes the decimal separator and keeps three decimals.
        xPlotMarginOffset *= 25.4;
        yPlotMarginOffset *= 25.4;
      }
      string xPlotMarginOffsetString = xPlotMarginOffset.ToString("0.000", PushbuttonPub.NFI);
      string yPlotMarginOffsetString = yPlotMarginOffset.ToString("0.000", PushbuttonPub.NFI);
      Autodesk.Revit.Enums.PaperPlacementType paperPlacement = printParams.PaperPlacement;
      if (paperPlacement == Autodesk.Revit.Enums.PaperPlacementType.Margin)
      {
        stringValue = "1";
      }
      Set(PAPER_PLACEMENT, stringValue);
      stringValue = "0";
      Autodesk.Revit.Enums.MarginType marginType = printParams.MarginType;
      // Limit margin and any other Revit margin type store "0". No margin stores "1" and
      // user-defined stores "2". This matches SetPageSetup's mapping.
      if (marginType == Autodesk.Revit.Enums.MarginType.NoMargin)
      {
        stringValue = "1";
      }
      else if (marginType == Autodesk.Revit.Enums.MarginType.UserDefinedMargin)
      {
        stringValue = "2";
      }
      Set(MARGIN_TYPE, stringValue);
      Set(USER_DEFINED_MARGIN_X, xPlotMarginOffsetString);
      Set(USER_DEFINED_MARGIN_Y, yPlotMarginOffsetString);
      stringValue = "0";
      // When Revit uses fit-to-page, zoom is stored as 100, so switching to zoom mode later starts
      // at 100%.
      int zoom = 100;
      Autodesk.Revit.Enums.ZoomType zoomType = printParams.ZoomType;
      if (zoomType == Autodesk.Revit.Enums.ZoomType.Zoom)
      {
        stringValue = "1";
        zoom = printParams.Zoom;
      }
      Set(ZOOM_TYPE, stringValue);
      Set(ZOOM, zoom);
      stringValue = "0";

      Autodesk.Revit.Enums.RasterQualityType  rasterQualityType = printParams.RasterQuality;
      // 72 DPI, and any other raster quality, stays "0".
      if (rasterQualityType == Autodesk.Revit.Enums.RasterQualityType.DPI_150)
      {
        stringValue = "1";
      }
      else if (rasterQualityType == Autodesk.Revit.Enums.RasterQualityType.DPI_300)
      {
        stringValue = "2";
      }
      else if (rasterQualityType == Autodesk.Revit.Enums.RasterQualityType.DPI_600)
      {
        stringValue = "3";
      }

      Set(RASTER_QUALITY, stringValue);
      stringValue = "0";
      Autodesk.Revit.Enums.ColorDepthType colorDepthType = printParams.ColorDepth;
      if (colorDepthType == Autodesk.Revit.Enums.ColorDepthType.GrayScale)
      {
        stringValue = "1";
      }
      else if (colorDepthType == Autodesk.Revit.Enums.ColorDepthType.Color)
      {
        stringValue = "2";
      }

      Set(COLOR_DEPTH, stringValue);
      Set(PLOT_SIZE_TYPE, DEFAULT_PLOT_SIZE_TYPE);

      return true;
    }
    
    /// <summary>
    /// Reads the custom array from the document's native data into the settings, using slots 1 to
    /// 19 in PersistantList order. A null array, or one shorter than 28 entries, falls back to the
    /// native settings. Exceptions are logged and give false.
    /// </summary>
    private bool GetCustomPageSetup(RevitNativeDoc pRevitNativeDoc)
    {
      try
      {
        string[] currentPageSetupData = pRevitNativeDoc.GetNativeData(REVIT_PAGE_SETUP);
        if (currentPageSetupData != null && currentPageSetupData.Length >= MAX_PAGE_SETUP_SETTINGS)
        {
          Set(CANONICAL_MEDIA_NAME, currentPageSetupData[1]);
          Set(PAGE_ORIENTATION, currentPageSetupData[2]);
          Set(HIDDEN_LINE_VIEWS, currentPageSetupData[3]);
          Set(PAPER_PLACEMENT, currentPageSetupData[4]);
          Set(MARGIN_TYPE, currentPageSetupData[5]);
          Set(USER_DEFINED_MARGIN_X, currentPageSetupData[6]);
          Set(USER_DEFINED_MARGIN_Y, currentPageSetupData[7]);
          Set(ZOOM_TYPE, currentPageSetupData[8]);
          Set(ZOOM, currentPageSetupData[9]);
          Set(VIEW_LINKS_IN_BLUE, currentPageSetupData[10]);
          Set(HIDE_REF_OR_WORK_PLANES, currentPageSetupData[11]);
          Set(HIDE_UNREFERENCED_VIEW_TAGS, currentPageSetupData[12]);
          Set(HIDE_SCOPE_BOXES, currentPageSetupData[13]);
          Set(HIDE_CROP_BOUNDARIES, currentPageSetupData[14]);
          Set(REPLACE_HALFTONE_WITH_THIN_LINES, currentPageSetupData[15]);
          Set(RASTER_QUALITY, currentPageSetupData[16]);
          Set(COLOR_DEPTH, currentPageSetupData[17]);
          Set(PLOT_SIZE_TYPE, currentPageSetupData[18]);
          Set(MEDIA_NAME, currentPageSetupData[19]);
        }
        else
        {
          return GetNativePageSetup(pRevitNativeDoc);
        }
        return true;
      }
      catch (Exception theException)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "GetCustomPageSetup()", null, theException);        
        return false; 
      }
    }

    /// <summary>
    /// Writes the current settings as a 28-slot array into the document. Slot 0 is empty and slots
    /// 20 and up stay null, so the array passes GetCustomPageSetup's length check when read back.
    /// </summary>
    private bool SaveCustomPageSetup(RevitNativeDoc pRevitNativeDoc)
    {
      try
      {
        // Marks the type as Custom before writing, so the in-memory type matches what was saved
        // even if the write throws.
        m_epbPageSetupType = pbPageSetupTypeEnu.Custom;
        string[] pageSetupValues = new string[MAX_PAGE_SETUP_SETTINGS];
        pageSetupValues[0] = "";
        pageSetupValues[1] = GetString(CANONICAL_MEDIA_NAME);
        pageSetupValues[2] = GetString(PAGE_ORIENTATION);
        pageSetupValues[3] = GetString(HIDDEN_LINE_VIEWS);
        pageSetupValues[4] = GetString(PAPER_PLACEMENT);
        pageSetupValues[5] = GetString(MARGIN_TYPE);
        pageSetupValues[6] = GetString(USER_DEFINED_MARGIN_X);
        pageSetupValues[7] = GetString(USER_DEFINED_MARGIN_Y);
        pageSetupValues[8] = GetString(ZOOM_TYPE);
        pageSetupValues[9] = GetString(ZOOM);
        pageSetupValues[10] = GetString(VIEW_LINKS_IN_BLUE);
        pageSetupValues[11] = GetString(HIDE_REF_OR_WORK_PLANES);
        pageSetupValues[12] = GetString(HIDE_UNREFERENCED_VIEW_TAGS);
        pageSetupValues[13] = GetString(HIDE_SCOPE_BOXES);
        pageSetupValues[14] = GetString(HIDE_CROP_BOUNDARIES);
        pageSetupValues[15] = GetString(REPLACE_HALFTONE_WITH_THIN_LINES);
        pageSetupValues[16] = GetString(RASTER_QUALITY);
        pageSetupValues[17] = GetString(COLOR_DEPTH);
        pageSetupValues[18] = GetString(PLOT_SIZE_TYPE);
        pageSetupValues[19] = GetString(MEDIA_NAME);
        pRevitNativeDoc.SetNativeData(REVIT_PAGE_SETUP, pageSetupValues);
      }
      catch (Exception theException)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "SaveCustomPageSetup()", null, theException);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sets the page-setup type from the document's stored choice. Stored "2" also restores the
    /// selected global name, or "Global" when only one slot exists. A null document means Global,
    /// and a missing entry defers to InitWithDefault.
    /// </summary>
    private void LoadUsePageSetup(RevitNativeDoc pRevitNativeDoc)
    {
      if (pRevitNativeDoc != null)
      {
        string[] nativeData = pRevitNativeDoc.GetNativeData(REVIT_USE_PAGE_SETUP);
        if (nativeData != null)
        {
          string usePageSetup = nativeData[0];
          Set("UsePageSetup", usePageSetup);
          // Any code other than "0" or "2", including "1", selects Custom. This mirrors
          // SaveUsePageSetup.
          if (usePageSetup == "0")
          {
            m_epbPageSetupType = pbPageSetupTypeEnu.Native;
          }
          else if (usePageSetup == "2")
          {
            m_epbPageSetupType = pbPageSetupTypeEnu.Global;
            string globalPageSetup = "Global";
            if (nativeData.Length > 1)
            {
              globalPageSetup = nativeData[1];
            }
            Set("GlobalPageSetupSelected", globalPageSetup);
          }
          else
          {
            m_epbPageSetupType = pbPageSetupTypeEnu.Custom;
          }
        }
        else
        {
          // If nothing is stored in the properties box, it wasn't explicitly set so use the saved value from the plugin
          // registry setting.          
          InitWithDefault();
        }
      }
      else
      {
        m_epbPageSetupType = pbPageSetupTypeEnu.Global;
      }
    }

    /// <summary>
    /// Stores the UsePageSetup code and global name as a two-slot array, and resets the type from
    /// the same code. A null document leaves both the type and the document untouched.
    /// </summary>
    private void SaveUsePageSetup(RevitNativeDoc pRevitNativeDoc)
    {
      if (pRevitNativeDoc != null)
      {
        string[] arrayParameters = new string[2];
        string usePageSetup = GetString("UsePageSetup");
        string globalPageSetup = GetString("GlobalPageSetupSelected");
        if (usePageSetup == "0")
        {
          m_epbPageSetupType = pbPageSetupTypeEnu.Native;
        }
        else if (usePageSetup == "2")
        {
          m_epbPageSetupType = pbPageSetupTypeEnu.Global;
        }
        else
        {
          m_epbPageSetupType = pbPageSetupTypeEnu.Custom;
        }

        arrayParameters[0] = usePageSetup;
        arrayParameters[1] = globalPageSetup;
        pRevitNativeDoc.SetNativeData(REVIT_USE_PAGE_SETUP, arrayParameters);
      }
    }

    public override bool GetGlobalPageSetup(string globalPageSetupName)
    {
      return base.GetGlobalPageSetup(globalPageSetupName);
    }
    
    /// <summary>
    /// Registry GetValue returns the default when the name is absent. A non-string registry value,
    /// such as a DWORD, fails the string cast, and the default is used instead. Nothing is set only
    /// when the result is null.
    /// </summary>
    private void LoadSetting(string pKey, object pDefaultValue)
    {
      string stringValue = null;
      try
      {
        stringValue = (string)m_oRegKey.GetValue(pKey, pDefaultValue);
      }
      catch (Exception)
      {
        stringValue = (string)pDefaultValue;
      }
      if (stringValue != null)
      {
        Set(pKey, stringValue);
      }
    }

    /// <summary>
    /// Writes one setting to the registry key held in m_oRegKey, so the key must be open. Null
    /// values are skipped and write failures are ignored.
    /// </summary>
    private void SaveSetting(string pKey)
    {
      string pValue = GetString(pKey);
      if (pValue != null)
      {
        try
        {
          m_oRegKey.SetValue(pKey, pValue);
        }
        catch (Exception)
        {
        }
      }
    }

    #endregion Private methods

    #region members
    /// <summary>
    /// Printer forms from Initialize. It stays null until then, and MatchMedia cannot run without
    /// it.
    /// </summary>
    private List<Media> m_oMediaList;
    /// <summary>
    /// Registry key opened by the two loading methods. It is closed again before either returns.
    /// </summary>
    private RegistryKey m_oRegKey;
    /// <summary>
    /// True after the two-argument Initialize. It makes later Initialize calls skip the document's
    /// stored choice.
    /// </summary>
    private bool m_bForceSettings;
    #endregion members
  }
}
