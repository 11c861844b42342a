using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.S3;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects.Services;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.Transfers;
using Xunit;
using StorageLocationType = Mirilix.Studio.Client.SDK.Projects.StorageLocationType;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A project file's transfers as the project picks them for the file's storage location: a download from the
    /// server's database, and a new file added to cloud storage played by a loopback listener.
    /// </summary>
    public class ProjectFileTransferTests
    {
        /// <summary>The upload with its storage client pointed at the loopback listener.</summary>
        private sealed class LoopbackUpload : AmazonS3ProjectFileUploadOperation
        {
            private readonly string _serviceUrl;

            public LoopbackUpload(IStudioWebService service, IStudioProjectFile file, string serviceUrl)
                : base(service, file, 30, 10, 1)
            {
                _serviceUrl = serviceUrl;
            }

            protected override IAmazonS3 CreateAmazonS3(AWSCredentials credentials, AmazonS3Config config)
            {
                config.ServiceURL = _serviceUrl;
                config.ForcePathStyle = true;
                return base.CreateAmazonS3(credentials, config);
            }
        }

        [Fact]
        public void A_file_kept_in_the_servers_database_is_downloaded_from_the_web_service_to_the_local_path()
        {
            var calls = new List<object[]>();
            var service = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "DownloadProjectFile", args => new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4 plan rev 3")) },
            });
            var file = ProjectFile(StorageLocationType.StudioServerDB, new List<object[]>());
            var target = Path.Combine(Path.GetTempPath(), "mirilix-project-" + Guid.NewGuid().ToString("N") + ".pdf");
            var progress = new List<long>();

            var download = new OperationFactory().GetDownloadOperation(file, service);
            download.DownloadProgressEvent += (s, e) => progress.Add(e.Transferred);

            try
            {
                Assert.True(download.Download(target));

                Assert.Equal(new object[] { "111-222-333", 12, "DownloadProjectFile" }, Assert.Single(calls));
                Assert.Equal("%PDF-1.4 plan rev 3", File.ReadAllText(target));
                Assert.Equal(19, progress[progress.Count - 1]);
            }
            finally
            {
                File.Delete(target);
            }
        }

        [Fact]
        public void A_new_file_is_put_into_the_cloud_object_the_server_names_and_confirmed_under_its_new_id()
        {
            var port = SessionDocumentS3DownloadTests.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string method = null, path = null, authorization = null, body = null;
            var serve = Task.Run(() =>
            {
                var context = listener.GetContext();
                method = context.Request.HttpMethod;
                path = context.Request.Url.AbsolutePath;
                authorization = context.Request.Headers["Authorization"];
                body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.Headers["ETag"] = "\"1\"";
                context.Response.Close();
            });
            var source = Path.Combine(Path.GetTempPath(), "mirilix-project-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(source, "%PDF-1.4 new plan");
            var answer = new MirilixCollaborationResponse();
            answer.AWSAccessKeys.Add(new AWSAccessKey { AccessKeyID = "AKIDPROJECT", SecretKey = "secret", SessionToken = "token-2" });
            answer.S3Objects.Add(new S3Object { BucketName = "projects", ObjectKey = "111-222-333/40.pdf" });
            answer.ProjectFiles.Add(new ProjectFile { ID = 40 });
            var calls = new List<object[]>();
            var service = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "BeginS3AddProjectFile", args => answer },
            });
            var fileCalls = new List<object[]>();
            var upload = new LoopbackUpload(service, ProjectFile(StorageLocationType.AmazonS3Cloud, fileCalls), "http://127.0.0.1:" + port + "/");

            try
            {
                Assert.True(upload.Upload(source));

                Assert.True(serve.Wait(5000));
                Assert.Equal(new object[] { "111-222-333", 5, "new.pdf", CRC32.CalculateCRC(source), 17L, "BeginS3AddProjectFile" }, calls[0]);
                Assert.Equal(new object[] { "111-222-333", 40, "ConfirmS3AddProjectFile" }, calls[1]);
                Assert.Equal(2, calls.Count);
                Assert.Contains(new object[] { 40, "SetID" }, fileCalls);
                Assert.Equal("PUT", method);
                Assert.Equal("/projects/111-222-333/40.pdf", path);
                Assert.Contains("Credential=AKIDPROJECT/", authorization);
                Assert.Contains("%PDF-1.4 new plan", body);
            }
            finally
            {
                listener.Close();
                File.Delete(source);
            }
        }

        /// <summary>A project file of project 111-222-333 in folder 5, whose ID is the last one set (12 at first).</summary>
        private static IStudioProjectFile ProjectFile(StorageLocationType pStorageLocation, List<object[]> pCalls)
        {
            var project = ServiceFake<IProjectContext>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_PublicID", args => "111-222-333" },
            });
            var id = 12;
            return ServiceFake<IStudioProjectFile>.Make(pCalls, new Dictionary<string, Func<object[], object>>
            {
                { "get_Project", args => project },
                { "get_ID", args => id },
                { "SetID", args => { id = (int)args[0]; return null; } },
                { "get_ParentFolderID", args => 5 },
                { "get_Name", args => "new.pdf" },
                { "get_Size", args => 19L },
                { "get_StorageLocation", args => pStorageLocation },
            });
        }
    }
}
