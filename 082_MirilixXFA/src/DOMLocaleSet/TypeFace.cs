/*
 * Node for one typeface entry, with a Name that falls back to a fixed literal when u is blank.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("typeface")]
    class TypeFace : LocaleSetElement
    {
        public TypeFace(LocaleSetElement parent) : base(parent) { }
        public TypeFace() : this(null) { }
        /// <summary>
        /// When u is null, empty or whitespace, the literal "typefacename" is returned instead of
        /// u.
        /// </summary>
        public override Common.CData Name
        {
            get
            {
                if(string.IsNullOrWhiteSpace((string)this.u))
                {
                    return (CData)"typefacename";
                }
                else
                {
                    return this.u;
                }
            }
        }
    }
}
