using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data {
  // v1 Related Interfaces
  public class BeginS3AddProjectFileRequest {
    /// <summary>
    /// Token that represents user
    /// </summary>
    public string UserToken { get; set; }

    /// <summary>
    /// The unique pID of this project
    /// </summary>
    public string PublicProjectID { get; set; }

    /// <summary>
    /// The Id of the folder that the new file belongs to
    /// </summary>
    public int DestinationFolderID { get; set; }

    /// <summary>
    /// The name to give the new file
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// The CRC value of the file to be uploaded.  Must be between -32768 and 32767 (Short in C#)
    /// </summary>
    public int CRC { get; set; }

    /// <summary>
    /// The content length of the file in bytes
    /// </summary>
    public long Size { get; set; }
  }
}
