/*
 * Reports upload progress as two byte totals: the target and the amount sent so far. Because it
 * derives from CancelEventArgs, a handler can set Cancel to pass a stop request back to the
 * raiser.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class UploadEventArgs : System.ComponentModel.CancelEventArgs
  {
    private readonly long totalBytesToUpload;
    private readonly long totalBytesUploaded;

    public UploadEventArgs(long pTotalBytesToUpload, long pTotalBytesUploaded)
    {
      totalBytesToUpload = pTotalBytesToUpload;
      totalBytesUploaded = pTotalBytesUploaded;
    }

    public long TotalBytesToUpload
    {
      get
      {
        return totalBytesToUpload;
      }
    }

    public long TotalBytesUploaded
    {
      get
      {
        return totalBytesUploaded;
      }
    }
  }
}
