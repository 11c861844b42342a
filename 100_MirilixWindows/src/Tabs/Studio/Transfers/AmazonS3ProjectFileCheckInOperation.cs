/*
 * Uploads a local file as a new check-in of a project file, with a direct S3 upload placed between
 * two server calls. The server is first told that the check-in begins and returns temporary
 * session credentials plus a bucket and object key. The file is then put to S3, retrying only on
 * AccessDenied until a time budget is spent, and finally the server is sent the file's CRC, size
 * and comment to confirm. Failures after the begin step report an abort to the server, and
 * CheckInProgressEvent handlers can set Cancel to stop the upload.
 */
using System;
using System.IO;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using DradeZa.Util;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
  /// <summary>
  /// Class that is capable of checking in a file to a Project using the 
  /// S3 protocol 
  /// </summary>
  public class AmazonS3ProjectFileCheckInOperation : ICheckInOperation
  {
    /// <summary>
    /// An event that fires when the check in status progresses
    /// </summary>
    public event EventHandler<TransferEventArgs> CheckInProgressEvent;

    private readonly IStudioWebService fMTStudioWebService;
    private readonly IStudioProjectFile fMTProjectFile;

    /// <summary>
    /// Retry budget in seconds, converted to milliseconds before the upload loop.
    /// </summary>
    private readonly int kMTRetryTime;

    /// <summary>
    /// Per-request timeout in seconds for each PutObject attempt.
    /// </summary>
    private readonly int kMTDownloadTimeOut;
    /// <summary>
    /// In milliseconds, unlike the other two values: it is passed straight to Thread.Sleep and
    /// added to the millisecond retry timer.
    /// </summary>
    private readonly int kMTDelayBetweenUploadAttempts;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pStudioWebService"></param>
    /// <param name="pProjectFile"></param>
    /// <param name="pDownloadTimeOutInSeconds"></param>
    /// <param name="pRetryTimeOutInSeconds"></param>
    /// <param name="pDelayBetweenUploadAttempts"></param>
    public AmazonS3ProjectFileCheckInOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile,
                                               int pDownloadTimeOutInSeconds, int pRetryTimeOutInSeconds,
                                               int pDelayBetweenUploadAttempts)
    {
      fMTStudioWebService = pStudioWebService;
      fMTProjectFile = pProjectFile;

      kMTRetryTime = pRetryTimeOutInSeconds;

      kMTDownloadTimeOut = pDownloadTimeOutInSeconds;
      kMTDelayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
    }
    
    /// <summary>
    /// Perform the upload return true if successful
    /// </summary>
    /// <param name="pComment"></param>
    /// <param name="pFullPath"></param>
    /// <returns></returns>
    public bool CheckIn(string pComment, string pFullPath)
    {
      AmazonS3 s3Client = null;

      // CRC and size are taken before any server call and sent only in the confirm step; an
      // unreadable path throws here before the server is contacted.
      int expectedCRC = CRC32.CalculateCRC(pFullPath);
      long expectedSize = new FileInfo(pFullPath).Length;
      MirilixCollaborationResponse checkinResults = null;

      // Let the server know we are about to check in, it will send back 
      // some AWS credentials
      try
      {
        checkinResults = fMTStudioWebService.BeginS3CheckinProjectFile(fMTProjectFile.Project.PublicID, fMTProjectFile.ID);
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex.ToString());
        try
        {
          // Even when begin fails an abort is attempted, and its own failure is only logged, so
          // the caller sees the begin exception.
          fMTStudioWebService.AbortS3CheckinProjectFile(fMTProjectFile.Project.PublicID, fMTProjectFile.ID);
        }
        catch (Exception abortException)
        {
          PDFUtil.Report.Err(abortException.ToString());
        }
        throw ex;
      }

      bool result;

      try
      {
        // Only the first credential set and the first object in the response are used.
        var accessKeyInfo = new
        {
          AccessKey = checkinResults.AWSAccessKeys[0].AccessKeyID,
          SecretKey = checkinResults.AWSAccessKeys[0].SecretKey,
          SessionToken = checkinResults.AWSAccessKeys[0].SessionToken
        };
        var objectInfo = new
        {
          BucketName = checkinResults.S3Objects[0].BucketName,
          ObjectKey = checkinResults.S3Objects[0].ObjectKey
        };

        var credentials = new SessionAWSCredentials(accessKeyInfo.AccessKey, accessKeyInfo.SecretKey, accessKeyInfo.SessionToken);
        s3Client = new AmazonS3Client(credentials);

        // For example, 60 seconds becomes 60000 ms.
        int maxUploadRetryTime = (int)TimeSpan.FromSeconds((double)kMTRetryTime).TotalMilliseconds;
        int uploadRetryTimer = 0;
        bool canceled = false;

        // The timer grows only on AccessDenied, by the delay. A 30000 ms budget with a 5000 ms
        // delay allows six attempts; a budget of 0 runs none and goes straight to the timeout.
        while (uploadRetryTimer < maxUploadRetryTime && !canceled)
        {
          try
          {
            EventHandler<PutObjectProgressArgs> progressHandler = null;

            PutObjectRequest request = new PutObjectRequest
            {
              BucketName = objectInfo.BucketName,
              Key = objectInfo.ObjectKey,
              Timeout = (int)TimeSpan.FromSeconds((double)kMTDownloadTimeOut).TotalMilliseconds
            };

            // The file is reopened on every attempt, so each retry sends it from the first byte;
            // FileShare.Read still lets other readers open it.
            using (Stream inputStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
              request.InputStream = inputStream;

              progressHandler = (sender, args) =>
              {
                // S3's cumulative and total byte counts are forwarded, and 0 is passed as the
                // first argument.
                TransferEventArgs transferArgs = new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes);
                if (CheckInProgressEvent != null)
                  CheckInProgressEvent(this, transferArgs);

                if (transferArgs.Cancel)
                {
                  // Closing the stream under the running PutObject makes that call fail, and the
                  // flag lets the generic catch below report the failure as a user cancel.
                  canceled = true;
                  request.InputStream.Close();
                }
              };

              request.PutObjectProgressEvent += progressHandler;
              s3Client.PutObject(request);
            }
            break;
          }
          catch (AmazonS3Exception ex)
          {
            // AccessDenied is retried after a sleep; every other S3 error leaves the loop at once.
            if (ex.ErrorCode == "AccessDenied")
            {
              Thread.Sleep(kMTDelayBetweenUploadAttempts);
              uploadRetryTimer += kMTDelayBetweenUploadAttempts;
            }
            else
            {
              // The clock-skew code is turned into a localized message, which the outer catch
              // recognizes and rethrows.
              if (ex.ErrorCode == "RequestTimeTooSkewed")
                throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);

              throw;
            }
          }
          catch (Exception ex)
          {
            // Other failures that were not a user cancel are passed on to the outer handler.
            if (canceled)
              throw new OperationCanceledException("Canceled by User", ex);
            throw;
          }
        }

        // Covers a cancel flag that was set while PutObject still returned normally.
        if (canceled)
          throw new OperationCanceledException("Canceled by User");

        // Reached only after AccessDenied retries use up the budget, because a successful put
        // breaks out with the timer still below it.
        if (uploadRetryTimer >= maxUploadRetryTime)
          throw new TimeoutException();

        // The server is confirmed only after a completed put, with the CRC and size taken before
        // the upload.
        fMTStudioWebService.ConfirmS3CheckinProjectFile(fMTProjectFile.Project.PublicID, fMTProjectFile.ID, expectedCRC, expectedSize, pComment);
        result = true;
      }
      catch (Exception ex)
      {
        // Any failure, including cancel, timeout and clock skew, is reported to the server as
        // aborted; the clock message is passed on to the user, all others surface as false.
        fMTStudioWebService.AbortS3CheckinProjectFile(fMTProjectFile.Project.PublicID, fMTProjectFile.ID);
        // The clock error is recognised by matching the message text against the resource string.
        // If the abort call above throws, that exception propagates instead of a false result.
        if (ex is InvalidOperationException && ex.Message == Resources.StrYourSystemClockIsNotSetToTheCorrectTime)
          throw;
        result = false;
      }
      finally
      {
        // The client is disposed on every outcome; it is null when the failure came before it was
        // created.
        if (s3Client != null)
          ((IDisposable)s3Client).Dispose();
      }

      return result;
    }
  }
}
