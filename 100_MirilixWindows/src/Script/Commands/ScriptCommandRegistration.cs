using Mirilix.Script.Commands;

namespace Mirilix.Windows.Script.Commands
{
    /// <summary>
    /// A class that contains methods to register all script commands for the Revu scripting functioanlity 
    /// </summary>
    public static class ScriptCommandRegistration
    {
        /// <summary>
        /// Execute all methods to register all script commands
        /// </summary>
        public static void RegisterScriptCommands()
        {
            SCmdMarkupCopy.Register();
            SCmdMarkupPaste.Register();
        }
    }
}
