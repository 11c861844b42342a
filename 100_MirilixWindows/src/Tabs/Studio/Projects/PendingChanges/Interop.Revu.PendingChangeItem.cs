/*
 * Records one local, pending change to a project file as an immutable value. It is built either
 * from a live project file with its change state, original CRC and original URI, or from a stored
 * PendingChangeItemMetadata. ToMetadata writes the same eight values back, so saving and reloading
 * through the metadata constructor restores an equal item.
 */
namespace Mirilix.Windows.Tabs.Studio.Projects.PendingChanges
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using System;
    using Mirilix.Windows.Tabs.Studio.Projects;

    public class PendingChangeItem : IPendingChangeItem
    {
        /// <summary>
        /// Every field is readonly and set only in a constructor, so recording a different state or
        /// location means creating a new item.
        /// </summary>
        private readonly int _ID;
        private readonly string _Name;
        private readonly string _CurrentURI;
        private readonly string _OriginalURI;
        private readonly int _OriginalCRC;
        private readonly System.Guid _Guid;
        private readonly DateTime _EditTimestamp;
        private readonly PendingChangeState _State;

        public PendingChangeItem(IStudioProjectFile pProjectFile, PendingChangeState pPendingChangeState, int pOriginalCRC, string pOriginalURI)
        {
            this._ID = pProjectFile.ID;
            this._Name = pProjectFile.Name;
            // No current location is passed in, so CurrentURI starts equal to the original URI.
            this._CurrentURI = pOriginalURI;
            this._OriginalURI = pOriginalURI;
            this._OriginalCRC = pOriginalCRC;
            this._Guid = pProjectFile.GUID;
            // The edit time is taken in UTC when the item is created. It is not taken from the
            // file.
            this._EditTimestamp = System.DateTime.UtcNow;
            this._State = pPendingChangeState;
        }

        public PendingChangeItem(PendingChangeItemMetadata pMetadata)
        {
            this._ID = pMetadata.ID;
            this._Name = pMetadata.Name;
            this._CurrentURI = pMetadata.CurrentURI;
            this._OriginalURI = pMetadata.OriginalURI;
            this._OriginalCRC = pMetadata.OriginalCRC;
            this._Guid = pMetadata.Guid;
            // The stored timestamp is kept rather than replaced with the current time, so
            // reloading does not change when the edit appears to have happened.
            this._EditTimestamp = pMetadata.EditTimestamp;
            this._State = pMetadata.State;
        }

        public PendingChangeItemMetadata ToMetadata()
        {
            // This must stay the exact inverse of the metadata constructor. A field added to one
            // of them must be added to the other, or it is lost on a round trip.
            return new PendingChangeItemMetadata
            {
                EditTimestamp = this._EditTimestamp,
                Guid = this._Guid,
                ID = this.ID,
                Name = this.Name,
                OriginalCRC = this.OriginalCRC,
                CurrentURI = this._CurrentURI,
                OriginalURI = this._OriginalURI,
                State = this._State
            };
        }

        public int ID
        {
            get
            {
                return this._ID;
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
        }

        public string CurrentURI
        {
            get
            {
                return this._CurrentURI;
            }
        }

        public string OriginalURI
        {
            get
            {
                return this._OriginalURI;
            }
        }

        public int OriginalCRC
        {
            get
            {
                return this._OriginalCRC;
            }
        }

        public System.Guid Guid
        {
            get
            {
                return this._Guid;
            }
        }

        public DateTime EditTimestamp
        {
            get
            {
                return this._EditTimestamp;
            }
        }

        public PendingChangeState State
        {
            get
            {
                return this._State;
            }
        }
    }
}
