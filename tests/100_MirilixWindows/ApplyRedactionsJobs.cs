extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.Redaction;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // Apply Redactions (Document.ApplyRedactions, behind the licence check): the dialog's OK runs its
    // ProcessRedaction, which redacts each listed document's pages under their redaction markups
    // (ApplyRedactions) in one transaction. The dialog itself cannot be made under Mono: its
    // toolstrip (BBDialogToolStrip) takes the theme's fonts from WPF's PresentationCore.
    [Collection("Redline.Core")]
    public class ApplyRedactionsJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-redact-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public ApplyRedactionsJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A redaction markup over the first line, applied as the dialog's OK applies it with its
        /// default options, and the document saved: the saved page has lost that line and kept
        /// the other one.
        /// </summary>
        [Fact]
        public void TheTextUnderARedactionMarkupIsGoneFromTheSavedPage()
        {
            // The text is set in a Type 3 font, whose glyphs stand in the file.
            string content = "BT /F1 20 Tf 50 200 Td (SECRET) Tj ET BT /F1 20 Tf 50 100 Td (PUBLIC) Tj ET";
            string path = SamplePdf.Write(Path.Combine(m_sDir, "letter.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R /Annots [6 0 R] >>",
                "<< /Type /Font /Subtype /Type3 /FontBBox [0 0 500 700] /FontMatrix [0.001 0 0 0.001 0 0] /Resources << >>"
                    + " /FirstChar 66 /LastChar 85 /Widths [" + string.Join(" ", Enumerable.Repeat("600", 20)) + "]"
                    + " /Encoding << /Type /Encoding /Differences [66 /B /C 69 /E 73 /I 76 /L 80 /P 82 /R /S /T /U] >>"
                    + " /CharProcs << /B 7 0 R /C 7 0 R /E 7 0 R /I 7 0 R /L 7 0 R /P 7 0 R /R 7 0 R /S 7 0 R /T 7 0 R /U 7 0 R >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Annot /Subtype /Redact /Rect [40 190 260 225] >>",
                "<< /Length 37 >>\nstream\n600 0 0 0 500 700 d1 0 0 500 700 re f\nendstream",
            });
            Document doc = m_oHost.Load(path).Document;
            doc.TransactionStart("Apply Redaction", DocTransRebuildEnum.All);
            Assert.True((bool)typeof(DialogApplyRedactions).GetMethod("ApplyRedactions", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new RedactionOptions(), doc, new List<int> { 0 } }));
            doc.TransactionEnd();
            Assert.True(doc.Save(APreferences.Keg.DocumentSaveMode));

            string saved = SavedPdf.Streams(path);
            Assert.Contains("(PUBLIC)", saved);
            Assert.DoesNotContain("SECRET", saved);
        }
    }
}
