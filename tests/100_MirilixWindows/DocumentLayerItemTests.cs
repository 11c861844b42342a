extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // A document added as a layer (Insert Files / Add Layers): its placement offset is kept in
    // points and shown in the chosen units.
    [Collection("Redline.Core")]
    public class DocumentLayerItemTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-layeritem-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public DocumentLayerItemTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void An_offset_of_one_inch_shows_as_six_picas()
        {
            string file = SamplePdf.Write(Path.Combine(m_sDir, "layer.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] >>",
            });
            Document doc = m_oHost.Load(file).Document;
            var item = new DocumentLayerItem(doc.DocCatalog.Pages[0], doc, new List<int> { 0 }, 0, "Layer", BBColor.FromArgb(255, 0, 0), false, DocumentLayerItem.DLIType.AddLayer);
            item.OffsetUnits = DocumentLayerItem.OffsetUnitsEnum.Inches;
            item.SetOffsetXFormatted(612, 1);
            item.SetOffsetYFormatted(612, 1);

            item.OffsetUnits = DocumentLayerItem.OffsetUnitsEnum.Picas;

            Assert.Equal(6f, item.OffsetXFormatted(612), 3);
            Assert.Equal(6f, item.OffsetYFormatted(612), 3);
        }
    }
}
