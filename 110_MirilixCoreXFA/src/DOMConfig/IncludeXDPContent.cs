using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  <para>Specifies properties related to XDP content.</para>
    ///  <para> defined in XDC schema</para>
    /// </summary>
    internal class IncludeXDPContent : ConfigurationElement
    {
        /// <summary>
        /// This node has no typed children or content getter. It marks only the presence of the
        /// element.
        /// </summary>
        public override string className => "includeXDPContent";

        public IncludeXDPContent(XElement pElem) : base(pElem)
        { }
    }
}
