/*
 * Read-only record of a locally pending change to a project file, convertible to and from
 * PendingChangeItemMetadata. One constructor builds it from a live file with the caller's state,
 * checksum and URI. The other two restore it from stored metadata, optionally replacing the URI,
 * and ToMetadata writes every field back, so a round trip through the metadata constructor keeps
 * them all.
 */
using System;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class PendingChangeItem : IPendingChangeItem
	{
		private readonly int _id;
		private readonly string _name;
		private readonly string _originalUri;
		private readonly int _originalCRC;
		private readonly Guid _guid;
		private readonly DateTime _editTimestamp;
		private readonly PendingChangeState _state;

		public PendingChangeItem(
			IProjectFile pProjectFile,
			PendingChangeState pPendingChangeState,
			int pOriginalCRC,
			string pOriginalURI)
		{
			_id = pProjectFile.ID;
			_name = pProjectFile.Name;
			_originalUri = pOriginalURI;
			_originalCRC = pOriginalCRC;
			_guid = pProjectFile.GUID;
			// A new item stamps the edit time in UTC at construction; the metadata constructors
			// keep the stored timestamp instead.
			_editTimestamp = DateTime.UtcNow;
			_state = pPendingChangeState;
		}

		public PendingChangeItem(PendingChangeItemMetadata pMetadata)
		{
			_id = pMetadata.ID;
			_name = pMetadata.Name;
			_originalUri = pMetadata.OriginalURI;
			_originalCRC = pMetadata.OriginalCRC;
			_guid = pMetadata.Guid;
			_editTimestamp = pMetadata.EditTimestamp;
			_state = pMetadata.State;
		}

		/// <summary>
		/// Everything but the URI comes from the metadata, letting a restored change point at
		/// another location.
		/// </summary>
		public PendingChangeItem(PendingChangeItemMetadata pMetadata, string pOriginalURI)
		{
			_id = pMetadata.ID;
			_name = pMetadata.Name;
			_originalUri = pOriginalURI;
			_originalCRC = pMetadata.OriginalCRC;
			_guid = pMetadata.Guid;
			_editTimestamp = pMetadata.EditTimestamp;
			_state = pMetadata.State;
		}

		public PendingChangeItemMetadata ToMetadata()
		{
			return new PendingChangeItemMetadata
			{
				EditTimestamp = _editTimestamp,
				Guid = _guid,
				ID = ID,
				Name = Name,
				OriginalCRC = OriginalCRC,
				OriginalURI = _originalUri,
				State = _state
			};
		}

		public int ID
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string OriginalURI
		{
			get { return _originalUri; }
		}

		public int OriginalCRC
		{
			get { return _originalCRC; }
		}

		public Guid Guid
		{
			get { return _guid; }
		}

		public DateTime EditTimestamp
		{
			get { return _editTimestamp; }
		}

		public PendingChangeState State
		{
			get { return _state; }
		}
	}
}
