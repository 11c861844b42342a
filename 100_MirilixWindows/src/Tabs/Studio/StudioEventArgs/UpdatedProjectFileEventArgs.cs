/*
 * Event data carrying an updated project file to handlers. The reference is fixed by the
 * constructor and exposed through a getter only.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class UpdatedProjectFileEventArgs : System.EventArgs
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile projectFile;

    public UpdatedProjectFileEventArgs(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile pProjectFile)
    {
      projectFile = pProjectFile;
    }

    public Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile ProjectFile
    {
      get
      {
        return projectFile;
      }
    }
  }
}
