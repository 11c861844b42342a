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

    public class PageSetup
    {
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

        protected override Node CloneNode()
        {
            var copy = new Section();
            copy.Children.Clear();
            copy.PageSetup.SectionStart = PageSetup.SectionStart;
            copy.PageSetup.RestartPageNumbering = PageSetup.RestartPageNumbering;
            copy.PageSetup.PageStartingNumber = PageSetup.PageStartingNumber;
            copy.PageSetup.PageWidth = PageSetup.PageWidth;
            copy.PageSetup.PageHeight = PageSetup.PageHeight;
            copy.PageSetup.LeftMargin = PageSetup.LeftMargin;
            copy.PageSetup.RightMargin = PageSetup.RightMargin;
            copy.PageSetup.TopMargin = PageSetup.TopMargin;
            copy.PageSetup.BottomMargin = PageSetup.BottomMargin;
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

        public Document(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                WordprocessingLoader.Load(this, stream);
            OriginalFileName = fileName;
        }

        public Document(Stream stream)
        {
            WordprocessingLoader.Load(this, stream);
        }

        public override NodeType NodeType => NodeType.Document;

        public string OriginalFileName { get; }

        public SectionCollection Sections => new SectionCollection(this);

        public Section FirstSection => (Section)FirstChild;

        public Section LastSection => (Section)LastChild;

        public int PageCount => Layout.Pages.Count;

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
    public abstract class SaveOptions
    {
    }

    public class PdfSaveOptions : SaveOptions
    {
        /// <summary>Pages to write: the zero-based first page and the count (all when unset).</summary>
        public int PageIndex { get; set; }

        public int PageCount { get; set; } = int.MaxValue;
    }
}
