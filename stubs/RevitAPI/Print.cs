// Stand-in for the Revit API (RevitAPI.dll, namespace Autodesk.Revit.DB): printing (PrintManager,
// PrintSetup, PrintParameters), transactions and the document events. Only the members the project's
// Revit add-ins call; the print manager prints nothing, it keeps the settings it is given.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum PrintRange { Current, Visible, Select }
    public enum PageOrientationType { Portrait, Landscape, Auto }
    public enum PaperPlacementType { Center, LowerLeft, Margins }
    public enum MarginType { NoMargin, PrinterLimit, UserDefined }
    public enum ZoomType { FitToPage, Zoom }
    public enum HiddenLineViewsType { VectorProcessing, RasterProcessing }
    public enum RasterQualityType { Low, Medium, High, Presentation }
    public enum ColorDepthType { BlackLine, GrayScale, Color }
    public enum DisplayUnit { IMPERIAL, METRIC }
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }
    public enum ViewportRotation { None, Clockwise, Counterclockwise }
    public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }
    public enum SpatialElementType { Room, Area, Space }

    public class PaperSize
    {
        // The host keeps a form's size in these fields; the add-in reads them by reflection.
        int m_width;
        int m_height;
        public PaperSize(string name, int width, int height) { Name = name; m_width = width; m_height = height; }
        public string Name { get; }
    }

    public class PaperSizeSet : IEnumerable
    {
        readonly List<PaperSize> items = new List<PaperSize>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Insert(PaperSize p) => items.Add(p);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class PrintParameters
    {
        public PaperSize PaperSize { get; set; }
        public PageOrientationType PageOrientation { get; set; }
        public PaperPlacementType PaperPlacement { get; set; }
        public MarginType MarginType { get; set; }
        public double OriginOffsetX { get; set; }
        public double OriginOffsetY { get; set; }
        public double UserDefinedMarginX { get; set; }
        public double UserDefinedMarginY { get; set; }
        public ZoomType ZoomType { get; set; }
        public int Zoom { get; set; } = 100;
        public HiddenLineViewsType HiddenLineViews { get; set; }
        public RasterQualityType RasterQuality { get; set; }
        public ColorDepthType ColorDepth { get; set; }
        public bool ViewLinksinBlue { get; set; }
        public bool HideReforWorkPlanes { get; set; }
        public bool HideUnreferencedViewTags { get; set; }
        public bool HideCropBoundaries { get; set; }
        public bool HideScopeBoxes { get; set; }
        public bool MaskCoincidentLines { get; set; }
        public bool ReplaceHalftoneWithThinLines { get; set; }
    }

    public interface IPrintSetting
    {
        PrintParameters PrintParameters { get; }
    }

    public class PrintSetting : Element, IPrintSetting
    {
        public PrintParameters PrintParameters { get; set; } = new PrintParameters();
    }

    public class InSessionPrintSetting : IPrintSetting
    {
        public PrintParameters PrintParameters { get; set; } = new PrintParameters();
    }

    public class PrintSetup
    {
        readonly Document document;
        internal PrintSetup(Document document) { this.document = document; CurrentPrintSetting = InSession; }
        public InSessionPrintSetting InSession { get; } = new InSessionPrintSetting();
        public IPrintSetting CurrentPrintSetting { get; set; }
        public bool Save() => true;
        public bool SaveAs(string newName)
        {
            var setting = new PrintSetting { Name = newName, Document = document, Id = new ElementId(document.NextElementId()) };
            setting.PrintParameters = CurrentPrintSetting.PrintParameters;
            document.Elements[setting.Id.IntegerValue] = setting;
            document.PrintSettingIds.Add(setting.Id);
            CurrentPrintSetting = setting;
            return true;
        }
        public bool Delete()
        {
            if (CurrentPrintSetting is PrintSetting s)
            {
                document.Elements.Remove(s.Id.IntegerValue);
                document.PrintSettingIds.Remove(s.Id);
            }
            CurrentPrintSetting = InSession;
            return true;
        }
        public bool Revert() => true;
    }

    /// <summary>The host's print manager: it records the driver, range and file name it is given
    /// and the views submitted to it.</summary>
    public class PrintManager
    {
        // The host's flag for "print to file"; the add-in sets it by reflection.
        bool m_bPrintToFile;
        internal PrintManager(Document document) { PrintSetup = new PrintSetup(document); }
        public PrintSetup PrintSetup { get; }
        public PaperSizeSet PaperSizes { get; } = new PaperSizeSet();
        public PrintRange PrintRange { get; set; }
        public bool PrintToFile { get => m_bPrintToFile; set => m_bPrintToFile = value; }
        public string PrintToFileName { get; set; }
        public bool CombinedFile { get; set; }
        public string PrinterName { get; private set; }
        public List<View> Submitted { get; } = new List<View>();
        public void SelectNewPrintDriver(string printerName) { PrinterName = printerName; }
        public void Apply() { }
        public bool SubmitPrint() => true;
        public bool SubmitPrint(View view) { Submitted.Add(view); return true; }
    }

    public partial class Document
    {
        PrintManager printManager;
        int nextElementId = 1000000;
        internal int NextElementId() => nextElementId++;
        public PrintManager PrintManager => printManager ?? (printManager = new PrintManager(this));
        public List<ElementId> PrintSettingIds { get; } = new List<ElementId>();
        public ICollection<ElementId> GetPrintSettingIds() => PrintSettingIds;
    }

    public enum ExportPaperFormat { Default, ISO_A0, ISO_A1, ISO_A2, ISO_A3, ISO_A4, ANSI_A, ANSI_B, ANSI_C, ANSI_D, ANSI_E }
    public enum PDFExportQualityType { DPI72, DPI144, DPI300, DPI600, DPI1200, DPI2400, DPI4000 }

    public class PDFExportOptions
    {
        public bool Combine { get; set; }
        public ExportPaperFormat PaperFormat { get; set; }
        public bool AlwaysUseRaster { get; set; }
        public bool HideCropBoundaries { get; set; }
        public bool HideReferencePlane { get; set; }
        public bool HideScopeBoxes { get; set; }
        public bool HideUnreferencedViewTags { get; set; }
        public bool MaskCoincidentLines { get; set; }
        public ZoomType ZoomType { get; set; }
        public int ZoomPercentage { get; set; } = 100;
        public PDFExportQualityType ExportQuality { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>One call of the host's PDF export: the folder, the file name and the views it was given.</summary>
    public class PdfExport
    {
        public string Folder { get; set; }
        public string FileName { get; set; }
        public List<ElementId> ViewIds { get; set; }
    }

    public partial class Document
    {
        /// <summary>The host's PDF export: the stand-in records each call; it draws no PDF.</summary>
        public List<PdfExport> PdfExports { get; } = new List<PdfExport>();
        public bool Export(string folder, IList<ElementId> viewIds, PDFExportOptions options)
        {
            PdfExports.Add(new PdfExport { Folder = folder, FileName = options.FileName, ViewIds = new List<ElementId>(viewIds) });
            return true;
        }
    }

    public class Transaction : IDisposable
    {
        public Transaction(Document document) { }
        public Transaction(Document document, string name) { Name = name; }
        public string Name { get; private set; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public TransactionStatus Start() { Status = TransactionStatus.Started; return Status; }
        public TransactionStatus Start(string name) { Name = name; return Start(); }
        public TransactionStatus Commit() { Status = TransactionStatus.Committed; return Status; }
        public TransactionStatus RollBack() { Status = TransactionStatus.RolledBack; return Status; }
        public bool HasStarted() => Status == TransactionStatus.Started;
        public bool HasEnded() => Status == TransactionStatus.Committed || Status == TransactionStatus.RolledBack;
        public bool IsValidObject => true;
        public void Dispose() { }
    }

    public class TransactionGroup : IDisposable
    {
        public TransactionGroup(Document document) { }
        public TransactionGroup(Document document, string name) { }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public TransactionStatus Start() { Status = TransactionStatus.Started; return Status; }
        public TransactionStatus Start(string name) => Start();
        public TransactionStatus Commit() { Status = TransactionStatus.Committed; return Status; }
        public bool IsValidObject => true;
        public TransactionStatus Assimilate() { Status = TransactionStatus.Committed; return Status; }
        public TransactionStatus RollBack() { Status = TransactionStatus.RolledBack; return Status; }
        public bool HasStarted() => Status == TransactionStatus.Started;
        public void Dispose() { }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class RevitAPIEventArgs : EventArgs
    {
        public Autodesk.Revit.DB.Document Document { get; set; }
    }

    public class DocumentClosingEventArgs : RevitAPIEventArgs
    {
        public int DocumentId { get; set; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        public int DocumentId { get; set; }
    }

    public class DocumentSavedEventArgs : RevitAPIEventArgs { }
    public class DocumentSavingAsEventArgs : RevitAPIEventArgs
    {
        public string PathName { get; set; }
    }
    public class DocumentSavedAsEventArgs : RevitAPIEventArgs
    {
        public string OriginalPath { get; set; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentSavedEventArgs> DocumentSaved;
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentSavingAsEventArgs> DocumentSavingAs;
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentSavedAsEventArgs> DocumentSavedAs;
        public event EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs> FailuresProcessing;
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() { }
        public OperationCanceledException(string message) : base(message) { }
    }
}
