// Replacement for Aspose's PDF rendering of office documents: writes lines of text on pages with PdfSharpCore, in
// a fixed-pitch font whose character width is known, so that the plain layouts can wrap lines without measuring.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Aspose
{
    internal class PlainLine
    {
        public int Page;
        public double Top;
        public double Left;
        public double FontSize;
        public string Text;
    }

    internal static class PlainPageWriter
    {
        /// <summary>Advance of one character of the fixed-pitch font, in ems.</summary>
        public const double CharWidthEm = 0.6;

        public const double LineHeightEm = 1.2;

        public static string FontFamily =>
            Environment.OSVersion.Platform == PlatformID.Win32NT ? "Courier New" : "DejaVu Sans Mono";

        /// <summary>Characters of the given size that fit in the width (at least one).</summary>
        public static int CharsPerLine(double width, double fontSize, int scalingPercent = 100)
        {
            double charWidth = fontSize * CharWidthEm * Math.Max(1, scalingPercent) / 100.0;
            return Math.Max(1, (int)(width / charWidth));
        }

        /// <summary>Breaks text into lines of at most maxChars characters, at spaces where it can.</summary>
        public static List<string> Wrap(string text, int maxChars)
        {
            var lines = new List<string>();
            foreach (string hard in text.Replace("\r\n", "\n").Split('\n', '\v'))
            {
                string rest = hard.Replace("\t", "    ");
                if (rest.Length == 0)
                    lines.Add(string.Empty);
                while (rest.Length > 0)
                {
                    if (rest.Length <= maxChars)
                    {
                        lines.Add(rest);
                        break;
                    }
                    int cut = rest.LastIndexOf(' ', maxChars);
                    if (cut <= 0)
                        cut = maxChars;
                    lines.Add(rest.Substring(0, cut).TrimEnd());
                    rest = rest.Substring(cut).TrimStart();
                }
            }
            return lines;
        }

        /// <summary>Writes the pages (size in points) from firstPage on, count pages, with their lines.</summary>
        public static void Write(Stream stream, IList<XSize> pageSizes, IEnumerable<PlainLine> lines, int firstPage, int count)
        {
            var byPage = new Dictionary<int, List<PlainLine>>();
            foreach (PlainLine line in lines)
            {
                if (!byPage.TryGetValue(line.Page, out var list))
                    byPage[line.Page] = list = new List<PlainLine>();
                list.Add(line);
            }
            using (var pdf = new PdfDocument())
            {
                int last = (int)Math.Min(pageSizes.Count, (long)firstPage + count);
                for (int index = Math.Max(0, firstPage); index < last; index++)
                {
                    PdfPage page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(pageSizes[index].Width);
                    page.Height = XUnit.FromPoint(pageSizes[index].Height);
                    if (!byPage.TryGetValue(index, out var pageLines))
                        continue;
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        foreach (PlainLine line in pageLines)
                        {
                            if (line.Text.Length == 0)
                                continue;
                            var font = new XFont(FontFamily, line.FontSize);
                            gfx.DrawString(line.Text, font, XBrushes.Black,
                                new XPoint(line.Left, line.Top + line.FontSize), XStringFormats.Default);
                        }
                    }
                }
                if (pdf.PageCount == 0)
                    pdf.AddPage();
                pdf.Save(stream, false);
            }
        }
    }
}
