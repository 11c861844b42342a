extern alias revu100;
using System;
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
        /// takes the layer out of the document, leaves the other layer and refreshes the document
        /// (every framework tab reloads).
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
            extender.DockTabLayers.TLView.UpdateSelectedNode(walls, false);

            bool accepted = false;
            using (var accept = new Timer { Interval = 50 })
            {
                accept.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.OfType<DialogDeleteLayer>().FirstOrDefault(f => f.Visible);
                    if (dialog == null)
                        return;
                    accept.Stop();
                    accepted = true;
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };
                accept.Start();
                Internals.Call(extender, "OnLayerDelete", null, EventArgs.Empty);
            }

            Assert.True(accepted);

            Assert.Equal(new[] { "Doors" }, ctx.Document.DocCatalog.OCProperties.GetOCGroups().Select(g => g.Name));
        }
    }
}
