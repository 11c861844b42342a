/*
 * Upload of a markup resource to a session document as raw bytes, with its declared Size, CRC and
 * name.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionMarkupResourceCreateDto
    {
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public byte[] Blob { get; set; }
        public int Size { get; set; }
        public string CRC { get; set; }
        public string Name { get; set; }
    }
}
