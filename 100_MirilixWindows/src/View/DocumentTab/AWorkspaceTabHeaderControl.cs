using System.Windows.Forms;

namespace Mirilix.Windows.View.DocumentTab
{
    /// <summary>
    /// The base of a workspace's tab headers (a PDF document, a package, a web page, a Studio dashboard): the tab
    /// strip of a WorkspaceControl holds them. The workspace that holds a header sets itself as its WorkspaceControl
    /// while the header is in its strip.
    /// </summary>
    public abstract class AWorkspaceTabHeaderControl : UserControl
    {
        /// <summary>
        /// The workspace whose tab strip holds this header; null while the header is in none.
        /// </summary>
        public WorkspaceControl WorkspaceControl { get; internal set; }

        /// <summary>
        /// True when the tab's content can be shown in a second pane of a split.
        /// </summary>
        public virtual bool CanSplit
        {
            get { return false; }
        }

        /// <summary>
        /// True while the program runs as a viewer (no editing).
        /// </summary>
        public bool IsViewMode { get; private set; }

        /// <summary>
        /// Gives the keyboard focus to what the tab shows, in its workspace; a header in no workspace takes it itself.
        /// </summary>
        public virtual void DoFocus()
        {
            if (WorkspaceControl != null)
            {
                WorkspaceControl.Focus();
            }
            else
            {
                Focus();
            }
        }

        public virtual void SetViewMode(bool isViewMode)
        {
            IsViewMode = isViewMode;
            Invalidate();
        }

        /// <summary>
        /// Releases a header its workspace closed for good (not one that moves to another workspace).
        /// </summary>
        public virtual void Cleanup()
        {
            WorkspaceControl = null;
            Dispose();
        }
    }
}
