using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// One project file checked out into an existing session of the project (StudioProjectViewModel.AddToExistingSession):
    /// the file and the session as the project lists it.
    /// </summary>
    public class AddToExistingSessionArgs {
        public AddToExistingSessionArgs(IProjectFileNode pFileNode, ProjectSessionsResponseDto pSessionsResponseDto) {
            FileNode = pFileNode;
            SessionsResponseDto = pSessionsResponseDto;
        }

        public IProjectFileNode FileNode { get; }

        public ProjectSessionsResponseDto SessionsResponseDto { get; }
    }
}
