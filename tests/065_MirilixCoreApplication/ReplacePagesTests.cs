using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // Replace Pages (ReplacePagesViewModel over DocumentPageReplacer): the chosen file is opened, both page
    // ranges are checked, and the chosen pages of the active document are replaced by the chosen pages of
    // the file in one transaction on a background task; the view is told from which page it changed.
    public class ReplacePagesTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "replacepages-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments = new Documents();
        private readonly Document m_oDoc;
        private readonly List<int> m_oChangedFrom = new List<int>();

        public ReplacePagesTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
            m_oDoc = m_oDocuments.Open(Write("active.pdf", 100, 200, 300), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
        }

        public void Dispose()
        {
            m_oDocuments.CloseAll();
            Directory.Delete(m_sDir, true);
        }

        // One page a width, each 100 points high.
        private string Write(string pName, params int[] pWidths)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pWidths.Select((w, i) => (i + 3) + " 0 R")) + "] /Count " + pWidths.Length + " >>",
            };
            objects.AddRange(pWidths.Select(w => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + w + " 100] >>"));
            return SamplePdf.Write(Path.Combine(m_sDir, pName), objects.ToArray());
        }

        private ReplacePagesViewModel Open(string pFile)
        {
            return new ReplacePagesViewModel(new ReplacePagesDescriptor
            {
                FileToReplaceWith = pFile,
                Documents = m_oDocuments,
                ActiveDocument = m_oDoc,
                PagesChangedAction = (context, page, flag) => m_oChangedFrom.Add(page),
                GetDocumentContextFunction = doc => null,
            });
        }

        [Fact]
        public void The_chosen_page_is_replaced_by_the_chosen_pages_of_the_other_file()
        {
            ReplacePagesViewModel replace = Open(Write("new.pdf", 400, 500, 600));
            replace.CurrentDocPageRange = new List<int> { 1 };
            replace.NewDocPageRange = new List<int> { 0, 1 };

            Assert.Equal(ReplacePagesViewModel.ReplacePagesErrorEnu.None, replace.ExecuteReplacePages());
            Assert.True(replace.ReplacePagesTask.Wait(TimeSpan.FromSeconds(30)));

            Assert.Equal(new[] { 100f, 400f, 500f, 300f }, m_oDoc.Pages.Select(p => p.Width).ToArray());
            Assert.Equal(new[] { 1 }, m_oChangedFrom.ToArray());
            Assert.True(replace.ProgressViewModel.Finished);
        }

        [Fact]
        public void Ranges_outside_either_document_or_of_unequal_length_for_content_only_are_refused()
        {
            ReplacePagesViewModel replace = Open(Write("new.pdf", 400, 500));
            replace.CurrentDocPageRange = new List<int> { 2, 3 };
            replace.NewDocPageRange = new List<int> { 0, 1 };
            Assert.Equal(ReplacePagesViewModel.ReplacePagesErrorEnu.InvalidPageRange, replace.ExecuteReplacePages());

            replace.CurrentDocPageRange = new List<int> { 0, 1, 2 };
            replace.ReplacePageContentOnly = true;
            Assert.Equal(ReplacePagesViewModel.ReplacePagesErrorEnu.ReplaceContentPagesDontMatch, replace.ExecuteReplacePages());

            Assert.Null(replace.ReplacePagesTask);
            Assert.Equal(new[] { 100f, 200f, 300f }, m_oDoc.Pages.Select(p => p.Width).ToArray());
        }
    }
}
