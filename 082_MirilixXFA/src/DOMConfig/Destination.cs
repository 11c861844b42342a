namespace Mirilix.XFA.DOMConfig
{
    // DestinationType is an enumeration
    internal class Destination : DOMConfigContentEnum<DestinationValue>
    {
        // Constructor
        public Destination() : base()
        {
        }
    }
}
