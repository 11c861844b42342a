// Stand-in for the Solid Framework SDK's converters (SolidFramework.Converters / .Plumbing): only the members
// that 248_MirilixWindows calls. Not the vendor's code: no conversion engine stands behind it, so a conversion
// without a licence (the stand-in never has one) reports ConversionStatus.NotLicensed and writes nothing.
using System;
using System.Collections.Generic;
using SolidFramework.Converters.Plumbing;

namespace SolidFramework.Converters
{
    public abstract class Converter : IDisposable
    {
        private readonly List<string> m_oSources = new List<string>();
        private bool m_bCanceled;

        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<WarningEventArgs> Warning;

        public void AddSourceFile(string pSourceFile) { m_oSources.Add(pSourceFile); }

        public ConversionStatus ConvertTo(string pDestFile, bool pOverwrite)
        {
            if (m_bCanceled) return ConversionStatus.Canceled;
            if (!License.Imported) return ConversionStatus.NotLicensed;
            return ConversionStatus.Failed;
        }

        public void Cancel() { m_bCanceled = true; }

        public void Dispose() { m_oSources.Clear(); }

        protected void OnProgress(ProgressEventArgs e) { Progress?.Invoke(this, e); }
        protected void OnWarning(WarningEventArgs e) { Warning?.Invoke(this, e); }
    }

    public abstract class SolidConverterPdf : Converter
    {
        public TextRecoveryNSE TextRecoveryNseType { get; set; }
        public TextRecovery TextRecoveryType { get; set; }
        public bool KeepInvisibleText { get; set; }
        public SelectedAreas SelectedAreas { get; set; }
    }

    public class PdfToWordConverter : SolidConverterPdf
    {
        public WordDocumentType OutputType { get; set; }
        public ReconstructionMode ReconstructionMode { get; set; }
        public HeaderAndFooterMode HeaderAndFooterMode { get; set; }
        public ImageAnchoringMode ImageAnchoringMode { get; set; }
        public bool DetectLists { get; set; }
        public bool DetectTables { get; set; }
        public MarkupAnnotConversionType MarkupAnnotConversionType { get; set; }
    }

    public class PdfToHtmlConverter : SolidConverterPdf { }

    public class PdfToExcelConverter : SolidConverterPdf
    {
        public ExcelDocumentType OutputType { get; set; }
        public bool KeepNonTableContent { get; set; }
        public bool AutoDetectSeparators { get; set; }
        public ExcelTablesOnSheet SingleTable { get; set; }
        public ThousandsSeparator ThousandsSeparator { get; set; }
        public DecimalSeparator DecimalSeparator { get; set; }
    }

    public class PdfToPowerPointConverter : SolidConverterPdf
    {
        public bool DetectLists { get; set; }
    }

    public class PdfToPdfAConverter : Converter { }
}

namespace SolidFramework.Converters.Plumbing
{
    public enum ConversionStatus { Succeeded, Canceled, Failed, NotLicensed }
    public enum WordDocumentType { Docx, Rtf }
    public enum ReconstructionMode { Complex, Block, Frame, TextBox }
    public enum HeaderAndFooterMode { WithImages, WithoutImages, None }
    public enum ImageAnchoringMode { InLine, StopAtText, BreakAtText, Frame }
    public enum MarkupAnnotConversionType { AsBitmap, WithReplyAnnots }
    public enum TextRecoveryNSE { Outlined, ReplaceWithEquivalent, Standard }
    public enum TextRecovery { ImageTextOnly, OriginalTextOnly, OriginalWithImageFallback }
    public enum ExcelDocumentType { Xlsx }
    public enum ExcelTablesOnSheet { SingleTable, AllTables, EachTableOnSeparateSheet }
    public enum ThousandsSeparator { None, Comma, Point }
    public enum DecimalSeparator { Point, Comma }

    /// <summary>An area of a page to convert. The stand-in knows no area format and refuses every text.</summary>
    public class SelectedArea
    {
        public static SelectedArea Parse(string pText)
        {
            throw new FormatException("SolidFramework stand-in: selected areas are not read.");
        }
    }

    public class SelectedAreas : List<SelectedArea> { }
}
