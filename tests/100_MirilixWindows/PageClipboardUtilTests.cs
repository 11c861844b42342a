extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using Mirilix.Tests.Framework;
using Xunit;
using PageClipboardUtil = revu100::Mirilix.Windows.Support.PageClipboardUtil;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    [Collection("Redline.Core")]
    public class PageClipboardUtilTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-pageclipboard-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;
        private readonly List<Document> m_oOpened = new List<Document>();

        public PageClipboardUtilTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            foreach (Document document in m_oOpened)
            {
                Redline.Core.Documents.Close(document, false, false, false);
            }
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // A document whose pages have the given widths (all 792 points high).
        private Document LoadDocument(string pName, params int[] pWidths)
        {
            var kids = new List<string>();
            for (int i = 0; i < pWidths.Length; i++)
            {
                kids.Add((3 + i) + " 0 R");
            }
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + pWidths.Length + " >>",
            };
            foreach (int width in pWidths)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " 792] >>");
            }
            Document document = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, pName), objects.ToArray())).Document;
            m_oOpened.Add(document);
            return document;
        }

        /// <summary>
        /// Copying pages writes them to the copy buffer file and describes them as the buffer's path,
        /// the source file and the page indexes; pasting that description inserts the buffer's pages
        /// after the given page.
        /// </summary>
        [Fact]
        public void CopiedPagesArePastedAfterTheGivenPage()
        {
            Document source = LoadDocument("source.pdf", 300, 400, 500);
            Document target = LoadDocument("target.pdf", 612, 700);

            string data = PageClipboardUtil.GetCopyPageData(source, new List<int> { 1, 2 });

            string[] lines = data.Split('\n');
            Assert.Equal(3, lines.Length);
            Assert.Equal("CopyBuffer.pdf", Path.GetFileName(lines[0]));
            Assert.True(File.Exists(lines[0]));
            Assert.Equal(source.FileName, lines[1]);
            Assert.Equal("Pages:1:2", lines[2]);

            bool pasted = PageClipboardUtil.PastePages(target, 0, data, "Paste", out int pageCount, out string fileName, Redline.Core.InputManager);

            Assert.True(pasted);
            Assert.Equal(2, pageCount);
            Assert.Equal(lines[0], fileName);
            Assert.Equal(4, target.DocCatalog.Pages.Count);
            Assert.Equal(new[] { 612f, 400f, 500f, 700f }, new[]
            {
                target.DocCatalog.Pages[0].Width, target.DocCatalog.Pages[1].Width,
                target.DocCatalog.Pages[2].Width, target.DocCatalog.Pages[3].Width
            });
        }

        /// <summary>
        /// A description whose buffer file is gone pastes nothing.
        /// </summary>
        [Fact]
        public void AMissingCopyBufferPastesNothing()
        {
            Document target = LoadDocument("target.pdf", 612);

            bool pasted = PageClipboardUtil.PastePages(target, 0, Path.Combine(m_sDir, "gone.pdf") + "\nx.pdf\nPages:0", "Paste", out int pageCount, out _, Redline.Core.InputManager);

            Assert.False(pasted);
            Assert.Equal(-1, pageCount);
            Assert.Equal(1, target.DocCatalog.Pages.Count);
        }

        /// <summary>
        /// A copy buffer that exists but cannot be read as a PDF pastes nothing.
        /// </summary>
        [Fact]
        public void AnUnreadableCopyBufferPastesNothing()
        {
            Document target = LoadDocument("target.pdf", 612);
            string buffer = Path.Combine(m_sDir, "CopyBuffer.pdf");
            File.WriteAllText(buffer, "not a pdf");

            bool pasted = PageClipboardUtil.PastePages(target, 0, buffer + "\nx.pdf\nPages:0", "Paste", out _, out _, Redline.Core.InputManager);

            Assert.False(pasted);
            Assert.Equal(1, target.DocCatalog.Pages.Count);
        }
    }
}
