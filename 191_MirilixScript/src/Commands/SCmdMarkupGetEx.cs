/*
 * Implements MarkupGetEx, which returns the standard MarkupGet properties plus the markup's custom
 * column data. Run calls the inherited RunHelper for the standard properties. It then runs
 * SCmdColumnDataGetDict with the same page and ID, and adds any non-empty result under
 * "ExtendedProperties". Unlike MarkupGet, it always returns an encoded dictionary, even when only
 * one entry is present, and it returns an empty list when no entries were collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupGetEx : SCmdMarkupGet
	{
        #region Public

        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType
        {
            get { return CMD_TYPE; }
        }

        public new const string NAME = "MarkupGetEx";
        public new const string NAME_LOWER = "markupgetex";

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd cmdHelp = new HelpSCmd(NAME, CMD_TYPE, 
            "Retrieves the properties, including the custom ones, \r\n" +
            "associated with a particular markup and returns those properties \r\n" +
            "as a string dictionary, or a single property as a string. \r\n" +
            "Refer to the %%Markups%% section for description of the available properties.", SCmdReturnType.String);
            cmdHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            cmdHelp.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            cmdHelp.AddParam("pProperty", SCmdParamType.String, true, true, "Particular markup property to retrieve");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGetEx(1, “YIBKQIOZSROMNDGD”)");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGetEx(1, “YIBKQIOZSROMNDGD”, “subject”)");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGetEx(1, “YIBKQIOZSROMNDGD”, “type”, “comment”)");

            return cmdHelp;
        }

        public SCmdMarkupGetEx(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms)
		{
        }

        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();

            string columnData = string.Empty;

            // A page and an ID are required. RunHelper throws for a bad page or an unknown markup
            // before any column data is requested.
            if (m_oParameters.Count >= 2)
            {
                var markupId = m_oParameters[1];

                var markupData = RunHelper();

                // Only the page and the ID are passed on, so property filters restrict the
                // standard properties but never the extended column data.
                var cmdParameters = new List<string>();
                cmdParameters.Add(m_oParameters[0]);
                cmdParameters.Add(markupId);

                var cmd = new SCmdColumnDataGetDict(m_oScriptEngine, "ColumnDataGetDict", cmdParameters) ;
                // The same list variable is reused as the out result, which replaces the
                // parameters that were just passed in.
                cmd.Run(out cmdParameters);

                if ((cmdParameters != null) && cmdParameters.Any())
                {
                    columnData = cmdParameters[0];
                }

                // Any() on a string is true when it has at least one character, so empty column
                // data adds no key.
                if (columnData.Any())
                {
                    markupData.Add("ExtendedProperties", columnData);
                }

                if(markupData.Count != 0)
                {
                    pReturnValues.Add(ScriptUtilities.EncodeDictionary(markupData));
                }  
            }
            else
            {
                throw new Exception("Invalid MarkupGetEx Parameters");
            }

            return true;
        }

        #endregion
    }
}
