/*
 * Contract for loading feature flag states from a named file.
 */
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public interface IFeatureFlagFileReader
    {
        Dictionary<FeatureFlagDefinition, bool> Load(string fileName);
    }
}
