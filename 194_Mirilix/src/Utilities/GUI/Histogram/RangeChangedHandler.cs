/*
 * Callback carrying the new range as left and right integer indexes.
 */
namespace Mirilix.Utilities.GUI.Histogram
{
	public delegate void RangeChangedHandler(int leftIndex, int rightIndex);
}
