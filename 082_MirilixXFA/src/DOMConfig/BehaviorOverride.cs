namespace Mirilix.XFA.DOMConfig
{
    // BehaviorOverrideType is an enumeration
    internal class BehaviorOverride : DOMConfigContentText
    {
        // Constructor
        public BehaviorOverride() : base()
        {
        }
    }
}
