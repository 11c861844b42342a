// Replacement for Aspose.Words' .docx reader: builds the document's sections, headers and footers, paragraphs,
// runs, fields (complex, simple and hyperlinks, which are read as HYPERLINK fields), bookmarks, shapes,
// comments, tracked insertions and deletions and lists from the WordprocessingML with DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal class WordprocessingLoader
    {
        /// <summary>Twentieths of a point in WordprocessingML.</summary>
        private const double TwipsPerPoint = 20.0;

        /// <summary>English metric units in a point (drawing sizes).</summary>
        private const double EmusPerPoint = 12700.0;

        /// <summary>The start of a compound file, which is how an encrypted .docx is stored.</summary>
        private static readonly byte[] CompoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        private readonly Document _doc;
        private readonly Dictionary<string, OutlineLevel> _styleOutlineLevels = new Dictionary<string, OutlineLevel>();
        private readonly Dictionary<int, Lists.List> _lists = new Dictionary<int, Lists.List>();
        private readonly Dictionary<string, W.Comment> _comments = new Dictionary<string, W.Comment>();
        private readonly Dictionary<string, string> _bookmarkNames = new Dictionary<string, string>();

        private WordprocessingLoader(Document doc)
        {
            _doc = doc;
        }

        public static void Load(Document doc, Stream stream, Loading.LoadOptions options)
        {
            var content = new MemoryStream();
            stream.CopyTo(content);
            byte[] head = new byte[CompoundFileSignature.Length];
            content.Position = 0;
            content.Read(head, 0, head.Length);
            if (head.SequenceEqual(CompoundFileSignature))
            {
                if (string.IsNullOrEmpty(options?.Password))
                    throw new IncorrectPasswordException("The document is encrypted; it opens with its password.");
                throw new NotSupportedException("Encrypted documents are not decrypted here.");
            }
            content.Position = 0;
            using (var package = WordprocessingDocument.Open(content, false))
                new WordprocessingLoader(doc).Read(package.MainDocumentPart);
        }

        private void Read(MainDocumentPart main)
        {
            ReadStyles(main?.StyleDefinitionsPart?.Styles);
            ReadNumbering(main?.NumberingDefinitionsPart?.Numbering);
            foreach (W.Comment comment in main?.WordprocessingCommentsPart?.Comments?.Elements<W.Comment>() ?? Enumerable.Empty<W.Comment>())
            {
                if (comment.Id?.Value != null)
                    _comments[comment.Id.Value] = comment;
            }

            W.Body body = main?.Document?.Body;
            var section = new Section();
            _doc.AppendChild(section);
            if (body == null)
                return;
            foreach (var element in body.ChildElements)
            {
                if (element is W.Paragraph p)
                {
                    section.Body.AppendChild(ReadParagraph(p, main));
                    W.SectionProperties props = p.ParagraphProperties?.SectionProperties;
                    if (props != null)
                    {
                        ApplySectionProperties(section, props, main);
                        section = new Section();
                        _doc.AppendChild(section);
                    }
                }
                else if (element is W.Table table)
                {
                    ReadTable(table, section.Body, main);
                }
                else if (element is W.SectionProperties last)
                {
                    ApplySectionProperties(section, last, main);
                }
            }
        }

        /// <summary>A table is laid out row by row, its cells' text separated by tabs.</summary>
        private void ReadTable(W.Table table, CompositeNode parent, OpenXmlPart part)
        {
            foreach (var row in table.Elements<W.TableRow>())
            {
                var paragraph = new Paragraph();
                bool first = true;
                foreach (var cell in row.Elements<W.TableCell>())
                {
                    if (!first)
                        paragraph.AppendChild(new SpecialChar('\t'));
                    first = false;
                    bool firstInCell = true;
                    foreach (W.Paragraph p in cell.Elements<W.Paragraph>())
                    {
                        if (!firstInCell)
                            paragraph.AppendChild(new Run(" "));
                        firstInCell = false;
                        ReadContent(p, paragraph, part, false, false);
                    }
                }
                parent.AppendChild(paragraph);
            }
        }

        private void ReadStyles(W.Styles styles)
        {
            if (styles == null)
                return;
            var basedOn = new Dictionary<string, string>();
            var own = new Dictionary<string, OutlineLevel>();
            foreach (W.Style style in styles.Elements<W.Style>())
            {
                string id = style.StyleId?.Value;
                if (id == null)
                    continue;
                basedOn[id] = style.BasedOn?.Val?.Value;
                int? level = style.StyleParagraphProperties?.OutlineLevel?.Val?.Value;
                if (level == null)
                    level = HeadingNumber(style.StyleName?.Val?.Value) - 1;
                if (level >= 0 && level < 9)
                    own[id] = (OutlineLevel)level.Value;
            }
            foreach (string id in basedOn.Keys)
            {
                for (string s = id; s != null && basedOn.ContainsKey(s); s = basedOn[s])
                {
                    if (own.TryGetValue(s, out var level))
                    {
                        _styleOutlineLevels[id] = level;
                        break;
                    }
                }
            }
        }

        /// <summary>N of a style named "heading N" (or "HeadingN"); 0 for other names.</summary>
        private static int HeadingNumber(string name)
        {
            if (name == null)
                return 0;
            string rest = name.Replace(" ", string.Empty);
            if (!rest.StartsWith("heading", StringComparison.OrdinalIgnoreCase))
                return 0;
            return int.TryParse(rest.Substring("heading".Length), out int number) && number >= 1 && number <= 9 ? number : 0;
        }

        private void ReadNumbering(W.Numbering numbering)
        {
            if (numbering == null)
                return;
            var abstracts = numbering.Elements<W.AbstractNum>().Where(a => a.AbstractNumberId?.Value != null)
                .GroupBy(a => a.AbstractNumberId.Value).ToDictionary(g => g.Key, g => g.First());
            foreach (W.NumberingInstance num in numbering.Elements<W.NumberingInstance>())
            {
                int? id = num.NumberID?.Value;
                int? abstractId = num.AbstractNumId?.Val?.Value;
                if (id == null || abstractId == null || !abstracts.TryGetValue(abstractId.Value, out var definition))
                    continue;
                var list = new Lists.List(id.Value);
                foreach (W.Level lvl in definition.Elements<W.Level>().OrderBy(l => l.LevelIndex?.Value ?? 0))
                    list.ListLevels.Add(ReadLevel(lvl));
                _lists[id.Value] = list;
                _doc.Lists.Add(list);
            }
        }

        private static Lists.ListLevel ReadLevel(W.Level lvl)
        {
            var level = new Lists.ListLevel();
            if (lvl.StartNumberingValue?.Val?.Value != null)
                level.StartAt = lvl.StartNumberingValue.Val.Value;
            var format = lvl.NumberingFormat?.Val;
            if (format != null && format.HasValue)
            {
                var value = format.Value;
                if (value == W.NumberFormatValues.Bullet) level.NumberStyle = Lists.NumberStyle.Bullet;
                else if (value == W.NumberFormatValues.UpperRoman) level.NumberStyle = Lists.NumberStyle.UppercaseRoman;
                else if (value == W.NumberFormatValues.LowerRoman) level.NumberStyle = Lists.NumberStyle.LowercaseRoman;
                else if (value == W.NumberFormatValues.UpperLetter) level.NumberStyle = Lists.NumberStyle.UppercaseLetter;
                else if (value == W.NumberFormatValues.LowerLetter) level.NumberStyle = Lists.NumberStyle.LowercaseLetter;
                else if (value == W.NumberFormatValues.None) level.NumberStyle = Lists.NumberStyle.None;
            }
            // "%1.%2." becomes "\u0000.\u0001.": each %N stands for the number of level N.
            string text = lvl.LevelText?.Val?.Value ?? string.Empty;
            var numberFormat = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '%' && i + 1 < text.Length && text[i + 1] >= '1' && text[i + 1] <= '9')
                    numberFormat.Append((char)(text[++i] - '1'));
                else
                    numberFormat.Append(text[i]);
            }
            level.NumberFormat = numberFormat.ToString();
            var suffix = lvl.LevelSuffix?.Val;
            if (suffix != null && suffix.HasValue)
            {
                if (suffix.Value == W.LevelSuffixValues.Space) level.TrailingCharacter = Lists.ListTrailingCharacter.Space;
                else if (suffix.Value == W.LevelSuffixValues.Nothing) level.TrailingCharacter = Lists.ListTrailingCharacter.Nothing;
            }
            W.Indentation indentation = lvl.PreviousParagraphProperties?.Indentation;
            double left = Twips(indentation?.Left?.Value ?? indentation?.Start?.Value);
            double hanging = Twips(indentation?.Hanging?.Value);
            level.NumberPosition = left - hanging;
            return level;
        }

        private static double Twips(string value)
        {
            return value != null && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double twips) ? twips / TwipsPerPoint : 0;
        }

        private Paragraph ReadParagraph(W.Paragraph p, OpenXmlPart part)
        {
            var paragraph = new Paragraph();
            W.ParagraphProperties properties = p.ParagraphProperties;
            string style = properties?.ParagraphStyleId?.Val?.Value;
            if (style != null)
                paragraph.ParagraphFormat.Style.Name = style;
            W.SpacingBetweenLines spacing = properties?.SpacingBetweenLines;
            if (spacing?.Before?.Value != null)
                paragraph.ParagraphFormat.SpaceBefore = Twips(spacing.Before.Value);
            if (spacing?.After?.Value != null)
                paragraph.ParagraphFormat.SpaceAfter = Twips(spacing.After.Value);
            paragraph.ParagraphFormat.PageBreakBefore = properties?.PageBreakBefore != null;
            paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = properties?.ContextualSpacing != null;
            int? outline = properties?.OutlineLevel?.Val?.Value;
            if (outline >= 0 && outline < 9)
                paragraph.ParagraphFormat.OutlineLevel = (OutlineLevel)outline.Value;
            else if (style != null && _styleOutlineLevels.TryGetValue(style, out var styleLevel))
                paragraph.ParagraphFormat.OutlineLevel = styleLevel;
            else if (style != null && HeadingNumber(style) > 0)
                paragraph.ParagraphFormat.OutlineLevel = (OutlineLevel)(HeadingNumber(style) - 1);
            paragraph.ParagraphBreakFont.Hidden = properties?.ParagraphMarkRunProperties?.GetFirstChild<W.Vanish>() != null;
            W.NumberingProperties numbering = properties?.NumberingProperties;
            int? numId = numbering?.NumberingId?.Val?.Value;
            if (numId != null && _lists.TryGetValue(numId.Value, out var list))
            {
                paragraph.ListFormat.List = list;
                paragraph.ListFormat.ListLevelNumber = numbering.NumberingLevelReference?.Val?.Value ?? 0;
            }
            ReadContent(p, paragraph, part, false, false);
            return paragraph;
        }

        /// <summary>Reads the runs of a paragraph or of an element inside it into the paragraph.</summary>
        private void ReadContent(OpenXmlElement container, Paragraph paragraph, OpenXmlPart part, bool inserted, bool deleted)
        {
            foreach (OpenXmlElement child in container.ChildElements)
            {
                switch (child)
                {
                    case W.Run run:
                        ReadRun(run, paragraph, part, inserted, deleted);
                        break;
                    case W.Hyperlink hyperlink:
                        string target = hyperlink.Anchor?.Value != null
                            ? "\\l \"" + hyperlink.Anchor.Value + "\""
                            : "\"" + (part?.HyperlinkRelationships.FirstOrDefault(r => r.Id == hyperlink.Id?.Value)?.Uri?.OriginalString ?? string.Empty) + "\"";
                        AppendField(paragraph, " HYPERLINK " + target + " ", () => ReadContent(hyperlink, paragraph, part, inserted, deleted));
                        break;
                    case W.SimpleField field:
                        AppendField(paragraph, field.Instruction?.Value ?? string.Empty, () => ReadContent(field, paragraph, part, inserted, deleted));
                        break;
                    case W.InsertedRun insertedRun:
                        ReadContent(insertedRun, paragraph, part, true, deleted);
                        break;
                    case W.DeletedRun deletedRun:
                        ReadContent(deletedRun, paragraph, part, inserted, true);
                        break;
                    case W.BookmarkStart bookmarkStart when bookmarkStart.Name?.Value != null:
                        _bookmarkNames[bookmarkStart.Id?.Value ?? string.Empty] = bookmarkStart.Name.Value;
                        paragraph.AppendChild(new BookmarkStart(bookmarkStart.Name.Value));
                        break;
                    case W.BookmarkEnd bookmarkEnd when bookmarkEnd.Id?.Value != null && _bookmarkNames.ContainsKey(bookmarkEnd.Id.Value):
                        paragraph.AppendChild(new BookmarkEnd(_bookmarkNames[bookmarkEnd.Id.Value]));
                        break;
                    case W.SdtRun sdt:
                        if (sdt.SdtContentRun != null)
                            ReadContent(sdt.SdtContentRun, paragraph, part, inserted, deleted);
                        break;
                    case W.CustomXmlRun _:
                        ReadContent(child, paragraph, part, inserted, deleted);
                        break;
                }
            }
        }

        private static void AppendField(Paragraph paragraph, string code, Action readResult)
        {
            paragraph.AppendChild(new FieldStart());
            paragraph.AppendChild(new Run(code));
            paragraph.AppendChild(new FieldSeparator());
            readResult();
            paragraph.AppendChild(new FieldEnd());
        }

        private void ReadRun(W.Run r, Paragraph paragraph, OpenXmlPart part, bool inserted, bool deleted)
        {
            W.RunProperties props = r.RunProperties;
            foreach (OpenXmlElement child in r.ChildElements)
            {
                switch (child)
                {
                    case W.Text text:
                        paragraph.AppendChild(TextRun(text.Text, props, inserted, deleted));
                        break;
                    case W.DeletedText deletedText:
                        paragraph.AppendChild(TextRun(deletedText.Text, props, inserted, true));
                        break;
                    case W.FieldCode code:
                        paragraph.AppendChild(TextRun(code.Text, props, inserted, deleted));
                        break;
                    case W.FieldChar fieldChar when fieldChar.FieldCharType?.Value != null:
                        var type = fieldChar.FieldCharType.Value;
                        if (type == W.FieldCharValues.Begin) paragraph.AppendChild(new FieldStart());
                        else if (type == W.FieldCharValues.Separate) paragraph.AppendChild(new FieldSeparator());
                        else if (type == W.FieldCharValues.End) paragraph.AppendChild(new FieldEnd());
                        break;
                    case W.TabChar _:
                        paragraph.AppendChild(new SpecialChar('\t'));
                        break;
                    case W.CarriageReturn _:
                        paragraph.AppendChild(new SpecialChar('\v'));
                        break;
                    case W.Break br:
                        var breakType = br.Type?.Value;
                        char character = breakType == W.BreakValues.Page ? '\f' : breakType == W.BreakValues.Column ? '\u000e' : '\v';
                        paragraph.AppendChild(new SpecialChar(character));
                        break;
                    case W.Drawing drawing:
                        paragraph.AppendChild(ReadDrawing(drawing));
                        break;
                    case W.Picture picture:
                        paragraph.AppendChild(new Shape
                        {
                            ShapeType = picture.Descendants().Any(e => e.LocalName == "textbox") ? ShapeType.TextBox : ShapeType.Image,
                            HasImage = picture.Descendants().Any(e => e.LocalName == "imagedata")
                        });
                        break;
                    case W.CommentReference reference when reference.Id?.Value != null && _comments.ContainsKey(reference.Id.Value):
                        W.Comment source = _comments[reference.Id.Value];
                        var comment = new Comment { Author = source.Author?.Value };
                        foreach (W.Paragraph p in source.Elements<W.Paragraph>())
                            comment.AppendChild(ReadParagraph(p, part));
                        paragraph.AppendChild(comment);
                        break;
                }
            }
        }

        private static Run TextRun(string text, W.RunProperties props, bool inserted, bool deleted)
        {
            var run = new Run(text) { IsInsertRevision = inserted, IsDeleteRevision = deleted };
            if (props?.FontSize?.Val?.Value != null && double.TryParse(props.FontSize.Val.Value, out double halfPoints))
                run.Font.Size = halfPoints / 2;
            run.Font.Bold = props?.Bold != null;
            run.Font.Italic = props?.Italic != null;
            run.Font.Hidden = props?.Vanish != null;
            return run;
        }

        /// <summary>An inline or anchored drawing: its wrapping, vertical anchor, position and size.</summary>
        private static Shape ReadDrawing(W.Drawing drawing)
        {
            var shape = new Shape();
            bool hasPicture = drawing.Descendants().Any(e => e.LocalName == "pic");
            bool hasText = drawing.Descendants().Any(e => e.LocalName == "txbx");
            shape.ShapeType = hasText ? ShapeType.TextBox : hasPicture ? ShapeType.Image : ShapeType.NonPrimitive;
            shape.HasImage = drawing.Descendants().Any(e => e.LocalName == "blip");
            OpenXmlElement holder = drawing.ChildElements.FirstOrDefault(e => e.LocalName == "inline" || e.LocalName == "anchor");
            if (holder == null)
                return shape;
            OpenXmlElement extent = holder.ChildElements.FirstOrDefault(e => e.LocalName == "extent");
            if (extent != null)
            {
                shape.Width = Emus(extent, "cx");
                shape.Height = Emus(extent, "cy");
            }
            if (holder.LocalName == "inline")
                return shape;
            shape.WrapType = WrapType.None;
            foreach (OpenXmlElement child in holder.ChildElements)
            {
                switch (child.LocalName)
                {
                    case "wrapSquare": shape.WrapType = WrapType.Square; break;
                    case "wrapTight": shape.WrapType = WrapType.Tight; break;
                    case "wrapThrough": shape.WrapType = WrapType.Through; break;
                    case "wrapTopAndBottom": shape.WrapType = WrapType.TopBottom; break;
                    case "positionV":
                        string relative = child.GetAttributes().FirstOrDefault(a => a.LocalName == "relativeFrom").Value;
                        if (Enum.TryParse(relative, true, out RelativeVerticalPosition position))
                            shape.RelativeVerticalPosition = position;
                        OpenXmlElement offset = child.ChildElements.FirstOrDefault(e => e.LocalName == "posOffset");
                        if (offset != null && long.TryParse(offset.InnerText, out long top))
                            shape.Top = top / EmusPerPoint;
                        break;
                }
            }
            return shape;
        }

        private static double Emus(OpenXmlElement element, string attribute)
        {
            string value = element.GetAttributes().FirstOrDefault(a => a.LocalName == attribute).Value;
            return long.TryParse(value, out long emus) ? emus / EmusPerPoint : 0;
        }

        private void ApplySectionProperties(Section section, W.SectionProperties props, MainDocumentPart main)
        {
            PageSetup setup = section.PageSetup;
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
                if (margin.Gutter?.Value != null) setup.Gutter = margin.Gutter.Value / TwipsPerPoint;
            }
            setup.RtlGutter = props.GetFirstChild<W.GutterOnRight>() != null;
            W.Columns columns = props.GetFirstChild<W.Columns>();
            if (columns?.ColumnCount?.Value > 1)
                setup.TextColumns.Count = columns.ColumnCount.Value;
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
            foreach (W.HeaderReference reference in props.Elements<W.HeaderReference>())
            {
                if (reference.Id?.Value != null && main.TryGetPartById(reference.Id.Value, out OpenXmlPart part) && part is HeaderPart header)
                    ReadHeaderFooter(section, header.Header, header, HeaderFooterTypeOf(reference.Type?.Value, true));
            }
            foreach (W.FooterReference reference in props.Elements<W.FooterReference>())
            {
                if (reference.Id?.Value != null && main.TryGetPartById(reference.Id.Value, out OpenXmlPart part) && part is FooterPart footer)
                    ReadHeaderFooter(section, footer.Footer, footer, HeaderFooterTypeOf(reference.Type?.Value, false));
            }
        }

        private static HeaderFooterType HeaderFooterTypeOf(W.HeaderFooterValues? type, bool header)
        {
            if (type == W.HeaderFooterValues.First)
                return header ? HeaderFooterType.HeaderFirst : HeaderFooterType.FooterFirst;
            if (type == W.HeaderFooterValues.Even)
                return header ? HeaderFooterType.HeaderEven : HeaderFooterType.FooterEven;
            return header ? HeaderFooterType.HeaderPrimary : HeaderFooterType.FooterPrimary;
        }

        private void ReadHeaderFooter(Section section, OpenXmlElement root, OpenXmlPart part, HeaderFooterType type)
        {
            if (root == null)
                return;
            var headerFooter = new HeaderFooter(type);
            foreach (OpenXmlElement element in root.ChildElements)
            {
                if (element is W.Paragraph p)
                    headerFooter.AppendChild(ReadParagraph(p, part));
                else if (element is W.Table table)
                    ReadTable(table, headerFooter, part);
            }
            section.AppendChild(headerFooter);
        }
    }
}
