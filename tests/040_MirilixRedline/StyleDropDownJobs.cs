extern alias revu100;
using Mirilix.Redline.Support.Annotations.DropDown;
using Xunit;
using OpacityItem = revu100::Mirilix.Windows.Support.Annotations.ComboBoxItems.OpacityItem;

namespace Mirilix.Tests.Redline
{
    // The older program's style drop-down (040 Mirilix.Redline.Support.Annotations.DropDown.StyleDropDown)
    // with the program's opacity items: the list of styles and the one selected among them.
    public class StyleDropDownJobs
    {
        [Fact]
        public void RemovingAnItemAboveTheSelectionKeepsTheSameItemSelected()
        {
            OpacityItem full = new OpacityItem(1f), half = new OpacityItem(0.5f), quarter = new OpacityItem(0.25f);
            using (StyleDropDown dropDown = new StyleDropDown())
            {
                dropDown.AddRange(new[] { full, half, quarter });
                dropDown.SelectedItem = quarter;

                dropDown.Remove(full);

                Assert.Same(quarter, dropDown.SelectedItem);
            }
        }
    }
}
