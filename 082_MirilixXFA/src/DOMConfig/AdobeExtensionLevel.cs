namespace Mirilix.XFA.DOMConfig
{
    // AdobeExtensionLevelType is an enumeration
    internal class AdobeExtensionLevel : DOMConfigContentEnum<AdobeExtensionLevelContent>
    {
        // Constructor
        public AdobeExtensionLevel() : base()
        {
        }
    }
}
