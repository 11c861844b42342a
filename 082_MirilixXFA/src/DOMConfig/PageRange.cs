namespace Mirilix.XFA.DOMConfig
{
    // Declares <pageRange>
    internal class PageRange : DOMConfigContentText
    {
        // Constructor
        public PageRange() : base()
        {
        }
    }
}
