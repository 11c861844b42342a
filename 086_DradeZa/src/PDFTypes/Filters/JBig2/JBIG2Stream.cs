using System.IO;

namespace DradeZa.PDFTypes.Filters.JBIG2 {
	/// <summary>
	/// Utility class to parse a JBIG2 stream of bytes.  Supports a limited look-ahead via
	/// <see cref="Position"/>.
	/// </summary>
	public class JBIG2Stream {
		private Stream m_oStream;
		private bool m_bEOF;

		public JBIG2Stream(Stream pStream) {
			m_oStream = pStream;
			m_bEOF = false;
		}

		/// <summary>
		/// True if there is enough data in the stream to parse another JBIG2 segment.
		/// </summary>
		public bool MoreSegments {
			get { return m_oStream.Length - m_oStream.Position >= 10; }
		}

		internal Stream Stream {
			get { return m_oStream; }
		}

		/// <summary>
		/// The current position in the stream
		/// </summary>
		public long Position {
			get { return m_oStream.Position; }
			set { m_oStream.Position = value; }
		}

		/// <summary>
		/// The current length of the stream
		/// </summary>
		public long Length {
			get { return m_oStream.Length; }
		}

		public bool EOF {
			get { return m_bEOF; }
		}

		public byte ReadByte() {
			int value = m_oStream.ReadByte();
			if(value == -1) {
				m_bEOF = true;
			}

			return (byte) value;
		}

		public int ReadInt32() {
			int b3 = m_oStream.ReadByte();
			int b2 = m_oStream.ReadByte();
			int b1 = m_oStream.ReadByte();
			int b0 = m_oStream.ReadByte();

			int value = b0 + (b1 << 8) + (b2 << 16) + (b3 << 24);

			return value;
		}

		public short ReadInt16() {
			int b1 = m_oStream.ReadByte();
			int b0 = m_oStream.ReadByte();

			short value = (short)(b0 + (b1 << 8));

			return value;
		}

		public ushort ReadUInt16() {
			int b1 = m_oStream.ReadByte();
			int b0 = m_oStream.ReadByte();

			ushort value = (ushort)(b0 + (b1 << 8));

			return value;
		}

		public byte[] ReadBytes(int pCount) {
			byte[] value = new byte[pCount];
			int offset = 0;
			while(offset < pCount) {
				int read = m_oStream.Read(value, offset, pCount - offset);
				if(read <= 0) {
					m_bEOF = true;
					break;
				}
				offset += read;
			}

			return value;
		}

		internal void Close() {
			//Use Dispose to close and clean up unmanaged resource
			m_oStream.Dispose();
		}
	}
}
