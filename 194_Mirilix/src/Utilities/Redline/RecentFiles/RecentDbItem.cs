/*
 * Defines the records stored in a binary recent-files database: recent files, per-access entries,
 * and pinned files, folders or categories. Each record is written as an Int64 id and a deleted
 * flag, followed by a type-specific body from `WriteItemBody`. Each item remembers its byte offset
 * in the stream, so the first `Write` appends to the end and later writes overwrite the same spot.
 * `Read` captures that offset before decoding, and access entries resolve their file record
 * through the `RecentFilesDb` passed in.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace Mirilix.Utilities.Redline.RecentFiles
{

    /// <summary>
    /// A `positionInFile` of -1 means the item has never been written or read. Deletion only sets a
    /// flag that is saved with the record; the bytes stay in the file.
    /// </summary>
    public abstract class RecentDbItem
    {
        protected abstract void WriteItemBody(BinaryWriter writer);
        protected abstract void ReadItemBody(BinaryReader reader, RecentFilesDb rfdb);

        protected long id = -1;
        public virtual long Id { get { return id; } }

        protected long positionInFile = -1;
        protected bool isDeleted = false;
        public virtual bool IsDeleted { get { return this.isDeleted; } }
        public void Delete() { this.isDeleted = true; }
        public void ClearFilePosition() { this.positionInFile = -1; }

        public bool HasFilePosition { get { return (this.positionInFile != -1); } }

        public void Write(BinaryWriter writer)
        {
            // New items are appended, and the offset where they start is kept so later `Write`
            // calls can find them.
            if (this.positionInFile == -1) { // this is a new item
                writer.Seek(0, SeekOrigin.End);
                this.positionInFile = writer.BaseStream.Position;
            } else { // this is an update to an already existing item
                // An update overwrites the existing record in place, so the rewritten record needs
                // the same byte length or it will overrun the next record.
                writer.Seek((int)this.positionInFile, SeekOrigin.Begin);
            }

            writer.Write(this.id);
            writer.Write(this.isDeleted);

            this.WriteItemBody(writer);
        }

        public void Read(BinaryReader reader, RecentFilesDb rfdb)
        {
            // The reader must already be at the start of a record. The offset is taken before any
            // field is consumed, so it points at the id.
            this.positionInFile = reader.BaseStream.Position;
            this.id = reader.ReadInt64();
            this.isDeleted = reader.ReadBoolean();

            this.ReadItemBody(reader, rfdb);
        }

        /// <summary>
        /// Null becomes an empty string. With a positive width, the value is right-padded with
        /// spaces to exactly that many characters, and a longer value throws. The result is written
        /// as a length-prefixed string.
        /// </summary>
        protected static void WriteString(BinaryWriter writer, string s, int nFixedWidth = -1)
        {
            string sToWrite = (s != null) ? ((string)s.Clone()) : string.Empty;

            if (nFixedWidth > 0) {
                if (nFixedWidth < System.Linq.Enumerable.Count(sToWrite))
                    throw new Exception("Cannot squash string " + s + " into a smaller data field");

                sToWrite = sToWrite.PadRight(nFixedWidth);
            }

            writer.Write(sToWrite);
        }
    }

    /// <summary>
    /// A recent-file record: path, file name, last access time (as ticks), access count, local
    /// temporary path, and page position.
    /// </summary>
    public class RecentFileDbItem : RecentDbItem
    {
        public RecentFileDbItem()
        {
        }
        public string sFileName { get { return this.fileName; } }
        public string sPath { get { return this.path; } }
        public string sPagePosition { get { return this.pagePosition; } }
        public void SetPagePosition(string str)
        {
            this.pagePosition = str;
        }
        public string sLocalTmpPath { get { return this.localTmpPath; } }
        public DateTime dLastAccessDate { get { return this.lastAccessTime; } }
        public int iAccessCount { get { return this.count; } }

        public RecentFileDbItem(long longId, string strPath, string strName,
            DateTime dtLastAccessTime, int nCount, string strLocalTmpPath, string strPagePos)
        {
            this.id = longId;
            this.path = strPath;
            this.fileName = strName;
            this.lastAccessTime = dtLastAccessTime;
            this.count = nCount;
            this.localTmpPath = strLocalTmpPath;
            this.pagePosition = strPagePos;
        }
        private string fileName = "";
        private string path = "";
        private DateTime lastAccessTime;
        private int count = 0;
        private string localTmpPath = "";
        private string pagePosition = "";
        protected override void WriteItemBody(BinaryWriter writer)
        {
            RecentDbItem.WriteString(writer, this.path);
            RecentDbItem.WriteString(writer, this.fileName);
            writer.Write(this.lastAccessTime.Ticks);
            writer.Write(this.count);
            RecentDbItem.WriteString(writer, this.localTmpPath);
            // The page position is padded to 128 characters, so values that fit keep the same
            // character count when changed through `SetPagePosition` and rewritten in place.
            RecentDbItem.WriteString(writer, this.pagePosition, 128);
        }

        protected override void ReadItemBody(BinaryReader reader, RecentFilesDb rfdb)
        {
            this.path = reader.ReadString();
            this.fileName = reader.ReadString();
            long lastAccessTimeTicks = reader.ReadInt64();
            this.lastAccessTime = new DateTime(lastAccessTimeTicks);
            this.count = reader.ReadInt32();
            this.localTmpPath = reader.ReadString();
            // The trim removes the padding added on write, along with any leading or trailing
            // whitespace the original value had.
            this.pagePosition = reader.ReadString().Trim();
        }

        /// <summary>
        /// Only updates the item in memory; the change persists once `Write` is called again.
        /// </summary>
        public void IncrementFileAccess()
        {
            this.count++;
            this.lastAccessTime = DateTime.Now;
        }

    }

    /// <summary>
    /// An access entry whose body stores only `iAccessId`. Its id is the id of the recent-file
    /// record it refers to, so the inherited file fields are not written.
    /// </summary>
    public class FileAccessDbItem : RecentFileDbItem
    {
        private long iAccessId;
        public long iAccessID { get { return this.iAccessId; } }
        public FileAccessDbItem()
        {
        }

        public FileAccessDbItem(long nId, long nIdAccess)
        {
            this.id = nId;
            this.iAccessId = nIdAccess;

        }

        public FileAccessDbItem(RecentFileDbItem fileItem, long nIdAccess)
        {
            this.id = fileItem.Id;
            this.iAccessId = nIdAccess;
            this.recentFile = fileItem;
        }

        private RecentFileDbItem recentFile;
        public RecentFileDbItem RecentFile { get { return this.recentFile; } }

        protected override void WriteItemBody(BinaryWriter writer)
        {
            writer.Write(this.iAccessId);
        }

        protected override void ReadItemBody(BinaryReader reader, RecentFilesDb rfdb)
        {
            this.iAccessId = reader.ReadInt64(); ;
            // The linked file is looked up by the shared id, so the recent files must be loadable
            // through `rfdb` when access entries are read.
            this.recentFile = rfdb.GetRecentFile(this.id);
        }

        /// <summary>
        /// The entry counts as deleted when it has no linked file or the linked file is deleted;
        /// its own stored deleted flag is not consulted.
        /// </summary>
        public override bool IsDeleted
        {
            get
            {
                if (this.recentFile == null)
                    return true;
                return this.recentFile.IsDeleted;
            }
        }
    }

    /// <summary>
    /// A pinned item that can be a file, a folder or a category. Files carry a parent id, and
    /// folders and categories can hold children in memory.
    /// </summary>
    public class PinnedFileOrFolderDbItem : RecentDbItem
    {
        string name = "";
        string path = "";
        string localTmpPath = "";
        bool isClosed = false;
        long iParentId;
        PinnedItemType eType = PinnedItemType.File;
        /// <summary>
        /// In-memory links only. `SetParent` and `AddChild` set each side separately, and neither
        /// is written to the file; the saved link is `iParentId`.
        /// </summary>
        PinnedFileOrFolderDbItem parentFolderOrCategory;
        // Only on folders or categories
        List<PinnedFileOrFolderDbItem> childFilesOrFolders;

        public PinnedFileOrFolderDbItem() { }

        public PinnedFileOrFolderDbItem(long nId, long nIdParent, string strName, string strPath, string strLocalTmpPath, bool closed = false)
        {
            this.id = nId;
            this.iParentId = nIdParent;
            this.name = strName;
            this.path = strPath;
            this.localTmpPath = strLocalTmpPath;
            this.eType = PinnedItemType.File;
            this.isClosed = closed;
        }

        /// <summary>
        /// Folders and categories are created with parent id 0 and an empty name and local path.
        /// </summary>
        public PinnedFileOrFolderDbItem(long nId, string strPath, bool bIsCategory, bool closed = false)
        {
            this.id = nId;
            this.iParentId = 0;
            this.name = "";
            this.path = strPath;
            this.localTmpPath = "";
            this.eType = bIsCategory ? PinnedItemType.Category : PinnedItemType.Folder;
            this.isClosed = closed;
        }

        public bool IsClosed { get { return this.isClosed; } set { this.isClosed = value; } }
        public string sFileName { get { return this.name; } }
        public void SetPath(string str)
        {
            this.path = str;
        }
        public string sLocalTmpPath { get { return this.localTmpPath; } }
        public long iPinnedFileID { get { return this.id; } }
        public long ParentId { get { return this.iParentId; } }

        public void SetParent(PinnedFileOrFolderDbItem parentFolderOrCategory)
        {
            this.parentFolderOrCategory = parentFolderOrCategory;
        }

        /// <summary>
        /// The child list is created on first use, so `PinnedFiles` is null until a child is added.
        /// </summary>
        public void AddChild(PinnedFileOrFolderDbItem child)
        {
            if (this.childFilesOrFolders == null)
                this.childFilesOrFolders = new List<PinnedFileOrFolderDbItem>();
            this.childFilesOrFolders.Add(child); ;
        }

        public string sPath { get { return this.path; } }
        public PinnedFileOrFolderDbItem PinnedFolder { get { return this.parentFolderOrCategory; } }
        public List<PinnedFileOrFolderDbItem> PinnedFiles { get { return this.childFilesOrFolders; } }
        /// <summary>
        /// Checks only direct children, using exact, case-sensitive string equality on both path
        /// and name.
        /// </summary>
        public bool ContainsFile(string path, string name)
        {
            if (this.childFilesOrFolders == null)
                return false;

            return this.childFilesOrFolders.Where(child => child.sPath == path && child.sFileName == name).Any();
        }

        public bool IsFile { get { return this.eType == PinnedItemType.File; } }
        public PinnedItemType Type { get { return this.eType; } }

        protected override void WriteItemBody(BinaryWriter writer)
        {
            writer.Write(this.iParentId);
            RecentDbItem.WriteString(writer, this.path);
            RecentDbItem.WriteString(writer, this.name);
            RecentDbItem.WriteString(writer, this.localTmpPath);
            // The type is stored as one byte and cast back on read without validation.
            writer.Write((byte)this.eType);
            writer.Write((bool)this.isClosed);
        }

        protected override void ReadItemBody(BinaryReader reader, RecentFilesDb rfdb)
        {
            this.iParentId = reader.ReadInt64();
            this.path = reader.ReadString();
            this.name = reader.ReadString();
            localTmpPath = reader.ReadString();
            byte ePinnedItemType = reader.ReadByte();
            this.eType = (PinnedItemType)ePinnedItemType;
            isClosed = reader.ReadBoolean();
        }
    }
}
