/*
 * Holds a fixed map from feature flag to on or off, and answers lookups where a flag missing from
 * the map counts as off. The map comes either from a reader loading a named file, with caller
 * defaults filling only the gaps, or straight from a dictionary the caller supplies.
 */
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public class FeatureFlags
    {
        readonly Dictionary<FeatureFlagDefinition, bool> _featureFlags;

        public FeatureFlags(string fileName, IFeatureFlagFileReader fileReader = null, Dictionary<FeatureFlagDefinition, bool> defaultValues = null)
        {
            // With no reader given, flags are read from disk.
            var reader = fileReader ?? new FileSystemFeatureFlagFileReader();

            _featureFlags = reader.Load(fileName) ?? new Dictionary<FeatureFlagDefinition, bool>();

            if (defaultValues != null)
            {
                // Apply default values for any features whose keys are NOT found in 
                // the file.
                foreach (var item in defaultValues)
                {
                    // File entries win: if the file sets a flag to true and the defaults say
                    // false, it stays true.
                    if (!_featureFlags.ContainsKey(item.Key))
                    {
                        _featureFlags.Add(item.Key, item.Value);
                    }
                }
            }
        }

        public FeatureFlags(Dictionary<FeatureFlagDefinition, bool> featureFlags)
        {
            _featureFlags = featureFlags;
        } 

        /// <summary>
        /// A flag found neither in the file nor in the defaults reads as false.
        /// </summary>
        public bool this[FeatureFlagDefinition feature] => _featureFlags.ContainsKey(feature) && _featureFlags[feature];
    }
}
