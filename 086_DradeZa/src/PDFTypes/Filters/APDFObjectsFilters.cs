using System;
using System.IO;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities.IO;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities;
using System.Drawing.Imaging;
using Mirilix.Core;
using System.Security.Cryptography;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFTypes.Filters
{
    #region ----------------------  CCITT Filter  -----------------------

    internal partial class FilterCCITT : APDFFilter
    {
        #region ----------  Private Method  -----------

        private void InitWithDefault()
        {
            // These defaults stand for any key that is absent or has the wrong type. EndOfBlock
            // defaults to true and Columns to 1728.
            m_iK = 0;
            m_bEndOfLine = false;
            m_bEncodedByteAlign = false;
            m_iColumns = 1728;
            m_iRows = 0;
            m_bEndOfBlock = true;
            m_bBlackIs1 = false;
            m_iDamagedRowsBeforeError = 0;
        }

        #endregion

        #region ----------  Constructors / Destructor  -----------

        public FilterCCITT(IXRefPtrResolver pPtrResolver, PDFDictionary pParams) : base()
        {
            // set everything to default first
            InitWithDefault();

            // A null dictionary leaves every default in place.
            if (pParams != null)
            {
                // read all the required parameters
                PDFObject oItem = null;

                // Each entry goes through the resolver so that indirect references reach the
                // actual object. A value of an unexpected type is ignored rather than rejected.
                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_K]);
                if (oItem != null && oItem is PDFNumber)
                {
                    // No range check is applied here, so any integer K, including a negative one,
                    // is taken as given.
                    m_iK = (oItem as PDFNumber).ValueInt;
                }

                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_ENDOFLINE]);
                if (oItem != null && oItem is PDFBool)
                {
                    m_bEndOfLine = (oItem as PDFBool).Value;
                }

                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_COLUMNS]);
                if (oItem != null && oItem is PDFNumber)
                {
                    m_iColumns = (oItem as PDFNumber).ValueInt;
                }

                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_ROWS]);
                if (oItem != null && oItem is PDFNumber)
                {
                    m_iRows = (oItem as PDFNumber).ValueInt;
                }

                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_ENDOFBLOCK]);
                if (oItem != null && oItem is PDFBool)
                {
                    m_bEndOfBlock = (oItem as PDFBool).Value;
                }

                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_BLACKIS1]);
                if (oItem != null && oItem is PDFBool)
                {
                    m_bBlackIs1 = (oItem as PDFBool).Value;
                }

                oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_DAMAGEDROWSBEFOREERROR]);
                if (oItem != null && oItem is PDFNumber)
                {
                    m_iDamagedRowsBeforeError = (oItem as PDFNumber).ValueInt;
                }

                // EncodedByteAlign is read only for K < 0, or for K = 0 when Columns is not 1728
                // or EndOfBlock is false. In every other case it keeps its default of false, even
                // if the dictionary sets it.
                if ((m_iK < 0) || ((0 == m_iK) && (1728 != m_iColumns || false == m_bEndOfBlock)))
                {
                    oItem = pPtrResolver.GetXRefItem(pParams[FilterCCITT.KEY_ENCODEDBYTEALIGN]);
                    if (oItem != null && oItem is PDFBool)
                    {
                        m_bEncodedByteAlign = (oItem as PDFBool).Value;
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public const string KEY_K = "K";
        public const string KEY_ENDOFLINE = "EndOfLine";
        public const string KEY_ENCODEDBYTEALIGN = "EncodedByteAlign";
        public const string KEY_COLUMNS = "Columns";
        public const string KEY_ROWS = "Rows";
        public const string KEY_ENDOFBLOCK = "EndOfBlock";
        public const string KEY_BLACKIS1 = "BlackIs1";
        public const string KEY_DAMAGEDROWSBEFOREERROR = "DamagedRowsBeforeError";

        #endregion

        #region ----------  Private Data Fields  -----------

        /// <summary>
        /// A code identifying the encoding scheme used (K < 0 --- Pure two-dimensional encoding (Group 4),
        ///                                                K = 0 --- Pure one-dimensional encoding (Group 3, 1-D),
        ///                                                K > 0 --- Mixed one- and two-dimensional encoding (Group 3, 2-D))
        /// The number of scan lines encoded in each group 3-2D block is specified by the parameter K.
        /// Each block consists of one 1-D-encoded row followed by (K - 1) 2-D-encoded rows. In
        /// G3-2D without BlockEncoding, the first line must be 1-D. With BlockEncoding, the first line of
        /// each block must be 1D and K must be 2 or 4.
        /// </summary>
        private int m_iK;

        /// <summary>
        /// If true, end-of-line bit patterns are required to be present in the encoding.
        /// </summary>
        private bool m_bEndOfLine;

        /// <summary>
        /// Code suggestion (from PDF Ref): Using 2D codes to encoding the file may require more bytes per row in the file;
        /// this increases the chances of damage. If bits are fill when encoding, each row can individually occupy a whole
        /// number of bytes in the file, which may help localize the damage better. This parameter can only appear when K >= 0.
        /// </summary>
        private bool m_bEncodedByteAlign;

        /// <summary>
        /// Number of pixels horizontally
        /// </summary>
        private int m_iColumns;

        /// <summary>
        /// Number of scan lines in the image. If the value of this parameter is zero, the image is assumed to be of unspecified
        /// height and the uncompressor will decode as many scan lines as are encoded in the data stream, ignoring the EncodedByteAlign
        /// parameter. End of block or end of data will cause compression to stop. If the EncodedByteAlign parameter is true and the 
        /// actual number of scan lines in the encoded data stream is not a multiple of K, the encoded data stream will not be byte-aligned.
        /// </summary>
        private int m_iRows;

        /// <summary>
        /// If ture, the data is preceded by an RTC sequence and followed by an EOFB sequence. Otherwise the decoding filter decodes the
        /// image until it has decoded the number of rows specified in the Rows entry in the undecoded data stream. When decoding.
        /// RTCs and EOLs are ignored, and decodding does not stop until either all of the rows have been decoded or the filter decodes
        /// an EOFB sequence.
        /// </summary>
        private bool m_bEndOfBlock;

        /// <summary>
        /// If true, 1 bits are to be interpreted as black pixels and 0 bits as white pixels, the reverse of the normal PDF convention for
        /// image data.
        /// </summary>
        private bool m_bBlackIs1;

        /// <summary>
        /// Code suggestion (from PDF Ref): Allows the uncompressor to take corrective action if an error occurrs. If this number is
        /// 0 or absent, no action is taken. Otherwise, the uncompressor decodes DamaedRowsBeforeError rows using uncompressed data
        /// before asserting an error or resynchronizing. This number can help masking of errors and may result in more visually pleasing
        /// output.
        /// </summary>
        private int m_iDamagedRowsBeforeError;

        #endregion

        #region Private Methods

        /// <summary>
        /// Works on a clone, so the source bitmap is never modified.
        /// </summary>
        private static PDFBitmap ToMonochrome(PDFBitmap bitmap)
        {
            // Convert bitmap to monochrome
            PDFBitmap newBmp = bitmap.Clone();
            newBmp.ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed);

            return newBmp;
        }
        #endregion

        #region Public Methods

        internal override PDFDictionary GetParms()
        {
            PDFDictionary dict = new PDFDictionary();

            // K and Columns are always written. The other keys are written only when they differ
            // from their defaults, so that a reader applying the same defaults gets the same
            // settings back.
            dict[FilterCCITT.KEY_K] = new PDFNumberInt(m_iK);

            // don't write these keys if they are default values
            if (m_bEndOfLine) { dict[FilterCCITT.KEY_ENDOFLINE] = new PDFBool(true); }

            if (m_bEncodedByteAlign) { dict[FilterCCITT.KEY_ENCODEDBYTEALIGN] = new PDFBool(true); }

            dict[FilterCCITT.KEY_COLUMNS] = new PDFNumberInt(m_iColumns);

            // Zero means an unspecified height, so Rows is left out instead of being written as 0.
            if (m_iRows > 0)
            {
                dict[FilterCCITT.KEY_ROWS] = new PDFNumberInt(m_iRows);
            }

            if (false == m_bEndOfBlock) { dict[FilterCCITT.KEY_ENDOFBLOCK] = new PDFBool(false); }

            if (m_bBlackIs1) { dict[FilterCCITT.KEY_BLACKIS1] = new PDFBool(true); }

            return dict;
        }

        public unsafe override Stream Encode(DradeZa.PDFGraphics.Rendering.PDFBitmap bitmap)
        {
            BBMemoryStream encodedBitmap = new BBMemoryStream();

            // Convert bitmap to monochrome
            PDFBitmap monoBitmap = (bitmap.PDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed) ? bitmap : ToMonochrome(bitmap);

            // Get a pinned pointer to slice buffer - no need to make copy
            fixed (byte* buffer = monoBitmap.GetBytes())
            {
                // Stride is passed separately because rows may be padded beyond Width bits. The
                // encoder uses it to step from row to row.
                MonochromeFiltersAPI.Ccitt.FaxEncode(
                    (IntPtr)buffer,
                    (uint)monoBitmap.Width,
                    (uint)monoBitmap.Height,
                    (uint)monoBitmap.Stride,
                    encodedBitmap.AppendRawBytes
                    );
            }

            // Rewound so the caller reads the encoded data from the start instead of from the end
            // of what was written.
            encodedBitmap.Seek(0, SeekOrigin.Begin);

            return encodedBitmap;
        }

        unsafe public static Stream Decode(
            MonochromeFilters.Buffer input,
            MonochromeFiltersAPI.Ccitt.Params ccitt,
            int columns)
        {
            BBMemoryStream decodedBitmap = new BBMemoryStream();

            fixed (byte* buffer = input.Data)
            {
                // Position and Count select the slice of Data to decode, so the buffer need not
                // start at index 0. Decoded rows are appended through the callback as they are
                // produced.
                MonochromeFiltersAPI.Ccitt.FaxDecodeBuffered(
                    (IntPtr)buffer,
                    input.Position,
                    input.Count,
                    columns,
                    ccitt,
                    decodedBitmap.AppendRawBytes
                    );
            }

            // Rewound so the caller reads the decoded rows from the start.
            decodedBitmap.Seek(0, SeekOrigin.Begin);

            return decodedBitmap;
        }
        
        public override Stream Decode(Stream stream, bool isIndexed)
        {
            // The whole input stream is read into a buffer first because the native decoder works
            // on a pinned array, not a stream.
            var buffer = MonochromeFilters.StreamToBuffer(stream);
            var ccitt = new MonochromeFiltersAPI.Ccitt.Params(
                m_iK,
                m_bEndOfLine,
                m_bEncodedByteAlign,
                m_bBlackIs1,
                m_iColumns,
                m_iRows
            );

            // With no EndOfBlock marker, the stated row count bounds the decode. If Rows is zero
            // or EndOfBlock is true, decoding runs on the columns alone.
            if (m_iRows > 0 && !m_bEndOfBlock)
            {
                return Decode(buffer, ccitt, m_iColumns, m_iRows);
            }

            return Decode(buffer, ccitt, m_iColumns);
        }
        #endregion
    }


    #endregion

    #region ----------------------  DCT Filter  -----------------------

    /// <summary>
    /// Decompress data encoded using a DCT (discrete cosine transform) technique based on the JPEG standard
    /// </summary>
    public class FilterDCT : AFilterDCT
    {
        public FilterDCT() : base()
        {
        }

        public FilterDCT(int pColorTransform) : base(pColorTransform)
        {
        }

        /// <summary>
        /// Quality defaults to 75 when the caller gives none.
        /// </summary>
        public FilterDCT(PDFDictionary pParams, int pQuality = 75) : base(pParams, pQuality)
        {
        }

        public delegate void DataAvailableHandler(IntPtr pBuffer, Int32 pSize);

        /// <summary>
        /// The calling convention must match the native export, or the stack is corrupted on
        /// return.
        /// </summary>
        [DllImport("Mirilix Jpeg Library.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 EncodeJpeg(IntPtr inputBuffer, Int32 inputBufferSize, Int32 image_width, Int32 image_height, Int32 image_stride, Int32 image_components, Int32 quality, DataAvailableHandler pDataAvailable);

        /// <summary>
        /// Invoked by the native encoder each time a block of compressed output is ready. The
        /// buffer is only valid during the call, so it is handed straight to the base class.
        /// </summary>
        public static void DataAvailable(IntPtr pBuffer, Int32 pSize)
        {
            ExecuteDataAvailable(pBuffer, pSize);
        }

        protected override Int32 ExecuteEncodeJpeg(IntPtr inputBuffer, Int32 inputBufferSize, Int32 image_width, Int32 image_height, Int32 image_stride, Int32 image_components, Int32 quality)
        {
            // The callback is passed as a static method, so no instance state is reachable from
            // native code.
            return EncodeJpeg(inputBuffer, inputBufferSize, image_width, image_height, image_stride, image_components, quality, FilterDCT.DataAvailable);
        }
    }

    #endregion
}
