/*
 * Keeps a list of items in a binary file whose 16-byte header holds a 4-byte version, an 8-byte
 * timestamp in ticks and a 4-byte item count at offset 12, followed by the items. A constructor
 * either creates a new empty file or reads an existing one and passes its items to a callback. Add
 * and WriteAll write items through each item's own Write and then rewrite the header count.
 * ResetFile cuts the file back to the header. Each operation opens and closes the file itself, so
 * no stream stays open between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Utilities.Redline.RecentFiles;

/// <summary>
/// Stores recent database items in a versioned binary file.
/// </summary>
internal class RecentFileStore<T> where T : RecentDbItem, new()
{
	private string m_FilePath;
	/// <summary>
	/// Set from the header when a file is read, or to the local time when one is created; later
	/// writes do not change it.
	/// </summary>
	private DateTime m_Timestamp;

	/// <summary>
	/// When opening an existing file, the file is read only if fnInsert is given; otherwise nothing
	/// touches the disk and Timestamp keeps its default value.
	/// </summary>
	public RecentFileStore(RecentFilesDb db, string pFullpath, uint pVersion, ItemsAction<T> fnInsert = null, bool pIsOpeningExisting = false)
	{
		m_FilePath = pFullpath;
		if (pIsOpeningExisting)
		{
			OpenExisting(pFullpath, pVersion, fnInsert, db);
			return;
		}
		CreateFile(pFullpath, pVersion);
	}

	/// <summary>
	/// Uses pFullpath when that file exists, otherwise reads pOldPath and keeps it as FilePath, so
	/// later writes go to the old file; when creating, this constructor uses pFullpath.
	/// </summary>
	public RecentFileStore(RecentFilesDb db, string pFullpath, string pOldPath, uint pVersion, ItemsAction<T> fnInsert = null, bool pIsOpeningExisting = false)
	{
		m_FilePath = pFullpath;
		if (pIsOpeningExisting)
		{
			if (File.Exists(pFullpath))
			{
				OpenExisting(pFullpath, pVersion, fnInsert, db);
				return;
			}
			OpenExisting(pOldPath, pVersion, fnInsert, db);
			m_FilePath = pOldPath;
			return;
		}
		CreateFile(pFullpath, pVersion);
	}

	public string FilePath
	{
		get { return m_FilePath; }
	}

	public DateTime Timestamp
	{
		get { return m_Timestamp; }
	}

	/// <summary>
	/// Checks the version, loads the timestamp, then builds count items, each made with new T() and
	/// filled by its own Read.
	/// </summary>
	private List<T> ReadItems(string pPath, int pVersion, RecentFilesDb db)
	{
		List<T> items = new List<T>();
		UTF8Encoding encoding = new UTF8Encoding();
		using (BinaryReader reader = new BinaryReader(File.Open(pPath, FileMode.Open), encoding))
		{
			uint version = reader.ReadUInt32();
			if (version != pVersion)
			{
				throw new Exception(LookupStrings.DecodeString("ᒿᓎᓛᓜᓒᓘᓗᒉᓖᓒᓜᓖᓊᓝᓌᓑᒉᓒᓗᒉ") + pPath);
			}

			long ticks = reader.ReadInt64();
			m_Timestamp = new DateTime(ticks);

			// This is the unsigned 32-bit value that CreateFile, ResetFile and WriteAll store at
			// offset 12.
			uint count = reader.ReadUInt32();
			for (uint i = 0; i < count; i++)
			{
				T item = new T();
				item.Read(reader, db);
				items.Add(item);
			}
		}
		return items;
	}

	private void CreateFile(string pPath, uint pVersion)
	{
		// Any file already at the path is deleted first, so its items are lost.
		if (File.Exists(pPath))
		{
			File.Delete(pPath);
		}

		FileStream stream = File.Create(pPath);
		UTF8Encoding encoding = new UTF8Encoding();
		BinaryWriter writer = new BinaryWriter(stream, encoding);
		writer.Write(pVersion);
		m_Timestamp = DateTime.Now;
		writer.Write(m_Timestamp.Ticks);
		// Writes a zero count, which completes the 16-byte header: 4 version bytes, 8 tick bytes
		// and 4 count bytes.
		writer.Write(0u);
		writer.Close();
	}

	private void OpenExisting(string pPath, uint pVersion, ItemsAction<T> fnInsert, RecentFilesDb db)
	{
		if (fnInsert != null)
		{
			// Reads items only when a callback is supplied; the version checked here is pVersion.
			List<T> items = ReadItems(pPath, (int)pVersion, db);
			fnInsert(items);
		}
	}

	/// <summary>
	/// Opens the file write-only, positioned at the start and without truncating it.
	/// </summary>
	private BinaryWriter OpenWriter()
	{
		FileStream stream = File.Open(m_FilePath, FileMode.Open, FileAccess.Write);
		UTF8Encoding encoding = new UTF8Encoding();
		return new BinaryWriter(stream, encoding);
	}

	/// <summary>
	/// Reads the count at offset 12 and returns a writer on the same stream, which is now at offset
	/// 16. Closing the returned writer also closes the stream, so the caller must close it.
	/// </summary>
	private BinaryWriter OpenWriterAtCount(out uint pCount)
	{
		FileStream stream = File.Open(m_FilePath, FileMode.Open, FileAccess.ReadWrite);
		BinaryReader reader = new BinaryReader(stream);
		stream.Seek(12L, SeekOrigin.Begin);
		pCount = reader.ReadUInt32();
		UTF8Encoding encoding = new UTF8Encoding();
		return new BinaryWriter(stream, encoding);
	}

	/// <summary>
	/// Truncates the file to the 16-byte header and zeroes the count; the version and timestamp
	/// bytes, and m_Timestamp, stay as they were.
	/// </summary>
	public void ResetFile()
	{
		FileStream stream = File.Open(m_FilePath, FileMode.Open, FileAccess.Write);
		stream.SetLength(16L);
		UTF8Encoding encoding = new UTF8Encoding();
		BinaryWriter writer = new BinaryWriter(stream, encoding);
		writer.Seek(12, SeekOrigin.Begin);
		writer.Write(0u);
		writer.Flush();
		writer.Close();
	}

	/// <summary>
	/// Throws if the item has no file position. The item's own Write receives a writer that starts
	/// at the beginning of the file.
	/// </summary>
	public void Write(T pItem)
	{
		if (!pItem.HasFilePosition)
		{
			throw new Exception(LookupStrings.DecodeString("ᒪᓝᓝᓎᓖᓙᓝᓎᓍᒉᓝᓘᒉᓞᓙᓍᓊᓝᓎᒉᓊᓗᒉᒻᓎᓌᓎᓗᓝᒉᓒᓝᓎᓖᒉᓝᓑᓊᓝᒉᓑᓊᓜᓗᒐᓝᒉᓢᓎᓝᒉᓋᓎᓎᓗᒉᓠᓛᓒᓝᓝᓎᓗ"));
		}

		BinaryWriter writer = OpenWriter();
		pItem.Write(writer);
		writer.Flush();
		writer.Close();
	}

	/// <summary>
	/// Calls OpenWriterAtCount only to read the header count and writes nothing.
	/// </summary>
	public int ReadCount()
	{
		uint count;
		BinaryWriter writer = OpenWriterAtCount(out count);
		writer.Close();
		return (int)count;
	}

	/// <summary>
	/// Wraps the single item in a list so it goes through the same path as WriteAll.
	/// </summary>
	public void Add(T pItem)
	{
		List<T> items = new List<T>();
		items.Add(pItem);
		WriteAll(items);
	}

	public void WriteAll(List<T> pItems)
	{
		uint count;
		// New items are written at the end of the file, after any existing items: each item's
		// Write appends once its file position is cleared.
		BinaryWriter writer = OpenWriterAtCount(out count);
		foreach (T item in pItems)
		{
			item.ClearFilePosition();
			item.Write(writer);
		}
		// The count is rewritten only after every item has been written; for example, a stored
		// count of 3 plus 2 items becomes 5.
		writer.Seek(12, SeekOrigin.Begin);
		writer.Write((uint)(count + pItems.Count));
		writer.Flush();
		writer.Close();
	}
}
