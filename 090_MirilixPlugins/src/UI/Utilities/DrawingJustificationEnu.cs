/*
 * Lists the horizontal alignments, left, right or center, for drawn content.
 */
namespace Mirilix.Plugins.UI.Utilities
{
    public enum DrawingJustificationEnu
    {
        Left,
        Right,
        Center
    }
}
