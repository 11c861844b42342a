namespace Mirilix.Studio.Client.SDK.Sessions
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// A markup of a session document: its id on the server (-1 while it has none). One not yet uploaded is marked with its upload guid (<see cref="SetPending"/>); keys of two
	/// pending ones with the same placeholder id differ by that guid.
	/// </summary>
	public class SessionMarkupId : LongId, IEquatable<SessionMarkupId>
	{
		public SessionMarkupId([JsonProperty("document")] StudioSessionDocumentId pDocument, [JsonProperty("value")] long pMarkupId)
		{
			this.document = pDocument ?? throw new ArgumentNullException(nameof(pDocument));
			this.value = pMarkupId;
		}

		public StudioSessionDocumentId document { get; }

		public long value { get; private set; }

		public Guid PendingUploadGuid { get; set; }

		public bool IsPending => this.PendingUploadGuid != Guid.Empty;

		public void SetPending(Guid pGuid) => this.PendingUploadGuid = pGuid;

		/// <summary>The markup got its server id: the key takes it in place and is no longer pending.</summary>
		public void SetNonPending(long pMarkupId)
		{
			this.value = pMarkupId;
			this.PendingUploadGuid = Guid.Empty;
		}

		/// <summary>The CRC of the blob the last download attempt brought.</summary>
		public string PreviousTryCRC { get; set; }

		/// <summary>How many download attempts in a row brought that same wrong blob.</summary>
		public int RetryCount { get; set; }

		public bool Equals(SessionMarkupId other) =>
			other != null && this.document.Equals(other.document) && this.value == other.value && this.PendingUploadGuid == other.PendingUploadGuid;

		public override bool Equals(object obj) => this.Equals(obj as SessionMarkupId);

		// the upload guid is set on keys already stored, so it stays out of the hash
		public override int GetHashCode() => this.document.GetHashCode() ^ this.value.GetHashCode();
	}
}
