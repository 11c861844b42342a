/*
 * Supplies one process-wide FeatureFlags instance, built lazily on first read of Current from a
 * flags file in the app-data folder, with Issues defaulted to false. SetFeatureFlags can replace
 * that shared instance, and every later read of Current returns the replacement.
 */
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.IO;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.FeatureFlags.Core
{
    public static class FeatureFlagsCollection
    {
        private const string FEATUREFLAGSFILE = "FeatureFlags.xml";
        private static readonly object lockobj = new object();
        private static FeatureFlags _current;

        public static FeatureFlags Current
        {
            get
            {
                if (_current == null)
                {
                    lock (lockobj)
                    {
                        // Checking again inside the lock stops two threads that both saw null from
                        // building two instances.
                        if (_current == null)
                        {
                            var defaultValues = new Dictionary<FeatureFlagDefinition, bool>
                            {
                                { FeatureFlagDefinition.Issues, false }
                            };

                            var appDataFolder = LocalDirectorySource.GetSpecialFolderPath(BBFolders.AppDataRoot);
                            // An empty or null app-data path passes a null file name, which the
                            // reader turns into an empty dictionary, leaving only the Issues
                            // default.
                            _current = new FeatureFlags(string.IsNullOrEmpty(appDataFolder) ? null : Path.Combine(appDataFolder, FEATUREFLAGSFILE), null, defaultValues);
                        }
                    }
                }

                return _current;
            }
        }

        /// <summary>
        /// Passing null makes the next read of Current build a fresh instance from the file again.
        /// </summary>
        public static void SetFeatureFlags(FeatureFlags featureFlags)
        {
            _current = featureFlags;
        }
    }
}
