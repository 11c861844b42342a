using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The thumbnails panel's model (ThumbnailViewInfo over ThumbnailItems, as the thumbnail view takes it): a
    // document's pages become thumbnails with their labels, the active page is marked, the thumbnails are laid
    // out, a page's label is renamed from its thumbnail and its thumbnail image is drawn.
    public class ThumbnailTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "thumbs-" + Guid.NewGuid().ToString("N"));
        private readonly Document m_oDoc;

        private sealed class View : IThumbnailView
        {
            public int Width { get; set; }
            public int Height { get; set; }
            public bool ShowPageLabels { get; set; }
            public int ActivePageIndex { get; set; }
        }

        public ThumbnailTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "pages.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            m_oDoc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void A_documents_pages_become_thumbnails_laid_out_under_each_other_with_the_active_page_marked()
        {
            var info = new ThumbnailViewInfo(100);
            IDocumentContextCore context = Fake<IDocumentContextCore>.Make(new Dictionary<string, Func<object>>
            {
                { "get_Document", () => m_oDoc },
                { "get_ActivePageIndex", () => 1 },
            });

            Assert.True(info.SetDocumentContext(context));
            info.UpdateLayout(new View { Width = 300, Height = 400 });

            Assert.Equal(new[] { "1", "2", "3" }, info.ThumbnailItems.Select(t => t.PageLabel).ToArray());
            Assert.Equal(new[] { false, true, false }, info.ThumbnailItems.Select(t => t.IsActivePage).ToArray());
            Assert.Same(info.ThumbnailItems[1], info.ActiveTumbnail);
            // two 140-wide items fit across 300: three pages in two columns make two rows
            Assert.Equal(2, info.ColumnCount);
            Assert.Equal(2, info.RowCount);
            IThumbnailModel first = info.ThumbnailItems[0], second = info.ThumbnailItems[1];
            Assert.True(first.Width > first.Height);
            Assert.Equal(first.Location.X, second.Location.X);
            // the next thumbnail starts below the previous one plus the 8-point padding
            Assert.Equal(first.Height + 8, second.Location.Y - first.Location.Y);
        }

        [Fact]
        public void Thumbnails_of_landscape_and_portrait_pages_are_stacked_without_overlap()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "mixed.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 200] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            var info = new ThumbnailViewInfo(100);
            info.SetDocumentContext(Fake<IDocumentContextCore>.Make(new Dictionary<string, Func<object>>
            {
                { "get_Document", () => doc },
                { "get_ActivePageIndex", () => 0 },
            }));

            info.UpdateLayout(new View { Width = 150, Height = 400 });

            var items = info.ThumbnailItems;
            for (int i = 1; i < items.Count; i++)
                Assert.True(items[i].Location.Y >= items[i - 1].Location.Y + items[i - 1].Height, "thumbnail " + i + " overlaps the one above it");
        }

        [Fact]
        public void A_label_renamed_on_a_thumbnail_is_the_pages_label_and_its_image_is_drawn()
        {
            var item = new ThumbnailItem();
            item.SetPage(m_oDoc.Pages[0], 100);

            item.SetPageLabel("A-101");

            Assert.Equal("A-101", m_oDoc.Pages[0].PageLabel(true));
            Assert.Equal("A-101", item.PageLabel);
            Assert.Equal("2", m_oDoc.Pages[1].PageLabel(true));

            Assert.True(item.BuildCachedImage(1));
            Assert.True(m_oDoc.Pages[0].HasCachedImage(PageCachedImageType.Thumb));
        }

        // An interface answered by name: the given members return their values, every other call returns null.
        private class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, Func<object>> m_oAnswers;

            private Fake(Dictionary<string, Func<object>> pAnswers) : base(typeof(T))
            {
                m_oAnswers = pAnswers;
            }

            public static T Make(Dictionary<string, Func<object>> pAnswers)
            {
                return (T)new Fake<T>(pAnswers).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                Func<object> answer;
                return new ReturnMessage(m_oAnswers.TryGetValue(call.MethodName, out answer) ? answer() : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
