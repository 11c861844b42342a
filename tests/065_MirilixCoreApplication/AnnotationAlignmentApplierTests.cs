using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // 065's alignment applier (the alignment toolbar's buttons): the selected markups of the active page are aligned
    // against the first one through the aligner factory, framed as one batch; a locked markup cancels the whole action.
    public class AnnotationAlignmentApplierTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "applier-" + Guid.NewGuid().ToString("N"));
        private readonly Page m_oPage;
        private readonly List<string> m_oCalls = new List<string>();

        public AnnotationAlignmentApplierTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "align.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 90 50] /Contents (primary) >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 100 130 200] /Contents (tall) >>",
                "<< /Type /Annot /Subtype /Square /Rect [200 20 240 40] /Contents (wide) >>",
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

        private AnnotationAlignmentApplier Applier(List<Annotation> pSelected)
        {
            var context = Fake<IDocumentContextCore>.Make(m_oCalls, new Dictionary<string, Func<object>>
            {
                { "get_ActiveAnnotations", () => pSelected },
                { "get_Document", () => m_oPage.Document },
                { "get_ActivePage", () => m_oPage },
                { "GetPagePosition", () => new PagePosition(null, 0) },
            });
            var batch = Fake<IBatchAnnotationManager>.Make(m_oCalls, new Dictionary<string, Func<object>>());
            var analytics = Fake<IAnalytics>.Make(m_oCalls, new Dictionary<string, Func<object>>());
            return new AnnotationAlignmentApplier(context, batch, analytics, new AnnotationAlignerFactory());
        }

        [Fact]
        public void Left_and_top_alignment_move_the_others_to_the_first_markup_in_one_batch()
        {
            var primary = m_oPage.Annotations[0];
            var others = new[] { m_oPage.Annotations[1], m_oPage.Annotations[2] };
            var applier = Applier(new List<Annotation> { primary, others[0], others[1] });

            applier.Align(AnnotationAlignmentEnu.Left);
            applier.Align(AnnotationAlignmentEnu.Top);

            var bounds = AnnotationAlignmentApplier.FindControlPointBounds(primary);
            foreach (var annot in others)
            {
                var moved = AnnotationAlignmentApplier.FindControlPointBounds(annot);
                Assert.Equal(bounds.X, moved.X, 2);
                Assert.Equal(bounds.Y + bounds.Height, moved.Y + moved.Height, 2);
            }
            Assert.Equal(new[] { "EventTrack", "Begin", "End", "EventTrack", "Begin", "End" }, m_oCalls.ToArray());
        }

        [Fact]
        public void A_locked_markup_or_a_single_selection_changes_nothing()
        {
            var tall = m_oPage.Annotations[1];
            var before = tall.Rect;
            Applier(new List<Annotation> { tall }).Align(AnnotationAlignmentEnu.Left);

            m_oPage.Annotations[2].Locked = true;
            Applier(new List<Annotation> { m_oPage.Annotations[0], tall, m_oPage.Annotations[2] }).Align(AnnotationAlignmentEnu.Left);

            Assert.Equal(before, tall.Rect);
            Assert.Empty(m_oCalls);
        }

        // An interface answered by name: the given members return their values, every call is recorded.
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
