/*
 * Exposes the menu strip and a keyed EmplaceMenu whose menu argument defaults to null.
 */
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Menu
{
    public interface IMenuManager
    {
        NorraReltripMenuItem EmplaceMenu(string key, NorraReltripMenuItem menu = null);
        BBMenuStrip MenuStrip { get; }
    }
}
