using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Creates the entitlement service. EntitlementServiceFactory and EntitlementServiceFactoryJwt
    /// implement it and IUtilitiesFactory / AUtilitiesFactory hold one.
    /// </summary>
    public interface IEntitlementServiceFactory
    {
        IEntitlementService Create(string directory, ILogger logger,
            IMachineLicenseEntitlements machineLicenseEntitlements);
    }
}
