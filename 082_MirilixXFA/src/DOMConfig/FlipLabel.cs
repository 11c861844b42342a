namespace Mirilix.XFA.DOMConfig
{
    // FlipLableType is an enumeration
    internal class FlipLabel : DOMConfigContentEnum<FlipLableContent>
    {
        // Constructor
        public FlipLabel() : base()
        {
        }
    }
}
