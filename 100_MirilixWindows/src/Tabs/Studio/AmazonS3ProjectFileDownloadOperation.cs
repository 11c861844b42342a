/*
 * Downloads the current content of a project file from S3 to a local path. Download asks the web
 * service for temporary credentials plus a bucket and key, opens an HTTPS client whose timeout
 * comes from the constructor, and copies the object's response stream to the file in buffer-sized
 * pieces. After each piece the callback gets the bytes read, the expected size and the running
 * total, and it may set Cancel. Nothing is caught, so every failure, cancel included, reaches the
 * caller as an exception, while the finally releases streams, response and client.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    #region Using Directives

    using Amazon.Runtime;
    using Amazon.S3;
    using Amazon.S3.Model;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using System;
    using System.IO;

    #endregion Using Directives

    /// <summary>
    /// Each instance is bound to one project file, and the download timeout given here is applied
    /// to the S3 client configuration.
    /// </summary>
    public class AmazonS3ProjectFileDownloadOperation : IDownloadOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AmazonS3ProjectFileDownloadOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pProjectFile">
        /// <see cref="IProjectFile"/> to download.
        /// </param>
        public AmazonS3ProjectFileDownloadOperation(
            IStudioWebService pStudioWebService, IProjectFile pProjectFile, int pDownloadTimeOutInSeconds)
        {
            m_StudioWebService = pStudioWebService;
            m_ProjectFile = pProjectFile;
            m_DownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
        }

        #endregion Constructors

        #region IDownloadOperation Interface

        /// <summary>
        /// Returns true once the copy completes. Any other outcome throws, so false is never
        /// returned.
        /// </summary>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            Stream stream = null;
            Stream localFile = null;
            IAmazonS3 client = null;
            GetObjectResponse cloudFile = null;
            GetObjectRequest request = null;
            AmazonS3Config clientConfig = null;

            try
            {
                // Only the first entry of AWSAccessKeys and S3Objects is used. An empty list
                // throws before any local file is created.
                var response = m_StudioWebService.DownloadS3ProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);

                var credentials = new
                {
                    AccessKey = response.AWSAccessKeys[0].AccessKeyID,
                    SecretKey = response.AWSAccessKeys[0].SecretKey,
                    SessionToken = response.AWSAccessKeys[0].SessionToken
                };

                var s3 = new
                {
                    BucketName = response.S3Objects[0].BucketName,
                    ObjectKey = response.S3Objects[0].ObjectKey
                };

                clientConfig = new AmazonS3Config();
                clientConfig.UseHttp = false;
                // GetObject times out through the client configuration.
                clientConfig.Timeout = TimeSpan.FromSeconds(m_DownloadTimeOutInSeconds);
                var awsCredentials = new SessionAWSCredentials(credentials.AccessKey, credentials.SecretKey, credentials.SessionToken);

                client = new AmazonS3Client(awsCredentials, clientConfig);
                // FileMode.Create truncates an existing file at this path. After a later failure
                // or cancel, the partial file is left on disk.
                localFile = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);

                request = new GetObjectRequest()
                {
                    BucketName = s3.BucketName,
                    Key = s3.ObjectKey,
                };

                cloudFile = client.GetObject(request);
                stream = cloudFile.ResponseStream;

                // The expected size comes from the project file's metadata, not from the S3
                // response, so the reported total can differ from the bytes actually written.
                long fileSize = m_ProjectFile.Size;
                long currentProgress = 0;
                // The buffer is sized by the client configuration's BufferSize, so each read
                // returns at most that many bytes.
                byte[] buffer = new byte[clientConfig.BufferSize];
                int bytesRead = 0;

                // The loop ends only when Read returns 0, and that last pass still calls the
                // callback. For example, if Read returns 10 and then 0, the callback sees chunks
                // of 10 and then 0, both with a running total of 10.
                do
                {
                    bytesRead = stream.Read(buffer, 0, buffer.Length);
                    localFile.Write(buffer, 0, bytesRead);
                    currentProgress += bytesRead;

                    var args = new DownloadEventArgs(bytesRead, fileSize, currentProgress);

                    if (pCallback != null)
                    {
                        pCallback(args);
                    }
                    if (args.Cancel)
                    {
                        // The exception is thrown after the chunk was written and reported, so the
                        // local file keeps the data received so far.
                        throw new OperationCanceledException();
                    }
                }
                while (bytesRead > 0);

                localFile.Close();
                stream.Close();

                return true;

            }
            finally
            {
                // This finally is what releases the streams, the response and the client when an
                // exception skips the Close calls above.
                if (stream != null)
                    stream.Dispose();

                if (localFile != null)
                    localFile.Dispose();

                if (cloudFile != null)
                    cloudFile.Dispose();

                if (client != null)
                    client.Dispose();

            }

        }

        #endregion IDownloadOperation Interface

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private IProjectFile m_ProjectFile;
        private int m_DownloadTimeOutInSeconds;

        #endregion Private Members
    }
}
