/*
 * Serves brand-specific text, images and a few fixed values from one resource set, chosen once
 * when the class is first used. The static constructor picks the resources by brand and records
 * the starting culture. After that, every accessor reads from the shared RESOURCE_MANAGER field.
 * Most string and logo properties pass the shared CULTURE_INFO to the lookup, so assigning
 * CultureInfo changes their results for every caller on every thread. GetString, the typed
 * GetImage-style getters and EULALong pass no culture, so they follow the calling thread's UI
 * culture. Product-name properties that have an x64 variant choose their key again on every read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Mirilix.Windows.Utilities.Brand;
using Mirilix.Windows.Utilities.UI.Support;
//
//==================================================================================================
namespace Mirilix.Windows.Utilities.Brand
{
  //------------------------------------------------------------------------------------------------
  public static class BrandManager
  {
  //------------------------------------------------------------------------------------------------
    #region Types.
    public enum BrandEnum
    {
      /// <summary>
      /// First and only member, so it has value 0 and is also what default(BrandEnum) gives.
      /// </summary>
      Mirilix,
    }
    #endregion

    #region Fields.
    /// <summary>
    /// Field initializers run before the static constructor body, so the switch there sees this
    /// value.
    /// </summary>
    private static BrandEnum BRAND = BrandEnum.Mirilix;
    /// <summary>
    /// The CLR runs the static constructor before any member of this class is used, so accessors
    /// never see this field unset.
    /// </summary>
    private static ResourceManager RESOURCE_MANAGER;
    private static CultureInfo CULTURE_INFO;
    /// <summary>
    /// Order matters: GetAllStrings queries these cultures front to back, so the English text, when
    /// present, comes first in its result.
    /// </summary>
    private static readonly CultureInfo[] KNOWN_CULTURES = new CultureInfo[]
    {
      new CultureInfo("en-US"),  /* English (United States). */
      new CultureInfo("ja-JP")   /* Japanese (Japan). */
    };
    #endregion

    #region Constructor.
    //----------------------------------------------------------------------------------------------
    static BrandManager()
    {
      // Every brand value, including any added to BrandEnum later, falls through to the Mirilix
      // block because `default` shares its case. BRAND is only ever read, so in practice only this
      // branch runs.
      switch (BRAND)
      {
        default:
        case BrandEnum.Mirilix:
        {
          // Keep this call ahead of the next line. BrandMirilix.ResourceManager creates and
          // caches its manager on first read, and RESOURCE_MANAGER keeps whichever instance exists
          // at that moment.
          HighResResourceManager.Initialize(typeof(BrandMirilix), "Mirilix.Windows.Utilities.Brand.BrandMirilix");
          RESOURCE_MANAGER = BrandMirilix.ResourceManager;
          // This copies the value once. BrandMirilix.Culture is null unless something has set it,
          // so lookups start out on the thread's current UI culture. Later changes to
          // BrandMirilix.Culture are not seen here, and setting CultureInfo does not change
          // BrandMirilix.Culture.
          CULTURE_INFO     = BrandMirilix.Culture;
          break;
        }
      }
    } /* BrandManager() */
    #endregion

    #region Property accessors.
    /// <summary>
    /// Read-only. Even if the brand could change, the resources were bound once in the static
    /// constructor and would not follow it.
    /// </summary>
    public static BrandEnum Brand
    {
      get { return BRAND; }
    }

    public static CultureInfo CultureInfo
    {
      get { return CULTURE_INFO; }
      // The field is shared by all threads, so one assignment changes every later lookup that
      // passes CULTURE_INFO. Assigning null makes the lookups follow each calling thread's
      // CurrentUICulture again.
      set { CULTURE_INFO = value; }
    }

    /// <summary>
    /// Attempts to retrieve a given string from the brand resource. Tries all known cultures.
    /// Will result in never returning an identical string.
    /// </summary>
    public static List<string> GetAllStrings(string pKey)
    {
      // Never null. It is empty when the key is found for none of the cultures, because missing
      // keys come back as null and are skipped.
      List<string> aStrings = new List<string>();
      foreach (CultureInfo aCultureInfo in KNOWN_CULTURES)
      {
        // A culture without its own entry falls back through its parent to the neutral resources,
        // so ja-JP may return the same text as en-US. For example, if both yield "Tools", the list
        // holds "Tools" once.
        string aKeyString = RESOURCE_MANAGER.GetString(pKey, aCultureInfo);
        // Contains compares strings ordinally and case-sensitively, so "Tools" and "tools" would
        // both be kept. Entries stay in the order they were first seen.
        if (aKeyString != null && !aStrings.Contains(aKeyString))
          aStrings.Add(aKeyString);
      }
      return aStrings;
    }

    /// <summary>
    /// Always return the English suggestions URL.
    /// </summary>
    public static string SuggestionsURL
    {
      // A fixed literal, not a resource lookup, so neither CultureInfo nor the brand affects it.
      get { return "https://suggestions.example"; }
    }
    #endregion

    #region Methods.
    //----------------------------------------------------------------------------------------------
    public static string GetString(string pKey)
    {
      // No culture argument, so ResourceManager uses the current thread's CurrentUICulture and
      // ignores the CultureInfo property. Returns null if the key is absent.
      return RESOURCE_MANAGER.GetString(pKey);
    } /* GetString() */

    public static Image GetImage(string pKey)
    {
      // The as cast returns null both when the key is missing and when the stored object is not an
      // Image, so callers cannot tell the two apart. Like GetString, this uses the thread's UI
      // culture.
      return RESOURCE_MANAGER.GetObject(pKey) as Image;
    } /* GetImage() */
    
    /// <summary>
    /// Same null-on-mismatch rule as GetImage. An Image that is not a Bitmap gives null here, even
    /// though GetImage would return it.
    /// </summary>
    public static Bitmap GetBitmap(string pKey)
    {
      return RESOURCE_MANAGER.GetObject(pKey) as Bitmap;
    } /* GetBitmap() */
    
    public static Icon GetIcon(string pKey)
    {
      return RESOURCE_MANAGER.GetObject(pKey) as Icon;
    } /* GetIcon() */

    public static Byte[] GetRaw(string pKey)
    {
      // Only resources stored as byte arrays come back. A string resource gives null rather than
      // its bytes.
      return RESOURCE_MANAGER.GetObject(pKey) as Byte[];
    } /* GetRaw() */
    #endregion

  //------------------------------------------------------------------------------------------------
  #region Strings
  //------------------------------------------------------------------------------------------------
  #region Brewed by.
    public static string BrewProducer
    {
      // Like every string property here, this returns null when the key is found in no applicable
      // resource set; it does not throw.
      get { return RESOURCE_MANAGER.GetString("BrewProducer", CULTURE_INFO); }
    }
  #endregion

  #region Company Name.
    public static string CompanyNameLong
    {
      get { return RESOURCE_MANAGER.GetString("CompanyNameLong", CULTURE_INFO); }
    }

    public static string CompanyNameMedium
    {
      get { return RESOURCE_MANAGER.GetString("CompanyNameMedium", CULTURE_INFO); }
    }

    public static string CompanyNameShort
    {
      get { return RESOURCE_MANAGER.GetString("CompanyNameShort", CULTURE_INFO); }
    }
  #endregion
    
  #region Company URL.
    public static string CompanyURL
    {
      get { return RESOURCE_MANAGER.GetString("CompanyURL", CULTURE_INFO); }
    }

    public static string CompanyURLlocal
    {
      get { return RESOURCE_MANAGER.GetString("CompanyURLlocal", CULTURE_INFO); }
    }
  #endregion

  #region Conversion Settings.
    public static string ConversionSettings
    {
      get { return RESOURCE_MANAGER.GetString("ConversionSettings", CULTURE_INFO); }
    }
  #endregion

  #region Error messages.
    public static string ErrorFatalRevu
    {
      get { return RESOURCE_MANAGER.GetString("ErrorFatalRevu", CULTURE_INFO); }
    }

    public static string ErrorUnknown
    {
      get { return RESOURCE_MANAGER.GetString("ErrorUnknown", CULTURE_INFO); }
    }
  #endregion
    
  #region EULA.
    public static string EULALong
    {
      // Unlike EULAShort, this passes no culture, so it follows the thread's UI culture even after
      // CultureInfo is assigned. The key is "EULA", not "EULALong".
      get { return RESOURCE_MANAGER.GetString("EULA"); }
    }

    public static string EULAShort
    {
      get { return RESOURCE_MANAGER.GetString("EULAShort", CULTURE_INFO); }
    }
  #endregion

  #region Logo.
    public static Bitmap LogoLong
    {
      // The explicit cast throws InvalidCastException if the resource is not a Bitmap, unlike
      // GetBitmap. A missing key casts null and returns null. The size in the key is only part of
      // the resource name; nothing is resized here.
      get { return (Bitmap)RESOURCE_MANAGER.GetObject("LogoLong_200x50", CULTURE_INFO); }
    }

    public static Bitmap LogoTall
    {
      get { return (Bitmap)RESOURCE_MANAGER.GetObject("LogoTall_148x102", CULTURE_INFO); }
    }

    public static Bitmap RegistrationLogo
    {
      get { return (Bitmap)RESOURCE_MANAGER.GetObject("RegistrationLogo", CULTURE_INFO); }
    }
  #endregion

  #region Marketing Emails.
    public static string LicensingAndRegistrationSupportEmail
    {
      get { return RESOURCE_MANAGER.GetString("LicensingAndRegistrationSupportEmail", CULTURE_INFO); }
    }
  #endregion

  #region MailTo.
    public static string MailToSuggestions
    {
      get { return RESOURCE_MANAGER.GetString("MailToSuggestions", CULTURE_INFO); }
    }

    public static string MailToSupport
    {
      get { return RESOURCE_MANAGER.GetString("MailToSupport", CULTURE_INFO); }
    }
  #endregion
    
  #region Office plugin ribbons.
    public static string OfficeMenuTag
    {
      get { return RESOURCE_MANAGER.GetString("OfficeMenuTag", CULTURE_INFO); }
    }

    public static string OfficeToolbarTag
    {
      get { return RESOURCE_MANAGER.GetString("OfficeToolbarTag", CULTURE_INFO); }
    }
    
    public static List<String> OfficeMenuTagAll
    {
      // Builds a new list on each read, so a caller's changes to it affect no one else, but every
      // read repeats the lookups.
      get { return BrandManager.GetAllStrings("OfficeMenuTag"); }
    }

    public static List<String> OfficeToolbarTagAll
    {
      get { return BrandManager.GetAllStrings("OfficeToolbarTag"); }
    }
  #endregion
  
  #region Printer name.
    public static string PrinterName
    {
      get { return RESOURCE_MANAGER.GetString("PrinterName", CULTURE_INFO); }
    }
  #endregion

  #region Product Names.
    public static string ProductNameLongFormat
    {
      get
      {
        // Checked on every read, so the key is chosen per call. When Win32Util.IsX64 is true this
        // reads "ProductNameLongFormatx64", otherwise "ProductNameLongFormat". If the x64 entry is
        // missing, it does not fall back to the plain key; it returns null.
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameLongFormatx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameLongFormat", CULTURE_INFO);
      }
    }


    public static string ProductNameLong
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameLongx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameLong", CULTURE_INFO);
      }
    }

    public static string ProductNameLongPro
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameLongProx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameLongPro", CULTURE_INFO);
      }
    }
    
    public static string ProductNameLongScript
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameLongScriptx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameLongScript", CULTURE_INFO);
      }
    }
    
    public static string ProductNameLongServer
    {
      // This property and the next two have no x64 variant and read the same key on every
      // platform.
      get { return RESOURCE_MANAGER.GetString("ProductNameLongServer", CULTURE_INFO); }
    }

    public static string ProductNameLongStudio
    {
      get { return RESOURCE_MANAGER.GetString("ProductNameLongStudio", CULTURE_INFO); }
    }

    public static string ProductNameLongStudioProjects
    {
      get { return RESOURCE_MANAGER.GetString("ProductNameLongStudioProjects", CULTURE_INFO); }
    }

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    /// <summary>
    /// The key drops the "edition" suffix: this reads "ProductNameLongRevuQ" or
    /// "ProductNameLongRevuQx64".
    /// </summary>
    public static string ProductNameLongRevuQedition
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameLongRevuQx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameLongRevuQ", CULTURE_INFO);

      }
    }

    public static string ProductNameLongReader
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameLongReaderx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameLongReader", CULTURE_INFO);

      }
    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

    public static string ProductNameShort
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameShortx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameShort", CULTURE_INFO);
      }
    }

    public static string ProductNameShortFormal
    {
      get
      {
        if (Win32Util.IsX64)
          return RESOURCE_MANAGER.GetString("ProductNameShortFormalx64", CULTURE_INFO);
        else
          return RESOURCE_MANAGER.GetString("ProductNameShortFormal", CULTURE_INFO);
      }
    }
  #endregion
  
  #region Product Version.
    public static string ProductVersionRevu
    {
      get { return RESOURCE_MANAGER.GetString("ProductVersionRevu", CULTURE_INFO); }
    }

    /// <summary>
    /// Returns the build number for this dll
    /// </summary>
    public static string ProductBuildNumber
    {
        get { return Assembly.GetExecutingAssembly().GetName().Version.Build.ToString(); }
    }
  #endregion

  #region Purchase URL.
    #region General.
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    /// <summary>
    /// Purchase links are resource strings, so each culture can supply its own. A culture without
    /// one falls back to the neutral entry.
    /// </summary>
    public static string PurchaseURL
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURL", CULTURE_INFO); }
    }

    public static string PurchaseURLAcad
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURLAcad", CULTURE_INFO); }
    }

    public static string PurchaseURLExtreme
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURLExtreme", CULTURE_INFO); }
    }

    public static string PurchaseURLPro
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURLPro", CULTURE_INFO); }
    }

    public static string PurchaseURLServer
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURLServer", CULTURE_INFO); }
    }

    public static string PurchaseURLStudio
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURLStudio", CULTURE_INFO); }
    }

    public static string PurchaseURLSW
    {
      get { return RESOURCE_MANAGER.GetString("PurchaseURLSW", CULTURE_INFO); }
    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    #endregion
  #endregion

  #region SolidWorks add-on toolbar.
    public static string SolidWorksToolbarTag
    {
      get
      {
        return RESOURCE_MANAGER.GetString("SolidWorksToolbarTag", CULTURE_INFO);
      }
    }
  #endregion
  
  #region Splash Graphics.
    public static Bitmap Splash
    {
      // Same cast rule as the logo properties: a resource that is not a Bitmap throws, and a
      // missing one yields null.
      get { return (Bitmap)RESOURCE_MANAGER.GetObject("Splash", CULTURE_INFO); }
    }

    public static Bitmap SplashCAD
    {
      get { return (Bitmap)RESOURCE_MANAGER.GetObject("SplashCAD", CULTURE_INFO); }
    }

    public static Bitmap SplashExtreme
    {
      get { return (Bitmap)RESOURCE_MANAGER.GetObject("SplashExtreme", CULTURE_INFO); }
    }

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    #endregion

    #region Start Panel.
    /// <summary>
    /// Start panel addresses are looked up per culture like the other strings, so assigning
    /// CultureInfo can change which address is returned.
    /// </summary>
    public static string StartPanelBaseURL
    {
      get { return RESOURCE_MANAGER.GetString("StartPanelBaseURL", CULTURE_INFO); }
    }

    public static string StartPanelNewsContentURL
    {
      get { return RESOURCE_MANAGER.GetString("StartPanelNewsContentURL", CULTURE_INFO); }
    }

    public static string StartPanelTipsURL
    {
      get { return RESOURCE_MANAGER.GetString("StartPanelTipsURL", CULTURE_INFO); }
    }
    #endregion
  
  #region Sub-product names.
    /// <summary>
    /// Each sub-product property below uses its own name as the resource key, and CULTURE_INFO
    /// selects the translation.
    /// </summary>
    public static string SubProductAcadPlugin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductAcadPlugin", CULTURE_INFO); }
    }
    
    public static string SubProductAdmin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductAdmin", CULTURE_INFO); }
    }
    
    public static string SubProductConversionServer
    {
      get { return RESOURCE_MANAGER.GetString("SubProductConversionServer", CULTURE_INFO); }
    }
    
    public static string SubProductExcel
    {
      get { return RESOURCE_MANAGER.GetString("SubProductExcel", CULTURE_INFO); }
    }
    
    public static string SubProductFTP
    {
      get { return RESOURCE_MANAGER.GetString("SubProductFTP", CULTURE_INFO); }
    }
    
    public static string SubProductOfficePlugin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductOfficePlugin", CULTURE_INFO); }
    }
    
    public static string SubProductPDFLibrary
    {
      get { return RESOURCE_MANAGER.GetString("SubProductPDFLibrary", CULTURE_INFO); }
    }

    public static string SubProductPlugin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductPlugin", CULTURE_INFO); }
    }

    public static string SubProductPowerPoint
    {
      get { return RESOURCE_MANAGER.GetString("SubProductPowerPoint", CULTURE_INFO); }
    }
    
    public static string SubProductPSEngine
    {
      get { return RESOURCE_MANAGER.GetString("SubProductPSEngine", CULTURE_INFO); }
    }

    public static string SubProductStampEditor
    {
      get { return RESOURCE_MANAGER.GetString("SubProductStampEditor", CULTURE_INFO); }
    }

    public static string SubProductStapler
    {
      get { return RESOURCE_MANAGER.GetString("SubProductStapler", CULTURE_INFO); }
    }
    
    public static string SubProductSWPlugin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductSWPlugin", CULTURE_INFO); }
    }

    public static string SubProductWord
    {
      get { return RESOURCE_MANAGER.GetString("SubProductWord", CULTURE_INFO); }
    }

    public static string SubProductOutlook
    {
      get { return RESOURCE_MANAGER.GetString("SubProductOutlook", CULTURE_INFO); }
    }

    public static string SubProductSketchup
    {
      get { return RESOURCE_MANAGER.GetString("SubProductSketchup", CULTURE_INFO); }
    }

    public static string SubProductInventor
    {
      get { return RESOURCE_MANAGER.GetString("SubProductInventor", CULTURE_INFO); }
    }

    public static string SubProductNavisworksPlugin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductNavisworksPlugin", CULTURE_INFO); }
    }

    public static string SubProductRevitPlugin
    {
      get { return RESOURCE_MANAGER.GetString("SubProductRevitPlugin", CULTURE_INFO); }
    }

    public static string SubProductScriptEngine
    {
      get { return RESOURCE_MANAGER.GetString("SubProductScriptEngine", CULTURE_INFO); }
    }

    public static string SubProductMIMEConverter
    {
      get { return RESOURCE_MANAGER.GetString("SubProductMIMEConverter", CULTURE_INFO); }
    }

    public static string SubProductImageConverter
    {
      get { return RESOURCE_MANAGER.GetString("SubProductImageConverter", CULTURE_INFO); }
    }

    public static string SubProductDWFConverter
    {
      get { return RESOURCE_MANAGER.GetString("SubProductDWFConverter", CULTURE_INFO); }
    }

    public static string SubProductCopyConverter
    {
      get { return RESOURCE_MANAGER.GetString("SubProductCopyConverter", CULTURE_INFO); }
    }

    public static string SubProduct3DConverter
    {
      get { return RESOURCE_MANAGER.GetString("SubProduct3DConverter", CULTURE_INFO); }
    }
    #endregion

    #region Support Email.
    public static string SupportEmail
    {
      get 
      {
        return RESOURCE_MANAGER.GetString("SupportEmail", CULTURE_INFO);
      }
    }
    #endregion
    #region URL.
    public static string URLAboutStudio
    {
      get { return RESOURCE_MANAGER.GetString("URLAboutStudio", CULTURE_INFO); }
    }


	public static string URLProductUpdates
	{
		get { return RESOURCE_MANAGER.GetString("URLProductUpdates", CULTURE_INFO); }
	}
	#endregion

	#region Various greetings.
	/// <summary>
	/// StudioV2 and StudioV1 are separate keys, and neither falls back to the other when it is
	/// missing.
	/// </summary>
	public static string StudioV2
    {
      get { return RESOURCE_MANAGER.GetString("StudioV2", CULTURE_INFO); }
    }

    public static string StudioV1
    {
      get { return RESOURCE_MANAGER.GetString("StudioV1", CULTURE_INFO); }
    }

    public static string StudioWelcome
    {
      get { return RESOURCE_MANAGER.GetString("StudioWelcome", CULTURE_INFO); }
    }

    public static string StudioWelcomeReader
    {
      get { return RESOURCE_MANAGER.GetString("StudioWelcomeReader", CULTURE_INFO); }
    }
    #endregion
    
    /// <summary>
    /// The contact address is split over three keys, so a culture that lacks one line, with no
    /// neutral entry behind it, gives null for that line only.
    /// </summary>
    public static string StrContactAddressLine1
    {
      get { return RESOURCE_MANAGER.GetString("StrContactAddressLine1", CULTURE_INFO); }
    }

    public static string StrContactAddressLine2
    {
      get { return RESOURCE_MANAGER.GetString("StrContactAddressLine2", CULTURE_INFO); }
    }

    public static string StrContactAddressLine3
    {
      get { return RESOURCE_MANAGER.GetString("StrContactAddressLine3", CULTURE_INFO); }
    }

    public static string StrPhoneDescription1
    {
      get { return RESOURCE_MANAGER.GetString("StrPhoneDescription1", CULTURE_INFO); }
    }

    /// <summary>
    /// Each phone value is a single resource string, and the accessor does not format or check it.
    /// </summary>
    public static string StrPhoneNumber1
    {
      get { return RESOURCE_MANAGER.GetString("StrPhoneNumber1", CULTURE_INFO); }
    }
  //------------------------------------------------------------------------------------------------
  #endregion
  //------------------------------------------------------------------------------------------------
  }
}
