namespace Mirilix.XFA.DOMConfig
{
    // Based on 'BinaryValueType' in the schema
    internal class DocumentAssembly : DOMConfigContentEnum<BinaryValue>
    {
        /// <summary>
        /// The value is read as a BinaryValue enumeration.
        /// </summary>
        public DocumentAssembly() : base()
        {
        }
    }
}
