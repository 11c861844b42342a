/*
 * Contract for a cloud flag source: initialize a client for a user and environment, then list flag
 * ids and read boolean values.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Logger;
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public interface ICloudFeatureFlags
    {
        bool InitializeCloudFlagsClient(Dictionary<string, string> userContext, ReleaseEnvironmentEnum environment, ILogger logger);
        ICollection<string> GetAllFlagIds();

        bool GetBoolValue(string key, bool defaultValue);
    }
}
