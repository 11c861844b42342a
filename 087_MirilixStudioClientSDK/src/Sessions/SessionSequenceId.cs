namespace Mirilix.Studio.Client.SDK.Sessions
{
	using System;

	/// <summary>
	/// A sequence of a session document: its id on the server (-1 while it has none) and the user it belongs to. One not yet
	/// uploaded is marked with its upload guid (<see cref="SetPending"/>); keys of two pending ones with the same placeholder id
	/// differ by that guid. Once the server has given it an id, <see cref="SetNonPending"/> records that id for the guid.
	/// </summary>
	public class SessionSequenceId : Id, IEquatable<SessionSequenceId>
	{
		public SessionSequenceId(StudioSessionDocumentId pDocument, int pSequenceId, int pUserId)
		{
			this.document = pDocument ?? throw new ArgumentNullException(nameof(pDocument));
			this.value = pSequenceId;
			this.userId = pUserId;
		}

		public StudioSessionDocumentId document { get; }

		public int value { get; }

		public int userId { get; }

		public Guid PendingUploadGuid { get; private set; }

		public bool IsPending => this.PendingUploadGuid != Guid.Empty;

		public void SetPending(Guid pGuid) => this.PendingUploadGuid = pGuid;

		public void SetNonPending(int pSequenceId) =>
			SessionSequenceIdPendingResolver.Instance.SetNonPending(this.document.sessionId, this.PendingUploadGuid, new SessionSequenceId(this.document, pSequenceId, this.userId));

		public bool Equals(SessionSequenceId other) =>
			other != null && this.document.Equals(other.document) && this.value == other.value && this.userId == other.userId && this.PendingUploadGuid == other.PendingUploadGuid;

		public override bool Equals(object obj) => this.Equals(obj as SessionSequenceId);

		// the upload guid is set on keys already stored, so it stays out of the hash
		public override int GetHashCode() => this.document.GetHashCode() ^ this.value ^ this.userId;
	}
}
