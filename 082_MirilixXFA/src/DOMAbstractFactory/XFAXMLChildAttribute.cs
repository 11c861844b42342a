using System;

namespace Mirilix.XFA.DOMAbstractFactory
{
    /// <summary>
    /// XML Attribute decoration for Class properties. Decoration specifies the
    /// name of the XML element that is to be used for the element
    /// </summary>
    [AttributeUsage (AttributeTargets.Field)]
    internal class XFAXMLChildAttribute : Attribute
    {
        // The XML element name
        private string xmlElementName;

        /// <summary>
        /// Initializes a new instance of the <see cref="XFAXMLChildAttribute" /> class.
        /// </summary>
        /// <param name="xmlElementName">Name of the XML element.</param>
        public XFAXMLChildAttribute (string xmlElementName)
        {
            // The name is kept as given, with no check for null or empty. This attribute can only
            // decorate fields.
            this.xmlElementName = xmlElementName;
        }

        /// <summary>
        /// Gets the name of the XML element with
        /// </summary>
        /// <seealso cref="XMLElementName" />
        // / <value>The name of the Parent XML Element</value>
        public string XMLElementName
        {
            get { return this.xmlElementName; }
        }
    }
}
