namespace Mirilix.XFA.DOMConfig
{
    // Creator is a DupletOptionType
    internal class Creator : DOMConfigContentText
    {
        /// <summary>
        /// Content is read as plain text.
        /// </summary>
        public Creator() : base()
        {
        }
    }
}
