using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Core.Application;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.API.Model;
using Mirilix.Windows.Utilities.Dependencies;
using Newtonsoft.Json;
using Xunit;
using static Mirilix.Studio.Client.SDK.Sessions.StudioSessionDocuments;
using ClientSessionDto = Mirilix.Studio.API.Client.Model.Sessions.SessionDto;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// 065's session jobs on a session joined from the loopback server: the session's document, a one-page
    /// PDF, carries Bob's square as the server stores it (the markup's export text, zipped); the engine's
    /// remote document opens the downloaded file with it.
    /// </summary>
    public partial class SessionConnectionTests
    {
        // The host's dialogs: the question is answered yes and the save dialog gives the path.
        private sealed class Dialogs : RealProxy
        {
            private readonly string path;
            public Dialogs(string path) : base(typeof(IStudioDialogService)) { this.path = path; }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object answer = call.MethodName == "PresentAlertViewYesNoAsync" ? Task.FromResult(true)
                    : call.MethodName == "PresentSaveFileDialog" ? Task.FromResult(new SaveFileDialogResult { OK = true, FileName = path })
                    : (object)Task.FromResult(0);
                return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>The server's session with a one-page document and Bob's square on it.</summary>
        private static Func<Request, object> SessionWithSquare(string dir)
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string file = SamplePdf.Write(Path.Combine(dir, "A-101.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            var drawn = new Documents().Open(file, true, out Documents.DocumentOpenResultEnu opened);
            var square = (AnnotationSquare)drawn.Pages[0].Annotations.Add(AnnotationTypeEnu.Square, null);
            square.RectangleF = new Mirilix.Core.Graphics.BBRectangleF(20, 20, 60, 40);
            square.Rebuild();
            string blob = Convert.ToBase64String(PDFUtil.StringToZippedByteArray(square.GetDataForExport()));
            drawn.Documents.Close(drawn, false);
            byte[] pdf = File.ReadAllBytes(file);
            var document = new SessionDocumentDto { DocumentID = 7, Name = "A-101.pdf", Size = pdf.Length, CRC = CRC32.CRCString(file), Location = "db", Created = new DateTime(2026, 1, 2), UploaderID = 5 };
            string markups = JsonConvert.SerializeObject(new[] { new { MarkupID = 31, PageNumber = 0, Type = "Square", CRC = "1a2b", Size = 3, SortKey = 1.0, UserID = 5, Blob = blob, MarkupResources = new object[0] } });
            return r =>
            {
                var path = r.Path.Split('?')[0];
                if (r.Method == "GET" && path == "/api/sessions/444-555-666")
                    return new ClientSessionDto { PublicID = "444-555-666", Name = "Tower review", AttendeeName = "Ann", Owner = 1, Version = 1, LastConnected = new DateTime(2026, 1, 3).Ticks };
                if (r.Method == "GET" && path == "/api/sessions/444-555-666/documents")
                    return new[] { document };
                if (r.Method == "GET" && path == "/api/sessions/444-555-666/documents/7")
                    return document;
                if (r.Method == "GET" && path == "/api/sessions/444-555-666/documents/7/content")
                    return pdf;
                if (r.Method == "GET" && path == "/api/documents/7/markups")
                    return Json(markups);
                return Api(r);
            };
        }

        [Fact]
        public void A_session_document_refused_upload_is_saved_as_a_local_copy_with_the_sessions_markups()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cacheDir);
            using (var server = new StudioServer(SessionWithSquare(cacheDir)))
            {
                try
                {
                    var session = Join(server, cacheDir);
                    // The session downloads its documents when joined; the jobs start once that is done.
                    Assert.True(Eventually(() => session.MyPermissions != null && session.Documents.Any() && session.Documents.Single().IsFileDownloaded().Result));
                    string copy = Path.Combine(cacheDir, "copy.pdf");
                    var documents = new Documents();
                    var handler = new DialogServicePermissionLostHandler((IStudioDialogService)new Dialogs(copy).GetTransparentProxy(), documents, new MainThreadInvokerDefault());

                    handler.HandleLostPermission(new UploadErrorHandler { Document = session.Documents.Single(), Reason = UploadErrorHandler.FailureReason.LostMarkupPermission }).Wait();

                    // The copy is written and closed off the calling thread.
                    Assert.True(Eventually(() => File.Exists(copy) && documents.Count == 0));
                    var saved = new Documents().Open(copy, true, out Documents.DocumentOpenResultEnu opened);
                    Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
                    Assert.Null(saved.RemoteDocument);
                    saved.Pages[0].Annotations.Load(false, true);
                    var square = Assert.Single(saved.Pages[0].Annotations.OfType<AnnotationSquare>());
                    Assert.Equal(60, square.RectangleF.Width, 1);
                    saved.Documents.Close(saved, false);
                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }

        // The combined report takes each session document with its session markups committed, then writes the
        // summary, which stands as the report's first page.
        [Fact]
        public void A_session_report_combines_its_documents_with_their_session_markups_before_the_summary()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cacheDir);
            using (var server = new StudioServer(SessionWithSquare(cacheDir)))
            {
                try
                {
                    var session = Join(server, cacheDir);
                    // The session downloads its documents when joined; the jobs start once that is done.
                    Assert.True(Eventually(() => session.MyPermissions != null && session.Documents.Any() && session.Documents.Single().IsFileDownloaded().Result));
                    var options = new SessionReportOptions
                    {
                        ReportType = ReportTypeEnum.CombineFiles, FullPath = Path.Combine(cacheDir, "report.pdf"), Title = "Tower review",
                        NotesTitle = "Notes", Notes = "", PageSize = PageSizeEnum.Letter, ShowDocuments = true, ShowRecord = true
                    };
                    var documents = new Documents();

                    var run = new SessionReportGenerator(session, documents).CreateReport(options, null, null);

                    Assert.True(run.Wait(TimeSpan.FromSeconds(60)));
                    Document report = documents.GetActiveAndInactiveDocuments().Single();
                    Assert.Equal(2, report.Pages.Count);
                    Assert.Contains("Tower review", report.Pages[0].TextData.GetText(c => true, ch => true));
                    Page sheet = report.Pages[1];
                    Assert.Equal(100, sheet.MediaBox.Height, 1);
                    sheet.Annotations.Load(false, true);
                    Assert.Equal(60, Assert.Single(sheet.Annotations.OfType<AnnotationSquare>()).RectangleF.Width, 1);
                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                }
                finally
                {
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }
    }
}
