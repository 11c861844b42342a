/*
 * Lists two page orientations; Portrait is 0, the default value.
 */
namespace Mirilix.Windows.Printing
{
    public enum PageOrientationModes
    {
        Portrait,
        Landscape,
    }
}
