namespace Mirilix.XFA.DOMConfig
{
    // ConformanceType is an enumeration
    internal class Conformance : DOMConfigContentEnum<ConformanceContent>
    {
        // Constructor
        public Conformance() : base()
        {
        }
    }
}
