using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
    internal class DatePattern : LocaleSetElement
    {
        private NameFormat nameFormat;

        /// <summary>
        /// Calculates the semantically related XFA Class name for storing the node in the XFA DOM Class Type Caches.
        /// Usually we want these to match one for one with XFA Class namespace (e.g. "area" or "xfaList", with an "Impl" suffix)
        /// in order to allow use of lookup dictionaries for faster lookups.
        /// </summary>
        public override string className => "datePattern";
        #region Constructors

        /// <summary>
        /// Names other than med, full, long and short leave nameFormat at its enum default.
        /// </summary>
        public DatePattern(XElement pElem) : base(pElem)
        {
            XAttribute pAtt = null;
            if ((pAtt = pElem.Attribute("name")) != null)
            {
                string value = pAtt.Value;
                if (value == "med")
                {
                    this.nameFormat = NameFormat.Med;
                }
                else if (value == "full")
                {
                    this.nameFormat = NameFormat.Full;
                }
                else if(value == "long")
                {
                    this.nameFormat = NameFormat.Long;
                }
                else if(value == "short")
                {
                    this.nameFormat = NameFormat.Short;
                }
            }
        }
        #endregion Constructors

        #region Properties
        public NameFormat NameFormat { get { return this.nameFormat; } }
        #endregion Properties
    }
}
