// Replacement for Aspose.Words' Document, Section and PageSetup (only the members the callers use). A .docx is
// read with DocumentFormat.OpenXml (its paragraphs, runs, breaks and section properties); saving as PDF lays
// its text out as plain pages (PlainPageLayout) and writes them as PDF (PlainPageWriter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aspose.Words
{
    public enum SectionStart
    {
        Continuous,
        NewColumn,
        NewPage,
        EvenPage,
        OddPage
    }

    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2
    }

    /// <summary>Paper sizes (their numbers as the callers' paper lists give them); Custom keeps the width and height set.</summary>
    public enum PaperSize
    {
        A3,
        A4,
        A5,
        B4,
        B5,
        Executive,
        Folio,
        Ledger,
        Legal,
        Letter,
        EnvelopeDL,
        Quarto,
        Statement,
        Tabloid,
        Paper10x14,
        Paper11x17,
        Number10Envelope,
        Custom
    }

    public class TextColumnCollection
    {
        /// <summary>The number of text columns (the plain layout writes one).</summary>
        public int Count { get; internal set; } = 1;
    }

    public class PageSetup
    {
        /// <summary>Portrait width and height of each paper size, in points.</summary>
        private static readonly Dictionary<PaperSize, Tuple<double, double>> PaperPoints = new Dictionary<PaperSize, Tuple<double, double>>
        {
            { PaperSize.A3, Tuple.Create(841.9, 1190.55) },
            { PaperSize.A4, Tuple.Create(595.3, 841.9) },
            { PaperSize.A5, Tuple.Create(419.55, 595.3) },
            { PaperSize.B4, Tuple.Create(728.5, 1031.8) },
            { PaperSize.B5, Tuple.Create(515.9, 728.5) },
            { PaperSize.Executive, Tuple.Create(522.0, 756.0) },
            { PaperSize.Folio, Tuple.Create(612.0, 936.0) },
            { PaperSize.Ledger, Tuple.Create(1224.0, 792.0) },
            { PaperSize.Legal, Tuple.Create(612.0, 1008.0) },
            { PaperSize.Letter, Tuple.Create(612.0, 792.0) },
            { PaperSize.EnvelopeDL, Tuple.Create(311.8, 623.6) },
            { PaperSize.Quarto, Tuple.Create(609.45, 779.5) },
            { PaperSize.Statement, Tuple.Create(396.0, 612.0) },
            { PaperSize.Tabloid, Tuple.Create(792.0, 1224.0) },
            { PaperSize.Paper10x14, Tuple.Create(720.0, 1008.0) },
            { PaperSize.Paper11x17, Tuple.Create(792.0, 1224.0) },
            { PaperSize.Number10Envelope, Tuple.Create(297.0, 684.0) }
        };

        private PaperSize _paperSize = PaperSize.Letter;

        /// <summary>Setting a listed size sets the width and height (sides in the current orientation).</summary>
        public PaperSize PaperSize
        {
            get { return _paperSize; }
            set
            {
                _paperSize = value;
                if (!PaperPoints.TryGetValue(value, out var points))
                    return;
                bool landscape = Orientation == Orientation.Landscape;
                PageWidth = landscape ? points.Item2 : points.Item1;
                PageHeight = landscape ? points.Item1 : points.Item2;
            }
        }

        /// <summary>Landscape when the page is wider than high; changing it swaps width and height.</summary>
        public Orientation Orientation
        {
            get { return PageWidth > PageHeight ? Orientation.Landscape : Orientation.Portrait; }
            set
            {
                if (value == Orientation)
                    return;
                double width = PageWidth;
                PageWidth = PageHeight;
                PageHeight = width;
            }
        }

        public TextColumnCollection TextColumns { get; } = new TextColumnCollection();

        /// <summary>Binding space in points, beside the left margin (the right one when RtlGutter).</summary>
        public double Gutter { get; set; }

        public bool RtlGutter { get; set; }

        internal void CopyTo(PageSetup other)
        {
            other.SectionStart = SectionStart;
            other.RestartPageNumbering = RestartPageNumbering;
            other.PageStartingNumber = PageStartingNumber;
            other._paperSize = _paperSize;
            other.PageWidth = PageWidth;
            other.PageHeight = PageHeight;
            other.LeftMargin = LeftMargin;
            other.RightMargin = RightMargin;
            other.TopMargin = TopMargin;
            other.BottomMargin = BottomMargin;
            other.TextColumns.Count = TextColumns.Count;
            other.Gutter = Gutter;
            other.RtlGutter = RtlGutter;
        }

        public SectionStart SectionStart { get; set; } = SectionStart.NewPage;

        public bool RestartPageNumbering { get; set; }

        public int PageStartingNumber { get; set; } = 1;

        /// <summary>Page size and margins in points (US Letter, one inch margins unless the file says otherwise).</summary>
        public double PageWidth { get; set; } = 612;

        public double PageHeight { get; set; } = 792;

        public double LeftMargin { get; set; } = 72;

        public double RightMargin { get; set; } = 72;

        public double TopMargin { get; set; } = 72;

        public double BottomMargin { get; set; } = 72;
    }

    public class Section : CompositeNode
    {
        public Section()
        {
            AppendChild(new Body());
        }

        public override NodeType NodeType => NodeType.Section;

        public Body Body => Children.OfType<Body>().First();

        public PageSetup PageSetup { get; } = new PageSetup();

        public HeaderFooterCollection HeadersFooters => new HeaderFooterCollection(this);

        protected override Node CloneNode()
        {
            var copy = new Section();
            copy.Children.Clear();
            PageSetup.CopyTo(copy.PageSetup);
            return copy;
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptComposite(visitor.VisitSectionStart(this), () => AcceptChildren(visitor), () => visitor.VisitSectionEnd(this));
        }
    }

    public class SectionCollection : IEnumerable<Section>
    {
        private readonly Document _doc;

        internal SectionCollection(Document doc)
        {
            _doc = doc;
        }

        public int Count => _doc.Children.Count;

        public Section this[int index] => (Section)_doc.Children[index];

        public Section[] ToArray()
        {
            return _doc.Children.Cast<Section>().ToArray();
        }

        public IEnumerator<Section> GetEnumerator()
        {
            return _doc.Children.Cast<Section>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Document : CompositeNode
    {
        private Layout.PlainPageLayout _layout;

        /// <summary>An empty document of one section.</summary>
        public Document()
        {
            AppendChild(new Section());
        }

        public Document(string fileName) : this(fileName, null)
        {
        }

        public Document(string fileName, Loading.LoadOptions loadOptions)
        {
            using (var stream = File.OpenRead(fileName))
                WordprocessingLoader.Load(this, stream, loadOptions);
            OriginalFileName = fileName;
        }

        public Document(Stream stream)
        {
            WordprocessingLoader.Load(this, stream, null);
        }

        public override NodeType NodeType => NodeType.Document;

        public string OriginalFileName { get; }

        public SectionCollection Sections => new SectionCollection(this);

        public Section FirstSection => (Section)FirstChild;

        public Section LastSection => (Section)LastChild;

        /// <summary>The pages an extracted document keeps of its layout: the first and the count.</summary>
        private Tuple<int, int> _pageWindow;

        public int PageCount => _pageWindow?.Item2 ?? Layout.Pages.Count;

        public Fields.FieldOptions FieldOptions { get; private set; } = new Fields.FieldOptions();

        public Lists.ListCollection Lists { get; private set; } = new Lists.ListCollection();

        /// <summary>Keeps inserted text and drops deleted text of tracked revisions.</summary>
        public void AcceptAllRevisions()
        {
            foreach (Run run in GetChildNodes(NodeType.Run, true).Cast<Run>())
            {
                if (run.IsDeleteRevision)
                    run.Remove();
                run.IsInsertRevision = false;
            }
            _layout = null;
        }

        /// <summary>The nodes an XPath of node type names selects: "//Name" any descendant, "/Name" a child; "*" any node.</summary>
        public NodeCollection SelectNodes(string xpath)
        {
            IEnumerable<Node> current = new Node[] { this };
            int at = 0;
            while (at < xpath.Length)
            {
                bool deep = xpath.IndexOf("//", at, StringComparison.Ordinal) == at;
                at += deep ? 2 : xpath[at] == '/' ? 1 : 0;
                int next = xpath.IndexOf('/', at);
                string name = next < 0 ? xpath.Substring(at) : xpath.Substring(at, next - at);
                at = next < 0 ? xpath.Length : next;
                current = current.OfType<CompositeNode>()
                    .SelectMany(c => deep ? Range.Descendants(c).Skip(1) : c.Children)
                    .Where(n => name == "*" || n.NodeType.ToString() == name)
                    .Distinct()
                    .ToList();
            }
            return new NodeCollection(current);
        }

        /// <summary>A copy of the document that keeps pages index to index + count - 1 (zero-based) of its layout.</summary>
        public Document ExtractPages(int index, int count)
        {
            int first = (_pageWindow?.Item1 ?? 0) + index;
            if (index < 0 || count < 1 || index + count > PageCount)
                throw new ArgumentOutOfRangeException(nameof(index));
            var copy = (Document)Clone(true);
            copy._pageWindow = Tuple.Create(first, count);
            return copy;
        }

        /// <summary>The plain page layout, made on first use and again after UpdatePageLayout.</summary>
        internal Layout.PlainPageLayout Layout => _layout ?? (_layout = new Layout.PlainPageLayout(this));

        public void UpdatePageLayout()
        {
            _layout = null;
        }

        public Properties.BuiltInDocumentProperties BuiltInDocumentProperties { get; } = new Properties.BuiltInDocumentProperties();

        /// <summary>Counts the words, characters and paragraphs into BuiltInDocumentProperties.</summary>
        public void UpdateWordCount()
        {
            string text = GetText();
            BuiltInDocumentProperties.Words = text.Split(new[] { ' ', '\t', '\r', '\n', '\v', '\f' }, StringSplitOptions.RemoveEmptyEntries).Length;
            BuiltInDocumentProperties.Characters = text.Count(c => !char.IsControl(c) && c != ' ');
            BuiltInDocumentProperties.Paragraphs = text.Count(c => c == '\r');
        }

        protected override Node CloneNode()
        {
            var copy = new Document();
            copy.Children.Clear();
            copy.FieldOptions = FieldOptions;
            copy.Lists = Lists;
            return copy;
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptComposite(visitor.VisitDocumentStart(this), () => AcceptChildren(visitor), () => visitor.VisitDocumentEnd(this));
        }

        /// <summary>Saves as PDF (the plain page layout) or, for a .docx name, copies the file it was read from.</summary>
        public void Save(string fileName)
        {
            Save(fileName, new Saving.PdfSaveOptions());
        }

        public void Save(string fileName, Saving.SaveOptions options)
        {
            using (var stream = File.Create(fileName))
                Save(stream, options);
        }

        public void Save(Stream stream, Saving.SaveOptions options)
        {
            if (!(options is Saving.PdfSaveOptions pdfOptions))
                throw new NotSupportedException("Only PDF output is written.");
            if (_pageWindow != null)
            {
                pdfOptions = pdfOptions.Clone();
                pdfOptions.PageCount = Math.Min(pdfOptions.PageCount, _pageWindow.Item2 - pdfOptions.PageIndex);
                pdfOptions.PageIndex += _pageWindow.Item1;
            }
            Layout.WritePdf(stream, pdfOptions);
        }
    }
}

namespace Aspose.Words.Properties
{
    public class BuiltInDocumentProperties
    {
        public int Words { get; set; }

        public int Characters { get; set; }

        public int Paragraphs { get; set; }
    }
}

namespace Aspose.Words.Saving
{
    public enum SaveFormat
    {
        Unknown,
        Docx,
        Pdf
    }

    public enum PdfImageCompression
    {
        Auto,
        Jpeg
    }

    public enum PdfCustomPropertiesExport
    {
        None,
        Standard,
        Metadata
    }

    [Flags]
    public enum PdfPermissions
    {
        DisallowAll = 0,
        Printing = 4,
        ModifyContents = 8,
        ContentCopy = 16,
        ModifyAnnotations = 32,
        FillIn = 256,
        ContentCopyForAccessibility = 512,
        DocumentAssembly = 1024,
        HighResolutionPrinting = 2048,
        AllowAll = 0xFFFF
    }

    public class PdfEncryptionDetails
    {
        public PdfEncryptionDetails(string userPassword, string ownerPassword)
        {
            UserPassword = userPassword;
            OwnerPassword = ownerPassword;
        }

        public string UserPassword { get; }

        public string OwnerPassword { get; }

        public PdfPermissions Permissions { get; set; } = PdfPermissions.DisallowAll;
    }

    public class DownsampleOptions
    {
        public bool DownsampleImages { get; set; } = true;

        /// <summary>Images above this resolution (dots per inch) are downsampled to it.</summary>
        public int Resolution { get; set; } = 220;
    }

    /// <summary>The bookmarks given an outline level of their own, by name.</summary>
    public class BookmarksOutlineLevelCollection
    {
        private readonly Dictionary<string, int> _levels = new Dictionary<string, int>();

        public void Add(string name, int outlineLevel)
        {
            _levels[name] = outlineLevel;
        }

        public int Count => _levels.Count;

        internal bool TryGetLevel(string name, out int level)
        {
            return _levels.TryGetValue(name, out level);
        }

        internal BookmarksOutlineLevelCollection Clone()
        {
            var copy = new BookmarksOutlineLevelCollection();
            foreach (var pair in _levels)
                copy._levels[pair.Key] = pair.Value;
            return copy;
        }
    }

    /// <summary>Which headings and bookmarks become the PDF's outline, and at which levels (0 leaves them out).</summary>
    public class OutlineOptions
    {
        public int HeadingsOutlineLevels { get; set; }

        public int ExpandedOutlineLevels { get; set; }

        public int DefaultBookmarksOutlineLevel { get; set; }

        public BookmarksOutlineLevelCollection BookmarksOutlineLevels { get; private set; } = new BookmarksOutlineLevelCollection();

        internal OutlineOptions Clone()
        {
            var copy = (OutlineOptions)MemberwiseClone();
            copy.BookmarksOutlineLevels = BookmarksOutlineLevels.Clone();
            return copy;
        }
    }

    public abstract class SaveOptions
    {
        public SaveFormat SaveFormat { get; set; }

        public bool UseAntiAliasing { get; set; }

        public bool UseHighQualityRendering { get; set; }
    }

    public class PdfSaveOptions : SaveOptions
    {
        public PdfSaveOptions()
        {
            SaveFormat = SaveFormat.Pdf;
        }

        /// <summary>Pages to write: the zero-based first page and the count (all when unset).</summary>
        public int PageIndex { get; set; }

        public int PageCount { get; set; } = int.MaxValue;

        public int JpegQuality { get; set; } = 100;

        public PdfImageCompression ImageCompression { get; set; }

        public DownsampleOptions DownsampleOptions { get; private set; } = new DownsampleOptions();

        public PdfCustomPropertiesExport CustomPropertiesExport { get; set; }

        public bool PreserveFormFields { get; set; }

        public PdfEncryptionDetails EncryptionDetails { get; set; }

        public OutlineOptions OutlineOptions { get; private set; } = new OutlineOptions();

        public PdfSaveOptions Clone()
        {
            var copy = (PdfSaveOptions)MemberwiseClone();
            copy.OutlineOptions = OutlineOptions.Clone();
            copy.DownsampleOptions = new DownsampleOptions { DownsampleImages = DownsampleOptions.DownsampleImages, Resolution = DownsampleOptions.Resolution };
            return copy;
        }
    }
}

namespace Aspose.Words.Loading
{
    public class LoadOptions
    {
        /// <summary>The password of an encrypted document.</summary>
        public string Password { get; set; }
    }
}

namespace Aspose.Words
{
    /// <summary>Thrown when a document is encrypted and no password, or another password, is given.</summary>
    public class IncorrectPasswordException : Exception
    {
        public IncorrectPasswordException(string message) : base(message)
        {
        }
    }
}
