/*
 * Wraps a day locale element, adding only the class name to the base.
 */
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class Day : LocaleSetElement
    {
        public override string className => "day";
        #region Constructors.
        public Day(XElement pElem) : base(pElem) { }
        #endregion Constructors.
    }

}
