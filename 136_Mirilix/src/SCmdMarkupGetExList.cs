/*
 * Collects the full extended properties of every markup on one page. Run loads the page through
 * the inherited MarkupList RunHelper and skips text annotations that carry a state model. For each
 * remaining markup annotation, it runs MarkupGetEx with the page index and the markup's ID. Each
 * encoded result is decoded back into a dictionary and stored under the markup ID, and the outer
 * dictionary is encoded as a nested dictionary in a single return value. Each markup therefore
 * costs one MarkupGetEx run, and that command in turn runs a column data lookup.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Util;
using Mirilix.Script.Commands;

namespace Mirilix
{
    namespace Script
    {
        namespace Commands
        {
            /// <summary>
            /// Derives from MarkupList to reuse its protected RunHelper, which converts the
            /// one-based page index, throws on a bad one, and loads the page's annotations.
            /// </summary>
            internal class SCmdMarkupGetExList : SCmdMarkupList
            {
                #region Constants
                public new const String NAME = "MarkupGetExList";

                public new const String NAME_LOWER = "markupgetexlist";

                public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
                #endregion Constants

                // ==============================================================
                #region Properties
                public override ScriptCmdTypeEnum CmdType
                {
                    get
                    {
                        return SCmdMarkupGetExList.CMD_TYPE;
                    }
                }
                #endregion Properties

                // ==============================================================
                #region Class Methods
                internal static HelpSCmd _AddHelpInfo()
                {
                    HelpSCmd rRet = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Retrieves all of the properties, including the custom ones,\r\nfor all of the markups on a given page as a string dictionary,\r\nor a single property as a string. Refer to the %%Markups%% section \r\nfor description of the available properties.", SCmdReturnType.StringList);

                    rRet.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index");

                    rRet.AddExample(SCmdExampleType.Script, "MarkupGetExList(1)");

                    return rRet;
                }
                #endregion Class Methods

                // ==============================================================
                #region Constructor
                public SCmdMarkupGetExList(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
                    : base(pScriptEngine, pCmd, pParms)
                {
                }
                #endregion Constructor

                // ==============================================================
                #region Instance Methods
                public override bool Run(out List<String> pReturnValues)
                {
                    this.ReportRun();

                    pReturnValues = new List<String>();

                    // Keyed by markup ID; each value is the decoded property dictionary of that
                    // markup.
                    Dictionary<String, Dictionary<String, String>> dictAllProps = new Dictionary<string, Dictionary<string, string>>();

                    // Exactly one argument, the page index, is accepted; any other count throws.
                    if (this.m_oParameters.Count == 1)
                    {
                        // MarkupGetExList
                        // Get Page using the RunHelper command like MarkupList does 
                        DradeZa.Page rPage = this.RunHelper();

                        foreach (DradeZa.Annotations.Annotation rAnnot in rPage.Annotations)
                        {
                            DradeZa.Annotations.AnnotationText rTextAnnot = rAnnot as DradeZa.Annotations.AnnotationText;

                            // This is the same filter MarkupList applies, so the markups
                            // considered here are those whose IDs MarkupList would return.
                            if (rTextAnnot != null && !string.IsNullOrEmpty(rTextAnnot.StateModel))
                            {
                                // This text copy of a Review markup, skip it
                                continue;
                            }

                            DradeZa.Annotations.AnnotationMarkup rAnnotMU = rAnnot as DradeZa.Annotations.AnnotationMarkup;

                            if (rAnnotMU != null)
                            {
                                if (this.m_oParameters != null && this.m_oParameters.Count >= 1)
                                {
                                    List<String> parameterList = new List<String>();

                                    // The original one-based index string is forwarded as is,
                                    // because MarkupGetEx reads it in the same form as this
                                    // command.
                                    parameterList.Add(this.m_oParameters[0]);
                                    parameterList.Add(rAnnotMU.NameID);

                                    // call MarkupGetEx
                                    SCmdMarkupGetEx pcmd = new SCmdMarkupGetEx(this.m_oScriptEngine, SCmdMarkupGetEx.NAME, parameterList);
                                    // The out argument replaces parameterList with MarkupGetEx's
                                    // results. That command adds nothing when a markup has no
                                    // properties, so such a markup is left out of the result.
                                    pcmd.Run(out parameterList);

                                    // Each decoded dictionary is added under the markup's NameID,
                                    // and Dictionary.Add throws if two markups on the page share
                                    // an ID.
                                    if (parameterList != null && parameterList.Count >= 1)
                                    {
                                        // turn the encoded dictionary back into a regular dictionary
                                        Dictionary<String,String> singlePropDict = ScriptUtilities.DecodeDictionary(parameterList[0]);
                                        // add it to the "master" dictionary
                                        dictAllProps.Add(rAnnotMU.NameID, singlePropDict);
                                    }
                                }
                            }
                        }


                        Int32 nCount = dictAllProps.Count; // will be 0 if there are NO markups
                        // A page with no markups still yields one return value, the empty string,
                        // whereas MarkupList returns an empty list in that case.
                        if (nCount == 0)
                        {
                            pReturnValues.Add(String.Empty);
                        }
                        else
                        {
                            // For example, two markups give an outer dictionary with two ID keys,
                            // which EncodeNestedDictionary turns into one string.
                            pReturnValues.Add(ScriptUtilities.EncodeNestedDictionary(dictAllProps));
                        }

                    }
                    else
                        throw new System.Exception("Invalid MarkupGetExList Parameters");

                    return true;
                }
                
                #endregion Instance Methods
            }
        }
    }
}
