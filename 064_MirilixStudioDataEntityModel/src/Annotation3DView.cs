/*
 * Stores a named 3D annotation view for a Document as raw bytes, with its page index and an
 * integer cross-reference.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class Annotation3DView
    {
        public int Annotation3DViewID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public string Name { get; set; }
        public byte[] Blob { get; set; }
        public int PageIndex { get; set; }
    
        public virtual Document Document { get; set; }
    }
}
