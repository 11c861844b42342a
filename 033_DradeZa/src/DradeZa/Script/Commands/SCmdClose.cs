/*
 * Implements the Close script command. Run reads up to two string parameters, optionally saves the
 * active document through the script engine in one of three save modes, and then asks the engine
 * to close it. GetHelp builds the help entry that describes those parameters with examples, and
 * CmdType reports the flags held in CMD_TYPE. Bad text or an out-of-range mode makes Run throw an
 * exception; it never returns false.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace DradeZa.Script.Commands
{
    class SCmdClose : ASCmd
    {
        public const string NAME = "Close";
        public const string NAME_LOWER = "close";
        /// <summary>
        /// CMD_TYPE combines two enum flags with a bitwise OR, so the command reports both the
        /// Normal and WatchedFolder types at once. CmdType and the help entry both use this same
        /// value.
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal |
                                                   ScriptCmdTypeEnum.WatchedFolder;
        /// <summary>
        /// Gets the script cmd type.
        /// </summary>
        /// <value>The type of the CMD.</value>
        public override ScriptCmdTypeEnum CmdType
        {
            get { return SCmdClose.CMD_TYPE; }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelp = new HelpSCmd(SCmdClose.NAME, SCmdClose.CMD_TYPE, 
                @"Closes the active document removing it from the top of the stack.");

            // The default strings given here, "false" and "1", match what Run uses when the
            // parameters are omitted: no save, and Publish mode.
            oHelp.AddParam("pSave", SCmdParamType.Bool, true, "false", "Boolean value specifying whether to save the document before closing");
            oHelp.AddParam("pSaveMode", SCmdParamType.NumberInt, true, "1", @"Save Mode as Follows:

  0 = Incremental Updates
  1 = Publish
  2 = Publish Compressed");

            oHelp.AddExample(SCmdExampleType.Script, "Close()");
            oHelp.AddExample(SCmdExampleType.Script, "Close(true)");
            oHelp.AddExample(SCmdExampleType.Script, "Close(true, 2)");
      
            return oHelp;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="SCmdClose"/> class.
		/// </summary>
		/// <param name="pScriptEngine">The script engine.</param>
		/// <param name="pCmd">The command.</param>
		/// <param name="pParms">The parameters.</param>
        public SCmdClose(ScriptEngine pScriptEngine, String pCmd, 
            List<string> pParms) : base( pScriptEngine, pCmd, pParms) 
        {
        }

		/// <summary>
		/// When overridden in a derived class, executes the command.
		/// </summary>
		/// <returns>
		/// true if the script execution should continue with the next command, false if the script execution should be terminated.
		/// </returns>
        public override bool Run()
        {
            ReportRun();

            // With zero parameters the document is closed without saving. Publish is only the mode
            // used if a save is requested without a second parameter.
            bool bSave = false;
            Document.SaveTypeEnum eSaveType = Document.SaveTypeEnum.Publish;
            int iType;

            switch( m_oParameters.Count )
            {
                case 0:
                {
                    break;
                }
                case 1:
                {
                    // Boolean.Parse accepts only "true" or "false" in any letter case, and throws
                    // a FormatException for other text such as "1" or "yes".
                    bSave = Boolean.Parse(m_oParameters[0]);
                    break;
                }
                case 2:
                {
                    bSave = Boolean.Parse(m_oParameters[0]);
                    // The save mode is parsed only when saving, so Close(false, 9) closes without
                    // error while Close(true, 9) throws.
                    if( bSave )
                    {
                        // Int32.Parse throws a FormatException on non-numeric text before the
                        // range check below is reached.
                        iType = Int32.Parse( m_oParameters[1] );
                        switch( iType )
                        {
                            case 0:
                            {
                                eSaveType = Document.SaveTypeEnum.IncrimentalUpdate;
                                break;
                            }
                            case 1:
                            {
                                eSaveType = Document.SaveTypeEnum.Publish;
                                break;
                            }
                            case 2:
                            {
                                eSaveType = Document.SaveTypeEnum.PublishCompressed;
                                break;
                            }
                            default:
                            {
                                throw new Exception("Invalid Save Mode");
                            }
                        }
                    }
                    break;
                }
                default:
                {
                    // Three or more parameters are rejected here, before anything is saved or
                    // closed.
                    throw new Exception("Invalid Close Parameters");
                }
            }

            // Save first if requested
            if( bSave )
            {
                // Save runs before Close so that it acts on the document while that document is
                // still the active one.
                m_oScriptEngine.Save( eSaveType );
            }

            // Close the document
            m_oScriptEngine.Close();

            // Always returns true, so the script goes on to the next command; any failure above
            // leaves Run through an exception instead.
            return true;
        }
    }
}
