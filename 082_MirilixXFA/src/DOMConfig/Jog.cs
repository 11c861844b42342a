namespace Mirilix.XFA.DOMConfig
{
    // JogType is an enumeration
    internal class Jog : DOMConfigContentEnum<JogContent>
    {
        // Constructor
        public Jog() : base()
        {
        }
    }
}
