using System;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// This class takes a stream of bytes and encodes this using the a85 (ASCII85) filter.
    /// </summary>
    internal class FilterASCII85 : APDFFilter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FilterASCII85()
        {
        } // FilterASCII85()
        #region Encode Methods
        /// <summary>
        /// This takes a memory stream of bytes and filters them using the ascii85 filter
        /// </summary>
        /// <param name="pStream">Memory stream containing the bytes</param>
        /// <returns>Memory stream containing the filtered bytes</returns>
        public override System.IO.Stream Encode(System.IO.Stream pStream)
        {
            System.IO.MemoryStream ret = new System.IO.MemoryStream();

            iTupleCount = 0;
            _tuple = 0;

            int i = 0;
            int v;
            while (true)
            {
                v = pStream.ReadByte();
                if (v == -1) break;
                PutByte(ref ret, (uint)v);
                i++;
            }
            if (iTupleCount > 0)
                PutTuple(ref ret, _tuple, iTupleCount);

            ret.WriteByte((byte)'~');
            ret.WriteByte((byte)'>');

            ret.Position = 0;
            return ret;
        } // Encode(Stream)
        /// <summary>
        /// Puts a byte into the stream
        /// </summary>
        /// <param name="stream">Memory stream to be manipulated</param>
        /// <param name="newByte">Byte to be added to this stream</param>
        private void PutByte(ref System.IO.MemoryStream stream, uint newByte)
        {
            switch (iTupleCount++)
            {
                case 0:
                    _tuple |= (newByte << 24);
                    break;
                case 1:
                    _tuple |= (newByte << 16);
                    break;
                case 2:
                    _tuple |= (newByte << 8);
                    break;
                case 3:
                    _tuple |= (newByte);
                    if (_tuple != 0u)
                        PutTuple(ref stream, _tuple, iTupleCount);
                    else
                        stream.WriteByte((byte)'z');
                    _tuple = 0;
                    iTupleCount = 0;
                    break;
            }
        } // PutByte(MemoryStream*,uint)

        /// <summary>
        /// Puts a tuple into the stream
        /// </summary>
        /// <param name="stream"> Memory Stream</param>
        /// <param name="tuple">Tuple</param>
        /// <param name="count">Added tuple count</param>
        private void PutTuple(ref System.IO.MemoryStream stream, uint tuple, int count)
        {
            byte[] code = new byte[5];
            for (int i = 4; i >= 0; i--)
            {
                code[i] = (byte)((tuple % 85) + 33);
                tuple /= 85;
            }
            stream.Write(code, 0, count + 1);
        } // PutTuple(MemoryStream*,uint,Long)
        #endregion //Encode

        #region Decode Methods

        /// <summary>
        /// This takes a memory stream of bytes and decompresses using ascii85 filter and returns a memory stream of the decompressed bytes
        /// </summary>
        /// <param name="pStream">Memory Stream of bytes</param>
        /// <returns>Memory Stream of bytes</returns>
        public override System.IO.Stream Decode(System.IO.Stream pStream, bool pGetRaw)
        {
            const int BUFFER_LENGTH = 16384;
            int bufReadPos = 0;
            int bufReadLength = 0;
            byte[] buffer = new byte[BUFFER_LENGTH];

            System.IO.MemoryStream ret = new System.IO.MemoryStream(BUFFER_LENGTH);

            UInt32 tuple = 0;

            int v;
            int cnt = 0;
            bool foundEnd = false;
            bool done = false;
            while (!done)
            {
                if (bufReadPos == bufReadLength)
                {
                    bufReadLength = pStream.Read(buffer, 0, BUFFER_LENGTH);
                    bufReadPos = 0;
                    if (bufReadLength <= 0)
                        break;
                }
                v = buffer[bufReadPos++];
                switch (v)
                {
                    case 0:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 32:
                    case 0xB1:
                        //These are whitespaces
                        break;
                    case (byte)'z':
                        if (cnt != 0)
                        {
                            //Error! Found a 'z' in the middle of a tuple!
                            done = true;
                            break;
                        }
                        //Write 4 null bytes as an extension
                        ret.WriteByte((byte)0);
                        ret.WriteByte((byte)0);
                        ret.WriteByte((byte)0);
                        ret.WriteByte((byte)0);
                        break;
                    case (byte)'~':
                        foundEnd = true;
                        done = true;
                        break;
                    default:
                        if (v < '!' || v > 'u') break;
                        tuple += (UInt32)((v - '!') * pow85[cnt++]);
                        if (cnt == 5)
                        {
                            wput(ref ret, tuple, 4);
                            cnt = 0; tuple = 0;
                        }
                        break;
                }
            }

            if (foundEnd)
            {
                if (bufReadPos == bufReadLength)
                {
                    bufReadLength = pStream.Read(buffer, 0, BUFFER_LENGTH);
                    bufReadPos = 0;
                }
                v = bufReadPos < bufReadLength ? buffer[bufReadPos++] : -1;

                //Must end with the '~','>' sequence
                if (v == (byte)'>')
                {
                    if (cnt > 0)
                    {
                        cnt--;
                        tuple += pow85[cnt];
                        wput(ref ret, tuple, cnt);
                    }
                }
            }

            ret.Position = 0;
            return ret;
        } // Decode(Stream)

        /// <summary>
        /// Writes a stream tuple with a count
        /// </summary>
        /// <param name="pStream">Stream to be manipulated</param>
        /// <param name="pTuple">Tuple to be added</param>
        /// <param name="pCount">value of the tuple</param>
        public void wput(ref System.IO.MemoryStream pStream, uint pTuple, int pCount)
        {
            switch (pCount)
            {
                case 4:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    pStream.WriteByte((byte)(pTuple >> 8));
                    pStream.WriteByte((byte)(pTuple));
                    break;
                case 3:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    pStream.WriteByte((byte)(pTuple >> 8));
                    break;
                case 2:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    break;
                case 1:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    break;
            }
        } // wput(ref System.IO.Stream,uint,int)
        #endregion //Decode

        private int iTupleCount = 0;

        private UInt32 _tuple;

        /// <summary>
        /// Powers of 85, from 85^4 down to 1
        /// </summary>
        private static UInt32[] pow85 = { (85 * 85 * 85 * 85), (85 * 85 * 85), (85 * 85), (85), 1 };

    } // FilterA85
}
