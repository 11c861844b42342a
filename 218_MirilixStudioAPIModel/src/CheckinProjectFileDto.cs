/*
 * Check-in request and response shapes for project items: the request classes carry a checksum,
 * size and comment, and CheckinProjectItemResponseDto returns an AWSAccessKeyDto with an
 * S3ObjectDto.
 */
namespace Mirilix.Studio.API.Model
{
    public class CheckinProjectFileDto
    {
        /// <summary>
        /// CRC is a string here but an int in CheckinProjectItemDto and
        /// CheckinProjectItemFromSessionDto, so values need converting between them.
        /// </summary>
        public string CRC { get; set; }
        public string Comment { get; set; }
        public bool? IsMajor { get; set; }
    }

    public class CheckinProjectItemDto
    {
        public int CRC { get; set; }
        public long Size { get; set; }
        public string Comment { get; set; }
        public bool? IsMajor { get; set; }
    }

    public class CheckinProjectItemFromSessionDto
    {
        public int UserID { get; set; }
        public int DocumentID { get; set; }
        public string TempFileBucket { get; set; }
        public string TempFileKey { get; set; }
        public int CRC { get; set; }
        public long Size { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// IsMajor is a plain bool here, unlike the bool? in the other request classes, so an
        /// omitted value reads as false.
        /// </summary>
        public bool IsMajor { get; set; }
    }

    public class CheckinProjectItemResponseDto
    {
        public AWSAccessKeyDto AccessKey { get; set; }
        public S3ObjectDto S3Object { get; set; }
    }
}
