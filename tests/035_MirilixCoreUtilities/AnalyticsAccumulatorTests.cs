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
    // An event gathered while an operation runs goes to the analytics service once, as one line
    // of the local analytics log; and the server's CRC string of a markup resource's bytes.
    public class AnalyticsAccumulatorTests : IDisposable
    {
        private enum TestCategory { RealtimeCollab = 60 }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "accumulator-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        private sealed class NoUploader : IAnalyticsUploader
        {
            public void TryUploadData(string activeLogFilename) { }
        }

        [Fact]
        public void AnAccumulatedEventIsWrittenOnceWithItsFieldsAndTimer()
        {
            var writer = new AnalyticsWriter(new WinAnalyticsPathProvider(new DirectorySourceFactory().Create(_dir), new FileSourceFactory()));
            var analytics = new Analytics(writer, new NoUploader(), new KeyValuePair<string, string>[0], new KeyValuePair<string, string>[0], new AnalyticsHasher(Guid.NewGuid()));
            analytics.Start();

            var events = new AnalyticsEventAccumulator(TestCategory.RealtimeCollab, "start", "follow");
            events.TimerStart("duration_ms");
            events.Add("request", "accept", false);
            events.Add("request", "decline", false);
            events.AddOrAppend("exception", "TimeoutException");
            events.AddOrAppend("exception", "IOException");
            events.Finalize(analytics);
            events.Finalize(analytics);
            analytics.Stop();

            string[] lines = Directory.GetFiles(_dir, "BbAnalyticsData_*.txt").SelectMany(File.ReadAllLines).Where(l => l.Contains("evName=follow")).ToArray();
            string line = Assert.Single(lines);
            Assert.Contains("evValue=start", line);
            Assert.Contains("request=accept", line);
            Assert.Contains("exception=TimeoutException;IOException", line);
            Assert.Contains("duration_ms=", line);
        }

        [Fact]
        public void TheCrcStringOfBytesIsTheFilesForm()
        {
            byte[] bytes = Encoding.ASCII.GetBytes("123456789");
            string file = Path.Combine(Path.GetTempPath(), "crc-" + Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(file, bytes);
            try
            {
                Assert.Equal("cbf43926", CRC32.CRCString(bytes));
                Assert.Equal(CRC32.CRCString(file), CRC32.CRCString(bytes));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
