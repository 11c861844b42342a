namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
    /// <summary>
    /// The model a controller works on.
    /// </summary>
    public interface IModel
    {
    }
}
