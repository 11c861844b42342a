namespace Mirilix.Studio.Client.SDK.Projects
{
	public enum StorageLocationType
	{
		/// <summary>
		/// The EnumMember values are the wire strings, so the member names may change but these
		/// strings must not.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = "STUDIO_SERVER_DB")]
		StudioServerDB = 0,

		[System.Runtime.Serialization.EnumMember(Value = "AMAZON_S3_CLOUD")]
		AmazonS3Cloud = 1,

		/// <summary>
		/// The contents are read from the project itself, not from a stored copy.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = "PROJECT")]
		Project = 2
	}
}
