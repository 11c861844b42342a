/*
 * Static entry points that turn XML text into the program's root DOM objects for configuration,
 * template, data, source set and locale set, and that create standalone data nodes. Each
 * Create…DOM method builds a fresh DOMXDocumentFactory on every call and passes the text straight
 * to its matching method, so calls share no state and may come in any order. CreateXMLDataNode
 * checks the name first and then wraps a new, parentless XElement in an XDocumentXMLData.
 */
using System;
using System.Xml.Linq;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMExecution;
using Mirilix.XFA.Localization;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMAbstractFactory
{
    static class DOMFactory
    {
        public static Mirilix.XFA.DOMRoots.ConfigurationDOM CreateConfigDOM(string xmlTextStream)
        {
            DOMXDocumentFactory.DOMXDocumentFactory factory = new DOMXDocumentFactory.DOMXDocumentFactory();
            return factory.CreateConfigDOM(xmlTextStream);
        }

        public static Mirilix.XFA.DOMRoots.TemplateDOM CreateTemplateDOM(string xmlTextStream)
        {
            DOMXDocumentFactory.DOMXDocumentFactory factory = new DOMXDocumentFactory.DOMXDocumentFactory();
            return factory.CreateTemplateDOM(xmlTextStream);
        }

        public static Mirilix.XFA.DOMRoots.DataDOM CreateDataDOM(string xmlTextStream)
        {
            DOMXDocumentFactory.DOMXDocumentFactory factory = new DOMXDocumentFactory.DOMXDocumentFactory();
            return factory.CreateDataDOM(xmlTextStream);
        }

        public static Mirilix.XFA.DOMRoots.SourceSetDOM CreateSourceSetDOM(string xmlTextStream)
        {
            DOMXDocumentFactory.DOMXDocumentFactory factory = new DOMXDocumentFactory.DOMXDocumentFactory();
            return factory.CreateSourceSetDOM(xmlTextStream);
        }

        public static Mirilix.XFA.DOMRoots.LocaleSetDOM CreateLocaleSetDOM(string xmlTextStream)
        {
            DOMXDocumentFactory.DOMXDocumentFactory factory = new DOMXDocumentFactory.DOMXDocumentFactory();
            return factory.CreateLocaleSetDOM(xmlTextStream);
        }

        public static Mirilix.XFA.DOMData.XMLData CreateXMLDataNode(string elementName)
        {
            // Null, empty and whitespace-only names such as "  " all raise ArgumentNullException,
            // which is thrown without a parameter name.
            if (string.IsNullOrWhiteSpace(elementName))
            {
                throw new ArgumentNullException();
            }

            // The element starts empty and unattached; the wrapper is returned through the XMLData
            // base type.
            XElement newElement = new XElement(elementName);
            DOMXDocumentFactory.XDocumentXMLData xmlData = new DOMXDocumentFactory.XDocumentXMLData(newElement);
            return xmlData;
        }
    }
}
