/*
 * 3D view shapes: a create request naming an annotation xref, page and view, its ID response, and
 * the full stored view record.
 */
namespace Mirilix.Studio.API.Model
{
    public class ThreeDViewCreateDto
    {
        public int AnnotationXRef { get; set; }

        public int PageIndex { get; set; }

        public string ViewName { get; set; }
    }

    public class ThreeDViewCreateResponseDto
    {
        /// <summary>
        /// Called AnnotationID here but ID in ThreeDViewDto.
        /// </summary>
        public int AnnotationID { get; set; }
    }

    public class ThreeDViewDto
    {
        public int AnnotationXRef { get; set; }

        public int DocumentID { get; set; }

        public int ID { get; set; }

        public string Name { get; set; }

        public int PageIndex { get; set; }

        public int Size { get; set; }
    }
}
