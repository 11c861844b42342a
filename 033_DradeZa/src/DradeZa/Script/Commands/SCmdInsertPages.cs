/*
 * Inserts the pages of another PDF file into the active document. Run takes an insert index and a
 * file name, which is resolved against the active document with ScriptUtilities.BuildPath and must
 * exist on disk. It then reads up to five optional boolean flags that control whether bookmarks,
 * attachments, properties and layers are merged and whether the file name is used as a page label.
 * The source file is opened in its own Documents collection and passed to the catalog's
 * PageInsert. It is closed in a finally block so it is released whether the insert succeeds or
 * throws.
 */
namespace DradeZa.Script.Commands
{
    using DradeZa.Annotations;
    using DradeZa.Interface.Scripting;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Script command to Insert pages
    /// </summary>
    internal class SCmdInsertPages : ASCmd
    {
        /// <summary>
        /// Name of the Script Command
        /// </summary>
        public const string NAME = "InsertPages";

        /// <summary>
        /// Name of the Script Command in lower case
        /// </summary>
        public const string NAME_LOWER = "insertpages";

        /// <summary>
        /// Script Engine Command Type
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// Gets the Script Command type for this command
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// Builds the help entry for this command. Every parameter except pIndex and pFileName is a
        /// boolean flag that defaults to false.
        /// </summary>
        internal static HelpSCmd getSCHelp()
        {
            HelpSCmd lHelp = new HelpSCmd(SCmdInsertPages.NAME, SCmdInsertPages.CMD_TYPE, "Inserts a PDF file into the active document using the specified parameters to \r\n" +
                "control what additional data to be additionally imported such as bookmarks, \r\n" +
                "file attachments, and file properties");

            lHelp.AddParam("pIndex",       SCmdParamType.NumberInt, false, "1",      "Page Index in the active document to insert pages after, 0 is before first page.");
            // Uses the shorter AddParam overload with no optional flag or default value, which
            // marks the file name as a required value.
            lHelp.AddParam("pFileName",    SCmdParamType.String,                     "Filename of document to insert");
            lHelp.AddParam("pBookmarks",   SCmdParamType.Bool,       true, "false",  "Insert bookmarks from inserted file, default is false");
            lHelp.AddParam("pAttachments", SCmdParamType.Bool,       true, "false",  "Insert file attachments from inserted file, default is false");
            lHelp.AddParam("pProperties",  SCmdParamType.Bool,       true, "false",  "Merge document properties from inserted file, default is false");
            lHelp.AddParam("pLayers",      SCmdParamType.Bool,       true, "false",  "Merge document layers from inserted file, default is false");
            lHelp.AddParam("pUseFileName", SCmdParamType.Bool,       true, "false",  "User file name as Page Label, default is false");

            lHelp.AddExample(SCmdExampleType.Script, "InsertPages(0, “Document.pdf”)");
            lHelp.AddExample(SCmdExampleType.Script, "InsertPages(0, “Document.pdf”, true, true, true, true)");
            return lHelp;
        }

        /// <summary>
        /// Initializes a new instance of the SCmdInsertPages class.
        /// </summary> 
        /// <param name="pScriptEngine">Script Engine creating this command.</param>
        /// <param name="pCmd">Command raw text.</param>
        /// <param name="pParms">Command parameters.</param>
        public SCmdInsertPages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run the Scrip Command.
        /// </summary>
        public override bool Run()
        {
            ReportRun();

            // Index and file name are required, and the five flags are optional. The accepted
            // count is therefore 2 to 7; for example, InsertPages(0, "Document.pdf") passes two.
            if (m_oParameters.Count < 2 || m_oParameters.Count > 7)
            {
                throw new Exception("Invalid InsertPages Parameters");
            }

            Document lDoc = m_oScriptEngine.ActiveDocument;
            // As in InsertBlankPages, the index is passed on unchanged, and 0 means before the
            // first page.
            int lInsertIndex = int.Parse(m_oParameters[0]);
            // The path is built with the active document before the existence check, so the check
            // applies to the resolved path rather than the raw parameter.
            string lInsertFile = ScriptUtilities.BuildPath(m_oParameters[1], lDoc, string.Empty, string.Empty);
            // Failing here stops the command before any document is opened, so there is nothing to
            // clean up.
            if (!File.Exists(lInsertFile))
            {
                throw new Exception("File Not Found");
            }

            bool lInsertBookmarks = false;
            if (m_oParameters.Count >= 3)
            {
                // bool.TryParse sets the flag to false when the text does not parse. For example,
                // "yes" silently leaves bookmarks off rather than raising an error.
                bool.TryParse(m_oParameters[2], out lInsertBookmarks);
            }

            bool lInsertAttachments = false;
            if (m_oParameters.Count >= 4)
            {
                bool.TryParse(m_oParameters[3], out lInsertAttachments);
            }

            bool lMergeProperties = false;
            if (m_oParameters.Count >= 5)
            {
                bool.TryParse(m_oParameters[4], out lMergeProperties);
            }

            bool lMergeLayers = false;
            if (m_oParameters.Count >= 6)
            {
                bool.TryParse(m_oParameters[5], out lMergeLayers);
            }

            // Corresponds to the pUseFileName help parameter, which uses the inserted file's name
            // as the page label.
            bool lUseInsertFile = false;
            if (m_oParameters.Count >= 7)
            {
                bool.TryParse(m_oParameters[6], out lUseInsertFile);
            }

            // A separate Documents collection is used only to open the source file, and that file
            // is closed again in the finally block below.
            Documents lCacheDocs = new Documents();
            Document lInsertDoc = null;

            try
            {
                Documents.DocumentOpenResultEnu lOpenResult;

                // Open reports the outcome through lOpenResult. The switch below turns three of
                // those outcomes into exceptions.
                lInsertDoc = lCacheDocs.Open(lInsertFile, out lOpenResult);

                // Only the locked, not-found and password-failure results throw. Any other result
                // continues on to PageInsert.
                switch (lOpenResult)
                {
                    case Documents.DocumentOpenResultEnu.FileLocked:
                        throw new Exception("Cannot insert file, file locked");

                    case Documents.DocumentOpenResultEnu.FileNotFound:
                        throw new Exception("Cannot insert file, file not found");

                    case Documents.DocumentOpenResultEnu.PasswordFailure:
                        throw new Exception("Cannot insert file, password failed.");
                }

                // The flags are passed in the same order as the script parameters.
                lDoc.DocCatalog.PageInsert(lInsertIndex, lInsertDoc, lInsertBookmarks, lInsertAttachments, lMergeProperties, lMergeLayers, lUseInsertFile, -1);
            }
            finally
            {
                // The document can still be null if Open threw. When Open did return a document,
                // it is closed even if one of the switch cases or PageInsert throws.
                if (lInsertDoc != null)
                {
                    lCacheDocs.Close(lInsertDoc, false);
                }
            }


            return true;
        }
    }
}
