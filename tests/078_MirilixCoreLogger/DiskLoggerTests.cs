using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Logger;
using Xunit;

namespace Mirilix.Tests.CoreLogger
{
    public class DiskLoggerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "log078-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        private static string[] Lines(string path)
        {
            return File.ReadAllLines(path);
        }

        [Fact]
        public void WritesAStampedLogWithNestedBlocksAndLevels()
        {
            // The folder does not exist yet: Open makes it.
            var path = Path.Combine(_dir, "sub", "Revu.log");
            ILogger log = new DiskLogger();
            Assert.False(log.IsAvailable());
            Assert.True(log.Open(path, "Co", "2024", "Revu Test", "1.2.3", new[] { Tuple.Create("User", "alice") }));
            Assert.True(log.IsAvailable());
            Assert.Equal(path, log.OpenLogFilePath);
            Assert.Equal(Path.GetDirectoryName(path), log.LogFolder);

            log.Begin("Outer");
            log.Log("plain");                       // empty location, not the block's
            log.Warn(null, "careful");              // null location: the innermost block's
            log.Err("Here", "failed", new InvalidOperationException("boom", new Exception("inner cause")));
            log.End("OK");
            log.End();                              // one End too many
            log.Debug("Dbg", "detail");
            log.Close();
            Assert.False(log.IsAvailable());

            var lines = Lines(path);
            Assert.Equal(new string('*', 63), lines[0]);
            Assert.Contains(lines, l => l == "************************* START EVENT *************************");
            Assert.Contains(lines, l => l == "Product                  = Revu Test");
            Assert.Contains(lines, l => l == "Build                    = 1.2.3");
            Assert.Contains(lines, l => l == "User                     = alice");
            Assert.Contains(lines, l => l.StartsWith("D     : ") && l.Contains("Outer") && l.EndsWith("- Begin..."));
            var plain = lines.Single(l => l.EndsWith("plain"));
            Assert.StartsWith("      : ", plain);
            Assert.DoesNotContain("Outer", plain);
            // Inside the block the message is indented by one space.
            Assert.EndsWith("-  plain", plain);
            var warn = lines.Single(l => l.StartsWith("Warn  : "));
            Assert.Contains("Outer", warn);
            Assert.EndsWith("careful", warn);
            var err = lines.Single(l => l.StartsWith("Error : ") && l.Contains("Here"));
            Assert.EndsWith("failed  boom", err);
            // Debug mode adds the exception and its inner exception.
            Assert.Contains(lines, l => l.StartsWith("D     : ") && l.Contains("System.InvalidOperationException: boom"));
            Assert.Contains(lines, l => l.Contains("System.Exception: inner cause"));
            Assert.Contains(lines, l => l.StartsWith("D     : ") && l.EndsWith("- End : Result = OK"));
            Assert.Contains(lines, l => l.StartsWith("Error : ") && l.EndsWith("Begin and End mismatch!"));
            Assert.Contains(lines, l => l.StartsWith("D     : ") && l.Contains("Dbg") && l.EndsWith("detail"));
            Assert.Contains(lines, l => l == "********************  END EVENT  *******************");
        }

        [Fact]
        public void WithoutDebugModeOnlyMessagesWarningsAndErrorsAreWritten()
        {
            var path = Path.Combine(_dir, "quiet.log");
            var log = new DiskLogger();
            log.Open(path, "Co", "2024", "P", "1", null, debugMode: false);
            Assert.False(log.IsDebuggingOn);
            log.Begin("Block");
            log.Debug("Dbg", "hidden");
            log.Err("Loc", null, new Exception("bad"));
            log.End("OK");
            log.Close();

            var lines = Lines(path);
            Assert.DoesNotContain(lines, l => l.StartsWith("D     : "));
            Assert.Contains(lines, l => l.StartsWith("Error : ") && l.EndsWith("- bad"));
        }

        [Fact]
        public void ABigLogIsRotatedAsideAndASmallOneIsAppendedTo()
        {
            Directory.CreateDirectory(_dir);
            var path = Path.Combine(_dir, "Revu.log");

            // Small file: kept and appended to, no new banner.
            File.WriteAllText(path, "earlier run\n");
            var log = new DiskLogger();
            log.Open(path, "Co", "2024", "P", "1", null);
            log.Log("L", "second run");
            log.Close();
            var lines = Lines(path);
            Assert.Equal("earlier run", lines[0]);
            Assert.Contains(lines, l => l.EndsWith("second run"));
            Assert.Empty(Directory.GetFiles(_dir, "Revu.old_*"));

            // Over 1,000,000 bytes: moved to the first free .old_N name, a fresh log starts.
            File.WriteAllText(Path.Combine(_dir, "Revu.old_0.log"), "older");
            File.WriteAllText(path, new string('x', 1000001));
            log = new DiskLogger();
            log.Open(path, "Co", "2024", "P", "1", null);
            log.Close();
            Assert.Equal("older", File.ReadAllText(Path.Combine(_dir, "Revu.old_0.log")));
            Assert.Equal(1000001, new FileInfo(Path.Combine(_dir, "Revu.old_1.log")).Length);
            Assert.Equal(new string('*', 63), Lines(path)[0]);
        }

        [Fact]
        public void AFileThatCannotBeOpenedMakesTheLoggerTakeANumberedName()
        {
            Directory.CreateDirectory(_dir);
            var path = Path.Combine(_dir, "Revu.log");
            // A directory in the way: the log cannot be created under that name.
            Directory.CreateDirectory(path);
            var log = new DiskLogger();
            log.Open(path, "Co", "2024", "P", "1", null);
            log.Log("L", "moved");
            log.Close();
            Assert.Equal(Path.Combine(_dir, "Revu_1.log"), log.OpenLogFilePath);
            Assert.Contains(Lines(log.OpenLogFilePath), l => l.EndsWith("moved"));
        }

        [Fact]
        public void OpenReportsFailureWhenTheLogFolderCannotBeMade()
        {
            // The folder would have to be made under a plain file.
            Directory.CreateDirectory(_dir);
            var file = Path.Combine(_dir, "taken");
            File.WriteAllText(file, "");
            ILogger log = new DiskLogger();
            Assert.False(log.Open(Path.Combine(file, "sub", "Revu.log"), "Co", "2024", "P", "1", null));
            Assert.False(log.IsAvailable());
        }
    }
}
