namespace Mirilix.Windows.Utilities.UI.Histogram
{
	/// <summary>
	/// Summary of the Delegate for the RangeChanged event handler
	/// </summary>
	public delegate void RangeChangedHandler( int leftIndex,
											  int rightIndex );
}
