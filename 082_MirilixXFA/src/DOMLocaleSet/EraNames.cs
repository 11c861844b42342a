/*
 * Flattens up to two era children into the two era keys, in document order. Eras returns a fresh
 * list copy of the children.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("eraNames")]
    class EraNames : LocaleSetElement
    {
        public EraNames(LocaleSetElement parent) : base(parent) { }
        public EraNames() : this(null) { }
        [XFAXMLChild("era")]
        Children<Era> eras = new Children<Era>();
        public IReadOnlyList<Era> Eras
        {
            get
            {
                List<Era> era_list = new List<Era>();
                foreach(var era in this.eras)
                {
                    era_list.Add(era);
                }

                return era_list;
            }
        }

        /// <summary>
        /// Position decides the key: the first era goes to the BC key and the second to the AD key.
        /// With a single era child, only the BC key is written.
        /// </summary>
        string[] _eraKeys = { LocaleInfo.KEY_ERA_BC,
                                LocaleInfo.KEY_ERA_AD };

        public override void AddToLocaleDict(Dictionary<string, string> pLocaleDict)
        {
            int count = eras.Count;

            // A third or later era child is ignored, because only two keys exist.
            if (count > 2)
                count = 2;

            for(int x = 0; x < count; x++)
            {
                pLocaleDict.Add(_eraKeys[x], eras[x].Content.ToString());
            }
        }
    }
}
