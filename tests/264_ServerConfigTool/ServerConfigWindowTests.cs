using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Server_Config_Tool;
using Xunit;

namespace Mirilix.Tests.Part264
{
    /// <summary>
    /// The server configuration window on a conversion server folder made here: the server's registry key
    /// names the folder (its "config" value) and the start menu folder, the window's Load reads the
    /// folder's basicconfig.xml, watchedDirectory.xml and the five converter configurations, and Apply
    /// writes what was changed. The tool joins the folder and file names with '\'; the test makes the files
    /// under the same joined names (with MONO_IOMAP=all, as the tests run, they are the folder's files).
    /// </summary>
    [Collection("Server registry key")]
    public class ServerConfigWindowTests
    {
        private const string ServerKey = @"SOFTWARE\Mirilix Software\Server";
        private const string EnvironmentKey = @"SOFTWARE\Mirilix Software\Brewery\V45\CommonEnvironment";
        private const string BreweryKey = @"SOFTWARE\Mirilix Software\Brewery";

        /// <summary>The message of a shown message box (Mono's box keeps it in a field of its own).</summary>
        private static string BoxText(Form box)
        {
            return box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))
                .Where(t => t != null && t != box.Text).OrderByDescending(t => t.Length).FirstOrDefault();
        }

        [Fact]
        public void ApplyWritesTheChangedTimeoutAndANewWindowReadsItBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string basicConfig = folder + "\\basicconfig.xml";
            var files = new List<string> { basicConfig, folder + "\\watchedDirectory.xml" };
            File.WriteAllText(basicConfig,
                "<configuration><archive directory=\"" + folder + "/archive\"/><timeout maxTime=\"300000\"/>" +
                "<sequencer><notifiers><item name=\"DFN\" directory=\"" + folder + "/out\" overwrite=\"true\"/></notifiers>" +
                "<listeners><item name=\"FLSQL\" Database=\"" + folder + "/Server.fdb\"/></listeners></sequencer></configuration>");
            File.WriteAllText(files[1],
                "<watchedDirectory baseDirectory=\"" + folder + "/watched\"><watchedDirectory inputdirectory=\"in\" extension=\"pdf\" " +
                "outputdirectory=\"" + folder + "/out\" state=\"Active\" overwrite=\"On\"/></watchedDirectory>");
            foreach (string app in new[] { "Acad", "Excel", "PowerPoint", "SolidWorks", "Word" })
            {
                files.Add(folder + "\\BBService" + app + ".exe.config");
                File.WriteAllText(files.Last(), "<configuration><appSettings><add key=\"appname\" value=\"" + app + ".plugin\"/>" +
                    "<add key=\"conversionsbeforereload\" value=\"5\"/></appSettings></configuration>");
            }
            Assert.Null(Registry.LocalMachine.OpenSubKey(ServerKey));   // the test owns the keys
            Assert.Null(Registry.LocalMachine.OpenSubKey(EnvironmentKey));
            bool hadBrewery = Registry.LocalMachine.OpenSubKey(BreweryKey) != null;
            var asked = new List<string>();
            var answer = new Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>()
                    .Where(f => f.Text == "Make Backups?" || f.Text == "Restart Server?").ToList())
                {
                    asked.Add(box.Text);
                    box.Controls.OfType<Button>().First(b => b.Text == "No").PerformClick();
                }
            };
            try
            {
                using (var k = Registry.LocalMachine.CreateSubKey(ServerKey)) { k.SetValue("config", folder + "/config.xml"); k.SetValue("Mode", "0"); }
                using (var k = Registry.LocalMachine.CreateSubKey(EnvironmentKey)) k.SetValue("TrayletBBQStartup", folder + "/menu");
                // The window reads the thread's principal as a Windows one, as on the program's own thread (a test
                // thread may still hold the principal an earlier test's web request left on it).
                System.Threading.Thread.CurrentPrincipal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
                if (ServerConfigTool.log == null)
                    ServerConfigTool.log = new Mirilix.Utilities.Lager();

                using (var window = new ServerConfigTool())
                {
                    window.Show();
                    Application.DoEvents();
                    Assert.False(window.IsDisposed);
                    var timeout = (NumericUpDown)window.Controls.Find("numericUpDownTimeout", true).Single();
                    Assert.Equal(300m, timeout.Value);

                    timeout.Value = 450;
                    answer.Start();
                    ((Button)window.Controls.Find("buttonApply", true).Single()).PerformClick();
                    answer.Stop();
                    Assert.Equal(new[] { "Make Backups?", "Restart Server?" }, asked);
                    Assert.Contains("maxTime=\"450000\"", File.ReadAllText(basicConfig));
                    Assert.False(Directory.Exists(folder + "\\Config Backup"));
                    window.Close();
                }

                using (var window = new ServerConfigTool())
                {
                    window.Show();
                    Application.DoEvents();
                    Assert.Equal(450m, ((NumericUpDown)window.Controls.Find("numericUpDownTimeout", true).Single()).Value);
                    window.Close();
                }

                // a watched-folder file that lists no folder opens with the folder settings disabled
                File.WriteAllText(files[1], "<watchedDirectory baseDirectory=\"" + folder + "/watched\"/>");
                using (var window = new ServerConfigTool())
                {
                    window.Show();
                    Application.DoEvents();
                    Assert.True(window.Visible);
                    Assert.False(window.Controls.Find("tabControlFolderSettings", true).Single().Enabled);
                    window.Close();
                }
            }
            finally
            {
                answer.Dispose();
                Registry.LocalMachine.DeleteSubKeyTree(ServerKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(hadBrewery ? EnvironmentKey : BreweryKey, false);
                foreach (string file in files) File.Delete(file);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Without the server's basicconfig.xml the window says which file is missing and closes.</summary>
        [Fact]
        public void AFolderWithoutTheBasicConfigurationIsReportedAndTheWindowCloses()
        {
            string folder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string told = null;
            int ticks = 0;
            var answer = new Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                ticks++;
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    string text = BoxText(box);
                    if (ticks < 100 && (text == null || !text.Contains("basicconfig.xml"))) continue;   // after 20 s any box goes
                    told = text;
                    box.Controls.OfType<Button>().First().PerformClick();
                }
            };
            Assert.Null(Registry.LocalMachine.OpenSubKey(ServerKey));
            Assert.Null(Registry.LocalMachine.OpenSubKey(EnvironmentKey));
            bool hadBrewery = Registry.LocalMachine.OpenSubKey(BreweryKey) != null;
            try
            {
                using (var k = Registry.LocalMachine.CreateSubKey(ServerKey)) { k.SetValue("config", folder + "/config.xml"); k.SetValue("Mode", "0"); }
                using (var k = Registry.LocalMachine.CreateSubKey(EnvironmentKey)) k.SetValue("TrayletBBQStartup", folder + "/menu");
                // The window reads the thread's principal as a Windows one, as on the program's own thread (a test
                // thread may still hold the principal an earlier test's web request left on it).
                System.Threading.Thread.CurrentPrincipal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
                if (ServerConfigTool.log == null)
                    ServerConfigTool.log = new Mirilix.Utilities.Lager();

                using (var window = new ServerConfigTool())
                {
                    answer.Start();
                    window.Show();
                    Application.DoEvents();
                    answer.Stop();
                    Assert.StartsWith("The basicconfig.xml file cannot be found in the Conversion Server folder.", told);
                    Assert.False(window.Visible);
                }
            }
            finally
            {
                answer.Dispose();
                Registry.LocalMachine.DeleteSubKeyTree(ServerKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(hadBrewery ? EnvironmentKey : BreweryKey, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A basic configuration from before 3.5 (cleaners for temp, archive and watched files only) read after a
        /// newer one is still brought up to date: saved again, it holds the output cleaner.
        /// </summary>
        [Fact]
        public void AnOlderBasicConfigurationReadAfterANewerOneGainsTheOutputCleaner()
        {
            string folder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string Config(params string[] cleaners) =>
                "<configuration><archive directory=\"" + folder + "/archive\"/><timeout maxTime=\"300000\"/><filecleanup>" +
                string.Concat(cleaners.Select(c => "<cleaner name=\"" + c + "\" clean=\"true\" frequency=\"24\" age=\"12\"/>")) +
                "</filecleanup><sequencer><notifiers><item name=\"DFN\" directory=\"" + folder + "/out\" overwrite=\"true\"/></notifiers>" +
                "<listeners><item name=\"FLSQL\" Database=\"" + folder + "/Server.fdb\"/></listeners></sequencer></configuration>";
            string newer = Path.Combine(folder, "newer.xml"), older = Path.Combine(folder, "older.xml");
            File.WriteAllText(newer, Config("temp", "archive", "output", "watched"));
            File.WriteAllText(older, Config("temp", "archive", "watched"));
            try
            {
                ServerConfigSerializationPrimatives.Bridge.LoadBasicConfig(newer);
                ServerConfigData.BasicConfigData data = ServerConfigSerializationPrimatives.Bridge.LoadBasicConfig(older);
                Assert.True(ServerConfigSerializationPrimatives.Bridge.SaveBasicConfig(data, older));
                Assert.Contains("name=\"output\"", File.ReadAllText(older));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>With no base folder in the watched-folder file, a folder picked right under the root is kept whole.</summary>
        [Fact]
        public void AWatchedFolderUnderTheRootIsKeptWholeWithoutABaseFolder()
        {
            using (var dialog = new FormNewWatched(1f, null, false))
            {
                dialog.WatchedPath = "/Incoming";
                Assert.Equal("/Incoming", dialog.WatchedPath);
            }
        }

        /// <summary>
        /// A recursive watched folder "In" and a folder "Inbox\A" beside it: the second is no child of the first, so
        /// nothing goes into the recursive folder's excludes.
        /// </summary>
        [Fact]
        public void AFolderWhoseNameOnlyBeginsWithARecursiveFoldersIsNotExcludedFromIt()
        {
            string file = Path.Combine(Path.GetTempPath(), "watched-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<watchedDirectory baseDirectory=\"C:\\Watched\">" +
                "<watchedDirectory inputdirectory=\"In\" recursive=\"true\" extension=\"pdf\" outputdirectory=\"C:\\Out\" state=\"Active\"/>" +
                "<watchedDirectory inputdirectory=\"Inbox\\A\" extension=\"pdf\" outputdirectory=\"C:\\Out\" state=\"Active\"/></watchedDirectory>");
            try
            {
                if (ServerConfigTool.log == null)
                    ServerConfigTool.log = new Mirilix.Utilities.Lager();
                // as for a configuration from before 3.5, where an exclude is added without asking
                ServerConfigSerializationPrimatives.IsConfigPreVersionThreeFiveZero = true;
                ServerConfigData.OuterWatchedDirectory watched = ServerConfigSerializationPrimatives.Bridge.Load(file);
                using (var window = new ServerConfigTool())
                {
                    typeof(ServerConfigTool).GetField("watched", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, watched);
                    Assert.True((bool)Internals.Call(window, "IsGoodWatchedFolderDesign"));
                }
                Assert.Empty(((ServerConfigData.WatchedDirectoryType)watched.watchedDirs[0]).excludes);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
