extern alias revu100;
using System;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Tabs.Layers;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class LayerGroupRowTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-layergroup-" + Guid.NewGuid().ToString("N"));

        public LayerGroupRowTests()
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

        /// <summary>
        /// The layers list's row for a titled group of a document's layer order shows the group's
        /// title, a renamed group's new title at once, and no lock; its copy stands for the same group.
        /// </summary>
        [Fact]
        public void AGroupRowShowsItsGroupsCurrentTitle()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "layers.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R] /D << /Order [(Walls) [4 0 R]] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /OCG /Name (Layer A) >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            OCOrder group = doc.DocCatalog.OCProperties.DefaultConfiguration.Order.GetOCOrders().First(o => o.Title == "Walls");

            var row = new TLSubItemLayerGroup(group);
            Assert.Equal("Walls", row.Text);
            Assert.False(row.Locked);

            group.SetTitle("Interior walls");
            Assert.Equal("Interior walls", row.Text);
            Assert.Equal("Interior walls", row.ToString());

            var copy = (TLSubItemLayerGroup)row.Clone();
            Assert.Same(group, copy.OCOrder);
            Assert.Equal("Interior walls", copy.Text);
        }
    }
}
