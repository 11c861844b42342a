/*
 * Provides one flag set for the whole process. It is built lazily on first access from
 * FeatureFlags.xml in the application-data folder, with CompareDocumentsClassic off by default,
 * and callers can replace it.
 */
using Mirilix.Core.Utilities.IO;
using System.IO;

namespace Mirilix.FeatureFlags.Core
{
    public static class FeatureFlagsCollection
    {
        private const string FEATUREFLAGSFILE = "FeatureFlags.xml";

        static readonly object lockobj = new object();

        static FeatureFlags _current;
        public static FeatureFlags Current
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the set exists, and
                // the inner check stops two threads that both saw null from each building a set.
                if (_current == null)
                {
                    lock (lockobj)
                    {
                        if (_current == null)
                        {
                            var defaultValues = new System.Collections.Generic.Dictionary<FeatureFlagDefinition, bool>
                            {
                                { FeatureFlagDefinition.CompareDocumentsClassic, false }
                            };

                            var path = LocalDirectorySource.GetSpecialFolderPath(BBFolders.ApplicationData);

                            // An empty folder path passes a null file name, which the file-system
                            // reader turns into an empty map, so only the defaults apply.
                            _current = new FeatureFlags(string.IsNullOrEmpty(path) ? null : Path.Combine(path, FEATUREFLAGSFILE), defaultValues: defaultValues);
                        }
                    }
                }
                return _current;
            }
        }

        /// <summary>
        /// Method to override the existing featureFlags
        /// </summary>
        public static void SetFeatureFlags(FeatureFlags featureFlags)
        {
            // Replaces the set outright; passing null makes the next read of Current rebuild it
            // from the file.
            _current = featureFlags;
        }
    }
}
