namespace Mirilix.XFA.DOMAbstractFactory
{
    using System;

    /// <summary>
    /// Defines a field that will contain #PCDATA
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class XFAXMLPCDataInnerXMLAttribute : Attribute
    {
    }
}
