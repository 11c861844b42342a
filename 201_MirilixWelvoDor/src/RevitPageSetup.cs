/*
 * Keeps a Revit print page setup as string-coded entries in the APageSetup setting hash, and moves
 * it between Revit's current print settings, data stored on the Revit document, the plugin's
 * registry key and the base class's global page setups. Initialize picks the source. Unless a type
 * was forced, it reads the choice stored on the document, fills the hash from that source and
 * records the choice under "UsePageSetup" ("0" native, "1" custom, "2" global). SetPageSetup later
 * pushes the hash into a PrintManager. Update writes the choice back and, for custom or global
 * setups, the values too. The integer codes are the same in both directions, so GetNativePageSetup
 * and SetPageSetup must stay mirror images, and the custom array slots must keep PersistantList
 * order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;
using Microsoft.Win32;
using DisplayUnit = Autodesk.Revit.DB.DisplayUnit;
using MarginType = Autodesk.Revit.DB.MarginType;
using RasterQualityType = Autodesk.Revit.DB.RasterQualityType;
using ZoomType = Autodesk.Revit.DB.ZoomType;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// The page setup source is held in the inherited m_epbPageSetupType, and the methods share the
    /// media list, the registry key handle and the forced-type flag. MediaFromPaperSize and
    /// MatchMedia need Initialize to have filled m_oMediaList first.
    /// </summary>
    public class RevitPageSetup : APageSetup
    {
        #region Local Member Variables
        //
        //  Class:  Revit Page Setup Object
        //  Description:
        //    This object is a component of the Revit Plugin and manages page setup settings in the native Revit environment.
        //
        // SelviDex.APageSetup Derivative
        private const String CLASS_NAME = "WelvoDor.RevitPageSetup";

        // DataHash Contents
        //   Canonical Media Name
        public const String CONFIG_NAME = "ConfigName";
        /// <summary>
        /// Hash key for the fallback media name. It is read from the registry at construction and
        /// used by GetNativePageSetup when Revit's paper size matches nothing in the media list.
        /// </summary>
        public const String CANONICAL_MEDIA_NAME = "CanonicalMediaName";

        //   Paper Size
        public const String PAPER_WIDTH = "PaperWidth";
        /// <summary>
        /// Width and height of Revit's paper size, as read by GetNativePageSetup from the PaperSize
        /// object's non-public fields. They are not in PersistantList or in the custom document
        /// array.
        /// </summary>
        public const String PAPER_HEIGHT = "PaperHeight";

        //   Page Orientation
        public const String PAGE_ORIENTATION = "PageOrientation";

        //   Hidden Line Views
        public const String HIDDEN_LINE_VIEWS = "HiddenLineViews";

        //   Paper Placement
        public const String PAPER_PLACEMENT = "PaperPlacement";
        /// <summary>
        /// Margin codes are 0 no margin, 1 printer limit and 2 user defined. Only code 2 makes
        /// SetPageSetup apply the X and Y margins, and only when paper placement is not 0.
        /// </summary>
        public const String MARGIN_TYPE = "MarginType";
        /// <summary>
        /// Margins are held in inches for imperial documents and in millimetres for metric ones.
        /// SetPageSetup divides metric values by 25.4, so 12.7 becomes 0.5 inches, and
        /// GetNativePageSetup multiplies back to "12.700".
        /// </summary>
        public const String USER_DEFINED_MARGIN_X = "UserDefinedMarginX";
        public const String USER_DEFINED_MARGIN_Y = "UserDefinedMarginY";

        //   Zoom
        public const String ZOOM_TYPE = "ZoomType";
        /// <summary>
        /// Zoom percentage as text. It is used only when the zoom type is 1, and GetNativePageSetup
        /// stores 100 whenever Revit is set to fit to page.
        /// </summary>
        public const String ZOOM = "Zoom";

        //   ReplaceHalftoneWithThinLines
        public const String VIEW_LINKS_IN_BLUE = "ViewLinksInBlue";
        public const String HIDE_REF_OR_WORK_PLANES = "HideRefOrWorkPlanes";
        public const String HIDE_UNREFERENCED_VIEW_TAGS = "HideUnreferencedViewTags";
        public const String HIDE_SCOPE_BOXES = "HideScopeBoxes";
        public const String HIDE_CROP_BOUNDARIES = "HideCropBoundaries";
        /// <summary>
        /// Each of these flag keys means true only when its integer value is exactly 1;
        /// SetPageSetup treats every other value as false.
        /// </summary>
        public const String REPLACE_HALFTONE_WITH_THIN_LINES = "ReplaceHalftoneWithThinLines";

        //   Raster Quality
        public const String RASTER_QUALITY = "RasterQuality";

        //   Color
        public const String COLOR_DEPTH = "ColorDepth";

        //   MediaList
        public const String MEDIAS = "Medias";

        //   Paper Size & Orientation
        public const String PLOT_SIZE_TYPE = "PlotSizeType";
        /// <summary>
        /// Hash key for the Revit paper size name. SetPageSetup selects the PrintManager paper size
        /// whose name equals it exactly, and keeps the current paper when none does.
        /// </summary>
        public const String MEDIA_NAME = "MediaName";

        // Default DataHash Values
        //   Canonical Media Name
        private const String DEFAULT_CANONICAL_MEDIA_NAME = "ANSI_A_(11.00_x_8.50_Inches)";

        //   Page Orientation
        private const String DEFAULT_PAGE_ORIENTATION = "1";

        //   Hidden Line Views
        private const String DEFAULT_HIDDEN_LINE_VIEWS = "0";

        //   Paper Placement
        private const String DEFAULT_PAPER_PLACEMENT = "0";

        //   Margin Type
        private const String DEFAULT_MARGIN_TYPE = "0";

        //   User Define Margin X
        private const String DEFAULT_USER_DEFINED_MARGIN_X = "0";

        //   User Define Margin Y
        private const String DEFAULT_USER_DEFINED_MARGIN_Y = "0";

        //   Zoom Type
        private const String DEFAULT_ZOOM_TYPE = "0";

        //   Zoom
        private const String DEFAULT_ZOOM = "100";

        //   View Links in Blue
        private const String DEFAULT_VIEW_LINKS_IN_BLUE = "0";

        //   Hide Reference and Work Planes
        private const String DEFAULT_HIDE_REF_OR_WORK_PLANES = "1";

        //   Hide Unreferenced View Tags
        private const String DEFAULT_HIDE_UNREFERENCED_VIEW_TAGS = "0";

        //   Hide Scope Boxes
        private const String DEFAULT_HIDE_SCOPE_BOXES = "1";

        //   Hide Crop Boundaries
        private const String DEFAULT_HIDE_CROP_BOUNDARIES = "1";

        //   Replace Halftone with Thin Lines
        private const String DEFAULT_REPLACE_HALFTONE_WITH_THIN_LINES = "0";

        //   Raster Quality
        private const String DEFAULT_RASTER_QUALITY = "2";

        //   Color Depth
        private const String DEFAULT_COLOR_DEPTH = "2";

        /// <summary>
        /// Printer forms fetched by Initialize through PushbuttonPub.GetPrinterForms and also
        /// placed in the hash under MEDIAS. MatchMedia indexes into this list, so it stays null
        /// until Initialize reaches that step.
        /// </summary>
        private List<Media> m_oMediaList = null;

        // Number of options on Page Setup Dialog
        private const int MAX_PAGE_SETUP_SETTINGS = 28;

        // Revit Document Data Keys
        private const String REVIT_PAGE_SETUP = "PageSetup";
        /// <summary>
        /// Document data key for the page setup choice. Slot 0 holds the "UsePageSetup" code and
        /// slot 1 the selected global setup name.
        /// </summary>
        private const String REVIT_USE_PAGE_SETUP = "SelectedPageSetup";

        // Default DataHash Values
        private const String DEFAULT_PLOT_SIZE_TYPE = "0";
        /// <summary>
        /// Used when the registry has no media name. SetPageSetup changes the paper only if some
        /// Revit paper size carries this exact name.
        /// </summary>
        private const String DEFAULT_MEDIA_NAME = "Default";

        // Revit Registry Keys
        static readonly String PLUGINS_REVIT_SETTINGS_KEY =
                @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Revit";

        /// <summary>
        /// Opened by the two LoadDefault methods and closed again after reading. LoadSetting and
        /// SaveSetting read and write through it, so they need it open.
        /// </summary>
        private RegistryKey m_oRegKey = null;

        /// <summary>
        /// Set by the two-argument Initialize so the requested setup type wins over the choice
        /// stored on the document. Only the constructor clears it.
        /// </summary>
        private bool m_bForceSettings = false;
        #endregion

        #region Constructors
        public RevitPageSetup()
            : base()
        {
            m_bForceSettings = false;

            // Only the fallback media name is read here, so GetNativePageSetup has a value even
            // before the global defaults are loaded.
            LoadDefaultCanonicalMedia();
        }
        #endregion

        #region Public Methods

        #region Initialization

        /// <inheritdoc/>
        public override bool Initialize( ANativeDoc pNativeDoc )
        {
            try
            {
                // Cleared first so that a thrown exception or an unknown setup type leaves the
                // object marked as not initialized.
                m_bIsInitialed = false;

                // Global setups load before the switch because the global branch checks the
                // selected name with ContainsGlobalPageSetup.
                base.LoadGlobalPageSetups(pNativeDoc);
                // When a type was forced, the stored choice is skipped so m_epbPageSetupType keeps
                // the caller's value.
                if(!m_bForceSettings)
                {
                    LoadUsePageSetup( ( RevitNativeDoc )pNativeDoc );
                }
                // The media list must exist before GetNativePageSetup runs, because its MatchMedia
                // call walks this list.
                m_oMediaList = PushbuttonPub.GetPrinterForms();
                Set( MEDIAS, m_oMediaList );

                // The type comes from LoadUsePageSetup or from the caller. An unknown type leaves
                // the result false, but UpdateSettings still runs below.
                switch( m_epbPageSetupType )
                {
                    case pbPageSetupTypeEnu.pbCustomPageSetup:
                        m_bIsInitialed = GetCustomPageSetup( ( RevitNativeDoc )pNativeDoc );
                        // The custom choice is recorded as "1" even when GetCustomPageSetup fell
                        // back to Revit's native settings because the stored array was missing or
                        // too short.
                        Set("UsePageSetup", "1");
                        break;
                    case pbPageSetupTypeEnu.pbGlobalPageSetup:
                        string strGlobalSelected = GetString("GlobalPageSetupSelected");
                        // An empty or unknown selected name falls back to the setup named
                        // "Global".
                        if (string.IsNullOrEmpty(strGlobalSelected) || !ContainsGlobalPageSetup(strGlobalSelected))
                        {
                            strGlobalSelected = "Global";
                        }

                        m_bIsInitialed = GetGlobalPageSetup(strGlobalSelected);
                        if (m_bIsInitialed)
                        {
                            Set("GlobalPageSetupSelected", strGlobalSelected);
                            Set("UsePageSetup", "2");
                        }
                        else
                        {
                            // If the global setup can't be loaded, the native Revit settings are
                            // used and "0" is recorded. The two-argument Initialize treats this
                            // type change as failure.
                            m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                            m_bIsInitialed = GetNativePageSetup( ( RevitNativeDoc )pNativeDoc );
                            Set("UsePageSetup", "0");
                        }
                        break;
                    case pbPageSetupTypeEnu.pbNativePageSetup:
                        m_bIsInitialed = GetNativePageSetup( ( RevitNativeDoc )pNativeDoc );
                        Set("UsePageSetup", "0");
                        break;
                    default:
                        break;
                }

                // Runs after every branch, including failed ones, so it sees whatever the branch
                // managed to set.
                UpdateSettings();

                return m_bIsInitialed;
            }
            catch( Exception e )
            {
                // Any exception, such as an InvalidCastException when pNativeDoc is not a
                // RevitNativeDoc, is logged and reported as false.
                PushbuttonPub.log.Err( CLASS_NAME + "Initialize()", null, e );
                return false;
            }
        }

        /// <inheritdoc/>
        public override bool Initialize( ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType )
        {
            // The flag stays set on this instance, so later one-argument Initialize calls also
            // ignore the choice stored on the document.
            m_bForceSettings = true;
            m_epbPageSetupType = pPageSetupType;
            // Succeeds only if loading worked and the type did not change on the way. For example,
            // asking for pbGlobalPageSetup when no global setup loads ends in pbNativePageSetup
            // and returns false.
            m_bIsInitialed = Initialize(pNativeDoc) && (m_epbPageSetupType == pPageSetupType);

            return m_bIsInitialed;
        }

        /// <summary>
        /// Loads the named global setup without consulting the document. On failure the setup type
        /// and the recorded choice are not touched by this method.
        /// </summary>
        public override bool InitalizeGlobal( ANativeDoc pNativeDoc, string pName )
        {
            LoadGlobalPageSetups(pNativeDoc);
            if (GetGlobalPageSetup(pName))
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                Set("UsePageSetup", "2");
                Set("GlobalPageSetupSelected", pName);
                UpdateSettings();

                return true;
            }

            return false;
        }

        #endregion

        #region Update ( commit the changes to the document

        /// <summary>
        /// Commits in the opposite direction to Initialize. The choice is always written to the
        /// document, and then only custom and global setups write their values.
        /// </summary>
        protected override bool Update( ANativeDoc pNativeDoc )
        {
            bool bRetVal = false;
            
            // Runs first because it re-derives m_epbPageSetupType from the "UsePageSetup" hash
            // value. A choice changed in the hash since Initialize therefore decides which branch
            // below saves.
            SaveUsePageSetup( ( RevitNativeDoc )pNativeDoc );

            switch( m_epbPageSetupType )
            {
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    bRetVal = SaveCustomPageSetup( ( RevitNativeDoc )pNativeDoc );
                    break;
                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    // Hands the current setup to the base class under m_sCurrentPageSetup, then
                    // has the base save its global setups for this document.
                    base.SetGlobalPageSetup(m_sCurrentPageSetup);
                    bRetVal = base.SaveGlobalPageSetups(pNativeDoc);
                    break;
                case pbPageSetupTypeEnu.pbNativePageSetup:
                    // Native setups live in Revit's own print settings, so nothing besides the
                    // choice itself is written.
                    bRetVal = true;
                    break;
                default:
                    break;
            }

            UpdateSettings();

            return bRetVal;
        }

        #endregion

        #region Restore

        public override void Restore()
        {
            this.RestoreSettings();
        }

        #endregion

        #region SetMedia

        public override void SetMedia( Media pMedia )
        {
        }

        #endregion

        #region Properties
        public override string CurrentPageType
        {
            get
            {
                return string.Empty;
            }
        }

        public override string NativePageSetupName
        {
            get
            {
                return ( "Native (Revit)" );
            }
        }

        public override string GlobalXMLFileName
        {
            get
            {
                return ( "Revit.plugin.xml" );
            }
        }

        #endregion

        #region SetPaperSize

        /// <summary>
        /// Picks a Revit paper size for a requested media name and size, first by exact name and
        /// then by size in either orientation. It then sets Revit's orientation and
        /// pJobOptions.Orient (0 portrait, 3 landscape) to match. width and height must be in the
        /// same units as the PaperSize fields read by reflection. If nothing matches, the print
        /// parameters and job options are left unchanged.
        /// </summary>
        public void SetPaperSize( PrintManager printManager, string mediaName, 
            int width, int height, JobOpts pJobOptions )
        {
            // Changes go straight into the current print setting's parameters; this method does
            // not save that setting.
            PrintParameters printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            // convert mediaName to paperSize
            bool foundExactSize = false;
            foreach( PaperSize paperSize in printManager.PaperSizes )
            {
                if( paperSize.Name == mediaName )
                {
                    printParameters.PaperSize = paperSize;
                    foundExactSize = true;
                    int paperWidth = 0;
                    // The size comes from the non-public m_width and m_height fields, read by
                    // reflection. If a field isn't found, its value stays 0.
                    FieldInfo fieldInfo = typeof( PaperSize ).GetField( "m_width", 
                        BindingFlags.NonPublic | BindingFlags.Instance );
                    if( fieldInfo != null )
                    {
                        paperWidth = ( int )fieldInfo.GetValue( paperSize );
                    }
                    int paperHeight = 0;
                    fieldInfo = typeof( PaperSize ).GetField( "m_height", 
                        BindingFlags.NonPublic | BindingFlags.Instance );
                    if( fieldInfo != null )
                    {
                        paperHeight = ( int )fieldInfo.GetValue( paperSize );
                    }

                    printParameters.PageOrientation = PageOrientationType.Portrait;
                    pJobOptions.Orient = 0;

                    // Orientation follows whichever sheet side the requested width is nearer to. A
                    // width of 2794 against a 2159 by 2794 sheet gives 635 against 0, so the
                    // result is landscape.
                    if( Math.Abs( width - paperWidth ) < Math.Abs( width - paperHeight ) )
                    {
                        printParameters.PageOrientation = PageOrientationType.Portrait;
                        pJobOptions.Orient = 0;
                    }
                    else
                    {
                        printParameters.PageOrientation = PageOrientationType.Landscape;
                        pJobOptions.Orient = 3;
                    }
                    break;
                }
            }

            // Without a name match, the first paper size whose sides each differ by at most 9
            // units from the request is chosen. Exceptions here are swallowed, so the caller keeps
            // its current paper.
            if( !foundExactSize )
            {
                // try it without exact name matching
                try
                {
                    foreach( PaperSize paperSize in printManager.PaperSizes )
                    {
                        int paperWidth = 0;
                        FieldInfo fieldInfo = typeof( PaperSize ).GetField( "m_width", 
                            BindingFlags.NonPublic | BindingFlags.Instance );
                        if( fieldInfo != null )
                        {
                            paperWidth = ( int )fieldInfo.GetValue( paperSize );
                        }
                        int paperHeight = 0;
                        fieldInfo = typeof( PaperSize ).GetField( "m_height", BindingFlags.NonPublic | 
                            BindingFlags.Instance );
                        if( fieldInfo != null )
                        {
                            paperHeight = ( int )fieldInfo.GetValue( paperSize );
                        }
                        // && binds tighter than ||, so this reads as "same orientation within
                        // tolerance" or "rotated within tolerance". A 2790 by 2160 request matches
                        // a 2159 by 2794 sheet through the second pair, with differences 4 and 1,
                        // and then comes out landscape.
                        if( Math.Abs( width - paperWidth )  < 10 && Math.Abs( height - paperHeight ) < 10 || 
                            Math.Abs( width - paperHeight ) < 10 && Math.Abs( height - paperWidth )  < 10 )
                        {
                            printParameters.PaperSize = paperSize;
                            printParameters.PageOrientation = PageOrientationType.Portrait;
                            pJobOptions.Orient = 0;
                            if( Math.Abs( width - paperWidth ) < Math.Abs( width - paperHeight ) )
                            {
                                printParameters.PageOrientation = PageOrientationType.Portrait;
                                pJobOptions.Orient = 0;
                            }
                            else
                            {
                                printParameters.PageOrientation = PageOrientationType.Landscape;
                                pJobOptions.Orient = 3;
                            }
                            break;
                        }
                    }
                }
                catch( Exception )
                {
                }
            }
        }

        #endregion

        /// <summary>
        /// Applies the hash values to Revit's current print settings and the job options, the
        /// reverse of GetNativePageSetup. Each integer code below must keep the meaning that method
        /// writes.
        /// </summary>
        public void SetPageSetup( PrintManager printManager, JobOpts jobOption, Document activeDoc )
        {
            // set printing options
            PrintParameters printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;

            String mediaName = GetString( MEDIA_NAME );
            // Only an exact name match changes the paper size; otherwise Revit keeps the paper it
            // had.
            foreach( PaperSize paperSize in printManager.PaperSizes )
            {
                if( paperSize.Name == mediaName )
                {
                    printParameters.PaperSize = paperSize;
                    break;
                }
            }

            // Orientation code 0 is portrait and any other value is landscape; JobOpts uses 0 and
            // 3 for the same two cases.
            if( GetInt( PAGE_ORIENTATION ) == 0 )
            {
                printParameters.PageOrientation = PageOrientationType.Portrait;
                jobOption.Orient = 0; // portrait
            }
            else
            {
                printParameters.PageOrientation = PageOrientationType.Landscape;
                jobOption.Orient = 3; // landscape
            }

            // Placement 0 centres the print and any other value uses margins. Margin codes outside
            // 0 to 2 leave Revit's margin type as it was.
            if( GetInt( PAPER_PLACEMENT ) == 0 )
            {
                printParameters.PaperPlacement = PaperPlacementType.Center;
            }
            else
            {
                printParameters.PaperPlacement = PaperPlacementType.Margins;
                int marginType = GetInt( MARGIN_TYPE );
                if( marginType == 0 )
                {
                    printParameters.MarginType = MarginType.NoMargin;
                }
                else if( marginType == 1 )
                {
                    printParameters.MarginType = MarginType.PrinterLimit;
                }
                else if( marginType == 2 )
                {
                    printParameters.MarginType = MarginType.UserDefined;
                    Double userMarginX = GetDouble( USER_DEFINED_MARGIN_X );
                    Double userMarginY = GetDouble( USER_DEFINED_MARGIN_Y );
                    // Metric documents keep margins in millimetres, matching GetNativePageSetup,
                    // so 12.7 is assigned as 0.5.
                    if( activeDoc.DisplayUnitSystem == DisplayUnit.METRIC )
                    {
                        userMarginX /= 25.4; // revit expects inches
                        userMarginY /= 25.4;
                    }

                    printParameters.UserDefinedMarginX = userMarginX;
                    printParameters.UserDefinedMarginY = userMarginY;
                }
            }

            if( GetInt( ZOOM_TYPE ) == 0 )
            {
                printParameters.ZoomType = ZoomType.FitToPage;
            }
            else
            {
                printParameters.ZoomType = ZoomType.Zoom;
                // The zoom is parsed from the text value. A non-numeric string throws
                // FormatException out of this method, and a null string gives 0.
                int zoom = Convert.ToInt32( GetString( ZOOM ) );
                printParameters.Zoom = zoom;
            }

            // 0 selects vector processing; any other value selects raster processing.
            if( GetInt( HIDDEN_LINE_VIEWS ) == 0 )
            {
                printParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
            }
            else
            {
                printParameters.HiddenLineViews = HiddenLineViewsType.RasterProcessing;
            }

            // Each flag becomes true only for exactly 1, matching the "1" and "0" strings that
            // GetNativePageSetup writes.
            int option = 0;
            option = GetInt( VIEW_LINKS_IN_BLUE );
            printParameters.ViewLinksinBlue = ( option == 1 );
            option = GetInt( HIDE_REF_OR_WORK_PLANES );
            printParameters.HideReforWorkPlanes = ( option == 1 );
            option = GetInt( HIDE_UNREFERENCED_VIEW_TAGS );
            printParameters.HideUnreferencedViewTags = ( option == 1 );
            option = GetInt( HIDE_SCOPE_BOXES );
            printParameters.HideScopeBoxes = ( option == 1 );
            option = GetInt( HIDE_CROP_BOUNDARIES );
            printParameters.HideCropBoundaries = ( option == 1 );
            option = GetInt( REPLACE_HALFTONE_WITH_THIN_LINES );
            printParameters.ReplaceHalftoneWithThinLines = ( option == 1 );

            // Codes 0 to 3 map Low through Presentation, as in GetNativePageSetup. Any other value
            // leaves Revit's raster quality untouched.
            int rasterQuality = GetInt( RASTER_QUALITY );
            switch( rasterQuality )
            {
                case 0:
                    printParameters.RasterQuality = RasterQualityType.Low;
                    break;
                case 1:
                    printParameters.RasterQuality = RasterQualityType.Medium;
                    break;
                case 2:
                    printParameters.RasterQuality = RasterQualityType.High;
                    break;
                case 3:
                    printParameters.RasterQuality = RasterQualityType.Presentation;
                    break;
                default:
                    break;
            }

            // 0 is black lines, 1 grayscale and 2 color; any other value leaves the color depth as
            // it was.
            int colorDepth = GetInt( COLOR_DEPTH );
            switch( colorDepth )
            {
                case 0:
                    printParameters.ColorDepth = ColorDepthType.BlackLine;
                    break;
                case 1:
                    printParameters.ColorDepth = ColorDepthType.GrayScale;
                    break;
                case 2:
                    printParameters.ColorDepth = ColorDepthType.Color;
                    break;
                default:
                    break;
            }
        }

        #region LoadDefaultCanonicalMedia

        /**
        *   Load the default media name.
        */
        private void LoadDefaultCanonicalMedia()
        {
            // Opens or creates the plugin key under the current user and loads only the fallback
            // media name, defaulting to DEFAULT_CANONICAL_MEDIA_NAME. Errors are logged and not
            // passed on to the constructor.
            try
            {
                m_oRegKey = Registry.CurrentUser.CreateSubKey( PLUGINS_REVIT_SETTINGS_KEY );
                if( m_oRegKey != null )
                {
                    LoadSetting( CANONICAL_MEDIA_NAME, DEFAULT_CANONICAL_MEDIA_NAME );

                    // The key is closed after reading, and m_oRegKey keeps referring to the closed
                    // key until the next LoadDefault call replaces it.
                    m_oRegKey.Close();
                }
            }
            catch( Exception e )
            {
                PushbuttonPub.log.Err( CLASS_NAME + "LoadDefaultCanonicalMedia()", null, e );
            }
        }
        #endregion

        #region LoadDefaultGlobalPageSetup

        /**
        *   Over-Ride method. Load the default page setup configuration from the registry.
        */
        public override bool LoadDefaultGlobalPageSetup()
        {
            // Fills every persisted hash entry from the registry, using the DEFAULT_ constants for
            // values that are absent. These are the same 19 keys as PersistantList.
            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise.
                m_oRegKey = Registry.CurrentUser.CreateSubKey( PLUGINS_REVIT_SETTINGS_KEY );
                if( m_oRegKey != null )
                {
                    LoadSetting( CANONICAL_MEDIA_NAME, DEFAULT_CANONICAL_MEDIA_NAME );
                    LoadSetting( PAGE_ORIENTATION, DEFAULT_PAGE_ORIENTATION );
                    LoadSetting( HIDDEN_LINE_VIEWS, DEFAULT_HIDDEN_LINE_VIEWS );
                    LoadSetting( PAPER_PLACEMENT, DEFAULT_PAPER_PLACEMENT );
                    LoadSetting( MARGIN_TYPE, DEFAULT_MARGIN_TYPE );
                    LoadSetting( USER_DEFINED_MARGIN_X, DEFAULT_USER_DEFINED_MARGIN_X );
                    LoadSetting( USER_DEFINED_MARGIN_Y, DEFAULT_USER_DEFINED_MARGIN_Y );
                    LoadSetting( ZOOM_TYPE, DEFAULT_ZOOM_TYPE );
                    LoadSetting( ZOOM, DEFAULT_ZOOM );
                    LoadSetting( VIEW_LINKS_IN_BLUE, DEFAULT_VIEW_LINKS_IN_BLUE );
                    LoadSetting( HIDE_REF_OR_WORK_PLANES, DEFAULT_HIDE_REF_OR_WORK_PLANES );
                    LoadSetting( HIDE_UNREFERENCED_VIEW_TAGS, DEFAULT_HIDE_UNREFERENCED_VIEW_TAGS );
                    LoadSetting( HIDE_SCOPE_BOXES, DEFAULT_HIDE_SCOPE_BOXES );
                    LoadSetting( HIDE_CROP_BOUNDARIES, DEFAULT_HIDE_CROP_BOUNDARIES );
                    LoadSetting( REPLACE_HALFTONE_WITH_THIN_LINES, DEFAULT_REPLACE_HALFTONE_WITH_THIN_LINES );
                    LoadSetting( RASTER_QUALITY, DEFAULT_RASTER_QUALITY );
                    LoadSetting( COLOR_DEPTH, DEFAULT_COLOR_DEPTH );
                    LoadSetting( PLOT_SIZE_TYPE, DEFAULT_PLOT_SIZE_TYPE );
                    LoadSetting( MEDIA_NAME, DEFAULT_MEDIA_NAME );

                    m_oRegKey.Close();
                }
            }
            catch( Exception e )
            {
                PushbuttonPub.log.Err( CLASS_NAME + "LoadDefaultGlobalPageSetup()", null, e );
                return false;
            }

            // True is also returned when the key could not be opened and nothing was loaded; only
            // an exception gives false.
            return true;
        }
        #endregion

        #region Constants
        /**
        *   Get method for all the members that get persisted.
        */
        protected override List<String> PersistantList
        {
            get
            {
                // Builds a new list on each read. Its keys are in the same order as slots 1 to 19
                // of the custom page setup array, and it leaves out CONFIG_NAME, the paper width
                // and height, and MEDIAS.
                return new List<string>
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

        #endregion

        #region Media From Paper Size

        /**
       *  Compares the Paper Width and Height (converted into millimeters) to the list to 
       *  find the name of the media
       *  
       *  
       *  @param  paperWidth  Width (In 10th's of a millimeter)
       *  @param  paperHeight Height (In 10th's of a millimeter)
       */
        public String MediaFromPaperSize( int paperWidth, int paperHeight )
        {
            // Loop until we find a match in our saved list.

            String mediaName = string.Empty;
            //  Value between 0 and the size of the list
            int mediaIndex = MatchMedia( paperWidth, paperHeight );
            // MatchMedia returns -1 when no entry lies within 10 tenths of a millimetre on both
            // sides, and the empty string is returned in that case.
            if( mediaIndex != -1 )
            {
                // Get the media name
                mediaName = this.m_oMediaList[mediaIndex].MediaName;
            }
            return mediaName;
        }
        #endregion

        #region Match Media

        /**
         *  Find the closest media in our list.
         *  
         *  @param  paperWidth  The width that we are looking for (10th's of a mm)
         *  @param  paperHeight The height that we are looking for (10th's of a mm)
         *  
         *  @return index.  -1 if not found, Value between 0 and the size of the list, if found
         */
        private int MatchMedia( int paperWidth, int paperHeight )
        {
            // Stays -1 unless some media entry comes within the starting limits of 10 on both
            // sides.
            int bestIndex = -1;
            // We are between 10th's of a mm
            int bestDelta = 10;
            // Both deltas must be no larger than the best so far, so a later entry wins a tie. For
            // example, two entries that both give deltas of 1 and 4 resolve to the second one.
            int bestHeightDelta = 10;

            int i = 0;
            foreach( var media in m_oMediaList )
            {
                // Convert from inches to mm
                double mHeight = media.Height * 25.4;
                double mWidth = media.Width * 25.4;

                // The cast happens before the multiply, so the size is rounded to a whole
                // millimetre and then scaled: 8.5 inches is 215.9 mm, which becomes 216 and then
                // 2160.
                int mHeight10 = (int)( mHeight + 0.5 ) * 10;
                int mWidth10 = (int)( mWidth + 0.5 ) * 10;

                // See if we are closer to one of the 
                int deltaWidth = Math.Abs( mWidth10 - paperWidth );
                // Against a 2159 by 2794 request, an 8.5 by 11 inch entry gives 2160 by 2790 and
                // deltas of 1 and 4, which pass the limits.
                int deltaHeight = Math.Abs( mHeight10 - paperHeight );

                // We could get some really off rotation, but let's be a little more certain
                if( ( bestDelta >= deltaWidth ) && ( bestHeightDelta >= deltaHeight ) )
                {
                    // Reset our 'best' values
                    bestDelta = deltaWidth;
                    bestHeightDelta = deltaHeight;
                    bestIndex = i;
                }
                else
                {
                    // Probably should swap the Width and Height. (But Revit is weird this way)
                    deltaWidth = Math.Abs( mWidth10 - paperHeight );
                    // The rotated check lets a 2794 by 2159 request match the same entry, because
                    // the swapped deltas are |2160 - 2159| = 1 and |2790 - 2794| = 4.
                    deltaHeight = Math.Abs( mHeight10 - paperWidth );

                    if( ( bestDelta >= deltaWidth ) && ( bestHeightDelta >= deltaHeight ) )
                    {
                        // Reset our 'best' values
                        bestDelta = deltaWidth;
                        bestHeightDelta = deltaHeight;
                        bestIndex = i;
                    }
                }
                i++;
            }
            return ( bestIndex );
        }

        /// <summary>
        /// An exact name match takes priority over size; the size search runs only when no entry
        /// has that name.
        /// </summary>
        private int MatchMedia( String mediaName, int paperWidth, int paperHeight )
        {
            int iter = 0;

            foreach( Media media in m_oMediaList )
            {
                if( media.MediaName == mediaName )
                {
                    return ( iter );
                }
                iter++;
            }

            return ( MatchMedia( paperWidth, paperHeight ) );
        }
        #endregion

        #region GetNativePageSetup

        /*
        *   Get the page setup from revit
        */
        private bool GetNativePageSetup( RevitNativeDoc pRevitNativeDoc )
        {
            // Reads Revit's current print settings into the hash as the same string codes
            // SetPageSetup reads back, so the native choice can be edited like the others.
            PrintParameters printParameters = pRevitNativeDoc.RevitDoc.PrintManager.PrintSetup.
                CurrentPrintSetting.PrintParameters;
            PaperSize paperSize = printParameters.PaperSize;

            String mediaName = paperSize.Name;

            FieldInfo fieldInfo = typeof( PaperSize ).GetField( "m_width", 
                BindingFlags.NonPublic | BindingFlags.Instance );
            // Starts as a boxed 0, so when the field is not found the unboxing casts below still
            // succeed and MatchMedia sees a width of 0. PAPER_WIDTH is then not set.
            Object paperWidthObj = 0;
            if( fieldInfo != null )
            {
                paperWidthObj = fieldInfo.GetValue( paperSize );
                Set( PAPER_WIDTH, ( Int32 )paperWidthObj );
            }

            fieldInfo = typeof( PaperSize ).GetField( "m_height", BindingFlags.NonPublic | 
                BindingFlags.Instance );
            Object paperHeightObj = 0;
            if( fieldInfo != null )
            {
                paperHeightObj = fieldInfo.GetValue( paperSize );
                Set( PAPER_HEIGHT, ( Int32 )paperHeightObj );
            }

            String configStr = String.Empty;

            // We need to find out if we can find a matching page size in our list.

            int mediaIndex  = MatchMedia( mediaName, ( Int32 )paperWidthObj, ( Int32 )paperHeightObj );
            // A name or size match takes the name from the media list; otherwise the fallback
            // CANONICAL_MEDIA_NAME becomes the media name.
            if( mediaIndex >= 0 )
            {
                mediaName   = m_oMediaList[mediaIndex].MediaName;
            }
            else
            {
                mediaName   = GetString( CANONICAL_MEDIA_NAME );
            }

            Set( MEDIA_NAME, mediaName );

            configStr = "0";
            if( printParameters.PageOrientation == PageOrientationType.Landscape )
            {
                configStr = "1";
            }
            Set( PAGE_ORIENTATION, configStr );

            configStr = printParameters.ViewLinksinBlue ? "1" : "0";
            Set( VIEW_LINKS_IN_BLUE, configStr );

            configStr = printParameters.HideReforWorkPlanes ? "1" : "0";
            Set( HIDE_REF_OR_WORK_PLANES, configStr );

            configStr = printParameters.HideUnreferencedViewTags ? "1" : "0";
            Set( HIDE_UNREFERENCED_VIEW_TAGS, configStr );

            configStr = printParameters.HideScopeBoxes ? "1" : "0";
            Set( HIDE_SCOPE_BOXES, configStr );

            configStr = printParameters.HideCropBoundaries ? "1" : "0";
            Set( HIDE_CROP_BOUNDARIES, configStr );

            configStr = printParameters.ReplaceHalftoneWithThinLines ? "1" : "0";
            Set( REPLACE_HALFTONE_WITH_THIN_LINES, configStr );

            configStr = "0";
            if( printParameters.HiddenLineViews == HiddenLineViewsType.RasterProcessing )
            {
                configStr = "1";
            }
            Set( HIDDEN_LINE_VIEWS, configStr );

            configStr = "0";
            pRevitNativeDoc.Unit();

            // User margins are stored in millimetres for metric documents, as SetPageSetup reads
            // them back.
            Double userMarginXValue = printParameters.UserDefinedMarginX;
            Double userMarginYValue = printParameters.UserDefinedMarginY;
            if( pRevitNativeDoc.RevitDoc.DisplayUnitSystem == DisplayUnit.METRIC )
            {
                userMarginXValue *= 25.4;
                userMarginYValue *= 25.4;
            }
            // Formatted with three decimals through PushbuttonPub.NFI, so 0.5 inches in a metric
            // document becomes "12.700".
            String userMarginX = userMarginXValue.ToString( "0.000", PushbuttonPub.NFI );
            String userMarginY = userMarginYValue.ToString( "0.000", PushbuttonPub.NFI );
            // Any placement other than Margins is stored as 0, which SetPageSetup applies as
            // centred.
            if( printParameters.PaperPlacement == PaperPlacementType.Margins )
            {
                configStr = "1";
            }
            Set( PAPER_PLACEMENT, configStr );

            configStr = "0";

            // NoMargin and any type not listed below are stored as 0.
            MarginType marginType = printParameters.MarginType;

            if( marginType == MarginType.PrinterLimit )
            {
                configStr = "1";
            }
            else if( marginType == MarginType.UserDefined )
            {
                configStr = "2";
            }
            Set( MARGIN_TYPE, configStr );
            Set( USER_DEFINED_MARGIN_X, userMarginX );
            Set( USER_DEFINED_MARGIN_Y, userMarginY );

            configStr = "0";
            // Fit to page stores zoom type 0 with a zoom of 100, the same as DEFAULT_ZOOM.
            int zoom = 100;
            if( printParameters.ZoomType == ZoomType.Zoom )
            {
                configStr = "1";
                zoom = printParameters.Zoom;
            }
            Set( ZOOM_TYPE, configStr );
            Set( ZOOM, zoom );

            configStr = "0";
            // Low and any quality not listed below are stored as 0.
            RasterQualityType rasterQuality = printParameters.RasterQuality;
            if( rasterQuality == RasterQualityType.Medium )
            {
                configStr = "1";
            }
            else if( rasterQuality == RasterQualityType.High )
            {
                configStr = "2";
            }
            else if( rasterQuality == RasterQualityType.Presentation )
            {
                configStr = "3";
            }
            Set( RASTER_QUALITY, configStr );

            configStr = "0";
            ColorDepthType colorDepth = printParameters.ColorDepth;

            if( colorDepth == ColorDepthType.GrayScale )
            {
                configStr = "1";
            }
            else if( colorDepth == ColorDepthType.Color )
            {
                configStr = "2";
            }
            Set( COLOR_DEPTH, configStr );
            // The native setup always records plot size type 0.
            Set( PLOT_SIZE_TYPE, "0" );
            return true;
        }

        #endregion

        #region Get Custom Page Setup

        /**
        *   Get a page setup from the given Native doc.
        */
        private bool GetCustomPageSetup( RevitNativeDoc pRevitNativeDoc )
        {
            try
            {
                // Slot 0 of the stored array is not read; slots 1 to 19 hold the values in
                // PersistantList order.
                String[] ar_page_setup = pRevitNativeDoc.GetNativeData( REVIT_PAGE_SETUP );

                // A missing array, or one shorter than MAX_PAGE_SETUP_SETTINGS, falls back to the
                // native Revit settings and still reports that method's result. Arrays written by
                // SaveCustomPageSetup have exactly that length and pass.
                if( ar_page_setup != null && ar_page_setup.Length >= MAX_PAGE_SETUP_SETTINGS )
                {
                    Set( CANONICAL_MEDIA_NAME, ar_page_setup[1] );
                    Set( PAGE_ORIENTATION, ar_page_setup[2] );
                    Set( HIDDEN_LINE_VIEWS, ar_page_setup[3] );
                    Set( PAPER_PLACEMENT, ar_page_setup[4] );
                    Set( MARGIN_TYPE, ar_page_setup[5] );
                    Set( USER_DEFINED_MARGIN_X, ar_page_setup[6] );
                    Set( USER_DEFINED_MARGIN_Y, ar_page_setup[7] );
                    Set( ZOOM_TYPE, ar_page_setup[8] );
                    Set( ZOOM, ar_page_setup[9] );
                    Set( VIEW_LINKS_IN_BLUE, ar_page_setup[10] );
                    Set( HIDE_REF_OR_WORK_PLANES, ar_page_setup[11] );
                    Set( HIDE_UNREFERENCED_VIEW_TAGS, ar_page_setup[12] );
                    Set( HIDE_SCOPE_BOXES, ar_page_setup[13] );
                    Set( HIDE_CROP_BOUNDARIES, ar_page_setup[14] );
                    Set( REPLACE_HALFTONE_WITH_THIN_LINES, ar_page_setup[15] );
                    Set( RASTER_QUALITY, ar_page_setup[16] );
                    Set( COLOR_DEPTH, ar_page_setup[17] );
                    Set( PLOT_SIZE_TYPE, ar_page_setup[18] );
                    Set( MEDIA_NAME, ar_page_setup[19] );
                }
                else
                {
                    return GetNativePageSetup( pRevitNativeDoc );
                }

                return ( true );
            }
            catch( Exception e )
            {
                // Errors are logged and reported as false, which leaves Initialize's result false.
                PushbuttonPub.log.Err( CLASS_NAME + "GetCustomPageSetup()", null, e );
                return false;
            }
        }
        #endregion

        #region Save Custom Page Setup

        /**
        *   Save the custom page setup to a native doc.
        */
        private bool SaveCustomPageSetup( RevitNativeDoc pRevitNativeDoc )
        {
            try
            {
                // The setup is marked as custom before the values are gathered, even if writing
                // fails afterwards.
                m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;

                // Sized to MAX_PAGE_SETUP_SETTINGS so that GetCustomPageSetup's length check
                // passes. Slot 0 holds an empty string and slots 20 and above stay null.
                String [] ar_page_setup = new String[MAX_PAGE_SETUP_SETTINGS];
                ar_page_setup[0] = "";
                ar_page_setup[1] = GetString( CANONICAL_MEDIA_NAME );
                ar_page_setup[2] = GetString( PAGE_ORIENTATION );
                ar_page_setup[3] = GetString( HIDDEN_LINE_VIEWS );
                ar_page_setup[4] = GetString( PAPER_PLACEMENT );
                ar_page_setup[5] = GetString( MARGIN_TYPE );
                ar_page_setup[6] = GetString( USER_DEFINED_MARGIN_X );
                ar_page_setup[7]  = GetString( USER_DEFINED_MARGIN_Y );
                ar_page_setup[8]  = GetString( ZOOM_TYPE );
                ar_page_setup[9]  = GetString( ZOOM );
                ar_page_setup[10] = GetString( VIEW_LINKS_IN_BLUE );
                ar_page_setup[11] = GetString( HIDE_REF_OR_WORK_PLANES );
                ar_page_setup[12] = GetString( HIDE_UNREFERENCED_VIEW_TAGS );
                ar_page_setup[13] = GetString( HIDE_SCOPE_BOXES );
                ar_page_setup[14] = GetString( HIDE_CROP_BOUNDARIES );
                ar_page_setup[15] = GetString( REPLACE_HALFTONE_WITH_THIN_LINES );
                ar_page_setup[16] = GetString( RASTER_QUALITY );
                ar_page_setup[17] = GetString( COLOR_DEPTH );
                ar_page_setup[18] = GetString( PLOT_SIZE_TYPE );
                ar_page_setup[19] = GetString( MEDIA_NAME );

                // Replaces the array stored on the document; Update calls this only for custom
                // setups.
                pRevitNativeDoc.SetNativeData( REVIT_PAGE_SETUP, ar_page_setup );
            }
            catch( Exception e )
            {
                PushbuttonPub.log.Err( CLASS_NAME + "SaveCustomPageSetup()", null, e );
                return false;
            }
            return true;
        }


        #endregion

        #region Load In Use Page Setup

        /**
        *   Get the page type from the given native doc.
        *   
        *   @param  pRevitNativeDoc Native Document
        */
        private void LoadUsePageSetup( RevitNativeDoc pRevitNativeDoc )
        {
            // Without a document, the global setup is assumed. A document with no stored choice is
            // handed to InitWithDefault instead.
            if( pRevitNativeDoc != null )
            {
                String[] ar = pRevitNativeDoc.GetNativeData( REVIT_USE_PAGE_SETUP );

                if( ar != null )
                {
                    // An empty array throws here, and Initialize then logs the error and returns
                    // false.
                    String value = ar[0];
                    Set("UsePageSetup", value);

                    // "0" selects native, "2" selects global, and every other value, including
                    // "1", selects custom.
                    if( value == "0" )
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                    }
                    else if (value == "2")
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                        // A one-slot array selects the setup named "Global".
                        string strGlobalName = "Global";
                        if (ar.Length > 1)
                        {
                            strGlobalName = ar[1];
                        }

                        Set("GlobalPageSetupSelected", strGlobalName);
                    }
                    else
                    {
                        m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                    }
                }
                else
                {
                    InitWithDefault();
                }
            }
            else
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
        }

        #endregion

        #region Save What Page Setup is in use

        private void SaveUsePageSetup( RevitNativeDoc pRevitNativeDoc )
        {
            // A null document leaves both the stored choice and m_epbPageSetupType unchanged.
            if( pRevitNativeDoc != null )
            {
                String[] ar = new String[2];
                String value = GetString( "UsePageSetup" );
                String strGlobalPageSetup = GetString("GlobalPageSetupSelected");

                // Decoded as in LoadUsePageSetup: anything other than "0" or "2" means custom.
                if( value == "0" )
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                }
                else if (value == "2")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                }
                else
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
                }

                ar[0] = value;
                // The selected global name is saved with every choice, not only with "2";
                // LoadUsePageSetup reads it back only when the code is "2".
                ar[1] = strGlobalPageSetup;

                pRevitNativeDoc.SetNativeData( REVIT_USE_PAGE_SETUP, ar );    
            }
        }
        #endregion

        #region Get Global Settings

        public override bool GetGlobalPageSetup( string globalPageSetupName )
        {
            return base.GetGlobalPageSetup( globalPageSetupName );
        }
        #endregion

        #region Registry
        /**
        *   Loads settings from registry.  If no key exists for this setting, the value will be
        *   initialized to pDefaultValue.
        *  
        *   @param pKey          Key where the setting exists in the registry.
        *   @param pDefaultValue Value used for the setting if it does not exist in the registry
        */
        private void LoadSetting( String pKey, Object pDefaultValue )
        {
            String _setting = null;

            // If key/value doesn't exist, use the default value
            try
            {
                // GetValue returns pDefaultValue when the value is missing. A non-string value
                // such as a DWORD makes the cast throw, and the default is used instead.
                _setting = ( String )m_oRegKey.GetValue( pKey, pDefaultValue );
            }
            catch( Exception )
            {
                _setting = ( String )pDefaultValue;
            }

            // A null result leaves the hash entry unchanged rather than storing null.
            if( _setting != null )
            {
                Set( pKey, _setting );
            }
        }

        /**
         *  Saves settings to the registry.
         *  
         *  @param pKey         Key of the setting to be saved to the registry.
         */
        private void SaveSetting( String pKey )
        {
            // Writes the hash value as a registry string through m_oRegKey, which must be open. A
            // null value writes nothing, and write errors are ignored.
            String _setting = GetString( pKey );

            if( _setting != null )
            {
                try
                {
                    m_oRegKey.SetValue( pKey, _setting );
                }
                catch( Exception )
                {
                }
            }
        }
        #endregion
        #endregion

    }
}
