/*
 * Lists three kinds of script documentation: watched-folder, full and Revu.
 */
namespace Mirilix.Script
{
    public enum ScriptDocumentationType
    {
        WatchedFolder,
        Full,
        Revu
    }
}
