/*
 * Holds a raster image as one managed byte array of rows, together with its width, height, stride,
 * PDF pixel format, optional ARGB palette and transparency mask type. Images are built by
 * decompressing a .TDL2 stream, by reading a GDI+ bitmap through Load, by wrapping a PDFBitmap's
 * bytes, or as a blank buffer through CreateNew and SetSize. The factory methods return
 * DrawImageNormal2 for interpolated or larger images, and this class or DrawImageTiny1x1 for very
 * small ones. The palette builders rewrite m_oPaletteEntries in place. LockBitsByteArr and
 * BuildNextStripeLockBits hand renderers the live pixel array, and shallow clones and CopyData can
 * leave several instances sharing one array, so a write through one shows in the others.
 */
namespace DradeZa.PDFGraphicsWin.DrawImage
{
   using System;
   using Mirilix.Utilities.Cryptography;
   using System.Drawing;
   using System.Drawing.Imaging;
   using System.IO;
   using System.IO.Compression;
   using System.Runtime.InteropServices;

   using Mirilix.Core.Graphics;
   using Mirilix.Core.Utilities.Cryptography;
   using Mirilix.Core.Utilities.IO;
   using DradeZa.Dependencies;
   using DradeZa.PDFGraphics.ColorSpace;
   using DradeZa.PDFGraphics.Rendering;
   using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

   #region Public class DrawImage
   /// <summary>
   ///   The DrawImage class is a container which contains the image data in
   ///   memory which is used for drawing.
   /// </summary>
   public partial class DrawImageTiny : IRenderableBitmapGDI
   {
      /// <summary>
      /// A channel must be strictly above this value for IsCloseToWhite to count it as near white.
      /// </summary>
      private const int WHITE_CUTOFF = 230;

      /// <summary>
      /// Default GDI+ palettes for 1 bpp and 8 bpp bitmaps, as ARGB ints, captured once by the
      /// static constructor; SetSize hands out clones so instances never edit these arrays.
      /// </summary>
      protected static int[] BMP1BIT_PALETTE_ENTRIES;
      protected static int[] BMP8BIT_PALETTE_ENTRIES;

      #region Protected MemberVariables

      protected int              m_iWidth;
      protected int              m_iHeight;
      protected int              m_iStride;

      protected PDFPixelFormat   m_ePDFPixelFormat;
      protected MaskType         m_eTransparencyFlags;
      protected BitmapPosition   m_oPosition;
      /// <summary>
      /// Null for non-indexed formats; for indexed formats, each pixel byte or bit pattern indexes
      /// into this ARGB table.
      /// </summary>
      protected int[]            m_oPaletteEntries;
      /// <summary>
      /// Rows of m_iStride bytes each, m_iHeight rows; may be shared with other instances after a
      /// shallow clone or CopyData.
      /// </summary>
      protected byte[]           m_oData;

      private   bool             m_bFirstObjDrawn = false;

      public IPDFGraphicsFactory PDFGraphicsFactory { get; private set; }
      #endregion

      #region Static Contructors

      /// <summary>
      /// Throwaway 1x1 indexed bitmaps are created only to read the palettes GDI+ assigns by
      /// default, then disposed at once.
      /// </summary>
      static DrawImageTiny()
      {
         using (Bitmap oBmp1Bit = new Bitmap(1, 1, PixelFormat.Format1bppIndexed))
         {
            BMP1BIT_PALETTE_ENTRIES = PaletteToIntArray(oBmp1Bit.Palette);
         }

         using (Bitmap oBmp8Bit = new Bitmap(1, 1, PixelFormat.Format8bppIndexed))
         {
            BMP8BIT_PALETTE_ENTRIES = PaletteToIntArray(oBmp8Bit.Palette);
         }
      }

      /// <summary>
      /// Converts each Color to its 32-bit ARGB value (alpha in the top byte, blue in the lowest);
      /// the loop running backwards has no effect on the result.
      /// </summary>
      public static int[] PaletteToIntArray(ColorPalette pPalette)
      {
         Color[] oColors = pPalette.Entries;
         int[] oIntEntries = new int[oColors.Length];

         for (int i = oColors.Length - 1; i >= 0; i--)
         {
            oIntEntries[i] = oColors[i].ToArgb();
         }

         return oIntEntries;
      }

      #endregion

      #region Public FromFile methods

      public static DrawImageTiny FromFile(IFileSource pFileSource, bool pInterpolate)
      {
         DrawImageTiny oImageRet = null;

         // The extension check is case-insensitive through ToUpper, so "x.tdl2" also takes the
         // compressed path.
         if (System.IO.Path.GetExtension(pFileSource.FilePath).ToUpper() == ".TDL2")
         {
            DeflateStream oDeflateStream = new DeflateStream(
               pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read),
               CompressionMode.Decompress);
            // The header is five Int32 values in this order: height, width, stride, pixel format,
            // palette count, followed by that many ARGB palette ints.
            BinaryReader oBR = new BinaryReader(oDeflateStream);
            try
            {
               Int32 iHeigth = oBR.ReadInt32();
               Int32 iWidth = oBR.ReadInt32();
               Int32 iStride = oBR.ReadInt32();
               PDFPixelFormat ePDFPixelFormat = (PDFPixelFormat)oBR.ReadInt32();
               Int32 iNumColors = oBR.ReadInt32();

               if (iNumColors < 0 || iNumColors > 256)
               {
                  throw new InvalidDataException("Invalid palette size in image file.");
               }

               int[] oColors = new int[iNumColors];
               for (int i = 0; i < iNumColors; i++)
               {
                  oColors[i] = oBR.ReadInt32(); 
               }

               // The stride is validated against the minimum for the width and format, so rows
               // can't be shorter than the pixels they must hold; a larger stride is accepted as
               // padding.
               if (iHeigth < 0 || iWidth < 0 || iStride < 0 ||
                   iStride < PDFBitmap.StrideSize(iWidth, ePDFPixelFormat))
               {
                  throw new InvalidDataException("Invalid image dimensions in image file.");
               }

               // The product is computed in long so that a large height times stride can't wrap
               // before the size check; e.g. height 100 and stride 12 give 1200 bytes.
               long lTotalSize = (long)iHeigth * iStride;
               if (lTotalSize > 0x7FFFFFC7) // Array.MaxLength, which net48 does not name
               {
                  throw new InvalidDataException("Invalid image size in image file.");
               }

               int iTotalSize = (int)lTotalSize;
               byte[] oData = new byte[iTotalSize];
               int iTotalRead = 0;
               // Pixel bytes are read straight from the decompression stream after the header;
               // Read may return fewer bytes than asked, so it loops, and if the stream ends early
               // the remaining bytes stay zero.
               while (iTotalRead < iTotalSize)
               {
                  int iRead = oDeflateStream.Read(oData, iTotalRead, iTotalSize - iTotalRead);
                  if (iRead <= 0)
                     break;
                  iTotalRead = iTotalRead + iRead;
               }
            
               oImageRet = new DrawImageNormal2(iWidth, iHeigth, ePDFPixelFormat, oColors, oData);
            }
            finally
            {
               // Closing the DeflateStream also closes the file stream beneath it, since it was
               // not opened with leaveOpen.
               oDeflateStream.Close();
            }
         }
         else
         {
            Stream oStreamFile = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);
            try
            {
               // GDI+ needs the source stream to stay open for the bitmap's lifetime, so the
               // bitmap is disposed inside the try, before the finally closes the stream;
               // FromBitmap copies the pixels out first.
               using (Bitmap bitmap = Image.FromStream(oStreamFile, false, false) as Bitmap)
               {
                  oImageRet = FromBitmap(bitmap, pInterpolate);
               }
            }
            finally
            {
               oStreamFile.Close();
            }
         }
         return oImageRet;
      }
      /// <summary>
      /// Sets pIsJpeg from the extension alone (case-insensitive .jpg or .jpeg), not from the file
      /// contents, and sets pDPI from the bitmap's horizontal resolution only.
      /// </summary>
      public static DrawImageTiny FromFile(string pFileName, bool pInterpolate, out bool pIsJpeg, out float pDPI)
      {
         DrawImageTiny oImageRet = null;

         string strExt = System.IO.Path.GetExtension(pFileName);
         if ((string.Compare(strExt, ".jpg", true) == 0) || (string.Compare(strExt, ".jpeg", true) == 0))
         {
            pIsJpeg = true;
         }
         else
         {
            pIsJpeg = false;
         }

         FileStream oFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
         try
         {
            using (Bitmap pBitmap = Image.FromStream(oFileStream, false, false) as Bitmap)
            {
               pDPI = pBitmap.HorizontalResolution;
               oImageRet = DrawImageTiny.FromBitmap(pBitmap, pInterpolate);
            }

         }
         finally
         {
            oFileStream.Close();
         }
   
         return oImageRet;
      }
      
      #endregion
      
      public static DrawImageTiny FromPDFBitmap(PDFBitmap pdfBitmap)
      {
         byte[] aData = pdfBitmap.GetBytes();

         return new DrawImageNormal2(pdfBitmap.Width, pdfBitmap.Height, pdfBitmap.PDFPixelFormat, pdfBitmap.PaletteEntries, aData);
      }
      
      /// <summary>
      /// Interpolated images go to DrawImageNormal2; otherwise the pixels are copied into a plain
      /// DrawImageTiny through Load.
      /// </summary>
      public static DrawImageTiny FromBitmap(Bitmap pBitmap, bool pInterpolate)
      {
         if (pInterpolate)
         {
            return DrawImageNormal2.FromBitmap(pBitmap);
         }
         else
         {
            return FromBitmap(pBitmap);
         }
      }

      
      /// <summary>
      /// Only non-interpolated images narrower or shorter than 8 pixels in one of the four listed
      /// formats get a tiny class: e.g. 4x10 24bpp gives DrawImageTiny, 1x1 gives DrawImageTiny1x1,
      /// while 4x10 interpolated or any other format falls through to DrawImageNormal2.
      /// </summary>
      public static DrawImageTiny CreateNew(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pInterpolate)
      {
         if (!pInterpolate && (pWidth < 8 || pHeight < 8))
         {
            switch (pPDFPixelFormat)
            {
               case PDFPixelFormat.Format1bppIndexed:
               case PDFPixelFormat.Format8bppIndexed: 
               case PDFPixelFormat.Format24bppRgb:
               case PDFPixelFormat.Format32bppArgb: 
                  return pWidth == 1 && pHeight == 1 ? new DrawImageTiny1x1(pPDFPixelFormat) : new DrawImageTiny(pWidth, pHeight, pPDFPixelFormat);
            }
         }

         DrawImageTiny dit = null;
         if (dit == null)
         {
            dit = new DrawImageNormal2(pWidth, pHeight, pPDFPixelFormat);
         }

         return dit;
      }
      
      /// <summary>
      /// SetSize recomputes the fields set just above, allocates a zeroed buffer and installs a
      /// default palette for indexed formats.
      /// </summary>
      public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat)
      {
         this.PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

         m_oPosition = new BitmapPosition();
         m_eTransparencyFlags = MaskType.None;
         m_iWidth = pWidth;
         m_iHeight = pHeight;
         m_ePDFPixelFormat = pPDFPixelFormat;
         m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);
            
         this.SetSize(pWidth, pHeight, pPDFPixelFormat, true);
      }

      /// <summary>
      /// Takes pData as given, without copying or checking its length against stride times height;
      /// an empty palette is stored as null so that later null checks treat it as absent.
      /// </summary>
      public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, 
                         int[] pPalette, byte[] pData)
      {
         this.PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

         m_oPosition = new BitmapPosition();
         m_eTransparencyFlags = MaskType.None;
         m_iWidth = pWidth;
         m_iHeight = pHeight;
         m_ePDFPixelFormat = pPDFPixelFormat;
         m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);
         m_oPaletteEntries = (pPalette == null || pPalette.Length == 0) ? null : pPalette; 
         m_oData = pData;
      }

      public static DrawImageTiny FromBitmap(Bitmap pBitmap)
      {
         return new DrawImageTiny(pBitmap);
      }

      /// <summary>
      /// The 1x1 24bpp values are placeholders; Load replaces size, format, stride, buffer and
      /// palette from the bitmap.
      /// </summary>
      protected DrawImageTiny(Bitmap pBitmap)
      {
         this.PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

         m_oPosition = new BitmapPosition();
         m_eTransparencyFlags = MaskType.None;
         m_iWidth = 1;
         m_iHeight = 1;
         m_ePDFPixelFormat = PDFPixelFormat.Format24bppRgb;
         m_iStride = PDFBitmap.StrideSize(m_iWidth, m_ePDFPixelFormat);
         Load(pBitmap);
      }

      /// <summary>
      /// With pFullClone false the pixel array is shared, so EqualsData between the two returns
      /// true and pixel writes affect both; the palette of an indexed format is always cloned, and
      /// a new BitmapPosition is made rather than copying the source's.
      /// </summary>
      public DrawImageTiny(DrawImageTiny pDitSource, bool pFullClone)
      {
         this.PDFGraphicsFactory = pDitSource.PDFGraphicsFactory;
         m_oPosition = new BitmapPosition();
         m_eTransparencyFlags = pDitSource.m_eTransparencyFlags;
         m_iWidth = pDitSource.Width;
         m_iHeight = pDitSource.Height;
         m_ePDFPixelFormat = pDitSource.PDFPixelFormat;
         m_iStride = PDFBitmap.StrideSize(m_iWidth, m_ePDFPixelFormat);
         // Only the indexed formats copy a palette; a null source palette stays null.
         switch (m_ePDFPixelFormat)
         {
            case PDFPixelFormat.Format1bppIndexed:
               m_oPaletteEntries = pDitSource.m_oPaletteEntries?.Clone() as int[];
               break;
            case PDFPixelFormat.Format8bppIndexed:
               m_oPaletteEntries = pDitSource.m_oPaletteEntries?.Clone() as int[];
               break;
         }
         
         if (pFullClone)
         {
            m_oData = new byte[pDitSource.m_oData.Length];
            pDitSource.m_oData.CopyTo(m_oData, 0);
         }
         else
         {
            m_oData = pDitSource.m_oData;
         }

      }
      
      #region Destructor/Page/Dispose
      
      /// <summary>
      /// Dispose only drops references and resets the position's points, so running it from the
      /// finalizer frees no unmanaged resources.
      /// </summary>
      ~DrawImageTiny()
      {
         this.Dispose();
      }

      IRenderableBitmap IRenderableBitmap.Clone()
      {
         return this.Clone();
      }

      /// <summary>
      /// A shallow clone: it shares the pixel array with this instance.
      /// </summary>
      public virtual DrawImageTiny Clone()
      {
         return new DrawImageTiny(this, false);
      }

      public virtual DrawImageTiny Clone(bool pFullClone)
      {
         return new DrawImageTiny(this, pFullClone);
      }
      
      public virtual void Dispose()
      {
         m_oData = null;

         m_oPosition?.ResetPoints(null);
         m_oPaletteEntries = null;
      }
      
      /// <summary>
      /// Compares array references, not contents, so two images with identical pixels in separate
      /// arrays are unequal.
      /// </summary>
      public bool EqualsData(DrawImageTiny pDrawImage)
      {
         return pDrawImage != null && this.m_oData == pDrawImage.m_oData;
      }
      #endregion

      /// <summary>
      /// Takes over the source's size, format, stride and palette. Without pFullCopy it adopts the
      /// source's array as returned by LockBitsByteArr in the source's own format, and the palette
      /// reference too, so both share them. Disposing the source afterwards only clears the
      /// source's references; this instance keeps the array alive.
      /// </summary>
      protected void CopyData(DrawImageTiny pSourceDrawImage,
                              MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
      {
         DrawImageTiny oDrawImageTiny = pSourceDrawImage;
         
         if(pFullCopy)
         {
            m_oData = new byte[oDrawImageTiny.m_oData.Length];
            oDrawImageTiny.m_oData.CopyTo(m_oData, 0);
         }
         else 
         {
            m_oData = oDrawImageTiny.LockBitsByteArr();
         }

         m_eTransparencyFlags = pMaskType;
         m_ePDFPixelFormat = oDrawImageTiny.PDFPixelFormat;
         m_iHeight = oDrawImageTiny.m_iHeight;
         m_iWidth = oDrawImageTiny.m_iWidth;
         m_iStride = oDrawImageTiny.m_iStride;
         m_oPaletteEntries = oDrawImageTiny.m_oPaletteEntries;

         if (pFullCopy && m_oPaletteEntries != null)
            m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];

         if (pDisposeSource)
            pSourceDrawImage.Dispose();
      }


      /// <summary>
      /// Existing pixels are discarded: the buffer is always reallocated, zero-filled, at stride
      /// times height. With pNewPalette false the palette is cleared, so callers such as Load must
      /// assign a palette only after calling this.
      /// </summary>
      internal void SetSize(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pNewPalette)
      {
         m_ePDFPixelFormat = pPDFPixelFormat;
         m_iWidth = pWidth;
         m_iHeight = pHeight;
         m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);

         if (pNewPalette)
         {
            switch (pPDFPixelFormat)
            {
               case PDFPixelFormat.Format1bppIndexed:
                  m_oPaletteEntries = BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
                  break;

               case PDFPixelFormat.Format8bppIndexed:
                  m_oPaletteEntries = BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
                  break;

               default:
                  m_oPaletteEntries = null;
                  break;
            }
         }
         else
         {
            m_oPaletteEntries = null;
         }

         try
         {
            m_oData = new byte[m_iStride * pHeight];
         }
         catch (OutOfMemoryException)
         {
            // One retry after a full collection; if the second allocation also fails, the
            // OutOfMemoryException propagates.
            GC.Collect();
            m_oData = new byte[m_iStride * pHeight];
         }
      }

      private unsafe void Load(Bitmap pBitmap)
      {
         Size         oSize = pBitmap.Size;
         BitmapData   oData = null;

         try
         {
            // Formats not listed are locked as 24bpp RGB, letting GDI+ convert them; premultiplied
            // ARGB is locked as plain ARGB, so GDI+ also does that conversion.
            switch (pBitmap.PixelFormat)
            {
               case PixelFormat.Format24bppRgb:
               default:
                  SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format24bppRgb, false);
                  oData = pBitmap.LockBits(new Rectangle(Point.Empty, oSize),
                                                 ImageLockMode.ReadWrite,
                                                 PixelFormat.Format24bppRgb);
                  break;
               case PixelFormat.Format32bppArgb:
               case PixelFormat.Format32bppPArgb:
                  SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format32bppArgb, false);
                  oData = pBitmap.LockBits(new Rectangle(Point.Empty, oSize),
                                                 ImageLockMode.ReadWrite,
                                                 PixelFormat.Format32bppArgb);
                  break;
               case PixelFormat.Format1bppIndexed:
                  SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format1bppIndexed, false);
                  m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);
                  oData = pBitmap.LockBits(new Rectangle(Point.Empty, oSize),
                                                 ImageLockMode.ReadWrite,
                                                 PixelFormat.Format1bppIndexed);
                  break;
               case PixelFormat.Format8bppIndexed:
                  SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format8bppIndexed, false);
                  m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);
                  oData = pBitmap.LockBits(new Rectangle(Point.Empty, oSize),
                                                 ImageLockMode.ReadWrite,
                                                 PixelFormat.Format8bppIndexed);
                  break;
               // GDI+ 4 bpp data is widened to 8 bpp indices, one byte per pixel; it keeps the
               // 16-entry palette and is handled apart because no raw row copy can change the bit
               // depth.
               case PixelFormat.Format4bppIndexed:
                  SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format8bppIndexed, false);
                  m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);
                  oData = pBitmap.LockBits(new Rectangle(Point.Empty, oSize),
                                                 ImageLockMode.ReadWrite,
                                                 PixelFormat.Format4bppIndexed);

                  int iStrideNew = oData.Stride;
                  int iWidthAbs = Math.Abs(oData.Stride);

                  int iTempHeight = m_iHeight;
                  int iTempWidth = m_iWidth;

                  --iTempHeight;
                  // Source bytes per row for 4 bpp, rounded up: width 5 gives 3 bytes, which
                  // expand to 6 destination bytes.
                  iWidthAbs = (iTempWidth + 1) / 2;
                  for (int iRow = iTempHeight; iRow >= 0; --iRow)
                  {
                     byte* pPointerSourceData = (byte*)oData.Scan0 + iRow * iStrideNew;
                     int iDestIndex = m_iStride * iRow;
                     for (int iCol = 0; iCol < iWidthAbs; ++iCol)
                     {
                        byte by = pPointerSourceData[iCol];
                        // The high nibble is the left pixel of the pair; e.g. 0x3A becomes indices
                        // 3 then 10.
                        m_oData[iDestIndex++] = (byte)(by >> 4);
                        m_oData[iDestIndex++] = (byte)(0xF & by);
                     }
                  }
                  // In ImageFlags, bit 2 is HasAlpha and bit 4 is HasTranslucent; either one marks
                  // the image as needing a manual mask. The early return skips the raw row copy
                  // below.
                  m_eTransparencyFlags = (pBitmap.Flags & 6) > 0 ? MaskType.ManualMask : MaskType.None;
                  return;
            }
            m_eTransparencyFlags = (pBitmap.Flags & 6) > 0 ? MaskType.ManualMask : MaskType.None;
            
            int iStride      = oData.Stride;
            // Copies the smaller of the source and destination row lengths, so a GDI+ stride that
            // differs from PDFBitmap.StrideSize can neither overrun the buffer nor read past the
            // source row.
            int iWidth       = Math.Abs(oData.Stride) < m_iStride ? Math.Abs(oData.Stride) : m_iStride;
            
            int iHeight      = m_iHeight;
            int iCurrentPos   = 0;
            
            --iHeight;

            for (; iHeight >= 0; --iHeight)
            {
               // Scan0 plus row times stride also works for bottom-up bitmaps whose stride is
               // negative; source row n always lands in destination row n, so no vertical flip
               // takes place.
               byte* pPointerSourceData = (byte*)oData.Scan0 + iHeight * iStride;
               iCurrentPos = m_iStride * iHeight;

               Marshal.Copy(new IntPtr(pPointerSourceData), m_oData, iCurrentPos, iWidth);
            }
         }
         finally
         {
            // oData is null if SetSize or LockBits threw, so UnlockBits runs only for a successful
            // lock.
            if (oData != null)
               pBitmap.UnlockBits(oData);
         }
      }

      /// <summary>
      /// Each entry is opaque grey with equal R, G and B: index 0x40 gives 0xFF404040. An existing
      /// array of 256 or more entries is reused, and entries past 255 are left unchanged.
      /// </summary>
      public void BuildGreyScalePalette()
      {
         if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
         {
            m_oPaletteEntries = new int[256];
         }

         for (int i = 0; i < 256; i++)
         {
            m_oPaletteEntries[i] = ((0xFF00 | i) << 8 | i) << 8 | i;
         }
      }

      /// <summary>
      /// When both entries are the same colour, the image holds one tone, so its luminance picks
      /// the single replacement: light colours map both entries to EndColor, dark ones to
      /// StartColor.
      /// </summary>
      public void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
      {
         if (m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
         {
            m_oPaletteEntries = new int[2];
         }

         if (m_oPaletteEntries[0] == m_oPaletteEntries[1])
         {
            int iColorInt = m_oPaletteEntries[0];
            byte b = (byte)iColorInt;
            byte g = (byte)(iColorInt >> 8);
            byte r = (byte)(iColorInt >> 16);

            // The weights 77+151+28 sum to 256, and adding 128 rounds the shift by 8; e.g.
            // R=G=B=200 gives (200*256+128)>>8 = 200.
            byte oGray = (byte)Math.Min(((r * 77 + g * 151 + b * 28 + 128) >> 8), 255);

            if (oGray >= 128)
            {
               m_oPaletteEntries[0] = pColorInterpolation.EndColor;
               m_oPaletteEntries[1] = pColorInterpolation.EndColor;
            }
            else
            {
               m_oPaletteEntries[0] = pColorInterpolation.StartColor;
               m_oPaletteEntries[1] = pColorInterpolation.StartColor;
            }
         }
         else
         {
            m_oPaletteEntries[0] = pColorInterpolation.StartColor;
            m_oPaletteEntries[1] = pColorInterpolation.EndColor;
         }
      }


      /// <summary>
      /// A 3-3-2 colour cube: bits 0-1 of the index scale by 85 into the lowest byte, bits 2-4 and
      /// 5-7 scale by 36 into the next two bytes. Level 7 would be 252, so it is raised to 255 to
      /// reach full intensity; index 0xFF gives 0xFFFFFFFF, and index 5 gives levels 85, 36 and 0.
      /// </summary>
      public void Build8BitScalePalette()
      {
         if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
         {
            m_oPaletteEntries = new int[256];
         }

         int b, g;
         for (int i = 0; i < 256; ++i)
         {
            int r = (i & 3) * 85;

            g = ((i >> 2) & 7) * 36;
            if (g > 250)
               g = 255;
            b = ((i >> 5) & 7) * 36;
            if (b > 250)
               b = 255;

            m_oPaletteEntries[i] = unchecked((int)0xff000000) | (b << 16) | (g << 8) | r;
         }
      }

      /// <summary>
      /// Feeds each grey level 0-255 through the interpolation, mapping a grey ramp onto its
      /// colours.
      /// </summary>
      public void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
      {
         if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
         {
            m_oPaletteEntries = new int[256];
         }

         for (int i = 0; i <= 255; i++)
         {
            m_oPaletteEntries[i] = pColorInterpolation.Interpolate((byte)i, (byte)i, (byte)i);
         }
      }

      /// <summary>
      /// Returns a new array and leaves the stored palette unchanged. Dividing by 256 through the
      /// shift slightly darkens results: 0x80FF0000 with alpha 128 gives red 255*128&gt;&gt;8 =
      /// 127. Fully opaque entries are copied as is.
      /// </summary>
      public int[] GetPalettePremultiplied()
      {
         if (m_oPaletteEntries == null)
            return null;
         int[] palette = new int[m_oPaletteEntries.Length];
         for (int i = 0; i < m_oPaletteEntries.Length; i++)
         {
            byte alpha = (byte)(m_oPaletteEntries[i] >> 24);
            if (alpha != 0xff)
            {
               byte b = (byte)(((m_oPaletteEntries[i] & 0xff) * alpha) >> 8);
               byte g = (byte)((((m_oPaletteEntries[i] & 0xff00) >> 8) * alpha) >> 8);
               byte r = (byte)((((m_oPaletteEntries[i] & 0xff0000) >> 16) * alpha) >> 8);
               palette[i] = (((alpha << 8 | r) << 8 | g) << 8 | b);
            }
            else
            {
               palette[i] = m_oPaletteEntries[i];
            }
         }
         return palette;
      }

      
      /// <summary>
      /// Only the pixel bytes feed the hash, so two images with equal bytes but different palette,
      /// size or format give the same Base64 string.
      /// </summary>
      public string ComputeChecksum()
      {
         byte[] oChecksum = BBMD5.ComputeHash(m_oData);
         return Convert.ToBase64String(oChecksum);
      }


      #region Properties
      public int Width
      {
         get
         {
            return m_iWidth;
         }
      }

      public int Height
      {
         get
         {
            return m_iHeight;
         }
      }

      public BBSize Size
      {
         get
         {
            return new BBSize(m_iWidth, m_iHeight);
         }
      }

      /// <summary>
      /// E.g. stride 12 and height 100 give 1200 bytes, padding included.
      /// </summary>
      public long GetByteSize()
      {
         return m_iStride * m_iHeight;
      }

      public int Stride
      {
         get
         {
            return m_iStride;
         }
      }

      public PDFPixelFormat PDFPixelFormat
      {
         get
         {
            return m_ePDFPixelFormat;
         }
      }

      public BitmapPosition Position
      {
         get
         {
            return m_oPosition;
         }
      }

      public bool IsDisposable
      {
         get;
         set;
      }

      public bool Interpolate
      {
         get
         {
            return false;
         }
      }
      
      internal MaskType TransparencyFlags
      {
         get
         {
            return m_eTransparencyFlags;
         }
      }
      #endregion

      #region IRenderingSurfaceBase methods

      public bool ShouldInvert
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// The array is pinned only while the handler runs, so the pointer must not be kept after it
      /// returns; the whole image is passed as one stripe of full height.
      /// </summary>
      public unsafe void BuildNextStripeLockBits(StripeBitsHandler pHandler)
      {
         fixed (byte* pByte = m_oData)
         {
            pHandler(new IntPtr(pByte), this.m_iStride, this.m_iHeight);
         }
      }

      #endregion

      #region IPDFBitmap methods

      public byte[] LockBitsByteArr()
      {
         return this.LockBitsByteArr(m_ePDFPixelFormat);
      }

      /// <summary>
      /// Returns the live array, not a copy. For another format it first calls ConvertPixelFormat
      /// and then returns whatever m_oData holds afterwards.
      /// </summary>
      public byte[] LockBitsByteArr(PDFPixelFormat pPDFPixelFormat)
      {
         if (pPDFPixelFormat == m_ePDFPixelFormat)
         {
            return m_oData;
         }
         else
         {
            this.ConvertPixelFormat(pPDFPixelFormat);
            return m_oData;
         }
      }

      /// <summary>
      /// Nothing to release, as LockBitsByteArr hands out the managed array without locking it.
      /// </summary>
      public void UnlockBitsByteArr()
      {
      }

      #endregion


      #region Private Methods
      /// <summary>
      /// Tests the three lowest bytes of an ARGB value, ignoring alpha: 0xFFF0F0F0 is close to
      /// white, but 0xFFF0E6F0 is not, because 0xE6 is exactly 230.
      /// </summary>
      private bool IsCloseToWhite(int pColor)
      {
         if ((pColor & 0xFF) <= WHITE_CUTOFF)
            return false;
         // The assignment shifts pColor in place, so the next test's single further shift reaches
         // the third byte.
         if (((pColor = (pColor >> 8)) & 0xFF) <= WHITE_CUTOFF)
            return false;
         if (((pColor >> 8) & 0xFF) <= WHITE_CUTOFF)
            return false;

         return true;
      }
      #endregion

   }
   #endregion
}
