namespace Mirilix.Studio.Client.SDK
{
	/// <summary>
	/// What a wait for the host to let a restricted attendee into a session ended with.
	/// </summary>
	public class SessionAccessGrantedWaitResult
	{
		/// <summary>
		/// True when the wait ended without access being granted.
		/// </summary>
		public bool Cancelled { get; set; }
	}
}
