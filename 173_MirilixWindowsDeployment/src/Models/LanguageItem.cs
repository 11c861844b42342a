/*
 * Wraps a language identifier for display in a selection list and turns it into a localized name
 * through ToString. The identifier is fixed at construction.
 */
using Mirilix.Core.Utilities;
using Mirilix.Windows.Deployment.Localization.Properties;

namespace Mirilix.Windows.Deployment.Models
{
    public class LanguageItem
    {
        public LanguageItem(LanguageID lanaguage)
        {
            Value = lanaguage;
        }

        public LanguageID Value { get; }

        public override string ToString()
        {
            // Thirteen named languages map to their resource strings by exact enum value.
            switch (Value)
            {
                case LanguageID.Danish: return Resources.StrDanish;
                case LanguageID.Dutch: return Resources.StrDutch;
                case LanguageID.English: return Resources.StrEnglish;
                case LanguageID.EnglishGB: return Resources.StrEnglishGB;
                case LanguageID.Finnish: return Resources.StrFinnish;
                case LanguageID.French: return Resources.StrFrench;
                case LanguageID.German: return Resources.StrGerman;
                case LanguageID.Italian: return Resources.StrItalian;
                case LanguageID.Japanese: return Resources.StrJapanese;
                case LanguageID.Korean: return Resources.StrKorean;
                case LanguageID.Norwegian: return Resources.StrNorwegian;
                case LanguageID.Spanish: return Resources.StrSpanish;
                case LanguageID.Swedish: return Resources.StrSwedish;
            }

            // Any value without a case, including default(LanguageID) used as the first
            // DeploymentModel.Languages entry, shows the operating-system label.
            return Resources.StrOperatingSystem;
        }
    }
}
