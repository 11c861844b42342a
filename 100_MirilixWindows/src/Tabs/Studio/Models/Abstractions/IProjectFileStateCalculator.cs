/*
 * Turns a server ProjectFile response into the ProjectFileState that IProjectFile.State exposes.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Studio.Data.ResponseObjects;
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

    public interface IProjectFileStateCalculator
    {
        ProjectFileState Calculate(ProjectFile pFileResponseObject);
    }
}
