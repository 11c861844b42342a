/*
 * Lets a control report whether the point x, y lies in its non-client area.
 */
namespace Mirilix.Utilities.GUI
{
	public interface INonClientCapable
	{
		bool IsNonClient(int x, int y);
	}
}
