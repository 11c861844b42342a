namespace Mirilix.Windows.Tabs.Studio.Views
{
    /// <summary>
    /// A view of the tabs, whatever controller drives it.
    /// </summary>
    public interface IView
    {
    }
}
