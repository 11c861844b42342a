/*
 * Reads and writes the flag file as XML: a FeatureFlags root holding Feature elements with Name,
 * Enabled and optional Protected attributes. Load turns a file or a stream into a dictionary,
 * dropping anything it cannot parse and returning an empty or partial result instead of throwing.
 * Save rewrites the whole file from the current dictionary. It replaces values found in the update
 * set and appends updates for flags not yet present, so Load can read back what it writes.
 */
using Mirilix.Core.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.FeatureFlags.Core
{
    public class FileSystemFeatureFlagFileIO : IFeatureFlagFileIO
    {
        private const string FLAGS = "FeatureFlags";
        private const string FEATURE = "Feature";
        private const string KEY = "Name";
        private const string VALUE = "Enabled";
        private const string PROTECTED = "Protected";

        public Dictionary<FeatureFlagDefinition, FeatureFlagData> Load(string fileName)
        {
            // An empty name or missing file is not an error: the caller just gets no flags and
            // falls back to its defaults.
            if (string.IsNullOrEmpty(fileName) == true || File.Exists(fileName) == false) { return new Dictionary<FeatureFlagDefinition, FeatureFlagData>(); }
            try
            {
                using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    return Load(fileStream);
                }
            }
            catch
            {
                // Open failures, such as a locked file or missing permission, also yield an empty
                // dictionary.
                return new Dictionary<FeatureFlagDefinition, FeatureFlagData>();
            }
        }

        public Dictionary<FeatureFlagDefinition, FeatureFlagData> Load(Stream featureFlagsXMLStream)
        {
            var collection = new Dictionary<FeatureFlagDefinition, FeatureFlagData>();
            if (featureFlagsXMLStream == null) { return collection; }
            try
            {
                // DTDs are ignored and no resolver is set, so the parser fetches no external
                // entities.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                IEnumerable<XElement> elements;
                using (var reader = XmlReader.Create(featureFlagsXMLStream, settings))
                {
                    // A root not named FeatureFlags leaves elements null and the result empty.
                    elements = XDocument.Load(reader).Element(FLAGS)?.Elements(FEATURE);
                }
                if (elements == null)
                {
                    return collection;
                }
                foreach (XElement element in elements)
                {
                    var key = element.Attribute(KEY)?.Value;
                    var value = element.Attribute(VALUE)?.Value;
                    var flagProtected = element.Attribute(PROTECTED)?.Value;
                    // Elements lacking Name or Enabled, or whose Name matches no enum member, are
                    // skipped.
                    if (key != null && value != null && Enum.TryParse(key, out FeatureFlagDefinition featureFlag))
                    {
                        // bool.TryParse ignores case, so True and true both read as on; any other
                        // text, or a missing Protected attribute, leaves the value false.
                        bool.TryParse(value, out bool enabled);
                        bool.TryParse(flagProtected, out bool protectedFlag);
                        // A repeated Name makes Add throw; the catch below then returns only the
                        // flags read before it.
                        collection.Add(featureFlag, new FeatureFlagData(enabled, protectedFlag));
                    }
                }
            }
            catch { }
            return collection;
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="featureFlags">current featureflags</param>
        /// <param name="updatedFlags">flags were getting updated</param>
        /// <param name="fileName">save location</param>
        public bool Save(Dictionary<FeatureFlagDefinition, FeatureFlagData> featureFlags, Dictionary<FeatureFlagDefinition, FeatureFlagData> updatedFlags, string fileName, ILogger logger)
        {
            try
            {
                string directory = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // FileMode.Create truncates an existing file, and FileShare.Read lets other
                // readers open it while it is written.
                using (var xmlWriter = new XmlTextWriter(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8))
                {

                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.Indentation = 2;

                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement(FLAGS);

                //Write all flags
                foreach (var featureFlag in featureFlags)
                {
                    // Existing flags keep their dictionary order and are written with the updated
                    // value when the update set has one.
                    if (updatedFlags.TryGetValue(featureFlag.Key, out FeatureFlagData data))
                    {
                        WriteFeatureElement(xmlWriter, featureFlag.Key, data.Enabled, data.Protected);
                    }
                    else
                    {
                        WriteFeatureElement(xmlWriter, featureFlag.Key, featureFlag.Value.Enabled, featureFlag.Value.Protected);
                    }
                }

                //Include all new flags
                foreach (var updatedFlag in updatedFlags)
                {
                    if (!featureFlags.ContainsKey(updatedFlag.Key))
                    {
                        // New flags are written with their Protected value.
                        WriteFeatureElement(xmlWriter, updatedFlag.Key, updatedFlag.Value.Enabled, updatedFlag.Value.Protected);
                    }
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure, including an invalid path, is logged and reported as false rather
                // than thrown.
                logger.Err(nameof(Save), "Failed to save FeatureFlags.xml", e);
            }
            return false;
        }

        /// <summary>
        /// Writes one element such as Feature Name="Analytics" Enabled="True"; bool.ToString gives
        /// True or False, which Load parses back.
        /// </summary>
        private void WriteFeatureElement(XmlTextWriter writer, FeatureFlagDefinition key, bool enabled, bool flagProtected = false)
        {
            writer.WriteStartElement(FEATURE);
            writer.WriteAttributeString(KEY, key.ToString());
            writer.WriteAttributeString(VALUE, enabled.ToString());
            // Protected is written only when true; Load treats a missing attribute as false, so
            // the round trip keeps the value.
            if (flagProtected == true)
            {
                writer.WriteAttributeString(PROTECTED, flagProtected.ToString());
            }
            writer.WriteEndElement();
        }
    }
}
