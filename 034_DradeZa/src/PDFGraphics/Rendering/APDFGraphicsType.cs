using System;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// Bit flags: PrintAndPreview = 1|2 = 3 and PrintAndAlphaTest = 1|4 = 5. Thumbnail = 8 is its
    /// own bit, and Normal = 0 means no flags set. Image = 16 marks a page drawn into a bitmap that is
    /// analysed rather than shown.
    /// </summary>
    [Flags]
    public enum APDFGraphicsType
    {
        Normal=0,
        Print=1,
        PrintPreviewOnly=2,
        PrintAndPreview=3,
        PrintAlphaTest=4,
        PrintAndAlphaTest=5,
        Thumbnail=8,
        Image=16,
        Export=32,
        // the OCR imaging's graphics; passed to CreatePDFGraphicsExtended only
        ResourceSharing=64,
        // an area of a page drawn into the bitmap of a snapshot (the snapshot tool's copy)
        Snapshot=128,
        // the document previewer's page images (100's PdfPreviewer)
        BESTPDF=256
    }
}
