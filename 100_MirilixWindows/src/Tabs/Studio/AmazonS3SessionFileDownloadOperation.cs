/*
 * Downloads one session document from Amazon S3 into a local file. Download first asks the studio
 * web service for the document. It takes temporary AWS credentials and the bucket and key from the
 * first entry of each returned list, and builds an S3 client from them. The object body is copied
 * buffer by buffer into a TempFileStream tied to the expected CRC, and after every read the
 * caller's callback gets a progress event that can stop the copy. The reader, writer, response and
 * client are disposed in the finally block whether the method returns or throws.
 */
using System;
using System.IO;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using DradeZa.Remote;
using DradeZa.Util;

using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using System.Threading;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AmazonS3SessionFileDownloadOperation : IDownloadOperation
    {
        readonly IStudioWebService studioWebService;
        readonly String publicSessionID;
        readonly int documentID;
        readonly string expectedCRC;
        readonly int downloadTimeOutInSeconds;
        /// <summary>
        /// Expected length given by the caller; it is reported as the total in each progress event
        /// and is never compared with the bytes actually received.
        /// </summary>
        readonly Int64 size;


        public AmazonS3SessionFileDownloadOperation(IStudioWebService pStudioWebService, string pPublicSessionID, int pDocumentID, string pExpectedCRC, int pDownloadTimeOutInSeconds, Int64 pSize)
        {
            this.studioWebService = pStudioWebService;
            this.publicSessionID = pPublicSessionID;
            this.documentID = pDocumentID;
            this.expectedCRC = pExpectedCRC;
            this.downloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            this.size = pSize;
        }

        public bool Download(string pFullPath, Action<StudioEventArgs.DownloadEventArgs> pCallback)
        {
            Stream reader = null;
            Stream writer = null;
            GetObjectRequest request = null;
            GetObjectResponse response = null;
            IAmazonS3 amazonS3 = null;
            AmazonS3Config amazonConfig = null;

            try
            {
                Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response1 = this.studioWebService.DownloadS3SessionDocument(this.publicSessionID, this.documentID);


                // With no response there are no credentials or object location, so false is
                // returned before any client, folder or local file is created.
                if (response1 == null)
                {
                    return false;
                }

                var awsCredentials = new { AccessKey = response1.AWSAccessKeys[0].AccessKeyID, SecretKey = response1.AWSAccessKeys[0].SecretKey, SessionToken = response1.AWSAccessKeys[0].SessionToken };
                var command = new { BucketName = response1.S3Objects[0].BucketName, ObjectKey = response1.S3Objects[0].ObjectKey };

                amazonConfig = new AmazonS3Config();
                amazonConfig.UseHttp = false;

                SessionAWSCredentials credentials = new SessionAWSCredentials(awsCredentials.AccessKey, awsCredentials.SecretKey, awsCredentials.SessionToken);

                amazonS3 = new AmazonS3Client(credentials, amazonConfig);


                // Creates the target folder and any missing parents before the temp file stream
                // opens on that path; it does nothing when the folder already exists.
                Directory.CreateDirectory((Path.GetDirectoryName(pFullPath)));


                writer = new DradeZa.Remote.TempFileStream(pFullPath, this.expectedCRC, true, true);

                request = new GetObjectRequest();
                request.BucketName = command.BucketName;
                request.Key = command.ObjectKey;
                amazonConfig.Timeout = TimeSpan.FromSeconds(this.downloadTimeOutInSeconds);


                response = amazonS3.GetObject(request);
                reader = response.ResponseStream;
                reader.ReadTimeout = 30 * 1000; //Timeout the stream of incoming bytes after 30 seconds.

                long fileSize = this.size;
                long bytesRead = 0;
                // The copy buffer takes its length from the S3 config's BufferSize, so each pass
                // moves at most that many bytes.
                byte[] buffer = new byte[amazonConfig.BufferSize];
                int bytesCount = 0;

                do
                {
                    // A read of zero marks the end of the body, yet that pass still writes zero
                    // bytes and raises one last event with a chunk size of 0 before the loop
                    // exits. Example: a 10-byte object read in one pass gives events (10, size,
                    // 10), then (0, size, 10).
                    bytesCount = reader.Read(buffer, 0, buffer.Length);
                    writer.Write(buffer, 0, bytesCount);

                    bytesRead += bytesCount;

                    var eventArgs = new StudioEventArgs.DownloadEventArgs(bytesCount, fileSize, bytesRead);                    
                    pCallback?.Invoke(eventArgs);

                    // Cancel closes both streams and returns false; the finally block then
                    // disposes them along with the response and the client.
                    if (eventArgs.Cancel)
                    {
                        writer.Close();
                        reader.Close();
                        return false;
                    }
                    

                } while (bytesCount > 0);


                writer.Close();
                reader.Close();

                return true;
                
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();

                if (writer != null)
                    writer.Dispose();

                if (response != null)
                    response.Dispose();

                if (amazonS3 != null)
                    amazonS3.Dispose();
            }
        }
    }
}
