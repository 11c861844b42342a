using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.HeaderFooter;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The settings XML stored with each header and footer a document gets.
    public class HeaderFooterXmlJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public HeaderFooterXmlJobs()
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

        /// <summary>
        /// A header "Draft | Page &lt;&lt;1&gt;&gt;" is written as well-formed XML whose Left
        /// element keeps the literal text "Draft | ".
        /// </summary>
        [Fact]
        public void APipeInAHeadersTextStaysAPipeInTheSettingsXml()
        {
            Document doc = OpenSample();
            var headFoot = new List<PageHeaderFooter>(new PageHeaderFooter[6]);
            headFoot[0] = new PageHeaderFooter(doc, "Draft | Page <<1>>", PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft);

            string xml = new HeaderFooterXml().GetDocSettingsXML(PDFFactory.Worker.GetFontCache().Helvetica, 9, new Margins(),
                BBColor.Black, false, PageRangeData.BuildDefault(), headFoot, new HeaderFooterDefaults(), new List<int> { 0 }, 1);

            Assert.Contains("Draft | ", XDocument.Parse(xml).Root.Element("Header").Element("Left").Value);
        }

        // A one-letter date token is the hour, not a standard date format.
        [Fact]
        public void AOneLetterDateTokenIsFormattedAsThatField()
        {
            Document doc = OpenSample();
            var header = new PageHeaderFooter(doc, "<<H>>", PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft);

            Assert.InRange(int.Parse(header.LoadContentString(doc, doc.Pages[0], 1, 1, 1)), 0, 23);
        }

        private Document OpenSample()
        {
            Document doc = m_oDocuments.Open(SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }
    }
}
