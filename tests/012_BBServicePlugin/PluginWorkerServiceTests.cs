using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Mirilix.Hydra;
using Mirilix.Hydra.Collections;
using Xunit;

namespace Mirilix.Tests.Part012
{
    // shares the Sequencer's static converter graph with 029's job tests and 058's worker test
    [Collection("Sequencer")]
    public class PluginWorkerServiceTests
    {
        /// <summary>
        /// The plug-in worker service started as a process ("BBServicePlugin.exe process") reads its plug-in's
        /// settings from its .config, registers with the server's listener service (opened by the Sequencer on
        /// localhost:31426), and the server joins the worker's converter into its converter graph under the
        /// plug-in's name.
        /// </summary>
        [Fact]
        public void ThePlugInWorkerRegistersItsConfiguredConverterWithTheServer()
        {
            var graph = (Graph<string>)typeof(Sequencer)
                .GetField("converterGraph", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "bbplugin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(bin, "BBServicePlugin.exe"), Path.Combine(dir, "BBServicePlugin.exe"));
            XDocument config = XDocument.Load(Path.Combine(bin, "BBServicePlugin.exe.config"));
            var settings = new XElement("appSettings");
            foreach (var kv in new[] { "appname=Microsoft Word", "codename=Word", "name=Word Plug-in (worker test)",
                                       "conversionsbeforereload=5", "inputtype=wkdoc", "outputtype=pdf" })
                settings.Add(new XElement("add", new XAttribute("key", kv.Split('=')[0]), new XAttribute("value", kv.Split('=')[1])));
            config.Root.AddFirst(settings);
            config.Save(Path.Combine(dir, "BBServicePlugin.exe.config"));

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "BBServicePlugin.exe") + "\" process") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_PATH"] = bin;
            Process worker = Process.Start(start);
            try
            {
                object link = null;
                for (int i = 0; i < 60 && link == null; i++)
                {
                    Thread.Sleep(500);
                    try { link = graph.getLinkObject("wkdoc", "pdf"); }
                    catch (Exception) { }
                }
                Assert.Equal("Word Plug-in (worker test)", link);
                Assert.False(worker.HasExited);
            }
            finally
            {
                if (!worker.HasExited)
                    worker.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
