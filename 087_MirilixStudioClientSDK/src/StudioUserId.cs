namespace Mirilix.Studio.Client.SDK
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using Newtonsoft.Json;

	/// <summary>
	/// A signed-in Studio user on one server: the endpoint and the user's email (the callers compare
	/// <see cref="Value"/> with lock owners' and project owners' emails and name cache folders by it).
	/// </summary>
	[DataContract]
	[DebuggerDisplay("StudioUserId: {" + nameof(StudioUserId.Value) + "}")]
	public class StudioUserId : IEquatable<StudioUserId>
	{
		[DataMember] private readonly StudioEndpoint endpoint;
		[DataMember] private readonly string value;

		[JsonConstructor]
		public StudioUserId()
		{
		}

		public StudioUserId(StudioEndpoint pEndpoint, string pEmail)
		{
			if (pEmail == null)
			{
				throw new ArgumentNullException(nameof(pEmail));
			}

			if (pEmail == string.Empty)
			{
				throw new ArgumentException("Cannot be empty string.", nameof(pEmail));
			}

			this.endpoint = pEndpoint ?? throw new ArgumentNullException(nameof(pEndpoint));
			this.value = pEmail;
		}

		[IgnoreDataMember]
		public StudioEndpoint Endpoint => this.endpoint;

		[IgnoreDataMember]
		public string Value => this.value;

		// as StudioProjectId: the same endpoint, the email without case
		public bool Equals(StudioUserId other) =>
			other != null && this.Endpoint.Equals(other.Endpoint) && this.Value.Equals(other.Value, StringComparison.OrdinalIgnoreCase);

		public override bool Equals(object obj) => this.Equals(obj as StudioUserId);

		public override int GetHashCode() => this.Endpoint.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.Value);

		public override string ToString() => $"{this.endpoint?.ToString()}{this.value}";
	}
}
