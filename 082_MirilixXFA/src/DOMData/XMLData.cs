/*
 * Abstract view of an XML node as an element, an attribute or a text node, with its name, value,
 * content type, attributes and children. The data tree reads these members to decide which kind of
 * data node to build.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.XFA.DOMData
{
    internal abstract class XMLData
    {
        public abstract string NullElementNamespace { get; }

        public abstract string DataName { get; }

        public abstract string DataValue { get; }

        public abstract bool IsElement { get; }

        public abstract bool IsAttribute { get; }

        public abstract bool IsText { get; }

        public abstract bool HasTextContent { get; }

        public abstract string GetAttribute(XName attributeName);

        public abstract string ContentType { get; }
        
        public abstract IEnumerable<XMLData> Children { get; }

        /// <summary>
        /// Takes an untyped object, so the accepted argument type depends on the subclass.
        /// </summary>
        public abstract void SetChildren(Object rootChild);
    }
}
