/*
 * Keeps one fixed-size binary record per tracked document in a shared recovery file, so that after
 * an abnormal exit each document and its undo position can be found again. The static Setup opens
 * the file as one stream that every instance shares. ReadAll walks the records through Read and
 * ReadData, which also judges whether each stored file is unchanged. A live instance claims a slot
 * at the end of the file on its first WriteData, rewrites only its header as AddUndo, Undo and
 * Redo move the undo position, and WriteClose blanks the slot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Mirilix.Windows.Support.Undo.Recovery
{
    using DradeZa;
    using DradeZa.Util;
    using DradeZa.Dependencies;
    using Mirilix.Core.Utilities.Eventing.Weak;
    using Mirilix.Core.Localization;

    internal class RecoverDocument : WeakPropertyChangedNotifier, IRecoverable
    {
        /// <summary>
        /// Prefix stored before the name of a never-saved document. It is five characters long,
        /// which is why callers strip it with Substring(5). A record with zero file size whose path
        /// starts with it reads back as New.
        /// </summary>
        internal const string TAG_NEW_FILE = "<new>";
        /// <summary>
        /// WriteClose writes this into the path field of a released slot.
        /// </summary>
        private const string TAG_CLOSED_FILE = "<closed>";
        /// <summary>
        /// Bytes per record, which is also the record layout: two ints (ID, undo index), three
        /// longs (file size, last write ticks, creation ticks), then two fixed fields of MAX_PATH
        /// chars each, for the local path and the DMS path. BinaryWriter with Encoding.Unicode
        /// stores each char as two bytes, and shorter paths are padded with '\0'. Every record
        /// therefore has the same length, and a slot can be rewritten in place.
        /// </summary>
        private const int RECOVER_DOCUMENT_RECORD_SIZE = (sizeof(int) +	// recover id
                                                        sizeof(int) +	// undo index
                                                        sizeof(long) +	// file size
                                                        sizeof(long) +	// last write time
                                                        sizeof(long) +	// create time
                                                        UnicodeNameHelper.MAX_PATH * sizeof(char) + // local file path
										UnicodeNameHelper.MAX_PATH * sizeof(char));        //DMS doc

		/// <summary>
		/// Source of new IDs, pre-incremented by the public constructor and by WriteClose. ReadData
		/// raises it past each ID it reads, so IDs handed out afterwards are above every stored one
		/// read so far.
		/// </summary>
		private static int RECOVERY_DOCUMENT_ID_ROOT = 0;
        /// <summary>
        /// Path of the open recovery file. RecoverManager derives the recovery folder from it, and
        /// Shutdown sets it to null after deleting the file.
        /// </summary>
        internal static string RECOVER_DOC_FILENAME = null;
        /// <summary>
        /// One stream is shared by all instances, so each read or write first positions it at its
        /// own slot.
        /// </summary>
        private static FileStream RECOVER_DOC_STREAM = null;
        /// <summary>
        /// Static, so PreserveEditsForRecovery on any instance makes Shutdown keep the file for all
        /// of them.
        /// </summary>
        private static bool _doNotShutdown = false;

        /// <summary>
        /// Live document this record tracks. It is null for a record read from disk until
        /// UndoDocumentAttach binds one.
        /// </summary>
        UndoDocument m_oUndoDocument;

        RecoverDocumentStatus m_eRecoverDocStatus;
        string m_sFilePath;
		String m_sDMSPath;
        /// <summary>
        /// Byte offset of this record's slot in the file, or -1 while no slot has been claimed or
        /// read.
        /// </summary>
        long m_oRecoverDocStreamPos;

        /// <summary>
        /// A stored ID of -1 marks a closed slot.
        /// </summary>
        int m_iRecoverDocID;
        /// <summary>
        /// Group index sent with each transaction item to RecoverTransactionItem.Write. It moves
        /// with every AddUndo, Undo and Redo.
        /// </summary>
        int m_iTransGroupIndex;
        /// <summary>
        /// Raised when a new undo step follows one or more undos. Items written after that branch
        /// point therefore carry a newer generation than the undone ones that share their group
        /// numbers.
        /// </summary>
        int m_iTransGeneration;
        /// <summary>
        /// Zero when nothing is undone. Each Undo lowers it and each Redo raises it, so after two
        /// undos it is -2. ApplyRecoverList drops that many trailing transaction groups.
        /// </summary>
        int m_iUndoIndex;

        /// <summary>
        /// Must run before any Read, ReadAll or write, because all of them use the static stream.
        /// FileShare.Read lets other processes read the file but not open it for writing.
        /// </summary>
        internal static void Setup(string pRecoverDocFileName, FileMode pFileMode)
        {
            RECOVER_DOC_FILENAME = pRecoverDocFileName;
            RECOVER_DOC_STREAM = new FileStream(RECOVER_DOC_FILENAME, pFileMode, FileAccess.ReadWrite, FileShare.Read);
        }

        /// <summary>
        /// Returns false and leaves the stream and file untouched when edits are preserved.
        /// Otherwise it closes and deletes the file and returns true, even if that failed, because
        /// the error is only reported.
        /// </summary>
        internal static bool Shutdown()
        {
            if (_doNotShutdown)
            {
                return false;
            }

            try
            {
                // Release the file
                if (RECOVER_DOC_STREAM != null)
                {
                    RECOVER_DOC_STREAM.Close();
                }
                RECOVER_DOC_STREAM = null;

                // Delete the file
                if (RECOVER_DOC_FILENAME != null)
                {
                    File.Delete(RECOVER_DOC_FILENAME);
                }
                RECOVER_DOC_FILENAME = null;
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
            }

            return true;
        }

        /// <summary>
        /// Reads records from the current stream position onward while a whole record remains,
        /// making at most 100 read attempts. Records with status None, Closed or Invalid are left
        /// out. A record that throws while being read is reported and skipped, and the loop carries
        /// on from wherever the stream was left.
        /// </summary>
        internal static List<IRecoverable> ReadAll()
        {
            List<IRecoverable> oRecollerable = new List<IRecoverable>();
            int iReadCheck = 0;

            if (RECOVER_DOC_STREAM.Position + RecoverDocument.RECOVER_DOCUMENT_RECORD_SIZE <= RECOVER_DOC_STREAM.Length)
            {
                while (RECOVER_DOC_STREAM.Position + RecoverDocument.RECOVER_DOCUMENT_RECORD_SIZE <= RECOVER_DOC_STREAM.Length && iReadCheck < 100)
                {
                    iReadCheck++;
                    try
                    {
                        RecoverDocument oRecoverDocument = RecoverDocument.Read();
                        RecoverDocumentStatus eRecoverDocStatus = oRecoverDocument.Status;
                        if (eRecoverDocStatus != RecoverDocumentStatus.None &&
							 eRecoverDocStatus != RecoverDocumentStatus.Closed &&
							 eRecoverDocStatus != RecoverDocumentStatus.Invalid)
                        {
                            oRecollerable.Add(oRecoverDocument);
                        }
                    }
                    catch (Exception oException)
                    {
                        PDFUtil.Report.Err(oException);
                    }
                }
            }

            return oRecollerable;
        }

        /// <summary>
        /// Constructor for a document opened in this session. It gets a fresh ID but no slot, and
        /// nothing reaches the file until the first WriteData.
        /// </summary>
        internal RecoverDocument(UndoDocument pUndoDocument)
        {
            m_sFilePath = null;
			m_sDMSPath = null;
            m_eRecoverDocStatus = RecoverDocumentStatus.None;
            m_oUndoDocument = pUndoDocument;
            m_oRecoverDocStreamPos = -1;
            m_iRecoverDocID = ++RECOVERY_DOCUMENT_ID_ROOT;
            m_iUndoIndex = 0;
            m_iTransGroupIndex = 0;
            m_iTransGeneration = 0;
        }

        /// <summary>
        /// Builds a record from the slot at the current stream position, which leaves the stream
        /// just past that slot.
        /// </summary>
        public static RecoverDocument Read()
        {
            RecoverDocument recoverDocument = new RecoverDocument();
            recoverDocument.ReadData();
            return recoverDocument;
        }

        /// <summary>
        /// Empty instance that ReadData fills in. Its ID stays -1 if no whole record remains to be
        /// read.
        /// </summary>
        private RecoverDocument()
        {
            m_oUndoDocument = null;
            m_sFilePath = null;
			m_sDMSPath = null;
            m_oRecoverDocStreamPos = -1;
            m_iRecoverDocID = -1;
            m_iUndoIndex = 0;
            m_iTransGroupIndex = 0;
            m_iTransGeneration = 0;
        }

        /// <summary>
        /// On the first call, the current stream position becomes this record's slot. Later calls,
        /// such as from ResetStatus, seek back to that slot. If less than a whole record remains on
        /// the first call, it returns without reading and the fields keep their constructor values.
        /// </summary>
        private void ReadData()
        {
            if (m_oRecoverDocStreamPos == -1)
            {
                if (RECOVER_DOC_STREAM.Position + RECOVER_DOCUMENT_RECORD_SIZE <= RECOVER_DOC_STREAM.Length)
                {
                    m_oRecoverDocStreamPos = RECOVER_DOC_STREAM.Position;
                }
                else
                {
                    return;
                }
            }
            else
            {
                RECOVER_DOC_STREAM.Position = m_oRecoverDocStreamPos;
            }

            BinaryReader inRecDoc = new BinaryReader(RECOVER_DOC_STREAM, System.Text.Encoding.Unicode);
            m_iRecoverDocID = inRecDoc.ReadInt32();
            // A closed record's ID of -1 only lifts the counter to at least 0.
            RECOVERY_DOCUMENT_ID_ROOT = Math.Max(m_iRecoverDocID + 1, RECOVERY_DOCUMENT_ID_ROOT);
            m_iUndoIndex = inRecDoc.ReadInt32();
            long iFileSize = inRecDoc.ReadInt64();
            long iWriteTime = inRecDoc.ReadInt64();
            long iCreationTime = inRecDoc.ReadInt64();
            // Trimming removes the '\0' padding. A field that was never filled therefore becomes
            // an empty string, not null.
            m_sFilePath = (new string(inRecDoc.ReadChars(UnicodeNameHelper.MAX_PATH))).Trim(new char[] { '\0' });
            m_sDMSPath = (new string(inRecDoc.ReadChars(UnicodeNameHelper.MAX_PATH))).Trim(new char[] { '\0' });

            // The status is chosen in this order: ID -1 gives Closed; zero size with the new-file
            // tag gives New; an existing file whose size and both timestamps match gives Found,
            // and any mismatch gives Invalid; a missing file gives NotFound. A file saved again
            // after its record was written therefore reads as Invalid, and ReadAll skips it.
            if (m_iRecoverDocID == -1)
            {
                m_eRecoverDocStatus = RecoverDocumentStatus.Closed;
            }
            else if (iFileSize == 0 && m_sFilePath.StartsWith(TAG_NEW_FILE))
            {
                m_eRecoverDocStatus = RecoverDocumentStatus.New;
            }
            else if (File.Exists(m_sFilePath))
            {
                FileInfo fileInfo = new FileInfo(m_sFilePath);

                if (iFileSize == fileInfo.Length &&
                    iWriteTime == fileInfo.LastWriteTime.Ticks &&
                    iCreationTime == fileInfo.CreationTime.Ticks)
                {
                    m_eRecoverDocStatus = RecoverDocumentStatus.Found;
                }
                else
                {
                    m_eRecoverDocStatus = RecoverDocumentStatus.Invalid;
                }
            }
            else
            {
                m_eRecoverDocStatus = RecoverDocumentStatus.NotFound;
            }
        }

        /// <summary>
        /// Writes this record into its slot. With pUndoIndexOnly, only the ID and undo index (the
        /// first 8 bytes) are overwritten, and the rest of the stored record stays as it was. A
        /// record that has no slot yet always gets a full write.
        /// </summary>
        private void WriteData(bool pUndoIndexOnly)
        {
            if (m_oRecoverDocStreamPos == -1)
            {
                pUndoIndexOnly = false;
            }
			else
			{
				RECOVER_DOC_STREAM.Seek(m_oRecoverDocStreamPos, SeekOrigin.Begin);
			}

            // Write PDDoc
            Document oDoc = m_oUndoDocument.Document;

            // If there is no document, nothing is written, and no new slot is chosen.
            if (oDoc == null)
            {
                return;
            }

            string localFile = oDoc.FullFileName;
            string remoteFile = string.Empty;

            // For a DMS document, the local copy's name goes into the path field and the remote
            // path into the second field. For any other document, the second field stays empty.
            if (oDoc.DMSDocument != null)
            {
                localFile = oDoc.DMSDocument.LocalFileName;
                remoteFile = ((IDMSDocumentPaths)oDoc.DMSDocument).RemoteFilePath;
            }

            // Paths (with the tag, for new documents) longer than MAX_PATH do not fit the fixed
            // fields, so the record is not written at all.
            if (remoteFile.Length > UnicodeNameHelper.MAX_PATH || localFile.Length > UnicodeNameHelper.MAX_PATH ||
                (oDoc.IsNew && TAG_NEW_FILE.Length + oDoc.FullFileName.Length > UnicodeNameHelper.MAX_PATH))
            {
                return;
            }

            // The first write that gets past the checks appends a new slot at the end of the file.
            if (m_oRecoverDocStreamPos == -1)
            {
                RECOVER_DOC_STREAM.Seek(0, SeekOrigin.End);
                m_oRecoverDocStreamPos = RECOVER_DOC_STREAM.Position;
            }

            BinaryWriter outRecDoc = new BinaryWriter(RECOVER_DOC_STREAM, System.Text.Encoding.Unicode);
            outRecDoc.Write(m_iRecoverDocID);
            outRecDoc.Write(m_iUndoIndex);

            if (pUndoIndexOnly == false)
            {
                // A never-saved document stores zero size and times plus the tagged name. ReadData
                // turns that combination back into New.
                if (oDoc.IsNew)
                {
                    m_eRecoverDocStatus = RecoverDocumentStatus.New;
                    outRecDoc.Write((long)0);
                    outRecDoc.Write((long)0);
                    outRecDoc.Write((long)0);
                    StringBuilder sb = new StringBuilder();
                    sb.Append(TAG_NEW_FILE);
                    sb.Append(oDoc.FullFileName);
                    outRecDoc.Write(sb.ToString().ToCharArray());
                    // Padding fills the field to exactly MAX_PATH chars, so the next field and the
                    // next record start at fixed offsets. The length check above keeps this count
                    // from going negative.
                    char[] paddingChar = new char[UnicodeNameHelper.MAX_PATH - TAG_NEW_FILE.Length - oDoc.FullFileName.Length];
                    outRecDoc.Write(paddingChar);
					outRecDoc.Write(remoteFile.ToCharArray());
					paddingChar = new char[UnicodeNameHelper.MAX_PATH - remoteFile.Length];
					outRecDoc.Write(paddingChar);
				}
                else
                {
                    m_eRecoverDocStatus = RecoverDocumentStatus.Found;
                    // Size and timestamps of the local file at this moment. ReadData compares them
                    // later, so the record counts as Found only while the file is unchanged since
                    // this write.
                    FileInfo fileInfo = new FileInfo(localFile);
                    outRecDoc.Write(fileInfo.Length);
                    outRecDoc.Write(fileInfo.LastWriteTime.Ticks);
                    outRecDoc.Write(fileInfo.CreationTime.Ticks);
                    outRecDoc.Write(localFile.ToCharArray());
                    char[] paddingChar = new char[UnicodeNameHelper.MAX_PATH - localFile.Length];
                    outRecDoc.Write(paddingChar);
					outRecDoc.Write(remoteFile.ToCharArray());
					paddingChar = new char[UnicodeNameHelper.MAX_PATH - remoteFile.Length];
					outRecDoc.Write(paddingChar);
				}	
            }

            outRecDoc.Flush();
        }

        /// <summary>
        /// Marks this record's slot as closed, then forgets the slot and takes a fresh ID. A later
        /// WriteData therefore appends a new record instead of reviving the old one. Does nothing
        /// when no slot was claimed or the stream has been shut.
        /// </summary>
        private void WriteClose()
        {
            if (m_oRecoverDocStreamPos != -1 && RECOVER_DOC_STREAM != null)
            {
                m_eRecoverDocStatus = RecoverDocumentStatus.Closed;
                RECOVER_DOC_STREAM.Seek(m_oRecoverDocStreamPos, SeekOrigin.Begin);
                m_oRecoverDocStreamPos = -1;
                m_iRecoverDocID = ++RECOVERY_DOCUMENT_ID_ROOT;
                BinaryWriter outRecDoc = new BinaryWriter(RECOVER_DOC_STREAM, System.Text.Encoding.Unicode);
                outRecDoc.Write(-1);
                outRecDoc.Write((int)0);
                outRecDoc.Write((long)0);
                outRecDoc.Write((long)0);
                outRecDoc.Write((long)0);
                outRecDoc.Write(TAG_CLOSED_FILE.ToCharArray());
                char[] paddingChar = new char[UnicodeNameHelper.MAX_PATH - TAG_CLOSED_FILE.Length];
                outRecDoc.Write(paddingChar);
                paddingChar = new char[UnicodeNameHelper.MAX_PATH];
                outRecDoc.Write(paddingChar);
                outRecDoc.Flush();
            }
        }

        /*
         *	Properites
         */
        internal int ID
        {
            get { return m_iRecoverDocID; }
        }

        /// <summary>
        /// Returns the live document's full name when one is attached. Otherwise it returns the
        /// stored path, which for a new document still begins with the tag.
        /// </summary>
        internal string FileName
        {
            get
            {
                if (m_oUndoDocument != null)
                {
                    return m_oUndoDocument.Document.FullFileName;
                }
                else
                {
                    return m_sFilePath;
                }
            }
        }

        /// <summary>
        /// Returns the live document's remote name, or null without a DMS document. Otherwise it
        /// returns the stored DMS field, which is empty rather than null when nothing was written
        /// there.
        /// </summary>
        internal string DMSPath
        {
            get
            {
                string dmsPath = null;
                if (m_oUndoDocument != null)
                {
                    if (m_oUndoDocument.Document.DMSDocument == null)
                    {
                        dmsPath = null;
                    }
                    else
                    {
                        dmsPath = m_oUndoDocument.Document.DMSDocument.RemoteFileName;
                    }

                }
                else
                {
                    dmsPath = m_sDMSPath;
                }
                return dmsPath;
            }
        }

        internal Document Document
        {
            get
            {
                return m_oUndoDocument?.Document;
            }
        }

        internal UndoDocument UndoDocument
        {
            get { return m_oUndoDocument; }
        }

        /// <summary>
        /// The setter raises the change under StatusString, the localized text that is displayed
        /// for the status.
        /// </summary>
        public RecoverDocumentStatus Status
        {
            get { return m_eRecoverDocStatus; }
            set { m_eRecoverDocStatus = value; RaisePropertyChanged("StatusString"); }
        }

        /// <summary>
        /// None and any unlisted value share one text.
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (m_eRecoverDocStatus)
                {
                    case RecoverDocumentStatus.Closed: return CoreLoc.Translated.StrClosed; 
                    case RecoverDocumentStatus.Invalid: return CoreLoc.Translated.StrRecoverStatusInvalid;
                    case RecoverDocumentStatus.New: return CoreLoc.Translated.strNew;
                    case RecoverDocumentStatus.Found: return CoreLoc.Translated.StrRecoverStatusFound;
                    case RecoverDocumentStatus.NotFound: return CoreLoc.Translated.StrRecoverStatusNotFound;
                    case RecoverDocumentStatus.Remove: return CoreLoc.Translated.StrRecoverStatusRemove;
                    case RecoverDocumentStatus.Later: return CoreLoc.Translated.StrLater;
                    case RecoverDocumentStatus.None:
                    default: return CoreLoc.Translated.StrBlendModeNone;
                }
            }
        }

        internal int UndoIndex { get { return m_iUndoIndex; } }

        // public methods

        public void ResetStatus()
        {
            // forget any user-provided choice of action and re-read the info
            this.ReadData();
            this.RaisePropertyChanged("StatusString");
        }


        /*
         *  Internal Methods
         */

        internal void PreserveEditsForRecovery()
        {
            _doNotShutdown = true;
        }

        internal void EraseSavedEdits()
        {
            this.WriteClose();
        }


        /// <summary>
        /// Each new undo step takes the next group index. Example: after three steps the group
        /// index is 3. One Undo makes it 2 with undo index -1. The next AddUndo makes it 3 again,
        /// resets the undo index to 0 and raises the generation by one.
        /// </summary>
        internal void AddUndo(UndoItem pUndoItem)
        {
            m_iTransGroupIndex++;
            if (m_iUndoIndex != 0)
            {
                m_iTransGeneration++;
                m_iUndoIndex = 0;
            }

            // Optimize the header write to only write the index. It is already in the known state.
            this.WriteData(true);

            // Write transaction(if it exists).  Not all undo items have transactions.
            if (pUndoItem?.DocumentTransaction != null)
            {
                //Write Document Transactions
                foreach (ADocumentTransactionItem transItem in pUndoItem.DocumentTransaction.TransactionItems)
                {
                    // The record ID is the key under which RecoverManager later looks up the items
                    // that belong to this document.
                    RecoverTransactionItem.Write(transItem, m_iRecoverDocID, m_iTransGroupIndex, m_iTransGeneration);
                }
            }
        }

        /// <summary>
        /// Only the header changes. The undone items stay in the item file and are excluded at
        /// recovery because the undo index is negative.
        /// </summary>
        internal void Undo()
        {
            m_iTransGroupIndex--;
            m_iUndoIndex--;
            // Optimize the header write to only write the index. It is already in the known state.
            this.WriteData(true);

            // Nothing else to write.
        }

        /// <summary>
        /// The redone items were already written by AddUndo, so only the counters move forward
        /// again.
        /// </summary>
        internal void Redo()
        {
            m_iTransGroupIndex++;
            m_iUndoIndex++;
            // Optimize the header write to only write the index. It is already in the known state.
            this.WriteData(true);

            // we need to write nothing.  We just export the previously recorded items
        }

        internal void UndoDocumentAttach(UndoDocument pUndoDocument)
        {
            m_oUndoDocument = pUndoDocument;
        }

        /// <summary>
        /// Called after recovery so that new items continue numbering from the replayed groups.
        /// </summary>
        internal void SetCurrentIndex(int pIndex, int pGeneration)
        {
            m_iTransGroupIndex = pIndex;
            m_iTransGeneration = pGeneration;
        }

        /// <summary>
        /// Replays recovered items into the reopened document as one recovery transaction, which is
        /// added to its undo history and then redone. Expects a non-empty list, since the last item
        /// is read first.
        /// </summary>
        public void ApplyRecoverList(List<RecoverTransactionItem> rtiList)
        {
            int iMaxIndex = 0;
            int iRecoveryMaxIndex = 0;

            DocumentTransaction docTrans = DocumentTransaction.Recover(this.Document,
                                                                       DocTransRebuildEnum.TransRebuild_AllFonts);

            int cRTI = rtiList.Count;

            // Double check the undo index with the recover list.  Possible corruption with the recover crate.
            // if the document undo index is less than the recover list items, start from the end and remove undos
            int iRTILastIndex = rtiList[cRTI - 1].Index;
            int iRTIUndoIndex = this.UndoIndex;
            // Drops as many trailing groups as the undo index is below zero. Walking backward,
            // cRTI drops by one per item and rises by one again at each group boundary, so it ends
            // as the count of items kept. Example: indices [0,0,1,1,2] with undo index -1. At
            // position 3 the index changes from 2 to 1, the undo index reaches 0 and cRTI is 4, so
            // the group-2 item is left out.
            while (iRTIUndoIndex < 0 && cRTI > 0)
            {
                if (iRTILastIndex != rtiList[--cRTI].Index)
                {
                    iRTILastIndex = rtiList[cRTI].Index;
                    iRTIUndoIndex++;
                    cRTI++;
                }
            }

            for (int i = 0; i < cRTI; i++)
            {
                RecoverTransactionItem rti = rtiList[i];
                iMaxIndex = Math.Max(iMaxIndex, rti.Index + 1);
                iRecoveryMaxIndex = Math.Max(iRecoveryMaxIndex, rti.Index + 1);
                docTrans.TransItemRecoverItem(rti.DocumentTransactionItem);
            }

            // Both values become one past the highest group applied, for example 2 when groups 0
            // and 1 were kept.
            this.SetCurrentIndex(iMaxIndex, iRecoveryMaxIndex);

            this.UndoDocument.AddUndoRecover(docTrans);
            this.UndoDocument.Redo();

            // Rebuild the document to see if anything was set odd
            Document.Rebuild();

            // For a record of a never-saved document, Clear runs on the undo document after the
            // replay.
            if (this.Status == RecoverDocumentStatus.New)
            {
                this.UndoDocument.Clear();
            }

            // When Redline.Core is null, the recovered document is not activated.
            if (Redline.Core != null)
            {
                Redline.Core.Documents.ActivateNewDocument(this.Document);
            }
        }
    }
}
