using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using Mirilix.Tests.Part100;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class PDFContentCleanseLayersTests
    {
        /// <summary>
        /// Deleting a layer's content deletes what follows an untagged block nested in the layer
        /// too, up to the layer's own end.
        /// </summary>
        [Fact]
        public void ContentAfterAnUntaggedBlockInsideADeletedLayerIsDeletedToo()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "layers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string content = "/OC /L1 BDC /Artifact BMC 0 0 10 10 re f EMC 20 20 10 10 re f EMC";
                Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(dir, "layers.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [5 0 R] /D << /Order [5 0 R] /ON [5 0 R] >> >> >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /Properties << /L1 5 0 R >> >> >>",
                    "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                    "<< /Type /OCG /Name (L1) >>",
                }), true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

                var layers = new HashSet<OCGroup>(doc.DocCatalog.OCProperties.GetOCGroups());
                Assert.True(doc.Pages[0].LayerDeleteContent(layers, false, true, false, -1));
                string saved = Path.Combine(dir, "saved.pdf");
                Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

                string savedContent = SavedPdf.Streams(saved);
                Assert.Contains("/Artifact BMC", savedContent);
                Assert.DoesNotContain("20 20 10 10 re", savedContent);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
