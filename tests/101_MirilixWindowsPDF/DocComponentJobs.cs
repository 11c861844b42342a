using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Framework.DocComponents;
using Mirilix.Windows.PDF.DocComponents;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.WindowsPDF
{
    /// <summary>A document's components (its title builder, its open interceptor), built once from the default factory.</summary>
    public class DocComponentJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "doccomp-" + Guid.NewGuid().ToString("N"));

        public DocComponentJobs()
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
        public void TheDefaultFactorysComponentsTitleTheDocumentByItsFileName()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "report.v2.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);

            var components = new DocComponentManager(new DefaultDocComponentFactory(), doc);
            var title = components.GetComponent<ITitleBuilderDocComponent>();
            Assert.Equal("report.v2.pdf", title.BuildShortFileName());
            Assert.Equal("report.v2*", title.BuildDocumentDisplayTitle(true));
            Assert.Equal("report.v2", title.BuildDocumentDisplayTitle(false));

            // The default factory declines the studio project component: the manager holds none.
            Assert.Null(components.GetComponent<IStudioProjectDocComponent>());
        }
    }
}
