using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// writes what was changed. The tool joins the folder and file names with '\', so on this system the
    /// files stand beside the folder under those joined names.
    /// </summary>
    [Collection("Server registry key")]
    public class ServerConfigWindowTests
    {
        private const string ServerKey = @"SOFTWARE\Mirilix Software\Server";
        private const string EnvironmentKey = @"SOFTWARE\Mirilix Software\Brewery\V45\CommonEnvironment";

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
            }
            finally
            {
                answer.Dispose();
                Registry.LocalMachine.DeleteSubKeyTree(ServerKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(EnvironmentKey, false);
                foreach (string file in files) File.Delete(file);
                Directory.Delete(folder, true);
            }
        }
    }
}
