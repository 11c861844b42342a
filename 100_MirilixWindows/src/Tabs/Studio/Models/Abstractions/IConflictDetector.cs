/*
 * Answers a bool conflict check either for a project file model or for a server ProjectFile
 * response object.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    public interface IConflictDetector
    {
        bool DetectConflictFor(IProjectFile pProjectFile);

        bool DetectConflictFor(global::Mirilix.Studio.Data.ResponseObjects.ProjectFile pFileResponseObject);
    }
}
