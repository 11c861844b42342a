// Choice lists for APreferences values that are kept in the program's own preference store.
// Only the members that the preference code names are written. Where the other copy of
// APreferences (034_DradeZa) stores a number for the same key, that number is kept here, so a
// stored value means the same thing in both; the others count up in order.
namespace DradeZa
{
    /// <summary>Page orientation of a markup summary report (034 stores PORTRAIT as 0).</summary>
    public enum ReportOrientationEnu
    {
        PORTRAIT = 0,
        LANDSCAPE = 1
    }

    /// <summary>Page size of a markup summary report, in the order GetReportPageDimensions lists
    /// them (034's metric default 4 is A4).</summary>
    public enum MarkupReportPageSizeEnu
    {
        PSIZE_LETTER = 0,
        PSIZE_TABLOID = 1,
        PSIZE_LEGAL = 2,
        PSIZE_EXECUTIVE = 3,
        PSIZE_A4 = 4,
        PSIZE_A3 = 5
    }

    /// <summary>Export format of a markup summary (034's default for the same key is 2).</summary>
    public enum MarkupReportTypeEnu
    {
        TYPE_REPORT_MARKUPS_IN_PLACE = 2
    }

    /// <summary>Which compared document's markups are applied (034: both = 1, first = 0).</summary>
    public enum CompareMarkupBindEnu
    {
        COMPARE_MARKUP_BIND_FIRST = 0,
        COMPARE_MARKUP_BIND_BOTH = 1
    }

    /// <summary>How a compare report is written (034's default for the same key is 0).</summary>
    public enum CompareMarkupReportWriteTypeEnu
    {
        TYPE_STANDARD = 0
    }

    /// <summary>Boolean operation applied to markups (034's default for the same key is 1).</summary>
    public enum MarkupBooleanOperation
    {
        Union = 1
    }

    /// <summary>Page rendering style (034's default for the same key is 1).</summary>
    public enum RenderingStyleEnu
    {
        Normal = 1
    }

    /// <summary>How overlay / layer page scale is taken (034's default for the same key is 1).</summary>
    public enum ScaleDataMode
    {
        RelativeToScale = 1
    }

    /// <summary>Where overlay / layer page offsets are measured from (034's default is 1).</summary>
    public enum PositionDataFrom
    {
        RelativeToCenter = 1
    }

    /// <summary>Lighting of a newly added 3D annotation.</summary>
    public enum MeshLightingModeEnum
    {
        Solid
    }

    /// <summary>Rendering of a newly added 3D annotation (034's default for the same key is 0).</summary>
    public enum MeshRenderingModeEnum
    {
        Shaded = 0
    }

    /// <summary>Choices of the add-pages-as-layer dialog that the preferences keep.</summary>
    public static class AddLocalLayerDialog
    {
        /// <summary>Pages to add (034's default for the same key is 2).</summary>
        public enum PageRangeType
        {
            All = 2
        }

        /// <summary>How the new layer is named (034's default for the same key is 0).</summary>
        public enum LayerNameType
        {
            DocumentName = 0
        }
    }

    /// <summary>Constants of the session file list that the preferences keep.</summary>
    public static class KeyConnectConstants
    {
        /// <summary>Sort order of session files (034's default for the same key is 4).</summary>
        public enum FileSortMethod
        {
            Date = 4
        }
    }

    /// <summary>Choices of a new blank file that the preferences keep.</summary>
    public static class ANewFile
    {
        /// <summary>Page orientation of a new file (034's default for the same key is 0).</summary>
        public enum PageStyle
        {
            Portrait = 0
        }
    }

    /// <summary>PDF/A export choices that the preferences keep (034's defaults for the same keys:
    /// format 0, annotations 0, 3D content 1, transparency 0, embedded files 0).</summary>
    public static class PdfaOptionsPreferences
    {
        public enum ExportFormatEnum
        {
            PdfA_1a = 0
        }

        public enum UnsupportedAnnotationsEnum
        {
            Ignore = 0
        }

        public enum Content3DEnum
        {
            TransformTo2Dimage = 1
        }

        public enum TransparenceEnum
        {
            Ignore = 0
        }

        public enum EmbeddedFilesEnum
        {
            Ignore = 0
        }
    }
}

namespace Mirilix.Types.Core.Enums
{
    /// <summary>Page size of a markup summary report as the newer preference code names it. The
    /// same key's metric default is 4 in the other copies (034, APreferences.ToolChestToFonts.cs), Letter 0.</summary>
    public enum PageSizeOption
    {
        Letter = 0,
        A4 = 4
    }
}
