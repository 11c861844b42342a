/*
 * Declares one abstract operation per DOM root (configuration, template, data, source set, locale
 * set), each building that root from XML text; DOMXDocumentFactory is the implementation shown
 * here.
 */
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMAbstractFactory
{
    internal abstract class DOMAbstractFactory
    {
        public abstract ConfigurationDOM CreateConfigDOM(string xmlTextStream);

        public abstract TemplateDOM CreateTemplateDOM(string xmlTextStream);

        public abstract DataDOM CreateDataDOM(string xmlTextStream);

        public abstract SourceSetDOM CreateSourceSetDOM(string xmlTextStream);

        public abstract LocaleSetDOM CreateLocaleSetDOM(string xmlTextStream);
    }
}
