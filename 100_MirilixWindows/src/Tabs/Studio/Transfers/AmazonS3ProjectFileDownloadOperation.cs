/*
 * Downloads the current content of a project file by asking the server for temporary S3 session
 * credentials and the object's location, then streaming the object to a local file in buffer-sized
 * chunks. Each chunk raises DownloadProgressEvent, and the download stops with
 * OperationCanceledException when a handler sets Cancel or the assigned CancelToken is cancelled.
 * Config, credentials, client, output stream and request are built through protected virtual
 * factory methods that a subclass can replace. A clock-skew error from S3 becomes a localized
 * message, and other errors propagate.
 */
using System;
using System.IO;
using System.Threading;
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
  /// Class that is capable of downloading a file from Projects using the 
  /// S3 protocol 
  /// </summary>
  public class AmazonS3ProjectFileDownloadOperation : IDownloadOperation
  {
    /// <summary>
    /// An event that fires when the download status progresses
    /// </summary>
    public event EventHandler<TransferEventArgs> DownloadProgressEvent;

    private readonly IStudioWebService fMTStudioWebService;
    private readonly IStudioProjectFile fMTProjectFile;

    private readonly int kMTDownloadTimeout;

    /// <summary>
    /// Null until set or first read; the getter stores a default token, which never reports
    /// cancellation, so only an assigned token can stop the loop.
    /// </summary>
    private CancellationToken? fMTCancelToken;
    public CancellationToken CancelToken
    {
      get
      {
        if (!fMTCancelToken.HasValue)
          fMTCancelToken = new CancellationToken();

        return fMTCancelToken.Value;
      }
      // May be set once, and only before the getter is read, since the getter fills the field; any
      // later set throws InvalidOperationException.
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
    /// <param name="pProjectFile"></param>
    /// <param name="pDownloadTimeOutInSeconds"></param>
    public AmazonS3ProjectFileDownloadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile,
                                                int pDownloadTimeOutInSeconds)
    {
      fMTStudioWebService = pStudioWebService;
      fMTProjectFile = pProjectFile;

      kMTDownloadTimeout = pDownloadTimeOutInSeconds;
    }

    /// <summary>
    /// Perform the download return true if successful
    /// </summary>
    /// <param name="pFullPath"></param>
    /// <returns></returns>
    public bool Download(string pFullPath)
    {
      Stream inputStream = null;
      Stream outputStream = null;

      AmazonS3 s3Client = null;
      GetObjectResponse response = null;
      GetObjectRequest request = null;

      AmazonS3Config s3Config = null;
      AWSCredentials credentials = null;

      // Only AmazonS3Exception is handled, so this method either returns true or throws;
      // cancellation and I/O errors reach the caller unchanged.
      try
      {
        // Only the first credential set and the first object in the response are used.
        MirilixCollaborationResponse downloadResults =
            fMTStudioWebService.DownloadS3ProjectFile(fMTProjectFile.Project.PublicID, fMTProjectFile.ID);

        var accessKeyInfo = new
        {
          AccessKey = downloadResults.AWSAccessKeys[0].AccessKeyID,
          SecretKey = downloadResults.AWSAccessKeys[0].SecretKey,
          SessionToken = downloadResults.AWSAccessKeys[0].SessionToken
        };
        var objectInfo = new
        {
          BucketName = downloadResults.S3Objects[0].BucketName,
          ObjectKey = downloadResults.S3Objects[0].ObjectKey
        };

        s3Config = CreateAmazonS3Config();
        credentials = CreateAWSCredentials(accessKeyInfo.AccessKey, accessKeyInfo.SecretKey, accessKeyInfo.SessionToken);
        s3Client = CreateAmazonS3Client(credentials, s3Config);

        // The output file is created, truncating any existing one, before GetObject runs, so a
        // failing request leaves an empty file behind.
        outputStream = CreateOutputStream(pFullPath);
        request = CreateGetObjectRequest(objectInfo.BucketName, objectInfo.ObjectKey);
        response = s3Client.GetObject(request);
        inputStream = response.ResponseStream;

        // The total comes from the project file's recorded Size, not from the S3 response.
        long totalBytes = fMTProjectFile.Size;
        long totalBytesTransferred = 0;

        // Each read is sized by the config's BufferSize.
        byte[] buffer = new byte[s3Config.BufferSize];
        int bytesRead = 0;

        // The last pass reads 0 bytes and writes nothing, but still raises one progress event and
        // checks for a cancel. A cancel is checked after each chunk is written, so the partial
        // file stays on disk.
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

        // Explicit close on success; the finally block also disposes both streams on every path,
        // including a cancel.
        outputStream.Close();
        inputStream.Close();

        return true;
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
      finally
      {
        if (inputStream != null)
          inputStream.Dispose();

        if (outputStream != null)
          outputStream.Dispose();

        // Response, credentials and client are disposed regardless of outcome; each null check
        // covers a failure before that object was created.
        if (response != null)
          response.Dispose();

        if (credentials != null)
          credentials.Dispose();

        if (s3Client != null)
          s3Client.Dispose();
      }
    }

    protected virtual AmazonS3Config CreateAmazonS3Config()
    {
      AmazonS3Config config = new AmazonS3Config();
      // Only the protocol is set, so the buffer size used by the read loop is the config's default
      // unless an override changes it.
      config.CommunicationProtocol = Protocol.HTTPS;

      return config;
    }

    protected virtual AWSCredentials CreateAWSCredentials(string pAccessKey, string pSecretKey, string pSessionToken)
    {
      return new SessionAWSCredentials(pAccessKey, pSecretKey, pSessionToken);
    }

    protected virtual AmazonS3 CreateAmazonS3Client(AWSCredentials credentials, AmazonS3Config config)
    {
      return new AmazonS3Client(credentials, config);
    }

    protected virtual Stream CreateOutputStream(string pFullPath)
    {
      // FileShare.None keeps other handles off the file while it is being written.
      return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
    }

    protected virtual GetObjectRequest CreateGetObjectRequest(string pBucketName, string pObjectKey)
    {
      return new GetObjectRequest
      {
        BucketName = pBucketName,
        Key = pObjectKey,
        Timeout = (int)TimeSpan.FromSeconds(kMTDownloadTimeout).TotalMilliseconds
      };
    }

  }
}
