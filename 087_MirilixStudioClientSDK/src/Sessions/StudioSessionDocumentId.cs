namespace Mirilix.Studio.Client.SDK.Sessions
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// A document of a session: its number on the server (-1 while it has none) and its file name. A document
	/// not yet uploaded is marked with its upload guid (<see cref="SetPending"/>); keys of two pending documents
	/// with the same placeholder number differ by that guid.
	/// </summary>
	public class StudioSessionDocumentId : Id, IEquatable<StudioSessionDocumentId>, IComparable<StudioSessionDocumentId>
	{
		public StudioSessionDocumentId([JsonProperty("sessionId")] StudioSessionId pSessionId, [JsonProperty("value")] int pDocumentId, [JsonProperty("name")] string pName)
		{
			this.sessionId = pSessionId ?? throw new ArgumentNullException(nameof(pSessionId));
			this.value = pDocumentId;
			this.name = pName;
		}

		public StudioSessionId sessionId { get; }

		public int value { get; private set; }

		public string name { get; }

		[JsonProperty]
		public Guid PendingUploadGuid { get; private set; }

		public bool IsPending => this.PendingUploadGuid != Guid.Empty;

		public void SetPending(Guid pGuid) => this.PendingUploadGuid = pGuid;

		/// <summary>The upload is done: the key takes the server's number in place and is no longer pending.</summary>
		public void SetNonPending(int pDocumentId)
		{
			this.value = pDocumentId;
			this.PendingUploadGuid = Guid.Empty;
		}

		public bool Equals(StudioSessionDocumentId other) =>
			other != null && this.sessionId.Equals(other.sessionId) && this.value == other.value && this.PendingUploadGuid == other.PendingUploadGuid;

		public override bool Equals(object obj) => this.Equals(obj as StudioSessionDocumentId);

		/// <summary>Documents sort by their number on the server, those without one (-1) first; equal numbers by name.</summary>
		public int CompareTo(StudioSessionDocumentId other)
		{
			if (other == null) return 1;
			var byValue = this.value.CompareTo(other.value);
			return byValue != 0 ? byValue : string.CompareOrdinal(this.name, other.name);
		}

		// the upload guid is set on keys already stored, so it stays out of the hash
		public override int GetHashCode() => this.sessionId.GetHashCode() ^ this.value;
	}
}
