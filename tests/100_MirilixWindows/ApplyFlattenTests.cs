extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PagesManagement.Flatten;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class ApplyFlattenTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-flatten-" + Guid.NewGuid().ToString("N"));

        public ApplyFlattenTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// The batch flatten of the slip-sheet, batch-link and flatten dialogs: the markups of the
        /// chosen pages go into the page content in one transaction, and with recoverable markups
        /// the unflatten direction brings them back.
        /// </summary>
        [Fact]
        public void MarkupsAreFlattenedIntoThePageAndUnflattenedBack()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "square.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 90 50] /C [1 0 0] /IC [0 0 1] >>",
            });
            var documents = new Documents();
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            Assert.Equal(1, doc.Pages[0].Annotations.Count);

            var options = new FlattenMarkupOptions(documents, true);
            var layerOptions = new FlattenLayerOptions(false, null, true, null);
            bool flattened = ApplyFlatten.ApplyFlattenMarkups(doc, new List<int> { 0 }, -1, options, layerOptions,
                new FlattenMarkupPopup(false, null, false, null), out string flattenError, CancellationToken.None, true);

            Assert.True(flattened, flattenError);
            Assert.Null(flattenError);
            doc.Pages[0].Annotations.Load(false);
            Assert.Equal(0, doc.Pages[0].Annotations.Count);

            options.Flattening = false;
            bool unflattened = ApplyFlatten.ApplyFlattenMarkups(doc, new List<int> { 0 }, -1, options, layerOptions,
                null, out string unflattenError, CancellationToken.None, true);

            Assert.True(unflattened, unflattenError);
            doc.Pages[0].Annotations.Load(false);
            Assert.Equal(1, doc.Pages[0].Annotations.Count);
        }
    }
}
