extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Data.ResponseObjects;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Project = Mirilix.Studio.Data.ResponseObjects.Project;
using ProjectType = Mirilix.Studio.Client.ProjectType;
using StudioDBProjectFileTransferUtility = revu100::Mirilix.Windows.Tabs.Studio.StudioDBProjectFileTransferUtility;
using UploadEventArgs = revu100::Mirilix.Windows.Tabs.Studio.StudioEventArgs.UploadEventArgs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration tab's transfer utility of a project kept in the server's database, over
    /// the panel's web service and the loopback server of <see cref="StudioServerJobs"/>.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioTransferUtilityJobs
    {
        [Fact]
        public void A_file_goes_up_to_its_project_folder_through_the_transfer_utility_and_takes_the_servers_id()
        {
            byte[] document = Encoding.ASCII.GetBytes("%PDF-1.4\n%plan of the tower\n%%EOF\n");
            var projects = new MirilixCollaborationResponse();
            projects.Projects.Add(new Project { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "bob@example.com", ContentHost = "db" });

            using (var server = new SoapServer(op =>
            {
                switch (op.Name)
                {
                    case "GetUserToken": return "<GetUserTokenResult>tok-1</GetUserTokenResult><errorCode>0</errorCode>";
                    case "GetProjectsJoined": return SoapServer.Result(op, Serialization.SerializeObjectToXML(projects));
                    case "UploadProjectFile": return "<UploadProjectFileResult>57</UploadProjectFileResult><errorCode>0</errorCode>";
                    case "GetErrorMessage": return SoapServer.Result(op, "The operation completed.");
                    default: return null;
                }
            }))
            using (new StudioServerJobs.PanelServer(server.Host))
            {
                var webService = (StudioWebService)StudioContainer.Instance.ResolveWebServiceReference();
                var project = new revu100::Mirilix.Windows.Tabs.Studio.Models.Project(webService.GetProjectsJoined().Projects.Single(), ProjectType.Joined);
                var file = (revu100::Mirilix.Windows.Tabs.Studio.Models.ProjectFile)project.CreateFile(3, "plan.pdf");

                string path = Path.Combine(Path.GetTempPath(), "g13-" + Guid.NewGuid().ToString("N") + ".pdf");
                File.WriteAllBytes(path, document);
                int crc = CRC32.CalculateCRC(path);
                UploadEventArgs progress = null;
                try
                {
                    Assert.True(StudioDBProjectFileTransferUtility.Create(webService, file).Upload(path, e => progress = e));
                }
                finally
                {
                    File.Delete(path);
                }

                Assert.Equal(57, file.ID);
                Assert.Equal(document.Length, progress.TotalBytesUploaded);
                // a file below one upload chunk goes in one call, into its folder under its name and CRC
                var upload = server.Seen.Single(o => o.Name == "UploadProjectFile");
                Assert.Contains(">111-222-333<", upload.Body);
                Assert.Contains(">3<", upload.Body);
                Assert.Contains(">plan.pdf<", upload.Body);
                Assert.Contains(">" + crc + "<", upload.Body);
            }
        }
    }
}
