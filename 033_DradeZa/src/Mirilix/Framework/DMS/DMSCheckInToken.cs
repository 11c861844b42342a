namespace Mirilix.Framework.DMS
{
	/// <summary>
	/// A container used to pass check in information from the UI thread to the
	/// Redline Worker Thread
	/// </summary>
	public class DMSCheckInToken
	{
		public string Comment { get; private set; }
		public CheckInMode CheckInMode { get; private set; }

		/// <summary>
		/// Both values are fixed at construction and cannot change while the token is handed
		/// between threads.
		/// </summary>
		public DMSCheckInToken( string pComment, CheckInMode pMode )
		{
			this.Comment = pComment;
			this.CheckInMode = pMode;
		}
	}
}
