/*
 * Holds the on/off state of each known feature flag and answers lookups by flag. Values come
 * either from a dictionary passed in directly or from a file reader, with supplied defaults
 * filling only the flags the file leaves out.
 */
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public class FeatureFlags
    {
        private readonly Dictionary<FeatureFlagDefinition, bool> _featureFlags;

        /// <summary>
        /// A null reader result becomes an empty dictionary. A file value always wins over a
        /// default, so a file Issues=true stays true against a default of false.
        /// </summary>
        public FeatureFlags(string fileName, IFeatureFlagFileReader fileReader = null, Dictionary<FeatureFlagDefinition, bool> defaultValues = null)
        {
            var reader = fileReader ?? new FileSystemFeatureFlagFileReader(); ;
            _featureFlags = reader.Load(fileName) ?? new Dictionary<FeatureFlagDefinition, bool>();

            if (defaultValues != null)
            {
                foreach (var defaultFlag in defaultValues)
                {
                    if (!_featureFlags.ContainsKey(defaultFlag.Key))
                    {
                        _featureFlags.Add(defaultFlag.Key, defaultFlag.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the given dictionary reference itself as the flag store.
        /// </summary>
        public FeatureFlags(Dictionary<FeatureFlagDefinition, bool> featureFlags)
        {
            _featureFlags = featureFlags;
        }

        public bool this[FeatureFlagDefinition feature]
        {
            get
            {
                var isFlagFound = _featureFlags.ContainsKey(feature);

                // A missing flag reads false, except QTOPageScale, which reads true when absent; a
                // stored false still reads false for every flag.
                return (isFlagFound && _featureFlags[feature]) || (!isFlagFound && feature == FeatureFlagDefinition.QTOPageScale);
            }
        }
    }
}
