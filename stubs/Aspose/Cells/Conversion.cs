// Replacement for the Aspose.Cells members the Excel conversion calls besides the workbook model: load and
// PDF save options (with an outline of bookmark entries going to cells), hyperlinks, comments, charts,
// pictures, custom properties, the VBA project and the print settings of a sheet's page setup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aspose.Cells
{
    public enum MemorySetting
    {
        Normal,
        MemoryPreference
    }

    public enum ExceptionType
    {
        FileFormat,
        IncorrectPassword,
        InvalidData,
        IO
    }

    public class CellsException : Exception
    {
        public CellsException(ExceptionType code, string message) : base(message)
        {
            Code = code;
        }

        public ExceptionType Code { get; }
    }

    public class LoadOptions
    {
        public MemorySetting MemorySetting { get; set; }

        public string Password { get; set; }
    }

    public enum PrintCommentsType
    {
        PrintNoComments,
        PrintInPlace,
        PrintSheetEnd
    }

    public enum PrintErrorsType
    {
        PrintErrorsDisplayed,
        PrintErrorsBlank,
        PrintErrorsDash,
        PrintErrorsNA
    }

    public enum TargetModeType
    {
        External,
        FilePath,
        Email,
        CellReference
    }

    public class Hyperlink
    {
        /// <summary>The target: an address, a file path or, for a link inside the workbook, "Sheet!Cell".</summary>
        public string Address { get; set; }

        public string TextToDisplay { get; set; }

        public TargetModeType LinkType
        {
            get
            {
                if (string.IsNullOrEmpty(Address))
                    return TargetModeType.External;
                if (Address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                    return TargetModeType.Email;
                if (Address.Contains("!") && !Address.Contains("://"))
                    return TargetModeType.CellReference;
                return Address.Contains("://") && !Address.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? TargetModeType.External : TargetModeType.FilePath;
            }
        }
    }

    public class HyperlinkCollection : IEnumerable<Hyperlink>
    {
        private readonly List<Hyperlink> _links = new List<Hyperlink>();

        public int Count => _links.Count;

        public Hyperlink this[int index] => _links[index];

        internal void Add(Hyperlink link)
        {
            _links.Add(link);
        }

        public void Clear()
        {
            _links.Clear();
        }

        public IEnumerator<Hyperlink> GetEnumerator()
        {
            return _links.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A cell comment (its note text).</summary>
    public class Comment
    {
        public int Row { get; internal set; }

        public int Column { get; internal set; }

        public string Note { get; set; }
    }

    public class CommentCollection : IEnumerable<Comment>
    {
        private readonly List<Comment> _comments = new List<Comment>();

        public int Count => _comments.Count;

        internal void Add(Comment comment)
        {
            _comments.Add(comment);
        }

        public void Clear()
        {
            _comments.Clear();
        }

        public IEnumerator<Comment> GetEnumerator()
        {
            return _comments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DocumentProperty
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class CustomDocumentPropertyCollection : IEnumerable<DocumentProperty>
    {
        private readonly List<DocumentProperty> _properties = new List<DocumentProperty>();

        public int Count => _properties.Count;

        internal void Add(DocumentProperty property)
        {
            _properties.Add(property);
        }

        public IEnumerator<DocumentProperty> GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Options of the PDF save: the outline and, not applied to the plain pages, image and security options.</summary>
    public class PdfSaveOptions
    {
        public Rendering.PdfOptimizationType OptimizationType { get; set; }

        /// <summary>The outline's root: its sub-entries become the outline's top level.</summary>
        public Rendering.PdfBookmarkEntry Bookmark { get; set; }

        public Rendering.PdfSecurity.PdfSecurityOptions SecurityOptions { get; set; }

        public int ImageResampleDpi { get; private set; }

        public int ImageResampleJpegQuality { get; private set; }

        public void SetImageResample(int desiredPPI, int jpegQuality)
        {
            ImageResampleDpi = desiredPPI;
            ImageResampleJpegQuality = jpegQuality;
        }
    }
}

namespace Aspose.Cells.Rendering
{
    public enum PdfOptimizationType
    {
        Standard,
        MinimumSize
    }

    public class PdfBookmarkEntry
    {
        public string Text { get; set; }

        /// <summary>The cell the entry goes to.</summary>
        public Cell Destination { get; set; }

        /// <summary>The entries below this one (PdfBookmarkEntry items).</summary>
        public ArrayList SubEntry { get; set; }
    }
}

namespace Aspose.Cells.Rendering.PdfSecurity
{
    public class PdfSecurityOptions
    {
        public string OwnerPassword { get; set; }

        public string UserPassword { get; set; }

        public bool AnnotationsPermission { get; set; }

        public bool ExtractContentPermission { get; set; }

        public bool PrintPermission { get; set; }

        public bool FullQualityPrintPermission { get; set; }

        public bool ModifyDocumentPermission { get; set; }

        public bool AssembleDocumentPermission { get; set; }

        public bool FillFormsPermission { get; set; }
    }
}

namespace Aspose.Cells.Charts
{
    /// <summary>Where a chart sits on its sheet: the cell under its upper-left corner.</summary>
    public class ChartShape
    {
        public int UpperLeftRow { get; internal set; }

        public int UpperLeftColumn { get; internal set; }
    }

    public class Chart
    {
        public string Name { get; internal set; }

        public ChartShape ChartObject { get; } = new ChartShape();
    }

    public class ChartCollection : IEnumerable<Chart>
    {
        private readonly List<Chart> _charts = new List<Chart>();

        public int Count => _charts.Count;

        internal void Add(Chart chart)
        {
            _charts.Add(chart);
        }

        public IEnumerator<Chart> GetEnumerator()
        {
            return _charts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Aspose.Cells.Drawing
{
    public class PictureCollection : IEnumerable<Picture>
    {
        private readonly List<Picture> _pictures = new List<Picture>();

        public int Count => _pictures.Count;

        internal void Add(Picture picture)
        {
            _pictures.Add(picture);
        }

        public IEnumerator<Picture> GetEnumerator()
        {
            return _pictures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Aspose.Cells.Vba
{
    public class VbaProjectReferenceCollection
    {
        public int Count { get; internal set; }
    }

    /// <summary>The workbook's VBA project; the plain reader reads no VBA project, so it has no references.</summary>
    public class VbaProject
    {
        public VbaProjectReferenceCollection References { get; } = new VbaProjectReferenceCollection();
    }
}
