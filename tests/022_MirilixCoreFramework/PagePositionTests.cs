using System;
using System.IO;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Dependencies;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using PageLayoutEnum = Mirilix.Types.Core.Enums.PageLayoutEnum;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreFramework
{
    // The framework's saved view (022's PagePosition): a view token (page, offset, zoom, rotation, zoom type, layout,
    // window size, base scale) read back from its text, and made into a link action to that view of a page.
    public class PagePositionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pagepos-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_sDir))
                Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void A_view_token_reads_back_and_becomes_a_link_to_that_view()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);

            // page 1, offset (-20, -30) on screen, zoom 2, no rotation, fit width, one column, an 800 x 600 window
            var position = new PagePosition(null, "0|-20|-30|2|0|1|2|800|600|1");
            Assert.Equal(ZoomFitEnu.Width, position.PageScaleType);
            Assert.Equal(PageLayoutEnum.OneColumn, position.PageLayoutType);
            Assert.Equal(800f, position.DisplayWidth);
            Assert.Equal("0|-20|-30|2|0|1|2|800|600|1", position.ToString());
            Assert.Equal(3, PagePosition.GetPageIndex("3|0|0|1|0|0|1"));

            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "view.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            // fit width keeps the top of the view: 30 screen pixels at zoom 2 below the page top (300) is 285
            var action = Assert.IsType<ActionGoTo>(position.CreateAction(doc, null, doc.Pages[0]));
            Assert.Equal(Destination.DestinationTypeEnu.FitH, action.Destination.DesintationType);
            Assert.Equal(285f, action.Destination.Params[0], 3);

            // a view token from a window whose base scale was 2 has its zoom brought to the current base scale
            Assert.Equal(4f, new PagePosition(null, "0|0|0|2|0|0|2|800|600|2").Pagescale);
        }
    }
}
