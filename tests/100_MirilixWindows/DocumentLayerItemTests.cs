extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Fw = Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;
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

        // A layer page of user unit 2 over a target page of user unit 1 is drawn at twice the size,
        // in Insert Files (136) and in Add Layers (100) alike.
        [Fact]
        public void A_layer_is_scaled_by_its_user_unit_over_the_targets()
        {
            string file = SamplePdf.Write(Path.Combine(m_sDir, "units.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /UserUnit 2 >>",
            });
            Document doc = m_oHost.Load(file).Document;
            Page page = doc.DocCatalog.Pages[0];
            var target = new Fw.DocumentLayerItem(page, doc, new List<int> { 0 }, 0, "Target", BBColor.Black, false, Fw.DocumentLayerItem.DLIType.Target);
            var layer = new Fw.DocumentLayerItem(page, doc, new List<int> { 1 }, 1, "Layer", BBColor.Black, false, Fw.DocumentLayerItem.DLIType.AddLayer);
            Assert.Equal(2f, new Fw.InsertFileData(layer).BuildTransform(new Fw.InsertFileData(target), 0, 1, false).M11);

            var target100 = new DocumentLayerItem(page, doc, new List<int> { 0 }, 0, "Target", BBColor.Black, false, DocumentLayerItem.DLIType.Target);
            var layer100 = new DocumentLayerItem(page, doc, new List<int> { 1 }, 1, "Layer", BBColor.Black, false, DocumentLayerItem.DLIType.AddLayer);
            Assert.Equal(2f, layer100.BuildTransform(target100, doc, 0, 1, false, false).M11);
        }
    }
}
