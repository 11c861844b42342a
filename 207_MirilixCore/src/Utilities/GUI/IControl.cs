namespace Mirilix.Core.Utilities.GUI
{
    /// <summary>
    /// Marks an object that stands for a control (a parent for help windows).
    /// Written here because the tree declares it nowhere; its users (IUIMsgBox, IUIDialog)
    /// only pass it around and cast it to Control.
    /// </summary>
    public interface IControl
    {
    }
}
