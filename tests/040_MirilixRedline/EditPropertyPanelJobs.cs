extern alias revu100;
using System.Windows.Forms;
using revu100::Mirilix.Redline.DockTabs.PropertyPanels;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older program's text editing panel (040 Mirilix.Redline.DockTabs.PropertyPanels.EditPropertyPanel,
    // built in 100): Enter in one of its number boxes applies the typed number to the text being edited.
    public class EditPropertyPanelJobs
    {
        [Fact]
        public void EnterInAnEmptiedCharacterSpacingBoxLeavesItEmpty()
        {
            using (EditPropertyPanel panel = new EditPropertyPanel())
            {
                ComboBox spacing = (ComboBox)panel.Controls.Find("comboBoxCharacterSpacing", true)[0];
                spacing.Text = "";

                Internals.Call(spacing, "OnKeyUp", new KeyEventArgs(Keys.Enter));

                Assert.Equal("", spacing.Text);
            }
        }
    }
}
