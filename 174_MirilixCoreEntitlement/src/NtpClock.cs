/*
 * Supplies a process-wide UTC time that follows a server clock once one is known. A single private
 * instance answers the static members. Before SetServerTime is called, it returns local UTC
 * shifted by a delta saved from an earlier run; after that call, it counts forward from the server
 * time with a Stopwatch. The measured local-minus-server delta is written to NtpConfig.json in the
 * folder given to LoadPreferences. LoadPreferences must therefore run before SetServerTime for the
 * delta to be saved, and before any read for a saved delta to apply. The UseLocalOnly preference
 * bypasses all of this and returns plain local UTC.
 */
using System;
using System.Diagnostics;
using System.IO;
using Mirilix.Core.Entitlement.JsonConverters.NewtonsoftJson;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement
{
    public class NtpClock
    {
        /// <summary>
        /// Created once, when the type initializes; every static member forwards to it.
        /// </summary>
        private static NtpClock _instance = new NtpClock();

        /// <summary>
        /// Falls back to DateTime.UtcNow only if the instance is null.
        /// </summary>
        public static DateTime UtcNow => _instance?.GetUtcNow() ?? DateTime.UtcNow;
        public static DateTimeOffset UtcNowOffset(double pAddSeconds)
        {
            var now = new DateTimeOffset(UtcNow);
            return now.AddSeconds(pAddSeconds);
        }

        /// <summary>
        /// A null argument is ignored. Only the first non-null call takes effect, because later
        /// calls find the clock already online.
        /// </summary>
        public static void SetServerTime(DateTimeOffset? pStartTime)
        {
            if (pStartTime.HasValue)
            {
                _instance?.SetServerTime(pStartTime.Value);
            }
        }

        public static void LoadPreferences(string pPrefPath)
        {
            _instance?.LoadPrefs(pPrefPath);
        }

        private const string DELTA_TIME_FILENAME = "NtpConfig.json";

        private readonly object _syncRoot = new object();

        private NtpClockPreferences _prefs;
        private string _prefsPath;

        /// <summary>
        /// Once set to true it is never cleared, so the server offset stays in use for the life of
        /// the process.
        /// </summary>
        private bool _online;
        /// <summary>
        /// _timer and _offset are set together under the lock in SetServerTime and are read only
        /// after _online is true.
        /// </summary>
        private Stopwatch _timer;
        private DateTime _offset;

        private NtpClock()
        {
            _online = false;
            _prefs = new NtpClockPreferences();
            _prefsPath = null;
        }

        private DateTime GetUtcNow()
        {
            if (_prefs.UseLocalOnly)
            {
                return DateTime.UtcNow;
            }
            // If we use online clock
            if (_online)
            {
                // Get an estimate utc time by using an timer and offset
                return _offset + _timer.Elapsed;
            }
            else
            {
                var localSyncTime = DateTimeOffset.UtcNow;
                // Offline, the saved delta is subtracted from local time. If the local clock ran
                // 30 seconds ahead of the server, the delta is 30 and the result is local UTC
                // minus 30 seconds.
                localSyncTime = localSyncTime.AddSeconds(-_prefs.LocalServerDelta);
                return localSyncTime.UtcDateTime;
            }
        }

        private void SetServerTime(DateTimeOffset pStartTime)
        {
            // Checked both outside and inside the lock, so callers skip the lock once the clock is
            // online and only one caller sets the timer and offset.
            if (!_online)
            {
                lock (_syncRoot)
                {
                    if (!_online)
                    {
                        // From this moment, _offset plus the stopwatch's elapsed time tracks
                        // server time without consulting the local clock.
                        _timer = Stopwatch.StartNew();
                        _offset = pStartTime.UtcDateTime;
                        _online = true;

                        // The delta is local time minus estimated server time, in seconds. For
                        // example, local 12:00:05 against a server estimate of 12:00:00 stores 5,
                        // which the offline branch uses on a later run.
                        SetLocalServerDelta((DateTime.UtcNow - (_offset + _timer.Elapsed)).TotalSeconds);
                    }
                }
            }
        }

        private void SetLocalServerDelta(double pLocalServerDelta)
        {
            _prefs.LocalServerDelta = pLocalServerDelta;
            _prefs.UpdateTime = DateTime.UtcNow; //setting UpdateTime to calc. time when setting the local server time
            SavePrefs();
        }

        private void SavePrefs()
        {
            // Does nothing until LoadPrefs has set a path, so a delta measured before that is kept
            // only in memory.
            if (!string.IsNullOrEmpty(_prefsPath))
            {
                lock (_syncRoot)
                {
                    try
                    {
                        string prefData = JsonConvert.SerializeObject(_prefs);

                        var fileInfo = new FileInfo(_prefsPath);
                        fileInfo.Directory.Create(); // If the directory already exists, this method does nothing.

                        // Written as ASCII bytes, and LoadPrefs reads the file back with the same
                        // encoding.
                        var bytes = System.Text.Encoding.ASCII.GetBytes(prefData);
                        File.WriteAllBytes(_prefsPath, bytes);
                    }
                    catch (Exception)
                    {
                        // Do nothing, not the end of the world
                    }
                }
            }
        }

        private void LoadPrefs(string pDeltaTimePath)
        {
            // The path is stored before the file is read, so even when no file exists yet, later
            // saves create it at this path.
            _prefsPath = Path.Combine(pDeltaTimePath, DELTA_TIME_FILENAME);

            lock (_syncRoot)
            {
                // If the file cannot be read or parsed, it is deleted and the current preferences
                // stay in place, which are the defaults on a first load.
                try
                {
                    if (File.Exists(_prefsPath))
                    {
                        var bytes = File.ReadAllBytes(_prefsPath);
                        var data = System.Text.Encoding.ASCII.GetString(bytes);
                        var jsonSettings = new JsonSerializerSettings();
                        // Dates are read back as UTC, so UpdateTime keeps its UTC meaning.
                        jsonSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                        _prefs = JsonConvert.DeserializeObject<NtpClockPreferences>(data, jsonSettings);
                    }
                }
                catch (Exception)
                {
                    // Do nothing, no delta preferences will be used
                    DeletePrefs();
                }
            }
        }

        private void DeletePrefs()
        {
            try
            {
                if (File.Exists(_prefsPath))
                {
                    File.Delete(_prefsPath);
                }
            }
            catch (Exception)
            {
                // Do nothing, not the end of the world
            }
        }

        /// <summary>
        /// Persisted state: LocalServerDelta in seconds (local minus server), UseLocalOnly to
        /// ignore server time, and UpdateTime marking when the delta was last measured.
        /// </summary>
        private class NtpClockPreferences
        {
            [JsonProperty("LocalServerDelta")]
            public double LocalServerDelta { get; set; }

            [JsonProperty("UseLocalOnly")]
            public bool UseLocalOnly { get; set; }

            [JsonProperty("UpdateTime")]
            public DateTime UpdateTime { get; set; }
        } 
    }
}
