namespace Mirilix.Core.Utilities.GUI
{
    /// <summary>
    /// Marks an object that stands for a control (a parent for help windows). Its users
    /// (IUIMsgBox, IUIDialog) only pass it around and cast it to Control.
    /// </summary>
    public interface IControl
    {
    }
}
