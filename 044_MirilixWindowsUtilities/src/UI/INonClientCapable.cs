namespace Mirilix.Windows.Utilities.UI
{
	/// <summary>
	/// Hit testing asks this at raw coordinates to decide whether a point counts as non-client.
	/// </summary>
	public interface INonClientCapable
	{
        /// <summary>
        /// Specifies whether a point is non-client or not
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
		bool IsNonClient( int x, int y );
	}
}
