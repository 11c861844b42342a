using System.Xml.Linq;
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>Specifies mappings from original font names to equivalent installed fonts.</para>
    ///  <para>Attributer:</para>
    ///  <para>short:from, required</para>
    ///  <para>short:to, required</para>
    ///  <para>short:force</para>
    /// </summary>
    internal class Equate : ConfigurationElement
    {
        /// <summary>
        /// Gets from attribute.
        /// </summary>
        [XFAXMLProperty("from")]
        private string from;

        /// <summary>
        /// Gets to attribute.
        /// </summary>
        [XFAXMLProperty("to")]
        private string to;

        /// Gets force attribute.
        [XFAXMLProperty("force")]
        private string force;

        /// <summary>
        /// Gets className of this node.
        /// </summary>
        public override string className => "equate";

        /// <summary>
        /// Initializes a new instance of the <see cref="Equate" /> class.
        /// </summary>
        /// <param name="pElem"></param>
        public Equate(XElement pElem) : base(pElem)
        {
            // Each attribute is optional in the XML. A field stays null when its attribute is
            // absent, so From, To and Force can all return null.
            XAttribute a;
            // The assignment inside the condition reuses one variable for each lookup. The value
            // is copied only when the attribute exists.
            if ((a = pElem.Attribute("from")) != null)
            {
                this.from = a.Value;
            }

            if ((a = pElem.Attribute("to")) != null)
            {
                this.to = a.Value;
            }

            // Force is kept as raw text and is never parsed into a flag here.
            if ((a = pElem.Attribute("force")) != null)
            {
                this.force = a.Value;
            }
        }

        /// <summary>
        /// These read-only getters expose the values that were captured at construction.
        /// </summary>
        public string From => this.from;

        public string To => this.to;

        public string Force => this.force;
    }
}
