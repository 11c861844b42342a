namespace Mirilix.Studio.Client.SDK.Sessions
{
	using System;

	/// <summary>
	/// A resource (an image, a file) of a session markup: the markup, the resource's id on the server and its name.
	/// A pending one is known by its markup's upload guid (SessionPathsProvider names its blob by it).
	/// </summary>
	public class SessionMarkupResourceId : IEquatable<SessionMarkupResourceId>
	{
		public SessionMarkupResourceId(SessionMarkupId pMarkup, long pResourceId, string pName)
		{
			this.markup = pMarkup ?? throw new ArgumentNullException(nameof(pMarkup));
			this.value = pResourceId;
			this.name = pName;
		}

		public SessionMarkupId markup { get; }

		public long value { get; }

		public string name { get; }

		public bool Equals(SessionMarkupResourceId other) =>
			other != null && this.markup.Equals(other.markup) && this.value == other.value;

		public override bool Equals(object obj) => this.Equals(obj as SessionMarkupResourceId);

		public override int GetHashCode() => this.markup.GetHashCode() ^ this.value.GetHashCode();
	}
}
