extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View.Input.Add;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The leader tool (Revu registers it as "AddLeader") on the canvas of an open document.
    [Collection("Redline.Core")]
    public class AddLeaderJobs : IDisposable
    {
        private const string KEY = "AddLeader";

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-addleader-" + Guid.NewGuid().ToString("N"));
        private static readonly FieldInfo s_oCanvasContext = typeof(DocumentCanvas).GetField("mDocumentContext", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly RedlineContainer m_oHost;

        public AddLeaderJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            InputManager im = Redline.Core.InputManager;
            if (!im.IsDefaultInteractionMode)
            {
                im.SetDefaultInteraction(false);
            }
            s_oCanvasContext.SetValue(Redline.Core.ActiveDocumentCanvas, null);
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // A page with one free text note; the canvas is handed the loaded context as the view does
        // on Windows.
        private DocumentContext LoadNote()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "note.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /FreeText /Rect [100 100 200 150] /Contents (Note) /DA (0 g /Helv 12 Tf) >>",
            }));
            m_oHost.Activate(ctx);
            s_oCanvasContext.SetValue(Redline.Core.ActiveDocumentCanvas, ctx);
            ctx.Document.Pages[0].Annotations.Load(false, true);
            return ctx;
        }

        private static AddLeader StartLeaderTool()
        {
            InputManager im = Redline.Core.InputManager;
            if (!im.ContainsInteraction(KEY))
            {
                im.RegisterInteraction(KEY, pKey => new AddLeader(im, Redline.Core.UnitsManager, Redline.Core.BatchAnnotationManager, pKey));
            }
            im.SetCurrentInteraction(KEY);
            return Assert.IsType<AddLeader>(im.CurrentInteraction);
        }

        /// <summary>
        /// Started on an active note, the tool paints the canvas before the first mouse move
        /// without a leader to show.
        /// </summary>
        [Fact]
        public void StartedOnANoteTheToolPaintsBeforeTheFirstMove()
        {
            DocumentContext ctx = LoadNote();
            ctx.ProcessMultiSelectAnnotation(Assert.IsType<AnnotationFreeText>(ctx.Document.Pages[0].Annotations[0]));
            AddLeader tool = StartLeaderTool();

            using (IPDFBitmap bitmap = Factory.Worker.CreatePDFBitmap(400, 300, PDFPixelFormat.Format24bppRgb, 1f))
            {
                bitmap.Clear(BBColor.White);
                using (APDFGraphics g = Factory.Worker.CreatePDFGraphics(bitmap, APDFGraphicsType.Normal))
                {
                    tool.Paint(Redline.Core.ActiveDocumentCanvas, g);
                }
            }
            Assert.Equal(KEY, Redline.Core.InputManager.CurrentInteraction.Key);
        }
    }
}
