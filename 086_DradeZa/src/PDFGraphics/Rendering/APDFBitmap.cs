#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

using CS_BBFloat = System.Single;
using CS_BBByte = System.Byte;

using CS_BBFalse = System.Boolean;
using CS_BBTrue = System.Boolean;

using CS_BBColor = System.Int32;
using PointType = System.Drawing.Drawing2D.PathPointType; // GDI+ path point types, as Util/Clipping/PolyBase reads them
using CS_BBIndex = System.Int32;
using CS_BBCount = System.Int32;

using Mirilix.Core.Utilities;

using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Dependencies;

#endregion

using BBBitmap = System.Boolean;

namespace DradeZa.PDFGraphics.Rendering
{
    public abstract class APDFBitmap : PDFGraphicsTypes.IPDFBitmap, IDisposable
    {
        #region Protected Variables

        /// <summary>
        /// Shared by every instance as the starting corners: origin, one unit along the width, one
        /// unit along the height. Instances copy these values rather than keep this array, because
        /// the draw points are changed in place.
        /// </summary>
        protected static BBPointF[] UNIT_POINTS = new BBPointF[] { BBPointF.Empty, new BBPointF(1, 0), new BBPointF(0, 1) };

        protected Int32 m_iWidth;   //<! The width of the destination image in pixels.
        protected Int32 m_iHeight;   //<! The height of the destination image in pixels.
        protected Int32 m_iStride;   //<! The size of the physical width of the destination image in bytes.
        protected PDFPixelFormat m_ePDFPixelFormat;

        protected BBPointF[] m_oDrawPoints;     //<! The transform points for the bitmap in form expected by Win32 and GDI+.
        protected Boolean m_bDisposable; //<! Indicates if this memory needs to be free on the dispose call.

        //! <summary>
        //The resolution factor used to normalize the DPI for the Bitmap.
        //! </summary>
        protected Single m_fRenderScale;

        public BBColor MatteColor { get; set; } = BBColor.White;

        //! <summary>
        //Constructs a new instance of IPDFBitmap via the IPDFBitmapFactory interface.
        //! </summary>
        //! <param name="pPDFBitmapFactory">Factory class to create the true instance.</param>
        //! <param name="pWidth">The width of the image to create.</param>
        //! <param name="pHeight">The height of the image to create.</param>
        //! <param name="pPDFPixelFormat">The pixel format to create the bitmap with.</param>
        //! <param name="pRenderScale">The resolution factor to use when creating this bitmap.</param>
        protected APDFBitmap(IPDFGraphicsFactory pPDFGraphicsFactory, Int32 pWidth, Int32 pHeight, PDFPixelFormat pPDFPixelFormat, Single pRenderScale)
        {
            PDFGraphicsFactory = pPDFGraphicsFactory;
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iStride = StrideSize(pWidth, pPDFPixelFormat);
            m_fRenderScale = pRenderScale;
            m_ePDFPixelFormat = pPDFPixelFormat;
            // Copied into a fresh array so that TunePoints and TransformPoints, which write into
            // the elements, never alter UNIT_POINTS.
            m_oDrawPoints = new BBPointF[] { UNIT_POINTS[0], UNIT_POINTS[1], UNIT_POINTS[2] };
            m_bDisposable = false;
        }

        #endregion

        #region Bitmap Accessors

        public IPDFGraphicsFactory PDFGraphicsFactory
        {
            get;
            private set;
        }

        //! <sectionDescription>
        //Properties used to interact with the bitmap directly.
        //! </sectionDescription>

        #region Bitmap Properties

        public BBSize Size
        {
            get
            {
                return new BBSize(m_iWidth, m_iHeight);
            }
        }

        //! <summary>
        //The width of the destination image in pixels.
        //! </summary>
        public Int32 Width
        {
            get
            {
                return m_iWidth;
            }
        }

        //! <summary>
        //The height of the destination image in pixels.
        //! </summary>
        public Int32 Height
        {
            get
            {
                return m_iHeight;
            }
        }

        //! <summary>
        //The size of the physical width of the destination image in bytes.
        //! </summary>
        public Int32 Stride
        {
            get
            {
                return m_iStride;
            }
        }

        //! <summary>
        //The number of stripes the bitmap data is built in.
        //! </summary>
        public virtual Int32 StripeCount
        {
            get
            {
                return 1;
            }
        }

        //! <summary>
        //Get the position of the stride on the destination image.
        //! </summary>
        //! <param name="pLineIndex">The index to the stride line in the destination image.</param>
        public Int32 GetScanLinePosition(Int32 pLineIndex)
        {
            // Byte offset of a row inside the locked pixel data. It relies on every row being
            // padded to the same stride.
            return m_iStride * pLineIndex;
        }

        //! <summary>
        //Controls if the bitmap is or should be disposed.
        //! </summary>
        public Boolean IsDisposable
        {
            get
            {
                return m_bDisposable;
            }
            set
            {
                m_bDisposable = value;
            }
        }

        //! <summary>
        //What color format will the pixels in this bitmap be created in.
        //! </summary>
        public PDFPixelFormat PDFPixelFormat
        {
            get
            {
                return m_ePDFPixelFormat;
            }
        }

        //! <summary>
        //Given a pixel format width and height of image return the required stride size.
        //! </summary>
        //! <param name="pWidth">The width of the destination image in pixels.</param>
        //! <param name="pPixelFormat">The pixel format the bitmap will be in.</param>
        public static Int32 StrideSize(Int32 pWidth, PDFPixelFormat pPixelFormat)
        {
            Int32 striderSize = 0;
            switch (pPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    // Example: width 10 gives 1 byte plus 1 for the 2 leftover bits, which is 2,
                    // then padded to 4.
                    striderSize = (pWidth / 8);
                    if ((pWidth % 8) > 0)
                        ++striderSize;
                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    striderSize = pWidth;
                    break;
                case PDFPixelFormat.Format24bppRgb:
                default:
                    striderSize = pWidth * 3;
                    break;
                case PDFPixelFormat.Format32bppArgb:
                    striderSize = pWidth << 2;
                    break;
            }

            // Stride should align on full 4 bytes
            switch (striderSize % 4)
            {
                case 1: striderSize += 3; break;
                case 2: striderSize += 2; break;
                case 3: striderSize += 1; break;
            }

            return striderSize;
        }

        //! <summary>
        //The resolution factor used to normalize the DPI for the Bitmap.
        //! </summary>
        public Single RenderedScale
        {
            get
            {
                return m_fRenderScale;
            }

            set
            {
                m_fRenderScale = value;
            }
        }

        /// <summary>
        /// The transform points for the bitmap in form expected by Win32, GDI+ and PDF.
        /// [0] is the origin corner
        /// [1] is the corner along the width
        /// [2] is the corner along the height.
        /// </summary>
        public BBPointF[] DrawPoints
        {
            get
            {
                return m_oDrawPoints;
            }
        }

        /// <summary>
        /// This method should be called by any sub-type of Bitmap if you already
        /// know the-with and height of the image you have create. The default constructor
        /// set's the image points to the unit points {0,0}{1,0}{0,1}
        /// Do not pass the with and height if they are 1 pixel let the default happen.
        /// </summary>
        public virtual void TunePoints(Single pTuneWidth, Single pTuneHeight)
        {
            m_oDrawPoints[1].X = pTuneWidth;
            m_oDrawPoints[2].Y = pTuneHeight;
        }

        public virtual void TransformPoints(BBMatrix pTransform)
        {
            TransformPoints(pTransform.Elements);
        }

        /// <summary>
        /// Applies an affine matrix in the order a, b, c, d, e, f to the current corners, on top of
        /// any earlier transform. The array must hold at least 6 elements.
        /// </summary>
        public virtual void TransformPoints(Single[] pElements)
        {
            for (int i = 0; i < 3; ++i)
            {
                Single x, y;
                x = m_oDrawPoints[i].X;
                y = m_oDrawPoints[i].Y;

                m_oDrawPoints[i].X = pElements[0] * x + pElements[2] * y + pElements[4];
                m_oDrawPoints[i].Y = pElements[1] * x + pElements[3] * y + pElements[5];
            }
        }

        public void ResetTransformPoints(BBMatrix pTransform)
        {
            ResetTransformPoints(pTransform.Elements);
        }

        public void ResetTransformPoints(Single[] pElements)
        {
            // Start at the unit points.
            UNIT_POINTS.CopyTo(m_oDrawPoints, 0);

            // Transform and adjust dpi.
            for (int i = 0; i < 3; ++i)
            {
                Single x, y;
                x = m_oDrawPoints[i].X;
                y = m_oDrawPoints[i].Y;

                m_oDrawPoints[i].X = pElements[0] * x + pElements[2] * y + pElements[4];
                m_oDrawPoints[i].Y = pElements[1] * x + pElements[3] * y + pElements[5];
            }
        }

        /// <summary>
        /// Builds the three corners with the requested flips, using the fourth corner of the
        /// parallelogram (origin plus both edge vectors) where a flip needs it. Clone keeps the
        /// unflipped result apart from m_oDrawPoints, so later edits to the result leave the bitmap
        /// unchanged.
        /// </summary>
        public BBPointF[] GetDrawPoints(Boolean pFlipVertically, Boolean pFlipHorizontally, Boolean pFudge)
        {
            BBPointF[] rvData;
            Single upX = m_oDrawPoints[0].X - m_oDrawPoints[2].X;
            Single upY = m_oDrawPoints[0].Y - m_oDrawPoints[2].Y;
            // Corner opposite the origin: point [2] moved by the width edge ([1] minus [0]).
            // Example: [0]=(0,0), [1]=(4,0), [2]=(0,3) gives (4,3).
            BBPointF pt = new BBPointF(m_oDrawPoints[2].X + (m_oDrawPoints[1].X - m_oDrawPoints[0].X),
                                     m_oDrawPoints[2].Y + (m_oDrawPoints[1].Y - m_oDrawPoints[0].Y));
            if (pFlipVertically && pFlipHorizontally)
            {
                rvData = new BBPointF[] { pt, m_oDrawPoints[2], m_oDrawPoints[1] };
            }
            else if (!pFlipVertically && pFlipHorizontally)
            {
                rvData = new BBPointF[] { m_oDrawPoints[1], m_oDrawPoints[0], pt };
            }
            else if (pFlipVertically && !pFlipHorizontally)
            {
                rvData = new BBPointF[] { m_oDrawPoints[2], pt, m_oDrawPoints[0] };
            }
            else
            {
                rvData = (BBPointF[])m_oDrawPoints.Clone();
            }

            // The adjustment only runs when both sides exceed 25 pixels. Smaller images keep the
            // exact corners.
            if (pFudge && (Height > 25 && Width > 25))
            {
                // When the height edge has no X part, the X difference between [1] and [2] is used
                // in its place. This keeps the adjustment from being zero on axis-aligned
                // placements.
                if (BBMath.IsZero(upX)) // do not unpack in the if statment because of loose when member is float
                {
                    upX = m_oDrawPoints[1].X - m_oDrawPoints[2].X;
                }

                if (BBMath.IsZero(upY))
                {
                    upY = m_oDrawPoints[1].Y - m_oDrawPoints[2].Y;
                }

                // A placement that is not axis-aligned is returned with only the flips applied.
                switch (PDFRectangle.GetOrthogonalEnum(rvData))
                {
                    case OrthogonalEnum.None:
                        return rvData;
                    case OrthogonalEnum.TopLeftDown:
                    case OrthogonalEnum.TopRightDown:
                    case OrthogonalEnum.BottomLeftUp:
                    case OrthogonalEnum.BottomRightUp:
                        // One pixel of the placed image in page units: the edge length divided by
                        // the pixel count along the side that edge covers. The divisor is never
                        // zero here, because both sides are over 25.
                        upX = Math.Abs(upX / (Int32)Height);
                        upY = Math.Abs(upY / (Int32)Width);
                        break;
                    default:
                        upX = Math.Abs(upX / (Int32)Width);
                        upY = Math.Abs(upY / (Int32)Height);
                        break;
                }

                // The corner that does not share an X with the origin moves outward by that
                // amount, widening the image by about one pixel.
                if (BBMath.Compare(rvData[0].X, rvData[1].X) == 0)
                {
                    rvData[2].X += rvData[2].X > rvData[0].X ? upX : -upX;
                }
                else if (BBMath.Compare(rvData[0].X, rvData[2].X) == 0)
                {
                    rvData[1].X += rvData[1].X > rvData[0].X ? upX : -upX;
                }
                else
                {
                    rvData[0].X += rvData[0].X > rvData[1].X ? upX : -upX;
                }

                // The same outward move is applied along Y, using the one-pixel amount along Y.
                if (BBMath.Compare(rvData[0].Y, rvData[1].Y) == 0)
                {
                    rvData[2].Y += rvData[2].Y > rvData[0].Y ? upY : -upY;
                }
                else if (BBMath.Compare(rvData[0].Y, rvData[2].Y) == 0)
                {
                    rvData[1].Y += rvData[1].Y > rvData[0].Y ? upY : -upY;
                }
                else
                {
                    rvData[0].Y += rvData[0].Y > rvData[1].Y ? upY : -upY;
                }
            }

            return rvData;
        }

        public void ResetPoints()
        {
            m_oDrawPoints = new BBPointF[] { UNIT_POINTS[0], UNIT_POINTS[1], UNIT_POINTS[2] };
        }

        public void ResetPoints(BBRectangleF pRect)
        {
            // The origin corner is placed at the rectangle's bottom edge (Y plus height), and [2]
            // at Location. The image is therefore flipped vertically against the rectangle.
            BBPointF ul = pRect.Location;

            m_oDrawPoints = new BBPointF[] {
                new BBPointF (ul.X, ul.Y + pRect.Height),
                new BBPointF (ul.X + pRect.Width, ul.Y + pRect.Height),
                ul
            };
        }

        /// <summary>
        /// Keeps the caller's array itself, not a copy. Later transforms write into that array, and
        /// it must hold at least 3 points.
        /// </summary>
        public void ResetPoints(BBPointF[] pNewDrawPoints)
        {
            m_oDrawPoints = pNewDrawPoints;
        }

        public virtual Boolean Interpolate
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Other Methods

        //! <summary>
        //This is used to determine if the pallet is grey scale.
        //! </summary>
        public Boolean IsGrayScale()
        {
            if (m_ePDFPixelFormat == PDFPixelFormat.Format8bppIndexed)
            {
                // Check if this is a gray scale image.
                int[] entries = PaletteEntries;
                if (entries != null && entries.Length == 256)
                {
                    int last = -1;
                    foreach (int entry in entries)
                    {
                        byte blu = (byte)entry;
                        byte gre = (byte)(entry >> 8);
                        byte red = (byte)(entry >> 16);

                        if (blu != gre || gre != red || blu <= last)
                        {
                            return false;
                        }

                        last = blu;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Outline as a closed parallelogram: the width corner, the origin, the height corner, then
        /// the corner opposite the origin.
        /// </summary>
        public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
        {
            BBPointF[] points = new BBPointF[4];
            Byte[] types = new Byte[4];

            points[0] = m_oDrawPoints[1];
            points[1] = m_oDrawPoints[0];
            points[2] = m_oDrawPoints[2];
            points[3] = new BBPointF(
                m_oDrawPoints[1].X - m_oDrawPoints[0].X + m_oDrawPoints[2].X,
                m_oDrawPoints[1].Y - m_oDrawPoints[0].Y + m_oDrawPoints[2].Y);

            types[0] = (Byte)PointType.Start;
            types[1] = (Byte)PointType.Line;
            types[2] = (Byte)PointType.Line;
            types[3] = (Byte)PointType.Line | (Byte)PointType.CloseSubpath;

            return pPDFGraphics.CreateGraphicsPath(points, types);
        }

        #endregion

        #endregion

        #region Abstract Methods

        public abstract void Dispose();
        public abstract IPDFBitmap Clone();
        public abstract IPDFBitmap Clone(Boolean pFullClone);
        public abstract IPDFBitmap CopyRectangle(BBRectangle pSubRect);

        public abstract IPDFBitmap GetPDFBitmap();
        public abstract IPDFBitmap GetPDFBitmap(System.IntPtr pFixedDataPtr);

        public abstract void RotateFlip(PDFRotateFlipType pRotateFlipType);

        public abstract void SetResolution(Single pHorizonalDPI, Single pVerticalDPI);

        public abstract Single HorizontalResolution { get; }
        public abstract Single VerticalResolution { get; }

        public abstract void Save(Stream pStream, PDFImageFormat pImageFormat);
        public abstract void Save(String pStream, PDFImageFormat pImageFormat);

        // Bitmap memory methods
        public abstract System.IntPtr LockBits();
        public abstract void UnlockBits();

        public abstract Byte[] LockBitsByteArr();
        public abstract Byte[] LockBitsByteArr(PDFPixelFormat pDFPixelFormat);
        public abstract void UnlockBitsByteArr();

        public abstract Boolean IsBlackAndWhite();

        public abstract Byte[] ConvertPixelFormatRow(Byte[] pRowData, PDFPixelFormat pPDFPixelFormat, Int32 pRowIndex);
        public abstract Boolean ConvertPixelFormat(PDFPixelFormat pPDFPixelFormat);

        public delegate Boolean ProcessPixel(Int32 x, Int32 y, Int32 value);
        public abstract void ProcessPixels(ProcessPixel pProcessor);

        public abstract void Clear(BBColor pColor);

        //! /// <sectionDescription>
        //Methods for filling areas in the bitmap
        //! /// </sectionDescription>

        #region Fill Methods
        // Fill method. Can be used for setting background color or for annotations

        //! /// <summary>
        //Fills the given path in the bitmap with the given color
        //! /// </summary>
        //! /// <param name="pColor">The Color to be used when filling the path</param>
        //! /// <param name="pPath">The path to be filled</param>
        public abstract void FillPath(BBColor pColor, PDFPath pPath);

        //! /// <summary>
        //Fills the given path in the bitmap with the given color
        //! /// </summary>
        //! /// <param name="pColor">The Color to be used when filling the path</param>
        //! /// <param name="pPath">The path to be filled</param>
        public abstract void FillPath(BBColor pColor, PDFPath pPath, BBMatrix pMatrix);

        public abstract void FillRectangle(BBColor pColor, BBRectangle pRectangle);

        #endregion

        #endregion


        #region Creating Bitmaps and other graphic objects

        #endregion

        #region Diagnostics

        //! /// <summary>
        //Compute the checksum for the image data.
        //! /// </summary>
        public abstract String ComputeChecksum();

        #endregion

        #region Mask Generation


        public abstract Boolean IsSolidColor(out BBColor pColor);
        public abstract Boolean IsSolidColor(out BBColor pColor, Int32 pColorPlay, Boolean pSizeLimit);

        public abstract void InitalizeImageMask(bool pFirstObjDrawn);
        public abstract Boolean IsImageMaskColor { get; }
        public abstract void SetImageMaskColor(BBColor pFillColor, Boolean pPrinting);

        public abstract void SetLayerMaskColor();

        /// <summary>
        /// Single-colour form of ApplyMaskColors. The colour is compared by its ARGB value.
        /// </summary>
        public void ApplyMaskColor(BBColor pTransparentColor)
        {
            HashSet<int> colors = new HashSet<int>();
            colors.Add(pTransparentColor.ToArgb());
            ApplyMaskColors(colors);
        }

        public abstract void ApplyMaskColors(HashSet<Int32> colors);

        public abstract void ApplyImageMask(IPDFBitmap sMaskPDFBitmap, BBColor pColor);

        public abstract IPDFBitmap ApplySMask(Page pPage, IPDFBitmap sMaskPDFBitmap);
        public abstract IPDFBitmap GetSMask();
        public abstract Boolean CheckImageMaskForTransparency();

        #endregion

        #region Palette Operations

        /// <summary>
        /// Packs each palette entry as red, green, blue bytes and writes them as a hex string
        /// inside angle brackets. Example: entry 0x00FF8000 becomes FF8000. Alpha bits are dropped.
        /// An empty palette gives "&lt;&gt;".
        /// </summary>
        public string PaletteEntriesAsString
        {
            get
            {
                var palette = PaletteEntries;
                var paletteBytes = new byte[palette.Length * 3];

                int arrayCounter = 0;
                foreach (var entry in palette)
                {
                    paletteBytes[arrayCounter++] = (byte)(entry >> 16);
                    paletteBytes[arrayCounter++] = (byte)(entry >> 8);
                    paletteBytes[arrayCounter++] = (byte)entry;
                }

                // BitConverter writes uppercase pairs separated by dashes. The dashes are removed
                // below.
                string hexString = BitConverter.ToString(paletteBytes);

                return "<" + hexString.Replace("-", String.Empty) + ">";
            }
        }

        public abstract Int32[] PaletteEntries { get; set; }
        public abstract Int32[] PaletteEntriesReset();
        public abstract Int32[] PaletteEntriesTryBuild();
        public abstract void BuildGreyScalePalette();
        public abstract void Build1BitScalePalette(ColorInterpolation pColorInterpolation);
        public abstract void Build8BitScalePalette();
        public abstract void Build8BitScalePalette(ColorInterpolation pColorInterpolation);
        public abstract Boolean TryParseGrayScale();

        //! <summary>
        //Convert to monochrome image.
        //! </summary>
        public abstract Boolean ConvertToMonochrome();

        public abstract Boolean ConvertToGrayscale();

        public abstract Boolean ConvertTo8BitColor();

        public abstract Boolean ConvertToColorScale(ColorInterpolation pImageColorInterpolation);

        public abstract Boolean AdjustHueLuminositySaturation(Single pImageHue, Single pImageLuminosity, Single pImageSaturation);

        #endregion

        /// <summary>
        /// Draws this bitmap scaled onto a new 24bpp bitmap at render scale 1. The graphics object
        /// is disposed before the result is converted and returned.
        /// </summary>
        public virtual PDFGraphicsTypes.IPDFBitmap DownSample(Int32 pWidth, Int32 pHeight)
        {
            // Drawn through the graphics factory's renderer as PDFBitmap.DownSample does: this bitmap's pixels (a copy,
            // which the PDFBitmap owns) as a renderable, onto a render surface of the new size; the result is handed
            // back as a 24bpp IPDFBitmap of the environment's factory.
            PDFBitmap oSource = new PDFBitmap(Width, Height, PDFPixelFormat, PaletteEntries, (Byte[])LockBitsByteArr().Clone());
            UnlockBitsByteArr();
            IRenderSurface rvData = PDFGraphicsFactory.CreateRenderSurface(pWidth, pHeight);
            APDFGraphics tmp = PDFGraphicsFactory.CreatePDFGraphics(rvData, APDFGraphicsType.Normal);
            tmp.DrawImage(PDFGraphicsFactory.CreateRenderableBitmap(oSource), new BBRectangleF(0, 0, pWidth, pHeight), null, null, PixelSnapMode.Grow);
            tmp.Dispose();
            PDFBitmap oResult = rvData.GetPDFBitmap();
            Byte[] aData = oResult.GetBytes(PDFPixelFormat.Format24bppRgb);
            return Factory.Worker.CreatePDFBitmap(oResult.Width, oResult.Height, oResult.PDFPixelFormat, aData, oResult.PaletteEntries);
        }

        //! <summary>
        //Builds the next "stripe" of pixels for bitmap. Should not be used to pipe the entire bitmap.
        //! </summary>
        //! <param name="pHeight">The height of the strip of data returned from the method call.</param>
        //! <returns>The data of the next strip of the bitmap in the pixel format of the bitmap.</returns>
        public abstract Byte[] BuildNextStripeLockBits(out Int32 pHeight);

        public virtual Boolean IsStrideBroken()
        {
            return false;
        }
    }
}
