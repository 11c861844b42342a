/*
 * Script command that stores a resource in the active document's global PDF resources. It takes
 * exactly two arguments: a resource dictionary in zipped hex form, which PDFUtil decodes to a
 * string, and the name under which GlobalPDFRes keeps it.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Windows;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;


namespace Mirilix.Script.Commands
{
    internal class SCmdAddMarkupResource : ASCmd
    {
        #region Fields

        public const string NAME = "AddMarkupResource";
        public const string NAME_LOWER = "addmarkupresource";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Q;

        #endregion Fields

        #region Overrides
        
        /// <summary>
        /// Matches CMD_TYPE; keep the two equal.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.Q;
            }
        }

        #endregion Overrides

        #region Methods

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdAddMarkupResource.NAME,
                ScriptCmdTypeEnum.Q,
                "Generates a thumbnail of a markup. If the markup is the parent of a group, \r\n" +
                "then the whole group will be rendered. Can have an extension of most common \r\n" +
                "image formats including (.bmp, .png, .jpg ...).");

            oHelpCmd.AddParam("pResourceDictionary", SCmdParamType.String, false, string.Empty,
                "Resource dictionary in zipped hex form");
            oHelpCmd.AddParam("pResourceName", SCmdParamType.String, false, string.Empty,
                "Resource Name");

            oHelpCmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(\"<*dictionary*>\", \"FGIMBJBDUEDUWZLV\")");

            return oHelpCmd;
        }

        #endregion Methods

        #region Constructor

        public SCmdAddMarkupResource(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Throws unless there are exactly two arguments. It then decodes the first argument and
        /// passes the name and the decoded text to GlobalPDFRes.Set, returning true once Set
        /// returns.
        /// </summary>
        public override bool Run()
        {
            ReportRun();
           
            if (m_oParameters.Count != 2)
            {
                throw new Exception("Invalid AddMarkupResource Parameters");
            }

            Document oDocument = m_oScriptEngine.ActiveDocument;

            // Get Markup Dictionary
            string sResourceDictionary = PDFUtil.ZippedHexStringToString(m_oParameters[0]);
            // The name is passed on as given, with no trimming or case change.
            string sResourceName = m_oParameters[1];

            // Write to Document's Globals
            oDocument.Documents.GlobalPDFRes.Set(sResourceName, sResourceDictionary);

            return true;
        }

        #endregion Overrides
    }
}
