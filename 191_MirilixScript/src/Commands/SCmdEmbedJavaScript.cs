using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Script.Commands
{
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Embeds the sepecified JavaScript file as a document level script in the active document.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> EmbedJavaScript 
	/// <br/>
	/// <b>Return Type          :</b> void
	/// <br/>
	/// <b>Minimum Product      :</b> Mirilix PDF Revu
	/// <br/>
	/// <b>Palette              :</b> Core\Document\JavaScript
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 2.0.1
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Required Parameters: <br/></b> 
	/// <b>1                    :</b> Name of JavaScript Code
    /// \nType: String
    /// \nDefault: PrintCode
    /// <br/>
	/// <b>2                    :</b> JavaScript file to embed
    /// \nType: String
    /// \nDefault: File.js
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> EmbedJavaScript(“File.js”)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdEmbedJavaScript : ASCmd
	{

        #region - Members
		
		public const string NAME = "EmbedJavaScript";
		public const string NAME_LOWER = "embedjavascript";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Embeds the sepecified JavaScript file as a document level script in the active document.");
            oHelpMessage.AddParam("pName", SCmdParamType.String, false, "PrintCode", "Name of JavaScript Code");
            oHelpMessage.AddParam("pFile", SCmdParamType.String, false, "File.js", "JavaScript file to embed");
            oHelpMessage.AddExample(SCmdExampleType.Script, "EmbedJavaScript(“File.js”)");
            return oHelpMessage;
        }

        public SCmdEmbedJavaScript(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }


        /// <summary>
        /// Requires exactly two parameters, the script name and then the file path. A missing file
        /// fails with an exception before the document is touched.
        /// </summary>
        public override bool Run()
        {
            ReportRun();
            if (m_oParameters.Count != 2)
                throw new Exception("Invalid EmbedJavaScript Parameters");

            string strName = m_oParameters[0];
            string strFile = m_oParameters[1];
            if (!File.Exists(strFile)) throw new Exception("JavaScript File Not Found");

            Document oDocument = m_oScriptEngine.ActiveDocument;

            // Check security permission.
            // This command embeds the specified Javascript file as a document level script in the active document so it requires edit permission.
            if (!oDocument.DocSecurityFlags.CanEdit)
                return false;

            using (FileStream oFS = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The whole file is read as one string with the reader's default encoding
                // detection. The stream is closed by the using block, not by the reader.
                string strCode = new StreamReader(oFS).ReadToEnd();

                // An existing script of the same name is edited in place and any other name is
                // inserted, so running the command twice with one name replaces the code rather
                // than adding a duplicate. A null dictionary is treated as having no scripts.
                Dictionary<string, ActionJavaScript> docJS = oDocument.DocCatalog.GetDocumentJavaScriptCode();
                if (docJS != null && docJS.ContainsKey(strName))
                    oDocument.DocCatalog.EditJavaScript(strName, strCode);
                else
                    oDocument.DocCatalog.InsertJavaScript(strName, strCode);
            }

            return true;
        }

	}
}
