namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI {
 using System;
 using System.Collections.Generic;
 using DradeZa.PDFGraphics.ColorSpace;
 using DradeZa.PDFGraphics.Rendering;
 using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
 using DradeZa.PDFGraphicsWin;
 using Mirilix.Core.Graphics;

 /// <summary>
 /// The pixel, palette and mask work of the GDI bitmap, done by the engine's PDFBitmap on a copy of
 /// the pixels. An operation that changes the pixels puts the result back as this bitmap's GDI
 /// bitmap (its format and stride follow the result).
 /// </summary>
 public partial class PDFBitmapGDI {
  private bool m_bImageMaskColor;

  /// <summary>
  /// A copy of the pixels (and palette, for indexed formats) as the engine's bitmap.
  /// </summary>
  public PDFBitmap ToEngineBitmap() {
   return new PDFBitmap(m_iWidth, m_iHeight, m_ePDFPixelFormat, PaletteEntries, LockBitsByteArr());
  }

  private void TakePixels(PDFBitmap pBitmap) {
   System.Drawing.Bitmap old = m_Bitmap;
   m_Bitmap = pBitmap.CopyToBitmap();
   if (pBitmap.PaletteEntries != null && m_Bitmap.PixelFormat.HasFlag(System.Drawing.Imaging.PixelFormat.Indexed)) {
    m_Bitmap.Palette = PaletteFromIntArray(m_Bitmap.Palette, pBitmap.PaletteEntries);
   }
   m_iWidth = pBitmap.Width;
   m_iHeight = pBitmap.Height;
   m_iStride = pBitmap.Stride;
   m_ePDFPixelFormat = pBitmap.PDFPixelFormat;
   old.Dispose();
   if (m_PixelHandle.IsAllocated) {
    m_PixelHandle.Free();
   }
   m_PixelData = null;
  }

  private T Change<T>(Func<PDFBitmap, T> pOperation) {
   using (PDFBitmap bitmap = ToEngineBitmap()) {
    T result = pOperation(bitmap);
    m_bImageMaskColor = bitmap.IsImageMaskColor;
    TakePixels(bitmap);
    return result;
   }
  }

  private void Change(Action<PDFBitmap> pOperation) {
   Change(b => { pOperation(b); return true; });
  }

  private T Read<T>(Func<PDFBitmap, T> pQuery) {
   using (PDFBitmap bitmap = ToEngineBitmap()) {
    return pQuery(bitmap);
   }
  }

  private static PDFBitmap EngineBitmapOf(IPDFBitmap pBitmap) {
   PDFBitmapGDI gdi = pBitmap as PDFBitmapGDI;
   if (gdi != null) {
    return gdi.ToEngineBitmap();
   }
   return new PDFBitmap(pBitmap.Width, pBitmap.Height, pBitmap.PDFPixelFormat, pBitmap.PaletteEntries, pBitmap.LockBitsByteArr());
  }

  public override IPDFBitmap CopyRectangle(BBRectangle pSubRect) {
   return new PDFBitmapGDI(Read(b => b.CopyRectangle(pSubRect)).CopyToBitmap(), m_fRenderScale);
  }
  public override bool IsBlackAndWhite() { return PDFBitmap.IsBlackAndWhite(m_ePDFPixelFormat, PaletteEntries); }
  public override byte[] ConvertPixelFormatRow(byte[] pRowData, PDFPixelFormat pPDFPixelFormat, int pRowIndex) { return Read(b => b.ConvertPixelFormatRow(pRowData, pPDFPixelFormat, pRowIndex)); }
  public override bool ConvertPixelFormat(PDFPixelFormat pPDFPixelFormat) { return Change(b => b.ConvertPixelFormat(pPDFPixelFormat)); }
  public override void ProcessPixels(ProcessPixel pProcessor) { Read(b => { b.ProcessPixels((x, y, v) => pProcessor(x, y, v)); return true; }); }
  public override bool IsSolidColor(out BBColor pColor) { using (PDFBitmap b = ToEngineBitmap()) return b.IsSolidColor(out pColor); }
  public override bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit) { using (PDFBitmap b = ToEngineBitmap()) return b.IsSolidColor(out pColor, pColorPlay, pSizeLimit); }
  public override void InitalizeImageMask(bool pFirstObjDrawn) { Change(b => b.InitalizeImageMask(pFirstObjDrawn)); }
  public override bool IsImageMaskColor { get { return m_bImageMaskColor; } }
  public override void SetImageMaskColor(BBColor pFillColor, bool pPrinting) { Change(b => b.SetImageMaskColor(pFillColor, pPrinting)); }
  public override void SetLayerMaskColor() { Change(b => b.SetLayerMaskColor()); }
  public override void ApplyMaskColors(HashSet<int> colors) { Change(b => b.ApplyMaskColors(colors)); }
  public override void ApplyImageMask(IPDFBitmap sMaskPDFBitmap, BBColor pColor) { using (PDFBitmap mask = EngineBitmapOf(sMaskPDFBitmap)) Change(b => b.ApplyImageMask(mask, pColor)); }
  public override IPDFBitmap ApplySMask(DradeZa.Page pPage, IPDFBitmap sMaskPDFBitmap) {
   using (PDFBitmap mask = EngineBitmapOf(sMaskPDFBitmap)) {
    return new PDFBitmapGDI(Read(b => b.ApplySMask(mask, MatteColor)).CopyToBitmap(), m_fRenderScale);
   }
  }
  public override bool CheckImageMaskForTransparency() { return Read(b => b.CheckImageMaskForTransparency()); }
  public override int[] PaletteEntries {
   get { return m_Bitmap.PixelFormat.HasFlag(System.Drawing.Imaging.PixelFormat.Indexed) ? PaletteToIntArray(m_Bitmap.Palette) : null; }
   set { if (value != null) m_Bitmap.Palette = PaletteFromIntArray(m_Bitmap.Palette, value); }
  }
  public override int[] PaletteEntriesReset() { return Change(b => b.PaletteEntriesReset()); }
  public override int[] PaletteEntriesTryBuild() { return Change(b => b.PaletteEntriesTryBuild()); }
  public override void BuildGreyScalePalette() { Change(b => b.BuildGreyScalePalette()); }
  public override void Build1BitScalePalette(ColorInterpolation pColorInterpolation) { Change(b => b.Build1BitScalePalette(pColorInterpolation)); }
  public override void Build8BitScalePalette() { Change(b => b.Build8BitScalePalette()); }
  public override void Build8BitScalePalette(ColorInterpolation pColorInterpolation) { Change(b => b.Build8BitScalePalette(pColorInterpolation)); }
  public override bool TryParseGrayScale() { return Change(b => b.TryParseGrayScale()); }
  public override bool ConvertToMonochrome() { return Change(b => b.ConvertToMonochrome()); }
  public override bool ConvertToGrayscale() { return Change(b => b.ConvertToGrayscale()); }
  public override bool ConvertTo8BitColor() { return Change(b => b.ConvertTo8BitColor()); }
  public override bool ConvertToColorScale(ColorInterpolation pImageColorInterpolation) { return Change(b => b.ConvertToColorScale(pImageColorInterpolation)); }
  public override bool AdjustHueLuminositySaturation(float pImageHue, float pImageLuminosity, float pImageSaturation) { return Change(b => b.AdjustHueLuminositySaturation(pImageHue, pImageLuminosity, pImageSaturation)); }

  /// <summary>
  /// The GDI bitmap is one stripe: the whole of its pixels.
  /// </summary>
  public override byte[] BuildNextStripeLockBits(out int pHeight) {
   pHeight = m_iHeight;
   return LockBitsByteArr();
  }
 }
}
