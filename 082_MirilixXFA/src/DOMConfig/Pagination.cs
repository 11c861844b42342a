namespace Mirilix.XFA.DOMConfig
{
    // PaginationType is an enumeration
    internal class Pagination : DOMConfigContentEnum<PaginationContent>
    {
        // Constructor
        public Pagination() : base()
        {
        }
    }
}
