/*
 * Holds one chunk's bytes and the offset after them, or -1 past the end.
 */
namespace Mirilix.Studio.Data
{
  public class DownloadFileChunkResponse: StudioResponse
  {
    public byte[] Blob { get; set; }
    public int Position { get; set; }
  }
}
