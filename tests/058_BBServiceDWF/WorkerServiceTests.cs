using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Mirilix.Hydra;
using Mirilix.Hydra.Collections;
using Xunit;

namespace Mirilix.Tests.Part058
{
    // shares the Sequencer's static converter graph with 029's job tests, which link dwf to ps under another name
    [Collection("Sequencer")]
    public class WorkerServiceTests
    {
        /// <summary>
        /// The DWF worker service started as a process ("BBServiceDWF.exe process") registers with the
        /// server's listener service (opened by the Sequencer on localhost:31426), and the server joins
        /// the worker's converter into its converter graph (dwf to ps).
        /// </summary>
        [Fact]
        public void TheDwfWorkerRegistersItsConverterWithTheServer()
        {
            var graph = (Graph<string>)typeof(Sequencer)
                .GetField("converterGraph", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BBServiceDWF.exe");
            Process worker = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" process") { UseShellExecute = false });
            try
            {
                // the link dwf to ps may already stand under another converter's name (other tests)
                object link = null;
                for (int i = 0; i < 60 && !"DWF Converter Module".Equals(link); i++)
                {
                    Thread.Sleep(500);
                    try { link = graph.getLinkObject("dwf", "ps"); }
                    catch (Exception) { }
                }
                Assert.Equal("DWF Converter Module", link);
                Assert.False(worker.HasExited);
            }
            finally
            {
                if (!worker.HasExited)
                    worker.Kill();
            }
        }
    }
}
