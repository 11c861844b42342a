/*
 * Pairs a language code with its display name and a CultureInfo built from that code; null for
 * either string throws ArgumentNullException.
 */
using System;
using System.Globalization;

namespace Mirilix.Core.Utilities
{
    public class LanguageItem
    {
        internal LanguageItem(string shortCode, string name)
        {
            ShortCode = shortCode ?? throw new ArgumentNullException(nameof(shortCode));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            CultureInfo = CultureInfo.GetCultureInfo(shortCode);
        }

        public string Name { get; }
        public string ShortCode { get; }

        public CultureInfo CultureInfo { get; }

        /// <summary>
        /// True for codes longer than two characters, such as "en-GB"; "en" gives false.
        /// </summary>
        public bool IsLocale => ShortCode.Length > 2;

        public override string ToString()
        {
            return CultureInfo.DisplayName;
        }
    }
}
