/*
 * Flattens up to two meridiem children into the AM and PM keys, in document order. Meridiems
 * returns a fresh list copy of the children.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("meridiemNames")]
    class MeridiemNames : LocaleSetElement
    {
        public MeridiemNames(LocaleSetElement parent) : base(parent) { }
        public MeridiemNames() : this(null) { }

        [XFAXMLChild("meridiem")]
        Children<Meridiem> meridiems = new Children<Meridiem>();
        public IReadOnlyList<Meridiem> Meridiems
        {
            get
            {
                List<Meridiem> meridiem_list = new List<Meridiem>();
                foreach(var meridiem in meridiems)
                {
                    meridiem_list.Add(meridiem);
                }

                return meridiem_list;
            }
        }

        /// <summary>
        /// The first meridiem child maps to the AM key and the second to the PM key. With one
        /// child, only the AM key is written.
        /// </summary>
        string[] _meridiemKeys = { LocaleInfo.KEY_MERIDIEM_AM,
                                    LocaleInfo.KEY_MERIDIEM_PM };

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = meridiems.Count;

            // Any meridiem child after the second is dropped.
            if (count > 2)
                count = 2;

            for(int x = 0; x < count; x++)
            {
                // Dictionary.Add throws ArgumentException if the key is already in the dictionary.
                pLocaleDict.Add(_meridiemKeys[x], meridiems[x].Content.ToString());
            }
        }
    }
}
