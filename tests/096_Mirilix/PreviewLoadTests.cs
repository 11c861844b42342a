using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Preview;
using Mirilix.Preview.View.ToolBars;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Preview
{
    // The preview's job through its view model as the preview control drives it: a file is loaded
    // into the engine, the toolbar's page and rotation buttons change the document context and the
    // control hears of it through PropertyChanged, and unloading clears it.
    public class PreviewLoadTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "preview-" + Guid.NewGuid().ToString("N"));

        public PreviewLoadTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // Three pages, the second one landscape.
        private string WritePdf()
        {
            return WritePdf("three.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
        }

        private string WritePdf(string pName, string[] pObjects)
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), pObjects);
        }

        [Fact]
        public void A_file_is_loaded_paged_rotated_and_unloaded()
        {
            var model = new PreviewHandlerViewModel(false, Brushes.White);
            var modelChanges = new List<string>();
            var contextChanges = new List<string>();
            model.PropertyChanged += (s, e) => modelChanges.Add(e.PropertyName);
            model.PreviewDocumentContextPropertyChanged += (s, e) => contextChanges.Add(e.PropertyName);

            model.ProcessLoad(WritePdf());

            Assert.Null(model.ErrorMessage);
            Assert.Contains(nameof(PreviewHandlerViewModel.PreviewDocumentContext), modelChanges);
            PreviewDocumentContext context = model.PreviewDocumentContext;
            Assert.Equal(3, context.PageCount);
            Assert.Equal(1, context.ActivePage);
            Assert.False(context.PasswordRequired);

            // Fit mode: the active page is scaled to the view less a 10 px margin and centred.
            context.UpdateViewPortSize(new BBSize(420, 420));
            Assert.Equal(2f, context.Scale);
            Assert.Equal(new BBRectangleF(10, 110, 400, 200), context.PageContextsVisible[0].ScaledBBox);

            using (var control = new Control())
            {
                var next = new ToolBarButtonNextPage(control, model.Theme, model);
                var last = new ToolBarButtonLastPage(control, model.Theme, model);
                var rotate = new ToolBarButtonRotatePageCW(control, model.Theme, model);
                var rotateBack = new ToolBarButtonRotatePageCCW(control, model.Theme, model);

                next.OnClick();
                Assert.Equal(2, context.ActivePage);
                Assert.Contains(nameof(PreviewDocumentContext.ActivePage), contextChanges);
                last.OnClick();
                Assert.Equal(3, context.ActivePage);
                next.OnClick();                           // no page after the last one
                Assert.Equal(3, context.ActivePage);

                contextChanges.Clear();
                rotate.OnClick();
                Assert.Equal(90, context.ViewRotation);
                Assert.Equal(new[] { nameof(PreviewDocumentContext.ViewRotation) }, contextChanges);
                // Turned a quarter, the 200x100 page stands 100 wide and 200 high.
                Assert.Equal(new BBRectangleF(110, 10, 200, 400), context.PageContextsVisible[0].ScaledBBox);
                rotateBack.OnClick();
                rotateBack.OnClick();
                Assert.Equal(270, context.ViewRotation);
            }

            // Scroll mode: the pages stack at the view's width; the active page follows the scroll.
            context.ViewRotation = 0;
            context.PageViewMode = PageViewModeEnum.ScrollPage;
            context.UpdateViewPortSize(new BBSize(420, 100));
            context.ActivePage = 1;
            Assert.Equal(0f, context.DocumentScrollPosition);
            Assert.Equal(440f, context.DocumentScrollHeight, 3);     // 3 pages 133.3 high, 10 px apart and around
            Assert.Equal(400f / 300f, context.Scale, 3);
            context.DocumentScrollPosition = 300;
            Assert.Equal(3, context.ActivePage);
            Assert.Equal(-300f, context.ScrollOffset);

            modelChanges.Clear();
            model.ProcessUnload();
            Assert.Null(model.PreviewDocumentContext);
            Assert.Contains(nameof(PreviewHandlerViewModel.PreviewDocumentContext), modelChanges);
            Assert.Equal(0, context.PageCount);
        }

        // The preview's rendering service, as the preview control asks it while it paints: a
        // request for the visible page's box comes back, through the given context, with the page
        // drawn into a bitmap.
        [Fact]
        public void The_visible_page_is_rendered_by_the_preview_rendering_service()
        {
            string path = WritePdf("red.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 25 >>\nstream\n1 0 0 rg 0 0 200 100 re f\nendstream",
            });
            var model = new PreviewHandlerViewModel(false, Brushes.White);
            model.ProcessLoad(path);
            PreviewDocumentContext context = model.PreviewDocumentContext;
            context.UpdateViewPortSize(new BBSize(420, 220));
            PreviewPageContext page = context.PageContextsVisible[0];

            var service = new Mirilix.Preview.Services.PreviewRenderingService(new System.Threading.SynchronizationContext());
            var answered = new System.Threading.ManualResetEventSlim();
            Mirilix.Preview.Services.PreviewRenderResult result = null;
            var request = service.BuildRequest(page, page.GetRenderBox(new BBRectangleF(0, 0, 420, 220)), context.Scale, context.ViewRotation, 96);
            service.ProcessRequests(r => { result = r; answered.Set(); }, new List<Mirilix.Preview.Services.PreviewRenderResult> { request });

            Assert.True(answered.Wait(TimeSpan.FromSeconds(20)));
            Bitmap bitmap = result.PDFBitmap.Bitmap;
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2).ToArgb());
            model.ProcessUnload();
        }

        [Fact]
        public void A_file_that_does_not_exist_sets_the_error_message()
        {
            var model = new PreviewHandlerViewModel(false, Brushes.White);
            var modelChanges = new List<string>();
            model.PropertyChanged += (s, e) => modelChanges.Add(e.PropertyName);

            string missing = Path.Combine(m_sDir, "none.pdf");
            model.ProcessLoad(missing);

            Assert.Null(model.PreviewDocumentContext);
            Assert.Contains(missing, model.ErrorMessage);
            Assert.Equal(new[] { nameof(PreviewHandlerViewModel.ErrorMessage) }, modelChanges);
        }
    }
}
