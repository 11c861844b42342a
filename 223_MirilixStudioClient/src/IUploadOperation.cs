using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// A single file upload that reports progress.
    /// </summary>
    public interface IUploadOperation
    {
        event EventHandler<TransferEventArgs> UploadProgressEvent;

        ///<summary>Uploads a file to Studio.</summary>
        ///<param name="pFullPath">File path.</param>
        ///<returns>Success.</returns>
        Boolean Upload(String pFullPath);
    }
}
