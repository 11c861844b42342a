/*
 * Lists the icons an alert can show, with None meaning no icon.
 */
namespace Mirilix.Plugins.UI
{
    public enum AlertIcons
    {
        Information,
        Warning,
        Error,
        Question,
        None
    }
}
