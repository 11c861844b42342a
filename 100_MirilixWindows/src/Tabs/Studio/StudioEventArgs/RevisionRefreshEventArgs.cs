/*
 * Hands a sequence of file revisions to refresh handlers. The sequence is stored as passed, not
 * copied, so a lazy sequence is evaluated each time a handler enumerates ProjectItemRevisions.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class RevisionRefreshEventArgs : System.EventArgs
  {
    private readonly System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFileRevision> projectItemRevisions;

    public RevisionRefreshEventArgs(System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFileRevision> pProjectItemRevisions)
    {
      projectItemRevisions = pProjectItemRevisions;
    }

    public System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFileRevision> ProjectItemRevisions
    {
      get
      {
        return projectItemRevisions;
      }
    }
  }
}
