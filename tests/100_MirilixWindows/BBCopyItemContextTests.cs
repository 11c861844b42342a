using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Mirilix.Windows.View.Input;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    [Collection("Redline.Core")]
    public class BBCopyItemContextTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-copyitemcontext-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public BBCopyItemContextTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // A one-page document whose page holds the given number of square markups.
        private Document LoadDocument(int pMarkups)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            };
            var annots = new List<string>();
            for (int i = 0; i < pMarkups; i++)
            {
                annots.Add((4 + i) + " 0 R");
            }
            objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Annots [" + string.Join(" ", annots) + "] >>");
            for (int i = 0; i < pMarkups; i++)
            {
                objects.Add("<< /Type /Annot /Subtype /Square /Rect [10 10 20 20] >>");
            }
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "items" + pMarkups + ".pdf"), objects.ToArray()));
            Document document = ctx.Document;
            document.Pages[0].Annotations.Load(false, true);
            return document;
        }

        /// <summary>
        /// Items are pasted onto the context's page until it holds more than 500 markups; then a
        /// new letter-size page is inserted after it and becomes the page pasted to.
        /// </summary>
        [Fact]
        public void AFullPageGetsANewPageInsertedAfterIt()
        {
            Document document = LoadDocument(501);
            var context = new BBCopyItemContext(document);
            Assert.Same(document.Pages[0], context.Page);

            context.ProcessNewPageNeeded();

            Assert.Equal(2, document.Pages.Count);
            Assert.Same(document.Pages[1], context.Page);
            Assert.Equal(8.5f * 72, document.Pages[1].Width, 1);
            Assert.Equal(11f * 72, document.Pages[1].Height, 1);
        }

        /// <summary>
        /// A page of 500 markups still takes pastes: no page is added.
        /// </summary>
        [Fact]
        public void APageOfFiveHundredMarkupsKeepsTakingPastes()
        {
            Document document = LoadDocument(500);
            var context = new BBCopyItemContext(document);

            context.ProcessNewPageNeeded();

            Assert.Equal(1, document.Pages.Count);
            Assert.Same(document.Pages[0], context.Page);
        }

        /// <summary>
        /// The global context pastes into the program's own temporary document.
        /// </summary>
        [Fact]
        public void TheGlobalContextPastesIntoTheProgramsTemporaryDocument()
        {
            BBCopyItemContext context = BBCopyItemContext.Default;
            Assert.True(context.IsGlobalContext);
            Assert.Same(Redline.Core.Documents, context.Documents);
            Assert.Same(Redline.Core.TempDocument, context.Document);
        }
    }
}
