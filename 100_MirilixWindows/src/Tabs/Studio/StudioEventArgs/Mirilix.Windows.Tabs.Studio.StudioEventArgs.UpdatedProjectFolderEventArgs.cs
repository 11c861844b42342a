/*
 * Carries a project folder from whoever raises an update event to its handlers. The folder is set
 * once in the constructor and can only be read afterwards.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class UpdatedProjectFolderEventArgs : System.EventArgs
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFolder projectFolder;

    public UpdatedProjectFolderEventArgs(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFolder pProjectFolder)
    {
      projectFolder = pProjectFolder;
    }

    public Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFolder ProjectFolder
    {
      get
      {
        return projectFolder;
      }
    }
  }
}
