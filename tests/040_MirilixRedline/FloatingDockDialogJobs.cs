using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Redline.Dock;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // A dock tab torn off the main window floats in its own dock window (040 FormDockDialog over its DockRoot): the
    // window shows the tab as its active one, and it closes when its last tab leaves.
    public class FloatingDockDialogJobs
    {
        [Fact]
        public void AFloatingWindowShowsItsTabAndClosesWhenTheTabIsHidden()
        {
            DockTab tab = new DockTab();
            tab.Initialize("Notes", "Notes", null);
            using (FormDockDialog form = new FormDockDialog(tab) { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), Size = new Size(300, 400) })
            {
                bool closed = false;
                form.FormClosed += (s, e) => closed = true;
                form.Show();
                Application.DoEvents();

                Assert.Same(form.Root, tab.DockParent);
                Assert.True(tab.IsActive());
                Assert.True(tab.Visible);
                Assert.True(form.Root.Floating);

                tab.HideTab();
                Application.DoEvents();

                Assert.Null(tab.DockParent);
                Assert.True(closed);
            }
        }
    }
}
