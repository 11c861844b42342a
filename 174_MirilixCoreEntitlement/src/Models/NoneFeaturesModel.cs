using System.Collections.Generic;

namespace Mirilix.Core.Entitlement.Models
{
    /// <summary>
    /// Feature flags of the "no entitlement" model: the None package, no splash image and no
    /// feature switched on (written here: NoneEntitlementModel names it and it stood nowhere).
    /// </summary>
    public class NoneFeaturesModel : IFeaturesModel
    {
        public string PackageName => EntitlementNames.None;

        public string SplashImage => string.Empty;

        public IReadOnlyDictionary<string, bool> Features { get; } = new Dictionary<string, bool>();
    }
}
