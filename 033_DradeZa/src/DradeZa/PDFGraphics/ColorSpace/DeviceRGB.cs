/*
 * Turns packed PDF image samples in a three-component RGB space into 24-bit bitmaps, turns bitmaps
 * back into R,G,B byte arrays, and converts component values into colours. GetImage sets up
 * per-component lookup state once, then walks the draw image stripe by stripe, reading one packed
 * source row per scan line and writing blue, green, red bytes into the locked bitmap. Each stripe
 * is locked by BuildNextBitmapLockBits before its scan-line pointers are used, and it is unlocked
 * in a finally block. GetData and GetStream reorder locked pixel bytes into red, green, blue
 * order, with or without row padding.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa.Util;


/*
 * 	DeviceRGB
 * 	---------
 * 
 * 	DeviceRGB is a device-dependent RGB color space. The components for this space
 * 	are red, green, and blue, respectively, with range 0.0 to 1.0, with 0 representing
 * 	the minimum intensity and 1 the maximum.
 * 
 * 
 * 	Parameters
 * 	----------
 * 
 * 	This color space takes no additional parameters
 * 
 * 	
 */
namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// The component count is fixed at 3 by both constructors and drives the row length computed in
    /// GetImage.
    /// </summary>
    internal class DeviceRGB : AColorSpace
    {
        /// <summary>
        /// One 0..1 range pair per component, in red, green, blue order; the base receives it as
        /// the fallback decode array.
        /// </summary>
        public static float[] DEFAULT_DECODEARRAY = new float[] { 0.0f, 1.0f, 0.0f, 1.0f, 0.0f, 1.0f };

        /// <summary>
        /// With no decode array given, the lookup is built up front for 8-bit samples and the space
        /// is marked simple.
        /// </summary>
        public DeviceRGB()
            : base(null, DEFAULT_DECODEARRAY)
        {
            m_iComponentCount = 3;
            SetDecodeMapLUT(8, m_iComponentCount);
            m_bSimple = true;
        }

        /// <summary>
        /// Only the component count is set here; the lookup for the actual bit depth is built later
        /// by GetImage.
        /// </summary>
        public DeviceRGB(PDFArray pDecodeArray)
            : base(pDecodeArray, DEFAULT_DECODEARRAY)
        {
            m_iComponentCount = 3;
        }

        #region Properties

        public override string Name { get { return "DeviceRGB"; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Decodes pHeight rows of pWidth pixels from pStream into a new 24bpp draw image; pStream
        /// must be positioned at the first row.
        /// </summary>
        public unsafe override ADrawImage GetImage(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, bool pAllowStripping, bool pInterpolate)
        {
            // This choice is made once per call and fixes both the lookup setup and which inner
            // loop runs for every stripe.
            bool _bIsSimple = IsSimple(pBitsPerComponent);

            if (!_bIsSimple)
            {
                SetDecodeMapLUT(pBitsPerComponent, 3);
            }
            else
            {
                InitializeSimple(3);
            }

            // Bytes in one packed source row, rounded up to whole bytes: width 10 at 4 bits gives
            // (120+7)/8 = 15. The same buffer is reused for every row.
            int _iLength = ((pWidth * pBitsPerComponent * m_iComponentCount) + 7) / 8;
            byte[] _aBuffer = new byte[_iLength];
            ADrawImage _pDrawImage = ADrawImage.CreateFromLockBits(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, PixelFormat.Format24bppRgb, pInterpolate);

            int _iNumStripes = _pDrawImage.StripeCount;

            byte _C = 0, _M = 0, _Y = 0;
            int _iTemp = 0;

            for (int _iStripe = 0; _iStripe < _iNumStripes; _iStripe++)
            {
                try
                {
                    int _iScanLines;
                    // BuildNextBitmapLockBits locks the next stripe and reports its scan-line
                    // count; fixed pins the returned array while raw pointers write into it.
                    fixed (byte* _pScan = _pDrawImage.BuildNextBitmapLockBits(PixelFormat.Format24bppRgb, out _iScanLines))
                    {
                        if (_bIsSimple)
                        {
                            for (int _iY = 0; _iY < _iScanLines; _iY++)
                            {
                                byte* _pLine = _pDrawImage.GetScanLinePtr(_pScan, _iY);

                                // One source row is read per destination scan line, so rows are
                                // consumed in stream order across stripes.
                                ReadImageLine(pStream, _aBuffer);

                                _iTemp = 0;
                                for (int _iX = 0; _iX < pWidth; _iX++)
                                {
                                    int _X1 = _iX * 3;
                                    // Source bytes arrive as red, green, blue, but 24bpp bitmap
                                    // memory is laid out blue, green, red, hence the reversed
                                    // offsets. This path copies bytes without otl.
                                    _pLine[_X1 + 2] = _aBuffer[_iTemp++];
                                    _pLine[_X1 + 1] = _aBuffer[_iTemp++];
                                    _pLine[_X1] = _aBuffer[_iTemp++];
                                }
                            }
                        }
                        else
                        {
                            for (int _iY = 0; _iY < _iScanLines; _iY++)
                            {
                                byte* _pLine = _pDrawImage.GetScanLinePtr(_pScan, _iY);

                                ReadImageLine(pStream, _aBuffer);

                                // _iTemp counts samples for 1, 2 and 4 bits and bytes for 8 and 16
                                // bits; it restarts at each row because every source row begins on
                                // a byte boundary.
                                _iTemp = 0;
                                for (int _iX = 0; _iX < pWidth; _iX++)
                                {
                                    int _X1;

                                    switch(pBitsPerComponent)
                                    {
                                        case 1:
                                            // Bits are packed most significant first: sample 10
                                            // sits in byte 10/8 = 1 at shift 7 - 10%8 = 5.
                                            _C = (byte)((_aBuffer[_iTemp / 8] >> (7 - (_iTemp % 8))) & 0x1);
                                            ++_iTemp;
                                            _M = (byte)((_aBuffer[_iTemp / 8] >> (7 - (_iTemp % 8))) & 0x1);
                                            ++_iTemp;
                                            _Y = (byte)((_aBuffer[_iTemp / 8] >> (7 - (_iTemp % 8))) & 0x1);
                                            ++_iTemp;
                                            break;
                                        case 2:
                                            // Four samples per byte, highest pair first: sample 5
                                            // sits in byte 1 at shift (3 - 1)*2 = 4.
                                            _C = (byte)((_aBuffer[_iTemp / 4] >> ((3 - (_iTemp % 4)) * 2)) & 0x3);
                                            ++_iTemp;
                                            _M = (byte)((_aBuffer[_iTemp / 4] >> ((3 - (_iTemp % 4)) * 2)) & 0x3);
                                            ++_iTemp;
                                            _Y = (byte)((_aBuffer[_iTemp / 4] >> ((3 - (_iTemp % 4)) * 2)) & 0x3);
                                            ++_iTemp;
                                            break;
                                        case 4:
                                            // Two samples per byte, high nibble first: sample 3 is
                                            // the low nibble of byte 1.
                                            _C = (byte)((_aBuffer[_iTemp / 2] >> ((1 - (_iTemp % 2)) * 4)) & 0xf);
                                            ++_iTemp;
                                            _M = (byte)((_aBuffer[_iTemp / 2] >> ((1 - (_iTemp % 2)) * 4)) & 0xf);
                                            ++_iTemp;
                                            _Y = (byte)((_aBuffer[_iTemp / 2] >> ((1 - (_iTemp % 2)) * 4)) & 0xf);
                                            ++_iTemp;
                                            break;
                                        case 8:
                                            _C = _aBuffer[_iTemp++];
                                            _M = _aBuffer[_iTemp++];
                                            _Y = _aBuffer[_iTemp++];
                                            break;
                                        case 16:
                                            // Only the first, most significant byte of each
                                            // big-endian 16-bit sample is kept; the extra
                                            // increment skips the low byte.
                                            _C = _aBuffer[_iTemp++];
                                            ++_iTemp;
                                            _M = _aBuffer[_iTemp++];
                                            ++_iTemp;
                                            _Y = _aBuffer[_iTemp++];
                                            ++_iTemp;
                                            break;
                                        default:
                                        case 3:
                                            break;
                                    }

                                    // Each raw sample passes through otl with its component index
                                    // 0, 1 or 2 before being stored in blue, green, red order.
                                    _X1 = _iX * 3;
                                    _pLine[_X1 + 2] = otl(0, _C);
                                    _pLine[_X1 + 1] = otl(1, _M);
                                    _pLine[_X1] = otl(2, _Y);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The finally block releases each stripe even when reading the stream throws.
                    _pDrawImage.UnlockBits();
                }
            }

            _aBuffer = null;
            return _pDrawImage;
        }

        public override Color ParseColor(params string[] pComponents)
        {
            // Strings are parsed with PDFUtil.NFI rather than the current culture; only the first
            // three entries are used.
            return ParseColor(float.Parse(pComponents[0], PDFUtil.NFI), float.Parse(pComponents[1], PDFUtil.NFI), float.Parse(pComponents[2], PDFUtil.NFI));
        }

        public override Color ParseColor(params float[] pComponents)
        {
            // Components are scaled from 0..1 to 0..255 and truncated, so 0.5 becomes (int)127.5 =
            // 127, before otl maps them per component.
            byte _R = otl(0, (int)(Byte.MaxValue * pComponents[0]));
            byte _G = otl(1, (int)(Byte.MaxValue * pComponents[1]));
            byte _B = otl(2, (int)(Byte.MaxValue * pComponents[2]));

            return Color.FromArgb(_R, _G, _B);
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            byte _R = otl(0, (int)(Byte.MaxValue * pComponents[0]));
            byte _G = otl(1, (int)(Byte.MaxValue * pComponents[1]));
            byte _B = otl(2, (int)(Byte.MaxValue * pComponents[2]));

            // Packs opaque ARGB: R=0x12, G=0x34, B=0x56 gives 0xFF123456, held as a negative int.
            // Adding the alpha equals OR-ing it, because byte components keep the packed value
            // below bit 24.
            return unchecked((int)0xFF000000) + ((_R << 8 | _G) << 8 | _B);
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            // Same packing without scaling or otl; it expects components already in 0..255.
            return unchecked((int)0xFF000000) + ((pComponents[0] << 8 | pComponents[1]) << 8 | pComponents[2]);
        }

        public override Stream GetStream(ADrawImage pDrawImage, bool pIncludeStrideFiller = true)
        {
            return new MemoryStream(GetData(pDrawImage, pIncludeStrideFiller));
        }

        /// <summary>
        /// Returns R,G,B bytes per pixel, with rows either at the 24bpp stride or packed at
        /// width*3. On an exception it reports the error and returns null.
        /// </summary>
        public byte[] GetData(ADrawImage pDrawImage, bool pIncludeStrideFiller = true)
        {
            try
            {
                int _iWidth = pDrawImage.Width;
                int _iHeight = pDrawImage.Height;
                switch (pDrawImage.PixelFormat)
                {
                    case PixelFormat.Format32bppArgb:
                        {
                            // 32bpp memory holds blue, green, red and alpha per pixel; alpha is
                            // dropped.
                            byte[] _aData = pDrawImage.LockBits(PixelFormat.Format32bppArgb);
                            int _iDataStride = pDrawImage.Stride;
                            // Output row length is the 24bpp stride from StrideSize, or width*3
                            // bytes (15 for width 5) without padding.
                            int _iLength = pIncludeStrideFiller ? ADrawImage.StrideSize(_iWidth, PixelFormat.Format24bppRgb) : _iWidth * 3;
                            int _iCursor1 = 0;
                            int _iCursor2 = 0;
                            int _iCursor3 = 0;
                            int _iCursor4 = 0;
                            byte[] _aImage = new byte[_iLength * _iHeight];

                            for (int _iY = 0; _iY < _iHeight; _iY++)
                            {
                                _iCursor1 = _iY * _iDataStride;
                                _iCursor2 = _iY * _iLength;

                                for (int _iX = 0; _iX < _iWidth; _iX++)
                                {
                                    _iCursor3 = _iX * 4 + _iCursor1;
                                    _iCursor4 = _iX * 3 + _iCursor2;
                                    _aImage[_iCursor4] = _aData[_iCursor3 + 2];
                                    _aImage[_iCursor4 + 1] = _aData[_iCursor3 + 1];
                                    _aImage[_iCursor4 + 2] = _aData[_iCursor3];
                                }
                            }

                            return _aImage;
                        }
                    case PixelFormat.Format24bppRgb:
                    // Any other pixel format is locked as 24bpp and handled here.
                    default:
                        {
                            byte[] _aData = pDrawImage.LockBits(PixelFormat.Format24bppRgb);
                            int _iDataStride = pDrawImage.Stride;
                            int _iCursor1 = 0;
                            int _iCursor2 = 0;

                            // For an image flagged IsDisposable, the locked buffer itself is
                            // reordered in place and returned, which saves a copy; its rows
                            // already carry the requested stride padding.
                            if (pIncludeStrideFiller && pDrawImage.IsDisposable)
                            {
                                for (int _iY1 = 0; _iY1 < _iHeight; _iY1++)
                                {
                                    _iCursor1 = _iY1 * _iDataStride;

                                    for (int _iX1 = 0; _iX1 < _iWidth; _iX1++)
                                    {
                                        _iCursor2 = _iX1 * 3 + _iCursor1;
                                        byte _B = _aData[_iCursor2];
                                        _aData[_iCursor2] = _aData[_iCursor2 + 2];
                                        _aData[_iCursor2 + 2] = _B;
                                    }
                                }
                                return _aData;
                            }

                            int _iCursor3 = 0;
                            int _iCursor4 = 0;
                            // With padding, the copy keeps the source layout byte for byte;
                            // without it, rows are packed at width*3.
                            byte[] _aImage = new byte[pIncludeStrideFiller ? _aData.Length : _iWidth * _iHeight * 3];

                            for (int _iY = 0; _iY < _iHeight; _iY++)
                            {
                                _iCursor1 = _iY * _iDataStride;
                                _iCursor3 = _iY * _iWidth * 3;

                                for (int _iX = 0; _iX < _iWidth; _iX++)
                                {
                                    _iCursor2 = _iX * 3 + _iCursor1;
                                    _iCursor4 = pIncludeStrideFiller ? _iCursor2 : _iX * 3 + _iCursor3;
                                    _aImage[_iCursor4] = _aData[_iCursor2 + 2];
                                    _aImage[_iCursor4 + 1] = _aData[_iCursor2 + 1];
                                    _aImage[_iCursor4 + 2] = _aData[_iCursor2];
                                }
                            }
                            return _aImage;
                        }
                }
            }
            catch(Exception _e)
            {
                PDFUtil.Report.Err(_e);
                return null;
            }
            finally
            {
                // This runs after every return and after the catch, releasing the lock taken by
                // whichever branch ran.
                pDrawImage.UnlockBits();
            }
        }

        #endregion

    }

}
