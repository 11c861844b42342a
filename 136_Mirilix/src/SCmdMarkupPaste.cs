/*
 * Pastes markups from XML produced by MarkupCopy onto a page of the active document at a given
 * point, and returns the IDs of the new markups. Register adds the help entry and hooks a creation
 * handler that builds this command when a script names it in any letter case. Run validates four
 * arguments, converts the one-based page index, parses the coordinates, loads the XML, and passes
 * its MarkupCopyItem element to a BBCopyItem that performs the paste. On every run,
 * BBCopyItem.Init is given the script engine's documents before the copy item is built.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Util;
using Mirilix.Script.Commands;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using System.IO;
using System.Xml;
using DradeZa.Annotations;

namespace Mirilix
{
    namespace Script
    {
        namespace Commands
        {
            /// <summary>
            /// Unlike the other commands shown here, this class is public and has its own Register
            /// method.
            /// </summary>
            public class SCmdMarkupPaste : ASCmd
            {
                #region Constants
                public const String NAME = "MarkupPaste";

                /// <summary>
                /// This is used both as the key of the help entry and to match script command names
                /// after they are lowered.
                /// </summary>
                public const String NAME_LOWER = "markuppaste";

                public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
                #endregion Constants

                // ==============================================================
                #region Properties
                public override ScriptCmdTypeEnum CmdType
                {
                    get
                    {
                        return SCmdMarkupPaste.CMD_TYPE;
                    }
                }
                #endregion Properties


                // ==============================================================
                #region Class Methods
                internal static HelpSCmd _AddHelpInfo()
                {
                    HelpSCmd rRet = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Pastes a markup passed in as raw XML at the coordinates provided. The raw XML \r\nwould have been returned from a call to %%MarkupCopy%%. Returns a list of markup \r\nIDs of the pasted markups.", SCmdReturnType.StringList);

                    rRet.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of paste destination");
                    rRet.AddParam("pXML", SCmdParamType.String, false, "", "XML string containing raw markup data");
                    rRet.AddParam("pX", SCmdParamType.NumberFloat, false, "0", "X coordinate of paste location in points (72 points per inch)");
                    rRet.AddParam("pY", SCmdParamType.NumberFloat, false, "0", "Y coordinate of paste location in points (72 points per inch)");

                    rRet.AddExample(SCmdExampleType.Script, "MarkupPaste(1, \"< ... Raw XML returned from MarkupCopy( ... ) ...>\", 144, 72)");

                    return rRet;
                }

                /// <summary>
                /// Adds the command's help to the script command list and creates the command when a script names it.
                /// </summary>
                public static void Register()
                {
                    // The indexer sets the entry, so a repeated call overwrites the help entry
                    // instead of throwing.
                    ASCmd.CommandList[NAME_LOWER] = _AddHelpInfo();
                    // Register should run once: each call subscribes another handler, and two
                    // handlers would add two commands for one script call.
                    ASCmd.OnCreateCommand += (pScriptEngine, pCmd, pParms, pReturnCommands) =>
                    {
                        // ToLower makes the match case-insensitive, so "markupPaste" and
                        // "MARKUPPASTE" both create the command.
                        if (pCmd.ToLower() == NAME_LOWER)
                        {
                            pReturnCommands.Add(new SCmdMarkupPaste(pScriptEngine, pCmd, pParms));
                        }
                    };
                }
                #endregion Class Methods


                // ==============================================================
                #region Constructor
                public SCmdMarkupPaste(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
                    : base(pScriptEngine, pCmd, pParms)
                {
                }
                #endregion Constructor


                // ==============================================================
                #region Instance Methods
                public override bool Run(out List<String> pReturnValues)
                {
                    this.ReportRun();

                    // Exactly four arguments are required, the page index, XML, X and Y; any other
                    // count throws.
                    if (this.m_oParameters.Count != 4)
                        throw new System.Exception("Invalid MarkupPaste Parameters");

                    // Get Document
                    DradeZa.Document rDoc = this.m_oScriptEngine.ActiveDocument;

                    // Get Parameters
                    int nIndex;
                    // The index is one-based, so "1" becomes page 0. Non-numeric text becomes -1,
                    // so the range check rejects it.
                    if (Int32.TryParse(this.m_oParameters[0], out nIndex) == true)
                        nIndex--;
                    else
                        nIndex = -1;

                    if ((nIndex < 0) || (nIndex >= rDoc.DocCatalog.Pages.Count))
                        throw new System.Exception("Invalid MarkupPaste PageIndex");

                    // Get Page
                    DradeZa.Page rPage = rDoc.DocCatalog.Pages[nIndex];

                    String sXMLCopy = this.m_oParameters[1];
                    // float.Parse with PDFUtil.NFI throws on text it cannot read. The values are
                    // in points, so 144 and 72 mean 2 inches and 1 inch.
                    float fX = float.Parse(this.m_oParameters[2], PDFUtil.NFI);
                    float fY = float.Parse(this.m_oParameters[3], PDFUtil.NFI);

                    StringReader rSR = new StringReader(sXMLCopy);
                    XmlDocument rXMLDoc = new XmlDocument();
                    // With no resolver set, the loader does not fetch external DTDs or entities
                    // that the script's XML refers to.
                    rXMLDoc.XmlResolver = null;
                    rXMLDoc.Load(rSR);
                    // This selects the root element only if it is named MarkupCopyItem; with any
                    // other root name the result is null.
                    XmlNode xNode = rXMLDoc.SelectSingleNode("MarkupCopyItem");

                    // The copy item is pointed at the script's documents before every paste.
                    Mirilix.Framework.View.Input.BBCopyItem.Init(this.m_oScriptEngine.Documents);
                    BBCopyItem rCopyItem = new Mirilix.Framework.View.Input.BBCopyItem(xNode);

                    List<Annotation> pAnnotations = new List<Annotation>();

                    // The out argument replaces the list created above with the annotations the
                    // paste produced.
                    Boolean bRet = rCopyItem.PasteItem(rPage, null, new BBPointF(fX, fY), false, null, (System.Drawing.Image)null, false, true, null, out pAnnotations);

                    // On a failed paste the return list stays null and false is returned, so
                    // callers cannot count on getting a list.
                    pReturnValues = null;
                    if (bRet == true)
                    {
                        pReturnValues = new List<String>();
                        foreach (Annotation rAnnot in pAnnotations)
                        {
                            // IDs are returned in the order the paste reports its annotations.
                            pReturnValues.Add(rAnnot.NameID);
                        }

                    }

                    return bRet;
                }
                #endregion Instance Methods
            }
        }
    }
}
