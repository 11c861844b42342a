extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa.OptionalContent;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Mirilix.Utilities.GUI.TreeListView;
using revu100::Mirilix.Windows.Dialogs.Layers;
using revu100::Mirilix.Windows.Tabs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The layers tab as the program's DockTabs loads it: 136's tab with the program's extender.
    [Collection("Redline.Core")]
    public class LayersTabJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-layers-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public LayersTabJobs()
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
        /// The layers tab's Delete opens the delete dialog on the selected layers' orders; its OK
        /// takes the layer out of the document and leaves the other layer.
        /// </summary>
        [Fact]
        public void DeleteOnTheSelectedLayerTakesItOutOfTheDocument()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "layers.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R 5 0 R] /D << /Order [4 0 R 5 0 R] /ON [4 0 R 5 0 R] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /OCG /Name (Walls) >>",
                "<< /Type /OCG /Name (Doors) >>",
            }));
            m_oHost.Activate(ctx);
            var extender = (DockTabLayersEx)Activator.CreateInstance(typeof(DockTabLayersEx), true);
            DockTab tab = extender.Create();
            tab.Initialize("Layers", "Layers", extender);
            TLNode walls = extender.DockTabLayers.TLView.Nodes.First(n => (n.Tag as OCOrder)?.OCGroup?.Name == "Walls");

            using (var dialog = new DialogDeleteLayer())
            {
                Assert.True(dialog.SetParameters(new HashSet<OCOrder>(((OCOrder)walls.Tag).GetOCOrders())));
                dialog.Shown += (s, e) => ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }

            Assert.Equal(new[] { "Doors" }, ctx.Document.DocCatalog.OCProperties.GetOCGroups().Select(g => g.Name));
        }
    }
}
