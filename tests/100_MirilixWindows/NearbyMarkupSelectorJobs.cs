extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The popup list of the markups under a click (NearbyMarkupSelector) on the canvas of an open document.
    [Collection("Redline.Core")]
    public class NearbyMarkupSelectorJobs : IDisposable
    {
        private const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly FieldInfo s_oCanvasContext = typeof(DocumentCanvas).GetField("mDocumentContext", Inner);

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-nearby-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public NearbyMarkupSelectorJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            s_oCanvasContext.SetValue(Redline.Core.ActiveDocumentCanvas, null);
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A click where two rectangles meet lists those two (not the one far off), and a press and
        /// release on the list's second row, or near the first row's lower edge, makes that markup
        /// the active one.
        /// </summary>
        [Fact]
        public void TheMarkupsUnderAClickAreListedAndOneIsPicked()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "marks.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [50 100 150 200] /Subj (Lower) /C [1 0 0] >>",
                "<< /Type /Annot /Subtype /Square /Rect [50 200 150 280] /Subj (Upper) /C [0 0 1] >>",
                "<< /Type /Annot /Subtype /Square /Rect [330 20 380 60] /Subj (Far) /C [0 1 0] >>",
            }));
            m_oHost.Activate(ctx);
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            s_oCanvasContext.SetValue(canvas, ctx);
            Page page = ctx.Document.Pages[0];
            page.Annotations.Load(false, true);

            var selector = new NearbyMarkupSelector(ctx);
            selector.ShowMarkupSelector(canvas, canvas.PDFToScreen(new BBPointF(100, 200)));
            Assert.True(selector.IsMarkupSelectorVisible);
            Assert.Equal(new Annotation[] { page.Annotations[0], page.Annotations[1] }, selector.NearbyAnnotations);

            // The list's rows, as its paint and mouse handling lay them out.
            object[] metrics = { canvas, 0, 0f, 0f, BBRectangleF.Empty };
            typeof(NearbyMarkupSelector).GetMethod("CalculateSelectorMetrics", Inner).Invoke(selector, metrics);
            float spacing = (float)metrics[2];
            BBRectangleF list = (BBRectangleF)metrics[4];
            var row2 = new BBPoint((int)(list.X + list.Width / 2), (int)(list.Y + spacing * 1.5f));
            Assert.True((bool)typeof(NearbyMarkupSelector).GetMethod("ProcessMouseDown", Inner).Invoke(selector, new object[] { canvas, row2 }));
            Assert.True((bool)typeof(NearbyMarkupSelector).GetMethod("ProcessMouseUp", Inner).Invoke(selector, new object[] { canvas, row2 }));
            Assert.Same(page.Annotations[1], ctx.ActiveAnnotation);

            // Rows start below the list's top padding, so a press and release just above the first
            // row's lower edge picks the first markup, not the one below it.
            float padding = (float)metrics[3];
            var row1Bottom = new BBPoint((int)(list.X + list.Width / 2), (int)Math.Floor(list.Y + padding + spacing) - 1);
            Assert.True((bool)typeof(NearbyMarkupSelector).GetMethod("ProcessMouseDown", Inner).Invoke(selector, new object[] { canvas, row1Bottom }));
            Assert.True((bool)typeof(NearbyMarkupSelector).GetMethod("ProcessMouseUp", Inner).Invoke(selector, new object[] { canvas, row1Bottom }));
            Assert.Same(page.Annotations[0], ctx.ActiveAnnotation);

            // A click on empty page lists nothing and hides the list.
            selector.ShowMarkupSelector(canvas, canvas.PDFToScreen(new BBPointF(250, 150)));
            Assert.False(selector.IsMarkupSelectorVisible);
            Assert.Empty(selector.NearbyAnnotations);
        }
    }
}
