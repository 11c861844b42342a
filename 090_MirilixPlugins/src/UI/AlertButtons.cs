/*
 * Lists the button sets an alert dialog can offer to the user.
 */
namespace Mirilix.Plugins.UI
{
    public enum AlertButtons
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel
    }
}
