/*
 * Marker attribute with no data, allowed once on any field.
 */
using System;

namespace Mirilix.XFA.DOMAbstractFactory
{
    [AttributeUsage(AttributeTargets.Field)]
    class XFAXMLPCDataAttribute : Attribute
    {
    }
}
