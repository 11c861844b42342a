using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Mirilix.Tests.Part127
{
    public class PrintJobConverterTests
    {
        /// <summary>
        /// The port monitor's helper run on a captured print job: the Brewery engine is not here (its stand-in's
        /// converter refuses), so no PDF is written, and the captured input is deleted all the same.
        /// </summary>
        [Fact]
        public void ACapturedJobIsDeletedAfterItsRunEvenWithoutTheEngine()
        {
            string dir = Path.Combine(Path.GetTempPath(), "printjob-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string input = Path.Combine(dir, "job.ps");
                File.WriteAllText(input, "%!PS\nshowpage\n");
                MethodInfo main = Type.GetType("PrintJobConverter, PrintJobConverter", true)
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                main.Invoke(null, new object[] { new[] { input, Path.Combine(dir, "job.pdf"), ".pdf", "Plan", Path.Combine(dir, "none.ini"), "4" } });

                Assert.False(File.Exists(input));
                Assert.False(File.Exists(Path.Combine(dir, "job.pdf")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
