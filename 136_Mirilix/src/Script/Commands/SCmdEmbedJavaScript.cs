/*
 * Stores the text of a JavaScript file as a named document-level script in the active document. It
 * replaces the code of an existing script with the same name or adds a new one. Two parameters are
 * required, the script name first and the file path second, and the file must exist before the
 * document is consulted.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;

namespace Mirilix.Script.Commands
{
    class SCmdEmbedJavaScript : ASCmd
    {
        public const string NAME = "EmbedJavaScript";
        public const string NAME_LOWER = "embedjavascript";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Embeds the sepecified JavaScript file as a document level script in the active document.");

            help.AddParam("pName", SCmdParamType.String, false, "PrintCode", "Name of JavaScript Code");
            help.AddParam("pFile", SCmdParamType.String, false, "File.js", "JavaScript file to embed");
            help.AddExample(SCmdExampleType.Script, "EmbedJavaScript(“File.js”)");

            return (help);
        }

        public SCmdEmbedJavaScript(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            if (m_oParameters.Count != 2)
            {
                throw (new Exception("Invalid EmbedJavaScript Parameters"));
            }

            String oName = m_oParameters[0];
            String oFile = m_oParameters[1];

            // The file check comes before the permission check, so a missing file throws even on a
            // document that cannot be edited.
            if (File.Exists(oFile) == false)
            {
                throw (new Exception("JavaScript File Not Found"));
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            // Without edit rights the command returns false instead of throwing, unlike the
            // comment and form-field checks in the other commands.
            if (oDoc.DocSecurityFlags.CanEdit == false)
            {
                return (false);
            }

            using (FileStream oFileStream = new FileStream(oFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // A StreamReader created without an explicit encoding reads UTF-8 and switches to
                // another encoding if the file starts with a byte-order mark.
                StreamReader oReader = new StreamReader(oFileStream);
                String oCode = oReader.ReadToEnd();

                Dictionary<String, ActionJavaScript> oCodes = oDoc.DocCatalog.GetDocumentJavaScriptCode();

                // A null dictionary is handled as if no scripts exist, so the name goes to
                // InsertJavaScript.
                if (oCodes != null && oCodes.ContainsKey(oName) == true)
                {
                    oDoc.DocCatalog.EditJavaScript(oName, oCode);
                }
                else
                {
                    oDoc.DocCatalog.InsertJavaScript(oName, oCode);
                }
            }
            
            return (true);
        }
    }
}
