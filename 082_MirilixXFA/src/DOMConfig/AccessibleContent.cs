namespace Mirilix.XFA.DOMConfig
{
    // BinaryValueType is an enumeration
    internal class AccessibleContent : DOMConfigContentEnum<BinaryValue>
    {
        // Constructor
        public AccessibleContent() : base()
        {
        }
    }
}
