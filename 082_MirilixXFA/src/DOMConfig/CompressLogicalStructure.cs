namespace Mirilix.XFA.DOMConfig
{
    // Declares <compressLogicalStructure>
    internal class CompressLogicalStructure : DOMConfigContentText
    {
        // Constructor
        public CompressLogicalStructure() : base()
        {
        }
    }
}
