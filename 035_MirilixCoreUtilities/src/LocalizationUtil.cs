/*
 * Picks the UI language from a stored short code, applies it to the current thread and reports the
 * active language in several forms. CurrentLanguage resolves the stored code against
 * LocalizationUtilCore's supported table, falling back to "en"; TryProcessLanguage switches the
 * thread's UI culture only when it differs. GetLanguageCode, IsEnglish and GetCurrentUiLanguageTag
 * read the thread's UI culture back, and both GetLocalePath overloads prefer a subfolder named
 * after the current short code.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using IO=System.IO;


namespace Mirilix.Core.Utilities
{
    public static class LocalizationUtil
    {
        public const string LANGUAGE_TAG_REGEX = "^[a-z]{2}-[A-Z]{2}$";


        public static Boolean TryProcessLanguage( out CultureInfo pNewCulture )
        {
            pNewCulture = null;

            var item = CurrentLanguage;

            // A locale code such as "en-GB" must match the UI culture name exactly, while a plain
            // code only needs the same two-letter language, so "fr" against a current "fr-CA"
            // returns false and changes nothing.
            if ( item.IsLocale )
            {
                if ( CultureInfo.CurrentUICulture.Name != item.ShortCode )
                {
                    pNewCulture = item.CultureInfo;
                    // Only the calling thread's UI culture changes; the caller receives the new
                    // culture through the out parameter to apply it elsewhere.
                    Thread.CurrentThread.CurrentUICulture = pNewCulture;
                    return true;
                }
            }
            else if ( 0 != String.Compare( item.CultureInfo.TwoLetterISOLanguageName,
                                           CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
                                           StringComparison.CurrentCultureIgnoreCase ) )
            {
                pNewCulture = item.CultureInfo;
                Thread.CurrentThread.CurrentUICulture = pNewCulture;
                return true;
            }
            return false;
        }

        public static LanguageItem CurrentLanguage
        {
            get
            {
                var shortcode = GenericRegistryValues.LangShortCodeSettingInReg;
                LanguageItem item;
                // A missing or unsupported stored code falls back to the "en" entry of the
                // supported table.
                if ( shortcode != null && LocalizationUtilCore.SupportedLanguages.TryGetValue( shortcode, out item ) )
                {
                    return item;
                }

                return LocalizationUtilCore.SupportedLanguages["en"];
            }
        }

        public static Boolean IsEnglish
        {
            get
            {
                String code = GetLanguageCode();
                return ( code == "en" || code == "en-GB" );
            }
        }

        public static String GetLanguageCode()
        {
            // For "en-US" this stays "en" because only "en-GB" is a supported full name, so
            // IsEnglish is true for both.
            String langCode = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            var name = Thread.CurrentThread.CurrentUICulture.Name;
            
            // TwoLetterISOLanguageName cuts out the official locale name but there are a few the UI
            // does support including en-GB for example
            if ( LocalizationUtilCore.SupportedLanguageNames.ContainsKey( name ) )
            {
                langCode = name;
            }

            string twoLetter = langCode.ToLower();
            // Norwegian "nb" and "nn" are both reported as the table's "no" key.
            if ( twoLetter == "nb" || twoLetter == "nn" )
            {
                langCode = "no";
            }

            return langCode;
        }

        public static string GetCurrentUiLanguageTag()
        {
            CultureInfo uiCultureInfo = Thread.CurrentThread.CurrentUICulture;
            var langRegex = new Regex( LocalizationUtil.LANGUAGE_TAG_REGEX );

            try
            {
                // Names already shaped like "de-DE" are returned unchanged; neutral names such as
                // "de" go on to the region lookup.
                if ( langRegex.IsMatch( uiCultureInfo.Name ) )
                {
                    return uiCultureInfo.Name;
                }

                // Reads the culture's non-public Region property by reflection; if it is absent,
                // not a RegionInfo, or the built tag fails the pattern, or reflection throws, the
                // plain culture name is returned.
                var properties = uiCultureInfo.GetType().GetProperty( "Region", BindingFlags.Instance | BindingFlags.NonPublic );
                RegionInfo regionInfo;
                if ( properties != null )
                {
                    var regionInfoProperty = properties.GetValue( uiCultureInfo );
                    regionInfo = regionInfoProperty as RegionInfo;
                    if ( regionInfo != null )
                    {
                        var tag = uiCultureInfo.TwoLetterISOLanguageName + "-" + regionInfo.Name;
                        if ( langRegex.IsMatch( tag ) )
                        {
                            return tag;
                        }
                    }
                }

                return uiCultureInfo.Name;
            }
            catch
            {
                return uiCultureInfo.Name;
            }
        }


        public static string GetLocalePath( string directory )
        {
            // With short code "fr", "Help" becomes "Help\fr" only when that folder exists;
            // otherwise the base directory is returned.
            var path = System.IO.Path.Combine( directory, CurrentLanguage.ShortCode );
            if ( !System.IO.Directory.Exists( path ) )
            {
                return directory;
            }

            return path;
        }

        public static string GetLocalePath( string directory, string fileName )
        {
            // Same fallback per file: the localized copy is used only if present, else the file
            // directly under the base directory.
            var filePathInLocDir = System.IO.Path.Combine( directory, CurrentLanguage.ShortCode, fileName );
            if ( !System.IO.File.Exists( filePathInLocDir ) )
            {
                return System.IO.Path.Combine( directory, fileName );
            }

            return filePathInLocDir;
        }
    }
}
