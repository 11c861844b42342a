using System;
using System.IO;
using Xunit;

namespace Mirilix.Tests.PdfConverter
{
    // The PDF-to-office converter program (248, Program.Main): it decodes the converter SDK's licence with the
    // password given first; the run ends there when the password is wrong (the licence stays locked), before any
    // window or conversion. Exit code -1 for every refusal.
    public class ConverterProgramJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "conv-" + Guid.NewGuid().ToString("N"));

        public ConverterProgramJobs() { Directory.CreateDirectory(m_sDir); }

        public void Dispose() { Directory.Delete(m_sDir, true); }

        [Fact]
        public void ARunWithAWrongLicencePasswordEndsAtTheLicenceAndWritesNothing()
        {
            string sSource = Path.Combine(m_sDir, "in.pdf");
            File.WriteAllText(sSource, "%PDF-1.4\n%%EOF\n");
            string sDest = Path.Combine(m_sDir, "out.docx");

            int rc = global::Mirilix.Windows.Program.Main(new[] { "not-the-password", "0", sSource, sDest, "W_RM:1", "W_DL:true" });

            Assert.Equal(-1, rc);
            Assert.False(File.Exists(sDest));
        }

        [Fact]
        public void TooFewArgumentsAreRefused()
        {
            Assert.Equal(-1, global::Mirilix.Windows.Program.Main(new string[0]));
            Assert.Equal(-1, global::Mirilix.Windows.Program.Main(new[] { "pw", "0", Path.Combine(m_sDir, "in.pdf") }));
        }
    }
}
