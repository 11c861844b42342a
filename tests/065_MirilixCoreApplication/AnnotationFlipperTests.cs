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
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // 065's flip commands (Flip Horizontal / Flip Vertical): the factory's flipper mirrors the selected markups
    // that can be mirrored about their own centre, inside one batch; the others stay as they are.
    public class AnnotationFlipperTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "flip-" + Guid.NewGuid().ToString("N"));
        private readonly Page m_oPage;
        private readonly List<string> m_oCalls = new List<string>();

        public AnnotationFlipperTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "flip.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /PolyLine /Rect [5 5 55 45] /Vertices [10 10 50 10 50 40] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 100 130 200] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            m_oPage = doc.Pages[0];
            m_oPage.Annotations.Load(false, true);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void Flip_horizontal_mirrors_a_polyline_about_its_centre_in_one_batch_and_leaves_a_square()
        {
            var polyline = (AnnotationPolyBase)m_oPage.Annotations[0];
            var square = m_oPage.Annotations[1];
            var squareRect = square.Rect;
            var context = Fake<IDocumentContextCore>.Make(m_oCalls, new Dictionary<string, Func<object>>
            {
                { "get_ActiveAnnotations", () => new List<Annotation> { polyline, square } },
                { "get_Document", () => m_oPage.Document },
                { "GetPagePosition", () => new PagePosition(null, 0) },
            });
            var batch = Fake<IBatchAnnotationManager>.Make(m_oCalls, new Dictionary<string, Func<object>>());

            var flipper = new AnnotationFlipperFactory().CreateFlipper(context, batch, AnnotationMarkup.MirrorModeEnum.Horizontal);
            flipper.Mirror();

            Assert.IsType<AnnotationFlipperHorizontal>(flipper);
            var points = polyline.Points.Select(p => (p.Point.X, p.Point.Y)).ToArray();
            Assert.Equal(new[] { (50f, 10f), (10f, 10f), (10f, 40f) }, points);
            Assert.Equal(squareRect, square.Rect);
            Assert.Equal(new[] { "Begin", "End" }, m_oCalls.ToArray());
        }

        [Fact]
        public void Nothing_selected_opens_no_batch()
        {
            var context = Fake<IDocumentContextCore>.Make(m_oCalls, new Dictionary<string, Func<object>>
            {
                { "get_ActiveAnnotations", () => new List<Annotation>() },
                { "get_Document", () => m_oPage.Document },
            });
            var batch = Fake<IBatchAnnotationManager>.Make(m_oCalls, new Dictionary<string, Func<object>>());

            new AnnotationFlipperFactory().CreateFlipper(context, batch, AnnotationMarkup.MirrorModeEnum.Vertical).Mirror();

            Assert.Empty(m_oCalls);
        }

        // An interface answered by name: the given members return their values, every other call is recorded.
        private class Fake<T> : RealProxy
        {
            private readonly List<string> m_oCalls;
            private readonly Dictionary<string, Func<object>> m_oAnswers;

            private Fake(List<string> pCalls, Dictionary<string, Func<object>> pAnswers) : base(typeof(T))
            {
                m_oCalls = pCalls;
                m_oAnswers = pAnswers;
            }

            public static T Make(List<string> pCalls, Dictionary<string, Func<object>> pAnswers)
            {
                return (T)new Fake<T>(pCalls, pAnswers).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                Func<object> answer;
                if (m_oAnswers.TryGetValue(call.MethodName, out answer))
                    return new ReturnMessage(answer(), null, 0, call.LogicalCallContext, call);
                m_oCalls.Add(call.MethodName);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
