/*
 * Contract for loading flags from a file and saving current values merged with updated ones, so
 * FeatureFlags can take another reader.
 */
using Mirilix.Core.Logger;
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public interface IFeatureFlagFileIO
    {
        Dictionary<FeatureFlagDefinition, FeatureFlagData> Load(string fileName);
        bool Save(Dictionary<FeatureFlagDefinition, FeatureFlagData> featureFlags, Dictionary<FeatureFlagDefinition, FeatureFlagData> updatedFlags, string fileName, ILogger logger);
    }
}
