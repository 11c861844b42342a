extern alias revu100;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Studio;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The session record list of the collaboration tab's chat panel (RecordControl).
    /// </summary>
    public class StudioRecordControlTests
    {
        [Fact]
        public void A_wheel_turned_over_a_record_list_that_stands_inside_its_parent_scrolls_it()
        {
            using (Panel parent = new Panel())
            using (RecordControl record = new RecordControl())
            {
                parent.Size = new Size(300, 300);
                record.Location = new Point(40, 60);
                parent.Controls.Add(record);

                // a list taller than the control, shown from its top
                var bar = (VScrollBar)typeof(RecordControl).GetField("vScrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(record);
                bar.Enabled = true;
                bar.Maximum = 1000;
                bar.LargeChange = 100;
                bar.SmallChange = 20;
                bar.Value = 0;

                // one notch down over the list's top left, in the control's own coordinates
                Internals.Call(record, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));

                Assert.True(bar.Value > 0);
            }
        }
    }
}
