/*
 * Returns one markup's regular properties together with its extended column data, as a single
 * encoded string dictionary. Run gets the regular properties from the inherited RunHelper. It then
 * builds a two-item argument list with the same page index and markup ID and runs the
 * ColumnDataGetDict command with it. A non-empty first result from that command is added under the
 * key "ExtendedProperties", and the whole dictionary is encoded into one return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.Util;
using Mirilix.Script.Commands;

namespace Mirilix
{
    namespace Script
    {
        namespace Commands
        {
            /// <summary>
            /// Extends the single-markup get command, so RunHelper and the parameter handling it
            /// relies on come from the base class.
            /// </summary>
            internal class SCmdMarkupGetEx : SCmdMarkupGet
            {
                #region Constants
                /// <summary>
                /// The new modifier hides the base constant, so SCmdMarkupGetEx.NAME gives this
                /// command's name while the base keeps its own.
                /// </summary>
                public new const String NAME = "MarkupGetEx";

                public new const String NAME_LOWER = "markupgetex";

                public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
                #endregion Constants

                // ==============================================================
                #region Properties
                public override ScriptCmdTypeEnum CmdType
                {
                    get
                    {
                        return SCmdMarkupGetEx.CMD_TYPE;
                    }
                }
                #endregion Properties

                // ==============================================================
                #region Class Methods
                internal static HelpSCmd _AddHelpInfo()
                {
                    HelpSCmd rRet = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Retrieves the properties, including the custom ones, \r\nassociated with a particular markup and returns those properties \r\nas a string dictionary, or a single property as a string. \r\nRefer to the %%Markups%% section for description of the available properties.", SCmdReturnType.String);

                    rRet.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
                    rRet.AddParam("pMarkupID", SCmdParamType.String, false, "", "ID associated with the markup");
                    rRet.AddParam("pProperty", SCmdParamType.String, true, true, "Particular markup property to retrieve");

                    rRet.AddExample(SCmdExampleType.Script, "MarkupGetEx(1, “YIBKQIOZSROMNDGD”)");
                    rRet.AddExample(SCmdExampleType.Script, "MarkupGetEx(1, “YIBKQIOZSROMNDGD”, “subject”)");
                    rRet.AddExample(SCmdExampleType.Script, "MarkupGetEx(1, “YIBKQIOZSROMNDGD”, “type”, “comment”)");

                    return rRet;
                }
                #endregion Class Methods

                // ==============================================================
                #region Constructor
                public SCmdMarkupGetEx(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
                    : base(pScriptEngine, pCmd, pParms)
                {
                }
                #endregion Constructor

                // ==============================================================
                #region Instance Methods
                public override bool Run(out List<String> pReturnValues)
                {
                    this.ReportRun();

                    // The list is created before any return, so the caller always gets a list,
                    // which is empty when no properties were found.
                    pReturnValues = new List<String>();

                    // This defaults to the empty string, which is what the Any check below sees
                    // when the nested command returns nothing.
                    String extProperties = String.Empty;

                    // Get parameters
                    if (this.m_oParameters.Count >= 2)
                    {
                        // the first parameter is still pPageIndex

                        // second parameter is pID
                        String pID = this.m_oParameters[1];

                        // first get the regular properties
                        Dictionary<String, String> dict = this.RunHelper();

                        // NOW get the extended properties

                        List<String> paramaterList = new List<String>();

                        // The page index string is forwarded unchanged, still one-based, so the
                        // nested command converts it itself.
                        paramaterList.Add(this.m_oParameters[0]); // pageindex
                        paramaterList.Add(pID);   // ID


                        // get the extended properties for the specified page
                        SCmdColumnDataGetDict pcmd = new SCmdColumnDataGetDict(this.m_oScriptEngine, SCmdColumnDataGetDict.NAME, paramaterList);
                        // The out argument replaces paramaterList with the nested command's
                        // results, so after this call the variable no longer holds the arguments.
                        pcmd.Run(out paramaterList);

                        // A null or empty result leaves extProperties as the empty string, and the
                        // key is then not added.
                        if (paramaterList!=null && paramaterList.Any())
                        {
                            extProperties = paramaterList[0];
                        }

                        // Append Extended Properties
                        if (extProperties.Any())
                        {
                            // Dictionary.Add throws if the regular properties already contain the
                            // key "ExtendedProperties".
                            dict.Add("ExtendedProperties", extProperties);
                        }


                        Int32 nCount = dict.Count;
                        // With an empty dictionary the method returns true and an empty list, not
                        // an encoded empty dictionary.
                        if (nCount > 0)
                        {
                            pReturnValues.Add(ScriptUtilities.EncodeDictionary(dict));
                        }

                    }
                    else
                        throw new System.Exception("Invalid MarkupGetEx Parameters");

                    return true;
                }
                #endregion Instance Methods
            }
        }
    }
}
