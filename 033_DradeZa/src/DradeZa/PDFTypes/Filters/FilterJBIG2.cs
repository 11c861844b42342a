namespace DradeZa.PDFTypes.Filters
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;

    using DradeZa.PDFGraphics.DrawImage;
    using DradeZa.PDFTypes.Filters.JBIG2;
    using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;
    using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
    using DradeZa.PDFTypes.Filters.JBIG2.Segments;
    using DradeZa.Util;
    using Mirilix.Utilities.IO;
    #endregion Using Directives

    /// <summary>
    /// Jbig2 decoder.
    /// </summary>
    internal class FilterJBIG2 : APDFFilter
    {
        private DecoderArithmetic decoderArithmetic;
        private DecoderHuffman decoderHuffman;
        private List<ASegment> segments;
        private Dictionary<int, SegmentPageInformation> pageInformations;
        private FileOrganizationEnu fileOrganization;
        private JBIG2Stream stream;
        private int numberOfPages;

        //// Store DPI
        private int dpi;

        private FilterJBIG2 globals; 

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterJBIG2"/> class.
        /// </summary>
        public FilterJBIG2()
        {
            this.decoderArithmetic = null;
            this.segments = new List<ASegment>();
            this.pageInformations = new Dictionary<int, SegmentPageInformation>();
            this.stream = null;
            this.globals = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterJBIG2"/> class.
        /// </summary>
        /// <param name="pDoc">The p doc.</param>
        /// <param name="pParams">The p params.</param>
        public FilterJBIG2(Document pDoc, PDFDictionary pParams) : this(pDoc, pParams, -1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterJBIG2"/> class.
        /// </summary>
        /// <param name="pDoc">The p doc.</param>
        /// <param name="pParams">The p params.</param>
        /// <param name="pDPI">The p dpi.</param>
        public FilterJBIG2(Document pDoc, PDFDictionary pParams, int pDPI)
        {
            this.decoderArithmetic = null;
            this.segments = new List<ASegment>();
            this.pageInformations = new Dictionary<int, SegmentPageInformation>();
            this.stream = null;
            this.globals = null;

            this.dpi = pDPI;

            this.LoadParameters(pDoc, pParams);
        }

        /// <summary>
        /// Loads a JBIG2 image parameters into decode.
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
        private void LoadParameters(Document a, PDFDictionary b)
        {
            if (b != null)
            {
                PDFXRefPtr jbig2Globals = b["JBIG2Globals"] as PDFXRefPtr;

                if (jbig2Globals != null)
                {
                    this.globals = a.ovm(jbig2Globals);
                }
            }
        } 

        /// <summary>
        /// Opens the specified file to decode.
        /// </summary>
        /// <param name="pFileName">Name of the p file.</param>
        public void Open(string pFileName)
        {
            FileStream s = File.Open(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

            this.stream = new JBIG2Stream(s);
           
            int i;

            for (i = 0; i < 8; i++) //// byte header
            {
                s.ReadByte();
            }

            byte b = (byte)s.ReadByte();
            int headerOrganization = b & 0x01;
            int pagesAreKnown = (b >> 1) & 0x01;

            if (pagesAreKnown == 0)
            {
                this.numberOfPages = this.stream.ReadInt32();
            }
            else
            {
                this.numberOfPages = 0;
            }

            switch (headerOrganization)
            {
                case 0:
                    this.fileOrganization = FileOrganizationEnu.RandomAccess;
                    this.ReadRandomAccessSegments();
                    break;

                case 1:
                    this.fileOrganization = FileOrganizationEnu.Sequential;
                    this.ReadSegments();
                    break;
            }

            this.stream.ozk();
        }

        /// <summary>
        /// Opens the PDF stream.
        /// </summary>
        /// <param name="pStream">The p stream.</param>
        /// <param name="pGlobal">The p global.</param>
        public void OpenPDFStream(Stream pStream, FilterJBIG2 pGlobal)
        {
            this.fileOrganization = FileOrganizationEnu.Embedded;
            this.numberOfPages = 1;
            this.stream = new JBIG2Stream(pStream);
            this.globals = pGlobal;
            this.ReadSegments();
        }

        /// <summary>
        /// Decodes the specified stream.
        /// </summary>
        /// <param name="pStream">The p stream.</param>
        /// <param name="pGetRaw">if set to <c>true</c> [p get raw].</param>
        /// <returns>Image stream</returns>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            this.fileOrganization = FileOrganizationEnu.Embedded;
            this.numberOfPages = 1;
            this.stream = new JBIG2Stream(pStream);
            this.ReadSegments();
            byte[] data = this.pageInformations[1].Image.ᐂ();
            
            for (int i = data.Length, j = 0; j < i; j++)
            {
                data[j] = (byte)~data[j];
            }

            return new MemoryStream(data);
        }

        /// <summary>
        /// Reads data from decode file.
        /// </summary>
        private void ReadSegments()
        {
            if (this.globals != null)
            {
                this.segments.AddRange(this.globals.segments);
            }

            if (this.stream.Length > 10)
            {
                this.decoderArithmetic = new DecoderArithmetic(this.stream);
                this.decoderHuffman = new DecoderHuffman(this.stream);

                do
                {
                    this.segments.Add(ASegment.ᐁ(this, this.stream));
                }
                while (this.stream.MoreSegments);
            }
        }

        /// <summary>
        /// Reads a data from random data stream.
        /// </summary>
        private void ReadRandomAccessSegments()
        {
            this.decoderArithmetic = new DecoderArithmetic(this.stream);
            this.decoderHuffman = new DecoderHuffman(this.stream);
            ASegment a;

            //// loop till end of file segment is reached
            do
            {
                a = ASegment.ᐁ(this, this.stream);
                this.segments.Add(a);
            }
            while (!(a is SegmentEndOfFile));

            long position = this.stream.Position;

            foreach (ASegment segment in this.segments)
            {
                segment.ᐁ(position);
                position += segment.ᐁ().DataLength;
            }

            foreach (ASegment segment in this.segments)
            {
                if (segment.Immediate)
                {
                    segment.ᐂ();
                }
            }
        }

        /// <summary>
        /// Gets the stream.
        /// </summary>
        /// <value>The stream.</value>
        public JBIG2Stream JBIG2Stream
        {
            get
            {
                return this.stream;
            }
        }

        /// <summary>
        /// Gets the decoder arithmetic.
        /// </summary>
        /// <value>The decoder arithmetic.</value>
        public DecoderArithmetic DecoderArithmetic
        {
            get
            {
                return this.decoderArithmetic;
            }
        }

        /// <summary>
        /// Gets the decoder huffman.
        /// </summary>
        /// <value>The decoder huffman.</value>
        public DecoderHuffman DecoderHuffman
        {
            get
            {
                return this.decoderHuffman;
            }
        }

        /// <summary>
        /// Gets the segments.
        /// </summary>
        /// <value>The segments.</value>
        public List<ASegment> Segments
        {
            get
            {
                return this.segments;
            }
        }

        /// <summary>
        /// Gets how the data is organized within the file.
        /// </summary>
        /// <value>The file organization.</value>
        internal FileOrganizationEnu FileOrganization
        {
            get
            {
                return this.fileOrganization;
            }
        }

        /// <summary>
        /// Gets the segment with the given number.
        /// </summary>
        /// <param name="pReferedSegmentNumber">The p refered segment number.</param>
        /// <returns>The segment, or null if not found.</returns>
        internal ASegment GetSegment(int pReferedSegmentNumber)
        {
            foreach (ASegment a in this.segments)
            {
                if (a.ᐁ().Number == pReferedSegmentNumber)
                {
                    return a;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets page informations.
        /// </summary>
        /// <value>The page informations.</value>
        internal Dictionary<int, SegmentPageInformation> PageInformations
        {
            get
            {
                return this.pageInformations;
            }
        }

        /// <summary>
        /// Frees up the file opened
        /// </summary>
        internal void FreeStream()
        {
            if (this.stream != null)
            {
                this.stream.ozk();
            }
        }

        #region Encode

        /// <summary>
        /// Encodes the specified draw image.
        /// </summary>
        /// <param name="pDrawImage">The p draw image.</param>
        /// <returns>
        /// stream
        /// </returns>
        public override Stream Encode(ADrawImage pDrawImage)
        {
            JB2EncodeStream encodeStream = new JB2EncodeStream(pDrawImage, this.dpi);
            return encodeStream.OutStream;
        }

        /// <summary>
        /// Encode in byte format.
        /// </summary>
        private class JB2EncodeStream
        {
            /// <summary>
            /// Lock object serializing the use of the encoder.
            /// </summary>
            private static readonly object syncRoot = new object();

            /// <summary>
            /// Image to be encoded.
            /// </summary>
            private ADrawImage drawImage;

            /// <summary>
            /// Instance of the encoder
            /// </summary>
            private JB2API.JB2_Compress compressor;

            /// <summary>
            /// Store DPI
            /// </summary>
            private int dpi;

            /// <summary>
            /// Output Stream.
            /// </summary>
            public BBMemoryStream OutStream;

            /// <summary>
            /// Initializes a new instance of the <see cref="JB2EncodeStream" /> class.
            /// </summary>
            /// <param name="pDrawImage">The p draw image.</param>
            /// <param name="pDPI">The p dpi.</param>
            public JB2EncodeStream(ADrawImage pDrawImage, int pDPI)
            {
                this.OutStream = new BBMemoryStream();
                this.drawImage = pDrawImage;
                this.dpi = pDPI;
                this.EncodeImage();
            }

            /// <summary>
            /// Encodes the image as a JBIG2 stream.
            /// </summary>
            private void EncodeImage()
            {
                JB2API.JB2_Error jb2Error;

                lock (syncRoot)
                {
                    /// Creates an instance of the encoder through Start
                    jb2Error = JB2API.JB2_Compress_Start(out this.compressor, new JB2API.JB2_Memory_Alloc_Callback(AllocateMemory), IntPtr.Zero, new JB2API.JB2_Memory_Free_Callback(FreeMemory), IntPtr.Zero, new JB2API.JB2_Message_Callback(OnMessage), IntPtr.Zero);

                    if (jb2Error != JB2API.JB2_Error.OK)
                    {
                        throw new Exception("JPX Error (Compress Start): " + jb2Error);
                    }

                    try
                    {
                        try
                        {
                        /// set the page width
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Page_Width, (uint)this.drawImage.Width);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Width): " + jb2Error);
                        }

                        /// set the page height
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Page_Height, (uint)this.drawImage.Height);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Height): " + jb2Error);
                        }

                        if (this.dpi > 0)
                        {
                            /// Set horizontal resolution
                            /// DPI * inches per meter
                            jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Page_Resolution_X, (uint)(this.dpi * 39.37008f));

                            if (jb2Error != JB2API.JB2_Error.OK)
                            {
                                throw new Exception("JB2 Error (Set Resolution X): " + jb2Error);
                            }

                            /// Set vertical resolution
                            /// DPI * inches per meter
                            jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Page_Resolution_Y, (uint)(this.dpi * 39.37008f));

                            if (jb2Error != JB2API.JB2_Error.OK)
                            {
                                throw new Exception("JB2 Error (Set Resolution Y): " + jb2Error);
                            }
                        }

                        /// Set encoding to generic
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Generic_Coder, 20u);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Generic Coder): " + jb2Error);
                        }

                        /// set the template
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Generic_Template, 0u);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Generic Template): " + jb2Error);
                        }

                        /// Sets to use the symbol method
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Symbol_Matching, 1u);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Symbol Matching): " + jb2Error);
                        }

                        /// Set the symbol matching quality
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Symbol_Matching_Quality, 5u);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Symbol Matching Quality): " + jb2Error);
                        }

                        /// Set the symbol template to 0 because the generic region is 0
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Symbol_Template, 0u);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Symbol Template): " + jb2Error);
                        }

                        /// Set the encoding mode to use the symbol region
                        jb2Error = JB2API.JB2_Compress_Set_Property(this.compressor.Handle, JB2API.JB2_Property_Key.Encoding_Mode, 1u);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Set Encoding Mode): " + jb2Error);
                        }

                        int strideSize = ADrawImage.StrideSize(this.drawImage.Width, PixelFormat.Format1bppIndexed);
                        IntPtr biBuffer = Marshal.AllocHGlobal(strideSize);
                        try
                        {
                            byte[] data = new byte[strideSize];

                            /// compress row by row of the image
                            for (int row = 0; row < this.drawImage.Height; row++)
                            {
                                data = this.drawImage.ConvertPixelFormatRow(data, PixelFormat.Format1bppIndexed, row);

                                for (int i = 0; i < data.Length; i++)
                                {
                                    data[i] = (byte)~data[i];
                                }

                                Marshal.Copy(data, 0, biBuffer, strideSize);
                                jb2Error = JB2API.JB2_Compress_Line(this.compressor.Handle, biBuffer);

                                if (jb2Error != JB2API.JB2_Error.OK)
                                {
                                    throw new Exception("JB2 Error (Compress Line): " + jb2Error);
                                }
                            }
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(biBuffer);
                        }
                        }
                        catch
                        {
                            JB2API.JB2_Compress_End(this.compressor, out JB2API.JB2_Compress jb2Failed);
                            JB2API.JB2_Document_End(jb2Failed);
                            throw;
                        }

                        JB2API.JB2_Compress jb2Instance;
                        jb2Error = JB2API.JB2_Compress_End(this.compressor, out jb2Instance);

                        if (jb2Error != JB2API.JB2_Error.OK)
                        {
                            throw new Exception("JB2 Error (Compress End): " + jb2Error);
                        }

                        /// Export to a stream
                        try
                        {
                            jb2Error = JB2API.JB2_Document_Export_Document(
                                            jb2Instance,
                                            this.WriteData,
                                            IntPtr.Zero,
                                            JB2API.JB2_Export_Format.Stream_For_PDF);

                            if (jb2Error != JB2API.JB2_Error.OK)
                            {
                                throw new Exception("JB2 Error (Export Document): " + jb2Error);
                            }
                        }
                        finally
                        {
                            JB2API.JB2_Document_End(jb2Instance);
                            jb2Instance.Close();
                        }
                    }
                    finally
                    {
                        /// close the file to free everything
                        this.compressor.Close();
                    }
                }

                this.OutStream.Seek(0, SeekOrigin.Begin);
            }

            /// <summary>
            /// Memory allocation callback for the encoder
            /// </summary>
            /// <param name="pMemorySize">Size of the p memory.</param>
            /// <param name="clientData">The client data.</param>
            /// <returns>A pointer to the allocated memory</returns>
            private static IntPtr AllocateMemory(uint pMemorySize, IntPtr clientData)
            {
                return Marshal.AllocHGlobal((int)pMemorySize);
            }

            /// <summary>
            /// Memory free callback for the encoder
            /// </summary>
            /// <param name="buffer_In">The buffer_ in.</param>
            /// <param name="clientData">The client data.</param>
            /// <returns>An error code if an error occurs</returns>
            private static JB2API.JB2_Error FreeMemory(IntPtr buffer_In, IntPtr clientData)
            {
                Marshal.FreeHGlobal(buffer_In);
                return JB2API.JB2_Error.OK;
            }

            /// <summary>
            /// Message callback for the encoder.
            /// Optional callback called with informative or warning messages.
            /// </summary>
            /// <param name="doc_In">The doc_ in.</param>
            /// <param name="level_In">The level_ in.</param>
            /// <param name="clientData">The client data.</param>
            private static void OnMessage(IntPtr doc_In, JB2API.JB2_Message_Level level_In, IntPtr clientData)
            {
            }

            /// <summary>
            /// Writes to the stream for exporting
            /// </summary>
            /// <param name="pData">The p data.</param>
            /// <param name="pOffset">The p offset.</param>
            /// <param name="pLength">The p length.</param>
            /// <param name="pClientData">The p client data.</param>
            /// <returns>
            /// bytes written
            /// </returns>
            private unsafe uint WriteData(IntPtr pData, uint pOffset, uint pLength, IntPtr pClientData)
            {
                uint bytesWritten = 0;
                try
                {
                    byte* ptr = (byte*)pData.ToPointer();
                    this.OutStream.Seek(pOffset, SeekOrigin.Begin);

                    for (ulong i = 0; i < pLength; i++)
                    {
                        this.OutStream.WriteByte(*ptr++);
                        ++bytesWritten;
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }

                return bytesWritten;
            }
        }
        #endregion Encode

        /// <summary>
        /// How the data is organized within the file.
        /// </summary>
        internal enum FileOrganizationEnu
        {
            /// <summary>
            /// Random access of pages
            /// </summary>
            RandomAccess = 0,

            /// <summary>
            /// Sequential search
            /// </summary>
            Sequential = 1,

            /// <summary>
            /// JBIG2 file is embedded within PDF file
            /// </summary>
            Embedded = 2
        }
    }
}
