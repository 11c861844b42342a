/*
 * Writes custom column values onto one markup of the active document from a script call that gives
 * a 1-based page number, a markup ID and an encoded dictionary of column names to values. Run
 * checks the comment permission, resolves the page, loads its annotations without rendering and
 * finds the markup before it looks at the document's column set. Each dictionary key is matched by
 * name against the document's columns, and the value is stored under the matching column's display
 * order.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Columns;

namespace Mirilix.Script.Commands
{
    class SCmdColumnDataSet : ASCmd
    {
        public const string NAME = "ColumnDataSet";
        public const string NAME_LOWER = "columndataset";
        /// <summary>
        /// Reported through CmdType and also passed into the help entry, so both always name the
        /// same type.
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Sets Custom Column data for a particular markup.");

            help.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            help.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
            help.AddParam("pData", SCmdParamType.String, false, "{'':''}", "Custom Column data as a string dictionary");
            help.AddExample(SCmdExampleType.Script, "ColumnDataSet(0, “NDFJKXLKJKLDFY”, “{'Material':'Glass'}”)");

            return (help);
        }

        public SCmdColumnDataSet(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            // Exactly three parameters are required; any other count falls to the else branch and
            // throws.
            if (m_oParameters.Count == 3)
            {
                Document oDoc = m_oScriptEngine.ActiveDocument;

                // CanComment here, because settings data is like adding a comment
                if (oDoc.DocSecurityFlags.CanComment == false)
                {
                    throw (new Exception("Permission Denied"));
                }

                // get page index
                Int32 lPageIndex;

                // Script page numbers are 1-based, so "1" becomes index 0. A non-numeric value
                // becomes -1, and the range check below rejects it, as it rejects "0" (which
                // becomes -1) or a number above the page count, e.g. "6" on a five-page document
                // gives 5.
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
                    throw (new Exception("Invalid ColumnDataSet PageIndex"));
                }

                Page oPage = oDoc.DocCatalog.Pages[lPageIndex];

                oPage.Annotations.Load(false);       // dont render the page (save time)

                // get the annotation
                String oStringID = m_oParameters[1];

                // The as cast turns an annotation that is not a markup into null, so it is
                // reported as an invalid ID, just like an ID that finds nothing.
                AnnotationMarkup oMarkup = oPage.Annotations.Find(oStringID) as AnnotationMarkup;

                if (oMarkup == null)
                {
                    throw (new Exception("Invalid Markup ID"));
                }

                // so we got the page and we got the markup, lets get the Columns
                BSIColumns oBSI = oDoc.DocCatalog.BSIColumns;

                // With no column set the command succeeds without decoding the data string, after
                // the page and markup have already been validated.
                if (oBSI == null)
                {
                    // we don't have any Custom Columns
                    return (true);
                }

                // ok so let's parse the dictionary
                Dictionary<String, String> oData = ScriptUtilities.DecodeDictionary(m_oParameters[2]);

                // Keys that match no column are ignored, and if several columns share a name, each
                // one receives the value.
                foreach (String oNameTag in oData.Keys)
                {
                    foreach (BSIColumnItem oBColumn in oBSI)
                    {
                        // search all BSIColumns to find the displayOrder for each tag
                        if (oBColumn.Name == oNameTag &&
                            oBColumn is BSIColumnItemFormula == false)      // not allowed to set formulas
                        {
                            // The value is stored by the column's display order, not by its name.
                            oMarkup.SetBSIColumnData(oBColumn.DisplayOrder, oData[oNameTag]);
                        }
                    }
                }
            }
            else
            {
                throw (new Exception("Invalid ColumnDataSet Parameters"));
            }
          
            return (true);
        }
    }
}
