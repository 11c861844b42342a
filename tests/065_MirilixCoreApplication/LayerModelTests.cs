using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using Mirilix.Core.Application;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The layers panel's model (065's LayerModel, which the layers view model builds over the document's
    // default configuration order): a tree of the document's layers whose visibility and names are
    // changed in the document, with the view refreshed through the descriptor.
    public class LayerModelTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "layers-" + Guid.NewGuid().ToString("N"));

        public LayerModelTests()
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
        public void The_documents_layers_become_a_tree_whose_visibility_and_names_change_in_the_document()
        {
            // Two layers, Walls and Doors, both on; a titled group "Plan" holds Doors.
            string path = SamplePdf.Write(Path.Combine(m_sDir, "layers.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R 5 0 R] /D << /Order [4 0 R [(Plan) 5 0 R]] /ON [4 0 R 5 0 R] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /OCG /Name (Walls) >>",
                "<< /Type /OCG /Name (Doors) >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            int refreshed = 0;
            var descriptor = new LayerDescriptor { RefreshDocument = () => refreshed++ };

            var root = new LayerModel(doc.DocCatalog.OCProperties.DefaultConfiguration.Order, descriptor);

            Assert.Equal(2, root.Children.Count);
            ILayerModel walls = root.Children[0];
            ILayerModel plan = root.Children[1];
            Assert.Equal("Walls", walls.Title);
            Assert.Equal("Plan", plan.Title);
            ILayerModel doors = Assert.Single(plan.Children);
            Assert.Equal("Doors", doors.Title);
            Assert.True(doors.Visible);

            // Hiding the titled group hides the layers under it; the document is refreshed once per layer.
            plan.Visible = false;
            OCGroup doorsGroup = ((LayerModel)doors).Layer.OCGroup;
            Assert.False(doorsGroup.On);
            Assert.False(doors.Visible);
            Assert.True(walls.Visible);
            Assert.Equal(1, refreshed);

            walls.RenameLayer(doc, "Outer walls");
            Assert.Equal("Outer walls", walls.Title);
            Assert.Equal("Outer walls", ((LayerModel)walls).Layer.OCGroup.Name);
            plan.RenameLayer(doc, "Ground floor");
            Assert.Equal("Ground floor", plan.Title);
        }
    }
}
