// Replacement for Aspose.Words' .docx reader: builds the document's sections, paragraphs and runs from the
// WordprocessingML body with DocumentFormat.OpenXml.
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal static class WordprocessingLoader
    {
        /// <summary>Twentieths of a point in WordprocessingML.</summary>
        private const double TwipsPerPoint = 20.0;

        public static void Load(Document doc, Stream stream)
        {
            using (var package = WordprocessingDocument.Open(stream, false))
            {
                W.Body body = package.MainDocumentPart?.Document?.Body;
                var section = new Section();
                doc.AppendChild(section);
                if (body == null)
                    return;
                foreach (var element in body.ChildElements)
                {
                    if (element is W.Paragraph p)
                    {
                        section.Body.AppendChild(ReadParagraph(p));
                        W.SectionProperties props = p.ParagraphProperties?.SectionProperties;
                        if (props != null)
                        {
                            ApplySectionProperties(section.PageSetup, props);
                            section = new Section();
                            doc.AppendChild(section);
                        }
                    }
                    else if (element is W.Table table)
                    {
                        // A table is laid out row by row, its cells' text separated by tabs.
                        foreach (var row in table.Elements<W.TableRow>())
                        {
                            var paragraph = new Paragraph();
                            paragraph.AppendChild(new Run(string.Join("\t", row.Elements<W.TableCell>().Select(c => c.InnerText))));
                            section.Body.AppendChild(paragraph);
                        }
                    }
                    else if (element is W.SectionProperties last)
                    {
                        ApplySectionProperties(section.PageSetup, last);
                    }
                }
            }
        }

        private static Paragraph ReadParagraph(W.Paragraph p)
        {
            var paragraph = new Paragraph();
            string style = p.ParagraphProperties?.ParagraphStyleId?.Val?.Value;
            if (style != null)
                paragraph.ParagraphFormat.Style.Name = style;
            W.SpacingBetweenLines spacing = p.ParagraphProperties?.SpacingBetweenLines;
            if (spacing?.Before?.Value != null && double.TryParse(spacing.Before.Value, out double before))
                paragraph.ParagraphFormat.SpaceBefore = before / TwipsPerPoint;
            if (spacing?.After?.Value != null && double.TryParse(spacing.After.Value, out double after))
                paragraph.ParagraphFormat.SpaceAfter = after / TwipsPerPoint;
            paragraph.ParagraphFormat.PageBreakBefore = p.ParagraphProperties?.PageBreakBefore != null;
            paragraph.ParagraphBreakFont.Hidden = p.ParagraphProperties?.ParagraphMarkRunProperties?.GetFirstChild<W.Vanish>() != null;
            foreach (var child in p.Descendants())
            {
                W.RunProperties props = (child.Parent as W.Run)?.RunProperties;
                if (child is W.BookmarkStart bookmark && bookmark.Name?.Value != null)
                {
                    paragraph.AppendChild(new BookmarkStart(bookmark.Name.Value));
                }
                else if (child is W.Text text && child.Parent is W.Run)
                {
                    var run = new Run(text.Text);
                    if (props?.FontSize?.Val?.Value != null && double.TryParse(props.FontSize.Val.Value, out double halfPoints))
                        run.Font.Size = halfPoints / 2;
                    run.Font.Bold = props?.Bold != null;
                    run.Font.Italic = props?.Italic != null;
                    run.Font.Hidden = props?.Vanish != null;
                    paragraph.AppendChild(run);
                }
                else if (child is W.TabChar && child.Parent is W.Run)
                {
                    paragraph.AppendChild(new SpecialChar('\t'));
                }
                else if (child is W.Break br)
                {
                    paragraph.AppendChild(new SpecialChar(br.Type?.Value == W.BreakValues.Page ? '\f' : '\v'));
                }
            }
            return paragraph;
        }

        private static void ApplySectionProperties(PageSetup setup, W.SectionProperties props)
        {
            W.PageSize size = props.GetFirstChild<W.PageSize>();
            if (size?.Width?.Value != null)
                setup.PageWidth = size.Width.Value / TwipsPerPoint;
            if (size?.Height?.Value != null)
                setup.PageHeight = size.Height.Value / TwipsPerPoint;
            W.PageMargin margin = props.GetFirstChild<W.PageMargin>();
            if (margin != null)
            {
                if (margin.Left?.Value != null) setup.LeftMargin = margin.Left.Value / TwipsPerPoint;
                if (margin.Right?.Value != null) setup.RightMargin = margin.Right.Value / TwipsPerPoint;
                if (margin.Top?.Value != null) setup.TopMargin = margin.Top.Value / TwipsPerPoint;
                if (margin.Bottom?.Value != null) setup.BottomMargin = margin.Bottom.Value / TwipsPerPoint;
            }
            W.SectionType type = props.GetFirstChild<W.SectionType>();
            if (type?.Val?.Value != null)
            {
                var value = type.Val.Value;
                if (value == W.SectionMarkValues.Continuous) setup.SectionStart = SectionStart.Continuous;
                else if (value == W.SectionMarkValues.NextColumn) setup.SectionStart = SectionStart.NewColumn;
                else if (value == W.SectionMarkValues.EvenPage) setup.SectionStart = SectionStart.EvenPage;
                else if (value == W.SectionMarkValues.OddPage) setup.SectionStart = SectionStart.OddPage;
            }
            W.PageNumberType numbering = props.GetFirstChild<W.PageNumberType>();
            if (numbering?.Start?.Value != null)
            {
                setup.RestartPageNumbering = true;
                setup.PageStartingNumber = numbering.Start.Value;
            }
        }
    }
}
