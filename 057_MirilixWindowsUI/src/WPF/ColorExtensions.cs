// Color.ToWPF(): turns a theme's System.Drawing.Color into a System.Windows.Media.Color (for the theme
// converters, ItemsControlBehaviors and 100's tool chest); ToGDI() the way back (the WinForms colour pickers).
namespace Mirilix.Windows.UI.WPF
{
    public static class ColorExtensions
    {
        public static System.Windows.Media.Color ToWPF(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Drawing.Color ToGDI(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
