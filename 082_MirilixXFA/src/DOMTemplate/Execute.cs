using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("execute")]
    class Execute : TemplateElement
    {
        /// <summary>
        /// Identifies the connection for the connection element this element is pointing at. The ref property is empty and can be ignored.
        /// </summary>
        [XFAXMLProperty("connection")]
        private CData connection;
        /// <summary>
        /// Maps the executeType attribute; it is null when the attribute is absent.
        /// </summary>
        [XFAXMLProperty("executeType")]
        private ExecuteType executeType;

        /// <summary>
        /// Indicates where the execution should be performed.
        /// </summary>
        [XFAXMLElement("runAt")]
        private Runat runAt;

        /// <summary>
        /// Attributes and runAt stay null until they are mapped from XML.
        /// </summary>
        public Execute(TemplateElement parent) : base(parent) { }
        public Execute() : this(null) { }

        public CData Connection { get { return connection; } }
        public ExecuteType ExecuteType { get { return this.executeType; } }
        public Runat Runat { get { return runAt; } }
    }
}
