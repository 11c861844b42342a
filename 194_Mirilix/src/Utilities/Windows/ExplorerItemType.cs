// The explorer item types that Interop.Shell32.cs names (239_MirilixWindows has the same internal enum
// for its own use).
namespace Mirilix.Utilities.Windows
{
    // One of these is returned for each TreeView double-click
    internal enum ExplorerItemType { FILE, FOLDER, SPECIAL };
}
