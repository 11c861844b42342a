using System;
using System.Drawing;

using Mirilix.Utilities;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.Forms;

namespace DradeZa
{
  namespace Script.Commands
  {
    #region Type Definitions
    /// <summary>
    /// The type of parameters that a command supports
    /// </summary>
    public enum SCmdParamType
    {
      /// <summary>
      /// String
      /// </summary>
      String,

      /// <summary>
      /// Bool
      /// </summary>
      Bool,

      // Number

      /// <summary>
      /// Int Number
      /// </summary>
      NumberInt,
      /// <summary>
      /// Float Number
      /// </summary>
      NumberFloat,

      /// <summary>
      /// Color
      /// </summary>
      Color
    }

    /// <summary>
    /// The type of Data returned from a SScriptCmd method 
    /// </summary>
    public enum SCmdReturnType
    {
      /// <summary>
      /// No return
      /// </summary>
      None,

      /// <summary>
      /// String return
      /// </summary>
      String,

      /// <summary>
      /// Bool return
      /// </summary>
      Bool,

      /// <summary>
      /// Number return
      /// </summary>
      NumberInt,

      /// <summary>
      /// Float return
      /// </summary>
      NumberFloat,

      /// <summary>
      /// String list return
      /// </summary>
      StringList
    }
    #endregion
    
    #region Command Type Enums
    /// <summary>
    /// Enumeration of the Script Command modes
    /// </summary>
    [Flags]
    public enum ScriptCmdTypeEnum
    {
      /// <summary>
      /// Normal
      /// </summary>
      Normal   = 0x01,

      /// <summary>
      /// Watched Folder
      /// </summary>
      WatchedFolder = 0x02,

      /// <summary>
      /// Revu
      /// </summary>
      Revu   = 0x04,

      /// <summary>
      /// All
      /// </summary>
      All    = Normal | WatchedFolder | Revu
    }

    /// <summary>
    /// Type of command script used when setting the syntax scheme
    /// </summary>
    public enum SCmdExampleType
    {
      /// <summary>
      /// Example uses the normal scripting language
      /// </summary>
      Script,

      /// <summary>
      /// Example uses the C# language
      /// </summary>
      CSharp
    }
    #endregion
  }
}
