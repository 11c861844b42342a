using System;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Forms;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class AcroFormTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));

        public AcroFormTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// After one of a form's two text fields is deleted, the form counts one field, even when
        /// it was counted before the deletion.
        /// </summary>
        [Fact]
        public void ADeletedFieldIsNoLongerCounted()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "form.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R 5 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (first) /Rect [10 10 90 30] /P 3 0 R >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (second) /Rect [10 50 90 70] /P 3 0 R >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            AcroForm form = doc.DocCatalog.AcroForm;
            Assert.Equal(2, form.Count);

            form.DeleteField(form[0]);

            Assert.Equal(1, form.Count);
        }

        /// <summary>
        /// Resetting a form checks the kid of a checkbox group whose ON name is the group default,
        /// also when another kid is a subgroup without a widget of its own.
        /// </summary>
        [Fact]
        public void ResetChecksTheDefaultKidOfAGroupWithASubgroup()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "group.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [5 0 R 7 0 R] >>",
                "<< /FT /Btn /T (g) /V /Off /DV /Yes /Kids [5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /Parent 4 0 R /AS /Off /AP << /N << /Yes 8 0 R /Off 8 0 R >> >> /Rect [10 10 30 30] /P 3 0 R >>",
                "<< /T (sub) /Parent 4 0 R /Kids [7 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /Parent 6 0 R /AS /Off /AP << /N << /No 8 0 R /Off 8 0 R >> >> /Rect [10 50 30 70] /P 3 0 R >>",
                "<< /Length 0 >>\nstream\n\nendstream",
            }), true, out Documents.DocumentOpenResultEnu _);
            AcroFormFieldButtonCheckBox group = Assert.IsAssignableFrom<AcroFormFieldButtonCheckBox>(doc.DocCatalog.AcroForm[0]);
            doc.Pages[0].Annotations.Load(false);

            doc.DocCatalog.AcroForm.ResetAll();

            Assert.True(((AcroFormFieldButtonCheckBox)group.Kids[0]).Checked);
        }

        /// <summary>
        /// A text group field added to a form is written as a text field: once the document is
        /// saved and opened again, the group is a text field.
        /// </summary>
        [Fact]
        public void AnAddedTextGroupIsATextFieldAfterSaving()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "form.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (first) /Rect [10 10 90 30] /P 3 0 R >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            doc.DocCatalog.AcroForm.AddTextGroupField(doc.Pages[0], "group", 0);
            string saved = Path.Combine(m_sDir, "saved.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Document reopened = new Documents().Open(saved, true, out Documents.DocumentOpenResultEnu _);

            Assert.IsAssignableFrom<AcroFormFieldText>(reopened.DocCatalog.AcroForm.Cast<AcroFormField>().Single(field => field.NameFull == "group"));
        }

        /// <summary>
        /// A signature that locks a field of a group, named in full as "a.b", shows the document as
        /// changed after that field's appearance was changed in a later revision.
        /// </summary>
        [Fact]
        public void ASignatureLockingAGroupedFieldSeesItsChange()
        {
            var latin1 = Encoding.GetEncoding("iso-8859-1");
            string path = Path.Combine(m_sDir, "signed.pdf");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R 5 0 R] /SigFlags 3 >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Sig /T (sig) /V 8 0 R /Rect [0 0 0 0] /P 3 0 R >>",
                "<< /T (a) /Kids [6 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (b) /Parent 5 0 R /V (old) /Rect [10 10 90 30] /P 3 0 R /AP << /N 7 0 R >> >>",
                "<< /Length 0 >>\nstream\n\nendstream",
                "<< /Type /Sig /Filter /Adobe.PPKLite /SubFilter /adbe.pkcs7.detached /ByteRange [0 0 0 LENGTH] " +
                "/Reference [<< /Type /SigRef /TransformMethod /FieldMDP /TransformParams << /Type /TransformParams /Action /Include /Fields [(a.b)] /V /1.2 >> >>] >>",
            };
            // The signed revision's length, written in ten digits so that writing it keeps the length.
            objects[7] = objects[7].Replace("LENGTH", "0000000000");
            int signedLength = File.ReadAllBytes(SamplePdf.Write(path, objects)).Length;
            objects[7] = objects[7].Replace("0000000000", signedLength.ToString("D10"));
            SamplePdf.Write(path, objects);

            // A later revision changes the locked field's appearance.
            var update = new StringBuilder();
            int offset = signedLength;
            update.Append("7 0 obj\n<< /Length 5 >>\nstream\nBT ET\nendstream\nendobj\n");
            int xref = signedLength + update.Length;
            update.Append("xref\n7 1\n").Append(offset.ToString("D10")).Append(" 00000 n \n");
            int prev = latin1.GetString(File.ReadAllBytes(path)).LastIndexOf("\nxref\n") + 1;
            update.Append("trailer\n<< /Size 9 /Root 1 0 R /Prev ").Append(prev).Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            using (FileStream file = new FileStream(path, FileMode.Append))
            {
                byte[] bytes = latin1.GetBytes(update.ToString());
                file.Write(bytes, 0, bytes.Length);
            }

            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu _);
            AcroFormFieldSignature sig = Assert.IsAssignableFrom<AcroFormFieldSignature>(doc.DocCatalog.AcroForm[0]);
            sig.ValidateSignature();

            Assert.True(sig.Signature.DocumentUpdatedSinceSigned);
        }
    }
}
