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
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The polylength split commands (Split / Split All): a polylength measurement is cut into
    // markups of its own kind, in one undoable step of the document.
    public class PolylengthSplitterTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "polysplit-" + Guid.NewGuid().ToString("N"));

        public PolylengthSplitterTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void Split_all_cuts_a_polylength_of_three_segments_into_three_polylengths_of_one_segment()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "poly.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /PolyLine /IT /PolyLineDimension /Rect [5 5 105 55] /Vertices [10 10 50 10 50 40 100 40]"
                    + " /Measure << /Type /Measure /Subtype /RL /R (1 in = 1 in) /X [<< /U (in) /C 0.0138889 /D 100 >>] /D [<< /U (in) /C 1 /D 100 >>] /A [<< /U (sq in) /C 1 /D 100 >>] >> >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            var polylength = Assert.IsType<AnnotationMeasurePerimeter>(page.Annotations[0]);
            var context = (IDocumentContextCore)new Answer(doc).GetTransparentProxy();
            var splitter = new PolylengthSplitter(context, 1f);

            Assert.True(splitter.CanSplitAll(polylength));
            splitter.SplitAll(polylength);

            var pieces = page.Annotations.OfType<AnnotationMeasurePerimeter>().ToList();
            Assert.Equal(3, pieces.Count);
            var segments = pieces.Select(p => string.Join(" ", p.Points.Select(q => q.Point.X + "," + q.Point.Y))).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "10,10 50,10", "50,10 50,40", "50,40 100,40" }, segments);
            Assert.False(doc.InTransaction);
        }

        // A document context that answers its document and page position; every other member answers null.
        private class Answer : RealProxy
        {
            private readonly Document m_oDocument;

            public Answer(Document pDocument) : base(typeof(IDocumentContextCore))
            {
                m_oDocument = pDocument;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object result = call.MethodName == "get_Document" ? m_oDocument
                    : call.MethodName == "GetPagePosition" ? new PagePosition(null, 0) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
