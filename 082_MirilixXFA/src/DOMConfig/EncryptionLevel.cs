namespace Mirilix.XFA.DOMConfig
{
    // EncryptionLevelType is an enumeration
    internal class EncryptionLevel : DOMConfigContentEnum<EncryptionLevelContent>
    {
        // Constructor
        public EncryptionLevel() : base()
        {
        }
    }
}
