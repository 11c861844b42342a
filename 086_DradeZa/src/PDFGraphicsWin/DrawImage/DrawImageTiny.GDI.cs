using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// The members of IRenderableBitmapGDI (and of its callers) that the newer DrawImageTiny pieces do not hold:
    /// drawing onto a System.Drawing Graphics, drawing to a rectangle, unscaled drawing, the palette and the
    /// native bitmap, and saving to the disk cache (Draw to rectangle, DrawTo rectangle, the debug draws, Save).
    /// </summary>
    public partial class DrawImageTiny
    {
        /// <summary>
        /// The palette of an indexed image (null for RGB formats); the array itself, not a copy.
        /// </summary>
        public int[] PaletteEntries
        {
            get { return m_oPaletteEntries; }
            set { m_oPaletteEntries = value; }
        }

        /// <summary>
        /// A GDI bitmap holding a copy of the pixels and palette. This method should only be used in rare cases,
        /// as it stands against the tiny image concept.
        /// </summary>
        public virtual PDFBitmapGDI GetNativeBitmap()
        {
            return new PDFBitmapGDI(m_iWidth, m_iHeight, m_ePDFPixelFormat, m_oData, m_oPaletteEntries);
        }

        /// <summary>
        /// A GDI bitmap laid over this image's own pixels at pFixedData (its locked, pinned bytes), so
        /// that what is drawn on it lands in this image. The bytes must stay pinned while it is used.
        /// </summary>
        public virtual PDFBitmapGDI GetNativeBitmap(IntPtr pFixedData)
        {
            return new PDFBitmapGDI(m_iWidth, m_iHeight, m_iStride, m_ePDFPixelFormat, pFixedData, m_oPaletteEntries);
        }

        /// <summary>
        /// Writes the image to a cache file: the deflated .TDL2 raw dump (as FromFile reads it) for a .TDL2 path,
        /// PNG for any other.
        /// </summary>
        public void Save(IFileSource pFileSource)
        {
            using (Stream oOutStream = pFileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.None))
            {
                if (Path.GetExtension(pFileSource.FilePath).ToUpper() != ".TDL2")
                {
                    Save(oOutStream, PDFImageFormat.Png);
                    return;
                }
                using (DeflateStream oDeflateStream = new DeflateStream(oOutStream, CompressionMode.Compress, true))
                {
                    oDeflateStream.Write(BitConverter.GetBytes(m_iHeight), 0, 4);
                    oDeflateStream.Write(BitConverter.GetBytes(m_iWidth), 0, 4);
                    oDeflateStream.Write(BitConverter.GetBytes(m_iStride), 0, 4);
                    oDeflateStream.Write(BitConverter.GetBytes((int)m_ePDFPixelFormat), 0, 4);
                    int iNumColors = m_oPaletteEntries == null ? 0 : m_oPaletteEntries.Length;
                    oDeflateStream.Write(BitConverter.GetBytes(iNumColors), 0, 4);
                    if (iNumColors > 0)
                    {
                        byte[] aPaletteData = new byte[iNumColors * 4];
                        Buffer.BlockCopy(m_oPaletteEntries, 0, aPaletteData, 0, aPaletteData.Length);
                        oDeflateStream.Write(aPaletteData, 0, aPaletteData.Length);
                    }
                    if (m_oData != null)
                    {
                        oDeflateStream.Write(m_oData, 0, m_oData.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the whole image onto the parallelogram of the draw points (the corners of its first row, then the
        /// first corner of its last row, in the Graphics' own space). A non-empty pBitmapRect is the device area
        /// being painted: an image whose box lies outside it is skipped (as StripedBitmapGDI does for its stripes).
        /// </summary>
        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            Draw(pGraphics, pBitmapRect, (ImageAttributes)null, pProgressUpdate, pCancel);
        }

        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
            {
                return;
            }
            BBPointF[] aDrawPoints = DrawPoints;
            if (!pBitmapRect.IsEmpty)
            {
                BBPointF[] aDevicePoints = (BBPointF[])aDrawPoints.Clone();
                new BBMatrix(pGraphics.Transform.Elements).TransformPoints(aDevicePoints);
                if (!PDFRectangle.GetBoundingRectNoneOrthogonal(aDevicePoints).IntersectsWith(pBitmapRect))
                {
                    return;
                }
            }
            PointF[] aDestPoints = new PointF[3]
            {
                new PointF(aDrawPoints[0].X, aDrawPoints[0].Y),
                new PointF(aDrawPoints[1].X, aDrawPoints[1].Y),
                new PointF(aDrawPoints[2].X, aDrawPoints[2].Y)
            };
            using (PDFBitmapGDI oBitmap = GetNativeBitmap())
            {
                InterpolationMode eOldMode = pGraphics.InterpolationMode;
                pGraphics.InterpolationMode = Interpolate ? InterpolationMode.HighQualityBilinear : InterpolationMode.NearestNeighbor;
                try
                {
                    pGraphics.DrawImage(oBitmap.Bitmap, aDestPoints, new RectangleF(0, 0, m_iWidth, m_iHeight), GraphicsUnit.Pixel, ia);
                }
                finally
                {
                    pGraphics.InterpolationMode = eOldMode;
                }
            }
            pProgressUpdate?.Invoke();
        }

        /// <summary>
        /// Draws to a rectangle instead of the image's own draw points (which are put back afterwards).
        /// </summary>
        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            // GDI+ wants the top left corner, top right corner, and bottom left corner
            BBPointF[] tempPoints = DrawPoints;
            try
            {
                ResetPoints(new BBPointF[3] { new BBPointF(pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height),
                                              new BBPointF(pDrawToRect.X + pDrawToRect.Width, pDrawToRect.Y + pDrawToRect.Height),
                                              new BBPointF(pDrawToRect.X, pDrawToRect.Y) });
                Draw(pGraphics, pBitmapRect, pProgressUpdate, pCancel);
            }
            finally
            {
                ResetPoints(tempPoints);
            }
        }

        /// <summary>
        /// Draws to a rectangle of the graphics' current space: the unit square is mapped onto it with Y flipped,
        /// then combined with the current transform.
        /// </summary>
        public void DrawTo(APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            float[] tempElements = new float[6] { pDrawToRect.Width, 0.0f, 0.0f, -pDrawToRect.Height, pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height };
            float[] destElements = DradeZa.Util.GraphicUtil.MatrixMultiply(pPDFGraphics.TransformElements, tempElements);
            DrawTo(pPDFGraphics, destElements, pDimParams, pProgressUpdate, pCancel, pSnapMode);
        }

        /// <summary>
        /// Draws the image pixel for pixel, without scaling, at pPoint.
        /// </summary>
        public void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint)
        {
            // A null target draws nothing. The pixels go through a native bitmap drawn as a render surface (the
            // graphics' DrawImageUnscaled of a renderable bitmap comes back here).
            if (pGraphics != null)
            {
                using (PDFBitmapGDI oBitmap = GetNativeBitmap())
                {
                    pGraphics.DrawRenderSurfaceUnscaled(oBitmap, pPoint);
                }
            }
        }

        /// <summary>
        /// Draws a masked image for debugging purposes ONLY: entry 0 of a two-entry palette becomes c (and stays so).
        /// </summary>
        public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c)
        {
            DrawUnscaledMaskedColorDebugOnly(g, BBPoint.Empty, c);
        }

        public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics pGraphics, BBPoint pPoint, BBColor c)
        {
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                m_oPaletteEntries[0] = c.ToArgb();
            }
            DrawUnscaled(pGraphics, pPoint);
        }
    }
}
