using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Tests.AdminUser;
using Xunit;

namespace Mirilix.Tests.PbMngr
{
    /// <summary>
    /// PbMngr5 (255's FormPbMngr.Main) run under Mono on a home folder and a registry folder that the test sets up:
    /// the default PDF viewer switched on and off, and the Revu settings backed up and restored.
    /// </summary>
    public class PbMngrTests
    {
        private static readonly string PbMngr = AdminUserTests.Exe("255_Mirilix", "PbMngr5.exe");

        // Revu's install folder, as the installer records it for this version (Software\Mirilix Software\15)
        private static string NewInstall(string pRoot)
        {
            string install = Path.Combine(pRoot, "revu");
            Directory.CreateDirectory(Path.Combine(install, "Revu"));
            File.WriteAllText(Path.Combine(install, "Revu", "Revu.exe"), "");
            string key = Path.Combine(pRoot, "reg", "LocalMachine", "software", "mirilix software", "15");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"),
                "<values>\n<value name=\"InstallFolder\" type=\"string\">" + install + "</value>\n</values>\n");
            return install;
        }

        private static string PdfClass(string pRoot)
        {
            return File.ReadAllText(Path.Combine(pRoot, "reg", "ClassesRoot", ".pdf", "values.xml"));
        }

        [Fact]
        public void DefaultViewerIsSwitchedOnAndOff()
        {
            string root = AdminUserTests.NewRoot();
            string install = NewInstall(root);
            string log;

            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/dvon", root, out log));
            Assert.Contains("FormPbMngr.Main", log);
            Assert.Contains(">RedlinePDFfile<", PdfClass(root));
            string open = File.ReadAllText(Path.Combine(root, "reg", "ClassesRoot", "redlinepdffile", "shell", "open", "command", "values.xml"));
            Assert.Contains(Path.Combine(install, "Revu", "Revu.exe"), open);

            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/dvoff", root, out log));
            Assert.DoesNotContain("RedlinePDFfile", PdfClass(root));
            Assert.False(Directory.Exists(Path.Combine(root, "reg", "ClassesRoot", "redlinepdffile")));
        }

        [Fact]
        public void DefaultViewerIsNotTakenWithoutTheViewersExe()
        {
            string root = AdminUserTests.NewRoot();
            File.Delete(Path.Combine(NewInstall(root), "Revu", "Revu.exe"));
            string log;

            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/dvon", root, out log));
            Assert.False(File.Exists(Path.Combine(root, "reg", "ClassesRoot", ".pdf", "values.xml")));
        }

        [Fact]
        public void SetupStoresTheAnalyticsChoiceAndLeavesThePdfClassAlone()
        {
            string root = AdminUserTests.NewRoot();
            NewInstall(root);
            string log;

            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/setup /DVOFF /DISABLEANALYTICS", root, out log));
            Assert.Contains("AdminManager.ProcessInstall", log);
            string machine = File.ReadAllText(Path.Combine(root, "reg", "LocalMachine", "software", "mirilix software", "values.xml"));
            Assert.Contains("name=\"TrackingAllowed\"", machine);
            Assert.Contains(">0<", machine);
            Assert.False(File.Exists(Path.Combine(root, "reg", "ClassesRoot", ".pdf", "values.xml")));
            // Revu's own file types still open in the installed viewer
            Assert.True(Directory.Exists(Path.Combine(root, "reg", "ClassesRoot", "bpxfile")));
        }

        [Fact]
        public void SettingsAreBackedUpAndRestored()
        {
            string root = AdminUserTests.NewRoot();
            string prefs = Path.Combine(root, "home", ".config", "Mirilix Software", "Revu", "15");
            Directory.CreateDirectory(prefs);
            File.WriteAllText(Path.Combine(prefs, "Mine.bpx"), "profile");
            string zip = Path.Combine(root, "settings.zip");
            string log;

            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/backup \"" + zip + "\"", root, out log));
            using (ZipFile file = new ZipFile(zip))
                Assert.NotNull(file.GetEntry("Mine.bpx"));

            File.WriteAllText(Path.Combine(prefs, "Mine.bpx"), "changed");
            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/restore \"" + zip + "\"", root, out log));
            Assert.Equal("profile", File.ReadAllText(Path.Combine(prefs, "Mine.bpx")));
            // the settings it replaced were backed up first
            Assert.Single(Directory.GetFiles(prefs, "Revu Settings Backup *.zip"));
        }

        [Fact]
        public void BackupRefusesAPathThatIsNoZip()
        {
            string root = AdminUserTests.NewRoot();
            string log;
            Assert.Equal(0, AdminUserTests.Run(PbMngr, "/backup \"" + Path.Combine(root, "settings.txt") + "\"", root, out log));
            Assert.False(File.Exists(Path.Combine(root, "settings.txt")));
            Assert.DoesNotContain("AdminManager.BackupSettings", log);
        }
    }
}
