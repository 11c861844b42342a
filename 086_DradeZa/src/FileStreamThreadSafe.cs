using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Utilities.IO;

namespace DradeZa
{
	/// <summary>
	/// The document's read-only file stream: a <see cref="PDFFileStreamThreadSafe"/> (one file
	/// cursor per thread) that is opened from a file source, reads whole blocks in one locked
	/// step, can hand over its per-thread positions (to reopen a shared file later) and can swap
	/// the underlying stream (after the file was saved or moved).
	/// </summary>
	public class FileStreamThreadSafe : PDFFileStreamThreadSafe
	{
		/// <summary>
		/// Opens the file of pFileSource for reading; with pShared other handles may also write it.
		/// </summary>
		internal FileStreamThreadSafe(IFileSource pFileSource, bool pShared)
			: base(pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, pShared ? BBFileShare.ReadWrite : BBFileShare.Read))
		{
		}

		/// <summary>
		/// Reopens the file and gives each thread back the position it had (see <see cref="ThreadedPositions"/>).
		/// </summary>
		public FileStreamThreadSafe(IFileSource pFileSource, bool pShared, Dictionary<int, long> pThreadedPositions)
			: this(pFileSource, pShared)
		{
			if (pThreadedPositions != null)
			{
				foreach (KeyValuePair<int, long> oEntry in pThreadedPositions)
					m_oThreadIDPositions[oEntry.Key] = oEntry.Value;
			}
		}

		internal FileStreamThreadSafe(Stream pStream)
			: base(pStream)
		{
		}

		/// <summary>
		/// A copy of the saved position of each thread that used the stream.
		/// </summary>
		internal Dictionary<int, long> ThreadedPositions
		{
			get
			{
				// every operation saves the thread's position when it ends, so the table is current
				lock (m_oSyncRoot)
				{
					return new Dictionary<int, long>(m_oThreadIDPositions);
				}
			}
		}

		/// <summary>
		/// Reads up to pSize bytes at pPosition in one locked step, without moving the calling
		/// thread's own position. Returns null when nothing could be read.
		/// </summary>
		internal byte[] ReadBuffer(long pPosition, int pSize)
		{
			if (pSize < 0 || pPosition < 0)
				return null;

			lock (m_oSyncRoot)
			{
				if (m_oStream == null || !m_oStream.CanRead)
					return null;

				StartThreadOp();
				long iSaved = m_oStream.Position;
				try
				{
					if (m_oStream.CanSeek)
						pSize = (int)Math.Min((long)pSize, Math.Max(0L, m_oStream.Length - pPosition));
					if (pSize == 0)
						return null;

					m_oStream.Position = pPosition;
					byte[] oBuffer = new byte[pSize];
					int iRead = -1;
					int iEnd;
					for (iEnd = 0; (iEnd != pSize) && (iRead != 0); iEnd += iRead)
						iRead = m_oStream.Read(oBuffer, iEnd, pSize - iEnd);

					if (iEnd == 0)
						return null;
					if (iEnd != pSize)
						Array.Resize(ref oBuffer, iEnd);
					return oBuffer;
				}
				finally
				{
					m_oStream.Position = iSaved;
				}
			}
		}

		/// <summary>
		/// Puts pStream in place of the current stream (which is disposed); the threads keep their
		/// positions.
		/// </summary>
		internal void ReplaceStream(Stream pStream)
		{
			if (pStream == null)
				throw new ArgumentNullException(nameof(pStream));

			lock (m_oSyncRoot)
			{
				if (m_oStream != null && !ReferenceEquals(m_oStream, pStream))
					m_oStream.Dispose();
				m_oStream = pStream;
				// the next operation of any thread loads its saved position into the new stream
				m_iLastThreadID = -1;
			}
		}
	}
}
