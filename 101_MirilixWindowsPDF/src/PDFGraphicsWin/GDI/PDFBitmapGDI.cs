/*
 * Wraps a System.Drawing bitmap as the renderer's bitmap type. It translates pixel, image and
 * rotate/flip formats between the two enum sets, and draws fills through short-lived GDI+ Graphics
 * objects. Pixels come from a new blank bitmap, an existing Bitmap, caller memory, or a byte array
 * that is copied and pinned until Dispose. Direct pixel access allows one lock at a time, held in
 * m_BitmapData: LockBits must be paired with UnlockBits, while the byte-array readers lock, copy
 * and unlock by themselves. GetSMask and ComputeChecksum use those readers to pull out the alpha
 * channel and to hash the raw rows.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI {
 public partial class PDFBitmapGDI : DradeZa.PDFGraphics.Rendering.APDFBitmap {
  private System.Drawing.Bitmap m_Bitmap;
  /// <summary>
  /// Non-null only while the bitmap is locked; LockBits refuses a second lock while it is set, and
  /// UnlockBits resets it to null.
  /// </summary>
  private System.Drawing.Imaging.BitmapData m_BitmapData;
  /// <summary>
  /// This field and the handle below are filled only by the byte-array constructor; Dispose frees
  /// the handle only after the bitmap that points into the array is gone.
  /// </summary>
  private byte[] m_PixelData;
  private System.Runtime.InteropServices.GCHandle m_PixelHandle;
  /// <summary>
  /// Copies each palette colour, index for index, as its packed ARGB integer with alpha in the top
  /// byte; an empty palette gives an empty array.
  /// </summary>
  public static int[] PaletteToIntArray(System.Drawing.Imaging.ColorPalette pPalette) {
   System.Drawing.Color[] entries = pPalette.Entries;
   int[] result = new int[entries.Length];
   for (int i = entries.Length - 1; i >= 0; i--) {
    result[i] = entries[i].ToArgb();
   }
   return result;
  }
  /// <summary>
  /// Writes the first min(palette entries, given integers) colours and leaves the rest unchanged,
  /// so 2 integers into a 256-entry palette change only indices 0 and 1. The palette is edited in
  /// place and returned, and callers assign it back to Bitmap.Palette because that getter hands out
  /// a copy the bitmap does not see.
  /// </summary>
  public static System.Drawing.Imaging.ColorPalette PaletteFromIntArray(System.Drawing.Imaging.ColorPalette pBmpPalette, int[] pPalette) {
   int count = System.Math.Min(pBmpPalette.Entries.Length, pPalette.Length);
   for (int i = count - 1; i >= 0; i--) {
    pBmpPalette.Entries[i] = System.Drawing.Color.FromArgb(pPalette[i]);
   }
   return pBmpPalette;
  }
  /// <summary>
  /// Image.FromStream needs the stream to stay open for the bitmap's life. An image that is not a
  /// Bitmap, such as a metafile, gives null here, and the constructor then fails when it reads the
  /// width.
  /// </summary>
  public static PDFBitmapGDI FromStream(System.IO.Stream pStream) {
   System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(pStream) as System.Drawing.Bitmap;
   return new PDFBitmapGDI(bitmap, 1f);
  }
  /// <summary>
  /// Allocates a blank GDI+ bitmap in the mapped pixel format; the render scale goes only to the
  /// base class.
  /// </summary>
  public PDFBitmapGDI(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, float pRenderScale = 1f) : base(DradeZa.Dependencies.PDFGraphicsFactoryGDI.Instance, pWidth, pHeight, pPixelFormat, pRenderScale) {
   this.m_Bitmap = new System.Drawing.Bitmap(pWidth, pHeight, ToGDIPixelFormat(pPixelFormat));
   this.m_BitmapData = null;
  }
  /// <summary>
  /// Wraps caller memory without copying it, so that memory must stay valid and hold pHeight rows
  /// of pStride bytes until Dispose. A palette is applied only for the two indexed formats and only
  /// when one is given; other formats ignore pPaletteEntries.
  /// </summary>
  public PDFBitmapGDI(int pWidth, int pHeight, int pStride, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, System.IntPtr pPixelData, int[] pPaletteEntries = null) : base(DradeZa.Dependencies.PDFGraphicsFactoryGDI.Instance, pWidth, pHeight, pPixelFormat, 1f) {
   this.m_BitmapData = null;
   this.m_Bitmap = new System.Drawing.Bitmap(pWidth, pHeight, pStride, ToGDIPixelFormat(pPixelFormat), pPixelData);
   switch (this.m_ePDFPixelFormat)
   {
    default:
     return;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
     if (pPaletteEntries != null) {
      this.m_Bitmap.Palette = PaletteFromIntArray(this.m_Bitmap.Palette, pPaletteEntries);
     }
     return;
   }
  }
  /// <summary>
  /// Takes the given Bitmap as is, without copying, so disposing this wrapper disposes it. Its
  /// format is reported through ToPDFPixelFormat, so formats outside the mapped ones are reported
  /// as 32bppArgb.
  /// </summary>
  public PDFBitmapGDI(System.Drawing.Bitmap pBmp, float pRenderScale = 1f) : base(DradeZa.Dependencies.PDFGraphicsFactoryGDI.Instance, pBmp.Width, pBmp.Height, ToPDFPixelFormat(pBmp.PixelFormat), pRenderScale) {
   this.m_BitmapData = null;
   this.m_Bitmap = pBmp;
  }
  public PDFBitmapGDI(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, byte[] pData, int[] pPaletteEntries = null) : base(DradeZa.Dependencies.PDFGraphicsFactoryGDI.Instance, pWidth, pHeight, pPixelFormat, 1f) {
   this.m_BitmapData = null;
   // The input array is cloned so later changes by the caller do not reach the bitmap. The clone
   // is kept in a field and pinned until Dispose, as GDI+ keeps its address. Rows are read with
   // the base-class stride, so pData must be laid out with that stride.
   this.m_PixelData = (byte[])pData.Clone();
   this.m_PixelHandle = System.Runtime.InteropServices.GCHandle.Alloc(this.m_PixelData, System.Runtime.InteropServices.GCHandleType.Pinned);
   this.m_Bitmap = new System.Drawing.Bitmap(pWidth, pHeight, this.m_iStride, ToGDIPixelFormat(pPixelFormat), this.m_PixelHandle.AddrOfPinnedObject());
   switch (this.m_ePDFPixelFormat)
   {
    default:
     return;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
     if (pPaletteEntries != null) {
      this.m_Bitmap.Palette = PaletteFromIntArray(this.m_Bitmap.Palette, pPaletteEntries);
     }
     return;
   }
  }
  public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap Clone() {
   return this.Clone(true);
  }
  /// <summary>
  /// A full clone copies the pixels into a new Bitmap of the same format. Otherwise the new wrapper
  /// shares this Bitmap object, so drawing through either shows in both, and disposing either
  /// disposes the shared bitmap.
  /// </summary>
  public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap Clone(bool pFullClone) {
   if (pFullClone) {
    return new PDFBitmapGDI(this.m_Bitmap.Clone(new System.Drawing.Rectangle(0, 0, this.m_Bitmap.Width, this.m_Bitmap.Height), this.m_Bitmap.PixelFormat), this.m_fRenderScale);
   }
   return new PDFBitmapGDI(this.m_Bitmap, this.m_fRenderScale);
  }
  /// <summary>
  /// The bitmap is disposed before the pin is freed: once the array is unpinned, the garbage
  /// collector may move it while the bitmap still points at it. The fields are reset afterwards, so
  /// a second call does nothing more, but other members used after Dispose meet a null bitmap.
  /// </summary>
  public override void Dispose() {
   if (this.m_Bitmap != null) {
    this.m_Bitmap.Dispose();
   }
   if (this.m_PixelHandle.IsAllocated) {
    this.m_PixelHandle.Free();
   }
   this.m_PixelData = null;
   this.m_Bitmap = null;
   this.m_iWidth = 0;
   this.m_iHeight = 0;
   this.m_fRenderScale = 1f;
  }
  public System.Drawing.Bitmap Bitmap {
   get {
    return this.m_Bitmap;
   }
  }
  public override void SetResolution(float pHorizonalDPI, float pVerticalDPI) {
   this.m_Bitmap.SetResolution(pHorizonalDPI, pVerticalDPI);
  }
  /// <summary>
  /// Maps the renderer's enum onto GDI+, sending each FlipY value to the matching FlipX value.
  /// RotateNoneFlipNone returns at once without touching the bitmap, and a value with no case keeps
  /// the default, so the call rotates nothing.
  /// </summary>
  public override void RotateFlip(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType pRotateFlipType) {
   System.Drawing.RotateFlipType rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipNone;
   switch (pRotateFlipType)
   {
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.RotateNoneFlipNone:
     rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipNone;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.Rotate90FlipNone:
     rotateFlipType = System.Drawing.RotateFlipType.Rotate90FlipNone;
     break;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.Rotate180FlipNone:
     rotateFlipType = System.Drawing.RotateFlipType.Rotate180FlipNone;
     break;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.Rotate270FlipNone:
     rotateFlipType = System.Drawing.RotateFlipType.Rotate270FlipNone;
     break;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.RotateNoneFlipY:
     rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipX;
     break;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.Rotate90FlipY:
     rotateFlipType = System.Drawing.RotateFlipType.Rotate90FlipX;
     break;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.Rotate180FlipY:
     rotateFlipType = System.Drawing.RotateFlipType.Rotate180FlipX;
     break;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFRotateFlipType.Rotate270FlipY:
     rotateFlipType = System.Drawing.RotateFlipType.Rotate270FlipX;
     break;
   }
   this.m_Bitmap.RotateFlip(rotateFlipType);
  }
  public override float HorizontalResolution {
   get {
    return this.m_Bitmap.HorizontalResolution;
   }
  }
  public override float VerticalResolution {
   get {
    return this.m_Bitmap.VerticalResolution;
   }
  }
  /// <summary>
  /// GDI+ formats other than the three named ones, such as 32bppRgb or the 16bpp formats, are
  /// reported as 32bppArgb. The Bitmap keeps its real format, so later locks ask for 32bppArgb and
  /// GDI+ converts during the lock.
  /// </summary>
  private static DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat ToPDFPixelFormat(System.Drawing.Imaging.PixelFormat pFormat) {
   switch (pFormat)
   {
    case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
     return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed;
    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
     return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed;
    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
     return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb;
    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
    default:
     return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
   }
  }
  /// <summary>
  /// Reverse of ToPDFPixelFormat for the renderer formats; any other value becomes 32bppArgb.
  /// </summary>
  private static System.Drawing.Imaging.PixelFormat ToGDIPixelFormat(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pFormat) {
   switch (pFormat)
   {
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
     return System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
     return System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
     return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
    default:
     return System.Drawing.Imaging.PixelFormat.Format32bppArgb;
   }
  }
  /// <summary>
  /// Bmp and every unmatched value both select BMP encoding.
  /// </summary>
  private static System.Drawing.Imaging.ImageFormat ToGDIImageFormat(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat pImageFormat) {
   switch (pImageFormat)
   {
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Gif:
     return System.Drawing.Imaging.ImageFormat.Gif;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Jpeg:
     return System.Drawing.Imaging.ImageFormat.Jpeg;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Png:
     return System.Drawing.Imaging.ImageFormat.Png;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Tiff:
     return System.Drawing.Imaging.ImageFormat.Tiff;
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Bmp:
    default:
     return System.Drawing.Imaging.ImageFormat.Bmp;
   }
  }
  public override void Save(System.IO.Stream pStream, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat pImageFormat) {
   System.Drawing.Imaging.ImageFormat imageFormat = ToGDIImageFormat(pImageFormat);
   this.m_Bitmap.Save(pStream, imageFormat);
  }
  public override void Save(string pFilename, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat pImageFormat) {
   System.Drawing.Imaging.ImageFormat imageFormat = ToGDIImageFormat(pImageFormat);
   this.m_Bitmap.Save(pFilename, imageFormat);
  }
  public override System.IntPtr LockBits() {
   return this.LockBits(System.Drawing.Imaging.ImageLockMode.ReadWrite);
  }
  /// <summary>
  /// Locks the whole bitmap in the format the base class reports and returns the address of the
  /// first row. Only one lock may be held at a time; it is tracked by m_BitmapData and lasts until
  /// UnlockBits.
  /// </summary>
  private System.IntPtr LockBits(System.Drawing.Imaging.ImageLockMode pMode) {
   if (this.m_BitmapData != null) {
    throw new System.InvalidOperationException("PDFImageGDI is already locked!");
   }
   this.m_BitmapData = this.m_Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, this.m_iWidth, this.m_iHeight), pMode, ToGDIPixelFormat(this.m_ePDFPixelFormat));
   return this.m_BitmapData.Scan0;
  }
  /// <summary>
  /// Without a lock this does nothing, so the finally blocks can call it without checking first.
  /// </summary>
  public override void UnlockBits() {
   if (this.m_BitmapData != null) {
    this.m_Bitmap.UnlockBits(this.m_BitmapData);
   }
   this.m_BitmapData = null;
  }
  public override byte[] LockBitsByteArr() {
   try {
    // Read only: the bytes are only copied out, and a writable lock of a 24 bpp bitmap over the
    // caller's memory is written back past its end by libgdiplus.
    System.IntPtr scan0 = this.LockBits(System.Drawing.Imaging.ImageLockMode.ReadOnly);
    // The length uses the base-class stride, so it assumes the lock's rows are m_iStride bytes
    // apart; any row padding is copied too.
    int length = this.m_iHeight * this.m_iStride;
    byte[] data = new byte[length];
    System.Runtime.InteropServices.Marshal.Copy(scan0, data, 0, length);
    return data;
   } finally {
    this.UnlockBits();
   }
  }
  /// <summary>
  /// For another format, GDI+ converts the pixels during a read-only lock, and the length uses that
  /// lock's stride, since converted rows can differ in width. For example, a 10-pixel-wide bitmap
  /// read as 32bppArgb gives 40-byte rows, so 5 rows give 200 bytes.
  /// </summary>
  public override byte[] LockBitsByteArr(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat) {
   if (pPDFPixelFormat == this.m_ePDFPixelFormat) {
    return this.LockBitsByteArr();
   }
   // This check sits before the try so that an existing lock is not released by the finally below.
   if (this.m_BitmapData != null) {
    throw new System.InvalidOperationException("PDFImageGDI is already locked!");
   }
   try {
    this.m_BitmapData = this.m_Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, this.m_iWidth, this.m_iHeight), System.Drawing.Imaging.ImageLockMode.ReadOnly, ToGDIPixelFormat(pPDFPixelFormat));
    int length = this.m_iHeight * this.m_BitmapData.Stride;
    byte[] data = new byte[length];
    System.Runtime.InteropServices.Marshal.Copy(this.m_BitmapData.Scan0, data, 0, length);
    return data;
   } finally {
    this.UnlockBits();
   }
  }
  /// <summary>
  /// Does nothing, because the byte-array readers already unlock before they return.
  /// </summary>
  public override void UnlockBitsByteArr() {
  }
  /// <summary>
  /// Each drawing call opens its own Graphics on the bitmap and disposes it at the end, so no
  /// transform or other state carries over between calls.
  /// </summary>
  public override void Clear(Mirilix.Core.Graphics.BBColor pColor) {
   System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_Bitmap);
   graphics.Clear(pColor.ToGDIColor());
   graphics.Dispose();
  }
  public override void FillPath(Mirilix.Core.Graphics.BBColor pColor, DradeZa.PDFGraphics.PathBuilder.PDFPath pPath) {
   System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_Bitmap);
   DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI path = new DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI(pPath);
   graphics.FillPath(new System.Drawing.SolidBrush(pColor.ToGDIColor()), path.GraphicsPath);
   graphics.Dispose();
  }
  /// <summary>
  /// The matrix becomes the Graphics transform, so the path coordinates are mapped through it
  /// before filling.
  /// </summary>
  public override void FillPath(Mirilix.Core.Graphics.BBColor pColor, DradeZa.PDFGraphics.PathBuilder.PDFPath pPath, Mirilix.Core.Graphics.BBMatrix pMatrix) {
   System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_Bitmap);
   DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI path = new DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI(pPath);
   graphics.Transform = pMatrix.ToGDI();
   graphics.FillPath(new System.Drawing.SolidBrush(pColor.ToGDIColor()), (System.Drawing.Drawing2D.GraphicsPath)path);
   graphics.Dispose();
  }
  public override void FillRectangle(Mirilix.Core.Graphics.BBColor pColor, Mirilix.Core.Graphics.BBRectangle pRectangle) {
   using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(this.m_Bitmap))
   using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(pColor.ToGDIColor()))
    graphics.FillRectangle(brush, pRectangle.ToGDI());
  }
  /// <summary>
  /// Hashes the raw bytes, padding included, with MD5 and returns the digest as Base64, so bitmaps
  /// with equal visible pixels but different padding bytes can give different results.
  /// </summary>
  public override string ComputeChecksum() {
   try {
    byte[] data = this.LockBitsByteArr();
    byte[] hash = Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(data);
    return System.Convert.ToBase64String(hash);
   } finally {
    this.UnlockBitsByteArr();
   }
  }
  /// <summary>
  /// Builds a soft mask only for 32bppArgb and returns null for every other format. Each pixel's
  /// alpha byte becomes one grey byte of an 8bpp indexed mask, and the greyscale palette built
  /// first is carried into the final mask.
  /// </summary>
  public override unsafe DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap GetSMask() {
   if (this.m_ePDFPixelFormat != DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb) {
    return null;
   }
   PDFBitmapGDI mask = new PDFBitmapGDI(this.m_iWidth, this.m_iHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed);
   mask.BuildGreyScalePalette();
   try {
    this.LockBits();
    // Reading through a raw pointer relies on the lock taken on the line above, which the finally
    // releases.
    byte* source = (byte*)(void*)(System.IntPtr)this.m_BitmapData.Scan0;
    byte[] maskData = mask.LockBitsByteArr();
    int maskStride = mask.Stride;
    for (int row = this.m_iHeight - 1; row >= 0; row--) {
     int maskIndex = row * maskStride;
     // In 32bppArgb memory each pixel is stored as blue, green, red, alpha, so +3 reaches alpha,
     // and the inner loop steps one 4-byte pixel at a time. For a 3-pixel row of 12 bytes, row 1
     // reads bytes 15, 19 and 23 into mask bytes row*maskStride to row*maskStride+2.
     int alphaOffset = row * this.m_iStride + 3;
     for (int col = 0; col < this.m_iStride; col += 4) {
      maskData[maskIndex++] = source[col + alphaOffset];
     }
    }
    // The mask's bytes were filled in a copy: they become the mask's pixels.
    mask = new PDFBitmapGDI(this.m_iWidth, this.m_iHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, maskData, mask.PaletteEntries);
   } finally {
    this.UnlockBits();
    mask.UnlockBitsByteArr();
   }
   return mask;
  }
  public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap GetPDFBitmap() {
   return this.Clone();
  }
  /// <summary>
  /// Creates a bitmap over caller memory with this bitmap's size, stride and format. No pixels are
  /// copied from this bitmap, so the memory must already hold height times stride bytes and stay
  /// valid while the result lives; only the palette of indexed formats is copied across.
  /// </summary>
  public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap GetPDFBitmap(System.IntPtr pFixedDataPtr) {
   System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.m_iWidth, this.m_iHeight, this.m_iStride, ToGDIPixelFormat(this.m_ePDFPixelFormat), pFixedDataPtr);
   switch (this.m_ePDFPixelFormat)
   {
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
     bitmap.Palette = PaletteFromIntArray(bitmap.Palette, PaletteToIntArray(this.m_Bitmap.Palette));
     break;
   }
   return new PDFBitmapGDI(bitmap, 1f);
  }
 }
}
