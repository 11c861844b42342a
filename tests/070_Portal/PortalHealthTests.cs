using System;
using Mirilix.Studio.HealthCheck;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The health check behind the portal's Health.ashx (182's HealthChecker, whose one check reads the
    /// configuration table): a failure to reach the database is not answered "unhealthy" but thrown, and the page
    /// answers 500 on it. Here the database cannot be opened (its connection comes from the server's settings file
    /// and a hidden string), so the check throws.</summary>
    public class PortalHealthTests
    {
        [Fact]
        public void TheDatabaseCheckThrowsWhenTheDatabaseCannotBeReached()
        {
            var checker = new HealthChecker();
            Assert.IsType<DatabaseCheck>(Assert.Single(checker.Checks));
            Assert.ThrowsAny<Exception>(() => checker.IsHealthy());
        }
    }
}
