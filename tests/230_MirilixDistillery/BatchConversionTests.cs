using System;
using System.IO;
using Mirilix.Brewery;
using Mirilix.Core.Utilities;
using Mirilix.Distillery;
using Mirilix.DistilleryMS;
using DradeZa.Dependencies;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using Xunit;
using ADistilleryDoc = Mirilix.Distillery.ADistilleryDoc;
using DistilleryDocuments = Mirilix.Distillery.DistilleryDocuments;
using Documents = DradeZa.Documents;
using DistilleryResult = Mirilix.Distillery.DistilleryResult;

namespace Mirilix.Tests.Part230
{
    // DistilleryDocuments.DoSaveAs with two converted documents: each is written to its temporary
    // PDF, then FinalizeBatchConversionOperation joins them into the target as PDF 1.7 and removes
    // the temporary files.
    public class BatchConversionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17c-batch-" + Guid.NewGuid().ToString("N"));

        private class ConvertedDoc : ADistilleryDoc
        {
            private readonly string m_sSource;

            public ConvertedDoc(string temporaryPdf, string sourcePdf, ConversionSettings settings) : base(temporaryPdf, settings)
            {
                m_sSource = sourcePdf;
            }

            public override bool WriteAsPdf(string pathDest)
            {
                File.Copy(m_sSource, pathDest, true);
                return true;
            }

            public override Aspose.Pdf.Document GenerateAsposePdf() => new Aspose.Pdf.Document(m_sSource);
        }

        public BatchConversionTests()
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

        private string Pdf(string name, int pages)
        {
            var objects = new string[2 + pages];
            objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            string kids = "";
            for (int i = 0; i < pages; i++)
            {
                kids += (3 + i) + " 0 R ";
                objects[2 + i] = "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>";
            }
            objects[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>";
            return SamplePdf.Write(Path.Combine(m_sDir, name), objects);
        }

        [Fact]
        public void TwoDocumentsAreJoinedIntoTheTarget()
        {
            var jobOptions = new JobOpts(new JobOptions()) { PDFVersion = (int)Mirilix.DistilleryMS.PDFVersion.v1_7 };
            var settings = new ConversionSettings("Mirilix.Tests.Part230", jobOptions, null, false, false, false, false, false, false, false, 1);
            string firstTemp = Path.Combine(m_sDir, "first.tmp.pdf");
            string secondTemp = Path.Combine(m_sDir, "second.tmp.pdf");
            var docs = new DistilleryDocuments(new ConvertedDoc(firstTemp, Pdf("first.pdf", 1), settings), settings);
            docs.AddDoc(new ConvertedDoc(secondTemp, Pdf("second.pdf", 2), settings));
            string target = Path.Combine(m_sDir, "joined.pdf");

            Assert.Equal((int)DistilleryResult.Success, docs.DoSaveAs(null, target, "Mirilix.Tests.Part230", false, true, false));

            Assert.False(File.Exists(firstTemp));
            Assert.False(File.Exists(secondTemp));
            var documents = new Documents();
            DradeZa.Document doc = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try { Assert.Equal(3, doc.Pages.Count); }
            finally { documents.Close(doc); }
            Assert.StartsWith("%PDF-1.7", File.ReadAllText(target).Substring(0, 8));
        }
    }
}
