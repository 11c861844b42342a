namespace DradeZa.PDFTypes.Filters
{
    using System;
    using System.IO;

    using DradeZa.Properties;
    using DradeZa.PDFTypes.Filters.PNG;
    using DradeZa.Util;

    #region Using Directives

    #endregion Using Directives

    /// <summary>
    /// Filter Class
    /// </summary>
    internal class FilterLZW : APDFFilter
    {
        #region Private Structures

        /// <summary>
        /// Node structure for LZW Decompression
        /// </summary>
        private struct LZWNode
        {
            /// <summary>
            /// First byte of the code's string
            /// </summary>
            public byte startValue;

            /// <summary>
            /// Last byte of the code's string
            /// </summary>
            public byte value;

            /// <summary>
            /// Previous code
            /// </summary>
            public int prevCode;
        }

        #endregion Private Structures

        /// <summary>
        /// Predictor
        /// </summary>
        private int predictor;

        /// <summary>
        /// Number of color components per sample
        /// </summary>
        private int colors;

        /// <summary>
        /// Bits per component
        /// </summary>
        private int bitsPerComponent;

        /// <summary>
        /// Samples per row
        /// </summary>
        private int columns;

        /// <summary>
        /// Used to indicate the early change
        /// </summary>
        private string earlyChangeKey = "EarlyChange";

        /// <summary>
        /// Inidicates where the change is for EarlyChange or LateChange
        /// </summary>
        private bool earlyChange;

        /// <summary>
        /// Creates an instance of FilterLZW
        /// </summary>
        /// <param name="pParams">parameters for the FilterLZW</param>
        public FilterLZW(PDFDictionary pParams)
        {
            this.predictor = 1;
            this.colors = 1;
            this.bitsPerComponent = 8;
            this.columns = 1;
            this.earlyChange = true;

            /// check for not null and check for values to be present
            if (pParams != null)
            {
                PDFNumber early = pParams[this.earlyChangeKey] as PDFNumber;
                this.earlyChange = early != null ? (early.ValueInt == 1) : true;

                PDFNumber pred = pParams["Predictor"] as PDFNumber;
                this.predictor = pred != null ? pred.ValueInt : 1;

                PDFNumber col = pParams["Colors"] as PDFNumber;
                this.colors = col != null ? col.ValueInt : 1;

                PDFNumber bit = pParams["BitsPerComponent"] as PDFNumber;
                this.bitsPerComponent = bit != null ? bit.ValueInt : 8;

                PDFNumber samp = pParams["Columns"] as PDFNumber;
                this.columns = samp != null ? samp.ValueInt : 1;
            }
        }

        /// <summary>
        /// Testing Value
        /// </summary>
        private void ReportLowBitDepth()
        {
            PDFUtil.Report.Msg("Filter\\LZW", "TEST: Flate Colors=" + this.colors.ToString() + " BPC =" + this.bitsPerComponent.ToString());
        }

        /// <summary>
        /// Decode LZW Compressed stream
        /// </summary>
        /// <param name="pStream">stream to decompress</param>
        /// <param name="pGetRaw">check to see if it is raw </param>
        /// <returns>decompressed stream</returns>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            try
            {
                Stream s = new LZWDecodeStream(pStream, this.earlyChange);

                switch (this.predictor)
                {
                    case 1:
                        return s;

                    case 2:
                        switch (this.bitsPerComponent)
                        {
                            case 1:
                            case 2:
                            case 4:
                                this.ReportLowBitDepth();
                                break;
                        }

                        return new Type2PredictorDecodeStream(s, this.columns, this.colors, this.bitsPerComponent);

                    //// default is type 0
                    default:
                        return new DefaultPredictorDecodeStream(s, this.columns, this.colors, this.bitsPerComponent);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return null;
            }
        }

        /// <summary>
        /// Class to decode within the stream
        /// </summary>
        private class LZWDecodeStream : Stream
        {
            /// <summary>
            /// Bit masks for each code length
            /// </summary>
            private static int[] codeMasks = new int[] { 511, 1023, 2047, 4095 };

            #region Private Members

            /// <summary>
            /// Size of the node table and of the output buffer
            /// </summary>
            private const int BufferSize = 8192;

            /// <summary>
            /// Node array for nodes
            /// </summary>
            private LZWNode[] nodes;

            /// <summary>
            /// Stream base
            /// </summary>
            private Stream baseStream;

            /// <summary>
            /// Output Buffer
            /// </summary>
            private byte[] outputBuffer;

            /// <summary>
            /// Position in the decoded stream
            /// </summary>
            private long position;

            /// <summary>
            /// End of the node chain
            /// </summary>
            private int nextCode;

            /// <summary>
            /// Code length in bits
            /// </summary>
            private int codeLength;

            /// <summary>
            /// Input bit buffer
            /// </summary>
            private int inputBits;

            /// <summary>
            /// Bits in the input Buffer
            /// </summary>
            private int bitsInBuffer;

            /// <summary>
            /// Flag for earlychanging of LZW
            /// </summary>
            private bool earlyChange;

            /// <summary>
            /// New Code
            /// </summary>
            private bool needCode;

            /// <summary>
            /// Between codes
            /// </summary>
            private bool pendingCode;

            /// <summary>
            /// EOD Code
            /// </summary>
            private bool endOfData;

            /// <summary>
            /// Code input from stream
            /// </summary>
            private int code;

            /// <summary>
            /// Previous code
            /// </summary>
            private int previousCode;

            /// <summary>
            /// Buffer pointer
            /// </summary>
            private int bufferIndex;

            #endregion Private Members

            public LZWDecodeStream(Stream pStream, bool pEarlyChange)
            {
                this.baseStream = pStream;

                /// Check the start of the encoded stream
                if (this.baseStream.CanSeek)
                {
                    long start = this.baseStream.Position;
                    int check0 = this.baseStream.ReadByte();
                    int check1 = this.baseStream.ReadByte();

                    if (check0 == 0 && check1 == 1)
                    {
                        throw new ArgumentException(Resources.ErrMsgUnSupportedLZWType);
                    }

                    this.baseStream.Position = start;
                }

                this.outputBuffer = new byte[BufferSize];
                this.position = 0;
                this.nextCode = 0;
                this.codeLength = 9;
                this.inputBits = 0;
                this.bitsInBuffer = 0;
                this.earlyChange = pEarlyChange;
                this.needCode = true;
                this.pendingCode = false;
                this.endOfData = false;
                this.code = 0;
                this.previousCode = 0;
                this.bufferIndex = BufferSize;
                this.InitializeTable();
            }

            #region Public Properties

            /// <summary>
            /// CAn read
            /// </summary>
            /// <value>true - can read from strm</value>
            public override bool CanRead
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Read a byte from in the stream
            /// </summary>
            /// <returns>the byte returned</returns>
            public override int ReadByte()
            {
                if (this.endOfData)
                {
                    return -1;
                }

                while (true)
                {
                    /// add more to the existing buffer
                    if (this.needCode)
                    {
                        /// need to get the previous code's first character
                        if (this.pendingCode)
                        {
                            byte a = this.nodes[this.previousCode].startValue;
                            this.WriteCode((int)a);
                            this.AddCode(this.previousCode, a);
                            this.previousCode = this.code;
                            this.needCode = false;
                            this.pendingCode = false;
                        }
                        else
                        {
                            /// get a new code
                            this.code = this.ReadCode();

                            /// EOD
                            if (this.code == 257)
                            {
                                this.endOfData = true;
                                return -1;
                            }

                            if (this.nextCode >= BufferSize)
                            {
                                this.endOfData = true;
                                return -1;
                            }

                            /// check for a reset
                            if (this.code == 256)
                            {
                                this.ResetTable();

                                // get next code after clean table
                                do
                                {
                                    this.code = this.ReadCode();
                                }
                                while (this.code == 256);

                                if (this.code == 257)
                                {
                                    return -1;
                                }

                                this.WriteCode(this.code);
                                this.previousCode = this.code;
                                this.needCode = false;
                            }
                            else
                            {
                                /// Index is less than current start exists
                                /// so it can be part
                                if (this.code < this.nextCode)
                                {
                                    this.WriteCode(this.code);
                                    this.AddCode(this.previousCode, this.nodes[this.code].startValue);
                                    this.previousCode = this.code;
                                    this.needCode = false;
                                }
                                else
                                {
                                    /// this should not be indexed so store in a extra
                                    /// variable until next cycle
                                    this.WriteCode(this.previousCode);
                                    this.pendingCode = true;
                                    this.needCode = false;
                                }
                            }
                        }
                    }

                    /// no more data to read
                    if (this.bufferIndex == BufferSize)
                    {
                        this.needCode = true;
                        continue;
                    }

                    break;
                }

                /// get more data
                this.position++;
                return this.outputBuffer[this.bufferIndex++];
            }

            /// <summary>
            /// Read the entire buffer
            /// </summary>
            /// <param name="buffer">The buffer to read</param>
            /// <param name="offset">the offset for the read</param>
            /// <param name="count">the length of the buffer to get</param>
            /// <returns>the length of data bits found</returns>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (this.endOfData)
                {
                    return 0;
                }

                int outputIndex = offset + count;
                int length = 0;

                while (true)
                {
                    /// more to read in
                    if (this.needCode)
                    {
                        if (this.pendingCode)
                        {
                            byte b = this.nodes[this.previousCode].startValue;
                            this.WriteCode((int)b);
                            this.AddCode(this.previousCode, b);
                            this.previousCode = this.code;
                            this.needCode = false;
                            this.pendingCode = false;
                        }
                        else
                        {
                            this.code = this.ReadCode();

                            if (this.code == 257)/// EOD
                            {
                                this.endOfData = true;
                                return length;
                            }

                            if (this.nextCode >= BufferSize)
                            {
                                this.endOfData = true;
                                return length;
                            }

                            /// check for a reset
                            if (this.code == 256)
                            {
                                this.ResetTable();

                                // get next code after clean table
                                do
                                {
                                    this.code = this.ReadCode();
                                }
                                while (this.code == 256);

                                if (this.code == 257)
                                {
                                    return length;
                                }

                                this.WriteCode(this.code);
                                this.previousCode = this.code;
                                this.needCode = false;
                            }
                            else
                            {
                                /// Index is less than current end
                                /// so yes can be part of it
                                if (this.code < this.nextCode)
                                {
                                    this.WriteCode(this.code);
                                    this.AddCode(this.previousCode, this.nodes[this.code].startValue);
                                    this.previousCode = this.code;
                                    this.needCode = false;
                                }
                                else
                                {
                                    /// this should not be indexed so store in a extra
                                    /// variable until next cycle
                                    this.WriteCode(this.previousCode);
                                    this.pendingCode = true;
                                    this.needCode = false;
                                }
                            }
                        }
                    }

                    if (this.bufferIndex == BufferSize)
                    {
                        this.needCode = true;
                        continue;
                    }

                    int numLeft = BufferSize - this.bufferIndex;

                    int cnt = outputIndex - offset;

                    int blockLength = Math.Min(numLeft, cnt);

                    Buffer.BlockCopy(this.outputBuffer, this.bufferIndex, buffer, offset, blockLength);

                    this.bufferIndex += blockLength;
                    offset += blockLength;
                    this.position += blockLength;
                    length += blockLength;

                    /// Stop after copy
                    if (blockLength == cnt)
                    {
                        break;
                    }
                }

                /// return value length of data found
                return length;
            }

            /// <summary>
            /// Initialize the initial node values
            /// </summary>
            private void InitializeTable()
            {
                this.nodes = new LZWNode[BufferSize];
                
                for (int i = 0; i < 256; i++)
                {
                    this.nodes[i].value = (byte)i;
                    this.nodes[i].prevCode = -1;
                    this.nodes[i].startValue = (byte)i;
                }

                this.nextCode = 258;
                this.codeLength = 9;
            }

            /// <summary>
            /// Reset the char table on a 256 code
            /// </summary>
            private void ResetTable()
            {
                this.nextCode = 258;
                this.codeLength = 9;
            }

            /// <summary>
            /// Write to the buffer by indexed code
            /// </summary>
            /// <param name="pCode">code to write</param>
            private void WriteCode(int pCode)
            {
                if (pCode == -1)
                {
                    this.bufferIndex = BufferSize;
                }
                else
                {
                    this.bufferIndex = BufferSize;

                    do
                    {
                        this.outputBuffer[--this.bufferIndex] = this.nodes[pCode].value;
                        pCode = this.nodes[pCode].prevCode;
                    } 
                    while (pCode != -1);
                }
            }

            /// <summary>
            /// Write and combine a code to the node buffer
            /// </summary>
            /// <param name="pCode">the _code to write in the node array</param>
            /// <param name="pStartValue">the start value</param>
            private void AddCode(int pCode, byte pStartValue)
            {
                this.nodes[this.nextCode].value = pStartValue;
                this.nodes[this.nextCode].prevCode = pCode;
                this.nodes[this.nextCode].startValue = this.nodes[pCode].startValue;

                int temp;
                if (!this.earlyChange)
                {
                    temp = this.nextCode++;
                }
                else
                {
                    temp = ++this.nextCode;
                }

                switch (temp)
                {
                    case 511:
                        this.codeLength = 10;
                        break;

                    case 1023:
                        this.codeLength = 11;
                        break;

                    case 2047:
                        this.codeLength = 12;
                        break;
                }
            }

            /// <summary>
            /// Reads a code from the instream
            /// </summary>
            /// <returns>return value of the read</returns>
            private int ReadCode()
            {
                int b = this.baseStream.ReadByte();

                if (b == -1)
                {
                    return 257;
                }

                this.inputBits = (this.inputBits << 8) | b;
                this.bitsInBuffer += 8;

                if (this.bitsInBuffer < this.codeLength)
                {
                    b = this.baseStream.ReadByte();

                    if (b == -1)
                    {
                        return 257;
                    }

                    this.inputBits = (this.inputBits << 8) | b;
                    this.bitsInBuffer += 8;
                }

                //// return read bits
                this.bitsInBuffer -= this.codeLength;
                return (this.inputBits >> this.bitsInBuffer) & codeMasks[this.codeLength - 9];
            }

            /// <summary>
            /// can seek
            /// </summary>
            /// <value>true - can seek in stream</value>
            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Can write to stream
            /// </summary>
            /// <value>True - can write</value>
            public override bool CanWrite
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// flush stream empty buffer from start
            /// </summary>
            public override void Flush()
            {
            }

            /// <summary>
            /// length of the stream
            /// </summary>
            /// <value>the length of the stream</value>
            public override long Length
            {
                get
                {
                    throw new Exception("Length Unknown");
                }
            }

            /// <summary>
            /// Position in the stream
            /// </summary>
            /// <value>the position in the stream</value>
            public override long Position
            {
                get
                {
                    return this.position;
                }

                set
                {
                    throw new Exception("Cannot set position");
                }
            }

            #endregion Public Properties

            /// <summary>
            /// Seek a position in the stream
            /// </summary>
            /// <param name="offset">of this length</param>
            /// <param name="origin">offset from this position in the stream</param>
            /// <returns>new position of the stream</returns>
            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new Exception("Cannot seek");
            }

            /// <summary>
            /// Set lenth of the stream
            /// </summary>
            /// <param name="value">length of the stream</param>
            public override void SetLength(long value)
            {
                throw new Exception("Cannot set length");
            }

            /// <summary>
            /// Writing is not supported
            /// </summary>
            /// <param name="buffer">buffer to write from</param>
            /// <param name="offset">ofset fromt the buffer start</param>
            /// <param name="count">length of the buffer</param>
            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new Exception("Cannot write");
            }
        }
    }
}
