/*
 * Moves one project file between a local path and S3 storage, using short-lived session
 * credentials and a bucket and object key handed out by the studio web service for each call.
 * Download asks for that location and streams the object to disk. Upload and CheckIn follow a
 * begin, put, confirm sequence with the service. They retry the put while the fresh credentials
 * are refused and call the matching abort when the begin call or any later step fails. Callbacks
 * receive progress args whose Cancel flag stops the transfer, and every call works on the web
 * service and ProjectFile bound by Create.
 */
using System;
using System.Threading;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Models;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System.IO;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.IO;
using ProjectFile = Mirilix.Windows.Tabs.Studio.Models.ProjectFile;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AmazonS3ProjectFileTransferUtility : ITransferUtility
    {
        /// <summary>
        /// Budget in seconds for waiting between put retries; only the sleeps count toward it, not
        /// the time the put attempts themselves take.
        /// </summary>
        public readonly int RetryTimeOutInSeconds = 60;
        public readonly int UploadTimeOutInSeconds = 86400;
        /// <summary>
        /// Used as the S3 client timeout in Download and as the per-request timeout of every
        /// PutObject in Upload and CheckIn; 86400 seconds is 24 hours.
        /// </summary>
        public readonly int DownloadTimeOutInSeconds = 86400;
        /// <summary>
        /// Pause in milliseconds before the next put attempt, and also the amount added to the
        /// retry counter, so 60000 / 500 allows 120 refused attempts before the timeout.
        /// </summary>
        public readonly int DelayBetweenUploadAttempts = 500;

        /// <summary>
        /// The constructor is private, so this factory is the only way to get an instance; the
        /// object initializer can use the private setters because it runs inside the class.
        /// </summary>
        public static ITransferUtility Create(StudioWebService pStudioWebService, Models.ProjectFile pProjectFile)
        {
            return new AmazonS3ProjectFileTransferUtility{StudioWebService = pStudioWebService, ProjectFile = pProjectFile};
        }

        public StudioWebService StudioWebService { get; private set; }
        public ProjectFile ProjectFile { get; private set; }

        private AmazonS3ProjectFileTransferUtility() { }

        public bool Download(string pFullPath)
        {
            return Download(pFullPath, null);
        }

        /// <summary>
        /// Returns true once the whole object is written and false on a user cancel or a logged
        /// error; only an S3 clock-skew error escapes as an exception.
        /// </summary>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            Stream responseStream = null;
            Stream outputFile = null;
            IAmazonS3 s3Client = null;
            GetObjectResponse response = null;
            GetObjectRequest request = null;
            AmazonS3Config s3Config = null;
            try
            {
                // Only the first entry of each reply list is used, so an empty list raises an
                // index error that the generic handler logs and turns into false.
                MirilixCollaborationResponse response1 = StudioWebService.DownloadS3ProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                var awsAccessKey = new { AccessKey = response1.AWSAccessKeys[0].AccessKeyID, SecretKey = response1.AWSAccessKeys[0].SecretKey, SessionToken = response1.AWSAccessKeys[0].SessionToken };
                var s3Object = new { BucketName = response1.S3Objects[0].BucketName, ObjectKey = response1.S3Objects[0].ObjectKey };

                s3Config = new AmazonS3Config();
                s3Config.UseHttp = false;
                s3Config.Timeout = TimeSpan.FromSeconds(DownloadTimeOutInSeconds);
                var awsCredentials = new SessionAWSCredentials(awsAccessKey.AccessKey, awsAccessKey.SecretKey, awsAccessKey.SessionToken);
                s3Client = new AmazonS3Client(awsCredentials, s3Config);
                // FileMode.Create truncates or creates the target before the request is sent, so a
                // failed or cancelled download leaves an empty or partial file at pFullPath.
                outputFile = new FileStream(pFullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                request = new GetObjectRequest
                {
                    BucketName = s3Object.BucketName,
                    Key = s3Object.ObjectKey
                };

                response = s3Client.GetObject(request);
                responseStream = response.ResponseStream;

                // The progress total is the size recorded on ProjectFile, not a length taken from
                // the S3 response.
                long total = ProjectFile.Size;
                long totalRead = 0;
                var buffer = new byte[s3Config.BufferSize];
                var byteRead = 0;
                // The loop stops only after a read returns 0, so the callback is always called one
                // last time with zero bytes read.
                do
                {
                    byteRead = responseStream.Read(buffer, 0, buffer.Length);
                    outputFile.Write(buffer, 0, byteRead);
                    totalRead += byteRead;
                    var args = new DownloadEventArgs(byteRead, total,totalRead);

                    if (pCallback != null)
                        pCallback(args);

                    if (args.Cancel)
                    {
                        outputFile.Close();
                        responseStream.Close();
                        return false;
                    }
                } while (byteRead > 0);
                

                outputFile.Close();
                responseStream.Close();
                return true;

            }
            catch (AmazonS3Exception e)
            {
                // Clock-skew errors are rethrown to the caller; every other S3 error is logged and
                // becomes false.
                if (e.ErrorCode == "RequestTimeTooSkewed")
                    throw;

                PDFUtil.Report.Err(e.ToString());
                return false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
            finally
            {
                if (responseStream != null)
                    responseStream.Dispose();

                if (outputFile != null)
                    outputFile.Dispose();

                if (response != null)
                    response.Dispose();

                if (s3Client != null)
                    s3Client.Dispose();
            }
        }

        public bool Upload(string pFullPath)
        {
            return Upload(pFullPath, null);
        }

        /// <summary>
        /// Returns true after a confirmed upload and false for cancel, timeout and non-S3 failures
        /// after the begin call; a failed begin and any S3 error other than the two retried codes
        /// are rethrown after the abort attempt.
        /// </summary>
        public bool Upload(string pFullPath, Action<UploadEventArgs> pCallback)
        {
            var s3Client = (AmazonS3Client)null;
            // The CRC and length are computed outside any try block, so a missing or unreadable
            // file throws straight to the caller before any service call.
            var crc = CRC32.CalculateCRC(pFullPath);
            long size = new FileInfo(pFullPath).Length;

            MirilixCollaborationResponse response1 = null;
            try
            {
                response1 = StudioWebService.BeginS3AddProjectFile(ProjectFile.Project.PublicID, ProjectFile.ParentFolderID, ProjectFile.Name, crc, size);

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                // This abort passes the ProjectFile.ID held before the call, since the new ID is
                // read only from a successful begin reply.
                try
                {
                    StudioWebService.AbortS3AddProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                throw e;
            }


            try
            {
                var awsAccessKey = new { AccessKey = response1.AWSAccessKeys[0].AccessKeyID, SecretKey = response1.AWSAccessKeys[0].SecretKey, SessionToken = response1.AWSAccessKeys[0].SessionToken };
                var s3Object = new { BucketName = response1.S3Objects[0].BucketName, ObjectKey = response1.S3Objects[0].ObjectKey };

                // The server-assigned ID is stored on the shared ProjectFile before the put
                // because confirm and abort identify the file by it; it stays set even if the
                // upload later fails.
                ProjectFile.ID = response1.ProjectFiles[0].ID;

                var s3Config = new AmazonS3Config();
                s3Config.UseHttp = false;
                var awsCredentials = new SessionAWSCredentials(awsAccessKey.AccessKey, awsAccessKey.SecretKey, awsAccessKey.SessionToken);
                s3Client = new AmazonS3Client(awsCredentials, s3Config);
                
                int totalTime = (int)TimeSpan.FromSeconds(RetryTimeOutInSeconds).TotalMilliseconds;
                int time = 0;
                var canceled = false;
                while (time < totalTime && !canceled)
                {
                    try
                    {
                        EventHandler<StreamTransferProgressArgs> progressHandler = null;
                        // A fresh request and file stream are built for each attempt, so every
                        // retry sends the file from its first byte.
                        var request = new PutObjectRequest
                        {
                            BucketName = s3Object.BucketName,
                            Key = s3Object.ObjectKey,
                            Timeout = TimeSpan.FromSeconds(DownloadTimeOutInSeconds)
                        };
                        using (request.InputStream = new FileStream(pFullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                        {
                            // progressHandler is declared inside the attempt, so it is null here
                            // and each new request gets its own handler. Closing the input stream
                            // on cancel stops the put from reading; if the put then fails with a
                            // non-S3 exception, the generic catch below turns it into an
                            // OperationCanceledException.
                            request.StreamTransferProgress += progressHandler ?? (progressHandler = (sender, args) =>
                             {
                                 var eArgs = new UploadEventArgs(args.TotalBytes, args.TransferredBytes);

                                 if (pCallback != null)
                                     pCallback(eArgs);

                                 if (eArgs.Cancel)
                                 {
                                     canceled = true;
                                     request.InputStream.Close();
                                 }
                             });
                            s3Client.PutObject(request);
                        }
                        break;
                    }
                    catch (AmazonS3Exception ex)
                    {
                        // Any other S3 error leaves the loop and reaches the outer S3 handler,
                        // which aborts and rethrows it.
                        switch (ex.ErrorCode)
                        {
                            //These errors are thrown if the upload has not yet returned, but the credentials have taken off early.
                            case "InvalidAccessKeyId":
                            case "AccessDenied":
                                Thread.Sleep(DelayBetweenUploadAttempts);
                                time += DelayBetweenUploadAttempts;
                                break;
                            default:
                                throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // Every non-S3 failure of an attempt ends the loop here, and the outer
                        // generic handler logs it, aborts and returns false.
                        throw new OperationCanceledException("Canceled by User", e);
                    }
                }
                if (canceled)
                    throw new OperationCanceledException("Canceled by User");
                // Example: 120 refused attempts add 120 × 500 = 60000 ms, the loop ends without a
                // break and the upload times out.
                if(time >= totalTime)
                    throw new TimeoutException();

                // Confirm runs only after a successful put; if it throws, the generic handler
                // below aborts the add and returns false.
                StudioWebService.ConfirmS3AddProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                return true;
            }
            catch (AmazonS3Exception e)
            {
                // The add is aborted and the S3 error rethrown; an exception from the abort itself
                // is only logged, so the original error still propagates.
                PDFUtil.Report.Err(e.ToString());
                try
                {
                    StudioWebService.AbortS3AddProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                throw e;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                try
                {
                    StudioWebService.AbortS3AddProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                return false;
            }
            finally
            {
                if (s3Client != null)
                {
                    s3Client.Dispose();
                }
            }
        }

        public bool CheckIn(string pComment, string pFullPath)
        {
            return CheckIn(pComment, pFullPath, null);

        }

        /// <summary>
        /// Same begin, put, confirm pattern as Upload but for a new revision of an existing file:
        /// the ID is kept, and the CRC, size and comment go to the confirm call instead of the
        /// begin call.
        /// </summary>
        public bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback)
        {
            var s3Client = (AmazonS3Client)null;
            var crc = CRC32.CalculateCRC(pFullPath);
            long size = new FileInfo(pFullPath).Length;
            MirilixCollaborationResponse response1 = null;


            // invoke the web service
            try
            {
                response1 = StudioWebService.BeginS3CheckinProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                try
                {
                    StudioWebService.AbortS3CheckinProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                throw e;
            }

            try
            {


                // start uploading
                var awsAccessKey = new { AccessKey = response1.AWSAccessKeys[0].AccessKeyID, SecretKey = response1.AWSAccessKeys[0].SecretKey, SessionToken = response1.AWSAccessKeys[0].SessionToken };
                var s3Object = new { BucketName = response1.S3Objects[0].BucketName, ObjectKey = response1.S3Objects[0].ObjectKey };

                var awsCredentials = new SessionAWSCredentials(awsAccessKey.AccessKey, awsAccessKey.SecretKey, awsAccessKey.SessionToken);
                // This client is built without the AmazonS3Config used by Upload and Download, so
                // UseHttp and the client timeout keep their default values.
                s3Client = new AmazonS3Client(awsCredentials);
                var retryTimeOut = TimeSpan.FromSeconds(RetryTimeOutInSeconds);
                var timeWriting = 0;
                var totalTime = (int)retryTimeOut.TotalMilliseconds;

                var canceled = false;
                // Only AccessDenied is retried here, with the same 500 ms pause and 60000 ms
                // budget, so up to 120 attempts.
                while (timeWriting < totalTime && !canceled) 
                {
                    try
                    {

                        var request = new PutObjectRequest
                        {
                            BucketName = s3Object.BucketName,
                            Key = s3Object.ObjectKey,
                            Timeout = TimeSpan.FromSeconds(DownloadTimeOutInSeconds)
                        };
                        using (request.InputStream = new FileStream(pFullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                        {
                            request.StreamTransferProgress += delegate(object sender, StreamTransferProgressArgs args)
                            {
                                var args2 = new CheckInEventArgs(args.TotalBytes, args.TransferredBytes);

                                if (pCallback != null)
                                    pCallback(args2);

                                if (args2.Cancel)
                                {
                                    canceled = true;
                                    request.InputStream.Close();
                                }
                            };
                            s3Client.PutObject(request);
                        }
                        break;
                    }
                    catch (AmazonS3Exception ex)
                    {
                        if (ex.ErrorCode == "AccessDenied")
                        {
                            Thread.Sleep(DelayBetweenUploadAttempts);
                            timeWriting += DelayBetweenUploadAttempts;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // A non-storage error without a cancel is passed on to the outer handler.
                        if (canceled)
                        {
                            throw new OperationCanceledException("Canceled by User",e);
                        }
                        throw;
                    }
                }
                // A cancel flagged during an attempt that still completed counts as a cancel, and
                // an exhausted budget as a timeout; the bare catch below turns both into false.
                if (canceled)
                    throw new OperationCanceledException("Canceled by User");
                if(timeWriting >= totalTime)
                    throw new TimeoutException();

                //now tell the server to finalize the upload
                StudioWebService.ConfirmS3CheckinProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID, crc, size, pComment);
                return true;
            }
            catch
            {
                // Every exception from the try block, S3 errors included, ends here without
                // logging and becomes false after the abort; an exception from this abort call
                // propagates to the caller.
                StudioWebService.AbortS3CheckinProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);
                return false;
            }
            finally
            {
                if (s3Client != null)
                {
                    s3Client.Dispose();
                }
            }
        }
    }
}
