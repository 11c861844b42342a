namespace Mirilix.XFA.DOMConfig
{
    // OverprintType is an enumeration
    internal class Overprint : DOMConfigContentEnum<OverprintContent>
    {
        // Constructor
        public Overprint() : base()
        {
        }
    }
}
