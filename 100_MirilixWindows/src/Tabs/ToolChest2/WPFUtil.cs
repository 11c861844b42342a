using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// Looks up the tool set's brushes, fonts and menus among the application's resources; a key
    /// that is missing, or names a resource of another type, gives null.
    /// </summary>
    public static class WPFUtil
    {
        public static Brush GetBrushFromResource(string key)
        {
            return FindResource(key) as Brush;
        }

        public static FontFamily GetFontFamilyResource(string key)
        {
            return FindResource(key) as FontFamily;
        }

        public static ContextMenu GetContextMenuFromResource(string key)
        {
            return FindResource(key) as ContextMenu;
        }

        private static object FindResource(string key)
        {
            return Application.Current?.TryFindResource(key);
        }
    }
}
