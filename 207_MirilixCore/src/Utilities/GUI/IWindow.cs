namespace Mirilix.Core.Utilities.GUI
{
    /// <summary>
    /// Marks an object that stands for a window (an owner for dialogs and message boxes). Its users
    /// (IUIMsgBox, IUIDialog, WinWrapper) only pass it around and cast it to IWin32Window.
    /// </summary>
    public interface IWindow
    {
    }
}
