/*
 * HealthChecker starts with a database probe in its public Checks list and reports healthy only
 * when every listed probe passes.
 */
using Mirilix.Studio.Data;
using System.Collections.Generic;
using System.Linq;
using Demeanor;

namespace Mirilix.Studio.HealthCheck
{
    public class DatabaseCheck : ICheck
    {
        public bool IsHealthy()
        {
            using (var db = StudioUtilities.CreateStudioDbContext())
            {
                var config = db.Configurations.FirstOrDefault();
                return config != null;
            }
        }
    }

    public class HealthChecker
    {
        public HealthChecker()
        {
            Checks.Add(new DatabaseCheck());
        }

        public readonly List<ICheck> Checks = new List<ICheck>();

        public bool IsHealthy()
        {
			// TrueForAll stops at the first failing check, and returns true if Checks has been
			// emptied.
			return this.Checks.TrueForAll(c => c.IsHealthy());
        }
    }
}
