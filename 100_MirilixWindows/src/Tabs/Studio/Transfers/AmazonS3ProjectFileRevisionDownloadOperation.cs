/*
 * Downloads one stored revision of a project file: the server returns temporary S3 credentials
 * plus the object's bucket, key and version ID, and that version is streamed to a local file.
 * Progress, cancellation through Cancel or the CancelToken, and the clock-skew message work the
 * same way as in the current-file download. Everything is built inline in nested using blocks, so
 * output stream, response, client and credentials are disposed in reverse order on success, cancel
 * and failure alike.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
  /// <summary>
  /// Class that is capable of downloading a revision of a ProjectFile from a Project 
  /// using the S3 protocol 
  /// </summary>
  public class AmazonS3ProjectFileRevisionDownloadOperation : IDownloadOperation
  {
    /// <summary>
    /// An event that fires when the download status progresses
    /// </summary>
    public event EventHandler<TransferEventArgs> DownloadProgressEvent;

    private readonly IStudioWebService fMTStudioWebService;
    private readonly IStudioProject fMTProject;

    private readonly IProjectFileRevision fMTRevision;

    /// <summary>
    /// Null until set or first read; a token created by the getter is the default one, which never
    /// reports cancellation.
    /// </summary>
    private System.Threading.CancellationToken? fMTCancelToken;
    public System.Threading.CancellationToken CancelToken
    {
      get
      {
        if (!fMTCancelToken.HasValue)
          fMTCancelToken = new System.Threading.CancellationToken();

        return fMTCancelToken.Value;
      }
      set
      {
        if (fMTCancelToken.HasValue)
          throw new InvalidOperationException();

        fMTCancelToken = value;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pStudioWebService"></param>
    /// <param name="pProject"></param>
    /// <param name="pRevision"></param>
    public AmazonS3ProjectFileRevisionDownloadOperation(IStudioWebService pStudioWebService, IStudioProject pProject,
                                                        IProjectFileRevision pRevision)
    {
      fMTStudioWebService = pStudioWebService;
      fMTProject = pProject;

      fMTRevision = pRevision;
    }

    /// <summary>
    /// Perform the download return true if successful
    /// </summary>
    /// <param name="pFullPath"></param>
    /// <returns></returns>
    public bool Download(string pFullPath)
    {
      // Only AmazonS3Exception is handled; this method returns true or throws and never returns
      // false.
      try
      {
        // The revision is identified by the project's public ID together with the revision's ID
        // and RevisionID.
        MirilixCollaborationResponse downloadResults =
            fMTStudioWebService.DownloadS3ProjectFileVersion(fMTProject.PublicID, fMTRevision.ID, fMTRevision.RevisionID);

        using (AWSCredentials credentials = new SessionAWSCredentials(downloadResults.AWSAccessKeys[0].AccessKeyID,
                                                                     downloadResults.AWSAccessKeys[0].SecretKey,
                                                                     downloadResults.AWSAccessKeys[0].SessionToken))
        {
          // This instance is read only for BufferSize; the client gets a separate config with the
          // same HTTPS setting.
          AmazonS3Config s3Config = new AmazonS3Config { CommunicationProtocol = Protocol.HTTPS };

          AmazonS3Client s3Client = new AmazonS3Client(credentials, new AmazonS3Config { CommunicationProtocol = Protocol.HTTPS });
          using (s3Client)
          {
            GetObjectRequest request = new GetObjectRequest
            {
              BucketName = downloadResults.S3Objects[0].BucketName,
              Key = downloadResults.S3Objects[0].ObjectKey,
              VersionId = downloadResults.S3Objects[0].VersionID
            };
            using (GetObjectResponse response = s3Client.GetObject(request))
            {
              Stream inputStream = response.ResponseStream;
              // FileMode.Create truncates an existing file, and a cancel or read failure leaves
              // the partial content there.
              using (Stream outputStream = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
              {
                // The total comes from the revision's RevisionSize, not from the S3 response.
                long totalBytes = fMTRevision.RevisionSize;
                long totalBytesTransferred = 0;

                byte[] buffer = new byte[s3Config.BufferSize];
                int bytesRead = 0;

                // The last pass reads 0 bytes, writes nothing and still raises one progress event
                // and one cancel check before ending.
                do
                {
                  bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                  outputStream.Write(buffer, 0, bytesRead);

                  totalBytesTransferred += bytesRead;

                  TransferEventArgs args = new TransferEventArgs(bytesRead, totalBytesTransferred, totalBytes);
                  if (DownloadProgressEvent != null)
                    DownloadProgressEvent(this, args);

                  if (args.Cancel || (fMTCancelToken.HasValue && fMTCancelToken.Value.IsCancellationRequested))
                    throw new OperationCanceledException();
                }
                while (bytesRead > 0);

                // Returning inside the using blocks disposes the output stream, response, client
                // and credentials as control leaves them.
                return true;
              }
            }
          }
        }
      }
      catch (AmazonS3Exception ex)
      {
        // If the system time is not correct, send a message that can be understood
        // by the operator.
        if (ex.ErrorCode == "RequestTimeTooSkewed")
          throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
        else
          throw;
      }
    }
  }
}
