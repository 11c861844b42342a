namespace Mirilix.XFA.DOMConfig
{
    // Enforce is a DupletOptionType
    internal class Enforce : DOMConfigContentText
    {
        /// <summary>
        /// Content is read as plain text.
        /// </summary>
        public Enforce() : base()
        {
        }
    }
}
