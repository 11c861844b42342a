/*
 * Runs as a scheduled operation that asks RegStein whether the process is registered and stores
 * the answer as a serialized Token<LicenseTokenContent> with a two-hour UTC expiry. The token is
 * written into the Configurations row named StudioUtilities.LicenseTokenName with UserID -1, and
 * that row is created on first use.
 */
using Mirilix.Registration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Linq;

namespace Mirilix.Studio.JobQueue
{
    public class LicenseCheckScheduledOperation : IScheduledOperation
    {
        public string Name
        {
            get { return "LicenseCheckScheduledOperation"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void Execute()
        {
            CheckLicense();
        }

        private void CheckLicense()
        {
            RegStein registration = new RegStein(false, false);
            bool result = registration.ProcessIsRegistered(600);

            // Each run replaces the token with a fresh expiry. A failed registration check still
            // writes a token, with Validated set to false.
            LicenseTokenContent content = new LicenseTokenContent()
            {
                Expiration = DateTime.UtcNow.AddHours(2),
                Validated = result
            };

            string tokenData = (new Token<LicenseTokenContent>(content)).Serialize();

            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            {
                // Rows are matched on both name and UserID -1. FirstOrDefault yields null when no
                // row exists yet, and the new row is added below.
                Configuration config = dbContext.Configurations
                    .Where(c => c.Name == StudioUtilities.LicenseTokenName && c.UserID == -1)
                    .FirstOrDefault();

                if (config == null)
                {
                    config = new Configuration()
                    {
                        Name = StudioUtilities.LicenseTokenName,
                        UserID = -1
                    };
                    dbContext.Configurations.Add(config);
                }
                // The same assignment serves both the inserted and the existing row, so
                // SaveChanges performs either an insert or an update.
                config.Value = tokenData;
                dbContext.SaveChanges();
            }
        }
    }
}
