using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioDataEntityModel
{
    public class StudioEntityModelTests
    {
        [Fact]
        public void DeletedStatusIsOneCodeAcrossAttendeeChatMarkupAndSessionRows()
        {
            // The model's status columns share the value 4 for "deleted", so one purge query can match every table.
            var session = new Session { Status = SessionStatus.Deleted };
            Assert.Equal(4, (int)session.Status);
            Assert.Equal((int)SessionStatus.Deleted, (int)AttendeeStatus.Deleted);
            Assert.Equal((int)SessionStatus.Deleted, (int)ChatHistoryItemStatus.Deleted);
            Assert.Equal((int)SessionStatus.Deleted, (int)MarkupStatus.Deleted);
            // New session states go after Deleted; Purged follows it.
            Assert.True(SessionStatus.Purged > SessionStatus.Deleted);
        }
    }
}
