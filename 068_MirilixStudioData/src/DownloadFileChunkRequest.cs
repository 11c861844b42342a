/*
 * Names a download key plus the start offset and size of one chunk.
 */
namespace Mirilix.Studio.Data
{
  public class DownloadFileChunkRequest
  {
    public string DownloadKey { get; set; }
    public int ChunkSize { get; set; }
    public int Position { get; set; }
  }
}
