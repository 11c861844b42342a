using System;
using System.Collections.Generic;
using DradeZa;
using RM = Mirilix.Properties.Resources;
using DradeZa.Util;
using System.IO;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Framework.Support.Undo.Recovery
{
    /// <summary>
    /// Recover Transaction Item
    /// </summary>
    /// <gendoc>
    /// PublishMemberNames
    /// </gendoc>
    class RecoverTransactionItem : ITransactionItemSerializer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecoverTransactionItem"/> class.
        /// </summary>
        /// Feature:Undo/Redo
        private RecoverTransactionItem()
        {
            m_oRecoverDocID = -1;
            m_oTransactionItemIndex = -1;
            m_oTransactionGeneration = -1;
            m_lFileOffset = -1;
            m_oDocTransItem = null;
        }

        /// <summary>
        /// Gets the doc ID.
        /// </summary>
        /// <value>The doc ID.</value>
        public int RecoverDocID
        {
            get { return m_oRecoverDocID; }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get { return m_oTransactionItemIndex; }
        }

        /// <summary>
        /// Gets the generation.
        /// </summary>
        /// <value>The generation.</value>
        public int Generation
        {
            get { return m_oTransactionGeneration; }
        }

        /// <summary>
        /// Gets the document transaction item.
        /// </summary>
        /// <value>The document transaction item.</value>
        public ADocumentTransactionItem DocumentTransactionItem
        {
            get { return m_oDocTransItem; }
        }

        #region file writing methods

        /// <summary>
        /// Reads all items from the recover file, grouped by recover doc id
        /// </summary>
        /// <returns></returns>
        internal static Dictionary<int, List<RecoverTransactionItem>> ReadAll()
        {
            var retvalue = new Dictionary<int, List<RecoverTransactionItem>>();

            //new code that can cull the log as it is read for reduced read times
            try
            {
                // Caps the loop at ten million records, so a stream whose position stops moving
                // cannot loop forever.
                int errorStop = 0;
                //--scan the whole file
                while (m_oRecoverTransactionFile.Position <= m_oRecoverTransactionFile.Length - 1 && errorStop < 10000000)
                {
                    errorStop++;

                    //--read off the doc id first
                    List<RecoverTransactionItem> lst = null;
                    RecoverTransactionItem rti = RecoverTransactionItem.ReadRedo();

                    //--get the document record
                    if (!retvalue.TryGetValue(rti.RecoverDocID, out lst))
                    {
                        lst = new List<RecoverTransactionItem>();
                        retvalue.Add(rti.RecoverDocID, lst);
                    }

                    //cull old copies
                    for (int i = lst.Count - 1; i >= 0; i--)
                    {
                        var old = lst[i];
                        if (old.Index > rti.Index || (old.Index == rti.Index && old.Generation < rti.Generation))
                            lst.RemoveAt(i);
                        else
                            break;
                    }

                    lst.Add(rti);
                }
            }
            catch (Exception exc)
            {
                //--must error trap as the file may simply be incorrect or empty
                PDFUtil.Report.Err(exc);
                Redline.Core.DoErrorMessage(RM.ErrStrReadingRecoveryFile);
            }

            return retvalue;
        }

        /// <summary>
        /// Opens the global recover file stream.
        /// </summary>
        /// <param name="pFilename">The file name.</param>
        internal static void OpenFile(string pFilename, FileMode mode)
        {
            m_sRecoverTransactionFileName = pFilename;
            //--open the file and handle the disk, with a file backed stream
            m_oRecoverTransactionFile = new FileStream(m_sRecoverTransactionFileName, mode, FileAccess.ReadWrite, FileShare.Read);
        }

        /// <summary>
        /// Close the global recover file stream.
        /// </summary>
        internal static void CloseFile()
        {
            try
            {
                if (m_oRecoverTransactionFile != null)
                    m_oRecoverTransactionFile.Close();
                m_oRecoverTransactionFile = null;

                // The log is deleted on close, so it survives only when the process ends without
                // calling CloseFile.
                if (m_sRecoverTransactionFileName != null)
                    File.Delete(m_sRecoverTransactionFileName);
                m_sRecoverTransactionFileName = null;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                //--nop
            }
        }


        /// <summary>
        /// Reads the redo item.
        /// </summary>
        /// <returns></returns>
        /// Feature:Undo/Redo
        public static RecoverTransactionItem ReadRedo()
        {
            RecoverTransactionItem rtu = new RecoverTransactionItem();
            rtu.ReadDataRedo();

            return rtu;
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        public void ReadDataRedo()
        {
            // -1 means this record has no file offset yet, so it is read at the stream's current
            // position; otherwise it seeks back to its own record.
            if (m_lFileOffset == -1)
                //--take the current position
                m_lFileOffset = (m_oRecoverTransactionFile).Position;
            else
                (m_oRecoverTransactionFile).Seek(m_lFileOffset, SeekOrigin.Begin);

            BinaryReader pBinaryReader = new BinaryReader(m_oRecoverTransactionFile);
            m_oRecoverDocID = pBinaryReader.ReadInt32();
            m_oTransactionItemIndex = pBinaryReader.ReadInt32();
            m_oTransactionGeneration = pBinaryReader.ReadInt32();

            // The transaction data is always read, even when no recovery document is found for the
            // ID, so the stream ends up past this record and the next one lines up.
            RecoverDocument dctx = RecoverManager.StaticRecoverManager.FindRecoverDocument(m_oRecoverDocID);
            if (m_oDocTransItem != null)
                m_oDocTransItem.ReadDataRedo(pBinaryReader);
            else if (dctx != null)
                m_oDocTransItem = ADocumentTransactionItem.ReadRedo(dctx.Document, pBinaryReader);
            else
                ADocumentTransactionItem.ReadRedo(null, pBinaryReader);
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        public void ReadDataUndo()
        {
            if (m_lFileOffset == -1)
                //--take the current position
                m_lFileOffset = (m_oRecoverTransactionFile).Position;
            else
                (m_oRecoverTransactionFile).Seek(m_lFileOffset, SeekOrigin.Begin);

            BinaryReader pBinaryReader = new BinaryReader(m_oRecoverTransactionFile);
            m_oRecoverDocID = pBinaryReader.ReadInt32();
            m_oTransactionItemIndex = pBinaryReader.ReadInt32();
            m_oTransactionGeneration = pBinaryReader.ReadInt32();
            // Only the header is read again when there is no transaction item to refill.
            if (m_oDocTransItem != null)
                m_oDocTransItem.ReadDataUndo(pBinaryReader);
        }

        /// <summary>
        /// Creates the specified p doc transaction item.
        /// </summary>
        /// <param name="pDocTransItem">The p doc transaction item.</param>
        /// <param name="pRecoverDocID">The p recover doc ID.</param>
        /// <param name="pTransItemIndex">Index of the p trans item.</param>
        /// <param name="pTransGeneration">The p trans generation.</param>
        /// <returns></returns>
        internal static RecoverTransactionItem Create(ADocumentTransactionItem pDocTransItem, int pRecoverDocID, int pTransItemIndex, int pTransGeneration)
        {
            RecoverTransactionItem rti = new RecoverTransactionItem(pDocTransItem, pRecoverDocID, pTransItemIndex, pTransGeneration);
            return rti;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecoverTransactionItem"/> class.
        /// </summary>
        /// <param name="pDocTransItem">The p doc trans item.</param>
        /// <param name="pRecoverDocID">The p recover doc ID.</param>
        /// Feature:Undo/Redo
        private RecoverTransactionItem(ADocumentTransactionItem pDocTransItem, int pRecoverDocID, int pTransItemIndex, int pTransGeneration)
        {
            m_oRecoverDocID = pRecoverDocID;
            m_oTransactionItemIndex = pTransItemIndex;
            m_oTransactionGeneration = pTransGeneration;
            m_lFileOffset = -1;
            m_oDocTransItem = pDocTransItem;

            //write it out
            WriteData();
        }

        /// <summary>
        /// Writes the data.
        /// </summary>
        private void WriteData()
        {
            // New records are appended at the end of the file. A record written again is rewritten
            // at its own offset, which assumes its size has not changed.
            if (m_lFileOffset == -1)
            {
                //--take the current position
                (m_oRecoverTransactionFile).Seek(0, SeekOrigin.End);
                m_lFileOffset = (m_oRecoverTransactionFile).Position;
            }
            else
            {
                (m_oRecoverTransactionFile).Seek(m_lFileOffset, SeekOrigin.Begin);
            }
            TransactionWriter pTransactionWriter = new TransactionWriter(m_oRecoverTransactionFile);
            // The header order (doc ID, index, generation) must match the reads in ReadDataRedo
            // and ReadDataUndo.
            pTransactionWriter.Write(m_oRecoverDocID);
            pTransactionWriter.Write(m_oTransactionItemIndex);
            pTransactionWriter.Write(m_oTransactionGeneration);
            m_oDocTransItem.WriteData(this, pTransactionWriter);

            //--force it write now
            pTransactionWriter.Flush();
        }

        #endregion file writing methods

        #region private members

        /// <summary>
        /// The recover file name
        /// </summary>
        static string m_sRecoverTransactionFileName;
        /// <summary>
        /// The recover file stream
        /// </summary>
        static FileStream m_oRecoverTransactionFile;
        /// <summary>
        /// The m_o recover doc ID
        /// </summary>
        int m_oRecoverDocID;
        /// <summary>
        /// The m_o transaction item index
        /// </summary>
        int m_oTransactionItemIndex;
        /// <summary>
        /// The m_o transaction generation
        /// </summary>
        int m_oTransactionGeneration;
        /// <summary>
        /// The m_l file offset
        /// </summary>
        long m_lFileOffset;
        /// <summary>
        /// The m_o doc trans item
        /// </summary>
        ADocumentTransactionItem m_oDocTransItem;

        #endregion
    }
}
