namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Delegate created to notify other classes of changes
	/// </summary>
	public delegate void ReusePropertiesHandler(bool pValue);
}
