using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>short:ContentEnum, required: ignore dataRef xfaNull.</para>
    ///  <para>ignore: No output control value.</para>
    ///  <para>dataRef: The output value is reset based on the binding reference value.</para>
    ///  <para>xfaNull: The xfa:null is reset based on the binding reference value.</para>
    /// </summary>
    internal class IfEmpty : ConfigurationElement
    {
        public override string className => "ifEmpty";

        public IfEmpty(XElement pElem) : base(pElem)
        {
        }

        /// <summary>
        /// An unparsable or missing value maps to unknown instead of throwing.
        /// </summary>
        public IfEmptyContent Content
        {
            get 
            {
                IfEmptyContent output = IfEmptyContent.unknown;
                // Enum.TryParse is case-sensitive here, so "DataRef" maps to unknown. Numeric
                // strings such as "5" also parse, even when no enum member has that value.
                return Enum.TryParse<IfEmptyContent>(this._content, out output) ? output : IfEmptyContent.unknown;
            }
        }
    }
}
