using System;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The session expiration job's rules: which sessions expire and which expired ones are renewed, and the
    /// time left its reminder names.</summary>
    public class SessionExpirationTests
    {
        [Fact]
        public void ASessionPastItsEndExpiresAndAnExpiredOneWithALaterOrNoEndIsRenewed()
        {
            var now = DateTime.UtcNow;
            Assert.True(SessionExpirationUtilities.SessionShouldExpire(new Session { SessionEndDate = now.AddMinutes(-1) }));
            Assert.False(SessionExpirationUtilities.SessionShouldExpire(new Session { SessionEndDate = now.AddHours(1) }));
            Assert.False(SessionExpirationUtilities.SessionShouldExpire(new Session { SessionEndDate = null }));
            Assert.False(SessionExpirationUtilities.SessionShouldExpire(new Session { Expired = true, SessionEndDate = now.AddMinutes(-1) }));

            Assert.True(SessionExpirationUtilities.SessionShouldRenew(new Session { Expired = true, SessionEndDate = now.AddDays(2) }));
            Assert.True(SessionExpirationUtilities.SessionShouldRenew(new Session { Expired = true, SessionEndDate = null }));
            Assert.False(SessionExpirationUtilities.SessionShouldRenew(new Session { Expired = true, SessionEndDate = now.AddMinutes(-1) }));
            Assert.False(SessionExpirationUtilities.SessionShouldRenew(new Session { SessionEndDate = now.AddDays(2) }));
        }

        [Fact]
        public void TheReminderNamesOnlyTheLargestUnitLeft()
        {
            Assert.Equal("2 day", SessionExpirationUtilities.FormatTimeSpan(new TimeSpan(2, 5, 0, 0)));
            Assert.Equal("5 hour", SessionExpirationUtilities.FormatTimeSpan(new TimeSpan(0, 5, 30, 0)));
            Assert.Equal("30 minute", SessionExpirationUtilities.FormatTimeSpan(TimeSpan.FromMinutes(30)));
            Assert.Equal("", SessionExpirationUtilities.FormatTimeSpan(TimeSpan.FromSeconds(59)));
        }
    }
}
