/*
 * Lists the IDs of the markup annotations on one page of the active document. Run checks for
 * exactly one argument and gets the page from RunHelper. It then walks the page's annotations,
 * skips text annotations that carry a state model, and keeps the NameID of each markup annotation
 * in page order. RunHelper is protected so that derived commands can share its page lookup, index
 * check and annotation loading.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using Mirilix.Script.Commands;

namespace Mirilix
{
    namespace Script
    {
        namespace Commands
        {
            /// <summary>
            /// MarkupGetExList derives from this class and reuses RunHelper.
            /// </summary>
            internal class SCmdMarkupList : ASCmd
            {
                #region Constants
                public const String NAME = "MarkupList";

                public const String NAME_LOWER = "markuplist";

                public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
                #endregion Constants

                // ==============================================================
                #region Properties
                public override ScriptCmdTypeEnum CmdType
                {
                    get
                    {
                        return SCmdMarkupList.CMD_TYPE;
                    }
                }
                #endregion Properties


                // ==============================================================
                #region Class Methods
                internal static HelpSCmd _AddHelpInfo()
                {
                    HelpSCmd rRet = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Retrieves the list of markup IDs associated with a particular page.", SCmdReturnType.StringList);

                    rRet.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index");

                    rRet.AddExample(SCmdExampleType.Script, "MarkupList(1)");

                    return rRet;
                }
                #endregion Class Methods


                // ==============================================================
                #region Constructor
                public SCmdMarkupList(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
                    : base(pScriptEngine, pCmd, pParms)
                {
                }
                #endregion Constructor


                // ==============================================================
                #region Instance Methods
                public override bool Run(out List<String> pReturnValues)
                {
                    this.ReportRun();

                    // The list is assigned first, so a page with no markup annotations returns an
                    // empty list.
                    pReturnValues = new List<String>();

                    // Exactly one argument is allowed; any other count throws.
                    if (this.m_oParameters.Count == 1)
                    {
                        // Get Page
                        DradeZa.Page rPage = this.RunHelper();
                        // A null page is treated as a valid request with no markups, so the empty
                        // list is returned.
                        if (rPage == null)
                        {
                            // Return empty list since it was valid parameters
                            return true;
                        }

                        foreach (DradeZa.Annotations.Annotation rAnnot in rPage.Annotations)
                        {
                            DradeZa.Annotations.AnnotationText rTextAnnot = rAnnot as DradeZa.Annotations.AnnotationText;
                            if (rTextAnnot != null && !string.IsNullOrEmpty(rTextAnnot.StateModel))
                            {
                                // This text copy of a Review markup, skip it
                                continue;
                            }

                            // Annotations that pass the state filter but are not markups add
                            // nothing.
                            if (rAnnot is DradeZa.Annotations.AnnotationMarkup)
                            {
                                pReturnValues.Add(((DradeZa.Annotations.AnnotationMarkup)rAnnot).NameID);
                            }
                        }
                    }
                    else
                        throw new System.Exception("Invalid MarkupList Parameters");

                    return true;
                }

                /// <summary>
                /// Gets the page for the page index parameter and loads its annotations
                /// </summary>
                protected DradeZa.Page RunHelper()
                {
                    // Get Document
                    DradeZa.Document rDoc = this.m_oScriptEngine.ActiveDocument;

                    // Get Parameters
                    int nIndex;
                    // The script index is one-based, so "1" becomes 0. Non-numeric text becomes
                    // -1, so the range check below rejects it the same way it rejects "0".
                    if (Int32.TryParse(this.m_oParameters[0], out nIndex) == true)
                        nIndex--;
                    else
                        nIndex = -1;

                    // For a five-page document the valid script indexes are 1 to 5; "6" gives 5,
                    // which equals Count and throws. The message names MarkupList even when a
                    // derived command makes the call.
                    if ((nIndex < 0) || (nIndex >= rDoc.DocCatalog.Pages.Count))
                        throw new System.Exception("Invalid MarkupList PageIndex");

                    // Get Page
                    DradeZa.Page rPage = rDoc.DocCatalog.Pages[nIndex];

                    // Make sure that the annotations on the page are loaded before they are accessed
                    rPage.Annotations.Load(false);

                    // The annotations were loaded just before the return, so callers can enumerate
                    // them at once.
                    return rPage;

                }

                #endregion Instance Methods
            }
        }
    }
}
