using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.IO;
using Xunit;

namespace Mirilix.Tests.CoreAnalytics
{
    // 192_MirilixCoreAnalytics: analytics events are written locally, one JSON line per event, to
    // BbAnalyticsData_*.txt files that the uploader later sends. These tests write through the
    // part's own writer and path provider into a temp folder and read the files back.
    public class AnalyticsTests : IDisposable
    {
        private enum TestCategory { Markups = 14 }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "analytics-" + Guid.NewGuid().ToString("N"));
        private readonly RecordingUploader _uploader = new RecordingUploader();

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        private Analytics NewAnalytics(out AnalyticsWriter writer)
        {
            var paths = new WinAnalyticsPathProvider(new DirectorySourceFactory().Create(_dir), new FileSourceFactory());
            writer = new AnalyticsWriter(paths);
            return new Analytics(writer, _uploader,
                new[] { new KeyValuePair<string, string>("appVer", "21.0") },
                new[] { new KeyValuePair<string, string>("OS", "Linux") },
                new AnalyticsHasher(Guid.NewGuid()));
        }

        private string[] LogLines() =>
            Directory.GetFiles(_dir, "BbAnalyticsData_*.txt").SelectMany(File.ReadAllLines).ToArray();

        // One session: start (with environment and start-event fields), an event, stop.
        [Fact]
        public void SessionEventsAreWrittenToTheLocalLogAndTheLogIsHandedToTheUploader()
        {
            var analytics = NewAnalytics(out var writer);

            analytics.Start(new[] { new KeyValuePair<string, string>("sessId", "7") },
                            new[] { new KeyValuePair<string, string>("browser", "none") });
            string activeLog = writer.GetActiveLogFilename();
            analytics.EventTrack(TestCategory.Markups, "Created", 3);
            analytics.Stop();

            Assert.Equal(new[] { activeLog }, _uploader.ActiveLogs);
            Assert.False(writer.IsOpen);
            string[] lines = LogLines();
            Assert.Equal(3, lines.Length);
            Assert.All(lines, l => Assert.StartsWith("{\"time\":", l));
            Assert.Contains("evName=Start", lines[0]);
            Assert.Contains("OS=Linux", lines[0]);
            Assert.Contains("browser=none", lines[0]);
            Assert.Contains("evName=Created", lines[1]);
            Assert.Contains("evValue=3", lines[1]);
            Assert.Contains("sessId=7", lines[1]);
            Assert.Contains("appVer=21.0", lines[1]);
            Assert.DoesNotContain("OS=Linux", lines[1]);
            Assert.Contains("evName=End", lines[2]);
        }

        // Without a session, events are dropped; a preference change still gets a log of its own.
        [Fact]
        public void OutsideASessionOnlyThePreferenceIsRecorded()
        {
            var analytics = NewAnalytics(out var writer);

            analytics.EventTrack(TestCategory.Markups, "Dropped");
            analytics.HandledException(new InvalidOperationException("x"));
            analytics.TrackPreference(false);

            Assert.False(writer.IsOpen);
            string[] lines = LogLines();
            Assert.Single(lines);
            Assert.Contains("evName=Disabled", lines[0]);
        }

        // A second Start is ignored, even after Stop, so a session is never logged twice.
        [Fact]
        public void OnlyTheFirstStartOpensASession()
        {
            var analytics = NewAnalytics(out _);
            analytics.Start();
            analytics.Start();
            analytics.Stop();
            analytics.Start();
            analytics.EventTrack(TestCategory.Markups, "AfterRestart");

            string[] lines = LogLines();
            Assert.Equal(2, lines.Length);
            Assert.Single(_uploader.ActiveLogs);
        }

        // Values are hashed with the machine salt; without a salt nothing is sent.
        [Fact]
        public void HasherNeedsASaltAndIsStablePerSalt()
        {
            var salt = Guid.NewGuid();
            var hasher = new AnalyticsHasher(salt);
            string hash = hasher.GetHashedValue("HOST-01");

            Assert.Matches("^[0-9A-F]+$", hash);
            Assert.Equal(hash, new AnalyticsHasher(salt).GetHashedValue("HOST-01"));
            Assert.NotEqual(hash, new AnalyticsHasher(Guid.NewGuid()).GetHashedValue("HOST-01"));
            Assert.NotEqual(hash, hasher.GetHashedValue("HOST-02"));
            Assert.Equal(string.Empty, new AnalyticsHasher().GetHashedValue("HOST-01"));
            Assert.Equal(string.Empty, hasher.GetHashedValue(""));
        }

        // An oversized event is cut to the line limit and still ends as a closed JSON object.
        [Fact]
        public void OversizedEventsAreTruncatedToTheLineLimit()
        {
            NewAnalytics(out var writer);
            Assert.True(writer.CreateLog());
            Assert.True(writer.WriteEvent(DateTime.UtcNow, new[] { new KeyValuePair<string, string>("evName", new string('a', 20000)) }));
            writer.CloseLog();

            string line = LogLines().Single();
            Assert.Equal(AnalyticsWriter.MAX_CHAR_PER_EVENT, line.Length);
            Assert.EndsWith("\"}", line);
        }

        // The event written after a cut one starts a line of its own.
        [Fact]
        public void TheEventAfterATruncatedOneIsOnItsOwnLine()
        {
            NewAnalytics(out var writer);
            Assert.True(writer.CreateLog());
            Assert.True(writer.WriteEvent(DateTime.UtcNow, new[] { new KeyValuePair<string, string>("evName", new string('a', 20000)) }));
            Assert.True(writer.WriteEvent(DateTime.UtcNow, new[] { new KeyValuePair<string, string>("evName", "Created") }));
            writer.CloseLog();

            string[] lines = LogLines();
            Assert.Equal(2, lines.Length);
            Assert.Equal(AnalyticsWriter.MAX_CHAR_PER_EVENT, lines[0].Length);
            Assert.StartsWith("{\"time\":", lines[1]);
            Assert.Contains("evName=Created", lines[1]);
        }

        private sealed class RecordingUploader : IAnalyticsUploader
        {
            public readonly List<string> ActiveLogs = new List<string>();
            public void TryUploadData(string activeLogFilename) => ActiveLogs.Add(activeLogFilename);
        }
    }
}
