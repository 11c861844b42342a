namespace Mirilix.XFA.DOMConfig
{
    // ExcludeType is an enumeration
    internal class Exclude : DOMConfigContentEnum<ExcludeContent>
    {
        // Constructor
        public Exclude() : base()
        {
        }
    }
}
