/*
 * Holds one node of a pinned-items tree, which is a category, a folder or a file, and writes or
 * reads its fields as a binary record body. Only the parent ID is saved. The in-memory parent link
 * and child list are filled through SetParent and AddChild and are not persisted, so the tree has
 * to be rebuilt from ParentId after the records are loaded. ContainsFile searches only the
 * children that have been added this way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Core.RecentsDb
{
    public class PinnedFileOrFolderDbItem : RecentDbItem
    {
        private long _idParent; // 0 means it belongs to the category
        private bool _isClosedFolder; //Only applies if it's a folder otherwise we don't care.
        private string _name = "";
        private string _path = "";
        private string _pathLocalTemp = "";
        private PinnedItemType _type = PinnedItemType.File;

        private PinnedFileOrFolderDbItem _parent;
        private List<PinnedFileOrFolderDbItem> _children;

        public PinnedFileOrFolderDbItem() { }

        /// <summary>
        /// Always creates a file item, whatever parent ID is given.
        /// </summary>
        public PinnedFileOrFolderDbItem(long pId, long pIdParent, string pName, string pPath, string pLocalTmpPath, bool pClosed = false)
        {
            _id = pId;
            _idParent = pIdParent;
            _name = pName;
            _path = pPath;
            _pathLocalTemp = pLocalTmpPath;
            _type = PinnedItemType.File;
            _isClosedFolder = pClosed;
        }

        /// <summary>
        /// Creates a folder or category with parent ID 0 and an empty name, so FileName returns an
        /// empty string for these items.
        /// </summary>
        public PinnedFileOrFolderDbItem(long pId, string pPath, bool pIsCategory, bool pClosed = false)
        {
            _id = pId;
            _idParent = 0;
            _name = "";
            _path = pPath;
            _pathLocalTemp = "";
            _type = pIsCategory ? PinnedItemType.Category : PinnedItemType.Folder;
            _isClosedFolder = pClosed;
        }

        public bool IsClosed
        {
            get { return _isClosedFolder; }
            set { _isClosedFolder = value; }
        }

        public string FileName { get { return _name; } }

        public void SetPath(string pStr)
        {
            _path = pStr;
        }

        public string LocalTmpPath { get { return _pathLocalTemp; } }

        public long PinnedFileID
        {
            get { return Id; }
        }

        public long ParentId
        {
            get { return _idParent; }
        }

        /// <summary>
        /// Only sets this item's own link. It does not add the item to the parent's children, so
        /// AddChild must also be called on the parent.
        /// </summary>
        public void SetParent(PinnedFileOrFolderDbItem pParentFolderOrCategory)
        {
            _parent = pParentFolderOrCategory;
        }

        public void AddChild(PinnedFileOrFolderDbItem pChild)
        {
            if (_children == null)
            {
                _children = new List<PinnedFileOrFolderDbItem>();
            }

            _children.Add(pChild);
        }

        public String Path { get { return _path; } }
        public PinnedFileOrFolderDbItem PinnedFolder { get { return _parent; } }
        /// <summary>
        /// Returns the same list that AddChild fills, or null until the first child has been added.
        /// </summary>
        public List<PinnedFileOrFolderDbItem> PinnedFiles { get { return _children; } }

        public bool ContainsFile(string pPath, string pName)
        {
            if (_children == null)
            {
                return false;
            }
            else
            {
                // Both path and name must match by exact, case-sensitive string equality. A child
                // with the same name under another path does not match.
                return _children.Where(child => child.Path == pPath && child.FileName == pName).Any();
            }
        }

        public bool IsFile
        {
            get
            {
                return _type == PinnedItemType.File;
            }
        }

        public PinnedItemType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// The field order here must stay identical to ReadItemBody, because the reader has no
        /// markers and takes each value by position. The type is stored as a single byte.
        /// </summary>
        protected override void WriteItemBody(BinaryWriter pWriter)
        {
            pWriter.Write(_idParent);
            WriteString(pWriter, _path);
            WriteString(pWriter, _name);
            WriteString(pWriter, _pathLocalTemp);
            pWriter.Write((byte)_type);
            pWriter.Write(_isClosedFolder);
        }

        protected override void ReadItemBody(BinaryReader pReader, RecentFilesDb pRfdb)
        {
            _idParent = pReader.ReadInt64();
            _path = pReader.ReadString();
            _name = pReader.ReadString();
            _pathLocalTemp = pReader.ReadString();

            byte x = pReader.ReadByte();
            _type = (PinnedItemType)x;

            _isClosedFolder = pReader.ReadBoolean();
        }
    }
}
