using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The page's own draw calls as the view, thumbnails and exports make them: Page.Draw onto a
    // graphics, and the page images cached for quick redraws.
    public class PageDrawingJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "pagedraw-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public PageDrawingJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            m_oDocuments = new Documents();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // A 200x100 page: a red rectangle in the content and one blue square markup.
        private Page OpenSamplePage()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (first note) /C [0 0 1] >>",
            }, 0, "");
            return OpenFirstPage(path);
        }

        private Page OpenFirstPage(string pPath)
        {
            Document doc = m_oDocuments.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc.Pages[0];
        }

        private static Bitmap DrawOnSurface(int pWidth, int pHeight, Func<APDFGraphics, bool> pDraw)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(pWidth, pHeight);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(pDraw(g));
            }
            return ((PDFBitmapGDI)surface).Bitmap;
        }

        [Fact]
        public void APageIsDrawnWithItsMarkups()
        {
            Page page = OpenSamplePage();

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());   // the content's red rectangle
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(100, 50).ToArgb());  // the square's left border
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(140, 50).ToArgb());
        }

        // A 200x100 page whose content draws a red 2x2 RGB image (FlateDecode) under pContent's cm.
        private Page OpenImagePage(string pContent)
        {
            return OpenPage("200 100", "q " + pContent + " cm /Im1 Do Q");
        }

        // A page of pSize points drawing pContent, with the red 2x2 image as /Im1 and pResources' entries in its
        // resources; pObjects are written after the image, from object 6.
        private Page OpenPage(string pSize, string pContent, string pResources = "", params string[] pObjects)
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "image.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + pSize + "] /Contents 4 0 R /Resources << /XObject << /Im1 5 0 R >> " + pResources + " >> >>",
                "<< /Length " + pContent.Length + " >>\nstream\n" + pContent + "\nendstream",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length 13 >>\nstream\n"
                    + "x\u009C\u00FB\u00CF\u00C0\u00F0\u001F\u0086\u0000\u001D\u00EE\u0003\u00FD\nendstream",
            }.Concat(pObjects).ToArray());
            return OpenFirstPage(path);
        }

        [Fact]
        public void APageIsDrawnWithItsImages()
        {
            // The image drawn over 40x40 points at (140, 30).
            Page page = OpenImagePage("40 0 0 40 140 30");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(160, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
        }

        [Fact]
        public void AnImageIsDrawnOnlyWhereItIsPlaced()
        {
            // The image covers the page's right half: the left half stays white.
            Page page = OpenImagePage("100 0 0 100 100 0");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(150, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
        }

        [Fact]
        public void AHighlightOverAWordDrawsYellowAndLeavesTheWordDark()
        {
            // "Hello" in Helvetica 24 from x 20; the highlight covers it and reaches on to x 90.
            Page page = OpenPage("200 100", "BT /F1 24 Tf 20 60 Td (Hello) Tj ET",
                "/Font << /F1 << /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >> >>");
            page.Annotations.Add(AnnotationTypeEnu.Highlight, "<< /Subtype /Highlight /Rect [15 50 90 85] /QuadPoints [15 85 90 85 15 50 90 50] /C [1 1 0] >>");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 255, 0).ToArgb(), bitmap.GetPixel(85, 30).ToArgb());   // beside the word
            int dark = 0;
            for (int x = 20; x < 75; x++)
                for (int y = 20; y < 42; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.3f)
                        dark++;
            Assert.True(dark > 100, dark.ToString());    // the word under it
        }

        [Fact]
        public void AHighlightWithATrailingPartialQuadStillDraws()
        {
            // The same highlight, its QuadPoints ending in two numbers of a quad that never comes.
            Page page = OpenPage("200 100", "");
            page.Annotations.Add(AnnotationTypeEnu.Highlight, "<< /Subtype /Highlight /Rect [15 50 90 85] /QuadPoints [15 85 90 85 15 50 90 50 15 85] /C [1 1 0] >>");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 255, 0).ToArgb(), bitmap.GetPixel(85, 30).ToArgb());
        }

        [Fact]
        public void AHighlightWithAQuadHoldingANonNumberStillDrawsItsGoodQuad()
        {
            // The same highlight, with a second quad whose fifth entry is a name.
            Page page = OpenPage("200 100", "");
            page.Annotations.Add(AnnotationTypeEnu.Highlight, "<< /Subtype /Highlight /Rect [15 50 90 85] /QuadPoints [15 85 90 85 15 50 90 50 15 85 90 85 /X 50 90 50] /C [1 1 0] >>");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 255, 0).ToArgb(), bitmap.GetPixel(85, 30).ToArgb());
        }

        [Fact]
        public void AnUnfilledPolygonDrawsItsBorder()
        {
            // A red border 6 points wide round (20, 20) to (180, 80), no interior colour.
            Page page = OpenPage("200 100", "");
            page.Annotations.Add(AnnotationTypeEnu.Polygon, "<< /Subtype /Polygon /Rect [14 14 186 86] /Vertices [20 20 180 20 180 80 20 80] /C [1 0 0] /BS << /W 6 >> >>");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(20, 50).ToArgb());    // the left edge
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
        }

        [Fact]
        public void ASquigglyOverAQuadOfNoHeightEnds()
        {
            // A quad 75 points long and 0 high: its wave is 0 long, so nothing is drawn.
            var quad = new[] { new BBPointF(15, 50), new BBPointF(90, 50), new BBPointF(15, 50), new BBPointF(90, 50) };
            int points = 0;
            var run = Task.Run(() => AnnotationUnderline.BuildSquiggly(quad, 0f, 0f, p => points++, p => points++));

            Assert.True(run.Wait(5000));
            Assert.Equal(0, points);
        }

        [Fact]
        public void AnOpenPopupWithoutAParentIsNotDrawnAndDoesNotStopThePage()
        {
            // A red fill at x 140 to 190; an open popup with no markup over it at x 20 to 120.
            Page page = OpenPage("200 100", "1 0 0 rg 140 10 50 80 re f");
            page.Annotations.Add(AnnotationTypeEnu.Popup, "<< /Subtype /Popup /Rect [20 20 120 80] /Open true >>");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(165, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(70, 50).ToArgb());
        }

        [Fact]
        public void AMultiplyFillOverAnotherColourDrawsTheirProduct()
        {
            // Cyan from x 10 to 110, then yellow multiplied over x 60 to 160: green where they overlap.
            Page page = OpenPage("200 100", "0 1 1 rg 10 10 100 80 re f /GS1 gs 1 1 0 rg 60 10 100 80 re f",
                "/ExtGState << /GS1 << /BM /Multiply >> >>");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 0, 255, 255).ToArgb(), bitmap.GetPixel(35, 50).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 255, 0).ToArgb(), bitmap.GetPixel(85, 50).ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 255, 0).ToArgb(), bitmap.GetPixel(135, 50).ToArgb());
        }

        [Fact]
        public void AClippedFillIsDrawnOnlyInsideItsClip()
        {
            // The blue fill covers the page; the clip keeps 50x50 points of it at (10, 10).
            Page page = OpenPage("200 100", "q 10 10 50 50 re W n 0 0 1 rg 0 0 200 100 re f Q");

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(30, 70).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
        }

        [Fact]
        public void AnOpenCircleClipFillsOnlyItsDisc()
        {
            // A disc of radius 80 at (150, 150) whose last curve is not closed by h clips a blue fill
            // of the page: (80, 80) stands inside the disc's square but outside the disc.
            Page page = OpenPage("300 300", "q 230 150 m 230 194.18 194.18 230 150 230 c 105.82 230 70 194.18 70 150 c "
                + "70 105.82 105.82 70 150 70 c 194.18 70 230 105.82 230 150 c W n 0 0 1 rg 0 0 300 300 re f Q");

            Bitmap bitmap = DrawOnSurface(300, 300, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(150, 150).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(80, 80).ToArgb());
        }

        /// <summary>A form in a layer that is off is left out each time the page draws it.</summary>
        [Fact]
        public void AFormInAHiddenLayerIsHiddenEachTimeItIsDrawn()
        {
            // The form fills the page red, in a layer that is off; the content draws it twice.
            const string fill = "1 0 0 rg 0 0 200 100 re f";
            Page page = OpenFirstPage(SamplePdf.Write(Path.Combine(m_sDir, "layer.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [6 0 R] /D << /OFF [6 0 R] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /XObject << /Fm1 5 0 R >> >> >>",
                "<< /Length 16 >>\nstream\n/Fm1 Do /Fm1 Do\nendstream",
                "<< /Type /XObject /Subtype /Form /BBox [0 0 200 100] /OC 6 0 R /Length " + fill.Length + " >>\nstream\n" + fill + "\nendstream",
                "<< /Type /OCG /Name (Hidden) >>",
            }));

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
        }

        [Fact]
        public void ARotatedSheetDrawsItsTitleBlockAndPictureAtScale1()
        {
            // rotated.pdf, a Letter page with /Rotate 90, on 792x612 pixels: its light blue title
            // block stands at x 600 to 660, y 72 to 372, its picture at x 380 to 530, y 72 to 272.
            Page page = OpenFirstPage(SamplePdf.WriteEmbedded(m_sDir, "rotated.pdf"));

            Bitmap bitmap = DrawOnSurface(792, 612, g => page.Draw(g, -1, 1f, 1f, true, false));

            Color block = bitmap.GetPixel(630, 300);
            Assert.True(block.R > 170 && block.R < 175 && block.G == 216 && block.B == 230, block.ToString());   // 0.678 0.847 0.902 rg
            Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(455, 170).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(455, 300).ToArgb());
        }

        [Fact]
        public void AFillAndAnImageAreDrawnAtScale2()
        {
            // A 300x300 page drawn on 600x600 pixels: a blue square at (10, 10), the image over
            // 100x100 points at (150, 150).
            Page page = OpenPage("300 300", "0 0 1 rg 10 10 50 50 re f q 100 0 0 100 150 150 cm /Im1 Do Q");

            Bitmap bitmap = DrawOnSurface(600, 600, g => page.Draw(g, -1, 2f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(70, 530).ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(400, 200).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(200, 400).ToArgb());
        }

        [Theory]
        [InlineData("3 w [10 5] 0 d 20 20 m 280 20 l S")]
        [InlineData("[10 5] 0 d 3 w 20 20 m 280 20 l S")]
        [InlineData("q [10 5] 0 d 3 w 20 20 m 280 20 l S Q")]
        public void ADashPatternIsDrawnInPointsWhicheverWidthIsSetFirst(string pContent)
        {
            // A 260-point line from x 20 to 280 at y 20: 17 dashes 10 long, then one of 5.
            Assert.Equal(17, TenPointDashes(pContent));
        }

        // Draws pContent on a 300x40 page at scale 1 and counts the dark runs 9 to 11 pixels long on row 20.
        private int TenPointDashes(string pContent)
        {
            Page page = OpenPage("300 40", pContent);

            Bitmap bitmap = DrawOnSurface(300, 40, g => page.Draw(g, -1, 1f, 1f, true, false));

            int dashes = 0, run = 0;
            for (int x = 0; x <= 300; x++)
            {
                if (x < 300 && bitmap.GetPixel(x, 20).GetBrightness() < 0.5f)
                    run++;
                else
                {
                    if (run >= 9 && run <= 11)
                        dashes++;
                    run = 0;
                }
            }
            return dashes;
        }

        // Draws a 300x300 page that fills a blue square at (20, 20) under the soft mask pMask (its /S, with /G 6 0 R),
        // whose group, object 6, draws pGroup: the square's left half stays blue and its right half white, on each row.
        private void AssertASoftMaskKeepsTheLeftHalf(string pMask, string pGroup)
        {
            Page page = OpenPage("300 300", "q /GS1 gs 0 0 1 rg 20 20 260 260 re f Q",
                "/ExtGState << /GS1 << /Type /ExtGState /SMask << /Type /Mask " + pMask + " /G 6 0 R >> >> >>",
                "<< /Type /XObject /Subtype /Form /BBox [0 0 300 300] /Group << /S /Transparency /CS /DeviceGray >> /Length "
                    + pGroup.Length + " >>\nstream\n" + pGroup + "\nendstream");

            Bitmap bitmap = DrawOnSurface(300, 300, g => page.Draw(g, -1, 1f, 1f, true, false));

            for (int y = 25; y < 280; y += 5)
            {
                Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(80, y).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(220, y).ToArgb());
            }
        }

        [Fact]
        public void AnOddDashArrayIsRepeatedToAnEvenOne()
        {
            // [10 5 5] runs as [10 5 5 10 5 5], 40 points a period: a 260-point line from x 20 to
            // 280 at y 20 gives 7 dashes 10 long, the others being 5 long.
            Assert.Equal(7, TenPointDashes("3 w [10 5 5] 0 d 20 20 m 280 20 l S"));
        }

        [Fact]
        public void ALuminositySoftMaskKeepsTheFillWhereItsGroupIsWhite()
        {
            // The group is white over the page's left half and black over its right half.
            AssertASoftMaskKeepsTheLeftHalf("/S /Luminosity", "1 g 0 0 150 300 re f 0 g 150 0 150 300 re f");
        }

        [Fact]
        public void AnAlphaSoftMaskKeepsTheFillWhereItsGroupPaints()
        {
            // The group paints the page's left half only.
            AssertASoftMaskKeepsTheLeftHalf("/S /Alpha", "0 0 0 rg 0 0 150 300 re f");
        }

        [Fact]
        public void ATilingPatternFillDrawsItsCells()
        {
            // A blue and yellow checker of 40-point cells (blue at the cell's lower left, yellow at
            // its upper right) fills 200x200 points at (50, 50).
            const string cell = "0 0 1 rg 0 0 20 20 re f 1 1 0 rg 20 20 20 20 re f";
            Page page = OpenPage("300 300", "/Pattern cs /P1 scn 50 50 200 200 re f", "/Pattern << /P1 6 0 R >>",
                "<< /PatternType 1 /PaintType 1 /TilingType 1 /BBox [0 0 40 40] /XStep 40 /YStep 40 /Resources << >> /Length "
                    + cell.Length + " >>\nstream\n" + cell + "\nendstream");

            Bitmap bitmap = DrawOnSurface(300, 300, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(90, 210).ToArgb());    // (90, 90) points
            Assert.Equal(Color.FromArgb(255, 255, 255, 0).ToArgb(), bitmap.GetPixel(110, 190).ToArgb()); // (110, 110) points
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(90, 190).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 270).ToArgb());
        }

        [Fact]
        public void AHatchedSquareMarkupDrawsItsHatchInside()
        {
            // A hatch of one vertical line across the middle of its 18-point cell, in its default red:
            // lines every 18 points from x 27 to 171 on row 50.
            Page page = OpenPage("200 100", "");
            var square = (AnnotationSquare)page.Annotations.Add(AnnotationTypeEnu.Square, "<< /Subtype /Square /Rect [20 10 180 90] /C [0 0 1] >>");
            var hatch = new HatchPattern("Vertical", "");
            hatch.AddLine(new BBPointF(0.5f, 0), new BBPointF(0.5f, 1));
            square.SetHatchPattern(hatch);
            square.Rebuild();

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.Draw(g, -1, 1f, 1f, true, false));

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(27, 50).ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(171, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(36, 50).ToArgb());
        }

        [Fact]
        public void AnImagesCoverageIsItsShareOfThePage()
        {
            // The image covers the page's right half.
            Page page = OpenImagePage("100 0 0 100 100 0");
            page.LoadPage(-1);
            var content = new PDFContent(new CoreImageCache());
            Assert.True(new PDFContentParse(page.PageContentStream).ParsePage(content, null, page.CropBox, CancellationToken.None));
            DrawOnSurface(200, 100, g => page.GetPageDrawInfo(content).Draw(g, BBRectangleF.Empty, CancellationToken.None, -1, 1f, 1f, new DrawParams { DrawAnnotations = false }));

            Assert.Equal(0.5f, PDFContentAnalytics.AnalyzeContent(content, CancellationToken.None).ImageCoverage);
        }

        [Fact]
        public void ARadialShadingDrawsItsColours()
        {
            // A disc of radius 100 points at (150, 150), drawn at scale 2: red in the middle, blue at the rim, nothing outside.
            Page page = OpenPage("300 300", "/Sh1 sh", "/Shading << /Sh1 << /ShadingType 3 /ColorSpace /DeviceRGB /Coords [150 150 0 150 150 100] "
                + "/Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [0 0 1] /N 1 >> /Extend [false false] >> >>");

            Bitmap bitmap = DrawOnSurface(600, 600, g => page.Draw(g, -1, 2f, 1f, true, false));

            Color centre = bitmap.GetPixel(300, 300), rim = bitmap.GetPixel(490, 300);
            Assert.True(centre.R > 200 && centre.B < 50, centre.ToString());
            Assert.True(rim.B > 200 && rim.R < 50, rim.ToString());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(40, 40).ToArgb());
        }

        [Fact]
        public void ADiagonalAxialShadingFillsALongThinStrip()
        {
            // A strip 3000 points long and 2 high at y 4, shaded from red at x 0 to blue at x 3000
            // along a slightly tilted axis.
            Page page = OpenPage("3000 10", "0 4 3000 2 re W n /Sh1 sh", "/Shading << /Sh1 << /ShadingType 2 /ColorSpace /DeviceRGB /Coords [0 0 3000 10] "
                + "/Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [0 0 1] /N 1 >> >> >>");

            Bitmap bitmap = DrawOnSurface(3000, 10, g => page.Draw(g, -1, 1f, 1f, true, false));

            Color start = bitmap.GetPixel(300, 5), end = bitmap.GetPixel(2700, 5);
            Assert.True(start.R > 200 && start.B < 50, start.ToString());
            Assert.True(end.B > 200 && end.R < 50, end.ToString());
        }

        [Fact]
        public void AThumbnailIsCachedAndDrawnFromTheCache()
        {
            Page page = OpenSamplePage();

            // At most 100 pixels a side: the 200x100 page is cached at half scale, without markups.
            Assert.True(page.BuildCachedImage(100, 0, PageCachedImageType.Thumb));
            Assert.True(page.HasCachedImage(PageCachedImageType.Thumbnail));
            Assert.Equal(0.5f, page.GetCachedImageScale(PageCachedImageType.Thumb));
            Assert.Equal(new BBSize(100, 50), page.ThumbnailSize);

            Bitmap bitmap = DrawOnSurface(200, 100, g => page.DrawCachedImage(g, BBPointF.Empty, 1f, 1f, false, PageCachedImageType.Thumb));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());
            Assert.NotEqual(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(100, 50).ToArgb());

            page.UnloadThumbnail();
            Assert.False(page.HasCachedImage(PageCachedImageType.Thumb));
            Assert.Equal(DateTime.MinValue, page.ThumbnailDate);
        }

        [Fact]
        public void AnAbortStopsTheNextCacheBuildOnceAndIsConsumed()
        {
            Page page = OpenSamplePage();

            page.AbortDrawing(false);
            Assert.True(page.IsDrawingAborted());
            Assert.False(page.BuildCachedImage(100, 0, PageCachedImageType.Thumb));
            Assert.False(page.IsDrawingAborted());
            Assert.False(page.HasCachedImage(PageCachedImageType.Thumb));

            Assert.True(page.BuildCachedImage(100, 0, PageCachedImageType.Thumb));
        }
    }
}
