/*
 * Opens a PDF source as a stream whose position 0 is the "%PDF-" header, even when other bytes
 * come before it. Create looks for the header. A stream that starts with it is handed back
 * unwrapped; otherwise the stream is wrapped, with the header's byte position as an offset that
 * Position, Length, Seek and SetLength add or remove. With a shared ID, a timer closes the
 * underlying stream after a short idle time, and CheckShared reopens it and restores the saved
 * position; every member that touches the stream except Dispose calls CheckShared first, under the
 * lock. Dispose closes the stream, drops the shared registration and stops the timer.
 */
using Mirilix.Core.Utilities.IO;
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Utilities.IO;
using System.Timers;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.Threading;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa
{
  internal class PDFFileStreamWrapper : Stream
  {
    internal static byte[] HEADER_MARKER = PDFUtil.StrToByte( "%PDF-" );

    public static Stream OpenRead( IFileSource pFileSource, string pOpenSharedID )
    {
      // A non-empty ID turns on shared access, which also makes Create wrap the stream when the
      // header is at byte 0, so the wrapper can close and reopen the file.
      bool sharedAccess = !string.IsNullOrEmpty( pOpenSharedID );
      // Create may return null when no header is found anywhere; the file is closed then.
      Stream stream = CreateOrClose( new FileStreamThreadSafe( pFileSource, sharedAccess ), sharedAccess );

      if ( sharedAccess )
      {
        //only for a PDF, wrapped & with shared access enabled
        var streamWrapper = stream as PDFFileStreamWrapper;
        // With sharedAccess set, Create returns either null or a wrapper, so this test only skips
        // the call when no header was found.
        if ( streamWrapper != null )
          streamWrapper.AllowSharing( pOpenSharedID, pFileSource );
      }

      return stream;
    }

    public static Stream OpenReadWrite( IFileSource pFileSource )
    {
      // Opened without sharing: a file starting with the header comes back as the raw stream, one
      // with leading bytes as a wrapper, and one with no header as null after the stream is
      // disposed.
      return CreateOrClose( pFileSource.OpenFile( BBFileMode.Open, BBFileAccess.ReadWrite ) );
    }

    public static Stream OpenOrCreateReadWrite( IFileSource pFileSource )
    {
      return CreateOrClose( pFileSource.OpenFile( BBFileMode.OpenOrCreate, BBFileAccess.ReadWrite ) );
    }

    /// <summary>
    /// Disposes the given stream when Create finds no header, so callers get null and no open
    /// stream; on success the returned stream holds pStream.
    /// </summary>
    private static Stream CreateOrClose( Stream pStream, bool pOpenShared = false )
    {
      Stream stream = Create( pStream, pOpenShared );
      if ( stream == null )
        pStream.Dispose();
      return stream;
    }

    /// <summary>
    /// Returns pStream itself at position 0 when it is not shared and its first
    /// HEADER_MARKER.Length bytes are the header. Returns a wrapper when the header appears later
    /// or the stream is shared. Returns null when pStream is null or no header is found before
    /// ReadBlock returns null.
    /// </summary>
    internal static Stream Create( Stream pStream, bool pOpenShared = false )
    {
      if ( pStream != null )
      {
        int offset = 0;
        pStream.Position = 0;
        PDFBlockStream block;
        if ( !pOpenShared )
        {
          block = PDFObject.ReadBlock( pStream, HEADER_MARKER.Length );
          if ( block != null && block.IndexOf( HEADER_MARKER ) == 0 )
          {
            pStream.Position = 0;
            return pStream;  // pStream (only PDF and not shared)
          }
        }
        pStream.Position = 0;
        // Scans in 16384-byte blocks. Each block after the first starts HEADER_MARKER.Length - 1
        // bytes before the end of the previous one, so a header split across two blocks is found.
        do
        {
          // The scan continues until ReadBlock returns null, so a stream without a header is read
          // block by block before Create gives up.
          block = PDFObject.ReadBlock( pStream, 16384 );
          if ( block != null )
          {
            int i = block.IndexOf( HEADER_MARKER );
            if ( i > -1 )
            {
              // offset already holds the start of this block, so adding i gives the absolute
              // header position, e.g. 16380 + 10 = 16390 in the second block.
              offset += i;
              return new PDFFileStreamWrapper( pStream, offset );
            }
          }
          offset += 16384 - (HEADER_MARKER.Length - 1);
          pStream.Position = offset;
        } while ( block != null );
      }
      return null;
    }

    /// <summary>
    /// Moves the underlying stream onto the header, so the wrapper starts at its own Position 0.
    /// </summary>
    private PDFFileStreamWrapper( Stream pStream, int pOffset )
    {
      m_iOffset = pOffset;
      m_oStream = pStream;
      m_oStream.Position = m_iOffset;
      m_oSyncRoot = new object();
    }

    /// <summary>
    /// True only after AllowSharing has stored an ID; OpenRead calls AllowSharing only for
    /// non-empty IDs.
    /// </summary>
    public bool IsOpenShared
    {
      get { return !String.IsNullOrEmpty( m_sOpenSharedID ); }
    }

    /// <summary>
    /// Byte position of the header in the underlying stream; 0 after ResetOffset.
    /// </summary>
    public int Offset { get { return m_iOffset; } }

    #region Stream Members

    public override bool CanRead
    {
      get
      {
        lock ( m_oSyncRoot )
        {
          CheckShared();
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
          CheckShared();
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
          CheckShared();
          return m_oStream.CanWrite;
        }
      }
    }

    public override void Flush()
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        m_oStream.Flush();
      }
    }

    /// <summary>
    /// Length and Position hide the bytes before the header: with the header at 200 in a 1200-byte
    /// file, Length is 1000 and an underlying position of 450 reads as 250.
    /// </summary>
    public override long Length
    {
      get
      {
        lock ( m_oSyncRoot )
        {
          CheckShared();
          return (m_oStream.Length - m_iOffset);
        }
      }
    }

    public override long Position
    {
      get
      {
        lock ( m_oSyncRoot )
        {
          CheckShared();
          return (m_oStream.Position - m_iOffset);
        }
      }
      set
      {
        lock ( m_oSyncRoot )
        {
          CheckShared();
          // Adds the offset back, so setting Position to 0 puts the underlying stream on the
          // header's first byte.
          m_oStream.Position = value + m_iOffset;
        }
      }
    }

    /// <summary>
    /// Read, Write and their byte variants pass straight through, since they move the underlying
    /// position by the same amount the wrapper reports.
    /// </summary>
    public override int Read( byte[] buffer, int offset, int count )
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        return m_oStream.Read( buffer, offset, count );
      }
    }

    public override long Seek( long offset, SeekOrigin origin )
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        switch (origin)
        {
          case SeekOrigin.Begin:
            // Only Begin needs the offset; Current and End are already relative to the underlying
            // stream. The returned position is shifted by the offset, as Position is.
            return m_oStream.Seek( offset + m_iOffset, origin ) - m_iOffset;
          case SeekOrigin.Current:
            return m_oStream.Seek( offset, origin ) - m_iOffset;
          case SeekOrigin.End:
            return m_oStream.Seek( offset, origin ) - m_iOffset;
        }
        // Reached only for a SeekOrigin value outside the three named ones, which is handled like
        // Begin.
        return m_oStream.Seek( offset + m_iOffset, origin ) - m_iOffset;
      }
    }

    public override void SetLength( long value )
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        // Keeps the leading bytes: the underlying length becomes value plus the offset.
        m_oStream.SetLength( value + m_iOffset );
      }
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        m_oStream.Write( buffer, offset, count );
      }
    }

    /// <summary>
    /// Runs under the lock so a timer tick cannot close the stream halfway through; afterwards a
    /// tick finds a null stream and does nothing.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      lock ( m_oSyncRoot )
      {
        if ( m_oStream != null )
          m_oStream.Dispose();
        m_oStream = null;

        // Uses the ID and cloned source stored by AllowSharing, before the source reference is
        // dropped.
        if ( IsOpenShared )
          PreviewShareFile.ClearPreview( m_sOpenSharedID, m_oFileSource );
        m_oFileSource = null;

        if ( m_oTimer != null )
          m_oTimer.Stop();
      }

      base.Dispose( disposing );
    }

    public override int ReadByte()
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        return m_oStream.ReadByte();
      }
    }

    public override void WriteByte( byte value )
    {
      lock ( m_oSyncRoot )
      {
        CheckShared();
        m_oStream.WriteByte( value );
      }
    }

    /// <summary>
    /// After this, positions map one to one onto the underlying stream; the underlying position
    /// itself is not moved.
    /// </summary>
    internal void ResetOffset()
    {
      m_iOffset = 0;
    }
    #endregion

    /// <summary>
    /// Clones the file source so the wrapper can reopen the file by itself after the timer closes
    /// it; the stamp starts at now, so the first close comes no sooner than SHARED_INTERVAL later.
    /// </summary>
    private void AllowSharing( string pID, IFileSource pFileSource )
    {
      lock ( m_oSyncRoot )
      {
        m_sOpenSharedID = pID;
        m_oFileSource = pFileSource.Clone();
        m_iPosition = 0;


        m_oShareStamp = DateTime.Now;
        m_oTimer = new System.Timers.Timer();
        // Ticks at the same 100 ms as SHARED_INTERVAL, so an idle stream is closed at the first
        // tick after more than 100 ms without use.
        m_oTimer.Interval = 100; // loop
        m_oTimer.Elapsed += SharedTimer_Tick;
        m_oTimer.Start();

        PreviewShareFile.AddPreview( pID, m_oFileSource );
      }
    }

    /// <summary>
    /// Runs on a timer thread, hence the lock. Once no CheckShared call has come for more than
    /// SHARED_INTERVAL ms, it saves where the stream was, so CheckShared can resume there, and
    /// closes it.
    /// </summary>
    private void SharedTimer_Tick( object sender, ElapsedEventArgs e )
    {
      lock ( m_oSyncRoot )
      {
        if ( m_oStream != null )
        {
          if ( (DateTime.Now - m_oShareStamp).TotalMilliseconds > SHARED_INTERVAL )
          {
            // A FileStreamThreadSafe keeps several positions, so all of them are saved; any other
            // stream saves its one raw position, offset included.
            var ts = m_oStream as FileStreamThreadSafe;
            if ( ts != null )
              m_oThreadedPositions = ts.ThreadedPositions;
            else
              m_iPosition = m_oStream.Position;

            m_oStream.Dispose();
            m_oStream = null;
          }
        }
      }
    }

    /// <summary>
    /// Does nothing for an unshared wrapper. For a shared one it reopens a closed stream and
    /// refreshes the stamp, so each access pushes the timer's close further away. The lock is
    /// reentrant, so calls from members already holding m_oSyncRoot proceed.
    /// </summary>
    private void CheckShared()
    {
      lock ( m_oSyncRoot )
      {
        if ( IsOpenShared )
        {
          if ( m_oStream == null )
          {
            if ( m_oThreadedPositions != null )
            {
              m_oStream = new FileStreamThreadSafe( m_oFileSource, !String.IsNullOrEmpty( m_sOpenSharedID ), m_oThreadedPositions );
              m_oThreadedPositions = null;
            }
            else
            {
              // Reopens read-only while letting others read and write, and restores the raw saved
              // position, so the wrapper's Position comes back unchanged.
              m_oStream = m_oFileSource.OpenFile( BBFileMode.Open, BBFileAccess.Read, BBFileShare.ReadWrite );
              m_oStream.Position = m_iPosition;
            }
          }
          m_oShareStamp = DateTime.Now;
        }
      }
    }

    private int m_iOffset;
    private Stream m_oStream;
    /// <summary>
    /// Raw underlying position, offset included, saved when a stream other than
    /// FileStreamThreadSafe is closed.
    /// </summary>
    private long m_iPosition;
    /// <summary>
    /// Positions saved from a FileStreamThreadSafe while the stream is closed; handed to the new
    /// one on reopen and then cleared.
    /// </summary>
    private Dictionary<int, long> m_oThreadedPositions;
    private string m_sOpenSharedID;
    private IFileSource m_oFileSource;
    private System.Timers.Timer m_oTimer;
    /// <summary>
    /// Time of the last access, compared against SHARED_INTERVAL by the timer.
    /// </summary>
    private DateTime m_oShareStamp;
    private const int SHARED_INTERVAL = 100; //in ms
    private object m_oSyncRoot;
  }
}
