using System;
using System.IO;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Framework.Tabs.PageSet
{
   /// <summary>
   /// A snapshot of a file's CRC32, taken when it is created, to tell later whether the file
   /// changed on disk (for example, a page set saved by another user).
   /// </summary>
   public class FileCRCInfo
   {
      private readonly string mFileName;
      private string mCRC;
      private bool mUpdated;

      /// <summary>
      /// Takes the snapshot of pFileName. pUpdated marks the file as changed from the start.
      /// </summary>
      public FileCRCInfo( string pFileName, bool pUpdated )
      {
         mFileName = pFileName;
         mUpdated = pUpdated;
         mCRC = ReadCRC();
      }

      /// <summary>
      /// Whether the file's CRC differs from the snapshot (a file that can't be read now, but
      /// could be then, counts as changed). With pTakeNew the snapshot becomes the file's current
      /// CRC, so the next check compares against it.
      /// </summary>
      public bool CheckUpdated( bool pTakeNew )
      {
         string crc = ReadCRC();
         bool updated = mUpdated || !string.Equals( crc, mCRC, StringComparison.Ordinal );
         if( pTakeNew )
         {
            mCRC = crc;
            mUpdated = false;
         }
         return updated;
      }

      private string ReadCRC()
      {
         if( string.IsNullOrEmpty( mFileName ) )
            return null;
         try
         {
            return File.Exists( mFileName ) ? CRC32.CRCString( mFileName ) : null;
         }
         catch( IOException )
         {
            return null;
         }
         catch( UnauthorizedAccessException )
         {
            return null;
         }
      }
   }
}
