/*
 * Request to create a markup on a page, with the Size and CRC of its content. SortKey may be null,
 * and the reply carries the markup ID and a definite sort key.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionMarkupCreateDto
    {
        public int PageNumber { get; set; }
        public int Size { get; set; }
        public string CRC { get; set; }
        public string Type { get; set; }
        public double? SortKey { get; set; }
        public string IconType { get; set; }
    }

    public class SessionMarkupCreateResponseDto
    {
        public int MarkupID { get; set; }
        public double SortKey { get; set; }
    }
}
