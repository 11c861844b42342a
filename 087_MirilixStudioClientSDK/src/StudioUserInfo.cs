namespace Mirilix.Studio.Client.SDK
{
	using System.Runtime.Serialization;
	using Newtonsoft.Json;

	/// <summary>
	/// The signed-in user's account on one server: the user id (endpoint and email), the server's
	/// number for the user in sessions and the name the user joins sessions under by default.
	/// </summary>
	[DataContract]
	public class StudioUserInfo
	{
		[DataMember] private readonly StudioUserId id;
		[DataMember] private readonly int sessionUserID;
		[DataMember] private readonly string defaultSessionAttendeeName;

		[JsonConstructor]
		public StudioUserInfo()
		{
		}

		public StudioUserInfo(StudioUserId pId, int pSessionUserID, string pDefaultSessionAttendeeName)
		{
			this.id = pId;
			this.sessionUserID = pSessionUserID;
			this.defaultSessionAttendeeName = pDefaultSessionAttendeeName;
		}

		[IgnoreDataMember]
		public StudioUserId Id => this.id;

		[IgnoreDataMember]
		public int SessionUserID => this.sessionUserID;

		[IgnoreDataMember]
		public string DefaultSessionAttendeeName => this.defaultSessionAttendeeName;
	}
}
