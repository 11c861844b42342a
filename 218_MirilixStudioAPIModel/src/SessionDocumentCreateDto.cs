/*
 * Name, source, int size and string checksum for adding a session document.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionDocumentCreateDto
    {
        public string FileName { get; set; }
        public string Source { get; set; }
        public int Size { get; set; }
        public string CRC { get; set; }
    }
}
