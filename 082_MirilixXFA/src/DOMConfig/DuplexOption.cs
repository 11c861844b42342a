namespace Mirilix.XFA.DOMConfig
{
    // DuplexOptionType is an enumeration
    internal class DuplexOption : DOMConfigContentEnum<DuplexOptionContent>
    {
        // Constructor
        public DuplexOption() : base()
        {
        }
    }
}
