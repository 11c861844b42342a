/*
 * Keeps an append-only binary log of document undo transactions in one file shared through static
 * state, and reads it back for recovery. CreateLogFile must open the stream before any read or
 * write, and DeleteLogFile closes and removes it. WriteTransaction appends a record of three Int32
 * header values (recover document ID, index, generation) followed by the DocumentTransactionItem
 * payload. OpenLogFile reads records from the stream's current position to its end and groups them
 * per recover document, dropping entries that a later record supersedes.
 */
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.Properties;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Redline.Support.Undo.Recovery
{
  class RecoverTransactionItem
  {
    /// <summary>
    /// Path of the log file, kept so DeleteLogFile can delete it after the stream is closed.
    /// </summary>
    private static String gs_cFileName;
    /// <summary>
    /// The one log stream for every item; each read and write moves its shared position.
    /// </summary>
    private static FileStream g_oMemoryStore;

    // The end position in the memory store where this item begins
    private Int64 m_iStreamStart;

    // The Document that this item is from
    private Int32 m_iRecoverDocID;

    /// <summary>
    /// Position of the transaction in its document's undo sequence; OpenLogFile keeps each list in
    /// rising order of this value.
    /// </summary>
    private Int32 m_iIndex;
    /// <summary>
    /// Tells apart records written for the same index; a higher generation replaces a lower one
    /// during recovery.
    /// </summary>
    private Int32 m_iGeneration;
    private DocumentTransactionItem m_oDocTransItem;

    //Read the logged actions from the log file, grouped by recovered document
    static internal Dictionary<Int32, List<RecoverTransactionItem>> OpenLogFile(Redline pRedline)
    {
      Dictionary<Int32, List<RecoverTransactionItem>> dict = new Dictionary<Int32, List<RecoverTransactionItem>>();

      // Caps the loop at 10,000,000 records in case reading never reaches the end of the stream.
      Int32 counter = 0;

      try
      {
        while (g_oMemoryStore.Position <= g_oMemoryStore.Length - 1 && counter < 10000000) //Don't go on forever
        {
          counter++;
          List<RecoverTransactionItem> potentialList = null;
          RecoverTransactionItem tItem = Read();
          if (!dict.TryGetValue(tItem.RecoverDocID, out potentialList))
          {
            potentialList = new List<RecoverTransactionItem>();
            dict.Add(tItem.RecoverDocID, potentialList);
          }
          // Walks back from the tail and drops entries this record supersedes: any with a higher
          // index, or the same index and a lower generation. With indices [0,1,2] and a new index
          // 1 at generation 2, entry 2 goes, entry 1 goes if its generation is below 2, and entry
          // 0 stops the walk. An equal index with an equal or higher generation stops the walk, so
          // both records stay.
          for (int i = potentialList.Count - 1; i >= 0; i--)
          {
            if (potentialList[i].Index > tItem.Index ||
              (potentialList[i].Index == tItem.Index && potentialList[i].Generation < tItem.Generation))
              potentialList.RemoveAt(i);
            else
              break;
          }
          potentialList.Add(tItem);
        }
      }
      catch (Exception ex)
      {
        // A failed read ends the scan, but the records grouped so far are still returned.
        PDFUtil.Report.Err(ex);
        pRedline.DoErrorMessage(Resources.UNDO_FILE_ID_FAIL);
      }

      return dict;
    }

    internal static void CreateLogFile(string pFileName, FileMode createMode)
    {
      gs_cFileName = pFileName;
      g_oMemoryStore = new FileStream(gs_cFileName, createMode, FileAccess.ReadWrite, FileShare.Read);
    }

    internal static void DeleteLogFile()
    {
      try
      {
        if (g_oMemoryStore != null)
          g_oMemoryStore.Close();
        g_oMemoryStore = null;

        File.Delete(gs_cFileName);
        gs_cFileName = null;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

    public static RecoverTransactionItem Read()
    {
      RecoverTransactionItem oItem = new RecoverTransactionItem();
      oItem.Read_Private();
      return oItem;
    }
    private RecoverTransactionItem()
    {
      //Default constructor for reading
      m_iRecoverDocID = -1;
      m_iIndex = -1;
      m_iGeneration = -1;
      m_iStreamStart = -1;
      m_oDocTransItem = null;
    }
    /// <summary>
    /// A new item starts at the current stream position; an item that already has a start seeks
    /// back to it, so reading it again gives the same record.
    /// </summary>
    private void Read_Private()
    {
      if (m_iStreamStart == -1)
      {
        m_iStreamStart = g_oMemoryStore.Position;
      }
      else
      {
        g_oMemoryStore.Seek(m_iStreamStart, SeekOrigin.Begin);
      }

      BinaryReader oReader = new BinaryReader(g_oMemoryStore);
      m_iRecoverDocID = oReader.ReadInt32();
      m_iIndex = oReader.ReadInt32();
      m_iGeneration = oReader.ReadInt32();

      RecoverDocument rDoc = RecoverManager.Instance.GetDictionaryDocument(m_iRecoverDocID);

      // Without a matching recovered document the payload is still read, only to move the stream
      // past it to the next record; the item's DocumentTransactionItem then stays null.
      if (rDoc != null)
        m_oDocTransItem = DocumentTransactionItem.Read(rDoc.GetPDFDocument(), oReader);
      else
        DocumentTransactionItem.Read(null, oReader);
    }

    internal static RecoverTransactionItem WriteTransaction(DocumentTransactionItem pDocTransItem,
      int pRecoverDocID,
      int pTransItemIndex,
      int pTransGeneration)
    {
      RecoverTransactionItem rTransItem = new RecoverTransactionItem(pDocTransItem, pRecoverDocID, pTransItemIndex, pTransGeneration);
      rTransItem.Write_Private();
      return rTransItem;
    }

    private RecoverTransactionItem(DocumentTransactionItem pDocTransItem,
      Int32 pRecoverDocID, Int32 pTransItemIndex, Int32 pTransGeneration)
    {
      m_iRecoverDocID = pRecoverDocID;
      m_iIndex = pTransItemIndex;
      m_iGeneration = pTransGeneration;

      m_iStreamStart = -1;

      m_oDocTransItem = pDocTransItem;
        
      Write_Private();
    }

    /// <summary>
    /// New records always go at the end of the file, so a record already written can be found again
    /// from its saved start.
    /// </summary>
    private void Write_Private()
    {
      //If We don't have a starting position, set it to the end of the file.
      if (m_iStreamStart == -1)
      {
        g_oMemoryStore.Seek(0, SeekOrigin.End);
        m_iStreamStart = g_oMemoryStore.Position;
      }
      else
      { 
        //This has occured in the past already
        g_oMemoryStore.Seek(m_iStreamStart, SeekOrigin.Begin);
      }

      BinaryWriter oWriter = new BinaryWriter(g_oMemoryStore);
      oWriter.Write(m_iRecoverDocID);
      oWriter.Write(m_iIndex);
      oWriter.Write(m_iGeneration);

      m_oDocTransItem.WriteData(oWriter);
      // Flushes so the record reaches the file stream before the next seek or read.
      oWriter.Flush();
    }

    public Int32 RecoverDocID
    {
      get
      {
        return m_iRecoverDocID;
      }
    }

    public Int32 Index
    {
      get
      {
        return m_iIndex;
      }
    }

    public Int32 Generation
    {
      get
      {
        return m_iGeneration;
      }
    }

    public DocumentTransactionItem DocumentTransactionItem
    {
      get
      {
        return m_oDocTransItem;
      }
    }
  }
}
