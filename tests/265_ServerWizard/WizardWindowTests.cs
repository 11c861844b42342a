using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Server_Config_Tool;
using Server_Wizard;
using Xunit;

namespace Mirilix.Tests.ServerWizard
{
    /// <summary>
    /// The wizard window as a person walks it: the welcome page's pathway, its pages by Next, and the finish page's
    /// Apply. The server's registry key names the conversion server folder made here (its "config" value); the
    /// watched-folder pathway writes that folder's watchedDirectory.xml, which 264's reader reads back. The wizard
    /// joins the folder and file name with '\' (with MONO_IOMAP=all, as the tests run, it is the folder's file).
    /// The wizard finds its start menu group (where the server's start and stop shortcuts live) under the folder that
    /// the product's environment key names: the test names one of its own there.
    /// </summary>
    [Collection("Server registry key")]
    public class WizardWindowTests : IDisposable
    {
        private const string ServerKey = @"SOFTWARE\Mirilix Software\Server";
        private const string EnvironmentKey = @"SOFTWARE\Mirilix Software\Brewery\V45\CommonEnvironment";
        private const string BreweryKey = @"SOFTWARE\Mirilix Software\Brewery";
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly bool hadBrewery;

        public WizardWindowTests()
        {
            Assert.Null(Registry.LocalMachine.OpenSubKey(EnvironmentKey));   // the test owns the keys
            hadBrewery = Registry.LocalMachine.OpenSubKey(BreweryKey) != null;
            using (var k = Registry.LocalMachine.CreateSubKey(EnvironmentKey))
                k.SetValue("TrayletBBQStartup", Path.Combine(Path.GetTempPath(), "programs"));
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(hadBrewery ? EnvironmentKey : BreweryKey, false);
        }

        private static ABB Page(Form window) { return window.Controls.OfType<ABB>().Single(p => p.Visible); }
        private static T Find<T>(Control page, string name) where T : Control { return (T)page.Controls.Find(name, true).Single(); }
        private static void Next(Form window) { Page(window).Controls.OfType<Button>().Single(b => b.Text == "Next >" || b.Text == "Apply").PerformClick(); Application.DoEvents(); }

        /// <summary>Answers each message box with the given title by the given button, noting the titles.</summary>
        private static Timer Answer(List<string> asked, params string[] titleAndButton)
        {
            var answer = new Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                    for (int i = 0; i < titleAndButton.Length; i += 2)
                        if (box.Text == titleAndButton[i])
                        {
                            asked.Add(box.Text);
                            box.Controls.OfType<Button>().First(b => b.Text == titleAndButton[i + 1]).PerformClick();
                        }
            };
            return answer;
        }

        private static string WalkWatchedPathway(string folder, Action<Form> source, Action<Form> output, List<string> asked)
        {
            Assert.Null(Registry.LocalMachine.OpenSubKey(ServerKey));   // the test owns the key
            var answer = Answer(asked, "Exit Wizard?", "No");
            try
            {
                using (var k = Registry.LocalMachine.CreateSubKey(ServerKey)) { k.SetValue("config", folder + "/config.xml"); k.SetValue("Mode", "0"); }
                using (var window = new SrvWizard())
                {
                    window.Show();
                    Application.DoEvents();
                    Assert.Equal("BBWelcome", Page(window).Name);
                    Find<RadioButton>(Page(window), "radioButtonWatched").Checked = true;
                    Next(window);
                    Assert.Equal("BBWatched1", Page(window).Name);
                    source(window);
                    Next(window);
                    Assert.Equal("BBWatched2", Page(window).Name);
                    output(window);
                    Next(window);
                    Assert.Equal("BBFinishWatched", Page(window).Name);
                    foreach (string box in new[] { "checkBoxOpenFile", "checkBoxExplore", "checkBoxLaunch" })
                        Find<CheckBox>(Page(window), box).Checked = false;
                    answer.Start();
                    Next(window);   // Apply
                    answer.Stop();
                    Assert.Equal("BBFinishWatched", Page(window).Name);
                    window.Close();
                }
                Assert.Equal(new[] { "Exit Wizard?" }, asked);
                string written = folder + "\\watchedDirectory.xml";
                Assert.True(File.Exists(written));
                return written;
            }
            finally
            {
                answer.Dispose();
                Registry.LocalMachine.DeleteSubKeyTree(ServerKey, false);
            }
        }

        [Fact]
        public void DragAndDropPathwayWritesTheWatchedFolderConfigurationThatTheConfigurationToolReads()
        {
            string watched = Path.Combine(Path.GetTempPath(), "watched-" + Guid.NewGuid().ToString("N"));
            string common = Path.Combine(Path.GetTempPath(), "converted");
            var asked = new List<string>();
            string folder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string written = WalkWatchedPathway(folder,
                    w =>
                    {
                        Find<TextBox>(Page(w), "textBoxFolder").Text = watched;
                        Find<RadioButton>(Page(w), "radioButtonNewWatched").Checked = true;
                        Find<CheckBox>(Page(w), "checkBoxScanSub").Checked = false;   // "Include Sample Source Folders" stays checked
                    },
                    w =>
                    {
                        Assert.Equal(watched + "\\output", Find<TextBox>(Page(w), "textBoxOutputFolder").Text);
                        Find<RadioButton>(Page(w), "radioButtonOneOutput").Checked = true;
                        Find<TextBox>(Page(w), "textBoxOutputFolder").Text = common;
                    },
                    asked);
                var read = ServerConfigData.OuterWatchedDirectory.LoadWatchedDirectory(written);
                Assert.Equal(watched, read.baseDirectory);
                var dirs = read.watchedDirs.Cast<ServerConfigData.WatchedDirectoryType>().ToList();
                Assert.Equal(new[] { watched, watched + "\\Samples\\Bookmarks and Links", watched + "\\Samples\\TIFF 300 dpi",
                    watched + "\\Samples\\Overwrite Output" }, dirs.Select(d => d.fullInputPath));
                Assert.All(dirs, d =>
                {
                    Assert.Equal(common, d.outputDirectory);
                    Assert.Equal("Standard", d.state);   // drag/drop folders convert as files arrive
                    Assert.True(d.archiveAndDelete);
                    Assert.False(d.recursive);
                    Assert.False(d.mirroredinput);
                });
                Assert.Equal("tif", dirs[2].extension);
                Assert.Equal("300", dirs[2].dpi);
                Assert.True(dirs[1].bookmarks);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void InPlacePathwayScansByIntervalAndMirrorsTheSourceTree()
        {
            string existing = Path.Combine(Path.GetTempPath(), "R&D-" + Guid.NewGuid().ToString("N"));   // '&' is escaped in the XML
            var asked = new List<string>();
            string folder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string written = WalkWatchedPathway(folder,
                    w =>
                    {
                        Find<RadioButton>(Page(w), "radioButtonInPlace").Checked = true;
                        Find<TextBox>(Page(w), "textBoxFolder").Text = existing;
                    },
                    w => Find<RadioButton>(Page(w), "radioButtonMirror").Checked = true,
                    asked);
                var read = ServerConfigData.OuterWatchedDirectory.LoadWatchedDirectory(written);
                var dir = read.watchedDirs.Cast<ServerConfigData.WatchedDirectoryType>().Single();   // no sample folders
                Assert.Equal(existing, dir.fullInputPath);
                Assert.Equal("EventInterval", dir.state);
                Assert.False(dir.archiveAndDelete);   // files converted in place are kept
                Assert.True(dir.recursive);
                Assert.True(dir.mirroredinput);
                Assert.Equal(existing + "\\output", dir.outputDirectory);
                Assert.Equal("3600", dir.intervals.Cast<ServerConfigData.IntervalType>().Single().period);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReportingPathwayAddsALoginThroughItsDialog()
        {
            Assert.Null(Registry.LocalMachine.OpenSubKey(ServerKey));
            var typed = new Timer { Interval = 200 };
            bool dialogSeen = false, hidden = false, okAtFirst = true;
            typed.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.OfType<AddLoginForm>().ToList())
                {
                    dialogSeen = true;
                    hidden = Find<TextBox>(dialog, "textBoxPassword").UseSystemPasswordChar;
                    okAtFirst = Find<Button>(dialog, "buttonOK").Enabled;
                    Find<TextBox>(dialog, "textBoxLogin").Text = "reporter";
                    Find<TextBox>(dialog, "textBoxPassword").Text = "s3cret";
                    Find<Button>(dialog, "buttonOK").PerformClick();
                }
            };
            try
            {
                using (var window = new SrvWizard())
                {
                    window.Show();
                    Application.DoEvents();
                    Find<RadioButton>(Page(window), "radioButtonWebReporting").Checked = true;
                    Next(window);
                    Assert.Equal("BBReporting1", Page(window).Name);
                    Next(window);   // IIS stays chosen: no question
                    var logins = Page(window);
                    Assert.Equal("BBReporting2", logins.Name);
                    Find<CheckBox>(logins, "checkBoxChangeAccounts").Checked = true;
                    Find<CheckBox>(logins, "checkBoxEncryptPw").Checked = true;
                    typed.Start();
                    Find<Button>(logins, "buttonAddLogin").PerformClick();
                    typed.Stop();
                    Assert.True(dialogSeen);
                    Assert.True(hidden);   // passwords to be stored encrypted are hidden while typed
                    Assert.False(okAtFirst);   // no login name yet
                    Next(window);
                    Assert.Equal("BBFinishReporting", Page(window).Name);

                    object data = typeof(SrvWizard).GetField("m_oData", Any).GetValue(window);
                    var hash = (Hashtable)data.GetType().GetField("LoginsHash", Any).GetValue(data);
                    Assert.Equal("admin", hash["admin"]);
                    Assert.Equal("s3cret", hash["reporter"]);
                    Assert.Equal(2, hash.Count);
                    Assert.True((bool)data.GetType().GetField("bEncryptLoginPasswords", Any).GetValue(data));
                    window.Close();
                }
            }
            finally
            {
                typed.Dispose();
            }
        }

        /// <summary>A second row with a login name already listed: Next tells the user and stays on the page.</summary>
        [Fact]
        public void ReportingPathwayStaysOnTheLoginsPageWhileALoginIsListedTwice()
        {
            Assert.Null(Registry.LocalMachine.OpenSubKey(ServerKey));
            var told = new List<string>();
            var typed = new Timer { Interval = 200 };
            typed.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.OfType<AddLoginForm>().ToList())
                {
                    Find<TextBox>(dialog, "textBoxLogin").Text = "admin";
                    Find<TextBox>(dialog, "textBoxPassword").Text = "other";
                    Find<Button>(dialog, "buttonOK").PerformClick();
                }
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    told.Add(box.Text);
                    box.Controls.OfType<Button>().First().PerformClick();
                }
            };
            try
            {
                using (var window = new SrvWizard())
                {
                    window.Show();
                    Application.DoEvents();
                    Find<RadioButton>(Page(window), "radioButtonWebReporting").Checked = true;
                    Next(window);
                    Next(window);
                    var logins = Page(window);
                    Assert.Equal("BBReporting2", logins.Name);
                    Find<CheckBox>(logins, "checkBoxChangeAccounts").Checked = true;
                    typed.Start();
                    Find<Button>(logins, "buttonAddLogin").PerformClick();
                    Next(window);
                    typed.Stop();
                    Assert.Single(told);
                    Assert.Equal("BBReporting2", Page(window).Name);
                    window.Close();
                }
            }
            finally
            {
                typed.Dispose();
            }
        }
    }
}
