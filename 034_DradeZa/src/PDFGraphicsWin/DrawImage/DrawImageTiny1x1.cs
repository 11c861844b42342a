/*
 * Represents a one-pixel image whose content is a single packed ARGB color in m_iColor, which
 * BuildColorData fills from an alpha and a dim value before each use. Color1x1 and GetNativeBitmap
 * expose that color. DrawToFast paints it straight into the locked 32bpp background of a
 * PDFGraphicsGDIBuffered. For orthogonal placement it covers the whole target rectangle; otherwise
 * it paints only the pixels that map back into the unit square. Clones copy the cached alpha, dim
 * value and color.
 */
using System;
using BBColor = Mirilix.Core.Graphics.BBColor;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Dependencies;
using Mirilix.Core.SharedUtilities.Text;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Dependencies;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended.XObjects;
using Mirilix.Core.Graphics.Controls;
using Mirilix.Core.Utilities.Visuals;
using Mirilix.Core.Utilities.Visuals.BitmapTools;
using DradeZa.PDFGraphicsWin.GDI;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
  public partial class DrawImageTiny1x1 : DrawImageTiny
  {
    #region Fields
    private int m_iLastAlpha;

    private int m_iLastDimValue;

    /// <summary>
    /// Packed ARGB with alpha in the top byte; DrawToFast reads it and GetNativeBitmap splits it
    /// into bytes.
    /// </summary>
    private int m_iColor;
    #endregion

    #region Constructors
    public DrawImageTiny1x1(PDFPixelFormat pPDFPixelFormat)
      : base(1, 1, pPDFPixelFormat)
    {
      m_iLastAlpha = -1;
      m_iLastDimValue = -2;
      m_iColor = 0;
    }

    public static DrawImageTiny1x1 FromBitmap(Bitmap pBitmap)
    {
      return new DrawImageTiny1x1(pBitmap);
    }

    protected DrawImageTiny1x1(Bitmap pBitmap)
      : base(pBitmap)
    {
      m_iColor = 0;
    }

    public DrawImageTiny1x1(DrawImageTiny1x1 pDitSource, bool pFullClone)
      : base(pDitSource, pFullClone)
    {
      m_iLastAlpha = pDitSource.m_iLastAlpha;
      m_iLastDimValue = pDitSource.m_iLastDimValue;
      m_iColor = pDitSource.m_iColor;
    }
    #endregion

    #region Override DrawImageTiny Members
    #region Methods
    public override DrawImageTiny Clone()
    {
      return new DrawImageTiny1x1(this, false);
    }

    public override DrawImageTiny Clone(bool pFullClone)
    {
      return new DrawImageTiny1x1(this, pFullClone);
    }
    #endregion
    #endregion

    #region DrawImageTiny1x1 Members
    #region Properties
    internal int Color1x1
    {
      get
      {
        // Built at full alpha with dim value 0xFF, whereas GetNativeBitmap passes -1.
        BuildColorData(0xFF, 0xFF);
        return m_iColor;
      }
    }
    #endregion
    #endregion

    #region IRenderableBitmapGDI methods
    public override PDFBitmapGDI GetNativeBitmap()
    {
      BuildColorData(0xFF, -1);

      Byte[] iData = new Byte[4];

      // Written low byte first, giving B, G, R, A order in the buffer; for example, 0x80FF0000
      // becomes 00 00 FF 80.
      iData[0] = (byte)m_iColor;
      iData[1] = (byte)(m_iColor >> 8);
      iData[2] = (byte)(m_iColor >> 16);
      iData[3] = (byte)(m_iColor >> 24);

      return new PDFBitmapGDI(1, 1, PDFPixelFormat.Format32bppArgb, iData);
    }
    #endregion

    #region DrawImageTiny methods
    protected override unsafe void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, int pDTValue)
    {
      int iHeight = pIntercestRect.Height;
      int iWidth = pIntercestRect.Width;
      // An empty intersection leaves nothing to lock or paint.
      if (iHeight == 0 || iWidth == 0)
        return;

      BitmapData oMyData = null;
      int iSourceStride = 0;

      try
      {
        byte iAlpha = pPDFGraphics.FillOpacity;
        // When the image carries its own SMask, the graphics object's soft mask is not applied
        // here; otherwise SMaskData itself may still be null.
        byte[] iMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
        GraphicsUtil.BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

        // Only the intersection rectangle is locked, so scan-line x and y are relative to its
        // corner, while the mask is indexed over the whole background.
        oMyData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(),
          ImageLockMode.ReadWrite,
          PixelFormat.Format32bppArgb);

        iSourceStride = oMyData.Stride;

        BuildColorData(iAlpha, pDTValue);

        ColorType eColorType = ColorType.Simple;

        // Simple overwrites pixels, Mid blends through ProcessColor, and Full also weights each
        // pixel by a mask byte. For example, color 0x80FF0000 with Normal blend, no mask and
        // MaskType.None has alpha 0x80, so Mid is chosen.
        if (iMask != null)
          eColorType = ColorType.Full;
        else if ((m_iColor & unchecked((int)0xFF000000)) != unchecked((int)0xFF000000) ||
                 iBlendMode != GraphicsUtil.BlendModeEnum.Normal ||
                 m_eTransparencyFlags != MaskType.None)
          eColorType = ColorType.Mid;

        if (pOrthogonalEnum == OrthogonalEnum.None)
        {
          BBRectangle oUnitRectangle = new BBRectangle(0, 0, 1, 1);
          // This matrix maps the unit square onto pPoints; once inverted, it takes a device pixel
          // back to image space, where only [0,1) on each axis belongs to the pixel.
          BBMatrix oMatrix = new BBMatrix(oUnitRectangle, pPoints);

          oMatrix.Invert();

          float[] iMatrixElements = oMatrix.Elements;

          float fStartX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
          float fStartY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;

          for (int y = iHeight - 1; y >= 0; y--)
          {
            // Row-major index into the background-sized mask; for example, background width 800,
            // rect at (10,20) and y 2 give 22*800+10 = 17610.
            int iOffsetMask = (pIntercestRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pIntercestRect.X;

            int* pSourceScanLine = (int*)((byte*)oMyData.Scan0 + y * iSourceStride);
            float fTempY = fStartY + y;

            float fCurX = fStartX;

            // Precomputes the per-row terms of x' = m0*x + m2*y + m4 and y' = m1*x + m3*y + m5, so
            // the inner loop needs only two multiply-adds per pixel.
            float fRowX = iMatrixElements[2] * fTempY + iMatrixElements[4];
            float fRowY = iMatrixElements[3] * fTempY + iMatrixElements[5];

            for (int x = 0; x < iWidth; x++)
            {
              float ptX = iMatrixElements[0] * fCurX + fRowX;
              float ptY = iMatrixElements[1] * fCurX + fRowY;
              fCurX++;

              // The >= 0 tests reject points such as -0.5, which truncate to 0 and would otherwise
              // pass Contains. Only points inside [0,1) on both axes are painted.
              if (ptX >= 0 && ptY >= 0 && oUnitRectangle.Contains((int)ptX, (int)ptY))
              {
                switch (eColorType)
                {
                  case ColorType.Simple:
                    pSourceScanLine[x] = m_iColor;
                    break;
                  case ColorType.Mid:
                    pSourceScanLine[x] = APDFGraphics.ProcessColor(pSourceScanLine[x], m_iColor, iBlendMode);
                    break;
                  case ColorType.Full:
                    pSourceScanLine[x] = APDFGraphics.ProcessColor(pSourceScanLine[x], iMask[x + iOffsetMask], m_iColor, iBlendMode);
                    break;
                  default:
                    continue;
                }
              }
            }
          }
        }
        else
        {
          // With orthogonal placement, every locked pixel is painted without a containment test.
          switch (eColorType)
          {
            case ColorType.Simple:
              for (int y = iHeight - 1; y >= 0; y--)
              {
                int* pSourceScanLine = (int*)((byte*)oMyData.Scan0 + y * iSourceStride);
                for (int x = 0; x < iWidth; x++)
                {
                  pSourceScanLine[x] = m_iColor;
                }
              }
              break;
            case ColorType.Mid:
              for (int y = iHeight - 1; y >= 0; y--)
              {
                int* pSourceScanLine = (int*)((byte*)oMyData.Scan0 + y * iSourceStride);
                for (int x = 0; x < iWidth; x++)
                {
                  pSourceScanLine[x] = APDFGraphics.ProcessColor(pSourceScanLine[x], m_iColor, iBlendMode);
                }
              }
              break;
            case ColorType.Full:
              for (int y = iHeight - 1; y >= 0; y--)
              {
                int iOffsetMask = (pIntercestRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pIntercestRect.X;

                int* pSourceScanLine = (int*)((byte*)oMyData.Scan0 + y * iSourceStride);
                for (int x = 0; x < iWidth; x++)
                {
                  pSourceScanLine[x] = APDFGraphics.ProcessColor(pSourceScanLine[x], iMask[x + iOffsetMask], m_iColor, iBlendMode);
                }
              }
              break;
          }
        }
      }
      finally
      {
        // Unlocks only if LockBits succeeded, so a failed lock does not cause a second exception
        // here.
        if (oMyData != null)
        {
          (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(oMyData);
        }
      }
    }
    #endregion
  }
}
