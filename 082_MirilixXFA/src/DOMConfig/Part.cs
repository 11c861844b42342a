namespace Mirilix.XFA.DOMConfig
{
    // Part is a DupletOptionType
    internal class Part : DOMConfigContentText
    {
        /// <summary>
        /// Content is read as plain text from DOMConfigContentText.
        /// </summary>
        public Part() : base()
        {
        }
    }
}
