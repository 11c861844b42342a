namespace Mirilix.XFA.DOMConfig
{
    // PaginationOverrideType is an enumeration
    internal class PaginationOverride : DOMConfigContentEnum<PaginationOverrideContent>
    {
        // Constructor
        public PaginationOverride() : base()
        {
        }
    }
}
