/*
 * Base class for read-only, forward-only decoding streams that deliver image data row by row. It
 * makes the Stream members that do not apply throw, and it keeps a running byte count in
 * m_lPosition that Position reports. Subclasses must supply Read, ReadRow and RowSize.
 */
using System;
using System.IO;

namespace DradeZa.PDFTypes.Filters
{
	public abstract class AImageStream : Stream
	{
		/// <summary>
		/// Bytes delivered so far; only subclasses advance it, since setting Position throws.
		/// </summary>
		protected long m_lPosition;
		public AImageStream()
		{
			m_lPosition = 0;
		}

		#region Stream Interface Implementation
		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override void Flush()
		{
		}

		public override long Length
		{
			get { throw new Exception("Length Unknown"); }
		}

		public override long Position
		{
			get
			{
				return m_lPosition;
			}
			set
			{
				throw new Exception("Cannot set position");
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new Exception("Cannot seek");
		}

		public override void SetLength(long value)
		{
			throw new Exception("Cannot set length");
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new Exception("Cannot write");
		}
		#endregion

		#region Image Service Interface
		public abstract bool ReadRow(byte[] pBuffer);
		public abstract int RowSize { get; }
		#endregion
	}
}
