/*
 * Base for containers that hold one value child, which the copy constructor duplicates from the
 * template.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;


namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal abstract class FixedContentContainer : Container
    {
        [XFAXMLElement("value")]
        Value value;
        // FixedContentContainer
        public FixedContentContainer(FixedContentContainer pFixedContent)
            : base(pFixedContent)
        {
            // Makes a new Value from the template's value, and leaves the field null when the
            // template has none.
            if (pFixedContent.Value != null)
                value = new Value(pFixedContent.Value);
        }
        public Value Value { get { return value; } }
    }
}
