/*
 * Translates between fixed English keywords, which are stable across UI languages, and the
 * localized strings shown to the user. GetLocalizedKeyword maps a keyword to its
 * CoreLoc.Translated text, and GetUnlocalizedKeyword maps that text back, so a value chosen in a
 * localized UI can be kept in its English form. The descriptor helpers turn a singular page
 * descriptor into its plural, "all" or tab-label form. CopyLocalizedFile picks a file from a
 * language subfolder named by GetLanguageCode, which reads the current UI culture and the
 * SupportedLanguageNames table.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Plugin.Localization
{
    public static class Utilities
    {
        /// <summary>
        /// These constants are the culture-independent keyword values; the switch in
        /// GetLocalizedKeyword matches them exactly and case-sensitively, so changing a constant's
        /// text changes which stored keywords are recognized.
        /// </summary>
        public const string CURRENT_SHEET = "*Current*";
        public const string ALL_LAYOUTS = "All Layouts";
        public const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        public const string ALL_PAGES = "All Pages";
        public const string ALL_PAGES_BY_NAME = "All Pages by Name";
        public const string ALL_SHEETS = "All Sheets";
        public const string ALL_SHEETS_BY_NAME = "All Sheets by Name";
        public const string ALL_SLIDES = "All Slides";
        public const string ALL_SLIDES_BY_NAME = "All Slides by Name";
        public const string ALL_VIEWS = "All Views";
        public const string ALL_VIEWS_BY_NAME = "All Views by Name";
        public const string PAGE_DESCRIPTOR_LAYOUT = "Layout";
        public const string PAGE_DESCRIPTOR_PAGE = "Page";
        public const string PAGE_DESCRIPTOR_SHEET = "Sheet";
        public const string PAGE_DESCRIPTOR_SLIDE = "Slide";
        public const string PAGE_DESCRIPTOR_VIEW = "View";
        public const string LAYOUTS = "Layouts";
        public const string PAGES = "Pages";
        public const string SHEETS = "Sheets";
        public const string SLIDES = "Slides";
        public const string VIEWS = "Views";
        /// <summary>
        /// The private constants take part in translation only: "All" maps to RadioButtonPlotAll,
        /// "Sec" is swapped inside page keywords, and "Tab:" is the untranslated fallback label.
        /// </summary>
        private const string ALL = "All";
        private const string WORD_SEC = "Sec";
        private const string DEFAULT_TAB = "Tab:";
        public const string PAGESETUP_NATIVE = "Native";
        public const string PAGESETUP_DEFAULT = "Default";
        public const string PAGESETUP_CUSTOM = "Custom";
        public const string PAGESETUP_GLOBAL = "Global";

        /// <summary>
        /// For example "en-GB" matches, while "en", "EN-gb" and "en-gb" do not.
        /// </summary>
        public const string LANGUAGE_TAG_REGEX = "^[a-z]{2}-[A-Z]{2}$";  // two lowercase letters dash two uppercase letters

        /// <summary>
        /// The comparer ignores case, so a culture name "EN-GB" still finds "en-GB". Keys are
        /// either two-letter codes or full culture names, and only ContainsKey is used here; the
        /// display-name values are not read in this class.
        /// </summary>
        private static readonly Dictionary<string, string> SupportedLanguageNames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"da", "Dansk"},
            {"nl", "Nederlands"},
            {"en-GB", "English (UK)"},
            {"en", "English (US)"},
            {"fi", "Suomi"},
            {"fr", "Français (France)"},
            {"de", "Deutsch (Deutschland)"},
            {"it", "Italiano"},
            {"ja", "日本語"},
            {"ko", "한국어"},
            {"no", "Norsk (Bokmål)"},
            {"es", "Español (España)"},
            {"sv", "Svenska"}
        };

        /// <summary>
        /// Exact keywords are tried first through the switch; only on no match are the prefix rules
        /// tried, in the order Page, Slide, Native, and the first prefix that matches wins. Text
        /// matching nothing comes back unchanged. A null keyword reaches the default branch, where
        /// StartsWith throws NullReferenceException.
        /// </summary>
        public static string GetLocalizedKeyword(string pKeyWord)
        {
            switch (pKeyWord)
            {
                case PAGESETUP_CUSTOM:
                    return CoreLoc.Translated.STR_CUSTOM;
                case PAGESETUP_DEFAULT:
                    return CoreLoc.Translated.StrDefault;
                case PAGESETUP_GLOBAL:
                    return CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;
                case PAGESETUP_NATIVE:
                    return CoreLoc.Translated.StrNative;
                case PAGE_DESCRIPTOR_LAYOUT:
                    return CoreLoc.Translated.RadioButtonUseLayout;
                case PAGE_DESCRIPTOR_PAGE:
                    return CoreLoc.Translated.MsgPage;
                case PAGE_DESCRIPTOR_SHEET:
                    return CoreLoc.Translated.VtDrawingSheet;
                case PAGE_DESCRIPTOR_SLIDE:
                    return CoreLoc.Translated.StrSlide;
                case PAGE_DESCRIPTOR_VIEW:
                    return CoreLoc.Translated.MsgView;
                case LAYOUTS:
                    return CoreLoc.Translated.ToolBarButtonLayoutsToolTipText;
                case PAGES:
                    return CoreLoc.Translated.StrPages;
                case SHEETS:
                    return CoreLoc.Translated.StrSheets;
                case SLIDES:
                    return CoreLoc.Translated.ComboBoxPrintStyleItems;
                case VIEWS:
                    return CoreLoc.Translated.StrViews;
                case CURRENT_SHEET:
                    return CoreLoc.Translated.StrCurrentAsterisks;
                case ALL_LAYOUTS:
                    return CoreLoc.Translated.StrAllLayouts;
                case ALL_LAYOUTS_BY_NAME:
                    return CoreLoc.Translated.StrAllLayoutsByName;
                case ALL_PAGES:
                    return CoreLoc.Translated.StrAllPages;
                case ALL_PAGES_BY_NAME:
                    return CoreLoc.Translated.StrAllPagesByName;
                case ALL_SHEETS:
                    return CoreLoc.Translated.RadioButtonAllSheets_RevitConversionSettingsTab;
                case ALL_SHEETS_BY_NAME:
                    return CoreLoc.Translated.StrAllSheetsByName;
                case ALL_SLIDES:
                    return CoreLoc.Translated.RadioButtonAllSheets_PPTConversionSettingsTab;
                case ALL_SLIDES_BY_NAME:
                    return CoreLoc.Translated.StrAllSlidesByName;
                case ALL_VIEWS:
                    return CoreLoc.Translated.StrAllViews;
                case ALL_VIEWS_BY_NAME:
                    return CoreLoc.Translated.StrAllViewsByName;
                case ALL:
                    return CoreLoc.Translated.RadioButtonPlotAll;
                default:
                    // Handles numbered keywords, for example "Page 3 Sec 2": "Page" becomes the
                    // MsgPage text and then "Sec" becomes the StrWordSec text. Replace swaps every
                    // occurrence in the string, not only the leading one.
                    if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_PAGE))
                    {
                        return pKeyWord.Replace(PAGE_DESCRIPTOR_PAGE, CoreLoc.Translated.MsgPage).Replace(WORD_SEC, CoreLoc.Translated.StrWordSec);
                    }
                    // Slide keywords get only the descriptor word swapped; no "Sec" replacement is
                    // done for them.
                    if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_SLIDE))
                    {
                        return pKeyWord.Replace(PAGE_DESCRIPTOR_SLIDE, CoreLoc.Translated.StrSlide);
                    }
                    if (pKeyWord.StartsWith(PAGESETUP_NATIVE))
                    {
                        return pKeyWord.Replace(PAGESETUP_NATIVE, CoreLoc.Translated.StrNative);
                    }
                    break;
            }
            return pKeyWord;
        }

        /// <summary>
        /// Reverses GetLocalizedKeyword by comparing against the values CoreLoc.Translated returns
        /// at call time, so text saved under one UI language is recognized only while the same
        /// language's strings are active. The checks run in a fixed order and the first equal one
        /// wins; if two resources share the same text in a language, the earlier check decides.
        /// </summary>
        public static string GetUnlocalizedKeyword(string pLocalizedKeyWord)
        {
            if (pLocalizedKeyWord == CoreLoc.Translated.STR_CUSTOM)
            {
                return PAGESETUP_CUSTOM;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrDefault)
            {
                return PAGESETUP_DEFAULT;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL)
            {
                return PAGESETUP_GLOBAL;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrNative)
            {
                return PAGESETUP_NATIVE;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.RadioButtonUseLayout)
            {
                return PAGE_DESCRIPTOR_LAYOUT;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.MsgPage)
            {
                return PAGE_DESCRIPTOR_PAGE;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.VtDrawingSheet)
            {
                return PAGE_DESCRIPTOR_SHEET;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrSlide)
            {
                return PAGE_DESCRIPTOR_SLIDE;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.MsgView)
            {
                return PAGE_DESCRIPTOR_VIEW;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.ToolBarButtonLayoutsToolTipText)
            {
                return LAYOUTS;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrPages)
            {
                return PAGES;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrSheets)
            {
                return SHEETS;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.ComboBoxPrintStyleItems)
            {
                return SLIDES;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrViews)
            {
                return VIEWS;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrCurrentAsterisks)
            {
                return CURRENT_SHEET;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllLayouts)
            {
                return ALL_LAYOUTS;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllLayoutsByName)
            {
                return ALL_LAYOUTS_BY_NAME;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllViews)
            {
                return ALL_VIEWS;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllViewsByName)
            {
                return ALL_VIEWS_BY_NAME;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllPages)
            {
                return ALL_PAGES;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllPagesByName)
            {
                return ALL_PAGES_BY_NAME;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.RadioButtonAllSheets_RevitConversionSettingsTab)
            {
                return ALL_SHEETS;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllSheetsByName)
            {
                return ALL_SHEETS_BY_NAME;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.RadioButtonAllSheets_PPTConversionSettingsTab)
            {
                return ALL_SLIDES;
            }
            if (pLocalizedKeyWord == CoreLoc.Translated.StrAllSlidesByName)
            {
                return ALL_SLIDES_BY_NAME;
            }
            // Maps back to the private "All" constant, which callers outside this class cannot
            // name directly.
            if (pLocalizedKeyWord == CoreLoc.Translated.RadioButtonPlotAll)
            {
                return ALL;
            }
            // The prefix fallbacks mirror the default branch of GetLocalizedKeyword in the same
            // order, Page, Slide, Native. For example the localized page word followed by " 3 "
            // and the localized section word becomes "Page 3 Sec".
            if (pLocalizedKeyWord.StartsWith(CoreLoc.Translated.MsgPage))
            {
                return pLocalizedKeyWord.Replace(CoreLoc.Translated.MsgPage, PAGE_DESCRIPTOR_PAGE).Replace(CoreLoc.Translated.StrWordSec, WORD_SEC);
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
        /// Five descriptors get a localized tab label; any other value, including a plural or an
        /// already localized word, gets the fixed "Tab:" text, which is not passed through
        /// localization.
        /// </summary>
        public static string GetDescriptorWithTabLabel(string pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT:
                    return CoreLoc.Translated.StrLayoutTab;
                case PAGE_DESCRIPTOR_PAGE:
                    return CoreLoc.Translated.StrPageTab;
                case PAGE_DESCRIPTOR_SHEET:
                    return CoreLoc.Translated.StrSheetTab;
                case PAGE_DESCRIPTOR_SLIDE:
                    return CoreLoc.Translated.StrSlideTab;
                case PAGE_DESCRIPTOR_VIEW:
                    return CoreLoc.Translated.StrViewTab;
                default:
                    break;
            }
            return DEFAULT_TAB;
        }

        /// <summary>
        /// Returns the unlocalized ALL_* constant, so callers pass the result through
        /// GetLocalizedKeyword for display. An unknown descriptor falls back to the layouts form,
        /// for example "Drawing" gives "All Layouts".
        /// </summary>
        public static string GetPluralAllDescriptor(string pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT:
                    return ALL_LAYOUTS;
                case PAGE_DESCRIPTOR_PAGE:
                    return ALL_PAGES;
                case PAGE_DESCRIPTOR_SHEET:
                    return ALL_SHEETS;
                case PAGE_DESCRIPTOR_SLIDE:
                    return ALL_SLIDES;
                case PAGE_DESCRIPTOR_VIEW:
                    return ALL_VIEWS;
                default:
                    break;
            }
            return ALL_LAYOUTS;
        }

        /// <summary>
        /// Same mapping as GetPluralAllDescriptor but without "All"; an unknown descriptor also
        /// falls back to "Layouts".
        /// </summary>
        public static string GetPluralDescriptor(string pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT:
                    return LAYOUTS;
                case PAGE_DESCRIPTOR_PAGE:
                    return PAGES;
                case PAGE_DESCRIPTOR_SHEET:
                    return SHEETS;
                case PAGE_DESCRIPTOR_SLIDE:
                    return SLIDES;
                case PAGE_DESCRIPTOR_VIEW:
                    return VIEWS;
                default:
                    break;
            }
            return LAYOUTS;
        }

        /// <summary>
        /// If a localized copy of the provided file exists for the current culture, copy it.  Otherwise the neutral
        /// file is copied directly.
        /// </summary>
        public static bool CopyLocalizedFile(String pSource, String pDestination, bool pOverwrite)
        {
            // Every exception from the lookup or the copy turns into false: a missing source, an
            // existing destination when pOverwrite is false (File.Copy throws IOException then), a
            // denied path or a null argument.
            try
            {
                // The source path goes through GetLocalizedFileName first, so the language-folder
                // copy is preferred and the neutral file is used only when none exists.
                File.Copy(GetLocalizedFileName(pSource), pDestination, pOverwrite);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // Given a neutral file name, create a string pointing to the localized file whose path matches the current
        // Culture, the neutral file name is returned if none found.
        private static string GetLocalizedFileName(String pSource)
        {
            // The language folder is a sibling of the file, for example "dir/help.pdf" with
            // language "de" looks for "dir/de/help.pdf". For a bare file name, GetDirectoryName
            // returns an empty string, so the folder is looked up relative to the current
            // directory.
            string localizedFolder = Path.Combine(Path.GetDirectoryName(pSource),
                                                  GetLanguageCode());
            if (Directory.Exists(localizedFolder))
            {
                // Language folder exists, does the file?
                localizedFolder = Path.Combine(localizedFolder, Path.GetFileName(pSource));
                // Both the folder and the file must exist; a language folder without this file
                // falls through to the neutral path.
                if (File.Exists(localizedFolder))
                {
                    return localizedFolder;
                }
            }
            return pSource;
        }

        /// <summary>
        /// Starts from the two-letter ISO language of the current thread's UI culture and replaces
        /// it with the full culture name only when that name is a key in SupportedLanguageNames.
        /// For example "en-GB" gives "en-GB", "de-AT" gives "de" and "nb-NO" gives "nb", which is
        /// then mapped to "no". A two-letter code is returned even when it is not listed, so
        /// "pt-BR" gives "pt".
        /// </summary>
        public static string GetLanguageCode()
        {
            var lang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            var name = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            if (SupportedLanguageNames.ContainsKey(name))
            {
                lang = name;
            }
            // The lowercased copy is used only for the Norwegian check; when that check does not
            // match, the returned code keeps the casing it came with.
            var langLower = lang.ToLower();
            if (langLower == "nb" || langLower == "nn")
            {
                lang = "no";
            }
            return lang;
        }
    }
}
