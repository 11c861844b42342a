/*
 * Gives the project ID, partial project path and server of a studio path.
 */
namespace Mirilix.Core.Application.ViewModels.Studio.Utils {
    public interface IStudioPathString {
        string ProjectID { get; }
        string ProjectPartialPath { get; }
        string Server { get; }
    }
}
