using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Office;
using Xunit;

namespace Mirilix.Tests.CoreUtilities
{
    // The Excel quantity links (ExcelUtil, back in the build): the Excel side writes the main links
    // XML of a workbook, Revu's link dialog adds a link to one of its file sets and deletes it again.
    public class ExcelLinkTests
    {
        // The links folder is the product's user-data folder, named after the brand's year.
        public ExcelLinkTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        [Fact]
        public void CreateLink_AddsTheLinkToTheWorkbooksFileSet_AndDeleteLinkRemovesIt()
        {
            string workbook = "g03-" + Guid.NewGuid().ToString("N") + ".xlsx";
            string xmlFile = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData), "Excel",
                ExcelUtil.LINKS_IDENTIFIER + "_" + Path.GetFileNameWithoutExtension(workbook) + ".xml");
            try
            {
                string main = "<?xml version=\"1.0\" encoding=\"utf-8\"?><QuantityLinks Version=\"3\"><Links /><Filesets>" +
                              "<Fileset FilesetGuid=\"fs-1\"><File PdfPath=\"plan.pdf\" /></Fileset></Filesets><Guids /></QuantityLinks>";
                Assert.True(ExcelUtil.WriteXmlFromExcel(workbook, main));
                Assert.True(File.Exists(xmlFile));

                var link = new BbLiveLinkItem("Sheet1", "plan.pdf", "Area", "B2", "link-1", "fs-1",
                    new Dictionary<string, string> { { "Color", "#FF0000" } }, pShowUnits: true);
                Assert.Equal(string.Empty, ExcelUtil.CreateLink(workbook, link));
                string written = ExcelUtil.ReadXmlForExcel(workbook);
                Assert.Contains("LinkGUID=\"link-1\"", written);
                Assert.Contains("CellName=\"B2\"", written);
                Assert.Contains("FilterType=\"Color\"", written);

                // A link whose file set the workbook does not hold is refused with the text, not added.
                var stray = new BbLiveLinkItem("Sheet1", "plan.pdf", "Area", "C3", "link-2", "fs-9", new Dictionary<string, string>());
                Assert.Equal("Error - unable to locate file set in XML files", ExcelUtil.CreateLink(workbook, stray));
                Assert.DoesNotContain("link-2", ExcelUtil.ReadXmlForExcel(workbook));

                // A broken link (no measure) given a measure in the link dialog is no longer broken.
                var broken = new BbLiveLinkItem("Sheet1", "plan.pdf", "", "D4", "link-3", "fs-1", new Dictionary<string, string>());
                Assert.True(broken.IsLinkBroken);
                broken.EditLinkItem("plan.pdf", "Area", "D4", new Dictionary<string, string>(), false, false, false);
                Assert.False(broken.IsLinkBroken);

                Assert.Equal(string.Empty, ExcelUtil.DeleteLink(workbook, "link-1"));
                Assert.DoesNotContain("link-1", ExcelUtil.ReadXmlForExcel(workbook));
            }
            finally
            {
                File.Delete(xmlFile);
            }
        }

        // A main links file that the other process holds for a moment while a link is added keeps
        // its links: it is not written over with empty lists once the reads give up.
        [Fact]
        public void ALinksFileHeldForAMomentKeepsItsLinks()
        {
            string workbook = "g03-" + Guid.NewGuid().ToString("N") + ".xlsx";
            string xmlFile = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData), "Excel",
                ExcelUtil.LINKS_IDENTIFIER + "_" + Path.GetFileNameWithoutExtension(workbook) + ".xml");
            try
            {
                string main = "<?xml version=\"1.0\" encoding=\"utf-8\"?><QuantityLinks Version=\"3\"><Links /><Filesets>" +
                              "<Fileset FilesetGuid=\"fs-1\"><File PdfPath=\"plan.pdf\" /></Fileset></Filesets><Guids /></QuantityLinks>";
                Assert.True(ExcelUtil.WriteXmlFromExcel(workbook, main));
                Assert.Equal(string.Empty, ExcelUtil.CreateLink(workbook,
                    new BbLiveLinkItem("Sheet1", "plan.pdf", "Area", "B2", "link-1", "fs-1", new Dictionary<string, string>())));

                var held = new ManualResetEventSlim();
                Task holder = Task.Run(() =>
                {
                    using (new FileStream(xmlFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        held.Set();
                        Thread.Sleep(700);
                    }
                });
                held.Wait();
                ExcelUtil.CreateLink(workbook,
                    new BbLiveLinkItem("Sheet1", "plan.pdf", "Area", "C3", "link-2", "fs-1", new Dictionary<string, string>()));
                holder.Wait();

                Assert.Contains("LinkGUID=\"link-1\"", File.ReadAllText(xmlFile));
            }
            finally
            {
                File.Delete(xmlFile);
            }
        }

        // A link edited to another color filter shows the new color in the link dialog.
        [Fact]
        public void EditingALinksColorFilterGivesTheNewColor()
        {
            var link = new BbLiveLinkItem("Sheet1", "plan.pdf", "Area", "B2", "link-1", "fs-1",
                new Dictionary<string, string> { { "Color", "#FF0000" } });

            link.EditLinkItem("plan.pdf", "Area", "B2", new Dictionary<string, string> { { "Color", "#00FF00" } }, false, false, false);

            Assert.Equal(unchecked((int)0xFF00FF00), link.ColorOfFilter(null));
        }
    }
}
