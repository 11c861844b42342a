/*
 * Runs a query script command that takes a 1-based page number and a markup name from the active
 * document. It loads that page's annotations and asks StudioRendererAPI.FindParentName for the
 * parent's name. It returns that name as the only entry in the output list.
 */
using System;
using System.Collections.Generic;

using Mirilix.Windows.PDF;
using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Script.Commands
{
    internal class SCmdFindMarkupParent : ASCmd
    {
        public const string NAME = "FindMarkupParent";
        public const string NAME_LOWER = "findmarkupparent";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Q;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd helpSCmd = new HelpSCmd("FindMarkupParent", ScriptCmdTypeEnum.Q, "Given a page number, find the Markup's parent in a given child property");
            helpSCmd.AddParam("Pagenum", SCmdParamType.NumberInt, false, "1", "Page number (1 based) that contains the markup parent");
            helpSCmd.AddParam("Markupname", SCmdParamType.NumberInt, false, "", "Name of the Markup that you are getting the parent of");
            helpSCmd.AddExample(SCmdExampleType.Script, "FindMarkupParent 1 e7704e46-b387-4d56-8e69-d17cbfa9ee3f");
            return helpSCmd;
        }
        public SCmdFindMarkupParent(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            // Exactly two parameters are needed, in order: page number, then markup name.
            if (m_oParameters.Count != 2)
            {
                throw new Exception("FindMarkupParent command requires two parameters");
            }
            DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

            int nPageIndex;
            // The 1-based page number is changed to a 0-based index. Text that is not a number
            // becomes -1, so the range check below rejects it. For example, "1" gives index 0, and
            // "0" gives -1.
            if (int.TryParse(m_oParameters[0], out nPageIndex)) { nPageIndex--; } else { nPageIndex = -1; }

            if (nPageIndex < 0 || nPageIndex >= oDoc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid PageNum Parameter passed to FindMarkupParent.");
            }
            DradeZa.Page oSelectedPage = oDoc.DocCatalog.Pages[nPageIndex];
            // The page's annotations are loaded before the lookup, which searches this page.
            oSelectedPage.Annotations.Load(false);

            string pMarkupName = m_oParameters[1];
            string sParentName = StudioRendererAPI.FindParentName(pMarkupName, oSelectedPage);
            // The output list is created only on success. Every failure above throws instead, so
            // no result is returned then.
            pReturnValues = new List<string>();
            pReturnValues.Add(sParentName);
            return true;
        }
    }
}
