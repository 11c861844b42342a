/*
 * Keeps one recovery journal file of document transaction items, shared by every instance through
 * static fields. Setup opens the file and must run before any read or write. Write builds an item
 * whose constructor at once appends a record made of the recover document ID, index, generation
 * and the item's own payload. ReadAll later walks the stream record by record, rebuilding items
 * and grouping them per document, and Shutdown closes and deletes the file. Each instance
 * remembers the byte offset of its record, so later reads or writes seek back to that same place.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DradeZa;
using DradeZa.Util;

using Mirilix.Core;
using Mirilix.Core.Localization;
using IO = System.IO;

namespace Mirilix.Windows.Support.Undo.Recovery
{
  internal class RecoverTransactionItem : ITransactionItemSerializer
  {

    #region Class Static Transitem Stream
    /// <summary>
    /// Shared by all instances; null until Setup runs and again after Shutdown.
    /// </summary>
    private static string RECOVER_TRANSITEM_FILENAME = null;
    private static FileStream RECOVER_TRANSITEM_STREAM = null;
    #endregion

    #region Class Member Fields (Transaction IO)
    /// <summary>
    /// Byte offset where this item's record starts in the journal; -1 means not yet placed, and the
    /// first read or write fixes it.
    /// </summary>
    private long m_oRecoverTransItemStreamPos = -1;
    private int m_iRecoverDocID = -1;
    private int m_iIndex = -1;
    private int m_iGeneration = -1;
    private ADocumentTransactionItem m_oDocTransItem = null;
    /// <summary>
    /// Maps a recover document ID to its document and is used only when reading, to rebuild the
    /// item; it stays null for items created by Write.
    /// </summary>
    private Dictionary<int, RecoverDocument> _recoverDocuments;
    #endregion



    #region Static IO Methods

    /// <summary>
    /// Reads records from the stream's current position to its end and returns them grouped by
    /// recover document ID. On any exception the error is reported and shown to the user, and the
    /// groups read so far are still returned.
    /// </summary>
    internal static Dictionary<int, List<RecoverTransactionItem>> ReadAll(Dictionary<int, RecoverDocument> recoverDocuments, IShowMessage messageManager)
    {
      Dictionary<int, List<RecoverTransactionItem>> oRecoverTransItemsForRecoverDoc = new Dictionary<int, List<RecoverTransactionItem>>();
      int iCount = 0;
      try
      {
        // The count limit ends the loop after ten million records even if the stream is not
        // exhausted.
        while (RECOVER_TRANSITEM_STREAM.Position <= RECOVER_TRANSITEM_STREAM.Length - 1 && iCount < 10000000)
        {
          ++iCount;
          List<RecoverTransactionItem> oRecoverTransItems = null;
          RecoverTransactionItem oRecoverTransItem = ReadRedo(recoverDocuments);
          if (!oRecoverTransItemsForRecoverDoc.TryGetValue(oRecoverTransItem.RecoverDocID, out oRecoverTransItems))
          {
            oRecoverTransItems = new List<RecoverTransactionItem>();
            oRecoverTransItemsForRecoverDoc.Add(oRecoverTransItem.RecoverDocID, oRecoverTransItems);
          }
          // Walks back from the tail of the list, dropping entries with a higher index, or with
          // the same index and an older generation, then appends. Example: with indices 1,2,3,4
          // and index 3 at generation 4, a new index 3 at generation 5 leaves 1,2 and the new 3.
          // An equal or newer generation at the same index stops the walk, and both entries stay.
          for (int i = oRecoverTransItems.Count - 1; i >= 0; --i)
          {
            if (oRecoverTransItems[i].Index > oRecoverTransItem.Index ||
                (oRecoverTransItems[i].Index == oRecoverTransItem.Index && oRecoverTransItems[i].Generation < oRecoverTransItem.Generation))
              oRecoverTransItems.RemoveAt(i);
            else
              break;
          }
          oRecoverTransItems.Add(oRecoverTransItem);
        }
      }
      catch(Exception e)
      {
        PDFUtil.Report.Err(e);
        messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrReadingRecoveryFile);
      }
      return oRecoverTransItemsForRecoverDoc;
    }

    internal static void Setup(string sRecoverTransItemFileName, FileMode pFileMode)
    {
      RECOVER_TRANSITEM_FILENAME = sRecoverTransItemFileName;
      // FileShare.Read lets other readers open the file while this stream holds write access; the
      // caller's FileMode decides whether an existing file is opened or a new one is made.
      RECOVER_TRANSITEM_STREAM = new FileStream(RECOVER_TRANSITEM_FILENAME,
                                                pFileMode,
                                                FileAccess.ReadWrite,
                                                FileShare.Read);
    }

    /// <summary>
    /// Failures are reported rather than thrown; if closing fails, the reset and the delete are
    /// skipped.
    /// </summary>
    internal static void Shutdown()
    {
      try
      {
        if (RECOVER_TRANSITEM_STREAM != null)
        {
          RECOVER_TRANSITEM_STREAM.Close();
        }
        RECOVER_TRANSITEM_STREAM = null;
        if (RECOVER_TRANSITEM_FILENAME != null)
        {
          IO.File.Delete(RECOVER_TRANSITEM_FILENAME);
        }
        RECOVER_TRANSITEM_FILENAME = null;
      }
      catch (Exception e)
      {
        PDFUtil.Report.Err(e);
      }
    }

    public static RecoverTransactionItem ReadRedo(Dictionary<int, RecoverDocument> recoverDocuments)
    {
      RecoverTransactionItem pRecoverTransItem = new RecoverTransactionItem(recoverDocuments);
      pRecoverTransItem.ReadDataRedo();
      return pRecoverTransItem;
    }

    #endregion



    #region Constructors

    private RecoverTransactionItem()
    {
      m_iRecoverDocID = -1;
      m_iIndex = -1;
      m_iGeneration = -1;
      m_oRecoverTransItemStreamPos = -1;
      m_oDocTransItem = null;
    }

    private RecoverTransactionItem(Dictionary<int, RecoverDocument> recoverDocuments)
      : this()
    {
      _recoverDocuments = recoverDocuments;
    }

    #endregion



    #region Reading (Transaction IO)

    public void ReadDataRedo()
    {
      // The first read records where this record starts; a later read seeks back there, so the
      // same record is read again.
      if (m_oRecoverTransItemStreamPos == -1)
        m_oRecoverTransItemStreamPos = RECOVER_TRANSITEM_STREAM.Position;
      else
        RECOVER_TRANSITEM_STREAM.Seek(m_oRecoverTransItemStreamPos, SeekOrigin.Begin);

      BinaryReader pDTIInputReader = new BinaryReader(RECOVER_TRANSITEM_STREAM);
      // The header order must match WriteData: recover document ID, then index, then generation.
      m_iRecoverDocID = pDTIInputReader.ReadInt32();
      m_iIndex = pDTIInputReader.ReadInt32();
      m_iGeneration = pDTIInputReader.ReadInt32();
      // An item that is already attached reads its payload into itself.
      if (m_oDocTransItem != null)
      {
        m_oDocTransItem.ReadDataRedo(pDTIInputReader);
      }
      else
      {
        RecoverDocument recoverdDocument;
        if (_recoverDocuments != null &&
          _recoverDocuments.TryGetValue(m_iRecoverDocID, out recoverdDocument))
        {
          m_oDocTransItem = ADocumentTransactionItem.ReadRedo(recoverdDocument.Document, pDTIInputReader);
        }
        else
        {
          // With no matching document, the payload still goes to ReadRedo with a null document,
          // but the result is not kept, so DocumentTransactionItem stays null.
          ADocumentTransactionItem.ReadRedo(null, pDTIInputReader);
        }
      }
    }

    /// <summary>
    /// Handles the header the same way as ReadDataRedo, but only an already attached item reads its
    /// undo payload; no new item is built here.
    /// </summary>
    public void ReadDataUndo()
    {
      if (m_oRecoverTransItemStreamPos == -1)
        m_oRecoverTransItemStreamPos = RECOVER_TRANSITEM_STREAM.Position;
      else
        RECOVER_TRANSITEM_STREAM.Seek(m_oRecoverTransItemStreamPos, SeekOrigin.Begin);

      BinaryReader pDTIInputReader = new BinaryReader(RECOVER_TRANSITEM_STREAM);
      m_iRecoverDocID = pDTIInputReader.ReadInt32();
      m_iIndex = pDTIInputReader.ReadInt32();
      m_iGeneration = pDTIInputReader.ReadInt32();
      if (m_oDocTransItem != null)
      {
        m_oDocTransItem.ReadDataUndo(pDTIInputReader);
      }
    }

    #endregion



    #region Writing (Transaction IO)

    /// <summary>
    /// Constructing the item writes it, so the returned object already has its record in the file.
    /// </summary>
    internal static RecoverTransactionItem Write(ADocumentTransactionItem pDocTransItem,
                                                 int pRecoverDocID,
                                                 int pTransItemIndex,
                                                 int pTransGeneration)
    {
      return new RecoverTransactionItem(pDocTransItem,
                                        pRecoverDocID,
                                        pTransItemIndex,
                                        pTransGeneration);
    }

    private RecoverTransactionItem(ADocumentTransactionItem pDocTransItem,
                                   int pRecoverDocID,
                                   int pTransItemIndex,
                                   int pTransGeneration)
    {
      m_iRecoverDocID = pRecoverDocID;
      m_iIndex = pTransItemIndex;
      m_iGeneration = pTransGeneration;
      m_oRecoverTransItemStreamPos = -1;
      m_oDocTransItem = pDocTransItem;
      WriteData();
    }

    private void WriteData()
    {
      // A new item is appended at the end of the file; an item that already has a position
      // overwrites its own record in place.
      if (m_oRecoverTransItemStreamPos == -1)
      {
        RECOVER_TRANSITEM_STREAM.Seek(0, SeekOrigin.End);
        m_oRecoverTransItemStreamPos = RECOVER_TRANSITEM_STREAM.Position;
      }
      else
      {
        RECOVER_TRANSITEM_STREAM.Seek(m_oRecoverTransItemStreamPos, SeekOrigin.Begin);
      }

      TransactionWriter sw = new TransactionWriter(RECOVER_TRANSITEM_STREAM);
      sw.Write(m_iRecoverDocID);
      sw.Write(m_iIndex);
      sw.Write(m_iGeneration);
      // The item receives this instance and the writer and emits its payload after the header;
      // Flush pushes the record to the stream before returning.
      m_oDocTransItem.WriteData(this, sw);
      sw.Flush();
    }

    #endregion



    #region Accessor

    public int RecoverDocID
    {
      get
      {
        return m_iRecoverDocID;
      }
    }

    public int Index
    {
      get
      {
        return m_iIndex;
      }
    }

    public int Generation
    {
      get
      {
        return m_iGeneration;
      }
    }

    public ADocumentTransactionItem DocumentTransactionItem
    {
      get
      {
        return m_oDocTransItem;
      }
    }
    #endregion
  }
}
