/*
 * Keeps a list of recent items in a binary file with a 16-byte header: a 4-byte version, 8 bytes
 * of cleaning-time ticks, and a 4-byte item count at offset 12, followed by item records.
 * RecentsDataFile either recreates the file or reads it back and hands the items to a callback.
 * Appends rewrite the count at offset 12. RecentFilesMutex wraps a machine-wide named mutex that
 * guards the shared file across processes, and stops locking once the application exits.
 */
namespace Mirilix.Utilities.Redline.RecentFiles
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using System.Windows.Forms;
	using System.Threading;
	using System.Collections;


    /// <summary>
    /// Sorts in reverse by swapping the arguments: with the default int comparer, Compare(1, 2)
    /// becomes inner.Compare(2, 1), which is positive, so 2 sorts before 1.
    /// </summary>
    internal class ReverseComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _inner;

        public ReverseComparer()
            : this(null)
        {
        }
        public ReverseComparer(IComparer<T> inner)
        {
            // A null inner comparer falls back to Comparer<T>.Default.
            _inner = inner ?? Comparer<T>.Default;
        }
        public int Compare(T x, T y)
        {
            return _inner.Compare(y, x);
        }
    }


	internal class RecentFilesMutex
	{
		#region private static bool mShouldHoldMutex;
		/// <summary>
		/// Cleared at application exit; after that, GrabLockIfShould no longer waits and returns
		/// false.
		/// </summary>
		private static bool mShouldHoldMutex = true;
		#endregion

		#region private static bool mIsWorking;
		/// <summary>
		/// Cleared at application exit, once the mutex has been obtained; after that,
		/// ReleaseLockIfWorking does nothing.
		/// </summary>
		private static bool mIsWorking = true;
		#endregion

		#region private Mutex mMutex;
		private Mutex mMutex;
		#endregion

		#region private static string MutexName
		/// <summary>
		/// A fixed system-wide name, so every instance, in any process, opens the same mutex.
		/// </summary>
		private static string MutexName
		{
			get
			{
				return global::Demeanor.StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒗᒴᓎᓢᒗᒻᓎᓌᓎᓗᓝᒯᓒᓕᓎᓜᒣᓤᓊᒡᒙᓎᒟᓍᒙᓊᒖᒝᒡᒙᒜᒖᒝᒜᓋᒚᒖᒢᓍᒝᒝᒖᓊᒠᓏᓍᒟᓍᒞᒙᒟᒛᒟᒡᓦ");
			}
		}
		#endregion


		static RecentFilesMutex()
		{
			try
			{
				Application.ApplicationExit += new System.EventHandler(Application_ApplicationExit);
			}
			catch (Exception)
			{
			}
		}


		private static void Application_ApplicationExit(object sender, EventArgs e)
		{
			RecentFilesMutex.ReleaseMutexOnAppExit();
		}


		private static void ReleaseMutexOnAppExit()
		{
			// Waiting for the mutex before clearing mIsWorking lets a holder in progress finish
			// its release first.
			RecentFilesMutex mtex = new RecentFilesMutex();
			try
			{
				RecentFilesMutex.mShouldHoldMutex = false;
				mtex.mMutex.WaitOne();
				RecentFilesMutex.mIsWorking = false;
			}
			finally
			{
				mtex.mMutex.ReleaseMutex();
			}
		}


		internal RecentFilesMutex()
		{
			// The mutex isn't owned on creation; ownership comes from GrabLockIfShould.
			this.mMutex = new Mutex(false, RecentFilesMutex.MutexName);
		}


		/// <summary>
		/// An AbandonedMutexException means the wait did acquire the mutex, but its previous holder
		/// ended without releasing it; the mutex is released and the wait retried, up to numRetries
		/// more times. The result tells the caller whether the lock was taken and must later be
		/// released.
		/// </summary>
		internal bool GrabLockIfShould(int numRetries = 3)
		{
			if (RecentFilesMutex.mShouldHoldMutex)
			{
				try
				{
					this.mMutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
					if (numRetries > 0)
					{
						this.mMutex.ReleaseMutex();
						this.GrabLockIfShould(numRetries - 1);
					}
				}
			}
			return RecentFilesMutex.mShouldHoldMutex;
		}


		internal void ReleaseLockIfWorking()
		{
			if (RecentFilesMutex.mIsWorking)
			{
				this.mMutex.ReleaseMutex();
			}
		}
    }

    
	internal class RecentsDataFile<T> where T : RecentDbItem, new()
	{
		#region private string mPath
		private string mPath;
		#endregion

		#region private DateTime mLastCleaningTime
		private DateTime mLastCleaningTime;
		#endregion


		#region public RecentsDataFile(RecentFilesDb db, string pFullpath, uint pVersion, ItemsAction<T> fnInsert = null, bool pIsOpeningExisting = false)
		public RecentsDataFile(RecentFilesDb db, string pFullpath, uint pVersion, ItemsAction<T> fnInsert = null, bool pIsOpeningExisting = false)
		{
			this.mPath = pFullpath;
			// Opening an existing file reads it; otherwise any file at the path is deleted and
			// replaced with an empty one.
			if (pIsOpeningExisting)
			{
				this.loadFile(pFullpath, pVersion, fnInsert, db);
			}
			else
			{
				this.createNewFile(pFullpath, pVersion);
			}
		}
		#endregion

		#region public string Path
		public string Path
		{
			get
			{
				return this.mPath;
			}
		}
		#endregion


		#region private List<T> loadData(string pFullpath, int pVersion, RecentFilesDb db)
		private List<T> loadData(string pFullpath, int pVersion, RecentFilesDb db)
		{
			List<T> list = new List<T>();
			UTF8Encoding utf8 = new UTF8Encoding();
			using (BinaryReader reader = new BinaryReader(File.Open(pFullpath, FileMode.Open), utf8))
			{
				uint fileVersion = reader.ReadUInt32();
				// A version mismatch throws, so the caller can discard and recreate the file.
				if (fileVersion != pVersion)
				{
					throw new Exception(global::Demeanor.StringEncryptor.ᐁ("ᒿᓎᓛᓜᓒᓘᓗᒉᓖᓒᓜᓖᓊᓝᓌᓑᒉᓒᓗᒉ") + pFullpath);
				}
				long ticks = reader.ReadInt64();
				this.mLastCleaningTime = new DateTime(ticks);
				uint numFiles = reader.ReadUInt32();
				for (uint i = 0; i < numFiles; i++)
				{
					// Each record is read by a fresh item in file order; the count read just
					// before sets how many are read.
					T item = Activator.CreateInstance<T>();
					item.Read(reader, db);
					list.Add(item);
				}
			}
			return list;
		}
		#endregion

		#region private void createNewFile(string pFullpath, uint pVersion)
		private void createNewFile(string pFullpath, uint pVersion)
		{
			if (File.Exists(pFullpath))
			{
				File.Delete(pFullpath);
			}
			FileStream oFileStream = File.Create(pFullpath);
			UTF8Encoding utf8 = new UTF8Encoding();
			BinaryWriter writer = new BinaryWriter(oFileStream, utf8);
			// Writes the 16-byte header: the version, the current time in ticks, and an item count
			// of 0.
			writer.Write(pVersion);
			this.mLastCleaningTime = DateTime.Now;
			writer.Write(this.mLastCleaningTime.Ticks);
			writer.Write(0u);
			writer.Close();
		}
		#endregion

		#region private void loadFile(string pFullpath, uint pVersion, ItemsAction<T> fnInsert, RecentFilesDb db)
		private void loadFile(string pFullpath, uint pVersion, ItemsAction<T> fnInsert, RecentFilesDb db)
		{
			if (fnInsert != null)
			{
				// Checks against pVersion; without fnInsert the file is
				// never read and LastCleaningTime stays at its default.
				List<T> items = this.loadData(pFullpath, (int)pVersion, db);
				fnInsert(items);
			}
		}
		#endregion

		#region private BinaryWriter getAppendingWriter()
		private BinaryWriter getAppendingWriter()
		{
			// Opened for writing at offset 0; the item itself is given the writer, after
			// UpdateItem checks that it has a recorded file position.
			FileStream oFileStream = File.Open(this.mPath, FileMode.Open, FileAccess.Write);
			UTF8Encoding utf8 = new UTF8Encoding();
			return new BinaryWriter(oFileStream, utf8);
		}
		#endregion

		#region private BinaryWriter getOverwritingWriter(out uint numFiles)
		private BinaryWriter getOverwritingWriter(out uint numFiles)
		{
			FileStream oFileStream = File.Open(this.mPath, FileMode.Open, FileAccess.ReadWrite);
			BinaryReader reader = new BinaryReader(oFileStream);
			// Skips the 4-byte version and the 8-byte ticks; reading the count leaves the stream
			// at offset 16.
			oFileStream.Seek(12L, SeekOrigin.Begin);
			numFiles = reader.ReadUInt32();
			UTF8Encoding utf8 = new UTF8Encoding();
			return new BinaryWriter(oFileStream, utf8);
		}
		#endregion


		#region public void Clear()
		public void Clear()
		{
			FileStream oFileStream = File.Open(this.mPath, FileMode.Open, FileAccess.Write);
			// Truncating to 16 bytes keeps the header and drops every item; the count is then set
			// to 0.
			oFileStream.SetLength(16L);
			UTF8Encoding utf8 = new UTF8Encoding();
			BinaryWriter writer = new BinaryWriter(oFileStream, utf8);
			writer.Seek(12, SeekOrigin.Begin);
			writer.Write(0u);
			writer.Flush();
			writer.Close();
		}
		#endregion

		#region public DateTime LastCleaningTime
		public DateTime LastCleaningTime
		{
			get
			{
				return this.mLastCleaningTime;
			}
		}
		#endregion

		#region public void UpdateItem(T item)
		public void UpdateItem(T item)
		{
			if (!item.HasFilePosition)
			{
				throw new Exception(global::Demeanor.StringEncryptor.ᐁ("ᒪᓝᓝᓎᓖᓙᓝᓎᓍᒉᓝᓘᒉᓞᓙᓍᓊᓝᓎᒉᓊᓗᒉᒻᓎᓌᓎᓗᓝᒉᓒᓝᓎᓖᒉᓝᓑᓊᓝᒉᓑᓊᓜᓗᒐᓝᒉᓢᓎᓝᒉᓋᓎᓎᓗᒉᓠᓛᓒᓝᓝᓎᓗ"));
			}
			BinaryWriter writer = this.getAppendingWriter();
			item.Write(writer);
			writer.Flush();
			writer.Close();
		}
		#endregion

		#region public int ReadNumFilesFromFile()
		public int ReadNumFilesFromFile()
		{
			uint retNumFiles;
			BinaryWriter writer = this.getOverwritingWriter(out retNumFiles);
			writer.Close();
			// The writer is opened only to read the count; the uint is cast to int.
			return (int)retNumFiles;
		}
		#endregion

		#region public void AppendItem(T item)
		public void AppendItem(T item)
		{
			List<T> items;
			List<T> newItems = new List<T>();
			newItems.Add(item);
			items = newItems;
			this.AppendItems(items);
		}
		#endregion

		#region public void AppendItems(List<T> items)
		public void AppendItems(List<T> items)
		{
			uint numFilesInFile;
			BinaryWriter writer = this.getOverwritingWriter(out numFilesInFile);
			foreach (T item in items)
			{
				// Each item's file position is cleared before it is written.
				item.ClearFilePosition();
				item.Write(writer);
			}
			writer.Seek(12, SeekOrigin.Begin);
			// The count becomes the old value plus the number written: for example, 5 in the file
			// with 2 appended gives 7.
			writer.Write((uint)(numFilesInFile + items.Count));
			writer.Flush();
			writer.Close();
		}
		#endregion

	}
}
