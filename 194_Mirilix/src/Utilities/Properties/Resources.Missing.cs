// Members of this resource class that its callers read, beside those of the generated Resources.cs.
// Same lookup as the generated members: through ResourceManager with resourceCulture.
namespace Mirilix.Utilities.Properties {
    internal partial class Resources {
        internal static string Abort => ResourceManager.GetString("Abort", resourceCulture);
        internal static string BAR_CONTEXT_FLOAT => ResourceManager.GetString("BAR_CONTEXT_FLOAT", resourceCulture);
        internal static string BAR_CONTEXT_SHOW_TEXT => ResourceManager.GetString("BAR_CONTEXT_SHOW_TEXT", resourceCulture);
        internal static string BT4859() => ResourceManager.GetString("BT4859", resourceCulture);
        internal static string CDRomDrive => ResourceManager.GetString("CDRomDrive", resourceCulture);
        internal static string Cancel => ResourceManager.GetString("Cancel", resourceCulture);
        internal static string Error => ResourceManager.GetString("Error", resourceCulture);
        internal static global::System.Drawing.Bitmap ErrorIcon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ErrorIcon", resourceCulture);
        internal static global::System.Drawing.Bitmap ExclamationMarkIcon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ExclamationMarkIcon", resourceCulture);
        internal static string HardDrive => ResourceManager.GetString("HardDrive", resourceCulture);
        internal static global::System.Drawing.Bitmap IMG_SEARCH_16() => (global::System.Drawing.Bitmap)ResourceManager.GetObject("IMG_SEARCH_16", resourceCulture);
        internal static global::System.Drawing.Bitmap IMG_SEARCH_32() => (global::System.Drawing.Bitmap)ResourceManager.GetObject("IMG_SEARCH_32", resourceCulture);
        internal static string Ignore => ResourceManager.GetString("Ignore", resourceCulture);
        internal static string LocalizeGlobalPageSetup => ResourceManager.GetString("LocalizeGlobalPageSetup", resourceCulture);
        internal static string LocalizeTabLabelForPageView_Custom => ResourceManager.GetString("LocalizeTabLabelForPageView_Custom", resourceCulture);
        internal static string LocalizeTabLabelForPageView_Layout => ResourceManager.GetString("LocalizeTabLabelForPageView_Layout", resourceCulture);
        internal static string LocalizeTabLabelForPageView_Page => ResourceManager.GetString("LocalizeTabLabelForPageView_Page", resourceCulture);
        internal static string LocalizeTabLabelForPageView_Sheet => ResourceManager.GetString("LocalizeTabLabelForPageView_Sheet", resourceCulture);
        internal static string LocalizeTabLabelForPageView_Slide => ResourceManager.GetString("LocalizeTabLabelForPageView_Slide", resourceCulture);
        internal static string LocalizeTabLabelForPageView_View => ResourceManager.GetString("LocalizeTabLabelForPageView_View", resourceCulture);
        internal static string LocalizingAll => ResourceManager.GetString("LocalizingAll", resourceCulture);
        internal static string LocalizingAllLayouts => ResourceManager.GetString("LocalizingAllLayouts", resourceCulture);
        internal static string LocalizingAllLayoutsByName => ResourceManager.GetString("LocalizingAllLayoutsByName", resourceCulture);
        internal static string LocalizingAllPages => ResourceManager.GetString("LocalizingAllPages", resourceCulture);
        internal static string LocalizingAllPagesByName => ResourceManager.GetString("LocalizingAllPagesByName", resourceCulture);
        internal static string LocalizingAllSheets => ResourceManager.GetString("LocalizingAllSheets", resourceCulture);
        internal static string LocalizingAllSheetsByName => ResourceManager.GetString("LocalizingAllSheetsByName", resourceCulture);
        internal static string LocalizingAllSlides => ResourceManager.GetString("LocalizingAllSlides", resourceCulture);
        internal static string LocalizingAllSlidesByName => ResourceManager.GetString("LocalizingAllSlidesByName", resourceCulture);
        internal static string LocalizingAllViews => ResourceManager.GetString("LocalizingAllViews", resourceCulture);
        internal static string LocalizingAllViewsByName => ResourceManager.GetString("LocalizingAllViewsByName", resourceCulture);
        internal static string LocalizingCurrent => ResourceManager.GetString("LocalizingCurrent", resourceCulture);
        internal static string LocalizingDefault => ResourceManager.GetString("LocalizingDefault", resourceCulture);
        internal static string LocalizingLayout => ResourceManager.GetString("LocalizingLayout", resourceCulture);
        internal static string LocalizingLayouts => ResourceManager.GetString("LocalizingLayouts", resourceCulture);
        internal static string LocalizingPage => ResourceManager.GetString("LocalizingPage", resourceCulture);
        internal static string LocalizingPageSetupNative => ResourceManager.GetString("LocalizingPageSetupNative", resourceCulture);
        internal static string LocalizingPages => ResourceManager.GetString("LocalizingPages", resourceCulture);
        internal static string LocalizingSet => ResourceManager.GetString("LocalizingSet", resourceCulture);
        internal static string LocalizingSheet => ResourceManager.GetString("LocalizingSheet", resourceCulture);
        internal static string LocalizingSheets => ResourceManager.GetString("LocalizingSheets", resourceCulture);
        internal static string LocalizingSlide => ResourceManager.GetString("LocalizingSlide", resourceCulture);
        internal static string LocalizingSlides => ResourceManager.GetString("LocalizingSlides", resourceCulture);
        internal static string LocalizingView => ResourceManager.GetString("LocalizingView", resourceCulture);
        internal static string LocalizingViews => ResourceManager.GetString("LocalizingViews", resourceCulture);
        internal static string NetwordMappedDrive => ResourceManager.GetString("NetwordMappedDrive", resourceCulture);
        internal static string No => ResourceManager.GetString("No", resourceCulture);
        internal static string Ok => ResourceManager.GetString("Ok", resourceCulture);
        internal static global::System.Drawing.Bitmap PIN => (global::System.Drawing.Bitmap)ResourceManager.GetObject("PIN", resourceCulture);
        internal static global::System.Drawing.Bitmap QuestionMarkIcon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("QuestionMarkIcon", resourceCulture);
        internal static string RamDrive => ResourceManager.GetString("RamDrive", resourceCulture);
        internal static string RemovableDrive => ResourceManager.GetString("RemovableDrive", resourceCulture);
        internal static string Retry => ResourceManager.GetString("Retry", resourceCulture);
        internal static string STR_DESKTOP => ResourceManager.GetString("STR_DESKTOP", resourceCulture);
        internal static string STR_ENTIRE_NETWORK => ResourceManager.GetString("STR_ENTIRE_NETWORK", resourceCulture);
        internal static string STR_ERROR_COULD_NOT_OPEN => ResourceManager.GetString("STR_ERROR_COULD_NOT_OPEN", resourceCulture);
        internal static string STR_MICROSOFT_WIN_NET => ResourceManager.GetString("STR_MICROSOFT_WIN_NET", resourceCulture);
        internal static string STR_MIRILIX_RASTER => ResourceManager.GetString("STR_MIRILIX_RASTER", resourceCulture);
        internal static string STR_MY_COMPUTER => ResourceManager.GetString("STR_MY_COMPUTER", resourceCulture);
        internal static string STR_MY_DOCUMENTS => ResourceManager.GetString("STR_MY_DOCUMENTS", resourceCulture);
        internal static string STR_MY_NETWORK => ResourceManager.GetString("STR_MY_NETWORK", resourceCulture);
        internal static string STR_NETHOOD => ResourceManager.GetString("STR_NETHOOD", resourceCulture);
        internal static string TB_PIN_BAR_TEXT => ResourceManager.GetString("TB_PIN_BAR_TEXT", resourceCulture);
        internal static string UnexpectedError => ResourceManager.GetString("UnexpectedError", resourceCulture);
        internal static string UnknownDrive => ResourceManager.GetString("UnknownDrive", resourceCulture);
        internal static string Yes => ResourceManager.GetString("Yes", resourceCulture);
    }
}
namespace Mirilix.Utilities.Properties {
    // An obfuscated member name that ToolStripMenuItemPinnable uses. Its real key
    // is hidden; it is looked up under its own name, not decoded.
    internal partial class Resources {
        internal static global::System.Drawing.Bitmap ᐝ() => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ᐝ", resourceCulture);
    }
}
