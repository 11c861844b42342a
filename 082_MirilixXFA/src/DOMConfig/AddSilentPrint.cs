namespace Mirilix.XFA.DOMConfig
{
    // BinaryValueType is an enumeration
    internal class AddSilentPrint : DOMConfigContentEnum<BinaryValue>
    {
        // Constructor
        public AddSilentPrint() : base()
        {
        }
    }
}
