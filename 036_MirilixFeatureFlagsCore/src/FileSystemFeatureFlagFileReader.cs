/*
 * Reads feature flag states from an XML file whose root FeatureFlags element holds Feature
 * elements, each with Name and Enabled attributes. The file-name overload opens the file and hands
 * the stream to the stream overload, which builds the dictionary. Neither overload throws on bad
 * input; each returns an empty or partly filled dictionary instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.FeatureFlags.Core
{
    public class FileSystemFeatureFlagFileReader : IFeatureFlagFileReader
    {
        private const string FLAGS = "FeatureFlags";
        private const string FEATURE = "Feature";
        private const string KEY = "Name";
        private const string VALUE = "Enabled";

        public Dictionary<FeatureFlagDefinition, bool> Load(string fileName)
        {
            // A missing file is a normal case and yields no flags rather than an error.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return new Dictionary<FeatureFlagDefinition, bool>();

            try
            {
                using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
                    return Load(stream);
            }
            catch
            {
                // This catch covers failures to open the file, since the stream overload handles
                // its own parse errors.
                return new Dictionary<FeatureFlagDefinition, bool>();
            }
        }

        public Dictionary<FeatureFlagDefinition, bool> Load(Stream featureFlagsXMLStream)
        {
            var featureFlags = new Dictionary<FeatureFlagDefinition, bool>();

            if (featureFlagsXMLStream == null) return featureFlags;

            try
            {
                // DTDs are ignored and no resolver is set, so parsing fetches no external
                // resources.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                XDocument doc;
                using (var xmlReader = XmlReader.Create(featureFlagsXMLStream, settings))
                    doc = XDocument.Load(xmlReader);

                var features = doc.Element(FLAGS)?.Elements(FEATURE);

                if (features == null)
                {
                    return featureFlags;
                }

                foreach (var feature in features)
                {
                    var key = feature.Attribute(KEY)?.Value;
                    var value = feature.Attribute(VALUE)?.Value;

                    // A Feature lacking either attribute, or whose Name matches no flag (the match
                    // is case-sensitive), is skipped. A repeated Name makes Add throw, and the
                    // empty catch then returns only the entries read before it.
                    if (key != null && value != null && Enum.TryParse(key, out FeatureFlagDefinition result))
                    {
                        var enabled = false;
                        // Unparsable text leaves enabled false, so Enabled="yes" reads as off
                        // while "TRUE" reads as on.
                        bool.TryParse(value, out enabled);
                        featureFlags.Add(result, enabled);
                    }
                }
            }
            catch
            {
            }

            return featureFlags;
        }
    }
}
