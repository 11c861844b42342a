using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Projects.PendingChanges
{
  /// <summary>
  /// Where the original CRC of a new pending change comes from.
  /// </summary>
  public enum CRCSource
  {
    /// <summary>
    /// Compute the CRC from the physical file
    /// </summary>
    PROJECT_COPY_PHYSICAL_FILE,

    /// <summary>
    /// Get the CRC from the metadata of the Project File
    /// </summary>
    PROJECT_FILE_METADATA,

    /// <summary>
    /// Override with the explicitly provided value
    /// </summary>
    OVERRIDE
  }

  /// <summary>
  /// Checks whether a project file conflicts, given either the client-side object or the raw server
  /// response.
  /// </summary>
  public interface IConflictDetector
  {
    bool DetectConflictFor(IStudioProjectFile pProjectFile);
    bool DetectConflictFor(ProjectFile pFileResponseObject);
  }
}
