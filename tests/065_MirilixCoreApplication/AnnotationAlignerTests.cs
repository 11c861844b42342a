using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // 065's size aligners (the Width/Height/Size buttons of the alignment toolbar) on markups of a document opened with
    // the engine: the first selected markup is the primary, the others take its size. The edge, middle and spacing
    // aligners go through the applier (AnnotationAlignmentApplierTests); these size aligners are made directly.
    public class AnnotationAlignerTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "align-" + Guid.NewGuid().ToString("N"));
        private readonly Page m_oPage;

        public AnnotationAlignerTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "align.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R 6 0 R 7 0 R 8 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 90 50] /Contents (primary) >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 100 130 200] /Contents (tall) >>",
                "<< /Type /Annot /Subtype /Text /Rect [200 200 220 220] /Contents (note) >>",
                "<< /Type /Annot /Subtype /Square /Rect [200 20 240 40] /Contents (group a) >>",
                "<< /Type /Annot /Subtype /Square /Rect [260 20 300 60] /Contents (group b) >>",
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

        private Annotation this[int i] => m_oPage.Annotations[i];

        private void Align(IAnnotationAligner pAligner, params int[] pIndexes)
        {
            var list = new List<Annotation>();
            foreach (int i in pIndexes)
                list.Add(this[i]);
            pAligner.Align(list[0], list);
        }

        [Fact]
        public void Markups_take_the_primary_width_height_or_size_and_a_note_keeps_its_own()
        {
            Align(new AnnotationAlignerWidth("Align Width"), 0, 1, 2);
            AssertSize(80, 100, this[1]);
            Assert.Equal(new BBRectangleF(200, 200, 20, 20), this[2].Rect); // a note is not resizable

            Align(new AnnotationAlignerHeight("Align Height"), 0, 1);
            AssertSize(80, 40, this[1]);

            var square = this[3];
            Align(new AnnotationAlignerSize("Align Size"), 0, 3);
            AssertSize(80, 40, square);
        }

        [Fact]
        public void A_note_as_primary_changes_nothing_and_a_group_keeps_its_aspect_ratio()
        {
            // the note cannot be resized, so there is no size to copy
            Align(new AnnotationAlignerSize("Align Size"), 2, 1);
            AssertSize(30, 100, this[1]);

            // a group of 100 x 40 brought to width 80 becomes 32 high; its child in the selection is skipped
            Annotation.GroupAnnotations(new List<Annotation> { this[3], this[4] });
            Annotation parent = this[3].IsGroupedParent ? this[3] : this[4];
            Annotation child = parent == this[3] ? this[4] : this[3];
            Assert.Equal(new BBSizeF(100, 40), parent.LayoutSize);
            AlignAll(new AnnotationAlignerWidth("Align Width"), this[0], parent, child);
            AssertSize(80, 32, parent);
        }

        // the size inside the border, which the aligners copy (the markup's Rect adds the line width around it)
        private static void AssertSize(float w, float h, Annotation pAnnot)
        {
            BBSizeF s = pAnnot.LayoutSize;
            Assert.Equal(new[] { w, h }, new[] { s.Width, s.Height }, (a, b) => Math.Abs(a - b) < 0.001f);
        }

        private static void AlignAll(IAnnotationAligner pAligner, params Annotation[] pAnnots)
        {
            pAligner.Align(pAnnots[0], new List<Annotation>(pAnnots));
        }
    }
}
