using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mirilix.Converters;
using Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    /// <summary>
    /// The server's watched folders: WatchedDirectoryController watches each folder's configuration with the
    /// factory's watchers (event and polling) and hands each new file to the configuration, which raises its job.
    /// </summary>
    public class WatchedFolderTests
    {
        private static WatchedDirectoryConfiguration Folder(string state, bool recursive, string outputDir)
        {
            string input = Path.Combine(Path.GetTempPath(), "g15-watched-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(input);
            var wdc = new WatchedDirectoryConfiguration();
            wdc.Inputdirectory = input;
            wdc.Ext = ".pdf";
            wdc.State = state;
            wdc.Recursive = recursive;
            wdc.OutputDir = outputDir;
            wdc.AddInterval(TimeSpan.FromSeconds(1));
            return wdc;
        }

        private static List<string> Watch(WatchedDirectoryConfiguration wdc, Action drop, int count, int timeoutMs)
        {
            var files = new List<string>();
            var got = new ManualResetEvent(false);
            wdc.NotifyOfJob += job =>
            {
                lock (files)
                {
                    files.Add(((ConversionJob)job).SubJobs[0].InputFileName);
                    if (files.Count >= count) got.Set();
                }
            };
            var list = new List<WatchedDirectoryConfiguration> { wdc };
            WatchedDirectoryController.Instance.AddConfigurations(list);
            try
            {
                Thread.Sleep(1500);
                drop();
                got.WaitOne(timeoutMs);
            }
            finally
            {
                WatchedDirectoryController.Instance.RemoveConfigurations(list);
            }
            lock (files) return new List<string>(files);
        }

        [Fact]
        public void AFileDroppedIntoAWatchedFolderBecomesAJob()
        {
            WatchedDirectoryConfiguration wdc = Folder("Event", false, "");
            string drawing = Path.Combine(wdc.Inputdirectory, "plan.dwf");
            List<string> files = Watch(wdc, () => File.WriteAllText(drawing, "dwf"), 1, 15000);
            Assert.Contains(drawing, files);
            Directory.Delete(wdc.Inputdirectory, true);
        }

        [Fact]
        public void FilesInTheFoldersOwnOutputFolderAreNotWatched()
        {
            WatchedDirectoryConfiguration wdc = Folder("Event", true, "Out");
            Directory.CreateDirectory(Path.Combine(wdc.Inputdirectory, "Out"));
            string output = Path.Combine(wdc.Inputdirectory, "Out", "plan.pdf");
            string sub = Path.Combine(wdc.Inputdirectory, "sub");
            Directory.CreateDirectory(sub);
            string drawing = Path.Combine(sub, "plan.dwf");
            List<string> files = Watch(wdc, () => { File.WriteAllText(output, "pdf"); File.WriteAllText(drawing, "dwf"); }, 2, 6000);
            Assert.Contains(drawing, files);
            Assert.DoesNotContain(output, files);
            Directory.Delete(wdc.Inputdirectory, true);
        }
    }
}
