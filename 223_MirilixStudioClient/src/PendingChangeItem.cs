/*
 * Immutable record of a pending change to one project file: its ID, name, GUID, original CRC,
 * original and current URI, edit time and state. It is built either from a live project file, or
 * from cached PendingChangeItemMetadata when restoring. ToMetadata writes the same eight values
 * back out, so it round-trips with the metadata constructor. A third constructor restores from
 * metadata and then replaces only the current URI.
 */
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Projects.PendingChanges;
using System;

namespace Mirilix.Studio.Client
{
   public class PendingChangeItem : IPendingChangeItem
   {
      /// <summary>
      /// Takes the ID, name and GUID from the file. Both URIs start as pOriginalURI, and the edit
      /// time is the current UTC time.
      /// </summary>
      public PendingChangeItem(IStudioProjectFile pProjectFile, PendingChangeState pPendingChangeState, int pOriginalCRC, string pOriginalURI)
      {
         m_iOriginalID = pProjectFile.ID;
         m_sOriginalName = pProjectFile.Name;
         m_sCurrentURI = pOriginalURI;
         m_sOriginalURI = pOriginalURI;
         m_iOriginalCRC = pOriginalCRC;
         m_oOriginalGUID = pProjectFile.GUID;
         // UTC is used so that timestamps written to metadata and read back do not shift with the
         // local time zone.
         m_oEditTimestamp = DateTime.UtcNow;
         m_oPendingChangeState = pPendingChangeState;
      }

      /// <summary>
      /// Copies every value from the metadata as stored, including its edit timestamp, so a
      /// restored item keeps its original edit time.
      /// </summary>
      public PendingChangeItem(PendingChangeItemMetadata pMetadata)
      {
         m_iOriginalID = pMetadata.ID;
         m_sOriginalName = pMetadata.Name;
         m_sCurrentURI = pMetadata.CurrentURI;
         m_sOriginalURI = pMetadata.OriginalURI;
         m_iOriginalCRC = pMetadata.OriginalCRC;
         m_oOriginalGUID = pMetadata.Guid;
         m_oEditTimestamp = pMetadata.EditTimestamp;
         m_oPendingChangeState = pMetadata.State;
      }

      /// <summary>
      /// Produces metadata from the current field values. The item is never changed after
      /// construction, so repeated calls give equal contents.
      /// </summary>
      public PendingChangeItemMetadata ToMetadata()
      {
         return new PendingChangeItemMetadata
         {
            EditTimestamp = m_oEditTimestamp,
            Guid = m_oOriginalGUID,
            ID = ID,
            Name = Name,
            OriginalCRC = OriginalCRC,
            CurrentURI = m_sCurrentURI,
            OriginalURI = m_sOriginalURI,
            State = m_oPendingChangeState
         };
      }

      private readonly int m_iOriginalID;
      public int ID
      {
         get { return m_iOriginalID; }
      }

      private readonly string m_sOriginalName;
      public string Name
      {
         get { return m_sOriginalName; }
      }

      private readonly string m_sCurrentURI;
      public string CurrentURI
      {
         get { return m_sCurrentURI; }
      }

      private readonly string m_sOriginalURI;
      public string OriginalURI
      {
         get { return m_sOriginalURI; }
      }

      private readonly int m_iOriginalCRC;
      public int OriginalCRC
      {
         get { return m_iOriginalCRC; }
      }

      private readonly Guid m_oOriginalGUID;
      public Guid Guid
      {
         get { return m_oOriginalGUID; }
      }

      private readonly DateTime m_oEditTimestamp;
      public DateTime EditTimestamp
      {
         get { return m_oEditTimestamp; }
      }

      private readonly PendingChangeState m_oPendingChangeState;
      public PendingChangeState State
      {
         get { return m_oPendingChangeState; }
      }

      /// <summary>
      /// Restores an item from cached metadata as the metadata constructor does, with the given
      /// URI as its current URI (where the project context reports the file now).
      /// </summary>
      public PendingChangeItem(PendingChangeItemMetadata pMetadata, string pCurrentURI)
         : this(pMetadata)
      {
         // Runs after the chained metadata constructor has filled every field, so only the current
         // URI differs from the cached values. Assigning the readonly field is allowed here
         // because this is still construction.
         m_sCurrentURI = pCurrentURI;
      }
   }
}
