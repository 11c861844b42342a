/*
 * Implements the MarkupDelete script command. Run takes a 1-based page number and a markup ID,
 * checks that the active document permits commenting, loads the page's annotations, and deletes
 * the matching markup. A missing permission, an out-of-range page or an unknown ID each throws
 * before anything is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupDelete : ASCmd
    {
        public const string NAME = "MarkupDelete";

        public const string NAME_LOWER = "markupdelete";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd scriptCmdHelp = new HelpSCmd(SCmdMarkupDelete.NAME, ScriptCmdTypeEnum.Normal, "Deletes a particular markup from the active document.");

            scriptCmdHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            scriptCmdHelp.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");

            scriptCmdHelp.AddExample(SCmdExampleType.Script, "MarkupDelete(1, “YIBKQIOZSROMNDGD”)");

            return scriptCmdHelp;
        }

        public SCmdMarkupDelete(ScriptEngine pScriptEngine, string pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();

            // Exactly two parameters are accepted.
            if (base.m_oParameters.Count != 2)
            {
                throw new Exception("Invalid MarkupDelete Parameters");
            }

            DradeZa.Document activeDoc = base.m_oScriptEngine.ActiveDocument;
            // The permission check comes first, so a document that does not permit commenting
            // fails before any page or annotation is loaded.
            if (!activeDoc.DocSecurityFlags.CanComment)
            {
                throw new Exception("Permission Denied");
            }

            int pageIndex;
            // The script page number is 1-based. An unparsable value becomes -1 and fails the
            // range check. Example: "3" gives index 2, which is valid only when the document has
            // at least three pages.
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
                throw new Exception("Invalid MarkupDelete PageIndex");
            }

            var page = activeDoc.DocCatalog.Pages[pageIndex];
            // Annotations must be loaded before Find can locate the markup by ID.
            page.Annotations.Load(false, true);

            string markupID = base.m_oParameters[1];

            // An ID that matches an annotation of a type other than AnnotationMarkup also gives
            // null and is reported as an invalid ID.
            DradeZa.Annotations.AnnotationMarkup markup = page.Annotations.Find(markupID) as DradeZa.Annotations.AnnotationMarkup;
            if (markup == null)
            {
                throw new Exception("Invalid Markup ID");
            }

            // Only the one markup found by ID is deleted, and the false flag is passed through to
            // Delete unchanged.
            page.Annotations.Delete(markup, false);

            return true;
        }

    }
}
