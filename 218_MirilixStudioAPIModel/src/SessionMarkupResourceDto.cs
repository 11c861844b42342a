/*
 * Metadata of a stored markup resource, tying it to a markup, document and user; Modified is a
 * long, not a DateTime.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionMarkupResourceDto
    {
        public string CRC { get; set; }
        public int DocumentID { get; set; }
        public int MarkupID { get; set; }
        public int MarkupResourceID { get; set; }
        public long Modified { get; set; }
        public string Name { get; set; }
        public int Size { get; set; }
        public int UserID { get; set; }
    }

}
