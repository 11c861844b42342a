/*
 * Inserts the pages of another PDF file into the script's active document. Run checks the argument
 * count, resolves and checks the file path, reads up to five optional boolean flags, opens the
 * source file through its own Documents instance, and hands it to the active document's page
 * collection for insertion. The source document is closed in a finally block whether the insertion
 * succeeds or throws. Every failure is reported by throwing, and a completed insertion returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DradeZa;

namespace Mirilix
{
    namespace Script
    {
        namespace Commands
        {
            /// <summary>
            /// A script command with no return values: it overrides the parameterless Run and
            /// reports errors only through exceptions.
            /// </summary>
            internal class SCmdInsertPages : ASCmd
            {
                #region Constants
                public const String NAME = "InsertPages";

                public const String NAME_LOWER = "insertpages";

                /// <summary>
                /// The same All value is passed to the help entry, so the command type and the help
                /// entry agree.
                /// </summary>
                public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
                #endregion Constants

                // ==============================================================
                #region Properties
                public override ScriptCmdTypeEnum CmdType
                {
                    get
                    {
                        return SCmdInsertPages.CMD_TYPE;
                    }
                }
                #endregion Properties


                // ==============================================================
                #region Class Methods
                internal static HelpSCmd _AddHelpInfo()
                {
                    HelpSCmd rRet = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Inserts a PDF file into the active document using the specified parameters to \r\ncontrol what additional data to be additionally imported such as bookmarks, \r\nfile attachments, and file properties");

                    // The parameters are registered in the same order Run reads them by position:
                    // the index at 0, the file name at 1, then bookmarks, attachments, properties,
                    // layers and the file-name page label at 2 through 6.
                    rRet.AddParam("pIndex", SCmdParamType.NumberInt, false, "1", "Page Index in the active document to insert pages after, 0 is before first page.");
                    rRet.AddParam("pFileName", SCmdParamType.String, "Filename of document to insert");
                    rRet.AddParam("pBookmarks", SCmdParamType.Bool, true, "false", "Insert bookmarks from inserted file, default is false");
                    rRet.AddParam("pAttachments", SCmdParamType.Bool, true, "false", "Insert file attachments from inserted file, default is false");
                    rRet.AddParam("pProperties", SCmdParamType.Bool, true, "false", "Merge document properties from inserted file, default is false");
                    rRet.AddParam("pLayers", SCmdParamType.Bool, true, "false", "Merge document layers from inserted file, default is false");
                    rRet.AddParam("pUseFileName", SCmdParamType.Bool, true, "false", "User file name as Page Label, default is false");

                    rRet.AddExample(SCmdExampleType.Script, "InsertPages(0, “Document.pdf”)");
                    // The second example gives four of the five optional flags, so the page-label
                    // flag keeps its false default.
                    rRet.AddExample(SCmdExampleType.Script, "InsertPages(0, “Document.pdf”, true, true, true, true)");

                    return rRet;
                }
                #endregion Class Methods


                // ==============================================================
                #region Constructor
                public SCmdInsertPages(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
                    : base(pScriptEngine, pCmd, pParms)
                {
                }
                #endregion Constructor


                // ==============================================================
                #region Instance Methods
                public override bool Run()
                {
                    DradeZa.Documents.DocumentOpenResultEnu eRes = DradeZa.Documents.DocumentOpenResultEnu.Success;
                    DradeZa.Documents rDocs;
                    DradeZa.Document rNewDoc;

                    int nIndex;
                    String sFileName;
                    Boolean bInsertBms;
                    Boolean bInsertAttachments;
                    Boolean bInsertProperties;
                    Boolean bInsertLayers;
                    Boolean bUserFilesName;

                    this.ReportRun();

                    // Two to seven arguments are accepted. The index and file name are required,
                    // and each flag is optional but is read by position, so a flag can only be
                    // given if every flag before it is given too.
                    if ((this.m_oParameters.Count < 2) || (this.m_oParameters.Count > 7))
                        throw new System.Exception("Invalid InsertPages Parameters");

                    // Get Document
                    DradeZa.Document rDoc = this.m_oScriptEngine.ActiveDocument;

                    // int.Parse throws on a non-numeric index. The value is passed on unchanged,
                    // so 0 inserts before the first page and 3 inserts after the third, with no
                    // one-based adjustment as in the markup commands.
                    nIndex = int.Parse(this.m_oParameters[0]);

                    // This check comes before the path is built, so an empty argument gets its own
                    // message instead of a not-found error.
                    if (String.IsNullOrEmpty(this.m_oParameters[1]))
                        throw new Exception("Empty filename for InsertPages.");

                    // The raw argument is resolved by ScriptUtilities.BuildPath together with the
                    // active document, and the existence check runs on the resolved path.
                    sFileName = ScriptUtilities.BuildPath(this.m_oParameters[1], rDoc, string.Empty, string.Empty);
                    if (File.Exists(sFileName) == false)
                        throw new System.Exception("File Not Found");

                    // Boolean.TryParse accepts "true" or "false" in any letter case. Any other
                    // text, such as "yes" or "1", makes it return false and sets the flag to false
                    // without an error.
                    if (this.m_oParameters.Count >= 3)
                        Boolean.TryParse(this.m_oParameters[2], out bInsertBms);
                    else
                        bInsertBms = false;

                    if (this.m_oParameters.Count >= 4)
                        Boolean.TryParse(this.m_oParameters[3], out bInsertAttachments);
                    else
                        bInsertAttachments = false;

                    if (this.m_oParameters.Count >= 5)
                        Boolean.TryParse(this.m_oParameters[4], out bInsertProperties);
                    else
                        bInsertProperties = false;

                    if (this.m_oParameters.Count >= 6)
                        Boolean.TryParse(this.m_oParameters[5], out bInsertLayers);
                    else
                        bInsertLayers = false;

                    if (this.m_oParameters.Count >= 7)
                        Boolean.TryParse(this.m_oParameters[6], out bUserFilesName);
                    else
                        bUserFilesName = false;

                    // The source file is opened through its own Documents instance, and the same
                    // instance closes it in the finally block.
                    rDocs = new DradeZa.Documents();
                    // This is assigned before the try so the finally block can test it; otherwise
                    // the compiler rejects reading a local that may be unassigned.
                    rNewDoc = null;
                    try
                    {
                        rNewDoc = rDocs.Open(sFileName, out eRes);
                        // Only the locked, not-found and password results stop the command here;
                        // any other result value falls through to the insertion.
                        switch (eRes)
                        {
                            case DradeZa.Documents.DocumentOpenResultEnu.FileLocked:
                                throw new System.Exception("Cannot insert file, file locked");
                            case DradeZa.Documents.DocumentOpenResultEnu.FileNotFound:
                                throw new System.Exception("Cannot insert file, file not found");
                            case DradeZa.Documents.DocumentOpenResultEnu.PasswordFailure:
                                throw new System.Exception("Cannot insert file, password failed.");
                        }
                        // The parsed index and the five flags are passed in the same order they
                        // were read from the arguments.
                        rDoc.DocCatalog.Pages.Insert(nIndex, rNewDoc, bInsertBms, bInsertAttachments, bInsertProperties, bInsertLayers, bUserFilesName, -1);
                    }
                    finally
                    {
                        // The close with false runs even when Insert throws, so the source is
                        // closed on every path where Open returned a document.
                        if (rNewDoc != null)
                            rDocs.Close(rNewDoc, false);
                    }

                    // Reaching here means the insertion finished, because every failure above
                    // leaves by an exception.
                    return true;
                }
                #endregion Instance Methods
            }
        }
    }
}
