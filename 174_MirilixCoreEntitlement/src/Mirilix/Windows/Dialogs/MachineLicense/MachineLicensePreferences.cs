/*
 * Loads and saves machine license preferences as JSON in a single file. Current starts as a
 * default model. LoadPreferences replaces it with the file's contents, or with a fresh default
 * when the file is missing or unreadable. TrySavePreferences writes Current back, creating the
 * folder first. File read and write errors are logged and reported as false rather than thrown.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using Mirilix.Core.Logger;

namespace Mirilix.Windows.Dialogs.MachineLicense
{
    public class MachineLicensePreferences
    {
        public MachineLicensePreferencesModel Current { get; private set; } = new MachineLicensePreferencesModel();

        private readonly string _filePath;
        private readonly ILogger _logger;

        public MachineLicensePreferences(ILogger logger, string filePath)
        {
            _filePath = filePath;
            _logger = logger;
        }

        public void Initialize()
        {
            LoadPreferences();
        }

        public void LoadPreferences()
        {
            if (TryReadPreferencesStringFromFile(_filePath, out var content))
            {
                // Only file access is guarded; malformed JSON makes DeserializeObject throw out of
                // LoadPreferences, and Current stays as it was.
                Current = JsonConvert.DeserializeObject<MachineLicensePreferencesModel>(content);
            }
            else
            {
                // A missing or unreadable file resets Current to defaults, discarding any unsaved
                // change.
                Current = new MachineLicensePreferencesModel();
            }
        }

        public bool TrySavePreferences()
        {
            var content = JsonConvert.SerializeObject(Current);

            return TryWritePreferencesStringToFile(_filePath, content);
        }

        private bool TryReadPreferencesStringFromFile(string filePath, out string content)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    content = string.Empty;

                    return false;
                }

                content = File.ReadAllText(filePath);

                return true;
            }
            catch (Exception e)
            {
                content = string.Empty;
                LogError("Failed to read machine license preferences from file", e);

                return false;
            }
        }

        private bool TryWritePreferencesStringToFile(string filePath, string content)
        {
            try
            {
                var directoryPath = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // Overwrites the whole file with the serialized model.
                File.WriteAllText(filePath, content);

                return true;
            }
            catch (Exception e)
            {
                LogError("Failed to write machine license preferences to file", e);

                return false;
            }
        }

        public void LogError(string message, Exception e)
        {
            // A null logger is tolerated, and the error is then dropped.
            _logger?.Err("Machine License Preferences", message, e);
        }
    }

    public class MachineLicensePreferencesModel
    {
        /// <summary>
        /// Stored under the JSON name enableStudio; if the name is absent from the file, the
        /// property stays false.
        /// </summary>
        [JsonProperty("enableStudio")]
        public bool IsStudioEnabled { get; set; }
    }
}
