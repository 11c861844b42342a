using System;
using System.Drawing;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // Page text through the engine: the standard 14 fonts (the Type 1 programs embedded under the
    // engine's resource names), an embedded TrueType font, an embedded Type 1 font with a ToUnicode
    // CMap (and pdfTeX's libtasn1.pdf), DeviceCMYK colour, free text markups and redaction of text.
    public class TextJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "text-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public TextJobs()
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

        private const string HelveticaFont = "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>";
        private const string TimesFont = "<< /Type /Font /Subtype /Type1 /BaseFont /Times-Roman /Encoding /WinAnsiEncoding >>";

        // A 200x100 page whose content and fonts (objects 5 on) are given.
        private Document OpenPage(string pContent, string pFonts, params string[] pMore)
        {
            var objects = new System.Collections.Generic.List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /Font << " + pFonts + " >> >> >>",
                "<< /Length " + pContent.Length + " >>\nstream\n" + pContent + "\nendstream",
            };
            objects.AddRange(pMore);
            return Open(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), objects.ToArray()));
        }

        private Document Open(string pPath)
        {
            Document doc = m_oDocuments.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        // "Hello" in Helvetica on the upper half, "World" in Times-Roman on the lower half.
        private Document OpenHelloWorld()
        {
            return OpenPage("BT /F1 24 Tf 10 60 Td (Hello) Tj ET BT /F2 24 Tf 10 15 Td (World) Tj ET",
                "/F1 5 0 R /F2 6 0 R", HelveticaFont, TimesFont);
        }

        private static Bitmap Draw(Page pPage, bool pAnnotations = false, int pWidth = 200, int pHeight = 100)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(pWidth, pHeight);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(pPage.Draw(g, -1, 1f, 1f, pAnnotations, false));
            }
            return ((PDFBitmapGDI)surface).Bitmap;
        }

        // Dark pixels in a part of the bitmap (y down).
        private static int DarkPixels(Bitmap pBitmap, Rectangle pArea)
        {
            int count = 0;
            for (int y = pArea.Top; y < pArea.Bottom; y++)
                for (int x = pArea.Left; x < pArea.Right; x++)
                    if (pBitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                        count++;
            return count;
        }

        private static string PageText(Page pPage)
        {
            return pPage.TextData.GetText(c => true, ch => true);
        }

        [Fact]
        public void HelveticaAndTimesWordsDrawAndReadBack()
        {
            Page page = OpenHelloWorld().Pages[0];

            Bitmap bitmap = Draw(page);
            Assert.True(DarkPixels(bitmap, new Rectangle(0, 20, 200, 25)) > 100);     // "Hello"
            Assert.True(DarkPixels(bitmap, new Rectangle(0, 62, 200, 28)) > 100);     // "World"
            string text = PageText(page);
            Assert.Contains("Hello", text);
            Assert.Contains("World", text);
        }

        [Fact]
        public void ACyanFillDrawsCyan()
        {
            Page page = OpenPage("1 0 0 0 k 10 10 80 80 re f", "").Pages[0];

            Color color = Draw(page).GetPixel(50, 50);
            Assert.True(color.R < 40 && color.G > 215 && color.B > 215, color.ToString());
        }

        [Fact]
        public void AFreeTextMarkupInHelveticaIsSavedAndDrawnFromTheSavedFile()
        {
            Document doc = OpenPage("", "");
            doc.Pages[0].Annotations.Add(AnnotationTypeEnu.FreeText, "<< /Subtype /FreeText /Rect [10 20 190 80] /Contents (Note) /DA (0 g /Helv 24 Tf) >>");
            string saved = Path.Combine(m_sDir, "freetext.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Page page = Open(saved).Pages[0];
            page.Annotations.Load(false, true);
            Assert.Equal("Note", page.Annotations[0].Contents);
            Assert.True(DarkPixels(Draw(page, true), new Rectangle(13, 23, 174, 54)) > 100);    // inside its border
        }

        [Fact]
        public void ARedactionOverTheHelveticaWordRemovesItFromTheSavedPage()
        {
            Document doc = OpenHelloWorld();
            Page page = doc.Pages[0];
            page.Annotations.Add(AnnotationTypeEnu.Redact, "<< /Subtype /Redact /Rect [5 50 100 90] >>");
            Assert.True(page.RedactContent(new RedactionOptions(), -1, CancellationToken.None));
            string saved = Path.Combine(m_sDir, "redacted.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            string text = PageText(Open(saved).Pages[0]);
            Assert.DoesNotContain("Hello", text);
            Assert.Contains("World", text);
        }

        /// <summary>
        /// Removing a page's invisible text drops the hidden word but keeps the font and place it
        /// set, so the visible word after it still draws there.
        /// </summary>
        [Fact]
        public void RemovingInvisibleTextKeepsTheFontAndPlaceOfTheVisibleText()
        {
            Document doc = OpenPage("BT 3 Tr /F1 24 Tf 10 60 Td (Hidden) Tj 0 Tr (Shown) Tj ET", "/F1 5 0 R", HelveticaFont);
            doc.Pages[0].RemoveInvisibleText(-1);
            string saved = Path.Combine(m_sDir, "visible.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Page page = Open(saved).Pages[0];
            Assert.Equal("Shown", PageText(page).Trim());
            Assert.True(DarkPixels(Draw(page), new Rectangle(0, 20, 200, 25)) > 100);     // on the upper half
        }

        [Fact]
        public void AWordInAnEmbeddedTrueTypeFontDrawsAndReadsBack()
        {
            // DejaVu Sans (fonts-dejavu-core) as the page's FontFile2.
            var latin1 = System.Text.Encoding.GetEncoding("iso-8859-1");
            string program = latin1.GetString(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"));
            Page page = OpenPage("BT /F1 24 Tf 10 40 Td (Hello) Tj ET", "/F1 5 0 R",
                "<< /Type /Font /Subtype /TrueType /BaseFont /DejaVuSans /Encoding /WinAnsiEncoding /FontDescriptor 6 0 R >>",
                "<< /Type /FontDescriptor /FontName /DejaVuSans /Flags 32 /FontBBox [-1021 -463 1793 1232] /ItalicAngle 0 /Ascent 928 /Descent -236 /CapHeight 729 /StemV 80 /FontFile2 7 0 R >>",
                "<< /Length " + program.Length + " /Length1 " + program.Length + " >>\nstream\n" + program + "\nendstream").Pages[0];

            Bitmap bitmap = Draw(page);
            Assert.True(DarkPixels(bitmap, new Rectangle(0, 35, 200, 30)) > 100);
            // DejaVu Sans' wider letters run to x = 69; Helvetica, which replaces a font that fails
            // to load, ends at 63.
            Assert.True(DarkPixels(bitmap, new Rectangle(66, 35, 10, 30)) > 0);
            Assert.Contains("Hello", PageText(page));
        }

        [Fact]
        public void AWordInAnEmbeddedType1FontWithAToUnicodeCMapDrawsAndReadsBack()
        {
            // Nimbus Sans (fonts-urw-base35) as the page's FontFile, with a ToUnicode CMap as pdfTeX
            // writes them.
            var latin1 = System.Text.Encoding.GetEncoding("iso-8859-1");
            string program = latin1.GetString(File.ReadAllBytes("/usr/share/fonts/type1/urw-base35/NimbusSans-Regular.t1"));
            int clear = program.IndexOf("currentfile eexec") + 18;
            string cmap = "/CIDInit /ProcSet findresource begin 12 dict begin begincmap /CMapName /TeX-T1-0 def /CMapType 2 def "
                + "1 begincodespacerange <00> <FF> endcodespacerange 2 beginbfrange <48> <48> <0048> <65> <6F> <0065> endbfrange "
                + "endcmap CMapName currentdict /CMap defineresource pop end end";
            Page page = OpenPage("BT /F1 24 Tf 10 40 Td [(Hel)-10(lo)] TJ ET", "/F1 5 0 R",
                "<< /Type /Font /Subtype /Type1 /BaseFont /NimbusSans-Regular /FirstChar 72 /LastChar 111 /Widths [722 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 0 556 0 0 0 0 0 0 222 0 0 556] "
                    + "/Encoding << /Type /Encoding /Differences [72 /H 101 /e 108 /l 111 /o] >> /FontDescriptor 6 0 R /ToUnicode 8 0 R >>",
                "<< /Type /FontDescriptor /FontName /NimbusSans-Regular /Flags 4 /FontBBox [-210 -299 1032 1075] /ItalicAngle 0 /Ascent 1075 /Descent -299 /CapHeight 729 /StemV 80 /FontFile 7 0 R >>",
                "<< /Length " + program.Length + " /Length1 " + clear + " /Length2 " + (program.Length - clear) + " /Length3 0 >>\nstream\n" + program + "\nendstream",
                "<< /Length " + cmap.Length + " >>\nstream\n" + cmap + "\nendstream").Pages[0];

            Assert.True(DarkPixels(Draw(page), new Rectangle(0, 35, 200, 30)) > 100);
            Assert.Contains("Hello", PageText(page));
        }

        // libtasn1.pdf's first page (pdfTeX: object streams, Type 1 subset fonts with ToUnicode
        // CMaps): its title and authors read back.
        [Fact]
        public void ThePdfTeXFilesFirstPageReadsBack()
        {
            string text = PageText(Open(SamplePdf.WriteEmbedded(m_sDir, "libtasn1.pdf")).Pages[0]);
            Assert.Contains("Libtasn1", text);
            Assert.Contains("Josefsson", text);
        }

        // libtasn1.pdf's first page: its title draws at scale 1.
        [Fact]
        public void ThePdfTeXFilesTitleDrawsDark()
        {
            Bitmap bitmap = Draw(Open(SamplePdf.WriteEmbedded(m_sDir, "libtasn1.pdf")).Pages[0], false, 612, 792);
            Assert.True(DarkPixels(bitmap, new Rectangle(85, 210, 100, 25)) > 100);    // "Libtasn1"
        }

        [Fact]
        public void ANonEmbeddedType0FontInTheVerticalJapaneseUnicodeCMapIsJapanese()
        {
            // The font names no language and its CIDFont no character collection: only the CMap tells.
            Document doc = OpenPage("", "");
            var dict = (PDFDictionary)PDFObject.ParseData("<< /Type /Font /Subtype /Type0 /BaseFont /MS-Gothic /Encoding /UniJIS-UCS2-V /DescendantFonts "
                + "[<< /Type /Font /Subtype /CIDFontType2 /BaseFont /MS-Gothic /FontDescriptor << /Type /FontDescriptor /FontName /MS-Gothic /Flags 4 "
                + "/FontBBox [0 -141 1000 859] /ItalicAngle 0 /Ascent 859 /Descent -141 /CapHeight 709 /StemV 80 >> >>] >>");

            var font = new PDFFont(doc.FontCatalog, doc, doc.Pages[0], dict, "F1", true);

            Assert.Equal(FontLanguageEnu.Japanese, font.GetFontLanguage());
        }

        [Fact]
        public void ANonEmbeddedFontThatMatchesNoInstalledFontDrawsWithTheFallback()
        {
            // No name or metrics to match: the font falls to the multiple master substitute, which
            // is not embedded here, and the catalog puts Helvetica in its place.
            Page page = OpenPage("BT /F1 24 Tf 10 40 Td (Hello) Tj ET", "/F1 5 0 R",
                "<< /Type /Font /Subtype /TrueType /BaseFont /Qwxyz /Encoding /WinAnsiEncoding /FontDescriptor 6 0 R >>",
                "<< /Type /FontDescriptor /FontName /Qwxyz /Flags 32 /FontBBox [0 0 0 0] /ItalicAngle 0 /Ascent 0 /Descent 0 /CapHeight 0 /StemV 80 >>").Pages[0];

            Assert.True(DarkPixels(Draw(page), new Rectangle(0, 35, 200, 30)) > 100);
            Assert.Contains("Hello", PageText(page));
        }
    }
}
