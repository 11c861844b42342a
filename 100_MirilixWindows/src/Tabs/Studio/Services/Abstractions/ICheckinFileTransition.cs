/*
 * Extends the file transition with a check-in that takes a project file token and a comment
 * string.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface ICheckinFileTransition : IFileTransition
    {
        void CheckinWithComment(IProjectFileToken pToken, string pComment);
    }
}
