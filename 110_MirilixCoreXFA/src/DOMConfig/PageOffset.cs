using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  Specifies a page offset.<br />
    ///  <para>Attributer:</para>
    ///  <para>short:x (default: 0)</para>
    ///  <para>short:y (default: 0)</para>
    /// </summary>
    internal class PageOffset : ConfigurationElement
    {
        /// <summary>
        /// Both offsets default to "0", so a missing attribute reads as zero rather than null.
        /// </summary>
        public override string className => "pageOffset";

        /// <summary>
        /// The values stay as strings, and any measurement units in them are not parsed here.
        /// </summary>
        private string x = "0";
        private string y = "0";

        /// <summary>
        /// Initializes a new instance of the <see cref="PageOffset" /> class.
        /// </summary>
        /// <param name="pElem"></param>
        public PageOffset(XElement pElem) : base(pElem)
        {
            XAttribute attribute;
            // A present but empty attribute replaces the "0" default with an empty string.
            if ((attribute = pElem.Attribute("x")) != null)
                this.x = attribute.Value;
            if ((attribute = pElem.Attribute("y")) != null)
                this.y = attribute.Value;
        }

        /// <summary>
        /// Gets x
        /// </summary>
        public string X => x;

        /// <summary>
        /// Gets y
        /// </summary>
        public string Y => y;
    }
}
