namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Notification to all other classes that the grid snap has changed
	/// </summary>
	public delegate void SnapToContentHandler(bool pValue);
}
