using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class CurrencySymbol : LocaleSetElement
    {
        private CurrencySymbolName currencySymbolName;

        /// <summary>
        /// Calculates the semantically related XFA Class name for storing the node in the XFA DOM Class Type Caches.
        /// Usually we want these to match one for one with XFA Class namespace (e.g. "area" or "xfaList", with an "Impl" suffix)
        /// in order to allow use of lookup dictionaries for faster lookups.
        /// </summary>
        public override string className => "currencySymbol";
        #region Constructors

        /// <summary>
        /// Reads the symbol kind from the name attribute; when it is missing or unparsable the
        /// field keeps the enum default.
        /// </summary>
        public CurrencySymbol(XElement pElem) : base(pElem)
        {
            XAttribute pAtt = null;
            if ((pAtt = pElem.Attribute("name")) != null)
            {
                // Account for decimal which is keyword restricted.
                if (pAtt.Value == "decimal")
                {
                    this.currencySymbolName = CurrencySymbolName._decimal;
                }
                else
                {
                    Enum.TryParse(pAtt.Value, out currencySymbolName);
                }
            }
        }
        #endregion Constructors

        #region Properties
        public CurrencySymbolName CurrencySymbolName { get { return this.currencySymbolName; } }
        #endregion Properties
    }
}
