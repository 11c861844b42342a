/*
 * Flattens up to four timePattern children into the short, medium, long and full time-pattern
 * keys. Each child's NameFormat chooses its key. TimePatternsAll returns the live child
 * collection, unlike the list copies elsewhere, and the indexed properties return null for missing
 * positions.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("timePatterns")]
    class TimePatterns : LocaleSetElement
    {
        public TimePatterns(LocaleSetElement parent) : base(parent) { }
        public TimePatterns() : this(null) { }

        [XFAXMLChild("timePattern")]
        Children<TimePattern> timePatterns = new Children<TimePattern>();
        /// <summary>
        /// Returns the child collection itself, not a copy.
        /// </summary>
        public Children<TimePattern> TimePatternsAll { get { return timePatterns; } }
        /// <summary>
        /// Null when there is no child at position zero; TimePattern1 to TimePattern3 follow the
        /// same rule for their positions.
        /// </summary>
        public TimePattern TimePattern0
        {
            get
            {
                if (timePatterns == null)
                    return null;
                else
                    return timePatterns.Count >= 1 ? timePatterns[0] : null;
            }
        }
        public TimePattern TimePattern1
        {
            get
            {
                if (timePatterns == null)
                    return null;
                else
                    return timePatterns.Count >= 2 ? timePatterns[1] : null;
            }
        }
        public TimePattern TimePattern2
        {
            get
            {
                if (timePatterns == null)
                    return null;
                else
                    return timePatterns.Count >= 3 ? timePatterns[2] : null;
            }
        }
        public TimePattern TimePattern3
        {
            get
            {
                if (timePatterns == null)
                    return null;
                else
                    return timePatterns.Count >= 4 ? timePatterns[3] : null;
            }
        }
        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = timePatterns.Count;
            // Clamped to four, one per time-pattern key; a fifth child is never read.
            if (count > 4)
                count = 4;

            for(int x = 0; x < count; x++)
            {
                // Two children with the same NameFormat map to the same key, and the second Add
                // throws ArgumentException.
                if(timePatterns[x].NameFormat == NameFormat.Short)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_SHORT, (string)timePatterns[x].Content);
                }
                else if (timePatterns[x].NameFormat == NameFormat.Med)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_MED, (string)timePatterns[x].Content);
                }
                else if (timePatterns[x].NameFormat == NameFormat.Long)
                {
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_LONG, (string)timePatterns[x].Content);
                }
                else //full
                {
                    // Any NameFormat other than Short, Med or Long is written as the full pattern.
                    pLocaleDict.Add(LocaleInfo.KEY_TIMEPATTERN_FULL, (string)timePatterns[x].Content);
                }
            }
        }
    }
}
