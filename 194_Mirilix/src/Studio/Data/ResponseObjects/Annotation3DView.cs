/*
 * Describes a 3D annotation view by ID, tying it to a document, its AnnotationXRef and a page
 * index, with a name and size.
 */
namespace Mirilix.Studio.Data.ResponseObjects
{
    public class Annotation3DView
    {
        public int ID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public int PageIndex { get; set; }
        public string Name { get; set; }
        public int Size { get; set; }
    }
}
