/*
 * Passes an updated project to event handlers. The project reference is fixed at construction and
 * can only be read afterwards.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class UpdatedProjectEventArgs : System.EventArgs
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProject project;

    public UpdatedProjectEventArgs(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProject pProject)
    {
      project = pProject;
    }

    public Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProject Project
    {
      get
      {
        return project;
      }
    }
  }
}
