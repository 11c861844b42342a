using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// Indicates that the parent container can handle WM_NCACTIVATE, WM_NCLBUTTONDOWN and WM_NCLBUTTONUP.
    /// </summary>
    public interface INonClientCapable
    {
        /// <summary>
        /// Takes a point and reports whether it counts as non-client. The host uses this to decide
        /// how to treat the non-client messages.
        /// </summary>
        bool IsNonClient(int x, int y);
    }
}
