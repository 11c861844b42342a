/*
 * Decodes JBIG2 data into a list of segments and page images, and encodes bitmaps as JBIG2 through
 * a native compressor. When decoding, a PDF decode-parameter dictionary can name a globals filter,
 * whose segments are placed ahead of this stream's own segments. Each segment is read by
 * ASegment.FromJBIG2Stream, which is handed this filter, so segments can reach the shared stream,
 * the two decoders, the page table and GetSegment. Decode(Stream) then takes page 1's image and
 * returns its inverted bytes. Encode runs the whole compressor sequence under a static lock and
 * returns the result rewound in OutStream.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Filters.JBIG2;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using static DradeZa.PDFTypes.Filters.JBIG2.JB2API;
using DradeZa.PDFTypes.Filters.JBIG2.Segments;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DradeZa.PDFTypes.Filters
{
    internal partial class FilterJBIG2 : APDFFilter
    {
        #region Members
        /// <summary>
        /// Decode-parameter key for shared segments; its value is only used when it is an indirect
        /// reference (PDFXRefPtr).
        /// </summary>
        private const string KEY_JBIG2GLOBALS = "JBIG2Globals";

        /// <summary>
        /// Both decoders are built over the same JBIG2Stream when decoding starts and stay null
        /// until then, or when an embedded stream is too short to decode.
        /// </summary>
        private DecoderArithmetic m_oDecoderArithmetic;
        private DecoderHuffman m_oDecoderHuffman;
        /// <summary>
        /// Segments in read order, with the global segments first when present, so GetSegment
        /// returns a global segment ahead of a local one that has the same number.
        /// </summary>
        private List<ASegment> m_oSegments;
        /// <summary>
        /// Pages keyed by page number; this class never adds to it, yet Decode(Stream) reads key 1
        /// from it after the segments are parsed.
        /// </summary>
        private Dictionary<int, SegmentPageInformation> m_oPages;
        private FileOrganizationEnu m_eFileOrganization;
        private JBIG2Stream m_oJBIG2Stream;

        /// <summary>
        /// Page count taken from the file header, 0 when the header marks it unknown, and 1 for
        /// embedded streams.
        /// </summary>
        private int m_iPageCount;

        /// <summary>
        /// Resolution used only by Encode; the two-argument constructor passes -1, and the
        /// parameterless one leaves 0, so neither sets a resolution.
        /// </summary>
        private int m_iDPI;

        /// <summary>
        /// Filter holding the shared segments; its segment list is copied in at the start of
        /// Decode.
        /// </summary>
        private FilterJBIG2 m_oGlobal;
        #endregion //Members.

        #region Constructors
        /// <summary>
        /// Used with Open or OpenPDFStream, which bring their own stream and globals.
        /// </summary>
        public FilterJBIG2()
        {
            this.m_oDecoderArithmetic = null;
            this.m_oSegments = new List<ASegment>();
            this.m_oPages = new Dictionary<int, SegmentPageInformation>();
            this.m_oJBIG2Stream = null;
            this.m_oGlobal = null;
        }

        public FilterJBIG2(Document pDoc, PDFDictionary pParams)
            :this(pDoc, pParams, -1)
        {
        }

        /// <summary>
        /// pDPI only matters when encoding; Parse resolves any globals before decoding starts.
        /// </summary>
        public FilterJBIG2(Document pDoc, PDFDictionary pParams, int pDPI)
        {
            this.m_oDecoderArithmetic = null;
            this.m_oSegments = new List<ASegment>();
            this.m_oPages = new Dictionary<int, SegmentPageInformation>();
            this.m_oJBIG2Stream = null;
            this.m_oGlobal = null;

            this.m_iDPI = pDPI;
            Parse(pDoc, pParams);
        }

        /// <summary>
        /// Null parameters, a missing key, or a value that is not an indirect reference all leave
        /// m_oGlobal null.
        /// </summary>
        private void Parse(Document pDoc, PDFDictionary pParams)
        {
            if (pParams != null)
            {
                PDFXRefPtr oXRef = pParams[KEY_JBIG2GLOBALS] as PDFXRefPtr;
                if (oXRef != null)
                {
                    // The returned filter's segments are prepended in Decode.
                    this.m_oGlobal = pDoc.GetJBIG2Global(oXRef);
                }
            }
        }
        #endregion //Constructors

        #region OpenClose
        /// <summary>
        /// Reads a standalone JBIG2 file: an 8-byte identifier, a flags byte, an optional page
        /// count, then segments in either organization.
        /// </summary>
        public void Open(string pFileName)
        {
            IFileSource oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);

            Stream oStream = oFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);
            m_oJBIG2Stream = new JBIG2Stream(oStream);

            // JBIG2-File
            // Jump over file header.
            for (int i = 0; i < 8; i++)
            {
                // Skips the identifier bytes without checking them.
                oStream.ReadByte();
            }
            // 6.2.2.
            //
            // Parse File header.
            byte bFlags = (byte)oStream.ReadByte();
            // Bit 0 of the flags selects the organization: 0 gives random-access, 1 gives
            // sequential.
            int iFileOrganization = bFlags & 0x01;
            // Bit 1 set means the page count is unknown. For example, flags 0x01 reads a 4-byte
            // count, while 0x03 skips it and leaves the count at 0.
            int iUnknownNumPages = (bFlags >> 1) & 0x01;
            if (iUnknownNumPages == 0)
            {
                m_iPageCount = m_oJBIG2Stream.ReadInt32();
            }
            else
            {
                m_iPageCount = 0;
            }

            // The mask limits the value to 0 or 1, so one of the two cases always runs.
            switch (iFileOrganization)
            {
                case 0:
                    m_eFileOrganization = FileOrganizationEnu.RandomAccess;
                    DecodeRandomAccess();
                    break;
                case 1:
                    m_eFileOrganization = FileOrganizationEnu.Sequential;
                    this.Decode();
                    break;
            }
            // The stream is closed after parsing in both organizations; OpenPDFStream instead
            // leaves its stream open until Close.
            m_oJBIG2Stream.Close();
        }

        /// <summary>
        /// Embedded data has no file header. The globals come straight from the caller rather than
        /// from PDF parameters.
        /// </summary>
        public void OpenPDFStream(Stream pStream, FilterJBIG2 pGlobal)
        {
            m_eFileOrganization = FileOrganizationEnu.Embedded;
            m_iPageCount = 1;
            m_oJBIG2Stream = new JBIG2Stream(pStream);
            m_oGlobal = pGlobal;

            this.Decode();
        }
        #endregion //OpenClose

        /// <summary>
        /// Overwrites the organization, page count and stream on every call and always returns page
        /// 1. The Dictionary indexer throws KeyNotFoundException when no page 1 was produced.
        /// </summary>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            this.m_eFileOrganization = FileOrganizationEnu.Embedded;
            this.m_iPageCount = 1;
            this.m_oJBIG2Stream = new JBIG2Stream(pStream);

            // The segments must be parsed first, because that is what produces the page image
            // collected next.
            this.Decode();
            //We must decode before collecting the images
            byte[] jb2image = this.m_oPages[1].Image.CollectImage();
            //needs to be inverted to everyone else agrees with us
            for (int i = 0, iCount = jb2image.Length; i < iCount; i++)
                jb2image[i] = (byte)~jb2image[i];

            // CollectImage hands over the buffer and nulls it inside the Bimage, so the page image
            // can't be read again. Each byte is complemented first, so 0x0F becomes 0xF0.
            return new MemoryStream(jb2image);
        }

        /// <summary>
        /// Shared by the sequential and embedded paths: segment headers and their data are read
        /// together, one after another.
        /// </summary>
        private void Decode()
        {
            if (m_oGlobal != null)
            {
                // Globals go first so that later segments can refer to them by number.
                m_oSegments.AddRange(m_oGlobal.m_oSegments);
            }
            // With 10 bytes or fewer, no segment is read and the decoders stay null.
            if (m_oJBIG2Stream.Length > 10)//SEGMENTS MUST AT LEAST HAVE A HEADER OF 11 Bytes IN LENGTH
            {
                m_oDecoderArithmetic = new DecoderArithmetic(m_oJBIG2Stream);
                m_oDecoderHuffman = new DecoderHuffman(m_oJBIG2Stream);
                try
                {
                    do
                    {
                        // Any exception ends the loop; it is reported and swallowed, so segments
                        // parsed before the failure are kept.
                        m_oSegments.Add(ASegment.FromJBIG2Stream(this, m_oJBIG2Stream));
                    } while (m_oJBIG2Stream.MoreSegments);//handle invalid JBIG2 data
                }
                catch (Exception oEx)
                {
                    PDFUtil.Report.Err(oEx);
                }
            }
        }

        /// <summary>
        /// In random-access files all segment headers come first, ending with an end-of-file
        /// segment, and the data parts follow in the same order.
        /// </summary>
        private void DecodeRandomAccess()
        {
            m_oDecoderArithmetic = new DecoderArithmetic(m_oJBIG2Stream);
            m_oDecoderHuffman = new DecoderHuffman(m_oJBIG2Stream);

            ASegment oSegment = null;
            do
            {
                // Reading continues only until a SegmentEndOfFile appears; no exception is caught
                // here.
                oSegment = ASegment.FromJBIG2Stream(this, m_oJBIG2Stream);
                m_oSegments.Add(oSegment);
            } while (!(oSegment is SegmentEndOfFile));

            // Calculate position in stream of each segment.
            long lDataStartOffset = m_oJBIG2Stream.Position;
            foreach (ASegment s in m_oSegments)
            {
                // Offsets accumulate from where the headers end. With data starting at 100 and
                // lengths 20 and 5, the segments get 100, 120 and 125.
                s.StoreDecodeDataPosition(lDataStartOffset);
                lDataStartOffset += s.SegmentHeader.DataLength;
            }

            foreach (ASegment s in m_oSegments)
            {
                if (s.Immediate)
                {
                    // Only segments flagged Immediate are decoded now; the rest keep only their
                    // stored data position.
                    s.Decode();
                }
            }
        }

        #region Properties
        public JBIG2Stream JBIG2Stream
        {
            get { return this.m_oJBIG2Stream; }
        }

        public DecoderArithmetic DecoderArithmetic
        {
            get { return this.m_oDecoderArithmetic; }
        }

        public DecoderHuffman DecoderHuffman
        {
            get { return this.m_oDecoderHuffman; }
        }

        public List<ASegment> Segments
        {
            get { return this.m_oSegments; }
        }
        #endregion //Properties

        internal FileOrganizationEnu FileOrganization
        {
            get { return this.m_eFileOrganization; }
        }

        /// <summary>
        /// Linear search by segment number that returns the first match, or null when there is
        /// none.
        /// </summary>
        internal ASegment GetSegment(int pIndex)
        {
            foreach (ASegment s in m_oSegments)
            {
                if (s.SegmentHeader.Number == pIndex)
                {
                    return s;
                }
            }
            return null;
        }

        internal Dictionary<int, SegmentPageInformation> Pages
        {
            get { return this.m_oPages; }
        }

        /// <summary>
        /// Safe to call when no stream was ever opened.
        /// </summary>
        internal void Close()
        {
            if (m_oJBIG2Stream != null)
            {
                m_oJBIG2Stream.Close();
            }
        }

        /// <summary>
        /// All encoding happens inside the JB2EncodeStream constructor, using the DPI given to this
        /// filter's constructor.
        /// </summary>
        public override Stream Encode(IPDFBitmap pPDFBitmap)
        {
            JB2EncodeStream oEncode = new JB2EncodeStream(pPDFBitmap, this.m_iDPI);
            return oEncode.OutStream;
        }

        private partial class JB2EncodeStream
        {
            #region Members
            /// <summary>
            /// Static, so only one native compression runs at a time across all instances.
            /// </summary>
            private static object s_oSyncRoot = new object();
            private IPDFBitmap m_oPDFBitmap;
            /// <summary>
            /// Handle from JB2_Compress_Start; it is closed in the outermost finally whether
            /// encoding succeeds or fails.
            /// </summary>
            private JB2_Compress m_oCompressData;
            
            private int m_iDPI;

            /// <summary>
            /// Holds the exported JBIG2 data, rewound to its start once encoding ends.
            /// </summary>
            public BBMemoryStream OutStream;
            #endregion //Members

            #region Constructors
            public JB2EncodeStream(IPDFBitmap pPDFBitmap, int pDPI)
            {
                OutStream = new BBMemoryStream();
                this.m_oPDFBitmap = pPDFBitmap;
                this.m_iDPI = pDPI;

                this.BeginEncode();
            }
            #endregion //Constructors

            #region BeginEncode
            /// <summary>
            /// Required order: start the compressor, set page properties, compress each row top to
            /// bottom, end compression, export, then end the document. Any failing step throws.
            /// </summary>
            private void BeginEncode()
            {
                lock (s_oSyncRoot)
                {
                    JB2_Error jb2Error = JB2API.JB2_Compress_Start(out m_oCompressData,
                                                                    Malloc, IntPtr.Zero,
                                                                    Free, IntPtr.Zero,
                                                                    Message, IntPtr.Zero);
                    if (jb2Error != JB2_Error.OK)
                    {
                        // A failed start throws before the try, so no handle is closed.
                        throw new Exception("JPX Error (Compress Start): " + jb2Error.ToString());
                    }
                    try
                    {
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Page_Width, (uint)m_oPDFBitmap.Width);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Width): " + jb2Error.ToString());
                        }
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Page_Height, (uint)m_oPDFBitmap.Height);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Height): " + jb2Error.ToString());
                        }
                        // 39.37008 converts dots per inch to dots per metre, so 300 DPI becomes 11811.
                        // A DPI that is not positive, such as the default of -1, leaves the resolution unset.
                        if (m_iDPI > 0)
                        {
                            jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Page_Resolution_X, (uint)(m_iDPI * 39.37008f));
                            if (jb2Error != JB2_Error.OK)
                            {
                                throw new Exception("JB2 Error (Set Resolution X): " + jb2Error.ToString());
                            }
                            jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Page_Resolution_Y, (uint)(m_iDPI * 39.37008f));
                            if (jb2Error != JB2_Error.OK)
                            {
                                throw new Exception("JB2 Error (Set Resolution Y): " + jb2Error.ToString());
                            }
                        }
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Generic_Coder, (uint)20);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Generic Coder): " + jb2Error.ToString());
                        }
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Generic_Template, (uint)0);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Generic Template): " + jb2Error.ToString());
                        }

                        // A DPI of 300 or more picks matching method 1 and encoding mode 1;
                        // anything lower, including -1, picks 0 for both.
                        bool bHighRes = m_iDPI >= 300;
                        JB2_Match_Method eMatcher = (JB2_Match_Method)(bHighRes ? 1 : 0);
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Symbol_Matching, (uint)eMatcher);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Symbol Matching): " + jb2Error.ToString());
                        }
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Symbol_Matching_Quality, (uint)5);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Symbol Matching Quality): " + jb2Error.ToString());
                        }
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Symbol_Template, (uint)0);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Symbol Template): " + jb2Error.ToString());
                        }

                        int iEncodeMode = bHighRes ? 1 : 0;
                        jb2Error = JB2API.JB2_Compress_Set_Property(m_oCompressData.Handle, JB2_Property_Key.Encoding_Mode, (uint)iEncodeMode);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Encoding Mode): " + jb2Error.ToString());
                        }

                        // Bytes in one 1bpp row. One unmanaged buffer of this size is reused for
                        // every row.
                        int iStride = APDFBitmap.StrideSize(m_oPDFBitmap.Width, PDFPixelFormat.Format1bppIndexed);
                        IntPtr pBuffer = Marshal.AllocHGlobal(iStride);
                        try
                        {
                            byte[] aBytes = new byte[iStride];
                            for (int y = 0; y < m_oPDFBitmap.Height; y++)
                            {
                                // The returned array must hold at least iStride bytes, since
                                // exactly that many are copied into the unmanaged buffer.
                                aBytes = m_oPDFBitmap.ConvertPixelFormatRow(aBytes, PDFPixelFormat.Format1bppIndexed, y);

                                // Need to invert our bits for JBIG2 encoder
                                for (int i = 0; i < aBytes.Length; i++)
                                    aBytes[i] = (byte)~aBytes[i];

                                Marshal.Copy(aBytes, 0, pBuffer, iStride);
                        
                                // Each call consumes one row, so the compressor receives exactly
                                // Height rows.
                                jb2Error = JB2API.JB2_Compress_Line(m_oCompressData.Handle, pBuffer);
                                if (jb2Error != JB2_Error.OK)
                                {
                                    throw new Exception("JB2 Error (Compress Line): " + jb2Error.ToString());
                                }
                            }
                        }
                        finally
                        {
                            // The line buffer is freed even when an exception is thrown above.
                            Marshal.FreeHGlobal(pBuffer);
                        }

                        JB2_Compress oCompressed;
                        // Ending compression yields a separate document handle, which is ended and
                        // closed in the inner finally even when export fails.
                        jb2Error = JB2API.JB2_Compress_End(m_oCompressData, out oCompressed);
                        if (jb2Error != JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Compress End): " + jb2Error.ToString());
                        }

                        try
                        {
                            jb2Error = JB2API.JB2_Document_Export_Document(oCompressed, Write,
                                IntPtr.Zero, JB2_Export_Format.Stream_For_PDF);
                            if (jb2Error != JB2_Error.OK)
                            {
                                throw new Exception("JB2 Error (Export Document): " + jb2Error.ToString());
                            }
                        }
                        finally
                        {
                            // The document is ended before its handle is closed.
                            JB2API.JB2_Document_End(oCompressed);
                            oCompressed.Close();
                        }
                    }
                    finally
                    {
                        // Runs after any failure in the property, row, end or export steps.
                        m_oCompressData.Close();
                    }
                }

                // Done after the lock is released, so callers read from the start.
                OutStream.Seek(0, SeekOrigin.Begin);
            }
            #endregion //BeginEncode

            #region CallBacks for JPX_API
            /// <summary>
            /// Native allocations go to the unmanaged heap through AllocHGlobal, and Free releases
            /// them the same way; the param arguments are ignored.
            /// </summary>
            private static IntPtr Malloc(uint ulSize, IntPtr lMallocParam)
            {
                return Marshal.AllocHGlobal((int)ulSize);
            }
            private static JB2_Error Free(IntPtr pMemory, IntPtr lFreeParam)
            {
                Marshal.FreeHGlobal(pMemory);
                return JB2_Error.OK;
            }
            /// <summary>
            /// Native messages of every level are discarded.
            /// </summary>
            private static void Message(IntPtr pcMessage, JB2_Message_Level tLevel, IntPtr pMessageParam)
            {
            }
            #endregion //CallBacks for JPX_API
        }

        /// <summary>
        /// RandomAccess and Sequential come from the file header flag; Embedded marks PDF streams,
        /// which have no file header.
        /// </summary>
        internal enum FileOrganizationEnu
        {
            RandomAccess, Sequential, Embedded
        }
    }
}
