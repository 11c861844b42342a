/*
 * Maps one ProjectFile response object to a ProjectFileState through a single Calculate call.
 */
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
    public interface IProjectFileStateCalculator
    {
        ProjectFileState Calculate(ProjectFile pFileResponseObject);
    }
}
