using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Mirilix.Tests.CyvoRo
{
    public class CyvoRoTests
    {
        static string RunMain(params string[] args)
        {
            var entry = Assembly.Load("CyvoRo").EntryPoint;
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { entry.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(old); }
            return sw.ToString();
        }

        [Fact]
        public void FalseOpensTheFileItself()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cyvoro-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string marker = Path.Combine(dir, "opened");
            string script = Path.Combine(dir, "open.sh");
            File.WriteAllText(script, "#!/bin/sh\necho opened > '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + script + "'").WaitForExit();

            Assert.Equal("", RunMain("False", script));
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void FailuresAreReportedNotThrown()
        {
            // "True" starts Revu.exe beside the program, which is not there; no arguments at all
            // is an index error. Both end in the one message line.
            Assert.StartsWith("CyvoRo: ", RunMain("True", "some.pdf"));
            Assert.StartsWith("CyvoRo: ", RunMain());
        }
    }
}
