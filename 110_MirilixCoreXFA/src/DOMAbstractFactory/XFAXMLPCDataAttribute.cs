namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    /// <summary>
    /// Marks a field that receives the first text content found below the element.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal class XFAXMLPCDataAttribute : System.Attribute
    {
        /// <summary>
        /// Pass through property that descends until finds first occuring #PCDATA text and sets the data as the
        /// value of a defined property.
        /// </summary>
        public XFAXMLPCDataAttribute()
        {
        }
    }

    /// <summary>
    /// Marks a field that receives the inner XML of the element.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal class XFAXMLPCDataInnerXMLAttribute : System.Attribute
    {
        /// <summary>
        /// Pass through property that checks for a node of ConfigurationNode type and assigns it the InnerXML
        /// of the passed in node.
        /// </summary>
        public XFAXMLPCDataInnerXMLAttribute()
        {
        }
    }
}
