/*
 * Downloads one session document from S3 to a local path. The studio web service first supplies
 * temporary keys plus the bucket and object key. A client built from those keys then copies the
 * object into the output stream one buffer at a time, raising DownloadProgressEvent after each
 * read so subscribers can cancel. Inside Download, the protected factory methods create the
 * config, credentials, client, output stream and request in that order, and a subclass can
 * override any of them. False means no service response or a cancel; S3 errors and other
 * exceptions propagate to the caller.
 */
using System.Threading;
using DradeZa.Remote;
using System;
using System.IO;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Properties;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
    public class AmazonS3SessionFileDownloadOperation : IDownloadOperation
    {
        private event EventHandler<TransferEventArgs> mDownloadProgressEvent;

        readonly IStudioWebService mStudioWebService;
        readonly string mPublicSessionID;
        readonly int mDocumentID;
        readonly string mExpectedCRC;
        readonly int mDownloadTimeOutInSeconds;
        /// <summary>
        /// Expected length supplied by the caller. Progress reports use it as the total instead of
        /// any length reported by S3.
        /// </summary>
        readonly long mSize;
        
        /// <summary>
        /// Stays null until the CancelToken getter or setter first runs.
        /// </summary>
        CancellationToken? mCancelToken;

        public AmazonS3SessionFileDownloadOperation(IStudioWebService pStudioWebService, string pPublicSessionID, int pDocumentID,
            string pExpectedCRC, int pDownloadTimeOutInSeconds, long pSize)
        {
            mStudioWebService = pStudioWebService;
            mPublicSessionID = pPublicSessionID;
            mDocumentID = pDocumentID;
            mExpectedCRC = pExpectedCRC;
            mDownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            mSize = pSize;
        }

        public CancellationToken CancelToken
        {
            get
            {
                // The first read stores a default token, which never signals cancellation, and
                // from then on the setter throws. Download's read loop calls this getter, so a
                // real token has to be assigned before Download starts.
                if (!mCancelToken.HasValue)
                {
                    mCancelToken = new CancellationToken();
                }
                return mCancelToken.Value;
            }
            set
            {
                // Only one assignment is allowed, and none after the getter has run.
                if (mCancelToken.HasValue)
                {
                    throw new InvalidOperationException();
                }
                mCancelToken = value;
            }
        }
            
        
        public event EventHandler<TransferEventArgs> DownloadProgressEvent
        {
            add { mDownloadProgressEvent += value; }
            remove { mDownloadProgressEvent -= value; }
        }

        public bool Download(string pFullPath)
        {
            Stream responseStream = null;
            Stream outputStream = null;
            GetObjectRequest request = null;
            GetObjectResponse response = null;
            IAmazonS3 s3 = null;
            AmazonS3Config config = null;
            AWSCredentials credentials = null;

            try
            {
                var downloadSessionResponse = mStudioWebService.DownloadS3SessionDocument(mPublicSessionID, mDocumentID);
                // Without a response there is nothing to fetch, so false is returned before any
                // folder, file or client is created.
                if (downloadSessionResponse == null)
                {
                    return false;
                }

                // Get a new temp credentials for the S3 bucket
                var awsAccessKeyCredentials = new { AccessKey = downloadSessionResponse.AWSAccessKeys[0].AccessKeyID, SecretKey = downloadSessionResponse.AWSAccessKeys[0].SecretKey, SessionToken = downloadSessionResponse.AWSAccessKeys[0].SessionToken };
                var folderPath = new { BucketName = downloadSessionResponse.S3Objects[0].BucketName, ObjectKey = downloadSessionResponse.S3Objects[0].ObjectKey };

                config = CreateAmazonS3Config();
                credentials = CreateAWSCredentials(awsAccessKeyCredentials.AccessKey, awsAccessKeyCredentials.SecretKey,
                    awsAccessKeyCredentials.SessionToken);
                s3 = CreateAmazonS3(credentials, config);

                // Creates every missing parent folder of the target path; folders that already
                // exist are left as they are.
                Directory.CreateDirectory(Path.GetDirectoryName(pFullPath));

                outputStream = CreateOutputStream(pFullPath);

                request = CreateGetObjectRequest(folderPath.BucketName, folderPath.ObjectKey);

                // The output stream is already open at this point, so if this request fails, that
                // stream is still disposed by the finally block.
                response = s3.GetObject(request);
                responseStream = response.ResponseStream;

                if (responseStream.CanTimeout)
                {
                    // This read timeout per call is separate from the client Timeout that
                    // CreateAmazonS3Config sets.
                    responseStream.ReadTimeout = 30000;
                }

                long totalBytesToRead = mSize;
                long totalBytes = 0;

                // The buffer length comes from the SDK config, so each Read returns at most that
                // many bytes.
                var buffer = new byte[config.BufferSize];
                int bytesRead = 0;
                TransferEventArgs eventArgs;

                // A do-while loop, so the final zero-byte read still writes nothing and raises one
                // last progress event before the loop ends. Example: a 10-byte object read into a
                // larger buffer can give one read of 10 and one of 0, producing events (10, 10,
                // mSize) and (0, 10, mSize).
                do
                {
                    // Cancellation is checked before each read; returning here leaves closing the
                    // streams to the finally block.
                    if (CancelToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                    outputStream.Write(buffer, 0, bytesRead);
                    totalBytes += bytesRead;

                    eventArgs = new TransferEventArgs(bytesRead, totalBytes, totalBytesToRead);
                    if (mDownloadProgressEvent != null) 
                        mDownloadProgressEvent(this, eventArgs);

                    // A Cancel set by a subscriber stops the transfer only after the bytes just
                    // read have been written.
                    if (eventArgs.Cancel)
                    {
                        outputStream.Close();
                        responseStream.Close();
                        return false;
                    }
                } while (bytesRead > 0);
                outputStream.Close();
                responseStream.Close();

                return true;
            }
            catch (AmazonS3Exception ex)
            {
                // A skewed clock is reported as an InvalidOperationException with the clock
                // message. Every other S3 error is rethrown unchanged, and non-S3 exceptions have
                // no catch at all.
                if (ex.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                }
                throw;
            }
            finally
            {
                // Runs on every exit, including after the explicit Close calls above. Each object
                // is null-checked because a failure can happen before it is created.
                responseStream?.Dispose();
                outputStream?.Dispose();
                response?.Dispose();
                s3?.Dispose();
            }
        }

        /// <summary>
        /// Builds an HTTPS config whose client-wide Timeout is mDownloadTimeOutInSeconds; for
        /// example, 60 gives a 60-second timeout.
        /// </summary>
        protected virtual AmazonS3Config CreateAmazonS3Config()
        {
            return new AmazonS3Config
            {
                UseHttp = false,
                Timeout = TimeSpan.FromSeconds(mDownloadTimeOutInSeconds)
            };
        }

        protected virtual AWSCredentials CreateAWSCredentials(string pAccessKey, string pSecretKey, string pSessionToken)
        {
            return new SessionAWSCredentials(pAccessKey, pSecretKey, pSessionToken);
        }

        protected virtual IAmazonS3 CreateAmazonS3(AWSCredentials credentials, AmazonS3Config config)
        {
            return new AmazonS3Client(credentials, config);
        }

        /// <summary>
        /// Writes through a TempFileStream that is given the target path and the expected CRC; a
        /// subclass can return any writable stream instead.
        /// </summary>
        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new TempFileStream(pFullPath, mExpectedCRC, true, true);
        }

        protected virtual GetObjectRequest CreateGetObjectRequest(string pBucketName, string pObjectKey)
        {
            return new GetObjectRequest
            {
                BucketName = pBucketName,
                Key = pObjectKey
            };
        }

    }
}
