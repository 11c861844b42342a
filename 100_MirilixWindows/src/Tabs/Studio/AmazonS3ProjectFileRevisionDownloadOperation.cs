/*
 * Downloads one stored revision of a project file from S3 to a local path. Download asks the web
 * service for temporary credentials and the revision's bucket, key and version ID, then fetches
 * exactly that object version over HTTPS and copies it to disk in buffer-sized pieces. Progress
 * uses the revision's recorded size, and setting Cancel in the callback throws
 * OperationCanceledException. Nested using blocks release the local file, the S3 response and the
 * client on every exit, and no error is caught.
 */
using Mirilix.Studio.Client;
namespace Mirilix.Windows.Tabs.Studio
{
    #region Using Directives

    using Amazon;
    using Amazon.Runtime;
    using Amazon.S3;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using System;
    using System.IO;

    #endregion Using Directives

    /// <summary>
    /// This operation takes no timeout, so apart from HTTPS the client runs with a default
    /// AmazonS3Config.
    /// </summary>
    public class AmazonS3ProjectFileRevisionDownloadOperation : IDownloadOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AmazonS3ProjectFileRevisionDownloadOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pProject">
        /// The <see cref="IProject"/>.
        /// </param>
        /// <param name="pRevision">
        /// <see cref="IProjectFileRevision"/> to download.
        /// </param>
        public AmazonS3ProjectFileRevisionDownloadOperation(
            IStudioWebService pStudioWebService, IProject pProject, IProjectFileRevision pRevision)
        {
            m_StudioWebService = pStudioWebService;
            m_Project = pProject;
            m_Revision = pRevision;
        }

        #endregion Constructors

        #region IDownloadOperation Interface

        /// <summary>
        /// Returns true only after the whole object is copied. Every failure and every cancel
        /// throws, so false is never returned.
        /// </summary>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            // The project's public ID, the revision's file ID and its revision ID together select
            // the version. Only the first credential entry and the first S3 object in the response
            // are used.
            var response = m_StudioWebService.DownloadS3ProjectFileVersion(m_Project.PublicID, m_Revision.ID, m_Revision.RevisionID);

            var credentials = new SessionAWSCredentials(response.AWSAccessKeys[0].AccessKeyID, response.AWSAccessKeys[0].SecretKey, response.AWSAccessKeys[0].SessionToken);
            {
                // This config is read only for BufferSize when the buffer is sized; the client is
                // built with its own config below.
                var clientConfig = new AmazonS3Config();
                clientConfig.UseHttp = false;

                using (var client = new AmazonS3Client(credentials, new AmazonS3Config()
                {
                    UseHttp = false
                }))
                {
                    // VersionId makes S3 return this stored version rather than the latest object
                    // under the key.
                    var s3GetObject = new Amazon.S3.Model.GetObjectRequest()
                    {
                        BucketName = response.S3Objects[0].BucketName,
                        Key = response.S3Objects[0].ObjectKey,
                        VersionId = response.S3Objects[0].VersionID
                    };

                    using (var cloudFile = client.GetObject(s3GetObject))
                    {
                        var responseStream = cloudFile.ResponseStream;

                        // The file is opened only after GetObject succeeds, so a failed request
                        // leaves an existing file at the path untouched. Once opened,
                        // FileMode.Create truncates it, and a cancel leaves the partial data in
                        // it.
                        using (Stream localFile = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            //Copy the file from S3 in chunks
                            long fileSize = m_Revision.RevisionSize;
                            long currentProgress = 0;
                            byte[] buffer = new byte[clientConfig.BufferSize];
                            int bytesRead;
                            // Each pass writes and reports whatever Read returned. The pass where
                            // Read returns 0 still reports once, with the final total, before the
                            // loop ends.
                            do
                            {
                                bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                                localFile.Write(buffer, 0, bytesRead);
                                currentProgress += bytesRead;

                                var args = new DownloadEventArgs(bytesRead, fileSize, currentProgress);

                                if (pCallback != null)
                                {
                                    pCallback(args);
                                }
                                if (args.Cancel)
                                {
                                    throw new OperationCanceledException();
                                }
                            }
                            while (bytesRead > 0);

                            return true;
                        }
                    }
                }
            }
        }

        #endregion IDownloadOperation Interface

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private IProject m_Project;
        private IProjectFileRevision m_Revision;

        #endregion Private Members
    }
}
