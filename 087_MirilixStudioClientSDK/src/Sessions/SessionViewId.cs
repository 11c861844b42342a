namespace Mirilix.Studio.Client.SDK.Sessions
{
	using System;

	/// <summary>
	/// A 3D view of a session document: its id on the server (-1 while it has none). One not yet uploaded is marked with its upload
	/// guid (<see cref="SetPending"/>); keys of two pending ones with the same placeholder id differ by that guid.
	/// </summary>
	public class SessionViewId : Id, IEquatable<SessionViewId>
	{
		public SessionViewId(StudioSessionDocumentId pDocument, int pViewId)
		{
			this.document = pDocument ?? throw new ArgumentNullException(nameof(pDocument));
			this.value = pViewId;
		}

		public StudioSessionDocumentId document { get; }

		public int value { get; private set; }

		public Guid PendingUploadGuid { get; private set; }

		public bool IsPending => this.PendingUploadGuid != Guid.Empty;

		public void SetPending(Guid pGuid) => this.PendingUploadGuid = pGuid;

		/// <summary>The upload is done: the key takes the server's number in place and is no longer pending.</summary>
		public void SetNonPending(int pViewId)
		{
			this.value = pViewId;
			this.PendingUploadGuid = Guid.Empty;
		}

		public bool Equals(SessionViewId other) =>
			other != null && this.document.Equals(other.document) && this.value == other.value && this.PendingUploadGuid == other.PendingUploadGuid;

		public override bool Equals(object obj) => this.Equals(obj as SessionViewId);

		// the upload guid is set on keys already stored, so it stays out of the hash
		public override int GetHashCode() => this.document.GetHashCode() ^ this.value;
	}
}
