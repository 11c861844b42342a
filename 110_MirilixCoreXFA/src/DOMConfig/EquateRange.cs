/*
 * Reads the from, to and unicodeRange attributes of an equateRange element once, when the object
 * is built, and exposes them as read-only strings; nothing is parsed or checked.
 */
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>attributer</para>
    ///  <para>short:from, required</para>
    ///  <para>short:to, required</para>
    ///  <para>short:unicodeRange, optional</para>
    /// </summary>
    internal class EquateRange : ConfigurationElement
    {
        /// <summary>
        /// Set only in the constructor; each stays null when its attribute is absent, so callers
        /// must handle null for all three.
        /// </summary>
        private string from;
        private string to;
        private string unicodeRange;

        public override string className => "equateRange";

        public EquateRange(XElement pElem) : base(pElem)
        {
            // One variable is reused, and each test assigns and null-checks in a single
            // expression.
            XAttribute attribute;
            if ((attribute = pElem.Attribute("from")) != null)
                this.from = attribute.Value;

            if ((attribute = pElem.Attribute("to")) != null)
                this.to = attribute.Value;

            if ((attribute = pElem.Attribute("unicodeRange")) != null)
            {
                this.unicodeRange = attribute.Value;
            }
        }

        public string From => this.from;
        public string To => this.to;
        public string UnicodeRange => this.unicodeRange;
    }
}
