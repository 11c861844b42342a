extern alias revu100;
using System;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Entitlement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The markup entitlement checks (EntitlementExtensions) as the tool chest and the clipboard call
    // them, over an entitlement service that enables no feature: a markup whose type a feature
    // governs is refused on its type, before its colours are looked at (the colour palettes are WPF
    // colours, which Mono does not load), and it may not be copied.
    [Collection("Redline.Core")]
    public class EntitlementExtensionsJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-entitlement-" + Guid.NewGuid().ToString("N"));
        private readonly IEntitlementServiceFactory m_oFactoryBefore;

        private class NoFeatureEntitlementServiceFactory : IEntitlementServiceFactory
        {
            public IEntitlementService Create(string directory, ILogger logger, IMachineLicenseEntitlements machineLicenseEntitlements)
            {
                return new NullEntitlementService();
            }
        }

        public EntitlementExtensionsJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            m_oFactoryBefore = UtilitiesFactory.Worker.EntitlementServiceFactory;
            UtilitiesFactory.Worker.EntitlementServiceFactory = new NoFeatureEntitlementServiceFactory();
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            UtilitiesFactory.Worker.EntitlementServiceFactory = m_oFactoryBefore;
            Directory.Delete(m_sDir, true);
        }

        private Page OpenPage()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "markups.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /C [0 0 1] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            Assert.Equal(1, page.Annotations.Count);
            return page;
        }

        [Fact]
        public void ARectangleNeedsItsFeature()
        {
            Page page = OpenPage();
            Annotation square = page.Annotations[0];
            Assert.IsType<AnnotationSquare>(square);

            Assert.False(square.IsEntitled());
            Assert.Equal(EntitlementExtensions.EntitlementFailureReason.MarkupType, square.GetEntitlementFailureReason());
            // Neither "Markup.CopyAnyType" nor the rectangle's own feature is enabled.
            Assert.False(square.IsEntitledToCopy());
        }
    }
}
