using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Asks for the one comment of a check-in of several project files at once, and, where the
    /// server keeps major and minor versions, whether the new revisions are major ones: the prompt
    /// of DialogCheckInProjectFile without the row of a single file's path.
    /// </summary>
    public class DialogBulkCheckInProjectFile : DialogCheckInProjectFile
    {
        public DialogBulkCheckInProjectFile()
        {
            SuspendLayout();
            Control path = Controls["textBoxPath"];
            int rise = Controls["labelComment"].Top - path.Top;
            Controls.Remove(path);
            path.Dispose();
            foreach (string name in new[] { "labelComment", "textBoxComment", "panelMajorMinor" })
            {
                Controls[name].Top -= rise;
            }
            ClientSize = new Size(ClientSize.Width, ClientSize.Height - rise);
            Name = "DialogBulkCheckInProjectFile";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
