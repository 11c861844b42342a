/*
 * Carries a markup resource upload: the session, document and markup it belongs to, the blob with
 * its size and CRC, and a name.
 */
namespace Mirilix.Studio.Data
{
    public class UploadMarkupResourceRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int MarkupID { get; set; }
        public byte[] Blob { get; set; }
        public int Size { get; set; }
        public string CRC { get; set; }
        public string Name { get; set; }
        public int MarkupResourceID { get; set; }
    }
}
