extern alias revu100;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Tabs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class Model3DTreeTabJobs
    {
        /// <summary>
        /// The program's dock tabs load the framework's 3D model tree tab with the program's
        /// extender, whose edit key unlocks the views list's add, delete and settings buttons.
        /// </summary>
        [Fact]
        public void ModelTreeTabShowsTheViewEditButtons()
        {
            Assert.NotNull(RedlineContainer.Host);
            var tabs = FormatterServices.GetUninitializedObject(typeof(revu100::Mirilix.Windows.DockTabs));
            var load = tabs.GetType().GetMethod("Load3DModelTree", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var tab = (DockTab)load.Invoke(tabs, new object[] { ADockTabs.ModelTree, "3D Model Tree" }))
            {
                Assert.IsType<DockTabModel3DTree>(tab);
                Assert.IsType<DockTabModel3DTreeEx>(tab.Extender);

                var strip = (ToolStrip)tab.Controls.Find("toolStripManageViews", true)[0];
                foreach (string name in new[] { "toolStripButtonCreateNewView", "toolStripButtonDeleteView", "toolStripButtonViewSettings" })
                    Assert.True(strip.Items[name].Available, name);
            }
        }
    }
}
