using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Builds the final field list: default fields, then session fields, then the category number,
    /// then cleaned content fields.
    /// </summary>
    public class AnalyticsEventFactory
    {
        private static readonly char[] _reservedChars = ['=', ',', '\n', '\r', '"', '\t'];

        private readonly IReadOnlyList<KeyValuePair<string, string>> _defaultFields;
        private readonly IReadOnlyList<KeyValuePair<string, string>> _sessionFields;

        public AnalyticsEventFactory(IReadOnlyList<KeyValuePair<string, string>> defaultFields, IReadOnlyList<KeyValuePair<string, string>> sessionFields)
        {
            _defaultFields = defaultFields ?? throw new ArgumentNullException(nameof(defaultFields));
            _sessionFields = sessionFields ?? throw new ArgumentNullException(nameof(sessionFields));
        }

        /// <summary>
        /// Cleans up the category and content data and prepares it into one big KVP collection for output
        /// </summary>
        public IReadOnlyList<KeyValuePair<string, string>> CreateEvent(
            Enum category,
            IReadOnlyList<KeyValuePair<string, string>> content)
        {
            // This method is here in purpose. It is only one that knows all of the rules
            // about filtering out the fields and data at run time.
            if (category == null)
            {
                throw new ArgumentNullException(nameof(category));
            }

            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            HashSet<string> keysSet = new(StringComparer.OrdinalIgnoreCase);
            // Keys are compared case-insensitively, so "EvName" collides with "evName".
            HashSet<string> defaultKeysSet = new(_defaultFields.Select(f => f.Key), StringComparer.OrdinalIgnoreCase);
            HashSet<string> sessionKeysSet = new(_sessionFields.Select(f => f.Key), StringComparer.OrdinalIgnoreCase);
            keysSet.UnionWith(defaultKeysSet);
            keysSet.UnionWith(sessionKeysSet);
            // Reserving the category key stops content from supplying its own category.
            keysSet.Add(AnalyticsKey.EVENT_CATEGORY);//Category and its value in case event also used category key

            // Queue up additional fields beyond the reserved KEYS set.
            // Skip keys that are invalid
            foreach (KeyValuePair<string, string> parameter in content)
            {
                // Only the first occurrence of a valid key is kept; reserved, blank or malformed
                // keys are dropped.
                if (CheckKey(keysSet, parameter.Key))
                {
                    keysSet.Add(parameter.Key);
                }
            }

            //Add default and session fields first
            List<KeyValuePair<string, string>> result = [];
            result.AddRange(_defaultFields);
            result.AddRange(_sessionFields);
            // The category is written as its underlying integer, e.g. a member with value 3 gives
            // "3".
            result.Add(new KeyValuePair<string, string>(AnalyticsKey.EVENT_CATEGORY, Convert.ToInt32(category).ToString()));

            //Remove keys that are already handled as default or session fields.
            keysSet.ExceptWith(defaultKeysSet);
            keysSet.ExceptWith(sessionKeysSet);
            // What remains in the set are exactly the content keys allowed to be written.
            keysSet.Remove(AnalyticsKey.EVENT_CATEGORY);

            // Add event content at the end
            // ALL the other codes should use this sequence to ensure
            // no one can overwrite the fields.
            foreach (var parameter in content)
            {
                if (keysSet.Contains(parameter.Key))
                {
                    result.Add(new KeyValuePair<string, string>(parameter.Key, CleanValue(parameter.Value)));

                    // Removing the key after use means a later duplicate in content is skipped.
                    keysSet.Remove(parameter.Key);
                }
            }

            return result;
        }

        private static bool CheckKey(HashSet<string> keys, string key, bool isSilent = false)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return false;
            }

            // Check we haven't already added this key
            if (keys.Contains(key))
            {
                return false;
            }

            // A key must start with a letter and contain only letters, digits or underscores, e.g.
            // "ev_1" passes and "1ev" fails.
            if (!char.IsLetter(key, 0))
            {
                return false;
            }

            if (!key.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                return false;
            }

            return true;
        }

        private static string CleanValue(string value, bool isSilent = false)
        {
            if (value == null)
            {
                // Null, empty and whitespace-only values are replaced by markers so they stay
                // distinguishable in the output.
                return "(null)";
            }

            if (string.IsNullOrEmpty(value))
            {
                return "(empty)";
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                return "(whitespace)";
            }

            // Get rid of illegal / unwanted characters
            // Since key / value pairs are stored as strings
            value = CleanText(value);

            return value;
        }

        private static string CleanText(string text)
        {
            // Runs of line breaks become one ';' so a value stays on a single line, e.g. "a\r\nb"
            // becomes "a;b".
            text = Regex.Replace(text, @"[\r\n]+", ";");
            text = Regex.Replace(text, @"\s+", " ");
            // Commas, equals signs and double quotes are replaced because they delimit the
            // key/value records; backslashes are doubled.
            text = text
                .Replace(",", "_")
                .Replace("=", "~")
                .Replace("\"", "'")
                .Replace("\\", "\\\\");

            return text;
        }
    }
}
