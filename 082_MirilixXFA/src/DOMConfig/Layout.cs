namespace Mirilix.XFA.DOMConfig
{
    // LayoutType is an enumeration
    internal class Layout : DOMConfigContentEnum<LayoutContent>
    {
        // Constructor
        public Layout() : base()
        {
        }
    }
}
