/*
 * Flattens up to three numberPattern children into the currency, percent and numeric pattern keys.
 * Unlike days or months, the key comes from each child's name format, not its position. The
 * indexed properties expose the first three children, returning null when a position is missing.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("numberPatterns")]
    class NumberPatterns : LocaleSetElement
    {
        public NumberPatterns(LocaleSetElement parent) : base(parent) { }
        public NumberPatterns() : this(null) { }

        [XFAXMLChild("numberPattern")]
        Children<NumberPattern> numberPatterns = new Children<NumberPattern>();
        /// <summary>
        /// Copies the children into a new list on each read.
        /// </summary>
        public IReadOnlyList<NumberPattern> NumberPatternsAll
        {
            get
            {
                List<NumberPattern> np_list = new List<NumberPattern>();
                foreach(var np in numberPatterns)
                {
                    np_list.Add(np);
                }

                return np_list;
            }
        }

        /// <summary>
        /// Returns null when there are fewer than one child; the same pattern holds for the other
        /// indexed properties. With two children, NumberPattern2 is null.
        /// </summary>
        public NumberPattern NumberPattern0
        {
            get
            {
                if (numberPatterns == null)
                    return null;
                else
                    return numberPatterns.Count >= 1 ? numberPatterns[0] : null;
            }
        }
        public NumberPattern NumberPattern1
        {
            get
            {
                if (numberPatterns == null)
                    return null;
                else
                    return numberPatterns.Count >= 2 ? numberPatterns[1] : null;
            }
        }
        public NumberPattern NumberPattern2
        {
            get
            {
                if (numberPatterns == null)
                    return null;
                else
                    return numberPatterns.Count >= 3 ? numberPatterns[2] : null;
            }
        }

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = numberPatterns.Count;

            // Only the first three children are examined; a fourth is ignored even if its name
            // format is not used by any earlier child.
            if (count > 3)
                count = 3;

            for (int x = 0; x < count; x++)
            {
                // Two children with the same name format map to the same key, and the second Add
                // throws ArgumentException, so each format may appear at most once among the first
                // three.
                if (numberPatterns[x].NumberNameFormat == NumberNameFormat.Currency)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUMPATTERN_CURRENCY, (string)numberPatterns[x].Content);
                }
                else if (numberPatterns[x].NumberNameFormat == NumberNameFormat.Percent)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_NUMPATTERN_PERCENT, (string)numberPatterns[x].Content);
                }
                else //numeric
                {
                    // Any name format other than Currency or Percent falls through to the numeric
                    // key.
                    pLocaleDict.Add(LocaleInfo.KEY_NUMPATTERN_NUMERIC, (string)numberPatterns[x].Content);
                }
            }
        }
    }
}
