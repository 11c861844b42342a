// Replacement for Aspose's PDF rendering of office documents: writes lines of text on pages as a PDF file in the
// standard fixed-pitch font Courier (one of the fonts every PDF reader has, so none is embedded), whose character
// width is known, so that the plain layouts can wrap lines without measuring.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;

namespace Aspose
{
    /// <summary>A page's width and height in points.</summary>
    internal struct PageSize
    {
        public PageSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }

    internal class PlainLine
    {
        public int Page;
        public double Top;
        public double Left;
        public double FontSize;
        public string Text;
    }

    /// <summary>An entry of the PDF's outline: its title, level (1 at the top) and the place on a page it goes to.</summary>
    internal class OutlineEntry
    {
        public string Title;
        public int Level;
        public int Page;
        public double Top;
        public bool Open;
    }

    internal static class PlainPageWriter
    {
        /// <summary>Advance of one character of the fixed-pitch font, in ems.</summary>
        public const double CharWidthEm = 0.6;

        public const double LineHeightEm = 1.2;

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
            foreach (string hard in text.Replace("\r\n", "\n").Split('\n', '\v', '\u000e'))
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
        public static void Write(Stream stream, IList<PageSize> pageSizes, IEnumerable<PlainLine> lines, int firstPage, int count, IList<OutlineEntry> outline = null)
        {
            var byPage = new Dictionary<int, List<PlainLine>>();
            foreach (PlainLine line in lines)
            {
                if (!byPage.TryGetValue(line.Page, out var list))
                    byPage[line.Page] = list = new List<PlainLine>();
                list.Add(line);
            }
            int last = (int)Math.Min(pageSizes.Count, (long)firstPage + count);
            var pages = new List<int>();
            for (int index = Math.Max(0, firstPage); index < last; index++)
                pages.Add(index);
            if (pages.Count == 0)
                pages.Add(-1);

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content for each page.
            var objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            var kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++)
                kids.Append(4 + 2 * i).Append(" 0 R ");
            objects.Add("<< /Type /Pages /Kids [" + kids.ToString().Trim() + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < pages.Count; i++)
            {
                PageSize size = pages[i] < 0 ? new PageSize(612, 792) : pageSizes[pages[i]];
                var content = new StringBuilder();
                if (pages[i] >= 0 && byPage.TryGetValue(pages[i], out var pageLines))
                {
                    foreach (PlainLine line in pageLines)
                    {
                        if (line.Text.Length == 0)
                            continue;
                        // PDF puts the origin at the bottom left; a line's baseline is one font size below its top.
                        content.Append("BT /F1 ").Append(Number(line.FontSize)).Append(" Tf ")
                            .Append(Number(line.Left)).Append(' ').Append(Number(size.Height - line.Top - line.FontSize))
                            .Append(" Td (").Append(Escape(line.Text)).Append(") Tj ET\n");
                    }
                }
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(size.Width) + " " + Number(size.Height)
                    + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                string text = content.ToString();
                objects.Add("<< /Length " + Latin1.GetByteCount(text) + " >>\nstream\n" + text + "endstream");
            }

            if (outline != null)
                WriteOutline(objects, outline, pages, pageSizes);

            var output = new MemoryStream();
            Action<string> put = t => { byte[] b = Latin1.GetBytes(t); output.Write(b, 0, b.Length); };
            put("%PDF-1.4\n");
            var offsets = new List<long>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(output.Position);
                put((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = output.Position;
            var table = new StringBuilder();
            table.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            table.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n")
                .Append(xref.ToString(CultureInfo.InvariantCulture)).Append("\n%%EOF\n");
            put(table.ToString());
            output.Position = 0;
            output.CopyTo(stream);
        }

        private class OutlineItem
        {
            public OutlineEntry Entry;
            public int Number;
            public OutlineItem Parent;
            public readonly List<OutlineItem> Kids = new List<OutlineItem>();

            /// <summary>The entries shown under an item: its kids and, of open kids, theirs.</summary>
            public int Visible()
            {
                int count = 0;
                foreach (OutlineItem kid in Kids)
                    count += 1 + (kid.Entry.Open ? kid.Visible() : 0);
                return count;
            }
        }

        /// <summary>Adds the outline of the entries on the written pages: its root and an item for each entry, nested by level.</summary>
        private static void WriteOutline(List<string> objects, IList<OutlineEntry> outline, List<int> pages, IList<PageSize> pageSizes)
        {
            var root = new OutlineItem { Entry = new OutlineEntry { Level = 0, Open = true }, Number = objects.Count + 1 };
            var open = new List<OutlineItem> { root };
            var items = new List<OutlineItem>();
            foreach (OutlineEntry entry in outline)
            {
                if (!pages.Contains(entry.Page))
                    continue;
                while (open[open.Count - 1].Entry.Level >= entry.Level)
                    open.RemoveAt(open.Count - 1);
                var item = new OutlineItem { Entry = entry, Parent = open[open.Count - 1], Number = root.Number + 1 + items.Count };
                item.Parent.Kids.Add(item);
                items.Add(item);
                open.Add(item);
            }
            if (items.Count == 0)
                return;
            objects[0] = "<< /Type /Catalog /Pages 2 0 R /Outlines " + root.Number + " 0 R /PageMode /UseOutlines >>";
            objects.Add("<< /Type /Outlines /First " + root.Kids[0].Number + " 0 R /Last " + root.Kids[root.Kids.Count - 1].Number
                + " 0 R /Count " + root.Visible() + " >>");
            foreach (OutlineItem item in items)
            {
                int index = item.Parent.Kids.IndexOf(item);
                int pageIndex = pages.IndexOf(item.Entry.Page);
                var text = new StringBuilder();
                text.Append("<< /Title (").Append(Escape(item.Entry.Title)).Append(") /Parent ").Append(item.Parent.Number).Append(" 0 R");
                if (index > 0)
                    text.Append(" /Prev ").Append(item.Parent.Kids[index - 1].Number).Append(" 0 R");
                if (index + 1 < item.Parent.Kids.Count)
                    text.Append(" /Next ").Append(item.Parent.Kids[index + 1].Number).Append(" 0 R");
                if (item.Kids.Count > 0)
                {
                    text.Append(" /First ").Append(item.Kids[0].Number).Append(" 0 R /Last ").Append(item.Kids[item.Kids.Count - 1].Number).Append(" 0 R");
                    text.Append(" /Count ").Append(item.Entry.Open ? item.Visible() : -item.Kids.Count);
                }
                text.Append(" /Dest [").Append(4 + 2 * pageIndex).Append(" 0 R /XYZ 0 ")
                    .Append(Number(pageSizes[item.Entry.Page].Height - item.Entry.Top)).Append(" 0] >>");
                objects.Add(text.ToString());
            }
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        private static string Number(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>A PDF string's text: backslash, parentheses escaped; what WinAnsi lacks becomes '?'.</summary>
        private static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (char c in text)
            {
                char ch = c <= '\u00FF' ? c : '?';
                if (ch == '\\' || ch == '(' || ch == ')')
                    escaped.Append('\\');
                escaped.Append(ch);
            }
            return escaped.ToString();
        }
    }
}
