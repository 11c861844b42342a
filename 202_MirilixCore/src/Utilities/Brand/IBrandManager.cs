/*
 * Declares the contract for brand-dependent data: read-only properties for names, window titles,
 * licence text, purchase and start-panel addresses, contact details, logos, menu and toolbar tags
 * and version information, plus lookups that take a string key. CultureInfo is the only property
 * with a setter. The Brand property uses the enum nested in BrandManager, so this interface cannot
 * be compiled or used apart from that class.
 */
namespace Mirilix.Core.Utilities.Brand
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;

    /*!
 * \interface	IBrandManager
 * \brief	Brand Manager Interface
 * \details	This interface shows all the members that BrandManager makes visible
 */
    public interface IBrandManager
    {
        string ApplicationTitleRevu { get; }
        /// <summary>
        /// Window titles for plugins and the script editor are methods rather than properties
        /// because their result depends on the name the caller passes in.
        /// </summary>
        string GetApplicationTitlePlugins(string pluginsName);
        string GetApplicationTitleScriptEditor(string scriptEditorName);
        string ApplicationTitleStapler { get; }
        /// <summary>
        /// The type is BrandManager's nested enum, so both callers and implementers depend on the
        /// concrete class, not only on this interface.
        /// </summary>
        BrandManager.BrandEnum Brand { get; }
        string BrewProducer { get; }
        string CompanyNameMedium { get; }
        string CompanyNameShort { get; }
        /// <summary>
        /// Every implementation must accept assignment here, unlike all the other properties, which
        /// are get-only.
        /// </summary>
        CultureInfo CultureInfo { get; set; }
        string EULALong { get; }
        string EULAShortPlugins { get; }
        string EULAShortRevu { get; }
        string EULAShortScriptEditor { get; }
        string EULAShortStapler { get; }
        string LicensingAndRegistrationSupportEmail { get; }
        Bitmap LogoLong { get; }
        Bitmap LogoTall { get; }
        string OfficeMenuTag { get; }
        /// <summary>
        /// Gives a list of tags next to the single tag in OfficeMenuTag. OfficeToolbarTag and
        /// OfficeToolbarTagAll follow the same single-and-list pairing.
        /// </summary>
        List<string> OfficeMenuTagAll { get; }
        string OfficeToolbarTag { get; }
        List<string> OfficeToolbarTagAll { get; }
        string PrinterName { get; }
        string ProductNameLong { get; }
        string ProductNameLongFormat { get; }
        string ProductNameLongPro { get; }
        string ProductNameLongReader { get; }
        string ProductNameLongRevuQedition { get; }
        string ProductNameLongScript { get; }
        string ProductNameLongServer { get; }
        string ProductNameLongStudio { get; }
        string ProductNameShort { get; }
        string ProductNameShortFormal { get; }
        string PurchaseURL { get; }
        string PurchaseURLAcad { get; }
        string PurchaseURLExtreme { get; }
        string PurchaseURLPro { get; }
        string PurchaseURLServer { get; }
        string PurchaseURLStudio { get; }
        string PurchaseURLSW { get; }
        Bitmap RegistrationLogo { get; }
        string SolidWorksToolbarTag { get; }
        Bitmap Splash { get; }
        Bitmap SplashCAD { get; }
        Bitmap SplashExtreme { get; }
        string StartPanelBaseURL { get; }
        string StartPanelNewsContentURL { get; }
        string StartPanelTipsURL { get; }
        string StrContactAddressLine1 { get; }
        string StrContactAddressLine2 { get; }
        string StrContactAddressLine3 { get; }
        string StrPhoneDescription1 { get; }
        string StrPhoneNumber1 { get; }
        string StudioV1 { get; }
        string StudioV2 { get; }
        string SubProductAcadPlugin { get; }
        string SubProductAdmin { get; }
        string SubProductConversionServer { get; }
        string SubProductFTP { get; }
        string SubProductOfficePlugin { get; }
        string SubProductPDFLibrary { get; }
        string SubProductStampEditor { get; }
        string SubProductStapler { get; }
        string SubProductSWPlugin { get; }
        string SuggestionsURL { get; }
        /// <summary>
        /// These lookups all take one string key and differ only in what they return. GetAllStrings
        /// gives a list where GetString gives one string, and GetRaw gives the unconverted bytes.
        /// </summary>
        List<string> GetAllStrings(string pKey);
        Bitmap GetBitmap(string pKey);
        Icon GetIcon(string pKey);
        Image GetImage(string pKey);
        byte[] GetRaw(string pKey);
        string GetString(string pKey);
        int MajorVersion { get; }
        int MinorVersion { get; }
        int PatchNumber { get; }
        int BuildNumber { get; }
        string ProductYear { get; }
        string CopyrightYear { get; }
        string DisplayVersion { get; }
        string BuildVersion { get; }
        string UpdateVersion { get; }
        string CompanyName { get; }
        string ProductName { get; }
        string CopyrightInfo { get; }
        string MirilixSoftware { get; }
        string UserPreferences { get; }
    }
}
