namespace Mirilix.Windows.Tools;

/// <summary>
/// Base of the program's toolbar manager, which builds the toolbars from the registered features.
/// </summary>
public abstract class MenuAndToolbarManager
{
}
