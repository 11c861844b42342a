namespace Mirilix.Core.Brand.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Core.Brand.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string BrewProducer {
            get {
                return ResourceManager.GetString("BrewProducer", resourceCulture);
            }
        }

        internal static string CompanyNameLong {
            get {
                return ResourceManager.GetString("CompanyNameLong", resourceCulture);
            }
        }

        internal static string CompanyNameMedium {
            get {
                return ResourceManager.GetString("CompanyNameMedium", resourceCulture);
            }
        }

        internal static string CompanyNameShort {
            get {
                return ResourceManager.GetString("CompanyNameShort", resourceCulture);
            }
        }

        internal static string EULA {
            get {
                return ResourceManager.GetString("EULA", resourceCulture);
            }
        }

        internal static string EULAShortPlugins {
            get {
                return ResourceManager.GetString("EULAShortPlugins", resourceCulture);
            }
        }

        internal static string EULAShortRevu {
            get {
                return ResourceManager.GetString("EULAShortRevu", resourceCulture);
            }
        }

        internal static string EULAShortScriptEditor {
            get {
                return ResourceManager.GetString("EULAShortScriptEditor", resourceCulture);
            }
        }

        internal static string EULAShortStapler {
            get {
                return ResourceManager.GetString("EULAShortStapler", resourceCulture);
            }
        }

        internal static string LicensingAndRegistrationSupportEmail {
            get {
                return ResourceManager.GetString("LicensingAndRegistrationSupportEmail", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap LogoLong_200x50 {
            get {
                object obj = ResourceManager.GetObject("LogoLong_200x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LogoLong_400x100 {
            get {
                object obj = ResourceManager.GetObject("LogoLong_400x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LogoTall_148x102 {
            get {
                object obj = ResourceManager.GetObject("LogoTall_148x102", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LogoTall_296x204 {
            get {
                object obj = ResourceManager.GetObject("LogoTall_296x204", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string OfficeMenuTag {
            get {
                return ResourceManager.GetString("OfficeMenuTag", resourceCulture);
            }
        }

        internal static string OfficeToolbarTag {
            get {
                return ResourceManager.GetString("OfficeToolbarTag", resourceCulture);
            }
        }

        internal static string PrinterName {
            get {
                return ResourceManager.GetString("PrinterName", resourceCulture);
            }
        }

        internal static string ProductNameLong {
            get {
                return ResourceManager.GetString("ProductNameLong", resourceCulture);
            }
        }

        internal static string ProductNameLongFormat {
            get {
                return ResourceManager.GetString("ProductNameLongFormat", resourceCulture);
            }
        }

        internal static string ProductNameLongFormatx64 {
            get {
                return ResourceManager.GetString("ProductNameLongFormatx64", resourceCulture);
            }
        }

        internal static string ProductNameLongPro {
            get {
                return ResourceManager.GetString("ProductNameLongPro", resourceCulture);
            }
        }

        internal static string ProductNameLongProx64 {
            get {
                return ResourceManager.GetString("ProductNameLongProx64", resourceCulture);
            }
        }

        internal static string ProductNameLongReader {
            get {
                return ResourceManager.GetString("ProductNameLongReader", resourceCulture);
            }
        }

        internal static string ProductNameLongReaderx64 {
            get {
                return ResourceManager.GetString("ProductNameLongReaderx64", resourceCulture);
            }
        }

        internal static string ProductNameLongRevuQ {
            get {
                return ResourceManager.GetString("ProductNameLongRevuQ", resourceCulture);
            }
        }

        internal static string ProductNameLongRevuQx64 {
            get {
                return ResourceManager.GetString("ProductNameLongRevuQx64", resourceCulture);
            }
        }

        internal static string ProductNameLongScript {
            get {
                return ResourceManager.GetString("ProductNameLongScript", resourceCulture);
            }
        }

        internal static string ProductNameLongScriptx64 {
            get {
                return ResourceManager.GetString("ProductNameLongScriptx64", resourceCulture);
            }
        }

        internal static string ProductNameLongServer {
            get {
                return ResourceManager.GetString("ProductNameLongServer", resourceCulture);
            }
        }

        internal static string ProductNameLongStudio {
            get {
                return ResourceManager.GetString("ProductNameLongStudio", resourceCulture);
            }
        }

        internal static string ProductNameLongx64 {
            get {
                return ResourceManager.GetString("ProductNameLongx64", resourceCulture);
            }
        }

        internal static string ProductNameShort {
            get {
                return ResourceManager.GetString("ProductNameShort", resourceCulture);
            }
        }

        internal static string ProductNameShortFormal {
            get {
                return ResourceManager.GetString("ProductNameShortFormal", resourceCulture);
            }
        }

        internal static string ProductNameShortFormalx64 {
            get {
                return ResourceManager.GetString("ProductNameShortFormalx64", resourceCulture);
            }
        }

        internal static string ProductNameShortReader {
            get {
                return ResourceManager.GetString("ProductNameShortReader", resourceCulture);
            }
        }

        internal static string ProductNameShortReaderx64 {
            get {
                return ResourceManager.GetString("ProductNameShortReaderx64", resourceCulture);
            }
        }

        internal static string ProductNameShortx64 {
            get {
                return ResourceManager.GetString("ProductNameShortx64", resourceCulture);
            }
        }

        internal static string PurchaseURL {
            get {
                return ResourceManager.GetString("PurchaseURL", resourceCulture);
            }
        }

        internal static string PurchaseURLAcad {
            get {
                return ResourceManager.GetString("PurchaseURLAcad", resourceCulture);
            }
        }

        internal static string PurchaseURLExtreme {
            get {
                return ResourceManager.GetString("PurchaseURLExtreme", resourceCulture);
            }
        }

        internal static string PurchaseURLPro {
            get {
                return ResourceManager.GetString("PurchaseURLPro", resourceCulture);
            }
        }

        internal static string PurchaseURLServer {
            get {
                return ResourceManager.GetString("PurchaseURLServer", resourceCulture);
            }
        }

        internal static string PurchaseURLStudio {
            get {
                return ResourceManager.GetString("PurchaseURLStudio", resourceCulture);
            }
        }

        internal static string PurchaseURLSW {
            get {
                return ResourceManager.GetString("PurchaseURLSW", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap RegistrationLogo {
            get {
                object obj = ResourceManager.GetObject("RegistrationLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SolidWorksToolbarTag {
            get {
                return ResourceManager.GetString("SolidWorksToolbarTag", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Splash {
            get {
                object obj = ResourceManager.GetObject("Splash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SplashCAD {
            get {
                object obj = ResourceManager.GetObject("SplashCAD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SplashExtreme {
            get {
                object obj = ResourceManager.GetObject("SplashExtreme", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string StartPanelBaseURL {
            get {
                return ResourceManager.GetString("StartPanelBaseURL", resourceCulture);
            }
        }

        internal static string StartPanelNewsContentURL {
            get {
                return ResourceManager.GetString("StartPanelNewsContentURL", resourceCulture);
            }
        }

        internal static string StartPanelTipsURL {
            get {
                return ResourceManager.GetString("StartPanelTipsURL", resourceCulture);
            }
        }

        internal static string StrContactAddressLine1 {
            get {
                return ResourceManager.GetString("StrContactAddressLine1", resourceCulture);
            }
        }

        internal static string StrContactAddressLine2 {
            get {
                return ResourceManager.GetString("StrContactAddressLine2", resourceCulture);
            }
        }

        internal static string StrContactAddressLine3 {
            get {
                return ResourceManager.GetString("StrContactAddressLine3", resourceCulture);
            }
        }

        internal static string StrPhoneDescription1 {
            get {
                return ResourceManager.GetString("StrPhoneDescription1", resourceCulture);
            }
        }

        internal static string StrPhoneNumber1 {
            get {
                return ResourceManager.GetString("StrPhoneNumber1", resourceCulture);
            }
        }

        internal static string StrStapler {
            get {
                return ResourceManager.GetString("StrStapler", resourceCulture);
            }
        }

        internal static string StudioV1 {
            get {
                return ResourceManager.GetString("StudioV1", resourceCulture);
            }
        }

        internal static string StudioV2 {
            get {
                return ResourceManager.GetString("StudioV2", resourceCulture);
            }
        }

        internal static string SubProductAcadPlugin {
            get {
                return ResourceManager.GetString("SubProductAcadPlugin", resourceCulture);
            }
        }

        internal static string SubProductAdmin {
            get {
                return ResourceManager.GetString("SubProductAdmin", resourceCulture);
            }
        }

        internal static string SubProductConversionServer {
            get {
                return ResourceManager.GetString("SubProductConversionServer", resourceCulture);
            }
        }

        internal static string SubProductFTP {
            get {
                return ResourceManager.GetString("SubProductFTP", resourceCulture);
            }
        }

        internal static string SubProductInventor {
            get {
                return ResourceManager.GetString("SubProductInventor", resourceCulture);
            }
        }

        internal static string SubProductOfficePlugin {
            get {
                return ResourceManager.GetString("SubProductOfficePlugin", resourceCulture);
            }
        }

        internal static string SubProductPDFLibrary {
            get {
                return ResourceManager.GetString("SubProductPDFLibrary", resourceCulture);
            }
        }

        internal static string SubProductSketchup {
            get {
                return ResourceManager.GetString("SubProductSketchup", resourceCulture);
            }
        }

        internal static string SubProductStampEditor {
            get {
                return ResourceManager.GetString("SubProductStampEditor", resourceCulture);
            }
        }

        internal static string SubProductStapler {
            get {
                return ResourceManager.GetString("SubProductStapler", resourceCulture);
            }
        }

        internal static string SubProductSWPlugin {
            get {
                return ResourceManager.GetString("SubProductSWPlugin", resourceCulture);
            }
        }

        internal static string CompanyName {
            get {
                return ResourceManager.GetString("CompanyName", resourceCulture);
            }
        }

        internal static string CompanyURL {
            get {
                return ResourceManager.GetString("CompanyURL", resourceCulture);
            }
        }

        internal static string CompanyPhone {
            get {
                return ResourceManager.GetString("CompanyPhone", resourceCulture);
            }
        }

        internal static string CompanyPhoneDescription {
            get {
                return ResourceManager.GetString("CompanyPhoneDescription", resourceCulture);
            }
        }

        internal static string CompanyAddressLine1 {
            get {
                return ResourceManager.GetString("CompanyAddressLine1", resourceCulture);
            }
        }

        internal static string CompanyAddressLine2 {
            get {
                return ResourceManager.GetString("CompanyAddressLine2", resourceCulture);
            }
        }

        internal static string CompanyAddressCity {
            get {
                return ResourceManager.GetString("CompanyAddressCity", resourceCulture);
            }
        }

        internal static string CompanyAddressStateZipCode {
            get {
                return ResourceManager.GetString("CompanyAddressStateZipCode", resourceCulture);
            }
        }

        internal static string CompanyAddressCountry {
            get {
                return ResourceManager.GetString("CompanyAddressCountry", resourceCulture);
            }
        }

        internal static string ProductNameFullMac {
            get {
                return ResourceManager.GetString("ProductNameFullMac", resourceCulture);
            }
        }

        internal static string ProductNameFullWin {
            get {
                return ResourceManager.GetString("ProductNameFullWin", resourceCulture);
            }
        }

        internal static string ProductNameShortMac {
            get {
                return ResourceManager.GetString("ProductNameShortMac", resourceCulture);
            }
        }

        internal static string ProductNameShortWin {
            get {
                return ResourceManager.GetString("ProductNameShortWin", resourceCulture);
            }
        }
    }
}
