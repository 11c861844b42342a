/*
 * Event data naming the project file sent to a session. The file is fixed at construction and can
 * only be read afterwards.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class SentFileToSessionEventArgs : System.EventArgs
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile projectFile;

    public SentFileToSessionEventArgs(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile pProjectFile)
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
