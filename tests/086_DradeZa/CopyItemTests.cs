using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class CopyItemTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "copyitem-" + Guid.NewGuid().ToString("N"));

        public CopyItemTests()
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
        /// Each markup of one copy needs its own equal markup in the other: a red square twice
        /// does not match a red square and a blue one.
        /// </summary>
        [Fact]
        public void ARepeatedMarkupDoesNotMatchTwoDifferentOnes()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "squares.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 50 50] /C [1 0 0] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 50 50] /C [0 0 1] >>",
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            var red = page.Annotations[0];
            var blue = page.Annotations[1];
            var box = new BBRectangleF(10, 10, 40, 40);

            var twoRed = new CopyItem(page);
            twoRed.AddItem(red, box);
            twoRed.AddItem(red, box);
            var redAndBlue = new CopyItem(page);
            redAndBlue.AddItem(red, box);
            redAndBlue.AddItem(blue, box);

            Assert.False(twoRed.CompareData(redAndBlue));
        }
    }
}
