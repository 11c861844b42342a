/*
 * Variant of ColumnDataGet that returns any non-empty result as an encoded dictionary. It gets the
 * same page, markup and column filtering from the inherited RunHelper and changes only how Run
 * packs the result.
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
    /// <summary>
    /// This class will generate a list of custom column data depending on user supplied
    /// parameters.
    /// </summary>
    internal class SCmdColumnDataGetDict : SCmdColumnDataGet
    {
        #region Fields

        /// <summary>
        /// These constants hide the base class's NAME, NAME_LOWER and CMD_TYPE, so code that names
        /// this class sees its own command name.
        /// </summary>
        public new const string NAME = "ColumnDataGetDict";
        public new const string NAME_LOWER = "columndatagetdict";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        #endregion Fields

        #region Overrides
        
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.Normal;
            }
        }

        #endregion Overrides

        #region Internal Functions

        /// <summary>
        /// Hides the base GetHelp rather than overriding it, so which one runs depends on the class
        /// named at the call.
        /// </summary>
        internal new static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdColumnDataGetDict.NAME,
                ScriptCmdTypeEnum.Normal,
                "Retrieves the Custom Column data associated with a particular markup \r\n" +
                "and returns the data as a string dictionary.",
                SCmdReturnType.String);

            oHelpCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1",
                "Page Index of the markup");
            oHelpCmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty,
                "ID associated with the markup");
            oHelpCmd.AddParam("pColumn", SCmdParamType.String, true, true,
                "Column name for which the data is associated");

            oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataGetDict(0, “NDFJKXLKJKLDFY”)");
            oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataGetDict(0, “NDFJKXLKJKLDFY”, “Material”, “Subtotal”)");

            return oHelpCmd;
        }

        #endregion Internal Functions

        #region Constructor

        public SCmdColumnDataGetDict(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Uses the same argument check and null handling as the base Run: fewer than two arguments
        /// throws, and a document without columns returns true with no value.
        /// </summary>
        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();
            
            if (m_oParameters.Count >= 2)
            {
                Dictionary<string, string> dictResults = RunHelper();
                if (dictResults == null)
                    return true;
                // Zero results give an empty string, and any other count is encoded. So a single
                // Material column comes back as a one-entry dictionary, where ColumnDataGet would
                // return the bare value.
                int iRCount = dictResults.Count;
                if (iRCount == 0)
                {
                    pReturnValues.Add(string.Empty);
                }
                else
                {
                    pReturnValues.Add(ScriptUtilities.EncodeDictionary(dictResults));
                }
            }
            else
            {
                throw new Exception("Invalid ColumnDataGetDict Parameters");
            }

            return true;
        }

        #endregion Overrides
    }
}
