namespace Mirilix.Studio.Client.SDK.Sessions
{
	public enum OpenStatusEnum
	{
		FailedPassword,
		Opening,
		Open,
		Closed,
		FileNotFound,
		FullForSession
	}
}
