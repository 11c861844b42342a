// Replacement for Aspose.Slides (only the members the callers use): a .pptx read with DocumentFormat.OpenXml
// (slide size, slides in order with their names, hidden flags and text); saving as PDF writes one plain page a
// shown slide, its text line by line (PlainPageWriter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Aspose.Slides
{
    public enum SlideOrientation
    {
        Landscape,
        Portrait
    }

    public enum SlideSizeScaleType
    {
        DoNotScale,
        EnsureFit,
        Maximize
    }

    /// <summary>Slide sizes (their numbers as the callers' paper lists give them).</summary>
    public enum SlideSizeType
    {
        OnScreen,
        LetterPaper,
        A4Paper,
        Slide35mm,
        Overhead,
        Banner,
        Custom,
        Ledger,
        A3Paper,
        B4IsoPaper,
        B5IsoPaper,
        B4JisPaper,
        B5JisPaper,
        HagakiCard,
        OnScreen16x9,
        OnScreen16x10,
        Widescreen
    }

    public interface ISlide
    {
        string Name { get; }

        bool Hidden { get; set; }
    }

    public class Slide : ISlide
    {
        public string Name { get; internal set; }

        public bool Hidden { get; set; }

        /// <summary>The text of the slide's paragraphs, in order.</summary>
        internal List<string> Lines { get; } = new List<string>();
    }

    public class SlideCollection : IEnumerable<ISlide>
    {
        internal readonly List<Slide> Items = new List<Slide>();

        public int Count => Items.Count;

        public ISlide this[int index] => Items[index];

        public IEnumerator<ISlide> GetEnumerator()
        {
            return Items.Cast<ISlide>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The slides' size in points; landscape when wider than high.</summary>
    public class SlideSize
    {
        /// <summary>Landscape width and height of each sized type, in points.</summary>
        private static readonly Dictionary<SlideSizeType, SizeF> Sizes = new Dictionary<SlideSizeType, SizeF>
        {
            { SlideSizeType.OnScreen, new SizeF(720, 540) },
            { SlideSizeType.LetterPaper, new SizeF(792, 612) },
            { SlideSizeType.A4Paper, new SizeF(841.9f, 595.3f) },
            { SlideSizeType.Slide35mm, new SizeF(720, 480) },
            { SlideSizeType.Overhead, new SizeF(720, 540) },
            { SlideSizeType.Banner, new SizeF(576, 72) },
            { SlideSizeType.Ledger, new SizeF(1224, 792) },
            { SlideSizeType.A3Paper, new SizeF(1190.6f, 841.9f) },
            { SlideSizeType.B4IsoPaper, new SizeF(1000.6f, 708.7f) },
            { SlideSizeType.B5IsoPaper, new SizeF(708.7f, 498.9f) },
            { SlideSizeType.B4JisPaper, new SizeF(1031.8f, 728.5f) },
            { SlideSizeType.B5JisPaper, new SizeF(728.5f, 515.9f) },
            { SlideSizeType.HagakiCard, new SizeF(419.5f, 283.5f) },
            { SlideSizeType.OnScreen16x9, new SizeF(720, 405) },
            { SlideSizeType.OnScreen16x10, new SizeF(720, 450) },
            { SlideSizeType.Widescreen, new SizeF(960, 540) }
        };

        public SizeF Size { get; private set; } = new SizeF(720, 540);

        public SlideSizeType Type { get; private set; } = SlideSizeType.OnScreen;

        /// <summary>Changing it swaps width and height.</summary>
        public SlideOrientation Orientation
        {
            get { return Size.Width >= Size.Height ? SlideOrientation.Landscape : SlideOrientation.Portrait; }
            set
            {
                if (value != Orientation)
                    Size = new SizeF(Size.Height, Size.Width);
            }
        }

        /// <summary>A listed size, in the current orientation (the slides' content keeps its size).</summary>
        public void SetSize(SlideSizeType type, SlideSizeScaleType scaleType)
        {
            Type = type;
            if (!Sizes.TryGetValue(type, out SizeF size))
                return;
            bool portrait = Orientation == SlideOrientation.Portrait;
            Size = portrait ? new SizeF(size.Height, size.Width) : size;
        }

        public void SetSize(float width, float height, SlideSizeScaleType scaleType)
        {
            Type = SlideSizeType.Custom;
            Size = new SizeF(width, height);
        }
    }

    public class Presentation
    {
        private const double EmusPerPoint = 12700.0;

        public Presentation(string fileName)
        {
            using (var package = PresentationDocument.Open(fileName, false))
            {
                PresentationPart part = package.PresentationPart;
                P.SlideSize size = part?.Presentation?.SlideSize;
                if (size?.Cx?.Value != null && size.Cy?.Value != null)
                    SlideSize.SetSize((float)(size.Cx.Value / EmusPerPoint), (float)(size.Cy.Value / EmusPerPoint), SlideSizeScaleType.DoNotScale);
                foreach (P.SlideId id in part?.Presentation?.SlideIdList?.Elements<P.SlideId>() ?? Enumerable.Empty<P.SlideId>())
                {
                    var slidePart = (SlidePart)part.GetPartById(id.RelationshipId);
                    var slide = new Slide
                    {
                        Name = slidePart.Slide.CommonSlideData?.Name?.Value ?? string.Empty,
                        Hidden = slidePart.Slide.Show?.Value == false
                    };
                    foreach (A.Paragraph paragraph in slidePart.Slide.Descendants<A.Paragraph>())
                        slide.Lines.Add(string.Concat(paragraph.Descendants<A.Text>().Select(t => t.Text)));
                    Slides.Items.Add(slide);
                }
            }
        }

        public SlideCollection Slides { get; } = new SlideCollection();

        public SlideSize SlideSize { get; } = new SlideSize();

        /// <summary>Writes the shown slides as PDF pages: each slide's text from the top, in a fixed-pitch font.</summary>
        public void Save(string fileName, Export.SaveFormat format, Export.PdfOptions options)
        {
            if (format != Export.SaveFormat.Pdf)
                throw new NotSupportedException("Only PDF output is written.");
            const double margin = 36, fontSize = 18;
            var sizes = new List<PageSize>();
            var lines = new List<PlainLine>();
            foreach (Slide slide in Slides.Items.Where(s => !s.Hidden))
            {
                var page = new PageSize(SlideSize.Size.Width, SlideSize.Size.Height);
                double top = margin;
                foreach (string text in slide.Lines.SelectMany(l => PlainPageWriter.Wrap(l, PlainPageWriter.CharsPerLine(page.Width - 2 * margin, fontSize))))
                {
                    if (top + fontSize * PlainPageWriter.LineHeightEm > page.Height - margin)
                        break;
                    lines.Add(new PlainLine { Page = sizes.Count, Top = top, Left = margin, FontSize = fontSize, Text = text });
                    top += fontSize * PlainPageWriter.LineHeightEm;
                }
                sizes.Add(page);
            }
            using (var stream = File.Create(fileName))
                PlainPageWriter.Write(stream, sizes, lines, 0, int.MaxValue);
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pptx,
        Pdf
    }

    public class PdfOptions
    {
        public byte JpegQuality { get; set; } = 100;
    }
}
