// Written for the build: a Color.ToWPF() extension stands nowhere in the tree. Its callers (the theme converters,
// ItemsControlBehaviors, 100's tool chest) turn a theme's System.Drawing.Color into a System.Windows.Media.Color.
namespace Mirilix.Windows.UI.WPF
{
    public static class ColorExtensions
    {
        public static System.Windows.Media.Color ToWPF(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
