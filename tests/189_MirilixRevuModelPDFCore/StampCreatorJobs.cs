using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // The create-stamp dialog makes a new stamp file through PDFStampCreator: one page whose art box is
    // the stamp, the stamp's properties in its document info, and the new document opened.
    public class StampCreatorJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "stampcreator-" + Guid.NewGuid().ToString("N"));

        public StampCreatorJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void ABlankStampIsCreatedAndOpened()
        {
            var documents = new Documents();
            var creator = new PDFStampCreator(documents, m_sDir);

            creator.CreateStamp("Approved", "QA", 144, 64, 75, 0, StampTemplateEnum.blank, "Multiply", BBColor.Red, BBColor.Blue);

            Document stamp = documents[Path.Combine(m_sDir, "Approved.pdf")];
            Assert.NotNull(stamp);
            Assert.True(stamp.IsStamp);
            Page page = stamp.DocCatalog.Pages[0];
            Assert.Equal(144, page.ArtBox.Width);
            Assert.Equal(64, page.ArtBox.Height);

            Assert.Equal(0, page.Annotations.Count);

            var info = stamp.DocumentInfo.GetBuiltAllInInfo();
            Assert.Equal("Approved", info["Title"]);
            Assert.Equal("0.75", info["Opacity"]);
            Assert.Equal("Multiply", info["BlendMode"]);
        }
    }
}
