using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.Transfers;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The transfers of the collaboration client over its web service: a PDF uploaded into a session's
    /// database storage, and a project file's check-in to cloud storage.
    /// </summary>
    public class FileTransferOperationTests
    {
        [Fact]
        public void A_pdf_uploaded_into_a_session_goes_with_its_crc_as_eight_hex_digits_and_takes_the_servers_document_id()
        {
            var path = TempPdf("%PDF-1.4 session upload");
            var calls = new List<object[]>();
            var service = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "UploadFile", args => { args[1] = new StreamReader((Stream)args[1]).ReadToEnd(); return 42; } },
            });
            var upload = new StudioDBSessionFileUploadOperation("123-456-789", "plan.pdf", @"C:\plans\plan.pdf", service, CancellationToken.None);

            Assert.True(upload.Upload(path));

            Assert.Equal(42, upload.DocumentID);
            var sent = Assert.Single(calls);
            Assert.Equal("123-456-789", sent[0]);
            Assert.Equal("%PDF-1.4 session upload", sent[1]);
            Assert.Equal("plan.pdf", sent[2]);
            Assert.Equal(@"C:\plans\plan.pdf", sent[3]);
            Assert.Equal(CRC32.CRCString(path), sent[4]);
            File.Delete(path);
        }

        [Fact]
        public void A_session_upload_the_server_refuses_reports_failure_and_keeps_no_document_id()
        {
            var path = TempPdf("%PDF-1.4 refused");
            var service = ServiceFake<IStudioWebService>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "UploadFile", args => { throw new InvalidOperationException("session closed"); } },
            });
            var upload = new StudioDBSessionFileUploadOperation("123-456-789", "plan.pdf", path, service, CancellationToken.None);

            Assert.False(upload.Upload(path));

            Assert.Equal(-1, upload.DocumentID);
            File.Delete(path);
        }

        [Fact]
        public void A_check_in_whose_start_brings_no_storage_keys_is_aborted_on_the_server_and_reports_failure()
        {
            var path = TempPdf("%PDF-1.4 revision 2");
            var calls = new List<object[]>();
            var service = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "BeginS3CheckinProjectFile", args => new MirilixCollaborationResponse() },
            });
            var checkIn = new AmazonS3ProjectFileCheckInOperation(service, ProjectFile("111-222-333", 7), 30, 5, 10);

            Assert.False(checkIn.CheckIn("revised", path, true));

            Assert.Equal(new[] { "BeginS3CheckinProjectFile", "AbortS3CheckinProjectFile" }, calls.ConvertAll(c => (string)c[c.Length - 1]));
            Assert.Equal(new object[] { "111-222-333", 7, "AbortS3CheckinProjectFile" }, calls[1]);
            File.Delete(path);
        }

        [Fact]
        public void A_check_in_the_server_will_not_start_is_aborted_and_its_error_passed_on()
        {
            var path = TempPdf("%PDF-1.4 revision 3");
            var calls = new List<object[]>();
            var service = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "BeginS3CheckinProjectFile", args => { throw new InvalidOperationException("item locked"); } },
            });
            var checkIn = new AmazonS3ProjectFileCheckInOperation(service, ProjectFile("111-222-333", 7), 30, 5, 10);

            var thrown = Assert.Throws<InvalidOperationException>(() => checkIn.CheckIn("revised", path, null));

            Assert.Equal("item locked", thrown.Message);
            Assert.Equal(new[] { "BeginS3CheckinProjectFile", "AbortS3CheckinProjectFile" }, calls.ConvertAll(c => (string)c[c.Length - 1]));
            File.Delete(path);
        }

        private static string TempPdf(string pText)
        {
            var path = Path.Combine(Path.GetTempPath(), "mirilix-transfer-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(path, pText);
            return path;
        }

        private static IStudioProjectFile ProjectFile(string pPublicProjectID, int pFileID)
        {
            var project = ServiceFake<IProjectContext>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_PublicID", args => pPublicProjectID },
            });
            return ServiceFake<IStudioProjectFile>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_Project", args => project },
                { "get_ID", args => pFileID },
            });
        }
    }
}
