/*
 * Stores the text of a JavaScript file as a named document-level script in the active document.
 * Run validates the two parameters and reads the file. It then checks the catalog's current script
 * table: an existing script with the same name has its code replaced, otherwise a new script is
 * inserted.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using System.IO;
using DradeZa.Actions;

namespace DradeZa.Script.Commands
{
    class SCmdEmbedJavaScript : ASCmd
    {
        public const string NAME = "EmbedJavaScript";
        public const string NAME_LOWER = "embedjavascript";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Embeds the sepecified JavaScript file as a document level script in the active document.");
            l_oHelpCmd.AddParam("pName", SCmdParamType.String, false, "PrintCode", "Name of JavaScript Code");
            l_oHelpCmd.AddParam("pFile", SCmdParamType.String, false, "File.js", "JavaScript file to embed");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "EmbedJavaScript(“File.js”)");
            return l_oHelpCmd;
        }

        public SCmdEmbedJavaScript(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // Exactly two parameters are required, read as script name first and file path second.
            if (m_oParameters.Count != 2)
                throw new Exception("Invalid EmbedJavaScript Parameters");

            string l_sName = m_oParameters[0];
            string l_sFile = m_oParameters[1];

            // A missing file throws, while a document without edit rights only makes the command
            // return false.
            if (!File.Exists(l_sFile))
                throw new Exception("JavaScript File Not Found");

            Document l_oDoc = m_oScriptEngine.ActiveDocument;

            if (!l_oDoc.DocSecurityFlags.CanEdit)
                return false;

            using (FileStream l_oFS = new FileStream(l_sFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                StreamReader l_oReader = new StreamReader(l_oFS);
                string l_sText = l_oReader.ReadToEnd();

                Dictionary<string, ActionJavaScript> l_oExistingCode = 
                    l_oDoc.DocCatalog.GetDocumentJavaScriptCode();

                // Existing names are edited in place, so running the command twice with one name
                // leaves a single script holding the latest text. A null table falls through to
                // insertion.
                if (l_oExistingCode != null && l_oExistingCode.ContainsKey(l_sName))
                {
                    l_oDoc.DocCatalog.EditJavaScript(l_sName, l_sText);
                }
                else
                {
                    l_oDoc.DocCatalog.InsertJavaScript(l_sName, l_sText);
                }


            }
            return true;
        }
    }
}
