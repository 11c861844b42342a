/*
 * Stores one recently opened file: its path, name, last access time, access count, local temporary
 * path and page position. These are written and read as a record body after the base header.
 * IncrementFileAccess changes the count and time in memory only, so the item must be written again
 * to persist the change.
 */
using System.IO;
using System;

namespace Mirilix.Core.RecentsDb
{

    public class RecentFileDbItem : RecentDbItem
    {
        string _path = "";
        string _name = "";
        DateTime _lastAccessTime;
        int _accessCount;
        string _pathLocalTemp = "";
        public String FileName { get { return _name; } }
        public String Path { get { return _path; } }
        string _pagePosition = "";
        public String PagePosition { get { return _pagePosition; } }

        public void SetPagePosition(string pStr)
        {
            _pagePosition = pStr;
        }

        public String LocalTmpPath { get { return _pathLocalTemp; } }
        public DateTime LastAccessDate { get { return _lastAccessTime; } }
        public int AccessCount { get { return _accessCount; } }

        // loader
        public RecentFileDbItem() { }
        
        // creator
        public RecentFileDbItem(long pId, string pPath, string pName, DateTime pLastAccessTime, int pCount, string pLocalTmpPath, string pPagePos)
        {
            _id = pId;
            _path = pPath;
            _name = pName;
            _lastAccessTime = pLastAccessTime;
            _accessCount = pCount;
            _pathLocalTemp = pLocalTmpPath;
            _pagePosition = pPagePos;
        }

        protected override void WriteItemBody(BinaryWriter pWriter)
        {
            WriteString(pWriter, _path);
            WriteString(pWriter, _name);
            // Only the ticks are stored, so the DateTime read back has Kind Unspecified.
            pWriter.Write(_lastAccessTime.Ticks);
            pWriter.Write(_accessCount);
            WriteString(pWriter, _pathLocalTemp);
            // The page position is padded to a fixed 128 characters so that rewriting the record
            // in place keeps its size. A longer value makes Write throw.
            WriteString(pWriter, _pagePosition, 128);
        }

        protected override void ReadItemBody(BinaryReader pReader, RecentFilesDb pRfdb)
        {
            _path = pReader.ReadString();
            _name = pReader.ReadString();
            long ticks = pReader.ReadInt64();
            _lastAccessTime = new DateTime(ticks);
            _accessCount = pReader.ReadInt32();
            _pathLocalTemp = pReader.ReadString();
            // Trim removes the padding added on write, and it also strips any leading or trailing
            // spaces the value had.
            _pagePosition = pReader.ReadString().Trim();
        }

        public void IncrementFileAccess()
        {
            ++_accessCount;
            _lastAccessTime = DateTime.Now;
        }
    }
}
