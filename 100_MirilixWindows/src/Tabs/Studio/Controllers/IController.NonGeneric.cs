namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    /// <summary>
    /// A controller of the tabs, whatever model it works on; views name their controller by it.
    /// </summary>
    public interface IController
    {
    }
}
