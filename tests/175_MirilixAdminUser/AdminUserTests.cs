using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Mirilix.Tests.AdminUser
{
    /// <summary>
    /// The per-user admin step (175's Main) and the older install step (016's Main) run under Mono on a home folder
    /// and a machine registry folder (MONO_REGISTRY_PATH) that the test sets up.
    /// </summary>
    public class AdminUserTests
    {
        // The program as the solution builds it: <root>/<part>/bin/<configuration>/net48/<exe>, beside this test
        // project's own tests/bin/<configuration>/net48.
        internal static string Exe(string pPart, string pExe)
        {
            string dir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string configuration = Path.GetFileName(Path.GetDirectoryName(dir));
            string root = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", ".."));
            return Path.Combine(root, pPart, "bin", configuration, "net48", pExe);
        }

        internal static int Run(string pExe, string pArgs, string pRoot, out string pLog)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + pExe + "\" " + pArgs)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["HOME"] = Path.Combine(pRoot, "home");
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(pRoot, "reg");
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                string log = Path.Combine(pRoot, "home", ".config", "Mirilix Software", "Revu", "15", "Mirilix Plugins Administrator.log");
                pLog = File.Exists(log) ? File.ReadAllText(log) : "";
                return p.ExitCode;
            }
        }

        internal static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "adminuser-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "home"));
            Directory.CreateDirectory(Path.Combine(root, "reg"));
            return root;
        }

        [Fact]
        public void TheUserStepRunsItsStepsAndLogsThem()
        {
            string root = NewRoot();
            string log;
            Assert.Equal(0, Run(Exe("175_MirilixAdminUser", "Mirilix.Admin.User.exe"), "", root, out log));
            Assert.Contains("AdminUser.Main", log);
            Assert.Contains("AdminManager.ProcessInstallUser", log);
            // the user's printer settings are written under the user's registry
            Assert.True(Directory.Exists(Path.Combine(root, "home", ".mono", "registry", "CurrentUser", "software", "mirilix software", "15")));
        }

        [Fact]
        public void TheInstallStepStoresTheInstallFlags()
        {
            string root = NewRoot();
            string log;
            Assert.Equal(0, Run(Exe("016_MirilixAdminInstall", "Mirilix.Admin.Install.exe"), "/IF:9 /DPS:A4", root, out log));
            Assert.Contains("AdminManager.ProcessInstall", log);
            string flags = File.ReadAllText(Path.Combine(root, "reg", "LocalMachine", "software", "mirilix software", "15", "plugins", "values.xml"));
            Assert.Contains("name=\"InstFlags\"", flags);
            Assert.Contains(">9<", flags);
        }
    }
}
