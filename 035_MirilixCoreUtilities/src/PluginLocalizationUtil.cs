using Mirilix.Core.Localization;
using System;
using System.IO;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// All new and existing functionality for converting between hard-coded strings and output strings (i.e. strings that should be exposed to users).
    /// </summary>
    public static class PluginLocalizationUtil
    {
        #region Constants

        /// <summary>Key for current sheet (e.g. <c>*Current*</c>)</summary>
        public const string CURRENT_SHEET = "*Current*";
        /// <summary>Key for all layouts (e.g. <c>All Layouts</c>)</summary>
        public const string ALL_LAYOUTS = "All Layouts";
        /// <summary>Key for all layouts by name (e.g. <c>All Layouts by Name</c>)</summary>
        public const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        /// <summary>Key for all pages (e.g. <c>All Pages</c>)</summary>
        public const string ALL_PAGES = "All Pages";
        /// <summary>Key for all pages by name (e.g. <c>All Pages by Name</c>)</summary>
        public const string ALL_PAGES_BY_NAME = "All Pages by Name";
        /// <summary>Key for all sheets (e.g. <c>All Sheets</c>)</summary>
        public const string ALL_SHEETS = "All Sheets";
        /// <summary>Key for all sheets by name (e.g. "All Sheets by Name")</summary>
        public const string ALL_SHEETS_BY_NAME = "All Sheets by Name";
        /// <summary>Key for all slides (e.g. <c>All Slides</c>)</summary>
        public const string ALL_SLIDES = "All Slides";
        /// <summary>Key for all slides by name (e.g. <c>All Slides by Name</c>)</summary>
        public const string ALL_SLIDES_BY_NAME = "All Slides by Name";
        /// <summary>Key for all views (e.g. <c>All Views</c>)</summary>
        public const string ALL_VIEWS = "All Views";
        /// <summary>Key for all views by name (e.g. <c>All Views by Name</c>)</summary>
        public const string ALL_VIEWS_BY_NAME = "All Views by Name";

        /// <summary>Key for layout page descriptor (e.g. <c>Layout</c>)</summary>
        public const string PAGE_DESCRIPTOR_LAYOUT = "Layout";
        /// <summary>Key for page page descriptor (e.g. <c>Page</c>)</summary>
        public const string PAGE_DESCRIPTOR_PAGE = "Page";
        /// <summary>Key for sheet page descriptor (e.g. <c>Sheet</c>)</summary>
        public const string PAGE_DESCRIPTOR_SHEET = "Sheet";
        /// <summary>Key for slide page descriptor (e.g. <c>Slide</c>)</summary>
        public const string PAGE_DESCRIPTOR_SLIDE = "Slide";
        /// <summary>Key for view page descriptor (e.g. <c>View</c>)</summary>
        public const string PAGE_DESCRIPTOR_VIEW = "View";

        /// <summary>Key for layouts pages (e.g. <c>Layouts</c>)</summary>
        public const string LAYOUTS = "Layouts";
        /// <summary>Key for pages pages (e.g. <c>Pages</c>)</summary>
        public const string PAGES = "Pages";
        /// <summary>Key for sheets pages (e.g. <c>Sheets</c>)</summary>
        public const string SHEETS = "Sheets";
        /// <summary>Key for slides pages (e.g. <c>Slides</c>)</summary>
        public const string SLIDES = "Slides";
        /// <summary>Key for views pages (e.g. <c>Views</c>)</summary>
        public const string VIEWS = "Views";

        /// <summary>Key for <c>All</c></summary>
        private const string ALL = "All";

        /// <summary>Key for <c>Sec</c></summary>
        private const string WORD_SEC = "Sec";

        /// <summary>Default key for tab label (i.e. <c>Tab:</c>)</summary>
        private const string DEFAULT_TAB = "Tab:";

        /// <summary>Key for native page setup option (e.g. <c>Native</c>)</summary>
        public const string PAGESETUP_NATIVE = "Native";

        /// <summary>Key for Default setting</summary>
        public const string PAGESETUP_DEFAULT = "Default";

        /// <summary>Key for Custom setting</summary>
        public const string PAGESETUP_CUSTOM = "Custom";

        /// <summary>Key for Global setting</summary>
        public const string PAGESETUP_GLOBAL = "Global";

        #endregion

        #region Methods: Public

        /// <summary>
        /// Returns equivalent localized output string for specified keyword.
        /// </summary>
        /// <param name="pKeyWord">hard-coded keyword to localize (i.e. one of the constants)</param>
        /// <returns>Localized output string.</returns>
        public static string GetLocalizedKeyword(string pKeyWord)
        {
            switch (pKeyWord)
            {
                case PAGESETUP_CUSTOM: return CoreLoc.Translated.StrCustom;
                case PAGESETUP_DEFAULT: return CoreLoc.Translated.StrDefault;
                case PAGESETUP_GLOBAL: return CoreLoc.Translated.StrGlobal;
                case PAGESETUP_NATIVE: return CoreLoc.Translated.StrNative;
                case PAGE_DESCRIPTOR_LAYOUT: return CoreLoc.Translated.StrLayout;
                case PAGE_DESCRIPTOR_PAGE: return CoreLoc.Translated.StrPage;
                case PAGE_DESCRIPTOR_SHEET: return CoreLoc.Translated.StrSheet;
                case PAGE_DESCRIPTOR_SLIDE: return CoreLoc.Translated.StrSlide;
                case PAGE_DESCRIPTOR_VIEW: return CoreLoc.Translated.StrView;
                case LAYOUTS: return CoreLoc.Translated.StrLayouts;
                case PAGES: return CoreLoc.Translated.StrPages;
                case SHEETS: return CoreLoc.Translated.StrSheets;
                case SLIDES: return CoreLoc.Translated.StrSlides;
                case VIEWS: return CoreLoc.Translated.StrViews;
                case CURRENT_SHEET: return CoreLoc.Translated.StrCurrentAsterisks;
                case ALL_LAYOUTS: return CoreLoc.Translated.StrAllLayouts;
                case ALL_LAYOUTS_BY_NAME: return CoreLoc.Translated.StrAllLayoutsByName;
                case ALL_PAGES: return CoreLoc.Translated.StrAllPages;
                case ALL_PAGES_BY_NAME: return CoreLoc.Translated.StrAllPagesByName;
                case ALL_SHEETS: return CoreLoc.Translated.StrAllSheets;
                case ALL_SHEETS_BY_NAME: return CoreLoc.Translated.StrAllSheetsByName;
                case ALL_SLIDES: return CoreLoc.Translated.StrAllSlides;
                case ALL_SLIDES_BY_NAME: return CoreLoc.Translated.StrAllSlidesByName;
                case ALL_VIEWS: return CoreLoc.Translated.StrAllViews;
                case ALL_VIEWS_BY_NAME: return CoreLoc.Translated.StrAllViewsByName;
                case ALL: return CoreLoc.Translated.StrAll;
                default:
                    // Compound keys beginning with "Page" also get "Sec" translated; for "Slide"
                    // and "Native" prefixes only the prefix word is replaced, and Replace changes
                    // every occurrence, not only the leading one.
                    if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_PAGE))
                    {
                        return pKeyWord.Replace(PAGE_DESCRIPTOR_PAGE, CoreLoc.Translated.StrPage).Replace(WORD_SEC, CoreLoc.Translated.StrWordSec);
                    }
                    if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_SLIDE))
                    {
                        return pKeyWord.Replace(PAGE_DESCRIPTOR_SLIDE, CoreLoc.Translated.StrSlide);
                    }
                    if (pKeyWord.StartsWith(PAGESETUP_NATIVE))
                    {
                        return pKeyWord.Replace(PAGESETUP_NATIVE, CoreLoc.Translated.StrNative);
                    }
                    return pKeyWord;
            }
        }

        /// <summary>
        /// Returns unlocalized output string for specified localized output string.
        /// </summary>
        /// <param name="pLocalizedKeyWord">localized output string to unlocalize</param>
        /// <returns>Unlocalized output string.</returns>
        public static string GetUnlocalizedKeyword(string pLocalizedKeyWord)
        {
            // Reverses GetLocalizedKeyword by comparing against the current translations in the
            // same order; if two keywords translate to the same text, the first match wins.
            if (pLocalizedKeyWord == CoreLoc.Translated.StrCustom) { return PAGESETUP_CUSTOM; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrDefault) { return PAGESETUP_DEFAULT; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrGlobal) { return PAGESETUP_GLOBAL; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrNative) { return PAGESETUP_NATIVE; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrLayout) { return PAGE_DESCRIPTOR_LAYOUT; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrPage) { return PAGE_DESCRIPTOR_PAGE; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrSheet) { return PAGE_DESCRIPTOR_SHEET; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrSlide) { return PAGE_DESCRIPTOR_SLIDE; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrView) { return PAGE_DESCRIPTOR_VIEW; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrLayouts) { return LAYOUTS; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrPages) { return PAGES; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrSheets) { return SHEETS; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrSlides) { return SLIDES; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrViews) { return VIEWS; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrCurrentAsterisks) { return CURRENT_SHEET; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllLayouts) { return ALL_LAYOUTS; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllLayoutsByName) { return ALL_LAYOUTS_BY_NAME; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllPages) { return ALL_PAGES; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllPagesByName) { return ALL_PAGES_BY_NAME; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllSheets) { return ALL_SHEETS; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllSheetsByName) { return ALL_SHEETS_BY_NAME; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllSlides) { return ALL_SLIDES; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllSlidesByName) { return ALL_SLIDES_BY_NAME; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllViews) { return ALL_VIEWS; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllViewsByName) { return ALL_VIEWS_BY_NAME; }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAll) { return ALL; }
            // The prefix rules mirror GetLocalizedKeyword, so a round trip gives back the original
            // key only when the translated words do not occur elsewhere in the text.
            if (pLocalizedKeyWord.StartsWith(CoreLoc.Translated.StrPage))
            {
                return pLocalizedKeyWord.Replace(CoreLoc.Translated.StrPage, PAGE_DESCRIPTOR_PAGE).Replace(CoreLoc.Translated.StrWordSec, WORD_SEC);
            }
            if (pLocalizedKeyWord.StartsWith(CoreLoc.Translated.StrSlide))
            {
                return pLocalizedKeyWord.Replace(CoreLoc.Translated.StrSlide, PAGE_DESCRIPTOR_SLIDE);
            }
            if (pLocalizedKeyWord.StartsWith(CoreLoc.Translated.StrNative))
            {
                return pLocalizedKeyWord.Replace(CoreLoc.Translated.StrNative, PAGESETUP_NATIVE);
            }
            return pLocalizedKeyWord;
        }

        /// <summary>
        /// Returns localized tab label (using "Tab:" as default) for specified page descriptor.
        /// </summary>
        /// <param name="pPageDescriptor">specified page descriptor</param>
        /// <returns>Localized tab label.</returns>
        public static string GetDescriptorWithTabLabel(string pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT: return CoreLoc.Translated.StrLayoutTab;
                case PAGE_DESCRIPTOR_PAGE: return CoreLoc.Translated.StrPageTab;
                case PAGE_DESCRIPTOR_SHEET: return CoreLoc.Translated.StrSheetTab;
                case PAGE_DESCRIPTOR_SLIDE: return CoreLoc.Translated.StrSlideTab;
                case PAGE_DESCRIPTOR_VIEW: return CoreLoc.Translated.StrViewTab;
            }
            // An unknown descriptor gets the untranslated default label.
            return DEFAULT_TAB;
        }

        /// <summary>
        /// Returns the All plural key for the specified page descriptor.
        /// </summary>
        /// <param name="pPageDescriptor">specified page descriptor</param>
        /// <returns>All plural key.</returns>
        public static string GetPluralAllDescriptor(string pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT: return ALL_LAYOUTS;
                case PAGE_DESCRIPTOR_PAGE: return ALL_PAGES;
                case PAGE_DESCRIPTOR_SHEET: return ALL_SHEETS;
                case PAGE_DESCRIPTOR_SLIDE: return ALL_SLIDES;
                case PAGE_DESCRIPTOR_VIEW: return ALL_VIEWS;
                // Unknown descriptors fall back to layouts, as in GetPluralDescriptor.
                default: return ALL_LAYOUTS;
            }
        }

        /// <summary>
        /// Returns the plural key for the specified page descriptor.
        /// </summary>
        /// <param name="pPageDescriptor">specified page descriptor</param>
        /// <returns>Plural key.</returns>
        public static string GetPluralDescriptor(string pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT: return LAYOUTS;
                case PAGE_DESCRIPTOR_PAGE: return PAGES;
                case PAGE_DESCRIPTOR_SHEET: return SHEETS;
                case PAGE_DESCRIPTOR_SLIDE: return SLIDES;
                case PAGE_DESCRIPTOR_VIEW: return VIEWS;
                default: return LAYOUTS;
            }
        }

        /// <summary>
        /// Copies the localized language version of specified file (if one exists, otherwise the file itself) into the specified destination.
        /// </summary>
        /// <param name="pSource">specified file to be localized</param>
        /// <param name="pDestination">location of destination file</param>
        /// <param name="pOverwrite">overwrite specified destination file</param>
        /// <returns>True if the file was copied; otherwise false.</returns>
        public static bool CopyLocalizedFile(string pSource, string pDestination, bool pOverwrite)
        {
            try
            {
                // Any failure, such as a missing source or an existing destination when overwrite
                // is false, is reported only as false.
                File.Copy(GetLocalizedFileName(pSource), pDestination, pOverwrite);
                return true;
            }
            catch { }
            return false;
        }

        #endregion

        #region Methods: private

        /// <summary>
		/// Returns localized filename with corresponding directory by language code.
		/// </summary>
		/// <param name="pSource">specified file</param>
		/// <returns>Localized filename if exists; otherwise specified file name.</returns>
		private static string GetLocalizedFileName(string pSource)
        {
            // Looks for a file of the same name in a subfolder named after the current language
            // code next to the source; if the folder or file is missing, the source itself is
            // used.
            string strLocalizedPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pSource), LocalizationUtil.GetLanguageCode());
            if (Directory.Exists(strLocalizedPath))
            {
                strLocalizedPath = System.IO.Path.Combine(strLocalizedPath, System.IO.Path.GetFileName(pSource));
                if (File.Exists(strLocalizedPath))
                {
                    return strLocalizedPath;
                }
            }
            return pSource;
        }

        #endregion
    }
}
