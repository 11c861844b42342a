using System.Collections.Generic;

namespace Mirilix.Core.Entitlement.Models
{
    /// <summary>
    /// Feature flags of the "no entitlement" model (NoneEntitlementModel): the None package, no splash
    /// image and no feature switched on.
    /// </summary>
    public class NoneFeaturesModel : IFeaturesModel
    {
        public string PackageName => EntitlementNames.None;

        public string SplashImage => string.Empty;

        public IReadOnlyDictionary<string, bool> Features { get; } = new Dictionary<string, bool>();
    }
}
