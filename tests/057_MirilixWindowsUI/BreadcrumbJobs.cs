using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Breadcrumb;
using Xunit;

namespace Mirilix.Tests.WindowsUI
{
    // The breadcrumb bar of the library (BreadcrumbControl, without folder browsing): a click right of the crumbs
    // opens the path box with the path selected, and a crumb's arrow steps along the first path it was given.
    public class BreadcrumbJobs
    {
        private class ClickableBreadcrumb : BreadcrumbControl
        {
            public void ClickAt(int x, int y)
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        [Fact]
        public void A_click_right_of_a_path_too_long_for_the_bar_opens_the_path_box_with_the_path_selected()
        {
            using (var form = new Form())
            using (var crumbs = new ClickableBreadcrumb { Width = 150 })
            {
                var field = new TextBox { Top = 40 };   // another field of the window holds the focus
                form.Controls.Add(field);
                form.Controls.Add(crumbs);
                form.Show();
                field.Focus();
                Application.DoEvents();

                crumbs.Path = "C:\\Users\\me\\Documents\\Projects";
                crumbs.ClickAt(crumbs.Width - 5, crumbs.Height / 2);

                var box = crumbs.Controls.OfType<TextBox>().Single();
                Assert.True(box.Visible);
                Assert.Equal("C:\\Users\\me\\Documents\\Projects", box.Text);
                Assert.Equal(box.Text.Length, box.SelectionLength);
            }
        }

        [Fact]
        public void The_arrow_of_a_crumb_past_the_first_path_leaves_the_path_as_it_is()
        {
            using (var crumbs = new ClickableBreadcrumb { Width = 600 })
            {
                crumbs.Path = "C:\\A";
                crumbs.Path = "C:\\A\\B\\C";   // typed into the path box later, longer than the first path

                // Crumbs C: (arrow), A (last part of the first path: no arrow), B (arrow), C (arrow).
                int x = 0;
                foreach (var part in new[] { "C:", "A", "B" })
                {
                    x += TextRenderer.MeasureText(part, crumbs.Font).Width;
                    if (part != "A")
                    {
                        x += 30;
                    }
                }
                crumbs.ClickAt(x - 15, crumbs.Height / 2);   // the middle of B's arrow

                Assert.Equal("C:\\A\\B\\C", crumbs.Path);
            }
        }
    }
}
