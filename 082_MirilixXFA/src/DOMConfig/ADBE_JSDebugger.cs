namespace Mirilix.XFA.DOMConfig
{
    // BehaviorOverrideType is an enumeration
    internal class ADBE_JSDebugger : DOMConfigContentEnum<ADBE_JSConsoleContent>
    {
        // Constructor
        public ADBE_JSDebugger() : base()
        {
        }
    }
}
