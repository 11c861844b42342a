/*
 * Gives the whole process one shared FeatureFlags instance. It is created on first access from the
 * flag file in the common application data folder, plus four defaults that are on. SetFeatureFlags
 * can replace it, and GetCloudFeatureFlags forwards a cloud refresh to the current instance.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.IO;
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public static class FeatureFlagsCollection
    {
        private const string FEATUREFLAGSFILE = "FeatureFlags.xml";
        private static FeatureFlags _current;
        private static readonly object lockobj = new object();

        public static FeatureFlags Current
        {
            get
            {
                // Checked again inside the lock so that two threads racing on first access build
                // only one instance.
                if (_current == null)
                {
                    lock (lockobj)
                    {
                        if (_current == null)
                        {
                            var defaults = new Dictionary<FeatureFlagDefinition, FeatureFlagData>();
                            defaults.Add(FeatureFlagDefinition.RevuSelectionCycle, new FeatureFlagData(true));
                            defaults.Add(FeatureFlagDefinition.ToolChestUseNew, new FeatureFlagData(true));
                            defaults.Add(FeatureFlagDefinition.RevuMarkupCaptureImage, new FeatureFlagData(true));
                            defaults.Add(FeatureFlagDefinition.RevuSignInWebView, new FeatureFlagData(true));

                            var directory = LocalDirectorySource.GetSpecialFolderPath(BBFolders.CommonApplicationData);
                            // With no folder path the file name is null, the load yields nothing,
                            // and only the four defaults are present.
                            _current = new FeatureFlags(string.IsNullOrEmpty(directory) ? null : System.IO.Path.Combine(directory, FEATUREFLAGSFILE), null, defaults);
                        }
                    }
                }
                return _current;
            }
        }

        public static bool GetCloudFeatureFlags(Dictionary<string, string> userContext, ReleaseEnvironmentEnum environment, ILogger logger)
        {
            return Current.ReadAndSaveCloudFlags(userContext, environment, logger);
        }

        /// <summary>
        /// Replaces the instance without taking the lock; null makes the next read of Current
        /// rebuild it from the file.
        /// </summary>
        public static void SetFeatureFlags(FeatureFlags featureFlags) { _current = featureFlags; }
    }
}
