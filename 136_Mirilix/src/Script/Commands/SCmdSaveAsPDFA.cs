/*
 * Runs the SaveAsPDFA script command, which saves the active document as PDF/A-1b through
 * ScriptEngine.SaveDocAsPdfa. An optional single argument picks the target: none or empty uses the
 * engine's default name, an existing directory gets the active document's file name added to it,
 * and anything else is passed through as a file path.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.NORTEVEX;
using System.IO;
using Mirilix.Core.PDF;
using DradeZa.Util;

namespace Mirilix.Script.Commands {
	internal class SCmdSaveAsPDFA : ASCmd {
      
		//------ generic members ----------------------------------------------------------
	    
        /// <summary>Name used from script editor</summary>
        public const String NAME = "SaveAsPDFA";

        /// <summary>lower case name to test when executing script. name should be unique in script context</summary>
        public const String NAME_LOWER = "saveaspdfa";

        /// <summary>flags for this script command type</summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

        /// <summary>Help constructor.</summary>
        internal static HelpSCmd HELP()
        {
            // The same Normal and WatchedFolder flags appear in CMD_TYPE and CmdType, so the help
            // entry and the command's type agree.
            HelpSCmd oSCmdHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder, "Converts the current PDF document into a PDF/A-1b document.");

			oSCmdHelp.AddParam("pFileName", SCmdParamType.String, true, "Full path or file name to the PDF/A-1b document being saved.");

            oSCmdHelp.AddExample( SCmdExampleType.Script, "SaveAsPDFA()" );
            oSCmdHelp.AddExample( SCmdExampleType.Script, "SaveAsPDFA(“C:\\pdfa\\output.pdf”)" );
            return oSCmdHelp;
        }

        /// <summary>Constructor.</summary>
        public SCmdSaveAsPDFA(ScriptEngine pScriptEngine, String pCmd , List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        /// <summary>CmdType accessor. Value of ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder.</summary>
        public override ScriptCmdTypeEnum CmdType        { get { return ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder; } }

        /// <summary>Run the command.</summary>
        public override Boolean Run()
        {
            ReportRun();

		    switch (m_oParameters.Count)
            {
                // With no argument, the engine's parameterless overload chooses the output name.
                case 0 :  // no file, use default pdf/a1 name
                    return m_oScriptEngine.SaveDocAsPdfa(); ;

                case 1:   // file supplied
                    String oFilePath = m_oParameters[0];

                    // An empty string argument is treated the same as no argument.
                    if (String.IsNullOrEmpty(oFilePath))
                        return m_oScriptEngine.SaveDocAsPdfa();

                    // When the argument names an existing directory, the output keeps the active
                    // document's file name. For example, "C:\pdfa" with an active document
                    // "D:\in\report.pdf" gives "C:\pdfa\report.pdf".
                    if (System.IO.Directory.Exists(oFilePath))
                    {
                        // directory is specified
                        oFilePath = System.IO.Path.Combine(oFilePath, System.IO.Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName));

                        return m_oScriptEngine.SaveDocAsPdfa(oFilePath);
                    }
                    else
                    {
                        // Any other value, including a relative path or a directory that does not
                        // exist yet, is passed to the engine unchanged as the file name.
                        return m_oScriptEngine.SaveDocAsPdfa(oFilePath);
                    }

                default:
                    // Two or more arguments are rejected with an exception.
                    throw new Exception("Invalid Close Parameters");
            }
        }
    }
}
