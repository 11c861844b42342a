namespace Mirilix.XFA.DOMAbstractFactory
{
    using System;

    /// <summary>
    /// Defines an xml node attribute that gets the XML element name
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    internal class XFAXMLChildWithTypeAttribute : Attribute
    {
        /// <summary>
        /// XML element name.
        /// </summary>
        private string xmlElementName;

        /// <summary>
        /// Element type attribute.
        /// </summary>
        private Type type;

        /// <summary>
        /// Initializes a new instance of the <see cref="XFAXMLChildWithTypeAttribute"/> class.
        /// </summary>
        /// <param name="xmlElementName">The name of the XML element.</param>
        /// <param name="type">The type of the element.</param>
        public XFAXMLChildWithTypeAttribute(string xmlElementName, Type type)
        {
            this.xmlElementName = xmlElementName;
            this.type = type;
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>
        /// The type of the element.
        /// </value>
        public Type ElementType
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Gets the XML element name.
        /// </summary>
        /// <value>
        /// The name of the XML element.
        /// </value>
        public string XMLElementName
        {
            get
            {
                return this.xmlElementName;
            }
        }
    }
}
