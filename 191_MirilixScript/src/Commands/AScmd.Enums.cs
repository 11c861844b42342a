using System;

namespace Mirilix.Script.Commands
{
    #region SCmd?PE Enums
    /// <summary>
    /// Types of commands that we can have
    /// </summary>
    [Flags]
    public enum ScriptCmdTypeEnum
    {
        /// <summary>
        /// Placeholder enum, shouldn't be used 
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Command can be used
        /// </summary>
        Normal = 0x1,

        /// <summary>
        /// /// Command can be used in the Watched Folder Script Engine Scripts
        /// </summary>
        WatchedFolder = 0x2,
        
        /// <summary>
        /// Command can be used in Interactive registry/preferences scripts
        /// </summary>
        Revu = 0x4,

        /// <summary>
        /// should only be used in interactive scripts but not independently
        /// </summary>
        Q = 0x8,
        
        // Aggregate Commands
        /// <summary>
        /// This command can be used ANYWHERE
        /// </summary>
        All = WatchedFolder | Revu | Normal,

        /// <summary>
        /// /// This command can be used ANYWHERE - including quiet
        /// </summary>
        AllWQ = WatchedFolder | Revu | Normal | Q,

        /// <summary>
        /// Command opens the program's Save As window, so it runs only where the program shows it
        /// </summary>
        SaveAs = 0x10,

        /// <summary>
        /// Commands that a script run on a document opened in the program may use: all of the
        /// above but quiet, and the Save As window
        /// </summary>
        Document = All | SaveAs
    }
    #endregion

    /// <summary>
    /// Language that a help example is written in.
    /// </summary>
    public enum SCmdExampleType
    {
        Script = 0,
        CSharp = 1
    }

    /// <summary>
    /// Declared type of a help parameter, used only for documentation.
    /// </summary>
    public enum SCmdParamType
    {
        String,
        Bool,
        NumberInt,
        NumberFloat,
        Color
    }

    /// <summary>
    /// Type of value a command returns to the script, shown in its help text.
    /// </summary>
    public enum SCmdReturnType
    {
        None,
        String,
        Bool,
        NumberInt,
        NumberFloat,
        StringList
    }
}
