/*
 * Implements MarkupList, which returns the NameID of every markup annotation on one page as a
 * string list. RunHelper turns the one-based page parameter into a page, throws when it is out of
 * range, and loads the page's annotations; SCmdMarkupGetExList reuses it. Run skips text
 * annotations with a non-empty StateModel and any annotation that is not a markup, so the listed
 * IDs match the ones MarkupGetExList reports.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupList : ASCmd
	{
		#region Public

		public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType
        {
            get { return CMD_TYPE; }
        }

        public new const string NAME = "MarkupList";
        public new const string NAME_LOWER = "markuplist";

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd cmdHelp = new HelpSCmd(NAME, CMD_TYPE, "Retrieves the list of markup IDs associated with a particular page.", SCmdReturnType.StringList);
            cmdHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupList(1)");

            return cmdHelp;
        }

        public SCmdMarkupList(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms)
		{
        }

        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();

            // Exactly one parameter is accepted; anything else throws.
            if (m_oParameters.Count == 1)
            {
                Page page = RunHelper();

                if(page == null)
                {
                    return true;
                }

                foreach(Annotation ann in page.Annotations)
                {
                    // A text annotation is listed only when its StateModel is null or empty; any
                    // other annotation type passes this test and is then checked for being a
                    // markup.
                    if (!(ann is AnnotationText textAnn) || string.IsNullOrEmpty(textAnn.StateModel))
                    {
                        if (ann is AnnotationMarkup amup)
                        {
                            pReturnValues.Add(amup.NameID);
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Invalid MarkupList Parameters");
            }

			return true;
        }

        /// <summary>
        /// Converts the one-based page text to a zero-based index. For example, "2" becomes 1,
        /// while non-numeric text becomes -1 and fails the range check. The annotations are loaded
        /// before the page is returned, so callers can enumerate them directly.
        /// </summary>
        protected Page RunHelper()
        {
            Document doc = m_oScriptEngine.ActiveDocument;

            if (!int.TryParse(m_oParameters[0], out int pageIndex))
            {
                pageIndex = -1;
            }
            else
            {
                --pageIndex;
            }

            if (pageIndex < 0 || pageIndex >= doc.DocCatalog.Pages.Count)
            {
				throw new Exception("Invalid MarkupList PageIndex");
			}

            Page page = doc.DocCatalog.Pages[pageIndex];
            page.Annotations.Load(false, true);

            return page;
        }

        #endregion
    }
}
