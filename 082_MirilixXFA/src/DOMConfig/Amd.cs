namespace Mirilix.XFA.DOMConfig
{
    // Amd is a DupletOptionType
    internal class Amd : DOMConfigContentText
    {
        /// <summary>
        /// Content is read as plain text.
        /// </summary>
        public Amd() : base()
        {
        }
    }
}
