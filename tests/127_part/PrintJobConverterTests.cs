using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Mirilix.Tests.Part127
{
    public class PrintJobConverterTests
    {
        /// <summary>
        /// The port monitor's helper run on a captured print job, with the printer driver's job options folder as the
        /// installer leaves it: the job is added to the Brewery document and handed to its converter, which is the
        /// engine's stand-in here and converts nothing, so the helper logs "SaveAs error", writes no PDF, and deletes
        /// the captured input all the same.
        /// </summary>
        [Fact]
        public void ACapturedJobReachesTheConverterAndIsDeletedAfterItsRun()
        {
            string dir = Path.Combine(Path.GetTempPath(), "printjob-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string log = Path.Combine(Path.GetTempPath(), "Mirilix Lager", "PortMonitorHelper.log");
            long logStart = File.Exists(log) ? new FileInfo(log).Length : 0;
            string jobOptions = Path.Combine(Mirilix.Brewery.Utilities.GetBrewerySettingsFolder(), "Printer Driver");
            string createdRoot = null;
            for (string d = jobOptions; d != null && !Directory.Exists(d); d = Path.GetDirectoryName(d))
                createdRoot = d;
            Directory.CreateDirectory(jobOptions);
            string jobOptionsFile = Path.Combine(jobOptions, "PrintJob-" + Guid.NewGuid().ToString("N") + ".joboptions");
            File.WriteAllText(jobOptionsFile, "%HeightValue 1100\r\n%WidthValue 850\r\n");
            try
            {
                string input = Path.Combine(dir, "job.ps");
                File.WriteAllText(input, "%!PS\nshowpage\n");
                MethodInfo main = Type.GetType("PrintJobConverter, PrintJobConverter", true)
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                main.Invoke(null, new object[] { new[] { input, Path.Combine(dir, "job.pdf"), ".pdf", "Plan", Path.Combine(dir, "none.ini"), "4" } });

                Assert.False(File.Exists(input));
                Assert.False(File.Exists(Path.Combine(dir, "job.pdf")));
                string written;
                using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream.Seek(logStart, SeekOrigin.Begin);
                    written = new StreamReader(stream).ReadToEnd();
                }
                Assert.Contains("SaveAs error", written);
                Assert.DoesNotContain("Exception", written);
            }
            finally
            {
                File.Delete(jobOptionsFile);
                if (createdRoot != null)
                    Directory.Delete(createdRoot, true);
                Directory.Delete(dir, true);
            }
        }
    }
}
