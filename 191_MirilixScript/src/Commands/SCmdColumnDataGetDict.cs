/*
 * Returns a markup's Custom Column values always as an encoded string dictionary, reusing the
 * page, markup and filter lookup inherited from the single-value command. It differs only in the
 * final step: even one matching column is encoded as a dictionary instead of being returned as a
 * bare value.
 */
using System;
using System.Collections.Generic;
using DradeZa.Columns;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;

namespace Mirilix.Script.Commands
{
    internal class SCmdColumnDataGetDict : SCmdColumnDataGet
    {
        /// <summary>
        /// These constants hide the inherited ones, so code that reads SCmdColumnDataGetDict.NAME
        /// or CMD_TYPE gets this command's values.
        /// </summary>
        public new const string NAME = "ColumnDataGetDict";
        public new const string NAME_LOWER = "columndatagetdict";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        /// <summary>
        /// CMD_TYPE here binds to the hiding constant in this class, not to the base class's
        /// constant.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType => CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdColumnDataGetDict.NAME, SCmdColumnDataGetDict.CMD_TYPE, "Retrieves the Custom Column data associated with a particular markup \r\nand returns the data as a string dictionary.", SCmdReturnType.String);
            help.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            help.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            help.AddParam("pColumn", SCmdParamType.String, true, true, "Column name for which the data is associated");
            help.AddExample(SCmdExampleType.Script, "ColumnDataGetDict(0, “NDFJKXLKJKLDFY”)");
            help.AddExample(SCmdExampleType.Script, "ColumnDataGetDict(0, “NDFJKXLKJKLDFY”, “Material”, “Subtotal”)");
            return help;
        }
        
        public SCmdColumnDataGetDict(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run(out List<string> pReturnValues)
        {
            this.ReportRun();
            pReturnValues = new List<string>();
            if (this.m_oParameters.Count >= 2)
            {
                Dictionary<string, string> data = this.RunHelper();
                // As in the base command, a document without column definitions succeeds with no
                // return value, while no matching columns gives one empty string.
                if (data == null)
                    return true;
                if (data.Count == 0)
                    pReturnValues.Add(string.Empty);
                else
                    pReturnValues.Add(ScriptUtilities.EncodeDictionary(data));
            }
            else
                throw new Exception("Invalid ColumnDataGetDict Parameters");
            return true;
        }
    }
}
