/*
 * Wraps a dateTimeSymbols locale element; it defines only its class name and base construction.
 */
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class DateTimeSymbols : LocaleSetElement
    {
        public override string className => "dateTimeSymbols";
        #region Constructors.
        public DateTimeSymbols(XElement pElem) : base(pElem) { }
        #endregion Constructors.
    }

}
