using System;
using System.IO;

namespace DradeZa.PDFTypes.Filters.JBIG2
{
    using DradeZa.Types;
    using DradeZa.Util;

    /// <summary>
    /// JBIG2Stream. This class wraps a Stream to make stream operations more consistent
    /// </summary>
    public class JBIG2Stream
    {
        #region Private Fields

        private Stream vStreamReader = null;
        private bool vEOF = false;
        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pStream">input stream</param>
        public JBIG2Stream(Stream pStream)
        {
            this.vStreamReader = pStream;
            this.vEOF = false;
        }

        #endregion Constructors

        /// <summary>
        /// Bool for if there is another segment
        /// </summary>
        public bool MoreSegments
        {
            get
            {
                if (this.vStreamReader.Length - this.vStreamReader.Position >= 10)
                    return true;
                else
                    return false;
            }
        }

        #region Internal Members
        /// <summary>
        /// Get the stream reader
        /// </summary>
        internal Stream StreamReader
        {
            get { return vStreamReader; }
        }
        #endregion Internal Members

        #region Properties
        /// <summary>
        /// Get or set the Position within the stream
        /// </summary>
        public long Position
        {
            get { return vStreamReader.Position; }
            set { vStreamReader.Position = value; }
        }

        /// <summary>
        /// Get the Length of the stream
        /// </summary>
        public long Length
        {
            get { return vStreamReader.Length; }
        }

        /// <summary>
        /// Get a bool the end of the stream has been reached
        /// </summary>
        public bool EOF
        {
            get { return this.vEOF; }
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Read a single byte
        /// </summary>
        /// <returns></returns>
        public byte ReadByte()
        {
            int b = vStreamReader.ReadByte();
            if (b == -1)
                vEOF = true;

            return (byte)b;
        }

        /// <summary>
        /// Read a 32 bit integer
        /// </summary>
        /// <returns>int32</returns>
        public Int32 ReadInt32()
        {
            int b1 = vStreamReader.ReadByte();
            int b2 = vStreamReader.ReadByte();
            int b3 = vStreamReader.ReadByte();
            int b4 = vStreamReader.ReadByte();
            Int32 int32 = b4 + (b3 << 8) + (b2 << 16) + (b1 << 24);

            return int32;
        }

        /// <summary>
        /// Read a 16 bit integer
        /// </summary>
        /// <returns></returns>
        public Int16 ReadInt16()
        {
            int b1 = vStreamReader.ReadByte();
            int b0 = vStreamReader.ReadByte();
            short int16 = (short)(b0 + (b1 << 8));
            return int16;
        }

        /// <summary>
        /// Read a 16 bit unsigned integer
        /// </summary>
        /// <returns></returns>
        public UInt16 ReadUInt16()
        {
            int b1 = vStreamReader.ReadByte();
            int b0 = vStreamReader.ReadByte();
            ushort uint16 = (ushort)(b0 + (b1 << 8));
            return uint16;
        }

        /// <summary>
        /// Read an array of bytes
        /// </summary>
        /// <param name="pCount">Count of bytes to read</param>
        /// <returns></returns>
        public byte[] ReadBytes(int pCount)
        {
            byte[] bytes = new byte[pCount];

            int offset = 0;
            while (offset < pCount)
            {
                int read = vStreamReader.Read(bytes, offset, pCount - offset);
                if (read <= 0)
                {
                    vEOF = true;
                    break;
                }
                offset += read;
            }

            return bytes;
        }

        #endregion Public Methods

        internal void Close()
        {
            vStreamReader.Close();
        }
    }
}
