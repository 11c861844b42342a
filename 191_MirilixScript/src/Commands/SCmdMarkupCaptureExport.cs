/*
 * Implements the MarkupCaptureExport script command. Run finds a markup by ID on a 1-based page of
 * the active document and writes each of its attachments into a folder. The folder is either the
 * one given or one named after the markup ID, and it is created if missing. Each attachment's
 * final path is resolved and must stay inside that folder before the file is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using System.IO;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupCaptureExport : ASCmd
    {
        public const string NAME = "MarkupCaptureExport";

        public const string NAME_LOWER = "markupcaptureexport";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd scriptCmdHelp = new HelpSCmd(SCmdMarkupCaptureExport.NAME, ScriptCmdTypeEnum.Normal, "Exports the photos and videos attached to the markup.");

            scriptCmdHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            scriptCmdHelp.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            scriptCmdHelp.AddParam("pFolder", SCmdParamType.String, true, "The folder to extract the attachments to. If the folder does not exist it will be created. By default the folder will be the markup ID");

            return scriptCmdHelp;
        }

        public SCmdMarkupCaptureExport(ScriptEngine pScriptEngine, string pCmd, List<String> pParams)
            : base(pScriptEngine, pCmd, pParams)
        {
        }

        public override bool Run()
        {
            this.ReportRun();

            // Two or three parameters are accepted: the page, the markup ID and an optional
            // folder.
            if (base.m_oParameters.Count < 2 || base.m_oParameters.Count > 3)
            {
                throw new Exception("Invalid MarkupCaptureExport Parameters");
            }

            Document activeDoc = base.m_oScriptEngine.ActiveDocument;
            int pageIndex;
            // The script page number is 1-based. An unparsable value becomes -1, so it fails the
            // same range check as 0. Example: "1" gives index 0, while "0" gives -1 and throws.
            if (Int32.TryParse(base.m_oParameters[0], out pageIndex))
            {
                pageIndex--;
            }
            else
            {
                pageIndex = -1;
            }
            if (pageIndex < 0 || pageIndex >= activeDoc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid MarkupCaptureExport PageIndex");
            }

            var page = activeDoc.DocCatalog.Pages[pageIndex];
            // Annotations are loaded before Find so that the page's markups can be searched by ID.
            page.Annotations.Load(false, true);

            string markupID = base.m_oParameters[1];

            AnnotationMarkup markup = page.Annotations.Find(markupID) as AnnotationMarkup;
            if (markup == null)
            {
                throw new Exception("Invalid Markup ID");
            }

            // The default folder is the markup ID itself, taken relative to the current directory.
            string folder = markupID;
            if (base.m_oParameters.Count > 2)
            {
                folder = base.m_oParameters[2];
            }

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // The prefix always ends in a separator so that a sibling folder with a longer name
            // cannot match. For example, a base of C:\out gives the prefix C:\out\, which
            // C:\outside\a.jpg does not start with.
            string baseFolder = Path.GetFullPath(folder);
            string basePrefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? baseFolder
                : baseFolder + Path.DirectorySeparatorChar;

            foreach (var attachment in markup.Attachments)
            {
                // Resolving the combined path removes any .. segments, and Path.Combine lets a
                // rooted file name replace the base entirely. Only a result that still lies under
                // the base prefix is accepted.
                string fileToExtractTo = Path.GetFullPath(Path.Combine(baseFolder, attachment.FileName));
                if (!fileToExtractTo.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("Invalid attachment file name");
                }

                // Attachments are written one by one, so if a later name is rejected, the earlier
                // files have already been written.
                attachment.ExtractFileTo(fileToExtractTo);
            }

            return true;
        }
    }
}
