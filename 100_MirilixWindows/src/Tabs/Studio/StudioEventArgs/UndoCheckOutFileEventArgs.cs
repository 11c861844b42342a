/*
 * Event data carrying the project file whose check-out is being undone. It is set once by the
 * constructor and is read-only afterwards.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class UndoCheckOutFileEventArgs : System.EventArgs
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile projectFile;

    public UndoCheckOutFileEventArgs(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile pProjectFile)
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
