/*
 * Exposes a single read-only flag telling callers whether the container is activated.
 */
namespace Mirilix.Utilities.GUI.Bar
{
	public interface IButtonTabContainer
	{
		bool IsActivated { get; }
	}
}
