/*
 * Holds one saved server connection: URL, user name, email, password and requested authentication
 * mode, all marked for data-contract serialization.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client
{
	[DataContract]
	public class ServerConfig : System.IEquatable<ServerConfig>
	{
		[DataMember]
		public string ServerURL;

		[DataMember]
		public string ServerUserName;

		[DataMember]
		public string ServerEmail;

		[DataMember]
		public string ServerPassword;

		[DataMember]
		public RequestedAuthenticationMode RequestedAuthMode;

		[IgnoreDataMember]
		public bool HasPassword
		{
			get
			{
				return !string.IsNullOrEmpty(ServerPassword);
			}
		}

		/// <summary>
		/// Only the URL counts, compared ignoring case; two null URLs are equal.
		/// </summary>
		public bool Equals(ServerConfig other)
		{
            return other != null && string.Equals(ServerURL, other.ServerURL, System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
