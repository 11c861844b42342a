/*
 * Abstract factory for XHTMLData; the concrete factory here wraps the incoming text unchanged,
 * without parsing it.
 */
namespace Mirilix.XFA.RichText
{
    abstract class XHTMLAbstractFactory
    {
        public abstract XHTMLData ParseXHTMLData(string xhtmlTextStream);
    }

    internal class XDocumentXHTMLDataFactory : XHTMLAbstractFactory
    {
        public override XHTMLData ParseXHTMLData(string xhtmlTextStream)
        {
            return new XHTMLData(xhtmlTextStream);
        }
    }
}
