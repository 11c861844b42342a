extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Framework.Tabs;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Tabs.FileManager;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The file manager's explorer list over folders made here. (Its file rows take their icons
    // from the Windows shell, which Mono lacks: the folders here hold folders only.)
    [Collection("Redline.Core")]
    public class ExplorerPanelJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-explorer-" + Guid.NewGuid().ToString("N"));

        public ExplorerPanelJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            // The theme's images (057's Resources) have no resources in this tree: its resource
            // manager is given a set that answers no image, as a missing image reads.
            FieldInfo themeResources = Type.GetType("Mirilix.Windows.UI.Properties.Resources, Mirilix.Windows.UI")
                .GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
            if (themeResources.GetValue(null) == null)
            {
                themeResources.SetValue(null, new ResourceManager("Mirilix.Framework.Tabs.DockTabBookmarks", typeof(DockTabBookmarks).Assembly));
            }
            Directory.CreateDirectory(Path.Combine(m_sDir, "plans", "level 2"));
            Directory.CreateDirectory(Path.Combine(m_sDir, "plans", "level 1"));
            Directory.CreateDirectory(Path.Combine(m_sDir, "details"));
            Directory.CreateDirectory(Path.Combine(m_sDir, "elevations"));
        }

        public void Dispose()
        {
            ExplorerItemFile.SORT_DIRECTION = 1;
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A folder lists its subfolders by name (reversed with the sort direction), and a click on
        /// a folder row goes into that folder.
        /// </summary>
        [Fact]
        public void A_folder_lists_its_folders_by_name_and_a_click_goes_into_one()
        {
            using (ExplorerPanel panel = new ExplorerPanel(null, null))
            {
                panel.SetPath(m_sDir, true);
                Assert.Equal(new[] { "details", "elevations", "plans" }, panel.Items.Select(item => item.Name));

                ExplorerItemFile.SORT_DIRECTION = -1;
                panel.RefreshDisplay();
                Assert.Equal(new[] { "plans", "elevations", "details" }, panel.Items.Select(item => item.Name));

                panel.SelectItem(panel.Items[0], new MouseEventArgs(MouseButtons.Left, 1, 20, 5, 0));
                Assert.Equal(Path.Combine(m_sDir, "plans"), panel.Path);
                Assert.Equal(new[] { "level 2", "level 1" }, panel.Items.Select(item => item.Name));
            }
        }
    }
}
