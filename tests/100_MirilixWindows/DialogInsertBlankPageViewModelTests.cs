extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DradeZa;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // Insert Blank Page from a template (DialogInsertBlankPageViewModel, internal, so its insert is
    // called through reflection): the template's pages are repeated in their order up to the page
    // count asked for.
    [Collection("Redline.Core")]
    public class DialogInsertBlankPageViewModelTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-insertblank-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public DialogInsertBlankPageViewModelTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private string Write(string pName, params int[] pWidths)
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pWidths.Select((w, i) => (i + 3) + " 0 R")) + "] /Count " + pWidths.Length + " >>",
            }.Concat(pWidths.Select(w => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + w + " 300] >>")).ToArray();
            return SamplePdf.Write(Path.Combine(m_sDir, pName), objects);
        }

        [Fact]
        public void A_page_count_that_is_no_multiple_of_the_template_keeps_the_template_order()
        {
            Document doc = m_oHost.Load(Write("base.pdf", 500)).Document;
            Document template = m_oHost.Load(Write("template.pdf", 100, 200)).Document;

            typeof(PageRangeDocItemWPF).Assembly.GetType("Mirilix.Windows.Dialogs.PagesManagement.DialogInsertBlankPageViewModel")
                .GetMethod("ApplyInsertTemplatePages", BindingFlags.Public | BindingFlags.Static)
                .Invoke(null, new object[] { doc, 1, template, 3 });

            Assert.Equal(new[] { 500, 100, 200, 100 }, doc.DocCatalog.Pages.Cast<Page>().Select(p => (int)p.Width));
        }
    }
}
