namespace Mirilix.Studio.Client.SDK.Sessions
{
	public enum OpenStatusEnum
	{
		FailedPassword,
		Opening,
		Open,
		Closed,
		FileNotFound,
		FullForSession,
		// a Studio drawing sheet's document that was open already, and one that the engine could not open
		AlreadyOpen,
		Failed
	}
}
