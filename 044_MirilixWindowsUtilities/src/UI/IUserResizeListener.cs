namespace Mirilix.Windows.Utilities.UI
{
	/// <summary>
	/// Receives notifications when the user begins and ends a resize.
	/// </summary>
	public interface IUserResizeListener
	{
		/// <summary>
		/// These calls are expected in pairs, begin before end, around one user resize.
		/// </summary>
		void OnBeginUserResize();
		void OnEndUserResize();
	}
}
