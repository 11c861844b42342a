/*
 * Lists the two selectable themes; DarkTheme is 0, the default value.
 */
namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public enum AvailableThemesEnum
    {
        DarkTheme,
        LightTheme,
    }
}
