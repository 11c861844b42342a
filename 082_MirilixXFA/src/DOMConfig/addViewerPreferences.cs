namespace Mirilix.XFA.DOMConfig
{
    // Transformed from 'BinaryValue' in the schema
    internal class addViewerPreferences : DOMConfigContentEnum<BinaryValue>
    {
        /// <summary>
        /// The value is read as a BinaryValue enumeration.
        /// </summary>
        public addViewerPreferences() : base()
        {
        }
    }
}
