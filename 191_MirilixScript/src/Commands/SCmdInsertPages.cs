/*
 * Implements the InsertPages script command. Run takes an insert index, a file name and up to five
 * boolean options. It opens the file in a separate Documents collection and inserts its pages into
 * the active document along with the selected bookmarks, attachments, properties and layers. The
 * opened source document is closed in a finally block whether the insert succeeds or throws.
 * BuildHelp lists the parameters in the order Run reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using System.IO;

namespace Mirilix.Script.Commands
{
    internal class SCmdInsertPages : ASCmd
    {
        public const string NAME = "InsertPages";

        public const string NAME_LOWER = "insertpages";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd scriptCmdHelp = new HelpSCmd(SCmdInsertPages.NAME, ScriptCmdTypeEnum.All, "Inserts a PDF file into the active document using the specified parameters to \r\n" +
                "control what additional data to be additionally imported such as bookmarks, \r\n" +
                "file attachments, and file properties");

            scriptCmdHelp.AddParam("pIndex", SCmdParamType.NumberInt, false, "1", "Page Index in the active document to insert pages after, 0 is before first page.");
            scriptCmdHelp.AddParam("pFileName", SCmdParamType.String, "Filename of document to insert");
            scriptCmdHelp.AddParam("pBookmarks", SCmdParamType.Bool, true, "false", "Insert bookmarks from inserted file, default is false");
            scriptCmdHelp.AddParam("pAttachments", SCmdParamType.Bool, true, "false", "Insert file attachments from inserted file, default is false");
            scriptCmdHelp.AddParam("pProperties", SCmdParamType.Bool, true, "false", "Merge document properties from inserted file, default is false");
            scriptCmdHelp.AddParam("pLayers", SCmdParamType.Bool, true, "false", "Merge document layers from inserted file, default is false");
            scriptCmdHelp.AddParam("pUseFileName", SCmdParamType.Bool, true, "false", "User file name as Page Label, default is false");

            scriptCmdHelp.AddExample(SCmdExampleType.Script, "InsertPages(0, “Document.pdf”)");
            scriptCmdHelp.AddExample(SCmdExampleType.Script, "InsertPages(0, “Document.pdf”, true, true, true, true)");

            return scriptCmdHelp;
        }

        public SCmdInsertPages(ScriptEngine pScriptEngine, string pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();

            // Only 2 to 7 parameters are accepted: the index, the file, and up to five option
            // flags.
            if (base.m_oParameters.Count < 2 || base.m_oParameters.Count > 7)
            {
                throw new Exception("Invalid InsertPages Parameters");
            }

            Document activeDoc = base.m_oScriptEngine.ActiveDocument;
            // The index is parsed with the current culture, and a non-numeric value throws before
            // the file is examined.
            int index = Int32.Parse(base.m_oParameters[0]);
            // The script's file text is turned into a full path through ScriptUtilities.BuildPath,
            // using the active document and two empty strings.
            string file = ScriptUtilities.BuildPath(base.m_oParameters[1], activeDoc, string.Empty, string.Empty);
            // Checking existence here gives a plain error before any document is opened. The open
            // result below also reports a missing file.
            if (!File.Exists(file))
            {
                throw new Exception("File Not Found");
            }
            // Each flag defaults to false. A present but unreadable flag also gives false, because
            // Boolean.TryParse writes false on failure.
            bool bookmarks = false;
            if (base.m_oParameters.Count >= 3)
            {
                Boolean.TryParse(base.m_oParameters[2], out bookmarks);
            }
            bool attachments = false;
            if (base.m_oParameters.Count >= 4)
            {
                Boolean.TryParse(base.m_oParameters[3], out attachments);
            }
            bool properties = false;
            if (base.m_oParameters.Count >= 5)
            {
                Boolean.TryParse(base.m_oParameters[4], out properties);
            }
            bool layers = false;
            if (base.m_oParameters.Count >= 6)
            {
                Boolean.TryParse(base.m_oParameters[5], out layers);
            }
            bool useFilename = false;
            if (base.m_oParameters.Count >= 7)
            {
                Boolean.TryParse(base.m_oParameters[6], out useFilename);
            }

            // The source file is opened in its own Documents collection, so it is kept apart from
            // the active document.
            Documents docs = new Documents(null);

            Documents.DocumentOpenResultEnu enu;
            Document doc = null;
            try
            {
                doc = docs.Open(file, out enu);
                switch (enu)
                {
                    // A file that cannot be accessed and a locked file get the same message.
                    case Documents.DocumentOpenResultEnu.FileNotAccessible:
                    case Documents.DocumentOpenResultEnu.FileLocked:
                        throw new Exception("Cannot insert file, file locked");

                    case Documents.DocumentOpenResultEnu.PasswordFailure:
                        throw new Exception("Cannot insert file, password failed.");

                    case Documents.DocumentOpenResultEnu.FileNotFound:
                        throw new Exception("Cannot insert file, file not found");

                    // Every other open result goes here, including results not listed above. The
                    // -1 and true arguments are passed through to Insert unchanged.
                    default:
                        activeDoc.DocCatalog.Pages.Insert(index, doc, bookmarks, attachments, properties, layers, useFilename, -1, true);
                        break;
                }
            }
            finally
            {
                // Runs after a successful insert and after any of the throws above, so the source
                // document is released either way. The null check covers a failed Open that
                // assigned nothing.
                if (doc != null)
                {
                    docs.Close(doc, false, false, false);
                }
            }
            
            return true;
        }
    }
}
