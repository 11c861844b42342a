extern alias revu100;
using Xunit;
using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;
using ResponseProjectFile = Mirilix.Studio.Data.ResponseObjects.ProjectFile;
using revu100::Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Tests.Part100
{
    public class StudioProjectFileStateCalculatorTests
    {
        /// <summary>
        /// A file locked on the server reads as checked out by me for its lock owner (the e-mail
        /// matched without case) and as checked out for anyone else.
        /// </summary>
        [Fact]
        public void LockedFileIsCheckedOutByItsOwner()
        {
            var file = new ResponseProjectFile { IsLocked = true, LockOwnerEmail = "Ann@Example.com" };

            Assert.Equal(ProjectFileState.CheckedOutByMe, new ProjectFileStateCalculator("ann@example.com").Calculate(file));
            Assert.Equal(ProjectFileState.CheckedOut, new ProjectFileStateCalculator("bob@example.com").Calculate(file));
        }

        /// <summary>
        /// A file in a session reads as in session whatever its lock says; a lock owner without
        /// the locked flag leaves the file available.
        /// </summary>
        [Fact]
        public void SessionOverridesLockAndOwnerAloneIsAvailable()
        {
            var calculator = new ProjectFileStateCalculator("ann@example.com");

            Assert.Equal(ProjectFileState.InSession, calculator.Calculate(new ResponseProjectFile { InSession = true, IsLocked = true, LockOwnerEmail = "ann@example.com" }));
            Assert.Equal(ProjectFileState.Available, calculator.Calculate(new ResponseProjectFile { LockOwnerEmail = "ann@example.com" }));
        }
    }
}
