/*
 * Adds several helpers to DrawImageTiny: a scan of the raw pixel buffer for a packed color value,
 * saving through a native GDI bitmap, scan-line offsets, and fresh palette arrays for the indexed
 * formats. CheckForValue walks m_oData row by row using m_iStride and reads each pixel in the
 * layout given by m_ePDFPixelFormat. Pixel formats it does not handle fall through to false.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Dependencies;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics.Controls;
using DradeZa.Util;
using Mirilix.Core.Utilities.Visuals;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GDI;
using Mirilix.Core.Utilities.Visuals.BitmapTools;
using Mirilix.Core.Utilities.Dependencies;
using System.Drawing.Text;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
  public partial class DrawImageTiny : IRenderableBitmapGDI
  {
    #region EmbeddedTypes
    private enum ClipState
    {
      none,
      contains,
      intersects,
      clipped
    }

    /// <summary>
    /// In DrawImageTiny1x1.DrawToFast, SMask causes the graphics object's SMaskData to be ignored,
    /// and any value other than None sends drawing through the blending path.
    /// </summary>
    protected internal enum MaskType
    {
      None,
      ColorMask,
      Simple,
      SMask
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns as soon as one byte or pixel decides the answer. For 1bpp the value is inverted:
    /// pValue 0 becomes a search for any byte other than 255, and any other pValue becomes a search
    /// for any byte other than 0.
    /// </summary>
    private bool CheckForValue(int pValue) // pValue=r<<16|g<<8|b
    {
      int iOffsetCrossed;

      switch (m_ePDFPixelFormat)
      {
        case PDFPixelFormat.Format1bppIndexed:
          // Gives the bytes per 1bpp row and the bits used in the last byte; a width of 10 gives 2
          // bytes with 2 extra bits.
          int iWidthCrossed = m_iWidth / 8 + ((m_iWidth % 8 != 0) ? 1 : 0);
          int iExtraBits = m_iWidth % 8;

          if (pValue == 0)
            pValue = 255;
          else
            pValue = 0;

          byte iLastMask = 0;
          int iWidthIndex = iWidthCrossed - 1;

          // With 2 extra bits, the 0 case masks 0xC0 (the two used high bits) and the 255 case
          // masks 0x3F (the padding bits), so padding never affects the result.
          if (iExtraBits > 0)
          {
            switch (pValue)
            {
              case 0:
                iLastMask = (byte)(255 - (((1 << (8 - iExtraBits)) - 1)));
                break;
              case 255:
                iLastMask = (byte)((1 << (8 - iExtraBits)) - 1);
                break;
              default:
                break;
            }
          }

          for (int i = m_iHeight - 1; i >= 0; i--)
          {
            iOffsetCrossed = i * m_iStride;
            for (int j = 0; j < iWidthCrossed; j++)
            {
              if (j == iWidthIndex && iExtraBits > 0)
              {
                switch (pValue)
                {
                  case 0:
                    if ((m_oData[j + iOffsetCrossed] & iLastMask) != 0)
                      return true;

                    break;
                  case 255:
                    if ((m_oData[j + iOffsetCrossed] | iLastMask) != 255)
                      return true;

                    break;
                  default:
                    continue;
                }

                continue;
              }

              if (m_oData[j + iOffsetCrossed] != pValue)
                return true;
            }
          }
          break;

        case PDFPixelFormat.Format8bppIndexed:
          for (int i = 0; i < m_iHeight; i++)
          {
            iOffsetCrossed = i * m_iStride;

            for (int j = 0; j < m_iWidth; j++)
            {
              if (m_oData[iOffsetCrossed + j] == pValue)
                return true;
            }
          }
          break;

        case PDFPixelFormat.Format24bppRgb:
          for (int i = 0; i < m_iHeight; i++)
          {
            iOffsetCrossed = i * m_iStride;

            for (int j = 0; j < m_iWidth; j++)
            {
              // Bytes are stored as B, G, R, so shifting byte 2 left by 16 rebuilds r<<16|g<<8|b.
              if (((((m_oData[iOffsetCrossed + j * 3 + 2] << 8) | m_oData[iOffsetCrossed + j * 3 + 1]) << 8) | m_oData[iOffsetCrossed + j * 3 + 0]) == pValue)
                return true;
            }
          }
          break;

        // A little mor care needs to be taken here because we have an alpha!
        case PDFPixelFormat.Format32bppArgb:
          for (int i = 0; i < m_iHeight; i++)
          {
            iOffsetCrossed = i * m_iStride;

            for (int j = 0; j < m_iWidth; j++)
            {
              // All four bytes go into the compared value, with alpha in the top byte, so alpha is
              // part of the match.
              if (((((((m_oData[iOffsetCrossed + j * 4 + 3] << 8) | m_oData[iOffsetCrossed + j * 4 + 2]) << 8) | m_oData[iOffsetCrossed + j * 4 + 1]) << 8) | m_oData[iOffsetCrossed + j * 4 + 0]) == pValue)
                return true;
            }
          }
          break;
      }

      return false;
    }

    public void Save(System.IO.Stream pStream, PDFImageFormat pImageFormat)
    {
      // The native bitmap exists only for this write and is disposed afterwards.
      using (PDFBitmapGDI oPDFBitmapGDI = this.GetNativeBitmap())
      {
        oPDFBitmapGDI.Save(pStream, pImageFormat);
      }
    }
    #endregion

    #region IDrawImageTiny Members
    #region Properties
    public int GetScanLinePosition(int pLineIndex)
    {
      return (int)(m_iStride * pLineIndex);
    }

    public string PaletteEntriesAsString
    {
      get
      {
        return PDFBitmap.GetPaletteEntriesAsString(this.PaletteEntries);
      }
    }
    #endregion

    #region Methods
    public bool IsStrideBroken()
    {
      return false;
    }

    public static int[] BuildPaletteArray(PDFPixelFormat pFormat)
    {
      switch (pFormat)
      {
        case PDFPixelFormat.Format1bppIndexed:
          // The arrays are cloned so callers can change a palette without touching the shared
          // static entries. Non-indexed formats get null.
          return BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
        case PDFPixelFormat.Format8bppIndexed:
          return BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
        default:
          return null;
      }
    }
    #endregion
    #endregion
  }
}
