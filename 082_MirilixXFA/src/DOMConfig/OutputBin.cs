namespace Mirilix.XFA.DOMConfig
{
    // Declares <outputBin>
    internal class OutputBin : DOMConfigContentText
    {
        // Constructor
        public OutputBin() : base()
        {
        }
    }
}
