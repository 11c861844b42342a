using System;

namespace Mirilix.XFA.DOMAbstractFactory
{
    /// <summary>
    /// XML Attribute decoration for Class properties. Decoration specifies the
    /// name of the XML element that is to be used to parent the Attribute element
    /// </summary>
    [AttributeUsage (AttributeTargets.Field)]
    internal class XFAXMLParentAttribute : Attribute
    {
        // The XML element name
        private string xmlElementName;

        /// <summary>
        /// Initializes a new instance of the <see cref="XFAXMLParentAttribute" /> class.
        /// </summary>
        /// <param name="xmlElementName">Name of the XML element.</param>
        public XFAXMLParentAttribute (string xmlElementName)
        {
            // The name is kept as given, with no check for null or empty.
            this.xmlElementName = xmlElementName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XFAXMLParentAttribute" /> class.
        /// </summary>
        public XFAXMLParentAttribute()
        {
            // Parameterless form stores an empty name rather than null.
            this.xmlElementName = string.Empty;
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
