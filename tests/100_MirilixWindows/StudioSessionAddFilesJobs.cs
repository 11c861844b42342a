extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Mirilix.Framework;
using Mirilix.Studio.Client;
using Mirilix.Tests.CollabClient;
using Mirilix.Tests.Framework;
using Xunit;
using Resources = revu100::Mirilix.Windows.Properties.Resources;
using SessionDocumentsPanel = revu100::Mirilix.Windows.Tabs.Studio.Views.SessionDocumentsPanel;
using StudioClientUtil = revu100::Mirilix.Windows.Tabs.Studio.StudioClientUtil;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// Files added to a session (the program's container hands 223's SessionDocuments.AddDocument to
    /// SessionDocumentsPanel.HandleAddFiles): files that would take the session past its file count, a
    /// file over the session's size limit and a PDF/A document are refused with a message, before
    /// anything is queued.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioSessionAddFilesJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-sessionadd-" + Guid.NewGuid().ToString("N"));

        public StudioSessionAddFilesJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>The session's document list holding documents of the given names.</summary>
        private static SessionDocuments Session(params string[] pNames)
        {
            var documents = (SessionDocuments)FormatterServices.GetUninitializedObject(typeof(SessionDocuments));
            var files = pNames.Select(name => ServiceFake<IStudioSessionDocument>.Make(new List<object[]>(),
                new Dictionary<string, Func<object[], object>> { { "get_Name", args => name } })).ToList();
            typeof(SessionDocuments).GetField("m_files", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(documents, files);
            return documents;
        }

        private string Pdf(string pName, string pCatalog = "<< /Type /Catalog /Pages 2 0 R >>", params string[] pMore)
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), new[]
            {
                pCatalog,
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }.Concat(pMore).ToArray());
        }

        [Fact]
        public void Files_past_the_sessions_count_and_a_PDFA_document_are_refused()
        {
            string xmp = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">"
                + "<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\"><pdfaid:part>1</pdfaid:part>"
                + "<pdfaid:conformance>B</pdfaid:conformance></rdf:Description></rdf:RDF></x:xmpmeta>";
            string plain = Pdf("plan.pdf");
            string archive = Pdf("archive.pdf", "<< /Type /Catalog /Pages 2 0 R /Metadata 4 0 R >>",
                "<< /Type /Metadata /Subtype /XML /Length " + xmp.Length + " >>\nstream\n" + xmp + "\nendstream");
            var messages = new List<string>();
            HandlerErrMessage intercept = (kind, text) => messages.Add(text);
            Mirilix.Framework.Redline.Core.InterceptDialogMessages += intercept;
            try
            {
                var nine = Session(Enumerable.Range(1, 9).Select(i => "sheet" + i + ".pdf").ToArray());
                Assert.Empty(SessionDocumentsPanel.HandleAddFiles(nine, new[] { plain, archive }));
                Assert.Equal(new[] { string.Format(Resources.ErrStrSessionFileLimitReached, 10) }, messages);

                messages.Clear();
                Assert.Empty(SessionDocumentsPanel.HandleAddFiles(Session(), new[] { archive }));
                Assert.StartsWith("The PDF/A document ", messages.Last());
                Assert.Contains("archive.pdf", messages.Last());
            }
            finally
            {
                Mirilix.Framework.Redline.Core.InterceptDialogMessages -= intercept;
            }
        }

        // The server's MaxFileSize setting, which the program keeps in FILE_SIZE_LIMIT, is smaller
        // than the file: the file is refused with its size and the limit, and nothing is queued.
        [Fact]
        public void A_file_over_the_sessions_size_limit_is_refused()
        {
            string plain = Pdf("plan.pdf");
            var messages = new List<string>();
            HandlerErrMessage intercept = (kind, text) => messages.Add(text);
            Mirilix.Framework.Redline.Core.InterceptDialogMessages += intercept;
            long limit = StudioClientUtil.FILE_SIZE_LIMIT;
            StudioClientUtil.FILE_SIZE_LIMIT = 100;
            try
            {
                Assert.Empty(SessionDocumentsPanel.HandleAddFiles(Session(), new[] { plain }));
                Assert.Equal(new[] { string.Format(Resources.ErrStudioFileLimitExceeded, "plan.pdf",
                    StudioClientUtil.FormatByteSize(new FileInfo(plain).Length), "100 bytes") }, messages);
            }
            finally
            {
                StudioClientUtil.FILE_SIZE_LIMIT = limit;
                Mirilix.Framework.Redline.Core.InterceptDialogMessages -= intercept;
            }
        }
    }
}
