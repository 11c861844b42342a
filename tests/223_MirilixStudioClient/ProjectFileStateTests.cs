using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A project file's state as one user sees it, worked out from the server's file data.
    /// </summary>
    public class ProjectFileStateTests
    {
        [Fact]
        public void A_session_wins_over_a_lock_and_a_lock_is_mine_only_when_its_owner_is_me()
        {
            var calculator = new ProjectFileStateCalculator("me@example.test");

            Assert.Equal(ProjectFileState.InSession, calculator.Calculate(new ProjectFile { InSession = true, IsLocked = true, LockOwnerEmail = "me@example.test" }));
            Assert.Equal(ProjectFileState.CheckedOutByMe, calculator.Calculate(new ProjectFile { IsLocked = true, LockOwnerEmail = "ME@example.test" }));
            Assert.Equal(ProjectFileState.CheckedOut, calculator.Calculate(new ProjectFile { IsLocked = true, LockOwnerEmail = "other@example.test" }));
            Assert.Equal(ProjectFileState.CheckedOut, calculator.Calculate(new ProjectFile { IsLocked = true }));
            Assert.Equal(ProjectFileState.Available, calculator.Calculate(new ProjectFile()));
        }
    }
}
