extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Support.DocumentManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class FileSelectorModelTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "FileSelectorModelTests-" + Guid.NewGuid().ToString("N"));

        private class RefuseByName : IFileValidator
        {
            public bool Validate(Document pDoc) => Path.GetFileName(pDoc.FileName) != "refused.pdf";

            public string ErrorMessage => "refused";
        }

        public FileSelectorModelTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private string Write(string pName)
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] >>",
            });
        }

        /// <summary>
        /// A batch dialog's file list: the files picked are opened into the dialog's documents;
        /// a file the validator refuses and a file that cannot be opened are listed as skipped with
        /// their reasons (the refused one is closed again); a document leaving the list is closed.
        /// </summary>
        [Fact]
        public void PickedFilesAreOpenedValidatedAndClosedAgain()
        {
            Assert.NotNull(RedlineContainer.Host);
            string kept = Write("kept.pdf");
            string refused = Write("refused.pdf");
            var temp = new Documents();
            var model = new FileSelectorModel(null, true);

            SelectedFiles selected = model.SelectDocuments(new[] { kept, refused, Path.Combine(m_sDir, "missing.pdf") }, new RefuseByName(), temp, false, new List<Document>());

            Assert.Equal(new[] { "kept.pdf" }, selected.ValidFiles.Select(d => Path.GetFileName(d.FileName)));
            Assert.Equal(new[] { "refused.pdf", "missing.pdf" }, selected.InvalidFiles.Select(f => f.InvalidFileDisplayName));
            Assert.Equal("refused", selected.InvalidFiles[0].ErrorMessage);
            Document keptDoc = selected.ValidFiles[0];
            Assert.Same(temp, keptDoc.Documents);
            Assert.False(keptDoc.IsClosed);

            model.RemoveSelectedDocument(keptDoc, new List<Document>());
            Assert.True(keptDoc.IsClosed);
        }
    }
}
