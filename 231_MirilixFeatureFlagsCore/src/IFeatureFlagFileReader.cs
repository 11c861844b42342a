/*
 * Abstracts how FeatureFlags turns a file name into a flag map, so a reader other than the
 * file-system one can be passed in.
 */
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public interface IFeatureFlagFileReader
    {
        Dictionary<FeatureFlagDefinition, bool> Load(string fileName);
    }
}
