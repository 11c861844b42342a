namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;

    /// <summary>
    /// Time-stamp options; its type is read from an attribute.
    /// </summary>
    internal class TimeStamp : TemplateElement
    {
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        public TimeStamp(TemplateElement parent) : base(parent) { }
        public TimeStamp() : base(null) { }

        public OptionlRequired Type { get { return type; } }
    }
}
