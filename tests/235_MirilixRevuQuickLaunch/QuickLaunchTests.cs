using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Mirilix.Tests.RevuQuickLaunch
{
    public class QuickLaunchTests
    {
        // Runs the program under Mono with its own registry folder (MONO_REGISTRY_PATH), where the
        // install key of the viewer is written in Mono's registry layout (lower-case key folders).
        static int Run(string registry, string args, out string stderr)
        {
            // CodeBase: where the program was built beside its libraries (Location may be a shadow copy)
            var exe = new Uri(Assembly.Load("Mirilix.Revu.QuickLaunch").CodeBase).LocalPath;
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var p = Process.Start(psi))
            {
                stderr = p.StandardError.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "quicklaunch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Writes HKLM\SOFTWARE\Mirilix Software\Mirilix Revu\1.0 and a viewer script that records its arguments.
        static string Install(string root, int productType, string viewerRelative)
        {
            var key = Path.Combine(root, "reg", "LocalMachine", "software", "mirilix software", "mirilix revu", "1.0");
            Directory.CreateDirectory(key);
            var inst = Path.Combine(root, "inst");
            File.WriteAllText(Path.Combine(key, "values.xml"),
                "<values>\n<value name=\"Install_Dir\" type=\"string\">" + inst + "</value>\n" +
                "<value name=\"ProductType\" type=\"int\">" + productType + "</value>\n</values>\n");
            var viewer = Path.Combine(inst, viewerRelative);
            Directory.CreateDirectory(Path.GetDirectoryName(viewer));
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$*\" > '" + Path.Combine(root, "started") + "'\n");
            Process.Start("chmod", "+x '" + viewer + "'").WaitForExit();
            return Path.Combine(root, "reg");
        }

        static string Started(string root, int tries = 50)
        {
            var f = Path.Combine(root, "started");
            for (int i = 0; i < tries && !File.Exists(f); i++) Thread.Sleep(100);
            return File.Exists(f) ? File.ReadAllText(f).Trim() : null;
        }

        [Fact]
        public void TheInstalledViewerIsStartedForQuickLaunch()
        {
            var root = NewDir();
            var reg = Install(root, 0, Path.Combine("Reader", "RevuViewer.exe"));
            // a process id that is not running lets the launch go on at once
            Assert.Equal(0, Run(reg, "/pid:999999", out _));
            Assert.Equal("/quicklaunch", Started(root));
        }

        [Fact]
        public void StudioInstallsAndMissingInstallsAndBadIds()
        {
            // product type 98 (Studio) starts the Framework viewer instead of the Reader one
            var studio = NewDir();
            var reg = Install(studio, 98, Path.Combine("Framework11", "Program", "Viewer.exe"));
            Assert.Equal(0, Run(reg, "", out _));
            Assert.Equal("/quicklaunch", Started(studio));

            // no install key: nothing is started, and the program ends normally
            var none = NewDir();
            Assert.Equal(0, Run(Path.Combine(none, "reg"), "/other:1", out _));
            Assert.Null(Started(none, 5));

            // a /pid that is no number is not caught
            string err;
            Assert.NotEqual(0, Run(Path.Combine(none, "reg"), "/PID:abc", out err));
            Assert.Contains("FormatException", err);
        }
    }
}
