/*
 * Two interchangeable IEntitlementServiceFactory implementations: each Create call builds a new
 * service from the same directory, logger and machine license entitlements, one as
 * LegacyEntitlementService and the other as EntitlementServiceJwt. Which one is used depends on
 * what is assigned to AUtilitiesFactory's settable EntitlementServiceFactory property.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Dependencies
{
    public class EntitlementServiceFactory : IEntitlementServiceFactory
    {
        public IEntitlementService Create(string directory, ILogger logger,
            IMachineLicenseEntitlements machineLicenseEntitlements)
        {
            return new LegacyEntitlementService(directory, logger, machineLicenseEntitlements);
        }
    }

    public class EntitlementServiceFactoryJwt : IEntitlementServiceFactory
    {
        public IEntitlementService Create(string directory, ILogger logger,
            IMachineLicenseEntitlements machineLicenseEntitlements)
        {
            return new EntitlementServiceJwt(directory, logger, machineLicenseEntitlements);
        }
    }
}
