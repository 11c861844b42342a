using System;
using System.IO;
using System.Linq;
using Mirilix.Redline.Support.Templates;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's template list (040 Mirilix.Redline.Support.Templates): the PDF files of the chosen
    // template folder, as the main program's insert-blank-page dialog lists them through LoadFiles.
    public class TemplateManagerJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));

        public TemplateManagerJobs()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void TheTemplateListHoldsThePdfFilesOfTheChosenFolder()
        {
            File.WriteAllText(Path.Combine(m_sDir, "letter.pdf"), "%PDF-1.4");
            File.WriteAllText(Path.Combine(m_sDir, "grid.pdf"), "%PDF-1.4");
            File.WriteAllText(Path.Combine(m_sDir, "notes.txt"), "not a template");

            TemplateManager manager = new TemplateManager(null);
            manager.TemplatePath = m_sDir;
            string[] files = manager.LoadFiles();

            Assert.Equal(m_sDir, manager.TemplatePath);
            Assert.Equal(new[] { "grid.pdf", "letter.pdf" }, files.Select(Path.GetFileName).OrderBy(f => f));
        }
    }
}
