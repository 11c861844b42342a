/*
 * Template element exposing one connection attribute, mapped through XFAXMLProperty; the field has
 * no initializer.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;

    internal class SetProperty : TemplateElement
    {
        [XFAXMLProperty("connection")]
        private CData connection;

        public SetProperty(TemplateElement parent) : base(parent) { }
        public SetProperty() : this(null) { }

        public CData Connection { get { return connection; } }
    }
}
