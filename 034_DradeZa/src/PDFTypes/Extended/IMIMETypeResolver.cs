/*
 * Resolves a type string from a path and filename, or from a filename and stream.
 */
namespace DradeZa.PDFTypes.Extended
{
    public interface IMIMETypeResolver
    {
        string Resolve(string pSourcePath, string pFilename);
        
        string Resolve(string pFilename, System.IO.Stream pStream);
    }
}
