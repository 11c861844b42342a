extern alias revu100;
using System;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Tabs.Layers;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class LayerRowToggleTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-layerrow-" + Guid.NewGuid().ToString("N"));
        private readonly bool m_bHideChildLayers;

        public LayerRowToggleTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
            m_bHideChildLayers = APreferences.Keg.HideChildLayers;
        }

        public void Dispose()
        {
            APreferences.Keg.HideChildLayers = m_bHideChildLayers;
            Directory.Delete(m_sDir, true);
        }

        private static TLNode Row(OCOrder pOrder)
        {
            var node = new TLNode();
            node.AddSubItem(new TLSubItemLayer(pOrder, false, false, 0));
            return node;
        }

        /// <summary>
        /// The layers list's row of a layer: it shows the layer's name and starts checked as the
        /// layer is on. Toggling a parent layer's row switches its child layers' rows with it when
        /// the "hide child layers" preference is set, and only its own row when it is not.
        /// </summary>
        [Fact]
        public void TogglingAParentLayerSwitchesItsChildrenOnlyWhenChildLayersFollow()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "layers.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R 5 0 R] /D << /Order [4 0 R [5 0 R]] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /OCG /Name (Walls) >>",
                "<< /Type /OCG /Name (Doors) >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            OCOrder order = doc.DocCatalog.OCProperties.DefaultConfiguration.Order;
            OCOrder walls = order.GetOCOrders().First(o => o.OCGroup != null && o.OCGroup.ToString() == "Walls");
            OCOrder doors = order.GetOCOrders().First(o => o.OCGroup != null && o.OCGroup.ToString() == "Doors");

            TLNode parent = Row(walls);
            TLNode child = Row(doors);
            parent.AddChild(child);
            var parentRow = (TLSubItemLayer)parent.GetSubItem(0);
            var childRow = (TLSubItemLayer)child.GetSubItem(0);
            Assert.Equal("Walls", parentRow.Text);
            Assert.True(parentRow.Checked);
            Assert.True(childRow.Checked);

            APreferences.Keg.HideChildLayers = true;
            parentRow.Toggle();
            Assert.False(parentRow.Checked);
            Assert.False(childRow.Checked);

            APreferences.Keg.HideChildLayers = false;
            parentRow.Toggle();
            Assert.True(parentRow.Checked);
            Assert.False(childRow.Checked);
        }
    }
}
