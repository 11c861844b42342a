using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Projects;
using Mirilix.Studio.Client.Projects.PendingChanges;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// Whether a file edited here without a checkout still fits the server's copy of it.
    /// </summary>
    public class ConflictDetectorTests
    {
        private static ProjectFile ServerFile(int crc, int permission = 3, string lockOwner = null)
        {
            return new ProjectFile { Path = "/Plans/A1.pdf", CRC = crc, Permission = permission, IsLocked = lockOwner != null, LockOwnerEmail = lockOwner };
        }

        [Fact]
        public void An_edit_without_a_checkout_conflicts_once_the_server_copy_changed_moved_was_locked_by_another_or_write_access_went()
        {
            var change = new PendingChangeItemMetadata
            {
                State = PendingChangeState.RogueEdit,
                OriginalCRC = 5,
                CurrentURI = new StudioPathString("studio.example.test", "123-456-789", "/Plans/A1.pdf").ToString()
            };
            var detector = new OnlineConflictDetector(change, new ProjectFileStateCalculator("me@example.test"));

            Assert.False(detector.DetectConflictFor(ServerFile(5)));
            Assert.True(detector.DetectConflictFor(ServerFile(6)));
            Assert.True(detector.DetectConflictFor(ServerFile(5, lockOwner: "other@example.test")));
            Assert.True(detector.DetectConflictFor(ServerFile(5, permission: 2)));

            var moved = ServerFile(5);
            moved.Path = "/Archive/A1.pdf";
            Assert.True(detector.DetectConflictFor(moved));
        }
    }
}
