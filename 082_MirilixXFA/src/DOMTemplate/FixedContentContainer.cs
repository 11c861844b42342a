using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> <para>
    /// Have the same properties as type container, except that they contain one value element
    /// </para><para>
    /// which holds their content.
    /// </para><para>
    /// Elements: image, text
    /// </para><para>
    /// XFA default name: image, text
    /// </para><para>
    /// Subforms: exObject, exData
    /// </para><para>
    /// XFA default name: exObject, exData
    /// </para> </summary>
    abstract class FixedContentContainer : Container, IFixedContentContainer
    {
        /// <summary>
        /// Value element holding the fixed content of the container.
        /// </summary>
        [XFAXMLElement("value")]
        private Value value;

        /// <summary>
        /// Passes the parent on; the value element stays null until it is mapped from XML.
        /// </summary>
        public FixedContentContainer(Container parent) : base(parent) { }
        public FixedContentContainer() : base(null) { }

        /// <summary>
        /// Value element holding the fixed content of the container.
        /// </summary>
        public Value Value { get { return value; } }

        #region IFixedContentContainer Members

        /// <summary>
        /// Returns the same Value instance as the public property.
        /// </summary>
        IValue IFixedContentContainer.Value
        {
            get { return this.Value; }
        }

        #endregion
    }
}
