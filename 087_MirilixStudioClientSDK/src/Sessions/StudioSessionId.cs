namespace Mirilix.Studio.Client.SDK.Sessions
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using Mirilix.Core.Localization;
	using Newtonsoft.Json;

	/// <summary>
	/// A Studio session's public id on one server (the callers pass it cleansed, "123-456-789").
	/// </summary>
	[DataContract]
	[DebuggerDisplay("StudioSessionId: {" + nameof(StudioSessionId.Value) + "}")]
	public class StudioSessionId : IEquatable<StudioSessionId>
	{
		[DataMember] private readonly StudioEndpoint endpoint;
		[DataMember] private readonly string value;

		[JsonConstructor]
		public StudioSessionId()
		{
		}

		public StudioSessionId(StudioEndpoint pEndpoint, string pSessionId)
		{
			if (pSessionId == null)
			{
				throw new ArgumentNullException(nameof(pSessionId));
			}

			if (pSessionId == string.Empty)
			{
				throw new ArgumentException("Cannot be empty string.", nameof(pSessionId));
			}

			this.endpoint = pEndpoint ?? throw new ArgumentNullException(nameof(pEndpoint));
			this.value = pSessionId;
		}

		[IgnoreDataMember]
		public StudioEndpoint Endpoint => this.endpoint;

		[IgnoreDataMember]
		public string Value => this.value;

		// as StudioProjectId: the same endpoint, the id without case
		public bool Equals(StudioSessionId other) =>
			other != null && this.Endpoint.Equals(other.Endpoint) && this.Value.Equals(other.Value, StringComparison.OrdinalIgnoreCase);

		public override bool Equals(object obj) => this.Equals(obj as StudioSessionId);

		public override int GetHashCode() => this.Endpoint.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.Value);

		/// <summary>
		/// The URL that joins the session: the server's host, the sessions path and the id, in the
		/// Studio hyperlink form that project join URLs use.
		/// </summary>
		public string GetJoinUrl()
		{
			var serverAddress = this.endpoint.ToString();
			serverAddress = serverAddress.Substring(serverAddress.IndexOf(":", StringComparison.Ordinal))
				.Trim(':', '/');
			return string.Format(CoreLoc.Regional.URLStudioHyperlinkFormat, serverAddress, CoreLoc.Const.StrSessionsLower, this.value);
		}
	}
}
