/*
 * Static entry point that creates a fresh XDocumentXHTMLDataFactory per call and returns its
 * XHTMLData.
 */
namespace Mirilix.XFA.RichText
{
    static class XHTMLFactory
    {
        public static XHTMLData ParseXHTMLData(string xhtmlTextStream)
        {
            XDocumentXHTMLDataFactory factory = new XDocumentXHTMLDataFactory();
            return factory.ParseXHTMLData(xhtmlTextStream);
        }
    }
}
