// 110's Field.cs passes (pattern, locale, locale map, field type), 159's and 102's BuiltinFunctions and 082's
// PictureClause pass the pattern alone. The pattern alone is read with the en_US defaults of LocaleInfo (an empty
// locale map, so OutputFormatter.translationHelper falls back to them) and with no category, so the general
// pictureClause parser picks the form.
using System.Collections.Generic;

namespace Mirilix.Core.XFA.PictureClause
{
    public partial class PictureClauseParser
    {
        public PictureClauseParser(string pictureClauseText, string defaultLocale, Dictionary<string, Dictionary<string, string>> useLocaleMap, string defaultCategory)
        {
            this.pictureClauseText = pictureClauseText;
            this.defaultLocale = defaultLocale;
            this.useLocaleMap = useLocaleMap;
            this.defaultCategory = defaultCategory;
        }

        public PictureClauseParser(string pictureClauseText)
            : this(pictureClauseText, "en_US", new Dictionary<string, Dictionary<string, string>>(), null)
        {
        }
    }
}
