/*
 * Keeps a fixed-size status record per open document in one shared recovery file. After an
 * abnormal exit, the next run uses these records to tell which documents had logged edits and
 * whether their files on disk still match. The file stream and the running index counter are
 * static and shared by every instance, so SetFileStream must open the file before any read or
 * write. Instances for live documents claim a slot at the end of the file on first write and then
 * rewrite its header as edits and save points occur. Read and ReadAll instead walk existing slots
 * and classify each one by comparing the stored size and timestamps with the file on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DradeZa;

namespace Mirilix.Framework.Support.Undo.Recovery
{
	internal class RecoverDocument
	{
		#region Fields ========================================================
		/// <summary>
		/// Last file index handed out; Reload raises it past every index read from disk, so new
		/// records never reuse a number already in the file.
		/// </summary>
		private static int sPrimaryIndex = 0;
		internal static string sRecoverFileName;
		/// <summary>
		/// Shared by all instances; each read or write either seeks to a slot or relies on the
		/// stream's current position.
		/// </summary>
		private static FileStream sRecoverFileStream;
		RecoverDocumentStatus pRecoverStatus;
		UndoDocument pDocument;
		string pFileNameFromFile;
		string pRemoteFileNameFromFile;
		/// <summary>
		/// Byte offset of this record's slot in the file. It is -1 until a slot is read or
		/// appended, and becomes -1 again after the record is closed.
		/// </summary>
		private long pBaseFileIndex;
		private int pFileIndex;
		private int pUnsavedChanges;
		/// <summary>
		/// Save-point counter stored in the record header; IncrementSaveCheckPoint and
		/// DecrementSaveCheckPoint move it up and down, and RedoItem resets it to 0.
		/// </summary>
		private int pCheckPoint;
		/// <summary>
		/// Counters passed with each logged transaction item; RecoverManager restores them after
		/// replay through SetItemStatus.
		/// </summary>
		private int pItemsSinceVersion;
		#endregion Fields


		#region PublicFunctions ===============================================
		/// <summary>
		/// FileShare.Read lets other processes open the file for reading but not for writing while
		/// this stream holds it.
		/// </summary>
		internal static void SetFileStream(string pInFileName, FileMode pFileType)
		{
			RecoverDocument.sRecoverFileName = pInFileName;
			RecoverDocument.sRecoverFileStream = new FileStream(
				RecoverDocument.sRecoverFileName,
				pFileType, FileAccess.ReadWrite, FileShare.Read);
		}

		/// <summary>
		/// Closes the stream and deletes the recovery file, so this path leaves no records behind.
		/// Failures are reported, not thrown.
		/// </summary>
		internal static void CloseFileStream()
		{
			try
			{
				if (RecoverDocument.sRecoverFileStream != null)
				{
					RecoverDocument.sRecoverFileStream.Close();
				}

				RecoverDocument.sRecoverFileStream = null;

				if (RecoverDocument.sRecoverFileName != null)
				{
					File.Delete(RecoverDocument.sRecoverFileName);
				}
            
				RecoverDocument.sRecoverFileName = null;
			}
			catch (Exception pEx)
			{
				DradeZa.Util.PDFUtil.Report.Err(pEx);
			}
		}

		internal static List<RecoverDocument> ReadAll()
		{
			List<RecoverDocument> list = new List<RecoverDocument>();
            int count = 0;

			// Each record is 1072 bytes: two Int32 fields (8), three Int64 fields (24) and two
			// 260-character paths written as UTF-16 (1040). Reading stops once less than a full
			// record remains or after 100 records. None, Closed and Invalid records are left out,
			// and a failing read is reported while the loop moves on.
			while (sRecoverFileStream.Position + 1072 <= sRecoverFileStream.Length && count < 100)
            {
                count++;

                try
                {
                    RecoverDocument pRD = RecoverDocument.Read();

                    switch (pRD.RecoverStatus)
                    {
                        case RecoverDocumentStatus.None:
                        case RecoverDocumentStatus.Closed:
                        case RecoverDocumentStatus.Invalid:
                            //do nothing
                            break;
                        default:
                            list.Add(pRD);
                            break;
                    }
                }
                catch (Exception pEx)
                {
                    DradeZa.Util.PDFUtil.Report.Err(pEx);
                }
			}

			return list;
		}
		#endregion PublicFunctions


		#region Constructors ==================================================
		internal RecoverDocument(UndoDocument pUndoDocument)
		{
			pFileNameFromFile = null;
            pRemoteFileNameFromFile = null;
			pRecoverStatus = RecoverDocumentStatus.None;
			pDocument = pUndoDocument;
			pBaseFileIndex = -1;
			// Live documents get the next index from the shared counter; the slot itself is not
			// claimed until the first write.
			pFileIndex = ++sPrimaryIndex;
			pCheckPoint = 0;
			pUnsavedChanges = 0;
			pItemsSinceVersion = 0;
		}

		/// <summary>
		/// static function to read from input file stream
		/// </summary>
		/// <returns></returns>
		public static RecoverDocument Read()
		{
			// A fresh instance has no slot, so Reload takes the stream's current position as its
			// slot and reads forward, leaving the stream at the next record.
			RecoverDocument pRD = new RecoverDocument();
			pRD.Reload();
			return pRD;
		}

		private RecoverDocument()
		{
			pDocument = null;
			pFileNameFromFile = null;
            pRemoteFileNameFromFile = null;
			pBaseFileIndex = -1;
			pFileIndex = -1;
			pCheckPoint = 0;
			pUnsavedChanges = 0;
			pItemsSinceVersion = 0;
		}
		#endregion Constructors


		#region Sync Actions to File (private functions)
		private void Reload()
		{
			// A record without a slot claims the current stream position; one that already has a
			// slot seeks back to re-read it. With less than a full record left nothing is read,
			// and the status stays None, which ReadAll filters out.
			if (pBaseFileIndex == -1)
			{
				if (sRecoverFileStream.Position + 1072 <= sRecoverFileStream.Length)
				{
					pBaseFileIndex = sRecoverFileStream.Position;
				}
				else
				{
					//No more room this session, return nothing
					return;
				}
			}
			else
			{
				sRecoverFileStream.Position = pBaseFileIndex;
			}

			BinaryReader pInBase = new BinaryReader(sRecoverFileStream, System.Text.Encoding.Unicode);

			//Number
			pFileIndex = pInBase.ReadInt32();
			// Keeps the shared counter above the highest index seen; for example, reading index 7
			// while the counter is 3 raises the counter to 8.
			sPrimaryIndex = Math.Max(pFileIndex + 1, sPrimaryIndex);
			//Last save point
			pCheckPoint = pInBase.ReadInt32();
			//File Size
			long pFileSize = pInBase.ReadInt64();
			long pFileWrite = pInBase.ReadInt64();
			long pFileCreate = pInBase.ReadInt64();
			//Full Path
			pFileNameFromFile = new String(pInBase.ReadChars(260)).Trim('\0');
			pRemoteFileNameFromFile = new String(pInBase.ReadChars(260)).Trim('\0');

			//Check file for cache proof info
			if (pFileIndex == -1)
			{
				//( This document has been closed )
				pRecoverStatus = RecoverDocumentStatus.Closed;
			}
			else if (pFileSize == 0 && pFileNameFromFile.StartsWith("<new>"))
			{
				//( This is a new document)
				pRecoverStatus = RecoverDocumentStatus.New;
			}
			else if (File.Exists(pFileNameFromFile))
			{
				//( This has an addressable filename )
				FileInfo pTestFileInfo = new FileInfo(pFileNameFromFile);
				if (pFileSize == pTestFileInfo.Length &&
					pFileWrite == pTestFileInfo.LastWriteTime.Ticks &&
					pFileCreate == pTestFileInfo.CreationTime.Ticks)
				{
					//( file write-size-time Passed, progress direct )
					pRecoverStatus = RecoverDocumentStatus.Found;
				}
				else
				{
					//( file write-size-time NOT-Passed, everything is invalid )
					pRecoverStatus = RecoverDocumentStatus.Invalid;
				}
			}
			else
			{
				//( This document does not exist in this location)
				pRecoverStatus = RecoverDocumentStatus.NotFound;
			}
		}

		/// <summary>
		/// With pExistingData true and a slot already held, only the index and save-point fields
		/// (the first 8 bytes) are rewritten. Otherwise the full 1072-byte record is written,
		/// appending a new slot at the end of the file when none is held yet.
		/// </summary>
		private void WriteStatus(bool pExistingData)
		{
			if (pBaseFileIndex == -1)
			{
				pExistingData = false;
			}
			else
			{
				//Seek to position
				sRecoverFileStream.Seek(pBaseFileIndex, SeekOrigin.Begin);
			}

			// Returns before a new slot is chosen, so no unwritten record is placed at the end.
			var doc = this.pDocument.Document;
			if (doc == null)
			{
				return;
			}

			Document pDocument = doc;
			string pPath = pDocument.FullFileName;
			string pRemotePath = string.Empty;

			// For documents from a document management system, the local copy's path is logged
			// with the remote path alongside it; otherwise the remote field stays empty.
			if (pDocument.DMSDocument != null)
			{
				pPath = pDocument.DMSDocument.LocalFileName;
				pRemotePath = pDocument.DMSDocument.RemoteFilePath;
			}

			// Paths (with the "<new>" prefix, for new documents) longer than the 260-character
			// field are not logged at all, so the fixed 1072-byte layout always holds.
			if (pRemotePath.Length > 260 || pPath.Length > 260 ||
				(pDocument.IsNew && "<new>".Length + pDocument.FullFileName.Length > 260))
			{
				return;
			}

			if (pBaseFileIndex == -1)
			{
				//Seek to the end
				sRecoverFileStream.Seek(0, SeekOrigin.End);
				pBaseFileIndex = sRecoverFileStream.Position;
			}

			//Focus on Data Need
			BinaryWriter pOutBase = new BinaryWriter(sRecoverFileStream, System.Text.Encoding.Unicode);
			//Number
			pOutBase.Write(pFileIndex);
			//Last save point
			pOutBase.Write(pCheckPoint);
			if (!pExistingData)
			{
				if (pDocument.IsNew)
				{
					pRecoverStatus = RecoverDocumentStatus.New;
					//File Size
					pOutBase.Write((long)0);
					pOutBase.Write((long)0);
					pOutBase.Write((long)0);
					StringBuilder pName = new StringBuilder();
					pName.Append("<new>");
					pName.Append(pDocument.FullFileName);
					pOutBase.Write(pName.ToString().ToCharArray());
					// Pads the name to 260 characters: "<new>Doc1" is 9 characters, followed by
					// 251 null characters.
					pOutBase.Write(new char[260 - "<new>".Length - pDocument.FullFileName.Length]);
                    pOutBase.Write(pRemotePath.ToCharArray());
                    pOutBase.Write(new char[260 - pRemotePath.Length]);
				}
				else
				{
					pRecoverStatus = RecoverDocumentStatus.Found;
					//File Size
					FileInfo fi = new FileInfo(pPath);
					pOutBase.Write(fi.Length);
					pOutBase.Write(fi.LastWriteTime.Ticks);
					pOutBase.Write(fi.CreationTime.Ticks);
					pOutBase.Write(pPath.ToCharArray());
					pOutBase.Write(new char[260 - pPath.Length]);
                    pOutBase.Write(pRemotePath.ToCharArray());
                    pOutBase.Write(new char[260 - pRemotePath.Length]);
				}
			}     
			//Flush Output
			pOutBase.Flush();
		}

		/// <summary>
		/// Overwrites this record's slot with a closed marker: index -1, "&lt;closed&gt;" padded to
		/// 260 characters, and an empty remote field. It then releases the slot and takes a new
		/// index, so the next WriteStatus appends a fresh record whose items are logged under a
		/// different number. Does nothing when no slot is held.
		/// </summary>
		private void WriteClosed()
		{
			if (pBaseFileIndex != -1)
			{
				pRecoverStatus = RecoverDocumentStatus.Closed;
        	
				//Seek to position
				sRecoverFileStream.Seek(pBaseFileIndex, SeekOrigin.Begin);
				pBaseFileIndex = -1;
				pFileIndex = ++sPrimaryIndex;

				//Focus on Data Need
				BinaryWriter pOutBase = new BinaryWriter(sRecoverFileStream, System.Text.Encoding.Unicode);
			
				//Number
				pOutBase.Write(-1);

				//Last save point
				pOutBase.Write(0);

				//File Size
				pOutBase.Write((long)0);
				pOutBase.Write((long)0);
				pOutBase.Write((long)0);

				//Full Path
				pOutBase.Write("<closed>".ToCharArray());
				pOutBase.Write(new char[252]);
			    pOutBase.Write(new char[260]);
				//Flush Output
				pOutBase.Flush();
			}
		}
		#endregion Sync Actions to File (private functions)


		// ========================================================
		// Property accessors for UndoDocument
		// ========================================================
		#region Property accessors for UndoDocument

        /// <summary>
        /// Read only: the primary file index for this document
        /// </summary>
        internal int RecoverPrimaryFileIndex
        {
            get
            {
                return pFileIndex;
            }
        }

        /// <summary>
        /// Read only: return the full path name previously associated with this document
        /// </summary>
        internal string FullFileName
        {
            get
            {
                // For a record read from disk this is the stored path, which keeps the "<new>"
                // prefix for new documents; RecoverManager strips it with Substring(5).
                return (pDocument != null) ? pDocument.Document.FullFileName : pFileNameFromFile;
            }
        }

        /// <summary>
        /// Read only: return the remote file name if this file was retrieved from a DMS
        /// </summary>
        internal string RemoteFileName
        {
            get
            {
                if (pDocument != null)
                {
                    return (pDocument.Document.DMSDocument == null) ? null : pDocument.Document.DMSDocument.RemoteFileName;
                }

                return pRemoteFileNameFromFile;
            }
        }

        /// <summary>
        /// the document this recover 
        /// </summary>
        internal Document Document
        {
            get
            {
                return (pDocument == null) ? null : pDocument.Document;
            }
        }

        /// <summary>
        /// the recovery document being written to
        /// </summary>
        internal UndoDocument RecoverDocumentToWriteTo
        {
            get
            {
                return pDocument;
            }
        }


        /// <summary>
        /// the current status of this recovery document
        /// </summary>
        internal RecoverDocumentStatus RecoverStatus
        {
            get
            {
                return pRecoverStatus;
            }
            set
            {
                pRecoverStatus = value;
            }
        }

        /// <summary>
        /// the current recover state in string form
        /// </summary>
        internal string RecoverStateString
        {
            get
            {
                switch (pRecoverStatus)
                {
                    case RecoverDocumentStatus.None:
                        return Properties.Resources.StrRecoverStatusNone;
                    case RecoverDocumentStatus.Closed:
                        return Properties.Resources.StrRecoverStatusClosed;
                    case RecoverDocumentStatus.Invalid:
                        return Properties.Resources.StrRecoverStatusInvalid;
                    case RecoverDocumentStatus.New:
                        return Properties.Resources.StrRecoverStatusNew;
                    case RecoverDocumentStatus.Found:
                        return Properties.Resources.StrRecoverStatusFound;
                    case RecoverDocumentStatus.NotFound:
                        return Properties.Resources.StrRecoverStatusNotFound;
                    case RecoverDocumentStatus.Remove:
                        return Properties.Resources.StrRecoverStatusRemove;
                    case RecoverDocumentStatus.Later:
                        return Properties.Resources.StrRecoverStatusLater;
                    default:
                        return Properties.Resources.StrRecoverStatusNone;
                }
            }
        }

        /// <summary>
        /// Read: returns the number of changes made since last save point
        /// </summary>
        internal int UnsavedChanges
        {
            get
            {
                // Returns the save-point counter; RecoverManager reads a negative value as the
                // number of trailing groups of logged items to leave out when replaying.
                return pCheckPoint;
            }
        }

        internal void ReloadCache()
        {
            Reload();
        }

        internal void WriteClosedToCache()
        {
            WriteClosed();
        }

        /// <summary>
        /// Undoing an item closes the current record, so logging after an undo starts a new record
        /// under a new index.
        /// </summary>
        internal void UndoneItem()
        {
            WriteClosed();
        }

        /// <summary>
        /// Counts the item first. When a save point is pending (a non-zero counter), it also counts
        /// one more unsaved change and resets the counter. It then rewrites the header and logs
        /// each item of the transaction under this record's index with the current counters.
        /// </summary>
        internal void RedoItem(UndoItem pUndoItem)
        {
            pItemsSinceVersion++;
            if (pCheckPoint != 0)
            {
                pUnsavedChanges++;
                pCheckPoint = 0;
            }
            WriteStatus(true);
            DocumentTransaction pDocTrans = pUndoItem.DocumentTransaction;
            foreach (ADocumentTransactionItem pTransItem in pDocTrans.TransactionItems)
            {
                RecoverTransactionItem.Create(pTransItem, pFileIndex, pItemsSinceVersion, pUnsavedChanges);
            }
        }

        internal void DecrementSaveCheckPoint()
        {
            // The counter can go below zero; see UnsavedChanges for how replay uses a negative
            // value.
            pItemsSinceVersion--;
            pCheckPoint--;
            WriteStatus(true);
        }

        internal void IncrementSaveCheckPoint()
        {
            pItemsSinceVersion++;
            pCheckPoint++;
            WriteStatus(true);
        }

        /// <summary>
        ///  set the document that this recover document belongs to
        /// </summary>
        internal void SetUndoDocument(UndoDocument pUndo)
        {
            pDocument = pUndo;
        }

        /// <summary>
        /// Restores the counters after replay so later logging continues from where the recovered
        /// items left off.
        /// </summary>
        internal void SetItemStatus(int pItemsSinceVersion, int pUnsavedChanges)
        {
            this.pItemsSinceVersion = pItemsSinceVersion;
            this.pUnsavedChanges = pUnsavedChanges;
        }
      #endregion
      /// <summary>
      /// ReadAll skips None, Closed and Invalid records. RecoverManager reopens Found and New ones,
      /// and keeps the logs on disk for NotFound and Later.
      /// </summary>
      public enum RecoverDocumentStatus
      {
         None,
         Closed,
         Invalid,
         New,
         Found,
         NotFound,
         Remove,
         Later
      };

	}
}
