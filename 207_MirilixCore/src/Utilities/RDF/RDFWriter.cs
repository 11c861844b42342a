namespace Mirilix.Core.Utilities.RDF
{
    /// <summary>
    /// Class used to write RDF xml output.
    /// </summary>
    public class RDFWriter
    {
        /// <summary>
        /// Holds no state and defines no methods; writing is done through RDFNode.ToString and
        /// RDFDocument.ToString.
        /// </summary>
        public RDFWriter()
        {
        }
    }
}
