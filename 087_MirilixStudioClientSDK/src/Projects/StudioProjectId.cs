namespace Mirilix.Studio.Client.SDK.Projects
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using Mirilix.Core.Localization;
	using Mirilix.Core.Utilities.Studio;
	using Newtonsoft.Json;

	/// <summary>
	/// Representation of a Studio Project ID.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("StudioProjectId: {" + nameof(StudioProjectId.Value) + "}")]
	public class StudioProjectId : IEquatable<StudioProjectId>
	{
		/// <summary>
		/// Gets or sets the Studio server endpoint.
		/// </summary>
		/// <value>The Studio server endpoint.</value>
		[DataMember] private readonly StudioEndpoint endpoint;

		/// <summary>
		/// Gets or sets the Studio Project ID.
		/// </summary>
		/// <value>The Studio Project ID.</value>
		[DataMember] private readonly string value;

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioProjectId"/> class.
		/// </summary>
		[JsonConstructor]
		public StudioProjectId()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioProjectId"/> class.
		/// </summary>
		/// <param name="pEndpoint">The Studio server endpoint.</param>
		/// <param name="pProjectId">The Studio Project ID.</param>
		public StudioProjectId(StudioEndpoint pEndpoint, string pProjectId)
		{
			// check nulls first
			if (pProjectId == null)
			{
				// Null is rejected before empty so the two cases get different exception types:
				// ArgumentNullException for null, ArgumentException for "".
				throw new ArgumentNullException(nameof(pProjectId));
			}

			// .. then empties second
			if (pProjectId == string.Empty)
			{
				throw new ArgumentException("Cannot be empty string.", nameof(pProjectId));
			}

			// The endpoint is checked only after the project id passes, so a call where both are
			// invalid reports the project id.
			this.endpoint = pEndpoint ?? throw new ArgumentNullException(nameof(pEndpoint));
			// Value holds the cleansed id, not the raw argument. The string overload of Equals
			// runs the same cleansing on its input before comparing.
			StudioIdParser.CleansePublicId(pProjectId, out var id);
			this.value = id;
		}

		/// <summary>
		/// Gets the Studio server endpoint.
		/// </summary>
		/// <value>The Studio server endpoint.</value>
		[IgnoreDataMember]
		public StudioEndpoint Endpoint => this.endpoint;

		/// <summary>
		/// Gets the Studio Project ID.
		/// </summary>
		/// <value>The Studio Project ID.</value>
		[IgnoreDataMember]
		public string Value => this.value;

		#region Equality

		/// <summary>
		/// Returns a value indicating whether the current <see cref="StudioProjectId"/> instance matches a the target <see cref="StudioProjectId"/> instance.
		/// </summary>
		/// <param name="other">The target to retrieve the result against.</param>
		/// <returns>A value indicating whether there is a match.</returns>
		public bool Equals(StudioProjectId other)
		{
			if (other == null)
			{
				return false;
			}

			// Both instances must have Endpoint and Value set. The id part ignores case, so "AbC"
			// matches "abc" on the same endpoint.
			return this.Endpoint.Equals(other.Endpoint) &&
			       this.Value.Equals(other.Value, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Determines value equality of a project ID against this <see cref="StudioProjectId"/> instance
		/// </summary>
		/// <param name="other">The target to evaluate equality against.</param>
		/// <returns>A value indicating equality</returns>
		public bool Equals(string other)
		{
			// Compares the cleansed input with the stored value using ordinal, case-sensitive
			// equality.
			StudioIdParser.CleansePublicId(other, out var id);
			return string.Equals(this.value, id);
		}

		/// <summary>
		/// Returns a value indicating whether the current <see cref="StudioProjectId"/> instance matches a given <see cref="object"/>.
		/// </summary>
		/// <param name="obj">The object to compare to.</param>
		/// <returns>A value indicating whether there is a match.</returns>
		public override bool Equals(object obj)
		{
		    var other = obj as StudioProjectId;

		    if (other != null)
				return this.Equals(other);

			return false;
		}

		/// <summary>
		/// Gets a hash code for the current <see cref="StudioProjectId"/> instance.
		/// </summary>
		/// <returns>The hash code for this <see cref="StudioProjectId"/> instance.</returns>
		public override int GetHashCode() => this.Endpoint.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.Value);

		#endregion

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="string" /> that represents this instance.</returns>
		public override string ToString() => $"{this.endpoint?.ToString()}{this.value}/";

		/// <summary>
		/// Gets the URL to join the Studio Project
		/// </summary>
		/// <returns>The URL used to join the Studio Project</returns>
		public string GetJoinUrl()
		{
			var serverAddress = this.endpoint.ToString();
			serverAddress = serverAddress.Substring(serverAddress.IndexOf(":", StringComparison.Ordinal))
				.Trim(':', '/');
			// The format gets the host, the lowercase projects constant and the id as arguments 0,
			// 1 and 2.
			var url = string.Format(CoreLoc.Regional.URLStudioHyperlinkFormat, serverAddress, CoreLoc.Const.StrProjectsLower, this.value);
			return url;
		}
	}
}
