using System;
using System.Diagnostics;
using System.IO;
using DradeZa;
using Mirilix.Script;
using Mirilix.Tests.AdminUser;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RedlineCli
{
    // The licensed script runner (124's Main): unregistered it refuses; behind its licence check a script
    // made of its arguments is run by the engine as Main builds it.
    public class RedlineCliTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "redlinecli-" + Guid.NewGuid().ToString("N"));

        public RedlineCliTests()
        {
            Directory.CreateDirectory(Path.Combine(m_sDir, "home"));
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private string OnePagePdf()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "in.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
        }

        [Fact]
        public void WithNoKeyTheRunnerSaysNotRegisteredAndExitsMinus100()
        {
            string output = Path.Combine(m_sDir, "out.pdf");
            var psi = new ProcessStartInfo("mono", "\"" + AdminUserTests.Exe("124_MirilixRedlineCLI", "Mirilix.Redline.CLI.exe") + "\" "
                + "\"Open(\\\"" + OnePagePdf() + "\\\")\" \"Save(\\\"" + output + "\\\")\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["HOME"] = Path.Combine(m_sDir, "home");
            using (Process p = Process.Start(psi))
            {
                string stdout = p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal("Not Registered", stdout.Trim());
                Assert.Equal(-100 & 0xFF, p.ExitCode); // the exit code as the process's 8 bits carry it
            }
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void TheScriptOfTheArgumentsRunsThroughTheEngine()
        {
            string output = Path.Combine(m_sDir, "out.pdf");
            WinUtilitiesFactory.Create(true);
            var engine = new ScriptEngine("Open(\"" + OnePagePdf() + "\")", "PageRotate(90)", "Save(\"" + output + "\")");

            Assert.Equal(0, engine.Execute());

            var docs = new Documents();
            Document saved = docs.Open(output, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Assert.Equal(90, saved.Pages[0].Rotate);
            docs.CloseAll();
        }
    }
}
