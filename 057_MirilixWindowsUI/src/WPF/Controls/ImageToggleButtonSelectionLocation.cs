/*
 * Three positions, left, right or bottom, for a selection indicator.
 */
namespace Mirilix.Windows.UI.WPF.Controls
{
    public enum ImageToggleButtonSelectionLocation
    {
        Left,
        Right,
        Bottom
    }
}
