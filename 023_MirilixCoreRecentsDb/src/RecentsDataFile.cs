/*
 * Keeps recent items in one binary file: a 16-byte header holding version, last-cleaning ticks and
 * item count, followed by the items, each read and written by the item itself. Construction either
 * replaces the file with an empty header or reads an existing one and passes all items to an
 * insert callback. Each later call reopens the file: appends write items and rewrite the count,
 * updates rewrite a stored item, and Clear truncates back to the header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.RecentsDb
{
    /// <summary>
    /// Receives all items read from an existing file, in file order, so the caller can fill its own
    /// structures.
    /// </summary>
    delegate void InsertItemsFn<T>(List<T> items);
    internal class RecentsDataFile<T> where T : RecentDbItem, new()
    {
        private const int FILE_POSITION_LAST_CLEANING_TIME = 4;
        private const int FILE_POSITION_NUM_FILES = 12;
        /// <summary>
        /// Version (4 bytes) plus cleaning ticks (8) plus item count (4); Create writes exactly
        /// this, and Clear truncates to it.
        /// </summary>
        private const int FILE_HEADER_SIZE = 16;
        private IFileSource _fileSource;
        private DateTime _timeLastCleaning;

        /// <summary>
        /// pIsOpeningExisting chooses between reading the file and replacing it with an empty one;
        /// pDb is only passed on to each item's Read.
        /// </summary>
        public RecentsDataFile(RecentFilesDb pDb, IFileSource pFilesource, uint pVersion, InsertItemsFn<T> pFnInsert = null, bool pIsOpeningExisting = false)
        {
            _fileSource = pFilesource;
            if (pIsOpeningExisting)
            {
                Load(pFilesource, pVersion, pFnInsert, pDb);
            }
            else
            {
                Create(pFilesource, pVersion);
            }
        }

        /// <summary>
        /// When opening, pFilesource is preferred and pOldFileSource is read only if the new file
        /// is absent; that fallback then becomes FileSource, so later writes go to the old file,
        /// while Create ignores the old source.
        /// </summary>
        public RecentsDataFile(RecentFilesDb pDb, IFileSource pFilesource, IFileSource pOldFileSource, uint pVersion, InsertItemsFn<T> pFnInsert = null, bool pIsOpeningExisting = false)
        {
            _fileSource = pFilesource;

            if (pIsOpeningExisting)
            {
                if (pFilesource.FileExists())
                {
                    Load(pFilesource, pVersion, pFnInsert, pDb);
                }
                else
                {
                    Load(pOldFileSource, pVersion, pFnInsert, pDb);
                    _fileSource = pOldFileSource;
                }
            }
            else
            {
                Create(pFilesource, pVersion);
            }
        }

        public IFileSource FileSource => _fileSource;

        private List<T> LoadItems(IFileSource pFileSource, int pVersionExpected, RecentFilesDb pDb)
        {
            var items = new List<T>();
            var enc = new UTF8Encoding();

            using (var r = new BinaryReader(pFileSource.OpenFile(BBFileMode.Open), enc))
            {
                // Load passes the requested version here, so any other version stored in the file
                // throws.
                if (r.ReadUInt32() != pVersionExpected)
                    throw new Exception("Version mismatch in " + pFileSource);

                var lastTimeTicks = r.ReadInt64();
                _timeLastCleaning = new DateTime(lastTimeTicks);

                var numItems = r.ReadUInt32();
                for (uint i = 0; i < numItems; i++)
                {
                    var item = new T();
                    item.Read(r, pDb);
                    items.Add(item);
                }
            }

            return items;
        }

        private void Create(IFileSource pFileSource, uint pVersion)
        {
            if (pFileSource.FileExists())
                pFileSource.DeleteFile();

            using (var s = pFileSource.CreateFile())
            {
                var enc = new UTF8Encoding();
                using (var w = new BinaryWriter(s, enc))
                {
                    w.Write(pVersion);
                    // The creation time becomes the first last-cleaning time, kept both in memory
                    // and in the header.
                    _timeLastCleaning = DateTime.Now;
                    w.Write(_timeLastCleaning.Ticks);
                    w.Write((uint)0); // final num items
                }
            }
        }

        private void Load(IFileSource pFileSource, uint pVersion, InsertItemsFn<T> pFnInsert, RecentFilesDb pDb)
        {
            // With no callback nothing is read, not even the header, so LastCleaningTime keeps the
            // default DateTime value.
            if (pFnInsert != null)
            {
                List<T> items = LoadItems(pFileSource, (int)pVersion, pDb);
                pFnInsert(items);
            }
        }

        private BinaryWriter OpenForUpdate()
        {
            var s = _fileSource.OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite);
            var enc = new UTF8Encoding();
            var w = new BinaryWriter(s, enc);
            return w;
        }

        private BinaryWriter OpenForAppend(out uint pNumItemsRef)
        {
            var s = _fileSource.OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite);
            var r = new BinaryReader(s);
            // Offset 12 is the item count, the same offset as FILE_POSITION_NUM_FILES.
            s.Seek(12, SeekOrigin.Begin);
            pNumItemsRef = r.ReadUInt32();
            var enc = new UTF8Encoding();
            // The reader is not disposed; the returned writer shares the stream, and disposing it
            // closes the file.
            var w = new BinaryWriter(s, enc);
            return w;
        }

        public void Clear()
        {
            using (var s = _fileSource.OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite))
            {
                // Truncating to the header drops every item but keeps the version and
                // last-cleaning ticks, so only the count needs rewriting.
                s.SetLength(FILE_HEADER_SIZE);
                var enc = new UTF8Encoding();
                using (var w = new BinaryWriter(s, enc))
                {
                    w.Seek(FILE_POSITION_NUM_FILES, SeekOrigin.Begin);
                    w.Write((uint)0);
                    w.Flush();
                }
            }
        }

        public DateTime LastCleaningTime => _timeLastCleaning;

        public void UpdateItem(T pItem)
        {
            if (!pItem.HasFilePosition)
                throw new Exception("Attempted to update an Recent item that hasn't yet been written");

            // OpenForUpdate does not seek, so the item's Write receives a writer positioned at
            // offset 0.
            using (var w = OpenForUpdate())
            {
                pItem.Write(w);
                w.Flush();
            }
        }
        public int ReadNumFilesFromFile()
        {
            uint numFiles;
            // The empty block only opens the file to read the count at offset 12, then closes it
            // again.
            using (var w = OpenForAppend(out numFiles))
            {}
            return (int)numFiles;
        }

        public void AppendItem(T pItem)
        {
            var items = new List<T>() { pItem };
            AppendItems(items);
        }

        public void AppendItems(List<T> pItems)
        {
            uint numItems;
            using (var w = OpenForAppend(out numItems))
            {
                foreach (var item in pItems)
                {
                    item.ClearFilePosition();
                    // Writing starts at the end of the file, so items are placed after any
                    // already stored.
                    item.Write(w);
                }

                // make sure to update num-items
                w.Seek(FILE_POSITION_NUM_FILES, SeekOrigin.Begin);
                // Example: a file holding 3 items plus a 2-item list stores 5; an empty list
                // rewrites the old count unchanged.
                w.Write((uint)(numItems + pItems.Count));

                w.Flush();
            }
        }
    }
}
