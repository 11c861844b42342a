using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DradeZa;
using DradeZa.ArchiveFormats;
using DradeZa.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The engine's PDF/A-1b conversion as the distillery's PdfHelper joins it: the formatter mends the
    // opened document, sets the sRGB output intent from the embedded profile, and the document is saved.
    public class PDFAJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pdfa-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public PDFAJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            m_oDocuments = new Documents();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private Document Open(string pPath)
        {
            Document doc = m_oDocuments.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        [Fact]
        public void TheConvertedFileCarriesTheOutputIntentWithTheEmbeddedSRGBProfile()
        {
            Document doc = Open(SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            }, 0, " /ID [<0123456789ABCDEF0123456789ABCDEF> <0123456789ABCDEF0123456789ABCDEF>]"));

            FormatterPDFA1b formatter = new FormatterPDFA1b(doc);
            var messages = formatter.Format();
            formatter.Finish();
            Assert.False(messages.Any(m => m.CheckForErrors()), string.Join("\n", messages.Select(m => m.ToFormattedString())));

            string saved = Path.Combine(m_sDir, "pdfa.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));
            Assert.Equal(1, Open(saved).Pages.Count);

            string text = Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(saved));
            Assert.Contains("/OutputIntents", text);
            Assert.Contains("/GTS_PDFA1", text);
            Match profileRef = Regex.Match(text, @"/DestOutputProfile\s+(\d+)\s+0\s+R");
            Assert.True(profileRef.Success);
            Match profileObj = Regex.Match(text, @"(?<![0-9])" + profileRef.Groups[1].Value + @"\s+0\s+obj\b.*?stream\r?\n", RegexOptions.Singleline);
            Assert.True(profileObj.Success);
            Assert.Contains("/FlateDecode", profileObj.Value);

            // The stream is zlib data: its two header bytes come before the deflate blocks.
            byte[] raw = Encoding.GetEncoding("iso-8859-1").GetBytes(text.Substring(profileObj.Index + profileObj.Length + 2));
            MemoryStream profile = new MemoryStream();
            using (DeflateStream inflate = new DeflateStream(new MemoryStream(raw), CompressionMode.Decompress))
            {
                inflate.CopyTo(profile);
            }
            byte[] icc = profile.ToArray();
            Assert.Equal("mntrRGB XYZ ", Encoding.ASCII.GetString(icc, 12, 12));
            Assert.Equal("acsp", Encoding.ASCII.GetString(icc, 36, 4));
            Assert.Equal(icc.Length, (icc[0] << 24) | (icc[1] << 16) | (icc[2] << 8) | icc[3]);
        }
    }
}
