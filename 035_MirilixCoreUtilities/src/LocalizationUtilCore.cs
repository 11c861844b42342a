/*
 * Builds, once in the static constructor, two fixed tables keyed by language code: display names,
 * and LanguageItem objects made from those names. LocalizationUtil reads both to resolve stored
 * codes and the thread's UI culture name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using IO = System.IO;


namespace Mirilix.Core.Utilities
{
    public static class LocalizationUtilCore
    {

        public static ImmutableDictionary<String, String> SupportedLanguageNames { get; }
        public static ImmutableDictionary<String, LanguageItem> SupportedLanguages { get; }

        static LocalizationUtilCore()
        {
            // SupportedLanguages is built by iterating SupportedLanguageNames, so this assignment
            // must come first or the loop would read null.
            SupportedLanguageNames = CreateSupportedLanguageNames();
            SupportedLanguages = CreateSupportedLanguage();
        }

        private static ImmutableDictionary<String, String> CreateSupportedLanguageNames()
        {
            return new Dictionary<string, string>( StringComparer.InvariantCultureIgnoreCase )
            {
                { "da", "Dansk" },
                { "nl", "Nederlands" },
                { "en-GB", "English (UK)" },
                { "en", "English (US)" },
                { "fi", "Suomi" },
                { "fr", "Français (France)" },
                { "de", "Deutsch (Deutschland)" },
                { "it", "Italiano" },
                { "ja", "日本語" },
                { "ko", "한국어" },
                { "no", "Norsk (Bokmål)" },
                { "es", "Español (España)" },
                { "sv", "Svenska" }
            }.ToImmutableDictionary();
        }

        private static ImmutableDictionary<string, LanguageItem> CreateSupportedLanguage()
        {
            var dict = new Dictionary<string, LanguageItem>(StringComparer.InvariantCultureIgnoreCase);

            foreach ( var pair in SupportedLanguageNames )
            {
                // LanguageItem passes each key to CultureInfo.GetCultureInfo, so a key the runtime
                // does not recognize makes the static constructor throw.
                dict.Add( pair.Key, new LanguageItem( pair.Key, pair.Value ) );
            }

            return dict.ToImmutableDictionary();
        }
    }
}
