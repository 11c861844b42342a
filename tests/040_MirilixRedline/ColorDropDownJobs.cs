using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Redline.Support.Annotations.DropDown;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Redline
{
    using Redline = Mirilix.Framework.Redline;

    // The older program's colour drop-down (040 Mirilix.Redline.Support.Annotations.DropDown): opened
    // under a control, it shows the colour tiles, a transparent item and the custom colours kept in the
    // preferences; the colour clicked is handed to its listener and the drop-down closes.
    [Collection("Redline.Core")]
    public class ColorDropDownJobs
    {
        private static void Click(Control pControl, Point pPoint)
        {
            MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, pPoint.X, pPoint.Y, 0);
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pControl, new object[] { args });
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pControl, new object[] { args });
        }

        private static Color Pick(Form pForm, Point pPoint)
        {
            Color picked = Color.Empty;
            ColorDropDown dropDown = new ColorDropDown(Redline.Core);
            dropDown.OnSelection += c => picked = c;
            dropDown.Show(pForm, new Point(10, 10));
            Application.DoEvents();
            Assert.True(dropDown.Visible);

            ColorDropDownControl tiles = dropDown.Items.OfType<ToolStripControlHost>().Single().Control as ColorDropDownControl;
            Click(tiles, pPoint);
            Application.DoEvents();
            Assert.False(dropDown.Visible);
            return picked;
        }

        /// <summary>
        /// A click on the tile in the third column of the second row picks the olive of the default
        /// set (its eleventh colour); a click on the item below the tiles picks transparent.
        /// </summary>
        [Fact]
        public void TheClickedTileIsHandedToTheListenerAndTheDropDownCloses()
        {
            Assert.NotNull(RedlineContainer.Host);
            using (Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10) })
            {
                form.Show();
                Assert.Equal(Color.FromArgb(0x80, 0x80, 0x00).ToArgb(), Pick(form, new Point(2 * 22 + 16, 1 * 22 + 16)).ToArgb());
                Assert.Equal(Color.Transparent, Pick(form, new Point(16, 5 * 22 + 16)));
            }
        }

        /// <summary>
        /// The custom colours saved in the preferences are read again each time the drop-down opens:
        /// the first custom tile, right of the custom button, picks the first saved colour.
        /// </summary>
        [Fact]
        public void ACustomTilePicksTheCustomColourSavedInThePreferences()
        {
            Assert.NotNull(RedlineContainer.Host);
            int[] before = APreferences.Keg.CustomColors;
            try
            {
                APreferences.Keg.CustomColors = new[] { ColorTranslator.ToWin32(Color.Teal), ColorTranslator.ToWin32(Color.Orchid) };
                using (Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10) })
                {
                    form.Show();
                    Assert.Equal(Color.Teal.ToArgb(), Pick(form, new Point(4 * 22 + 16, 5 * 22 + 16)).ToArgb());

                    APreferences.Keg.CustomColors = new[] { ColorTranslator.ToWin32(Color.Navy) };
                    Assert.Equal(Color.Navy.ToArgb(), Pick(form, new Point(4 * 22 + 16, 5 * 22 + 16)).ToArgb());
                }
            }
            finally
            {
                APreferences.Keg.CustomColors = before ?? new int[0];
            }
        }
    }
}
