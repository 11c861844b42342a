/*
 * Declares a public RDFWriter class that has no members.
 */
namespace DradeZa.RDF
{
   public class RDFWriter
   {
   }
}
