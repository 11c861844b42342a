/*
 * Reads feature flags from XML with a FeatureFlags root holding Feature elements that carry Name
 * and Enabled attributes. The file overload opens the file read-only and hands the stream to the
 * stream overload, which does the parsing. Both return an empty map instead of throwing when the
 * file is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Mirilix.FeatureFlags.Core
{
    public class FileSystemFeatureFlagFileReader : IFeatureFlagFileReader
    {
        const string FLAGS = "FeatureFlags";
        const string FEATURE = "Feature";
        const string KEY = "Name";
        const string VALUE = "Enabled";

        public Dictionary<FeatureFlagDefinition, bool> Load(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return new Dictionary<FeatureFlagDefinition, bool>();
            }

            try
            {
                using (var xmlFile = File.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    return Load(xmlFile);
                }
            }
            catch
            {
                // Silently fail. We're fine just using default values.
                return new Dictionary<FeatureFlagDefinition, bool>();
            }
        }

        public Dictionary<FeatureFlagDefinition, bool> Load(Stream featureFlagsXMLStream)
        {
            var dictionary = new Dictionary<FeatureFlagDefinition, bool>();

            if (featureFlagsXMLStream == null)
            {
                return dictionary;
            }

            try
            {
                var doc = XDocument.Load(featureFlagsXMLStream);
                // A missing or differently named root yields null here, and so an empty map.
                var featuresElement = doc.Element(FLAGS)?.Elements(FEATURE);
                if (featuresElement == null)
                {
                    return dictionary;
                }

                foreach (var feature in featuresElement)
                {
                    // An entry is skipped if it lacks either attribute or if its Name is neither
                    // an enum member name nor a number.
                    var key = feature.Attribute(KEY)?.Value;
                    var enabled = feature.Attribute(VALUE)?.Value;

                    FeatureFlagDefinition flag;
                    if (key != null &&
                        enabled != null &&
                        Enum.TryParse<FeatureFlagDefinition>(key, out flag))
                    {
                        var flagValue = false;
                        // An Enabled value other than true or false (in any case) leaves flagValue
                        // false, so the flag is still recorded, as off.
                        bool.TryParse(enabled, out flagValue);
                        // A repeated Name makes Add throw; the catch below then returns only the
                        // entries read before it.
                        dictionary.Add(flag, flagValue);
                    }
                }
            }
            catch
            {
                // Silently fail.
            }

            return dictionary;
        }
    }
}
