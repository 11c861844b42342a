using System.Windows.Forms;

namespace Mirilix.Windows.View.DocumentTab
{
    /// <summary>
    /// The base of the tab headers a WorkspaceControl shows in its header panel: one header per open document
    /// view, package or Studio dashboard.
    /// </summary>
    public abstract class AWorkspaceTabHeaderControl : UserControl
    {
        /// <summary>
        /// The workspace that holds the tab; null while no workspace holds it.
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
        /// Gives the focus to the tab's content: by default the document view of its workspace.
        /// </summary>
        public virtual void DoFocus()
        {
            if (WorkspaceControl != null)
                WorkspaceControl.DocumentView.Focus();
        }

        public virtual void SetViewMode(bool isViewMode)
        {
            IsViewMode = isViewMode;
            Invalidate();
        }

        /// <summary>
        /// Releases a closed tab: it no longer belongs to a workspace.
        /// </summary>
        public virtual void Cleanup()
        {
            WorkspaceControl = null;
            Dispose();
        }
    }
}
