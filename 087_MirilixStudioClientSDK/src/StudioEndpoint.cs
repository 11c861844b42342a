// A server endpoint value.
namespace Mirilix.Studio.Client.SDK
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using Newtonsoft.Json;

	/// <summary>
	/// A Studio server endpoint. Callers build it from the server address as the settings and discovery keep
	/// it (a bare host, "cloud.example", or with its scheme), read the host from <see cref="Value"/>, append ids
	/// to its string form ("https://cloud.example/" + id) and key the S3 region and caches by
	/// <see cref="WithoutHttpPrefix"/> ("cloud.example"). Server addresses are https (DiscoveryHostnameProvider).
	/// </summary>
	[DataContract]
	[DebuggerDisplay("StudioEndpoint: {" + nameof(StudioEndpoint.Value) + "}")]
	public class StudioEndpoint : IEquatable<StudioEndpoint>
	{
		[DataMember] private readonly Uri value;

		[JsonConstructor]
		public StudioEndpoint()
		{
		}

		public StudioEndpoint(string pEndpoint)
		{
			if (pEndpoint == null)
			{
				throw new ArgumentNullException(nameof(pEndpoint));
			}

			var address = pEndpoint.Contains("://") ? pEndpoint : "https://" + pEndpoint;
			// the callers append ids to the string form, so it ends with '/'
			this.value = new Uri(address.EndsWith("/", StringComparison.Ordinal) ? address : address + "/");
		}

		[IgnoreDataMember]
		public Uri Value => this.value;

		/// <summary>The address without its scheme and trailing '/', as the settings keep it: "cloud.example".</summary>
		[IgnoreDataMember]
		public string WithoutHttpPrefix => (this.value.Authority + this.value.AbsolutePath).TrimEnd('/');

		// Uri equality: scheme and host compare without case, the path with it
		public bool Equals(StudioEndpoint other) => other != null && this.value.Equals(other.value);

		public override bool Equals(object obj) => this.Equals(obj as StudioEndpoint);

		public override int GetHashCode() => this.value.GetHashCode();

		public override string ToString() => this.value.ToString();
	}
}
