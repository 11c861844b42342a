/*
 * Writes custom column values onto one markup annotation in the active document. Run checks the
 * comment permission and resolves the page from a 1-based index and the markup by ID, as
 * ColumnDataGet does. It then decodes the third parameter as a string dictionary and stores each
 * value at the DisplayOrder of every column whose name matches.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using DradeZa.Columns;
using DradeZa.Annotations;

namespace DradeZa.Script.Commands
{
    class SCmdColumnDataSet : ASCmd
    {
        public const string NAME = "ColumnDataSet";
        public const string NAME_LOWER = "columndataset";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Sets Custom Column data for a particular markup.");
            l_oHelpCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            l_oHelpCmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            l_oHelpCmd.AddParam("pData", SCmdParamType.String, false, "{'':''}", "Custom Column data as a string dictionary");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataSet(0, “NDFJKXLKJKLDFY”, “{'Material':'Glass'}”)");
            return l_oHelpCmd;
        }

        public SCmdColumnDataSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // Exactly three parameters are required: page, markup ID and the encoded dictionary.
            // Any other count throws.
            if (m_oParameters.Count == 3)
            {
                Document l_oDoc = m_oScriptEngine.ActiveDocument;

                // The permission is checked before any lookup, so a document without comment
                // rights fails even when the page or ID is also invalid.
                if(!l_oDoc.DocSecurityFlags.CanComment)
                    throw new Exception("Permission Denied");

                int l_nPageIndex;
                // 1-based as in ColumnDataGet: "1" is the first page, while "0" or non-numeric
                // text fails the range check.
                if (!int.TryParse(m_oParameters[0], out l_nPageIndex))
                    l_nPageIndex = -1;
                else
                    l_nPageIndex--;

                if (l_nPageIndex < 0 || l_nPageIndex >= l_oDoc.DocCatalog.Pages.Count)
                    throw new Exception("Invalid ColumnDataSet PageIndex");

                Page l_oPage = l_oDoc.DocCatalog.Pages[l_nPageIndex];
                l_oPage.LoadAnnotations(false);

                string l_NM = m_oParameters[1];

                AnnotationMarkup l_oMarkup = l_oPage.FindAnnotation(l_NM) as AnnotationMarkup;
                if (l_oMarkup == null)
                    throw new Exception("Invalid Markup ID");
                
                BSIColumns l_oCols = l_oDoc.DocCatalog.BSIColumns;
                // With no column definitions there is nothing to write; the command still reports
                // success and the dictionary is never decoded.
                if (l_oCols == null)
                    return true;

                Dictionary<string, string> l_oNewColData = ScriptUtilities.DecodeDictionary(m_oParameters[2]);

                // Names are compared with ==, so matching is exact and case-sensitive. Keys with
                // no matching column are ignored, and formula columns are skipped so they are
                // never written. Example: {'Material':'Glass'} stores Glass at the Material
                // column's DisplayOrder.
                foreach (string l_sColName in l_oNewColData.Keys)
                {
                    foreach (BSIColumnItem l_oCol in l_oCols)
                    {
                        if (l_oCol.Name == l_sColName && !(l_oCol is BSIColumnItemFormula))
                        {
                            l_oMarkup.SetBSIColumnData(l_oCol.DisplayOrder, l_oNewColData[l_sColName]);
                        }
                    }
                }

            }
            else
                throw new Exception("Invalid ColumnDataSet Parameters");

            return true;
        }
    }
}
