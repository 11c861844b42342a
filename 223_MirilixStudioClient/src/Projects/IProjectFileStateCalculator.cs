/*
 * Declares a mapping from a project file response object to its ProjectFileState.
 */
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Projects
{
    public interface IProjectFileStateCalculator
    {
        ProjectFileState Calculate(ProjectFile pFileResponseObject);
    }
}
