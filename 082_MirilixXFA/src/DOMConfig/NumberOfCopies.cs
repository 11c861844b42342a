namespace Mirilix.XFA.DOMConfig
{
    // Declares <numberOfCopies>
    internal class NumberOfCopies : DOMConfigContentText
    {
        // Constructor
        public NumberOfCopies() : base()
        {
        }
    }
}
