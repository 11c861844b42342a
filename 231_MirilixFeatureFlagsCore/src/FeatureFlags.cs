/*
 * Keeps the flag values the application reads and refreshes them from the cloud service. The first
 * constructor loads the flag file, then fills in defaults for flags the file lacks, and the
 * indexer answers lookups from that dictionary. ReadAndSaveCloudFlags compares cloud values with
 * the dictionary and writes the merged result back to the same file. It leaves the in-memory
 * values unchanged, so cloud changes show only after the file is loaded again.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.IO;
using System;
using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    public class FeatureFlags
    {
        private readonly Dictionary<FeatureFlagDefinition, FeatureFlagData> _featureFlags;
        /// <summary>
        /// Stays null when the instance is built straight from a dictionary, so such an instance
        /// has no file to save to.
        /// </summary>
        private readonly string _fileName;

        /// <summary>
        /// ReadAndSaveCloudFlags needs userContext to hold this key: its value becomes the cloud
        /// context key, and every other entry becomes a context attribute.
        /// </summary>
        public const string BBID_KEY = "key";
        public const string NAME_KEY = "name";
        public const string EMAIL_KEY = "email";
        public const string ORG_ID_KEY = "organizationId";
        public const string WEBVIEW_VERSION_KEY = "webViewVersion";

        /// <summary>
        /// A flag absent from the dictionary reads as false.
        /// </summary>
        public bool this[FeatureFlagDefinition feature] => _featureFlags.ContainsKey(feature) && _featureFlags[feature].Enabled;

        public FeatureFlags(string fileName, IFeatureFlagFileIO fileReader = null, Dictionary<FeatureFlagDefinition, FeatureFlagData> defaultValues = null)
        {
            var featureFlagReader = fileReader ?? new FileSystemFeatureFlagFileIO();
            _fileName = fileName;
            // A missing or unreadable file yields an empty dictionary, and a null from a custom
            // reader is replaced as well.
            _featureFlags = featureFlagReader.Load(fileName) ?? new Dictionary<FeatureFlagDefinition, FeatureFlagData>();

            if (defaultValues != null)
            {
                foreach (var flagData in defaultValues)
                {
                    // File values win: a default only fills a flag the file does not name, so a
                    // file entry with Enabled False overrides a default of true.
                    if (!_featureFlags.ContainsKey(flagData.Key))
                    {
                        _featureFlags.Add(flagData.Key, flagData.Value);
                    }
                }
            }
        }

        public FeatureFlags(Dictionary<FeatureFlagDefinition, FeatureFlagData> featureFlags)
        {
            _featureFlags = featureFlags;
        }

        public bool ReadAndSaveCloudFlags(Dictionary<string, string> userContext, ReleaseEnvironmentEnum environment, ILogger logger)
        {
            try
            {
                // The client is disposed when this block ends; if initialization fails, control
                // falls through to the final return false.
                using (var cloudData = new LaunchDarklyCloudFeatureFlags())
                {
                    if (cloudData.InitializeCloudFlagsClient(userContext, environment, logger))
                    {
                        var updatedFlags = new Dictionary<FeatureFlagDefinition, FeatureFlagData>();

                        //We iterate to keep flags that are not added to the ldclient yet
                        var flags = cloudData.GetAllFlagIds() ?? new List<String>();

                        foreach (var flag in _featureFlags.Keys)
                        {
                            var flagName = flag.ToString();
                            if (flags.Contains(flagName))
                            {
                                bool value = cloudData.GetBoolValue(flagName, false);
                                // Protected flags keep their file value. Example: the file holds
                                // ToolChestUseNew as true and unprotected, and the cloud says
                                // false, so an update with false goes into updatedFlags; the same
                                // flag marked protected is left alone.
                                if (_featureFlags[flag].Protected == false && value != _featureFlags[flag].Enabled)
                                {
                                    updatedFlags.Add(flag, new FeatureFlagData(value));
                                }
                            }
                        }

                        foreach (String flag in flags)
                        {
                            // Cloud ids that name an enum member the dictionary lacks are added
                            // with the cloud value; ids matching no member are skipped.
                            if (Enum.TryParse<FeatureFlagDefinition>(flag, out var definition))
                            {
                                if (!_featureFlags.ContainsKey(definition))
                                {
                                    bool value = cloudData.GetBoolValue(flag, false);
                                    updatedFlags.Add(definition, new FeatureFlagData(value));
                                }
                            }
                        }

                        if (updatedFlags.Count > 0)
                        {
                            // The writer is always the file system one, whatever reader the
                            // constructor was given.
                            var fileWriter = new FileSystemFeatureFlagFileIO();
                            return fileWriter.Save(_featureFlags, updatedFlags, _fileName, logger);
                        }

                        //if no cloud data matches flags we have, there is nothing to save -Return no error
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a userContext missing the key entry, is logged and
                // reported as false.
                logger.Err(nameof(ReadAndSaveCloudFlags), "", e);
            }

            return false;
        }
    }
}
