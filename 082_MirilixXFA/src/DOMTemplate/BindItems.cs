using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Specifies a hierarchy of nodes used to populate a pull-down list, a set of radio buttons, or a set of check buttons. 
    /// <para>This element is commonly used to define a look-up mechanism where the user-visible part of each node is defined using the labelRef property, the value associated with the user visible value is defined through the valueRef property, the path to resolve the sub-tree is defined via the ref property.</para>
    /// </summary>
    class BindItems : TemplateElement
    {
        /// <summary>
        /// Node in the connectionSet which is used to compute the content for this element
        /// </summary>
        [XFAXMLProperty("connection")]
        private CData connection;
        /// <summary>
        /// Location to get the label (user-visible) value for the subtree
        /// </summary>
        [XFAXMLProperty("labelRef")]
        private CData labelRef;
        /// <summary>
        /// Location of the sub-tree. Executing a simple SOM expression with its relative path rooted at the node specified by the ref property produces the label (as defined by the labelRef property) and the value (as defined by the valueRef property) of an element in a pulldown,
        /// </summary>
        [XFAXMLProperty("ref")]
        private CData _ref;
        /// <summary>
        /// Location to get the value for the subtree
        /// </summary>
        [XFAXMLProperty("valueRef")]
        private CData valueRef;

        /// <summary>
        /// The parent is stored by the base type; these attributes stay null until mapped.
        /// </summary>
        public BindItems(TemplateElement parent) : base(parent) { }
        public BindItems() : this(null) { }

        public CData Connection { get { return connection; } }
        public CData LabelRef { get { return labelRef; } }
        /// <summary>
        /// Holds the ref attribute; the field carries an underscore prefix because ref is a C#
        /// keyword.
        /// </summary>
        public CData Ref { get { return _ref; } }
        public CData ValueRef { get { return valueRef; } }
    }
}
