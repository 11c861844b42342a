namespace Mirilix.XFA.DOMConfig
{
    // BehaviorOverrideType is an enumeration
    internal class ADBE_JSConsole : DOMConfigContentEnum<ADBE_JSConsoleContent>
    {
        // Constructor
        public ADBE_JSConsole() : base()
        {
        }
    }
}
