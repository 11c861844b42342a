using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The script command FindMarkupParent asks the engine for the name of the markup that a named
    // markup on a page replies to; grouped markups are made on a page from their blobs.
    public class StudioRendererJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "studio-" + Guid.NewGuid().ToString("N"));

        public StudioRendererJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // Writes pObjects to pName, opens it and loads the markups of its first page.
        private Page OpenFirstPage(string pName, string[] pObjects)
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, pName), pObjects), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            return page;
        }

        [Fact]
        public void AReplyNamesItsParentAndAMarkupWithoutParentOrNameGivesNull()
        {
            Page page = OpenFirstPage("reply.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Square /NM (parent-1) /Rect [100 20 180 80] /Contents (first note) >>",
                "<< /Type /Annot /Subtype /Text /NM (reply-1) /IRT 4 0 R /Rect [100 20 120 40] /Contents (a reply) >>",
            });

            Assert.Equal("parent-1", StudioRendererAPI.FindParentName("reply-1", page));
            Assert.Null(StudioRendererAPI.FindParentName("parent-1", page));
            Assert.Null(StudioRendererAPI.FindParentName("no-such-markup", page));
        }

        // A link among the blobs is kept and put on the page with the markups.
        [Fact]
        public void AGroupFromBlobsKeepsALinkThatIsNotAMarkup()
        {
            Page page = OpenFirstPage("group.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });

            List<Annotation> group = StudioRendererAPI.CreateGroupedAnnotationFromBlobs(page.Document, page,
                new List<string> { "<< /Type /Annot /Subtype /Square /NM (square-1) /Rect [100 20 180 80] >>",
                                   "<< /Type /Annot /Subtype /Link /NM (link-1) /Rect [10 10 50 30] >>" },
                new List<string> { Annotation.NAME + "Square", Annotation.NAME + "Hyperlink" });

            Assert.IsType<AnnotationHyperlink>(group[1]);
            Assert.Contains(group[1], page.Annotations);
        }
    }
}
