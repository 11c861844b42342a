/*
 * Stores transaction records in one recover file, shared through static fields, and reads them
 * back grouped by document. OpenFile must run first, because every read and write goes through the
 * static stream. Create writes a record at once: a header of three Int32 values (document id,
 * index, generation) followed by the transaction's own payload, added at the end of the file.
 * CreateDocToRecoverListDictionary then reads records from the stream's current position onward
 * and builds one ordered list per document id. DeleteFile closes the stream and removes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Framework.Support.Undo.Recovery
{
	internal class RecoverTransactionItem
	{
		/// <summary>
		/// Upper bound on how many records CreateDocToRecoverListDictionary reads in one pass,
		/// whatever the file length.
		/// </summary>
		private const int MAX_TRANS_ITEMS_TO_READ = 10000000;

		/// <summary>
		/// Static, so every instance reads and writes the same single file; OpenFile replaces it
		/// and DeleteFile clears it.
		/// </summary>
		private static string m_oFilePath;
		private static FileStream m_oFileStream;
		/// <summary>
		/// Byte offset of this record's header in the file, or -1 until the record is first read or
		/// written; once set, later reads and writes seek back to it and work in place.
		/// </summary>
		private long m_nPosition;
		private int m_nRecoverDocID;
		private int m_nTransItemIndex;
		private int m_nTransGeneration;
		private PDF.DocumentTransactionItem m_oDocTransItem;

		#region Public Static Methods

		internal static Dictionary<int, List<RecoverTransactionItem>> CreateDocToRecoverListDictionary()
		{
			Dictionary<int, List<RecoverTransactionItem>> result = new Dictionary<int, List<RecoverTransactionItem>>();

			int count = 0;
			try
			{
				// Reading starts wherever the stream currently is, not at offset 0. Any exception,
				// such as a truncated record at the end, ends the loop, and the lists built so far
				// are still returned.
				while (m_oFileStream.Position <= m_oFileStream.Length - 1 && count < MAX_TRANS_ITEMS_TO_READ)
				{
					count++;
					List<RecoverTransactionItem> CurTransList = null;
					RecoverTransactionItem TransItem = ReadRedo();

					if (!result.TryGetValue(TransItem.RecoverDocID, out CurTransList))
					{
						CurTransList = new List<RecoverTransactionItem>();
						result.Add(TransItem.RecoverDocID, CurTransList);
					}

					//sort transitems to be ordered from lowest to highest
					//trim the array if applicable
					//ex px doc id each with trans items -> (1,2,3,4,5) (1,2,5,6,7)
					// -> (1,2,3,4,5) (5,6,7)
					int curIndex = CurTransList.Count - 1;
					// Drops trailing entries that the new record supersedes: those with a higher
					// index, and those with the same index but a lower generation. Example: list
					// indices 1,2,3 and a new record with index 2 of a higher generation removes 3
					// and then the old 2, giving 1,2 (new). A same-index entry with an equal or
					// higher generation stops the scan, so both are kept.
					while (curIndex >= 0)
					{
						if (CurTransList[curIndex].Index > TransItem.Index || CurTransList[curIndex].Index == TransItem.Index && CurTransList[curIndex].Generation < TransItem.Generation)
						{
							CurTransList.RemoveAt(curIndex);
							curIndex--;
						}
						else
							break;
					}

					CurTransList.Add(TransItem);
				}
			}
			catch (Exception ex)
			{
				PDF.Util.PDFUtil.Report.Err(ex);
				Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrReadingRecoveryFile);
			}

			return result;
		}

		/// <summary>
		/// Opens or Creates a recover file based off the given mode.  FileAccess is RW
		/// </summary>
		/// <param name="pFilePath">Path can be a new file or an already existing Recover File</param>
		internal static void OpenFile(string pFilePath, FileMode pMode)
		{
            m_oFilePath = pFilePath;

			m_oFileStream = new FileStream(m_oFilePath, pMode, FileAccess.ReadWrite, FileShare.Read);
		}

		/// <summary>
		/// Exceptions are reported and swallowed; for example, File.Delete throws when no path was
		/// ever set.
		/// </summary>
		internal static void DeleteFile()
		{
			try
			{
				if (m_oFileStream != null)
				{
					m_oFileStream.Close();
				}
				m_oFileStream = null;

				File.Delete(m_oFilePath);
				m_oFilePath = null;
			}
			catch (Exception ex)
			{
				PDF.Util.PDFUtil.Report.Err(ex);
			}
		}

		#region Reading

		public static RecoverTransactionItem ReadRedo()
		{
			RecoverTransactionItem newRecoverTransItem = new RecoverTransactionItem();

			newRecoverTransItem.ReadRedoItem();

			return newRecoverTransItem;
		}

		#endregion

		#endregion

		private RecoverTransactionItem()
		{
			m_nRecoverDocID = -1;
			m_nTransItemIndex = -1;
			m_nTransGeneration = -1;
			m_nPosition = -1;
			m_oDocTransItem = null;
		}

		internal void ReadRedoItem()
		{
			#region Position File Stream

			// A fresh instance records where the stream is now; an instance read before seeks back
			// to its own header.
			if (m_nPosition == -1)
			{
				m_nPosition = m_oFileStream.Position;
			}
			else
			{
				m_oFileStream.Seek(m_nPosition, SeekOrigin.Begin);
			}

			#endregion

			BinaryReader reader = new BinaryReader(m_oFileStream);

			#region Read Trans Item Info

			m_nRecoverDocID = reader.ReadInt32();
			m_nTransItemIndex = reader.ReadInt32();
			m_nTransGeneration = reader.ReadInt32();

			#endregion

			#region Read Transaction Item

			// With an existing item, the payload is read into it. Otherwise a new item is built
			// for the recovered document, or, when no document matches the id, the result is
			// discarded and m_oDocTransItem stays null.
			RecoverDocument recoverDoc = RecoverManager.m_oRecManager.GetDocument(m_nRecoverDocID);

			if (m_oDocTransItem != null)
			{
				m_oDocTransItem.ReadRedo(reader);
			}
			else if (recoverDoc != null)
			{
				m_oDocTransItem = PDF.DocumentTransactionItem.ReadRedo(recoverDoc.Document, reader);
			}
			else
			{
				PDF.DocumentTransactionItem.ReadRedo(null, reader);
			}

			#endregion
		}

		internal void Read()
		{
			#region Position File Stream

			if (m_nPosition == -1)
			{
				m_nPosition = m_oFileStream.Position;
			}
			else
			{
				m_oFileStream.Seek(m_nPosition, SeekOrigin.Begin);
			}

			#endregion

			BinaryReader reader = new BinaryReader(m_oFileStream);

			#region Read Trans Item Info
			m_nRecoverDocID = reader.ReadInt32();
			m_nTransItemIndex = reader.ReadInt32();
			m_nTransGeneration = reader.ReadInt32();
			#endregion

			// Unlike ReadRedoItem, this reads only the 12-byte header when there is no existing
			// item.
			if (m_oDocTransItem != null)
			{
				m_oDocTransItem.Read(reader);
			}
		}

		/// <summary>
		/// The constructor writes and flushes the record, so it is already in the file when Create
		/// returns.
		/// </summary>
		internal static RecoverTransactionItem Create(PDF.DocumentTransactionItem pDocTransItem, int pRecoverDocID, int pTransItemIndex, int pTransGeneration)
		{
			var transactionItem = new RecoverTransactionItem(pDocTransItem, pRecoverDocID, pTransItemIndex, pTransGeneration);
			return transactionItem;
		}

		private RecoverTransactionItem(PDF.DocumentTransactionItem pDocTransItem, int pRecoverDocID, int pTransItemIndex, int pTransGeneration)
		{
			m_nRecoverDocID = pRecoverDocID;
			m_nTransItemIndex = pTransItemIndex;
			m_nTransGeneration = pTransGeneration;
			m_nPosition = -1;

			m_oDocTransItem = pDocTransItem;
			Write();
		}

		private void Write()
		{
			#region Position File Stream

			// New records go at the end of the file; a record with a known position is rewritten
			// at that offset.
			if (m_nPosition == -1)
			{
				//move position to end of file
				m_oFileStream.Seek(0, SeekOrigin.End);
				m_nPosition = m_oFileStream.Position;
			}
			else
			{
				m_oFileStream.Seek(m_nPosition, SeekOrigin.Begin);
			}

			#endregion

			TransactionWriter writer = new TransactionWriter(m_oFileStream);

			#region Write Trans Item Info

			// Field order must match the three ReadInt32 calls in ReadRedoItem and Read.
			writer.Write(m_nRecoverDocID);
			writer.Write(m_nTransItemIndex);
			writer.Write(m_nTransGeneration);

			#endregion

			#region Write Transaction Item

			m_oDocTransItem.WriteUndo(this, writer);

			#endregion

			writer.Flush();
		}

		#region Properties

		public int RecoverDocID
		{
			get { return m_nRecoverDocID; }
		}

		public int Index
		{
			get { return m_nTransItemIndex; }
		}

		public int Generation
		{
			get { return m_nTransGeneration; }
		}

		public PDF.DocumentTransactionItem DocumentTransactionItem
		{
			get { return m_oDocTransItem; }
		}

		#endregion
	}

	/// <summary>
	/// Helper class to export 7Bit Int's.
	/// </summary>
	public class TransactionWriter : BinaryWriter
	{
		public TransactionWriter(System.IO.Stream pStream)
			: base(pStream)
		{

		}

		/// <summary>
		/// Exposes BinaryWriter's protected 7-bit encoding: 7 bits per byte, low bits first, with
		/// the high bit set while more bytes follow; 300 becomes the two bytes 0xAC 0x02.
		/// </summary>
		public void Write7BitInt(int pInt)
		{
			this.Write7BitEncodedInt(pInt);
		}
	}
}
