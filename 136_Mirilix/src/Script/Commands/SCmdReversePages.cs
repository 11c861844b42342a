using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;


namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Script command SCmdReversePages
    /// </summary>
    internal class SCmdReversePages : ASCmd
    {
        //------ generic members ----------------------------------------------------------
    
        /// <summary>Name used from script editor</summary>
        public const String NAME = "ReversePages";

        /// <summary>lower case name to test when executing script. name should be unique in script context</summary>
        public const String NAME_LOWER = "reversepages";
            
        /// <summary>flags for this script command type</summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>Help constructor.</summary>
        internal static HelpSCmd HELP()
        {
            HelpSCmd oSCmdHelp = new HelpSCmd( NAME, ScriptCmdTypeEnum.All, "Reverses all pages in the document." );
            return oSCmdHelp;
        }

        /// <summary>Constructor.</summary>
        public SCmdReversePages(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        /// <summary>CmdType accessor. Value of ScriptCmdTypeEnum.All.</summary>
        public override ScriptCmdTypeEnum CmdType        { get { return ScriptCmdTypeEnum.All; } }


        /// <summary>Run the command.</summary>
        public override Boolean Run()
        {
            ReportRun();

            // The command takes no parameters, and any argument throws.
            if (m_oParameters.Count > 0)
                throw new Exception("Invalid ReversePages Parameters");

            DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

            // The page count is read once. Moving pages does not change how many there are.
            Int32 oCt = oDoc.DocCatalog.Pages.Count;

            // The loop runs Count - 1 times, so a document with zero or one page is left as it is.
            // Each pass moves the page at the last index, Count - 1.
            for( Int32 oPage = 0; oPage < (oCt - 1); oPage++)
                oDoc.DocCatalog.Pages.Move(oPage-1, new List<Int32>() { oCt - 1 }, true);


            return true;
        }

    }
}
