using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace DradeZa
{
	/// <summary>
	/// Thread-safe file stream specially made for document, for reading media objects.
	/// 
	/// <para>Unlike a normal readable <see cref="FileStream"/>, this class keeps track
	/// of the file offset per each thread, so that simultaneous reading and writing from
	/// different threads do not end up disturbing each other's file cursors; this does
	/// not and should not imply full thread-safety, however.  More specifically, any
	/// <i>one</i> thread can read with this stream as expected, and read-only access
	/// guarantees file data won't be ruined or anything.  But if multiple threads try
	/// and read at once, they may not receive the data they would expect (since two
	/// <i>separate</i> directory tables, after all, <i>can</i> exist in one file, and if
	/// at any time the caches between the two ended up getting seriously confused, accessing
	/// cached objects (as one thread might try to do while the other tried to parse a new
	/// object) could cause more hilarity).
	///</para> 
	/// <para>Anyway; there now exists a solution to that multi-threaded weirdness, the locking
	/// model, and without it <i>anything</i> is possible.  For this part, the goal was to make
	/// reading simple, with no interlocking actions if at all possible on the part of the caller.</para>
	/// </summary>
	public class PDFFileStreamThreadSafe : Stream
	{
		#region Members

		/// <summary>
		/// One shared stream; each thread's own offset is kept in m_oThreadIDPositions and put back
		/// before that thread uses the stream.
		/// </summary>
		protected Stream										m_oStream;

		protected Dictionary<int, long>						m_oThreadIDPositions;
		/// <summary>
		/// -1 matches no managed thread ID, so the first operation always loads a saved position.
		/// </summary>
		protected int											m_iLastThreadID;

		protected object										m_oSyncRoot;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a new <see cref="PDFFileStreamThreadSafe"/> object to read singly the specified file.
		/// </summary>
		/// <param name="pFileName">The file name of the PDF file.</param>
		/// <param name="pShared">Whether the file should be opened with Read and ReadWrite access provided
		/// to other threads and other processes while the file stream is open.</param>
		internal PDFFileStreamThreadSafe( string pFileName, bool pShared )
		{
			// Opened read-only; pShared only controls whether other handles may also write.
			m_oStream					= new FileStream( pFileName, FileMode.Open, FileAccess.Read, pShared ? FileShare.ReadWrite : FileShare.Read );
			m_oThreadIDPositions		= new Dictionary<int, long>();
			m_iLastThreadID				= -1;
			m_oSyncRoot					= new object();
		}

		/// <summary>
		/// Creates a new <see cref="PDFFileStreamThreadSafe"/> object to read singly the specified PDF stream.
		/// </summary>
		/// <param name="pStream">The PDF stream.</param>
		internal PDFFileStreamThreadSafe( Stream pStream )
		{
			if ( !pStream.CanRead )
				throw new InvalidOperationException();

			m_oStream					= pStream;
			m_oThreadIDPositions		= new Dictionary<int, long>();
			m_iLastThreadID				= -1;
			m_oSyncRoot					= new object();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Must be called under m_oSyncRoot. Moves the stream only when the thread changes, so a
		/// run of calls from one thread skips the seek.
		/// </summary>
		protected void StartThreadOp()
		{
			int iCurrentThreadID		= Thread.CurrentThread.ManagedThreadId;

			if ( iCurrentThreadID != m_iLastThreadID )
			{
				// retrieve saved position for current thread, if any
				long iCurrentThreadPos	= 0;
				// A thread with no saved position starts at offset 0.
				m_oThreadIDPositions.TryGetValue( iCurrentThreadID, out iCurrentThreadPos );

				// set file position to this thread's saved position
				m_oStream.Position		= iCurrentThreadPos;

				// update last thread ID
				m_iLastThreadID			= iCurrentThreadID;
			}
		}

		protected void EndThreadOp()
		{
			// Saves under the thread StartThreadOp last set; every call is locked, so that is the
			// calling thread.
			m_oThreadIDPositions[ m_iLastThreadID ]	= m_oStream.Position;
		}

		#endregion

		#region Stream Overrides
		public override bool CanRead
		{
			get
			{
				lock ( m_oSyncRoot )
				{
					return m_oStream.CanRead;
				}
				
			}
		}

		public override bool CanSeek
		{
			get
			{
				lock ( m_oSyncRoot )
				{
					return m_oStream.CanSeek;
				}
			}
		}

		public override bool CanWrite
		{
			get
			{
				lock ( m_oSyncRoot )
				{
					return m_oStream.CanWrite;
				}
			}
		}

		public override void Flush()
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					m_oStream.Flush();
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		public override long Length
		{
			get
			{
				lock ( m_oSyncRoot )
				{
					return m_oStream.Length;
				}
			}
		}

		public override long Position
		{
			get
			{
				lock ( m_oSyncRoot )
				{
					// A read does not change the position, so it is not saved again.
					StartThreadOp();
					
					return m_oStream.Position;
				}
			}
			set
			{
				lock ( m_oSyncRoot )
				{
					try
					{
						StartThreadOp();
						m_oStream.Position		= value;
					}
					finally
					{
						EndThreadOp();
					}
				}
			}
		}

		public override int Read( byte[] buffer, int offset, int count )
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					return m_oStream.Read( buffer, offset, count );
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		public override long Seek( long offset, SeekOrigin origin )
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					// Every origin passes through unchanged; Current is relative to this thread's
					// own restored offset.
					switch ( origin )
					{
						case SeekOrigin.Begin:
							return m_oStream.Seek( offset, origin );

						case SeekOrigin.Current:
							return m_oStream.Seek( offset, origin );

						case SeekOrigin.End:
							return m_oStream.Seek( offset, origin );

						default:
							return m_oStream.Seek( offset, origin );
					}
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		public override void SetLength( long value )
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					m_oStream.SetLength( value );
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					m_oStream.Write( buffer, offset, count );
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		public override void Close()
		{
			lock ( m_oSyncRoot )
			{
				if ( m_oStream != null )
					m_oStream.Close();

				// Saved offsets are dropped but m_iLastThreadID is kept, so a thread that uses the
				// stream again is not moved back to 0.
				m_oThreadIDPositions.Clear();
			}
		}

		public override int ReadByte()
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					return m_oStream.ReadByte();
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		public override void WriteByte( byte value )
		{
			lock ( m_oSyncRoot )
			{
				try
				{
					StartThreadOp();
					m_oStream.WriteByte( value );
				}
				finally
				{
					EndThreadOp();
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			// Dispose does not take the lock or clear the saved offsets, unlike Close.
			if ( m_oStream != null )
				m_oStream.Dispose();

			base.Dispose( disposing );
		}
		#endregion
	}


}
