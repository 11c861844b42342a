// Replacement for Aspose.Words' page layout and its layout model (LayoutCollector, LayoutEnumerator): the
// document's text laid out as plain pages, line by line, in a fixed-pitch font at each run's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aspose.Words.Layout
{
    /// <summary>A laid-out line of a paragraph; Span stands for the paragraph's mark at its end.</summary>
    internal class LayoutLine
    {
        public PlainLine Line;
        public Paragraph Paragraph;
        public int Index;
    }

    internal class LayoutSpan
    {
        public LayoutLine Parent;
    }

    internal class PlainPageLayout
    {
        public readonly List<PageSize> Pages = new List<PageSize>();
        public readonly List<LayoutLine> Lines = new List<LayoutLine>();
        public readonly Dictionary<Paragraph, LayoutSpan> Spans = new Dictionary<Paragraph, LayoutSpan>();
        public readonly Dictionary<Section, Tuple<int, int>> SectionPages = new Dictionary<Section, Tuple<int, int>>();

        public PlainPageLayout(Document doc)
        {
            double y = 0;
            PageSetup setup = null;
            foreach (Section section in doc.Sections)
            {
                setup = section.PageSetup;
                bool newPage = Pages.Count == 0 || setup.SectionStart != SectionStart.Continuous && setup.SectionStart != SectionStart.NewColumn;
                if (newPage)
                {
                    StartPage(setup, ref y);
                    if (setup.SectionStart == SectionStart.OddPage && Pages.Count % 2 == 0
                        || setup.SectionStart == SectionStart.EvenPage && Pages.Count % 2 == 1)
                        StartPage(setup, ref y);
                }
                int first = Pages.Count - 1;
                double width = setup.PageWidth - setup.LeftMargin - setup.RightMargin - setup.Gutter;
                double left = setup.RtlGutter ? setup.LeftMargin : setup.LeftMargin + setup.Gutter;
                foreach (Paragraph paragraph in section.Body.Paragraphs)
                {
                    if (paragraph.ParagraphFormat.PageBreakBefore && y > setup.TopMargin)
                        StartPage(setup, ref y);
                    y += paragraph.ParagraphFormat.SpaceBefore;
                    double size = paragraph.Children.OfType<Run>().Select(r => r.Font.Size).DefaultIfEmpty(paragraph.ParagraphFormat.Style.Font.Size).Max();
                    int scaling = paragraph.Children.OfType<Run>().Select(r => r.Font.Scaling).DefaultIfEmpty(100).Max();
                    string[] pieces = LayoutText(paragraph).Split('\f');
                    LayoutLine last = null;
                    for (int piece = 0; piece < pieces.Length; piece++)
                    {
                        if (piece > 0)
                            StartPage(setup, ref y);
                        foreach (string text in PlainPageWriter.Wrap(pieces[piece], PlainPageWriter.CharsPerLine(width, size, scaling)))
                        {
                            double height = size * PlainPageWriter.LineHeightEm;
                            if (y + height > setup.PageHeight - setup.BottomMargin && y > setup.TopMargin)
                                StartPage(setup, ref y);
                            last = new LayoutLine
                            {
                                Line = new PlainLine { Page = Pages.Count - 1, Top = y, Left = left, FontSize = size, Text = text },
                                Paragraph = paragraph,
                                Index = Lines.Count
                            };
                            Lines.Add(last);
                            y += height;
                        }
                    }
                    y += paragraph.ParagraphFormat.SpaceAfter;
                    Spans[paragraph] = new LayoutSpan { Parent = last };
                }
                SectionPages[section] = Tuple.Create(first, Pages.Count - 1);
            }
            if (Pages.Count == 0)
                StartPage(setup ?? new PageSetup(), ref y);
        }

        private void StartPage(PageSetup setup, ref double y)
        {
            Pages.Add(new PageSize(setup.PageWidth, setup.PageHeight));
            y = setup.TopMargin;
        }

        public void WritePdf(Stream stream, Saving.PdfSaveOptions options)
        {
            PlainPageWriter.Write(stream, Pages, Lines.Select(l => l.Line), options.PageIndex, options.PageCount, Outline(options.OutlineOptions));
        }

        /// <summary>
        /// The text a paragraph shows: its list label, its runs and special characters, and of each field its
        /// result (a MACROBUTTON without one shows its display text), not its code; shapes, comments and
        /// bookmarks show nothing here.
        /// </summary>
        internal static string LayoutText(Paragraph paragraph)
        {
            var text = new System.Text.StringBuilder();
            Lists.ListLevel level = paragraph.ListFormat.ListLevel;
            if (level != null && !string.IsNullOrEmpty(level.NumberFormat))
            {
                text.Append(paragraph.ListLabel.LabelString);
                text.Append(level.TrailingCharacter == Lists.ListTrailingCharacter.Tab ? "\t" : level.TrailingCharacter == Lists.ListTrailingCharacter.Space ? " " : string.Empty);
            }
            // One entry for each open field: true while its code is being read.
            var fields = new Stack<bool>();
            var macroButtons = new Stack<Fields.FieldMacroButton>();
            foreach (Node node in paragraph.Children)
            {
                switch (node)
                {
                    case Fields.FieldStart start:
                        fields.Push(true);
                        macroButtons.Push(start.FieldType == Fields.FieldType.FieldMacroButton ? (Fields.FieldMacroButton)start.GetField() : null);
                        break;
                    case Fields.FieldSeparator _:
                        if (fields.Count > 0)
                        {
                            fields.Pop();
                            fields.Push(false);
                            macroButtons.Pop();
                            macroButtons.Push(null);
                        }
                        break;
                    case Fields.FieldEnd _:
                        if (fields.Count > 0)
                        {
                            fields.Pop();
                            Fields.FieldMacroButton button = macroButtons.Pop();
                            if (button != null && !fields.Contains(true))
                                text.Append(button.DisplayText);
                        }
                        break;
                    case Fields.FormField formField:
                        if (!fields.Contains(true))
                            text.Append(formField.GetText());
                        break;
                    case Run _:
                    case SpecialChar _:
                        if (!fields.Contains(true))
                            text.Append(node.GetText());
                        break;
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The outline the options ask for, in document order: headings down to HeadingsOutlineLevels at their
        /// own level, bookmarks at their named level or, for those not starting with "_", at
        /// DefaultBookmarksOutlineLevel (level 0 leaves an entry out); entries down to ExpandedOutlineLevels open.
        /// </summary>
        private List<OutlineEntry> Outline(Saving.OutlineOptions options)
        {
            var outline = new List<OutlineEntry>();
            // An entry goes to the paragraph's first line with text (after any page break it starts with).
            foreach (LayoutLine line in Lines.GroupBy(l => l.Paragraph).Select(g => g.FirstOrDefault(l => l.Line.Text.Trim().Length > 0) ?? g.First()))
            {
                Paragraph paragraph = line.Paragraph;
                if (paragraph.ParagraphFormat.OutlineLevel != OutlineLevel.BodyText)
                {
                    int headingLevel = (int)paragraph.ParagraphFormat.OutlineLevel + 1;
                    if (headingLevel <= options.HeadingsOutlineLevels)
                        outline.Add(Entry(LayoutText(paragraph).Trim(), line, headingLevel, options));
                }
                foreach (BookmarkStart bookmark in paragraph.Children.OfType<BookmarkStart>())
                {
                    if (!options.BookmarksOutlineLevels.TryGetLevel(bookmark.Name, out int level))
                        level = bookmark.Name.StartsWith("_") ? 0 : options.DefaultBookmarksOutlineLevel;
                    if (level > 0)
                        outline.Add(Entry(bookmark.Name, line, level, options));
                }
            }
            return outline;
        }

        private static OutlineEntry Entry(string title, LayoutLine line, int level, Saving.OutlineOptions options)
        {
            return new OutlineEntry { Title = title, Page = line.Line.Page, Top = line.Line.Top, Level = level, Open = level <= options.ExpandedOutlineLevels };
        }

        /// <summary>The zero-based first and last pages of a node's lines.</summary>
        public Tuple<int, int> PagesOf(Node node)
        {
            if (node is Section section && SectionPages.TryGetValue(section, out var pages))
                return pages;
            var lines = Lines.Where(l => IsWithin(l.Paragraph, node)).ToList();
            if (lines.Count == 0)
                throw new ArgumentException("The node has no layout.");
            return Tuple.Create(lines.First().Line.Page, lines.Last().Line.Page);
        }

        private static bool IsWithin(Node inner, Node outer)
        {
            for (Node n = inner; n != null; n = n.ParentNode)
            {
                if (n == outer)
                    return true;
            }
            return outer.ParentNode == inner;
        }
    }

    /// <summary>Maps the document's nodes to their layout: entities and one-based page indices.</summary>
    public class LayoutCollector
    {
        private readonly Document _doc;

        public LayoutCollector(Document doc)
        {
            _doc = doc;
        }

        public Document Document => _doc;

        /// <summary>The paragraph mark's span of a paragraph (or of the paragraph a node is in); null for other nodes.</summary>
        public object GetEntity(Node node)
        {
            Paragraph paragraph = node as Paragraph ?? node.ParentNode as Paragraph;
            if (paragraph != null && _doc.Layout.Spans.TryGetValue(paragraph, out var span))
                return span;
            return null;
        }

        public int GetStartPageIndex(Node node)
        {
            return _doc.Layout.PagesOf(node).Item1 + 1;
        }

        public int GetEndPageIndex(Node node)
        {
            return _doc.Layout.PagesOf(node).Item2 + 1;
        }

        public int GetNumPagesSpanned(Node node)
        {
            var pages = _doc.Layout.PagesOf(node);
            return pages.Item2 - pages.Item1;
        }
    }

    /// <summary>Walks the layout: from a span to its line, and from line to line in reading order.</summary>
    public class LayoutEnumerator
    {
        private readonly Document _doc;

        public LayoutEnumerator(Document doc)
        {
            _doc = doc;
        }

        public object Current { get; set; }

        /// <summary>One-based page of the current entity.</summary>
        public int PageIndex
        {
            get
            {
                LayoutLine line = Current as LayoutLine ?? (Current as LayoutSpan)?.Parent;
                return line == null ? 0 : line.Line.Page + 1;
            }
        }

        public bool MoveParent()
        {
            if (Current is LayoutSpan span && span.Parent != null)
            {
                Current = span.Parent;
                return true;
            }
            return false;
        }

        public bool MovePreviousLogical()
        {
            if (Current is LayoutLine line && line.Index > 0)
            {
                Current = _doc.Layout.Lines[line.Index - 1];
                return true;
            }
            return false;
        }

        public bool MoveNextLogical()
        {
            if (Current is LayoutLine line && line.Index + 1 < _doc.Layout.Lines.Count)
            {
                Current = _doc.Layout.Lines[line.Index + 1];
                return true;
            }
            return false;
        }
    }
}
