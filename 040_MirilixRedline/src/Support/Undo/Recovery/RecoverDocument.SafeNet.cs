/*
 * Keeps a crash-recovery log of open documents in one shared file of fixed-size binary records,
 * with a slot per open document. Start opens the file; each instance claims a slot at the end on
 * its first full write and later rewrites it in place; WriteClosed marks the slot closed, and
 * Close deletes the whole file. On a later run ReadAll walks the slots and checks each against the
 * file on disk. Update, RecoverClickUndo and RecoverClickRedo keep the undo counters in the record
 * header, and Update passes transaction items to RecoverTransactionItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.Util;
using System.IO;
using Res = Mirilix.Redline.Properties.Resources;

namespace Mirilix.Redline.Support.Undo.Recovery
{
	internal class RecoverDocument
	{
		// Do not exceed 100 turns through the loop. In certain error situations, 
		// the stream position could get messed and we could wind up in an infinite loop
		private const int kMaxLoops = 100;

		private const int kMaxPath = 260;
		/// <summary>
		/// Record size: two Int32 (8 bytes) plus three Int64 (24 bytes) plus a 260-byte UTF-8 path
		/// field is 292.
		/// </summary>
		private const int kMaxFileSize = 292;
		private const string kNewDocument = "<new>";
		private const string kClosedDocument = "<closed>";

		private string m_sNewPath = null;
		private RecoverDocumentStatus m_eStatus = RecoverDocumentStatus.None;
		private UndoDocument m_UndoDocument;
		/// <summary>
		/// Byte offset of this document's slot, or -1 while no slot is claimed.
		/// </summary>
		private long m_lPositionFile;
		private int m_nId;
		private int m_nIndexMax;
		private int m_nVersionMax;
		private int m_nUndoVersion;

		// Static variables
		private static int m_s_DocumentNumber;
		/// <summary>
		/// Path and stream are shared by every instance, so Start must run before any read or
		/// write.
		/// </summary>
		private static string m_s_sPath;
		private static FileStream m_s_FileStream;

		public enum RecoverDocumentStatus
		{
			None = 0,
			Closed = 1,
			Invalid = 2,
			New = 3,
			Found = 4,
			NotFound = 5,
			Remove = 6,
			Later = 7,
		}

		internal static void Start(string pPath, FileMode pFileMode)
		{
			m_s_sPath = pPath;
			m_s_FileStream = new FileStream(m_s_sPath, pFileMode, FileAccess.ReadWrite, FileShare.Read);
		}

		internal static void Close()
		{
			try
			{
				if (m_s_FileStream != null)
				{
					m_s_FileStream.Close();
				}
				m_s_FileStream = null;
				// The path is cleared only if the delete succeeds; any failure is reported rather
				// than thrown.
				File.Delete(m_s_sPath);
				m_s_sPath = null;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		internal static List<RecoverDocument> ReadAll()
		{
			var lFiles = new List<RecoverDocument>();

			int nCount = 0;
			while ((m_s_FileStream.Position + kMaxFileSize) <= m_s_FileStream.Length
				&& nCount < kMaxLoops)
			{
				nCount++;

				try
				{
					RecoverDocument lFile = Read();
					// Closed slots, changed files and reads that found no whole record are
					// dropped; New, Found and NotFound entries are returned.
					switch(lFile.Status)
					{
						case RecoverDocumentStatus.None:
						case RecoverDocumentStatus.Closed:
						case RecoverDocumentStatus.Invalid:
							break;
						default:
							lFiles.Add(lFile);
							break;
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}
			}

			return lFiles;
		}

		internal RecoverDocument(UndoDocument pUndoDocument)
		{
			m_sNewPath = null;
			m_eStatus = RecoverDocumentStatus.None;

			m_UndoDocument = pUndoDocument;
			m_lPositionFile = -1;
			// Ids come from a process-wide counter that Read2 raises past every logged id.
			m_nId = ++m_s_DocumentNumber;
			m_nUndoVersion = 0;
			m_nIndexMax = 0;
			m_nVersionMax = 0;
		}

		public static RecoverDocument Read()
		{
			RecoverDocument rdNew = new RecoverDocument();
			rdNew.Read2();

			return rdNew;
		}

		private RecoverDocument()
		{
			m_UndoDocument = null;
			m_sNewPath = null;
			m_lPositionFile = -1;
			m_nId = -1;
			m_nUndoVersion = 0;
			m_nIndexMax = 0;
			m_nVersionMax = 0;
		}

		private void Read2()
		{
			// A fresh instance claims the current stream position as its slot; a known slot is
			// re-read from its start.
			if (m_lPositionFile == -1)
			{
				if ((m_s_FileStream.Position + kMaxFileSize) <= m_s_FileStream.Length)
				{
					m_lPositionFile = m_s_FileStream.Position;
				}
				else
				{
					return;
				}
			}
			else
			{
				m_s_FileStream.Position = m_lPositionFile;
			}

			var br = new BinaryReader(m_s_FileStream);
			m_nId = br.ReadInt32();
			// Keeps later ids above every id in the log: reading id 7 while the counter is 3 sets
			// it to 8, so the next new document gets 9.
			m_s_DocumentNumber = Math.Max(m_nId + 1, m_s_DocumentNumber);

			m_nUndoVersion = (int)br.ReadInt32();
			long lFileLength = br.ReadInt64();
			long lFileModified = br.ReadInt64();
			long lFileCreated = br.ReadInt64();
			// The path field is a fixed 260 bytes padded with NUL, hence the trim.
			m_sNewPath = Encoding.UTF8.GetString(br.ReadBytes(kMaxPath)).Trim('\0');

			// WriteClosed stores -1 as the id, which marks a closed slot.
			if (m_nId == -1)
			{
				m_eStatus = RecoverDocumentStatus.Closed;
				return;
			}
			else if (lFileLength == 0 && m_sNewPath.StartsWith(kNewDocument))
			{
				// New documents are logged with zero length and the <new> prefix, so m_sNewPath
				// keeps that prefix.
				m_eStatus = RecoverDocumentStatus.New;
				return;
			}

			if (File.Exists(m_sNewPath))
			{
				FileInfo fi = new FileInfo(m_sNewPath);
				// A match on size, last-write ticks and creation ticks means the file is
				// unchanged; any difference makes the entry Invalid.
				if (lFileLength == fi.Length
					&& lFileModified == fi.LastWriteTime.Ticks
					&& lFileCreated == fi.CreationTime.Ticks)
				{
					m_eStatus = RecoverDocumentStatus.Found;
					return;
				}
				m_eStatus = RecoverDocumentStatus.Invalid;
				return;
			}
			m_eStatus = RecoverDocumentStatus.NotFound;
		}

		private void Write(bool pIsClosed)
		{
			Document doc = m_UndoDocument.PDFDocument;
			// A name too long for the 260-byte field is not logged at all, so no slot is claimed
			// for it and the fixed record layout holds.
			if ((m_lPositionFile == -1 || !pIsClosed)
				&& (doc.IsNew ? kNewDocument.Length : 0) + Encoding.UTF8.GetByteCount(doc.FullFileName) > kMaxPath)
			{
				// For a new document the 5-character prefix counts too, so a 256-byte name gives
				// 261 and is not logged. The check is skipped when only the header will be
				// rewritten.
				return;
			}

			if (m_lPositionFile == -1)
			{
				// Go to the end of the m_s_FileStream and remember out position
				m_s_FileStream.Seek(0, SeekOrigin.End);
				m_lPositionFile = m_s_FileStream.Position;
				pIsClosed = false;
			}

			// When a slot was already claimed and pIsClosed is true, only the 8-byte id and undo
			// version are rewritten and the rest of the slot stays as it was.
			m_s_FileStream.Seek(m_lPositionFile, SeekOrigin.Begin);
			var bw = new BinaryWriter(m_s_FileStream);
			bw.Write(m_nId);
			bw.Write(m_nUndoVersion);

			// Write the document information
			if (!pIsClosed)
			{
				if (doc.IsNew)
				{
					m_eStatus = RecoverDocumentStatus.New;
					bw.Write((long)0);
					bw.Write((long)0);
					bw.Write((long)0);
					var sb = new StringBuilder();
					sb.Append(kNewDocument);
					sb.Append(doc.FullFileName);

					byte[] bName = Encoding.UTF8.GetBytes(sb.ToString());
					bw.Write(bName);
					// Pads the name to exactly 260 bytes.
					char[] cFill = new char[kMaxPath - bName.Length];
					// BinaryWriter writes each NUL char as one UTF-8 byte, so the fill is exactly
					// 260 minus the name's byte count.
					bw.Write(cFill);
				}
				else
				{
					m_eStatus = RecoverDocumentStatus.Found;
					FileInfo fi = new FileInfo(doc.FullFileName);
					bw.Write(fi.Length);
					bw.Write(fi.LastWriteTime.Ticks);
					bw.Write(fi.CreationTime.Ticks);
					byte[] bName = Encoding.UTF8.GetBytes(doc.FullFileName);
					bw.Write(bName);
					char[] cFill = new char[kMaxPath - bName.Length];
					bw.Write(cFill);
				}
			}
			bw.Flush();
		}

		private void WriteClosed()
		{
			if (m_lPositionFile != -1)
			{
				m_eStatus = RecoverDocumentStatus.Closed;
				m_s_FileStream.Seek(m_lPositionFile, SeekOrigin.Begin);
				// The slot is abandoned and a fresh id drawn, so a later write appends a new
				// record instead of reusing this one.
				m_lPositionFile = -1;
				m_nId = ++m_s_DocumentNumber;

				var bw = new BinaryWriter(m_s_FileStream);
				bw.Write(-1);
				bw.Write(0);
				bw.Write((long)0);
				bw.Write((long)0);
				bw.Write((long)0);
				bw.Write(kClosedDocument.ToCharArray());

				char[] cFill = new char[kMaxPath - kClosedDocument.Length];
				bw.Write(cFill);
				bw.Flush();
			}
		}

		/// <summary>
		/// Get's the recovering document's id
		/// </summary>
		internal int Id
		{
			get
			{
				return m_nId;
			}
		}

		/// <summary>
		/// Get's the recovering document's path
		/// </summary>
		internal string Path
		{
			get
			{
				if (m_UndoDocument != null)
				{
					return m_UndoDocument.PDFDocument.FullFileName;
				}
				// For a document read from the log this is the stored path, which for a new
				// document still starts with <new>.
				return m_sNewPath;
			}
		}

		/// <summary>
		/// Get's the recovering document
		/// </summary>
		internal Document OriginalDocument
		{
			get
			{
				if (m_UndoDocument == null)
				{
					return null;
				}
				else
				{
					return m_UndoDocument.PDFDocument;
				}
			}
		}

		/// <summary>
		/// Get's the recovering document
		/// </summary>
		internal UndoDocument UndoDocument
		{
			get
			{
				return m_UndoDocument;
			}
		}

		/// <summary>
		/// Get's the recovering document's status
		/// </summary>
		internal RecoverDocumentStatus Status
		{
			get
			{
				return m_eStatus;
			}
			set
			{
				m_eStatus = value;
			}
		}

		/// <summary>
		/// Get's a human readable document's status
		/// </summary>
		internal string HumanReadableStatus
		{
			get
			{
				switch (m_eStatus)
				{
					case RecoverDocumentStatus.Closed:
						return Res.HumanReadDocumentClosed;
					case RecoverDocumentStatus.Invalid:
						return Res.HumanReadDocumentInvalid;
					case RecoverDocumentStatus.New:
						return Res.HumanReadDocumentNew;
					case RecoverDocumentStatus.Found:
						return Res.HumanReadDocumentFound;
					case RecoverDocumentStatus.NotFound:
						return Res.HumanReadDocumentNotFound;
					case RecoverDocumentStatus.Remove:
						return Res.HumanReadDocumentRemove;
					case RecoverDocumentStatus.Later:
						return Res.HumaneReadDocumentLater;
					default:
						return Res.HumanReadDocumentNone;
				}
			}
		}

		/// <summary>
		/// Get's the undo version
		/// </summary>
		internal int UndoVersion
		{
			get
			{
				return m_nUndoVersion;
			}
		}

		internal void ResetDocumentFile()
		{
			// Re-reads the slot this instance already claimed; without one, it reads at the
			// current stream position.
			Read2();
		}

		internal void WriteClose()
		{
			WriteClosed();
		}

		internal void CreateNewSession()
		{
			WriteClosed();
		}

		internal void Update(UndoItem pUndoItem)
		{
			// After undos m_nUndoVersion is negative, and the next change opens a new version.
			// Three changes give index 3; one undo gives index 2 and undo version -1; the next
			// change gives index 3, version max 1 and undo version 0.
			++m_nIndexMax;
			if (m_nUndoVersion != 0)
			{
				++m_nVersionMax;
				m_nUndoVersion = 0;
			}

			Write(true);
			DocumentTransaction ts = pUndoItem.Transaction;
			foreach (DocumentTransactionItem ti in ts.TransactionItems)
			{
				RecoverTransactionItem.WriteAfter(ti, m_nId, m_nIndexMax, m_nVersionMax);
			}
		}

		/// <summary>
		/// Undo and redo only move the counters and rewrite the header; no transaction items are
		/// written.
		/// </summary>
		internal void RecoverClickUndo()
		{
			--m_nIndexMax;
			--m_nUndoVersion;
			Write(true);
		}

		internal void RecoverClickRedo()
		{
			++m_nIndexMax;
			++m_nUndoVersion;
			Write(true);
		}

		internal void ChangeOriginalDocument(UndoDocument pUndoDocument)
		{
			m_UndoDocument = pUndoDocument;
		}

		internal void ChangeIndexAndVersion(int pIndexMax, int pVersionMax)
		{
			m_nIndexMax = pIndexMax;
			m_nVersionMax = pVersionMax;
		}
	}
}
