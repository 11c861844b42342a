/*
 * Represents one logged access to a recent file. The record body holds only an access ID, and the
 * file it refers to is looked up by the item ID when the record is read with a database. Whether
 * the item is deleted comes from that linked file, not from a flag on this item.
 */
using System;
using System.IO;

namespace Mirilix.Core.RecentsDb
{
    // useful for persisted history
    public class FileAccessDbItem : RecentFileDbItem
    {
        long _idAccess;
        RecentFileDbItem _file;

        public long AccessID { get { return _idAccess; } }

        // loader
        public FileAccessDbItem() { }

        // creator
        public FileAccessDbItem(long pId, long pIdAccess)
        {
                _id = pId;
                _idAccess = pIdAccess;
        }

        public FileAccessDbItem(RecentFileDbItem pFileItem, long pIdAccess)
        {
            _id = pFileItem.Id;
            _idAccess = pIdAccess;
            _file = pFileItem;
        }

        public RecentFileDbItem RecentFile { get { return _file; } }

        /// <summary>
        /// Only the access ID is written after the header, so the inherited path, name and other
        /// file details are not stored in this record and stay at their defaults after reading.
        /// </summary>
        protected override void WriteItemBody(BinaryWriter pWriter)
        {
            pWriter.Write(_idAccess);
        }

        protected override void ReadItemBody(BinaryReader pReader, RecentFilesDb pRfdb)
        {
            _idAccess = pReader.ReadInt64();

            if (pRfdb != null)
            {
                // The base Read has already filled _id from the header, so the shared ID links
                // this access to its recent file.
                _file = pRfdb.GetRecentFile(_id);
            }
        }

        /// <summary>
        /// The base Write saves this property rather than the field, so an access read with a null
        /// database, which has no linked file, is written back as deleted.
        /// </summary>
        public override bool IsDeleted
        {
            get
            {
                if (_file == null)
                {
                    return true; // even though this item hasn't been marked for deletion, there's no underlying file, so from the client's perspective, it's been deleted
                }
                    
                return _file.IsDeleted;
            }
        }

        public override void Delete()
        {
            throw new InvalidOperationException();
        }
    }
}
