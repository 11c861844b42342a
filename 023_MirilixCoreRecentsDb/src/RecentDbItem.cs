/*
 * Base for records stored one after another in a binary file. Each record is written as an Int64
 * ID, a deleted flag and a body supplied by the subclass. An item remembers the offset it was read
 * from or first written at, so later writes overwrite that record in place instead of appending a
 * new one.
 */
using System;
using System.IO;

namespace Mirilix.Core.RecentsDb
{
    public abstract class RecentDbItem
    {
        protected long _id = -1;
        protected long _positionInFile = -1;

        // deleted state is what is saved to file
        protected bool _isDeleted = false;

        protected abstract void WriteItemBody(BinaryWriter pWriter);
        protected abstract void ReadItemBody(BinaryReader pReader, RecentFilesDb pRfdb);

        public long Id { get { return _id; } }
        public virtual bool IsDeleted { get { return _isDeleted; } }
        public virtual void Delete()
        {
            _isDeleted = true;
        }

        public void ClearFilePosition()
        {
            _positionInFile = -1;
        }

        public bool HasFilePosition
        {
            get
            {
                return _positionInFile != -1;
            }            
        }

        /// <summary>
        /// A record with no offset is appended at the end. Otherwise it is rewritten at its old
        /// offset, which keeps the file intact only if the new bytes are no longer than the old
        /// ones, because the next record starts right after.
        /// </summary>
        public void Write(BinaryWriter pWriter)
        {
            if (_positionInFile == -1)
            {
                pWriter.Seek(0, SeekOrigin.End);
                _positionInFile = pWriter.BaseStream.Position;
            }
            else
            {
                pWriter.Seek((int)_positionInFile, SeekOrigin.Begin);
            }

            pWriter.Write(_id);
            // The virtual property is saved, so a subclass that computes its deletion state stores
            // the computed value.
            pWriter.Write(IsDeleted);
            WriteItemBody(pWriter);
        }

        public void Read(BinaryReader pReader, RecentFilesDb pRfdb)
        {
            _positionInFile = pReader.BaseStream.Position;

            _id = pReader.ReadInt64();
            _isDeleted = pReader.ReadBoolean();
            ReadItemBody(pReader, pRfdb);
        }

        protected static void WriteString(BinaryWriter pWriter, string pText, int pFixedWidth = -1)
        {
            string textToWrite = pText == null ? "" : pText;

            if (pFixedWidth > 0)
            {
                if (pFixedWidth < textToWrite.Length)
                {
                    throw new Exception("Fixed width string overflow: " + pText);
                }

                // For example, width 128 and "abc" give 3 characters plus 125 spaces, so the
                // written text always has the same character count.
                textToWrite = textToWrite.PadRight(pFixedWidth);
            }

            pWriter.Write(textToWrite);
        }
        
        // creator
        protected RecentDbItem() { }
    }
}
