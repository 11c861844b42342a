/*
 * Removes one markup annotation from a page of the active document. Run requires the comment
 * right, turns the 1-based page parameter into an index, loads the page's annotations without
 * rendering, looks the markup up by its ID and deletes it from the page's annotation collection.
 * Each invalid input throws an exception rather than returning false.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;

namespace Mirilix.Script.Commands
{
    class SCmdMarkupDelete : ASCmd
    {
        public const string NAME = "MarkupDelete";
        public const string NAME_LOWER = "markupdelete";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Deletes a particular markup from the active document.");

            help.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            help.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
            help.AddExample(SCmdExampleType.Script, "MarkupDelete(1, “YIBKQIOZSROMNDGD”)");

            return (help);
        }

        public SCmdMarkupDelete(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            // Exactly two parameters are required: the page number and the markup ID.
            if (m_oParameters.Count != 2)
            {
                throw (new Exception("Invalid MarkupDelete Parameters"));
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            if (oDoc.DocSecurityFlags.CanComment == false)
            {
                throw (new Exception("Permission Denied"));
            }

            // get page index
            Int32 lPageIndex;

            // For example, "3" selects index 2, while "0" or a non-number becomes -1 and is
            // rejected below, like a number above the page count.
            if (Int32.TryParse(m_oParameters[0], out lPageIndex) == true)
            {
                lPageIndex--;
            }
            else
            {
                lPageIndex = -1;
            }

            if (lPageIndex < 0 || lPageIndex >= oDoc.DocCatalog.Pages.Count)
            {
                throw (new Exception("Invalid MarkupDelete PageIndex"));
            }

            Page oPage = oDoc.DocCatalog.Pages[lPageIndex];

            oPage.Annotations.Load(false);       // dont render the page (save time)

            // get the annotation
            String oStringID = m_oParameters[1];

            // Only markup annotations can be deleted here: the as cast sends any other annotation
            // type to the invalid ID error.
            AnnotationMarkup oMarkup = oPage.Annotations.Find(oStringID) as AnnotationMarkup;

            if (oMarkup == null)
            {
                throw (new Exception("Invalid Markup ID"));
            }

            // The markup is deleted from the same page collection it was found in.
            oPage.Annotations.Delete(oMarkup);
            
            return (true);
        }
    }
}
