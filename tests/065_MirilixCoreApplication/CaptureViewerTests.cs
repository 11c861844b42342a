using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The capture viewer (065's CaptureViewerViewModel over CaptureSupport): it lists a markup's photos and videos,
    // and renaming one keeps its extension, refuses another capture's name and is one batch on the document.
    public class CaptureViewerTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "capture-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_oCalls = new List<string>();

        public CaptureViewerTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void Renaming_a_capture_keeps_its_extension_and_refuses_another_captures_name()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "capture.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 100 130 200] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false, true);
            var markup = (AnnotationMarkup)doc.Pages[0].Annotations[0];
            foreach (string name in new[] { "site.jpg", "notes.txt", "wall.jpg" })
            {
                File.WriteAllText(Path.Combine(m_sDir, name), name);
                markup.AddAttachment(Path.Combine(m_sDir, name));
            }

            var capture = new CaptureViewModel(CaptureStateEnum.Viewer, Fake<ICaptureSession>.Make(m_oCalls), markup);
            var viewer = new CaptureViewerViewModel(capture, markup, null, null, Fake<IBatchAnnotationManager>.Make(m_oCalls));
            Assert.Equal(new[] { "site.jpg", "wall.jpg" }, viewer.CaptureAttachmentList.Select(a => a.FileName).ToArray());

            var errors = new List<string>();
            viewer.CurrentAttachmentIndex = 1;
            Assert.False(viewer.RenameCapture("Site", errors.Add));
            Assert.Single(errors);
            Assert.Empty(m_oCalls);

            Assert.True(viewer.RenameCapture("east wall", errors.Add));
            Assert.Equal(new[] { "site.jpg", "notes.txt", "east wall.jpg" }, markup.Attachments.Select(a => a.FileName).ToArray());
            Assert.Equal(new[] { "Begin", "End" }, m_oCalls.ToArray());
        }

        [Fact]
        public void A_viewer_without_a_markup_has_no_captures_to_step_through()
        {
            var capture = new CaptureViewModel(CaptureStateEnum.Viewer, Fake<ICaptureSession>.Make(m_oCalls));
            var viewer = new CaptureViewerViewModel(capture, null, null, null, Fake<IBatchAnnotationManager>.Make(m_oCalls));
            Assert.False(viewer.MarkupHasValidAttachments());
            Assert.Empty(viewer.CaptureAttachmentList);
            Assert.False(viewer.NextPhotoCommand.CanExecute(null));
            Assert.False(viewer.DeleteCaptureCommand.CanExecute(null));
        }

        // An interface whose every call is recorded by name and returns nothing.
        private class Fake<T> : RealProxy
        {
            private readonly List<string> m_oCalls;

            private Fake(List<string> pCalls) : base(typeof(T))
            {
                m_oCalls = pCalls;
            }

            public static T Make(List<string> pCalls)
            {
                return (T)new Fake<T>(pCalls).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                m_oCalls.Add(call.MethodName);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
