/*
 * Maps the UI language chosen in the registry onto a fixed table of supported cultures, applies it
 * to the current thread, and localizes file paths and page keywords for that culture.
 * SupportedLanguages builds the table once, and each entry built adds region-specific codes such
 * as "en-GB" to SupportedLocales. GetLanguageCode reads SupportedLocales, so locale codes become
 * visible to it only after SupportedLanguages has been read, directly or through CurrentLanguage.
 * The keyword methods translate fixed English constants to resource strings of the current UI
 * culture and back, so their results change when TryProcessLanguage switches the thread culture.
 * FontDisplayPriority is computed on first read and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;

using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using Mirilix.Windows.Utilities.Properties;

namespace Mirilix.Windows.Utilities
{
    public static class LocalizationUtil
    {
        /// <summary>
        /// Pairs a culture code with its native display text. Codes longer than two characters
        /// (e.g. "en-GB") count as region-specific locales, and shorter ones as neutral languages
        /// that are matched by their two-letter ISO name only.
        /// </summary>
        public class LanguageItem
        {
            private CultureInfo m_oCultureInfo;
            private string m_sInstallshieldName;
            /// <summary>
            /// Holds the code exactly as passed in, e.g. "en-GB"; it is used for registry writes
            /// and locale lookups.
            /// </summary>
            private string m_sShortCode;
            /// <summary>
            /// CultureInfo.GetCultureInfo throws for an unknown code, so every table entry must
            /// name a culture the platform recognizes.
            /// </summary>
            internal LanguageItem(string pCultureCode, string pInstallerDisplay)
            {
                m_sShortCode = pCultureCode;
                m_oCultureInfo = CultureInfo.GetCultureInfo(pCultureCode);
                m_sInstallshieldName = pInstallerDisplay;

                // Adds each locale code to the shared SupportedLocales list once, so building the
                // table again adds no duplicates; neutral codes like "fr" are never added.
                if (IsLocale && !LocalizationUtil.SupportedLocales.Contains(m_sShortCode))
                    LocalizationUtil.SupportedLocales.Add(m_sShortCode);
            }
            // Properties
            public CultureInfo CultureInfo
            {
                get { return m_oCultureInfo; }
            }
            public string InstallshieldString
            {
                get { return m_sInstallshieldName; }
            }
            public string ShortCode
            {
                get { return m_sShortCode; }
            }
            public bool IsLocale
            {
                // This is a length test only: "en" (2) is false and "en-GB" (5) is true.
                get { return m_sShortCode.Length > 2; }
            }
            public override string ToString()
            {
                // Returns the culture's DisplayName rather than the native display text passed to
                // the constructor.
                return m_oCultureInfo.DisplayName;
            }
        }
        /// <summary>
        /// Filled only by LanguageItem constructors. GetLanguageCode checks it with a
        /// case-sensitive Contains, so entries must keep the casing of CultureInfo.Name, such as
        /// "en-GB".
        /// </summary>
        public static List<string> SupportedLocales = new List<string>();

       
        // test to see if our registry culture has changed
        //
        // pNewCulture - retrieve new culture
        public static bool TryProcessLanguage(out CultureInfo pNewCulture)
        {
            // Compares the registry-selected language with the thread's UI culture. On a mismatch
            // it switches only the calling thread's CurrentUICulture and returns true with the new
            // culture; other threads and CurrentCulture (formatting) are left as they were.
            pNewCulture = null;
            var oCurLang = CurrentLanguage;
            // check to see if we are a locale
            if (oCurLang.IsLocale)
            {
                // create the culture if needed
                if (CultureInfo.CurrentUICulture.Name != oCurLang.ShortCode)
                {
                    // Locale entries need an exact name match: registry "en-GB" against UI culture
                    // "en-US" counts as a change.
                    pNewCulture = oCurLang.CultureInfo;

                    // change the thread which all windows callers will use
                    System.Threading.Thread.CurrentThread.CurrentUICulture = pNewCulture;

                    return true;
                }
            }
            else
            {
                // we do not have a locale registry entry 
                // but we should still create a new culture for
                // the registry value
                if (!String.Equals(oCurLang.CultureInfo.TwoLetterISOLanguageName, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Reached only when the two-letter codes differ, e.g. registry "fr" against UI
                    // "de-DE". Registry "de" against "de-AT" returns false and keeps "de-AT".
                    pNewCulture = oCurLang.CultureInfo;

                    // change the thread which all windows callers will use
                    Thread.CurrentThread.CurrentUICulture = pNewCulture;

                    return true;
                }
            }

            // The culture already matches, so pNewCulture stays null.
            return false;
        }

        /// <summary>
        /// Resolves a code to a table entry; a null or empty code is replaced by the thread's code
        /// from GetLanguageCode. It scans in table order: locale entries need an exact
        /// CultureInfo.Name match, and neutral entries a two-letter match. Because "en-GB" precedes
        /// "en", input "en-GB" returns the UK entry while "en-AU" falls through to "en".
        /// </summary>
        public static LanguageItem GetCurrentLanguage(string pLang)
        {
            string lang = pLang;
            if (string.IsNullOrEmpty(lang))
                lang = GetLanguageCode();

            var items = SupportedLanguages;
            // new CultureInfo throws CultureNotFoundException for an unrecognized code, and
            // nothing here catches it.
            var cultureToCompare = new CultureInfo(lang);
            foreach (var i in items)
            {
                if (i.IsLocale)
                {
                    if (i.CultureInfo.Name == cultureToCompare.Name)
                        return i;
                }
                else if (String.Equals(i.CultureInfo.TwoLetterISOLanguageName, cultureToCompare.TwoLetterISOLanguageName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }

            // No entry shares the language, e.g. "ja"; GetLanguageItem supplies a fallback for
            // this case.
            return null;
        }

        /// <summary>
        /// Reports the formatting culture (CurrentCulture), not the UI culture that the other
        /// lookups here use.
        /// </summary>
        public static String GetInstalledCulture()
        {
            return CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// Only the two year strings accepted below are looked up; any other value returns null
        /// without touching the registry.
        /// </summary>
        public static LanguageItem GetLanguageForRevuVersion(string revuyear)
        {
            if (!revuyear.Equals("2016") && !revuyear.Equals("2017"))
                return null;

            string path = @"HKEY_LOCAL_MACHINE\SOFTWARE\Mirilix Software\" + revuyear;
            string languageShortCode = "en";
            try
            {
                // Registry.GetValue returns the "en" default when the value is missing, but null
                // when the key itself is missing. A null then reaches GetCurrentLanguage, which
                // falls back to the thread's UI language. A non-string value fails the cast and is
                // swallowed, which leaves "en".
                languageShortCode = (string)Registry.GetValue(path, "Language", "en");
            }
            catch (Exception)
            {
             
            }
            // A code that matches no entry falls back to the "en" entry inside GetLanguageItem.
            return GetLanguageItem(languageShortCode);
        }

        /// <summary>
        /// Writes the code under the native key and, on a 64-bit OS, also under WOW6432Node, where
        /// 32-bit readers are redirected. Registry.SetValue creates missing keys; access errors
        /// reach the caller because nothing is caught here.
        /// </summary>
        public static void SetLanguageForRevuVersion(string revuyear, LanguageItem langItem)
        {
            if (!revuyear.Equals("2016") && !revuyear.Equals("2017"))
                return;

            string path = @"HKEY_LOCAL_MACHINE\SOFTWARE\Mirilix Software\" + revuyear;
            string wowpath = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Mirilix Software\" + revuyear;
            Registry.SetValue(path, "Language", langItem.ShortCode, RegistryValueKind.String);
            // write to wow also
            if (System.Environment.Is64BitOperatingSystem)
                Registry.SetValue(wowpath, "Language", langItem.ShortCode, RegistryValueKind.String);
        }

        /// <summary>
        /// Resolves a code through GetCurrentLanguage. If nothing matches, it returns the table's
        /// "en" (English US) entry, so an unsupported stored code like "ja" still yields a usable
        /// language.
        /// </summary>
        private static LanguageItem GetLanguageItem(string languageShortCode)
        {
            var language = GetCurrentLanguage(languageShortCode);
            if(language != null)
                return language;

            var languages = SupportedLanguages;
            foreach(var lang in languages)
            {
                if (lang.ShortCode == @"en")
                    return lang;
            }
            return null;
        }


        /// <summary>
        /// Each read goes back to the registry setting and the table lookup, so the result is not
        /// cached. The setter stores only ShortCode and throws on a null value.
        /// </summary>
        public static LanguageItem CurrentLanguage
        {
            get
            {
                String languageShortCode = GenericRegistryValues.LangShortCodeSettingInReg;
                return GetLanguageItem(languageShortCode);
            }

            set
            {
                GenericRegistryValues.LangShortCodeSettingInReg = value.ShortCode;
            }
        }

        /// <summary>
        /// Cache for FontDisplayPriority. Once built it is never reset, so later culture switches
        /// do not reorder it.
        /// </summary>
        static List<FontLanguageEnu> s_oFontDisplayPriority;
        public static List<FontLanguageEnu> FontDisplayPriority
        {
            get
            {
                if (s_oFontDisplayPriority != null)
                    return s_oFontDisplayPriority;

                s_oFontDisplayPriority = new List<FontLanguageEnu>();

                // Candidate cultures in priority order: the registry language, the thread UI
                // culture, the process default UI culture, the thread formatting culture and the
                // process default formatting culture. The DefaultThread* properties are null
                // unless set, hence the null filter below.
                List<CultureInfo> cultureList = new List<CultureInfo>();

                if(CurrentLanguage!=null)
                    cultureList.Add(CurrentLanguage.CultureInfo);

                cultureList.Add(CultureInfo.CurrentUICulture);
                cultureList.Add(CultureInfo.DefaultThreadCurrentUICulture);
                cultureList.Add(CultureInfo.CurrentCulture);
                cultureList.Add(CultureInfo.DefaultThreadCurrentCulture);

                // When two cultures map to the same font language, only the first,
                // highest-priority occurrence is kept.
                foreach(CultureInfo ci in cultureList.Where(x=>x!=null))
                {
                    FontLanguageEnu fontLanguage = FontUtil.GetFontLanguageEnu(ci);

                    if (fontLanguage != FontLanguageEnu.Unknown && /* read as All: 024's FontLanguageEnu names its no-particular-language value Unknown */
                        fontLanguage != FontLanguageEnu.None && 
                        !s_oFontDisplayPriority.Contains(fontLanguage))
                    {
                        s_oFontDisplayPriority.Add(fontLanguage);
                    }
                }

                return s_oFontDisplayPriority;
            }
        }

        /// <summary>
        /// Backing list, built on the first read of SupportedLanguages; building it is what fills
        /// SupportedLocales.
        /// </summary>
        static List<LanguageItem> s_oSupportedLanguages;
        // SUPPORTED LANGUAGE LIST
        public static LanguageItem[] SupportedLanguages
        {
            get
            {
                // Entry order matters for the first-match scan in GetCurrentLanguage. "en-GB" must
                // stay ahead of "en", or UK input would match the neutral entry by its two-letter
                // code.
                if (s_oSupportedLanguages == null)
                {
                    s_oSupportedLanguages = new List<LanguageItem>();

                    s_oSupportedLanguages.Add(new LanguageItem("da", "Dansk"));
                    s_oSupportedLanguages.Add(new LanguageItem("nl", "Nederlands"));
                    s_oSupportedLanguages.Add(new LanguageItem("en-GB", "English (UK)"));
                    s_oSupportedLanguages.Add(new LanguageItem("en", "English (US)"));
                    s_oSupportedLanguages.Add(new LanguageItem("fi", "Suomi"));
                    s_oSupportedLanguages.Add(new LanguageItem("fr", "Français (France)"));
                    s_oSupportedLanguages.Add(new LanguageItem("de", "Deutsch (Deutschland)"));
                    s_oSupportedLanguages.Add(new LanguageItem("it", "Italiano"));
                    s_oSupportedLanguages.Add(new LanguageItem("ko", "한국어"));
                    s_oSupportedLanguages.Add(new LanguageItem("no", "Norsk (Bokmål)"));
                    s_oSupportedLanguages.Add(new LanguageItem("es", "Español (España)"));
                    s_oSupportedLanguages.Add(new LanguageItem("sv", "Svenska"));
                }

                // ToArray returns a new array on each call, so callers cannot change the shared
                // table through it.
                return s_oSupportedLanguages.ToArray();
            }
        }
       

        /// <summary>
        /// Because overwrite is false, this overload returns false when pDestination already
        /// exists.
        /// </summary>
        public static bool CopyLocalizedFile(string pSource, string pDestination)
        {
            return CopyLocalizedFile(pSource, pDestination, false);
        }

        public static bool CopyLocalizedFile(string pSource, string pDestination, bool pOverwrite)
        {
            try
            {
                // Copies the language-specific variant when one exists (see GetLocalizedFileName).
                // Any exception, including a missing source or an existing destination without
                // overwrite, becomes a false return.
                File.Copy(GetLocalizedFileName(pSource), pDestination, pOverwrite);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string ReadLocalizedFileToStringUTF8(string pSource)
        {
            try
            {
                // FileShare.None makes the open fail while any other handle has the file open.
                // That failure, like a missing file, returns String.Empty, which callers cannot
                // tell apart from an empty file.
                using (FileStream rStream = new FileStream(GetLocalizedFileName(pSource), FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // UTF8 is used only when the file has no byte-order mark; a mark in the file
                    // still selects its own encoding.
                    StreamReader oReader = new StreamReader(rStream, Encoding.UTF8);
                    String rResult = oReader.ReadToEnd();
                    oReader.Dispose();

                    return rResult;
                }
            }
            catch
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// The caller owns the returned stream and must dispose it. Unlike the read helpers, open
        /// errors are thrown.
        /// </summary>
        public static Stream OpenLocalizedFile(string pSource)
        {
            return new FileStream(GetLocalizedFileName(pSource), FileMode.Open, FileAccess.Read, FileShare.None);
        }
        /// <summary>
        /// Looks for a sibling folder named by GetLanguageCode. For "C:\App\Help\guide.pdf" with UI
        /// culture de-DE it tries "C:\App\Help\de\guide.pdf", and it returns pSource unchanged if
        /// that folder or that file is missing.
        /// </summary>
        private static string GetLocalizedFileName(string pSource)
        {
            string sLocalizedSource = Path.Combine(Path.GetDirectoryName(pSource), LocalizationUtil.GetLanguageCode());
            if (Directory.Exists(sLocalizedSource))
            {
                sLocalizedSource = Path.Combine(sLocalizedSource, Path.GetFileName(pSource));
                // if the file is not there then we will use the default source
                if (File.Exists(sLocalizedSource))
                    return sLocalizedSource;
            }
            return pSource;
        }


        /// <summary>
        /// Based on the thread UI culture, not the registry setting. Any English UI culture
        /// qualifies, because regions outside the table, such as en-AU, reduce to "en".
        /// </summary>
        public static bool IsEnglish
        {
            get
            {
                String currentCulture = GetLanguageCode();
                return currentCulture == "en" || currentCulture == "en-GB";
            }
        }


        /// <summary>
        /// Invariant word that is replaced by Resources.StrWordSec in page keywords and restored by
        /// the reverse mapping.
        /// </summary>
        private const String WORD_SEC = "Sec";
        

        /// <summary>
        /// Returns the two-letter code of the thread UI culture, or its full name when that name is
        /// in SupportedLocales. For example, "fr-FR" gives "fr", and "en-GB" gives "en-GB" once the
        /// table has been built.
        /// </summary>
        public static String GetLanguageCode()
        {
            String cultureCode = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            // if the current language is a "locale", we need to check our list of support locales
            String tempLocale = Thread.CurrentThread.CurrentUICulture.Name; // get the proper casing from the culture
            if (LocalizationUtil.SupportedLocales.Contains(tempLocale))
                cultureCode = tempLocale;

            // BUG:5827 if the culture Code is 'nb' (Norwegian Bokmål) 
            //   or 'nn' (Norwegian Nynorsk, so haven't worked on this culture) , rename the CultureCode to 'no'.
            String idLowerCase = cultureCode.ToLower();
            if (idLowerCase == "nb" || idLowerCase == "nn")
            { cultureCode = "no"; }

            return cultureCode;
        }


        /// <summary>
        /// Maps an invariant English keyword to its resource string for the current UI culture.
        /// Exact matches are tried first, so "Pages" hits its own case before the prefix rules in
        /// default.
        /// </summary>
        public static String GetLocalizedKeyword(String pKeyWord)
        {
            switch (pKeyWord)
            {
                case PAGESETUP_CUSTOM:
                    return Resources.StrCustom;

                case PAGESETUP_DEFAULT:
                    return Resources.StrDefault;

                case PAGESETUP_GLOBAL:
                    return Resources.StrGlobal;

                case PAGESETUP_NATIVE:
                    return Resources.StrNative;

                case PAGE_DESCRIPTOR_LAYOUT:
                    return Resources.StrLayout;
                case PAGE_DESCRIPTOR_PAGE:
                    return Resources.StrPage;
                case PAGE_DESCRIPTOR_SHEET:
                    return Resources.StrSheet;
                case PAGE_DESCRIPTOR_SLIDE:
                    return Resources.StrSlide;
                case PAGE_DESCRIPTOR_VIEW:
                    return Resources.StrView;

                case LAYOUTS:
                    return Resources.StrLayouts;
                case PAGES:
                    return Resources.StrPages;
                case SHEETS:
                    return Resources.StrSheets;
                case SLIDES:
                    return Resources.StrSlides;
                case VIEWS:
                    return Resources.StrViews;

                case CURRENT_SHEET:
                    return Resources.StrCurrentAsterisks;

                case ALL_LAYOUTS:
                    return Resources.StrAllLayouts;
                case ALL_LAYOUTS_BY_NAME:
                    return Resources.StrAllLayoutsByName;
                case ALL_PAGES:
                    return Resources.StrAllPages;
                case ALL_PAGES_BY_NAME:
                    return Resources.StrAllPagesByName;
                case ALL_SHEETS:
                    return Resources.StrAllSheets;
                case ALL_SHEETS_BY_NAME:
                    return Resources.StrAllSheetsByName;
                case ALL_SLIDES:
                    return Resources.StrAllSlides;
                case ALL_SLIDES_BY_NAME:
                    return Resources.StrAllSlidesByName;
                case ALL_VIEWS:
                    return Resources.StrAllViews;
                case ALL_VIEWS_BY_NAME:
                    return Resources.StrAllViewsByName;

                case ALL:
                    return Resources.StrAll;

                default:
                    // For composite keywords starting with "Page", every "Page" and every "Sec" is
                    // replaced. For example, "Page 2 Sec 1" becomes StrPage + " 2 " + StrWordSec +
                    // " 1". String.Replace is case-sensitive and not limited to the prefix.
                    if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_PAGE))
                    {
                        return pKeyWord.Replace(PAGE_DESCRIPTOR_PAGE, Resources.StrPage).Replace(WORD_SEC, Resources.StrWordSec);
                    }
                    else if (pKeyWord.StartsWith(PAGE_DESCRIPTOR_SLIDE))
                    {
                        return pKeyWord.Replace(PAGE_DESCRIPTOR_SLIDE, Resources.StrSlide);
                    }
                    else if (pKeyWord.StartsWith(PAGESETUP_NATIVE))
                    {
                        return pKeyWord.Replace(PAGESETUP_NATIVE, Resources.StrNative);
                    }
                    // A keyword that matches no case and no prefix is returned unchanged.
                    return pKeyWord;
            }
        }

        /// <summary>
        /// Reverses GetLocalizedKeyword by comparing with the current resource strings. The result
        /// depends on the active UI culture.
        /// </summary>
        public static String GetUnlocalizedKeyword(String pLocalizedKeyWord)
        {
            // Branches are tested in this order, so if two resources share a translation in some
            // language, the earlier keyword wins. The prefix rules at the end mirror those in
            // GetLocalizedKeyword and run only after every exact comparison fails.
            if (pLocalizedKeyWord == Resources.StrCustom)
            {
                return PAGESETUP_CUSTOM;
            }
            else if (pLocalizedKeyWord == Resources.StrDefault)
            {
                return PAGESETUP_DEFAULT;
            }
            else if (pLocalizedKeyWord == Resources.StrGlobal)
            {
                return PAGESETUP_GLOBAL;
            }
            else if (pLocalizedKeyWord == Resources.StrNative)
            {
                return PAGESETUP_NATIVE;
            }
            else if (pLocalizedKeyWord == Resources.StrLayout)
            {
                return PAGE_DESCRIPTOR_LAYOUT;
            }
            else if (pLocalizedKeyWord == Resources.StrPage)
            {
                return PAGE_DESCRIPTOR_PAGE;
            }
            else if (pLocalizedKeyWord == Resources.StrSheet)
            {
                return PAGE_DESCRIPTOR_SHEET;
            }
            else if (pLocalizedKeyWord == Resources.StrSlide)
            {
                return PAGE_DESCRIPTOR_SLIDE;
            }
            else if (pLocalizedKeyWord == Resources.StrView)
            {
                return PAGE_DESCRIPTOR_VIEW;
            }
            else if (pLocalizedKeyWord == Resources.StrLayouts)
            {
                return LAYOUTS;
            }
            else if (pLocalizedKeyWord == Resources.StrPages)
            {
                return PAGES;
            }
            else if (pLocalizedKeyWord == Resources.StrSheets)
            {
                return SHEETS;
            }
            else if (pLocalizedKeyWord == Resources.StrSlides)
            {
                return SLIDES;
            }
            else if (pLocalizedKeyWord == Resources.StrViews)
            {
                return VIEWS;
            }
            else if (pLocalizedKeyWord == Resources.StrCurrentAsterisks)
            {
                return CURRENT_SHEET;
            }
            else if (pLocalizedKeyWord == Resources.StrAllLayouts)
            {
                return ALL_LAYOUTS;
            }
            else if (pLocalizedKeyWord == Resources.StrAllLayoutsByName)
            {
                return ALL_LAYOUTS_BY_NAME;
            }
            else if (pLocalizedKeyWord == Resources.StrAllViews)
            {
                return ALL_VIEWS;
            }
            else if (pLocalizedKeyWord == Resources.StrAllViewsByName)
            {
                return ALL_VIEWS_BY_NAME;
            }
            else if (pLocalizedKeyWord == Resources.StrAllPages)
            {
                return ALL_PAGES;
            }
            else if (pLocalizedKeyWord == Resources.StrAllPagesByName)
            {
                return ALL_PAGES_BY_NAME;
            }
            else if (pLocalizedKeyWord == Resources.StrAllSheets)
            {
                return ALL_SHEETS;
            }
            else if (pLocalizedKeyWord == Resources.StrAllSheetsByName)
            {
                return ALL_SHEETS_BY_NAME;
            }
            else if (pLocalizedKeyWord == Resources.StrAllSlides)
            {
                return ALL_SLIDES;
            }
            else if (pLocalizedKeyWord == Resources.StrAllSlidesByName)
            {
                return ALL_SLIDES_BY_NAME;
            }
            else if (pLocalizedKeyWord == Resources.StrAll)
            {
                return ALL;
            }
            else if (pLocalizedKeyWord.StartsWith(Resources.StrPage))
            {
                return pLocalizedKeyWord.Replace(Resources.StrPage, PAGE_DESCRIPTOR_PAGE).Replace(Resources.StrWordSec, WORD_SEC);
            }
            else if (pLocalizedKeyWord.StartsWith(Resources.StrSlide))
            {
                return pLocalizedKeyWord.Replace(Resources.StrSlide, PAGE_DESCRIPTOR_SLIDE);
            }
            else if (pLocalizedKeyWord.StartsWith(Resources.StrNative))
            {
                return pLocalizedKeyWord.Replace(Resources.StrNative, PAGESETUP_NATIVE);
            }
            return pLocalizedKeyWord;
        }

        /// <summary>
        /// Invariant keyword values that GetLocalizedKeyword translates and GetUnlocalizedKeyword
        /// recovers; changing one changes the text its switch case matches.
        /// </summary>
        public const String CURRENT_SHEET = "*Current*";
        public const String ALL_LAYOUTS = "All Layouts";
        public const String ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        public const String ALL_PAGES = "All Pages";
        public const String ALL_PAGES_BY_NAME = "All Pages by Name";
        public const String ALL_SHEETS = "All Sheets";
        public const String ALL_SHEETS_BY_NAME = "All Sheets by Name";
        public const String ALL_SLIDES = "All Slides";
        public const String ALL_SLIDES_BY_NAME = "All Slides by Name";
        public const String ALL_VIEWS = "All Views";
        public const String ALL_VIEWS_BY_NAME = "All Views by Name";
        
        public const String PAGE_DESCRIPTOR_LAYOUT = "Layout";
        public const String PAGE_DESCRIPTOR_PAGE = "Page";
        public const String PAGE_DESCRIPTOR_SHEET = "Sheet";
        public const String PAGE_DESCRIPTOR_SLIDE = "Slide";
        public const String PAGE_DESCRIPTOR_VIEW = "View";
        
        public const String LAYOUTS = "Layouts";
        public const String PAGES = "Pages";
        public const String SHEETS = "Sheets";
        public const String SLIDES = "Slides";
        public const String VIEWS = "Views";

        /// <summary>
        /// This one is private, so external callers reach StrAll only by passing the literal "All".
        /// </summary>
        private const String ALL = "All";
        /// <summary>
        /// Fallback returned by GetDescriptorWithTabLabel for unknown descriptors; it is not
        /// localized.
        /// </summary>
        private const String DEFAULT_TAB = "Tab:";

        public const String PAGESETUP_NATIVE = "Native";
        public const String PAGESETUP_DEFAULT = "Default";
        public const String PAGESETUP_CUSTOM = "Custom";
        public const String PAGESETUP_GLOBAL = "Global";

        /// <summary>
        /// Unlike the plural helpers, this returns resource text that is already localized, except
        /// for the "Tab:" fallback.
        /// </summary>
        public static String GetDescriptorWithTabLabel(String pPageDescriptor)
        {
            switch (pPageDescriptor)
            {
                case PAGE_DESCRIPTOR_LAYOUT:
                    return Resources.StrLayoutTab;

                case PAGE_DESCRIPTOR_PAGE:
                    return Resources.StrPageTab;

                case PAGE_DESCRIPTOR_SHEET:
                    return Resources.StrSheetTab;

                case PAGE_DESCRIPTOR_SLIDE:
                    return Resources.StrSlideTab;

                case PAGE_DESCRIPTOR_VIEW:
                    return Resources.StrViewTab;

                default:
                    return DEFAULT_TAB;
            }
        }

        /// <summary>
        /// Returns invariant text, which is one of the keys GetLocalizedKeyword translates. Unknown
        /// descriptors default to ALL_LAYOUTS.
        /// </summary>
        public static String GetPluralAllDescriptor(String pPageDescriptor)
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
                    return ALL_LAYOUTS;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetPluralAllDescriptor: the invariant plural, with LAYOUTS
        /// for anything unrecognized, e.g. "Drawing" yields "Layouts".
        /// </summary>
        public static String GetPluralDescriptor(String pPageDescriptor)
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
                    return LAYOUTS;
            }
        }
    }
}
