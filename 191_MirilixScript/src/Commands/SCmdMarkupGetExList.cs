/*
 * Implements MarkupGetExList, which gathers the full MarkupGetEx output for every markup on one
 * page into a nested dictionary keyed by markup NameID. It inherits SCmdMarkupList for page
 * resolution and applies the same rule: text annotations with a non-empty StateModel are skipped,
 * as are annotations that are not markups. Each remaining markup is queried through a fresh
 * SCmdMarkupGetEx. The result is decoded back into a dictionary, and the whole collection is
 * encoded once at the end.
 */
using System;
using System.Collections.Generic;

using DradeZa.Annotations;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupGetExList : SCmdMarkupList
	{
		#region Public

		public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType
        {
            get { return CMD_TYPE; }
        }

        public new const string NAME = "MarkupGetExList";
        public new const string NAME_LOWER = "markupgetexlist";

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd cmdHelp = new HelpSCmd(NAME, CMD_TYPE, 
            "Retrieves all of the properties, including the custom ones,\r\n" +
            "for all of the markups on a given page as a string dictionary,\r\n" +
            "or a single property as a string. Refer to the %%Markups%% section \r\n" +
            "for description of the available properties.", SCmdReturnType.StringList);
            cmdHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGetExList(1)");

            return cmdHelp;
        }

        public SCmdMarkupGetExList(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms)
		{
        }

        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();

            var markupData = new Dictionary<string, Dictionary<string, string>>();

            // Exactly one parameter, the one-based page number, is accepted; property filters are
            // not supported here.
            if (m_oParameters.Count == 1)
            {
                var page = RunHelper();

                foreach (Annotation markup in page.Annotations)
                {
                    // Text annotations that carry a state model are excluded, matching what
                    // MarkupList leaves out.
                    if (!(markup is AnnotationText textMarkup) || string.IsNullOrEmpty(textMarkup.StateModel))
                    {
                        if (markup is AnnotationMarkup amup &&
                            m_oParameters != null &&
                            m_oParameters.Count >= 1)
                        {
                            var cmdParameters = new List<string>();
                            cmdParameters.Add(m_oParameters[0]);
                            cmdParameters.Add(amup.NameID);

                            // Each child command is given the page text unchanged, so it re-parses
                            // the page and reloads that page's annotations once per markup.
                            var cmd = new SCmdMarkupGetEx(m_oScriptEngine, "MarkupGetEx", cmdParameters);
                            cmd.Run(out cmdParameters);

                            if((cmdParameters != null) && (cmdParameters.Count >= 1))
                            {
                                Dictionary<string, string> data = ScriptUtilities.DecodeDictionary(cmdParameters[0]);
                                // Dictionary.Add throws if two markups on the page share a NameID.
                                markupData.Add(amup.NameID, data);
                            }
                        }
                    }
                }
                // When no markup yields data, an empty string is returned instead of an empty
                // list, so callers always receive exactly one value.
                if (markupData.Count == 0)
                {
                    pReturnValues.Add(string.Empty);
                }
                else
                {
                    pReturnValues.Add(ScriptUtilities.EncodeNestedDictionary(markupData));
                }
            }
            else
            {
                throw new Exception("Invalid MarkupGetExList Parameters");
            }

			return true;
        }
        #endregion
    }
}
