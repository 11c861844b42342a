using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Sequences;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // A document's numbering sequence: values are start + index * increment, and a typed value is read back to its index.
    public class BSISequenceItemTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));

        public BSISequenceItemTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // An increment of 0 is refused, so a value is still read back against the increment of 1.
        [Fact]
        public void AnIncrementOfZeroIsIgnoredWhenAValueIsReadBack()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            BSISequenceItem seq = doc.DocCatalog.CreateBSISequences().CreateSequence(
                SequenceStyle.Number, "", "", 1, 1, SequenceResetModeEnum.Document, false, "seq", "seq-1");

            seq.Increment = 0;

            Assert.False(seq.TryGetIndexFromValue("1", out _));   // index 0, but no markup uses it yet
        }

        // A markup leaving the sequence does not hand its successor an index still in use.
        [Fact]
        public void AMarkupAddedAfterTheFirstIsDroppedGetsANewIndex()
        {
            string note = "<< /Type /Annot /Subtype /FreeText /Rect [10 10 60 30] /Contents (n) /DA (/Helv 12 Tf 0 g) >>";
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "notes.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R 6 0 R 7 0 R] >>",
                note, note, note, note,
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            List<AnnotationFreeText> notes = page.Annotations.OfType<AnnotationFreeText>().ToList();
            BSISequenceItem seq = doc.DocCatalog.CreateBSISequences().CreateSequence(
                SequenceStyle.Number, "", "", 1, 1, SequenceResetModeEnum.Document, false, "seq", "seq-1");
            for (int i = 0; i < 3; i++)
                seq.Add(notes[i]);

            Assert.True(page.FlattenMarkupsToBBox(new List<Annotation> { notes[0] }, new BBRectangleF(0, 0, 50, 20), 0));
            seq.Add(notes[3]);

            Assert.Equal(3, notes[3].SequenceIndexNoInherit);
        }
    }
}
