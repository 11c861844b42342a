using System;
using System.Collections.Generic;
using System.IO;
using Amazon;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio.Models.Amazon;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Markups.DtoModels;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The link markups of a Studio drawing (what the add/edit link dialog and the drawing documents send
    // to the markup service): a link rectangle in PDF space becomes a screen-space box on the sheet
    // version, and the S3 transfers of a cloud server go to the AWS region it names.
    public class StudioLinkMarkupTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "link-markup-" + Guid.NewGuid().ToString("N"));

        public StudioLinkMarkupTests()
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
        public void A_web_link_on_a_page_becomes_a_markup_of_the_sheet_version_boxed_in_screen_space()
        {
            // One page, 200 x 100 points.
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sheet.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            var info = new DrawingSheetVersionInfo(filingCabinetId: "cabinet-7", id: "version-3");

            // The link from (10, 10) to (60, 40) in PDF space: y runs down on screen.
            MarkupDto markup = PdfScreenSpaceTranslationService.CreateWebLinkMarkupDto(
                new List<float> { 10, 10, 50, 30 }, doc.Pages[0], info, "https://example.test/spec");

            Assert.Equal("WebLink", markup.type);
            Assert.Equal("version-3", markup.sheetVersionId);
            Assert.Equal("cabinet-7", markup.projectId);
            Assert.Equal(new List<double> { 10, 60, 60, 90 }, markup.bBox);
            Assert.Equal(50, markup.geometry.width);
            Assert.Equal(30, markup.geometry.height);
            MarkupLinkDto link = Assert.Single(markup.links);
            Assert.Equal("url", link.destinationType);
            Assert.Equal("https://example.test/spec", link.destination.url);
        }

        [Fact]
        public void A_cloud_servers_transfers_go_to_the_AWS_region_it_names()
        {
            Assert.Equal(RegionEndpoint.EUWest2, TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint("uk1.cloud.example")));
            Assert.Equal(RegionEndpoint.USWest1, TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint("dev.cloud.example")));
            Assert.Equal(RegionEndpoint.USEast1, TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint("studio.example.test")));
            Assert.Throws<NotSupportedException>(() => TranslateRegionEndpoint.TranslateBbRegionEndpoint((BbRegionEndpoint)7));
        }
    }
}
