/*
 * Reads custom column values stored on one markup annotation and returns them as a single script
 * value. Run resolves the page from a 1-based index, loads that page's annotations and finds the
 * markup by ID. It then walks the document's column definitions and takes each kept column's value
 * from the markup's data list at that column's DisplayOrder. The collected values come back as one
 * string whose shape depends on how many were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using DradeZa.Columns;
using DradeZa.Annotations;

namespace DradeZa.Script.Commands
{
    class SCmdColumnDataGet : ASCmd
    {
        public const string NAME = "ColumnDataGet";
        public const string NAME_LOWER = "columndataget";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Retrieves the Custom Column data associated with a particular markup \r\nand returns the data for more than one column as a string dictionary, or a \r\nsingle column as a string.", SCmdReturnType.String);
            l_oHelpCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            l_oHelpCmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            l_oHelpCmd.AddParam("pColumn", SCmdParamType.String, true, true, "Column name for which the data is associated");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataGet(0, “NDFJKXLKJKLDFY”)");
            l_oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataGet(0, “NDFJKXLKJKLDFY”, “Material”, “Subtotal”)");
            return l_oHelpCmd;
        }

        public SCmdColumnDataGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();

            if (m_oParameters.Count >= 2)
            {

                Document l_oDoc = m_oScriptEngine.ActiveDocument;

                int l_nPageIndex;
                // The page parameter is 1-based: "1" maps to index 0. "0", a negative number or
                // non-numeric text ends up below zero and is rejected by the range check.
                if (!int.TryParse(m_oParameters[0], out l_nPageIndex))
                    l_nPageIndex = -1;
                else
                    l_nPageIndex--;

                if (l_nPageIndex < 0 || l_nPageIndex >= l_oDoc.DocCatalog.Pages.Count)
                    throw new Exception("Invalid ColumnDataGet PageIndex");
                
                Page l_oPage = l_oDoc.DocCatalog.Pages[l_nPageIndex];
                l_oPage.LoadAnnotations(false);

                string l_NM = m_oParameters[1];

                AnnotationMarkup l_oMarkup = l_oPage.FindAnnotation(l_NM) as AnnotationMarkup;
                // An ID that matches nothing and an ID whose annotation is not an AnnotationMarkup
                // both throw.
                if (l_oMarkup == null)
                    throw new Exception("Invalid Markup ID");
                

                BSIColumns l_oCols = l_oDoc.DocCatalog.BSIColumns;
                // With no column definitions the command succeeds with an empty return list rather
                // than a list holding an empty string.
                if (l_oCols == null)
                    return true;

                // Stays null when only the page and ID are given. Any further parameters are
                // column names, and duplicate names collapse into one entry.
                HashSet<string> l_oColFilter = null;

                if (m_oParameters.Count > 2)
                {
                    l_oColFilter = new HashSet<string>();

                    for (int i = 2; i < m_oParameters.Count; i++)
                    {
                        string l_oCol = m_oParameters[i];
                        if (!l_oColFilter.Contains(l_oCol))
                            l_oColFilter.Add(l_oCol);
                    }
                }

                List<string> l_oMarkupData = l_oMarkup.BSIColumnData;

                Dictionary<string, string> l_oColData = new Dictionary<string, string>();

                foreach (BSIColumnItem l_oCol in l_oCols)
                {
                    if(!CheckFilter(l_oCol.Name, l_oColFilter))
                        continue;

                    // Markup data is positional: a column's value sits at its DisplayOrder. A
                    // column whose position lies past the end of the data, or any column when the
                    // markup has no data, is left out.
                    int l_nIndex = l_oCol.DisplayOrder;
                    if(l_oMarkupData != null && l_nIndex < l_oMarkupData.Count)
                    {
                        l_oColData[l_oCol.Name] = l_oMarkupData[l_nIndex];
                    }
                    
                }

                // Example: no matches give "", a single match such as Material=Glass gives
                // "Glass", and two or more matches give the dictionary encoded by
                // ScriptUtilities.EncodeDictionary.
                switch (l_oColData.Count)
                {
                    case 0:
                        pReturnValues.Add(string.Empty);
                        break;
                    case 1:
                        pReturnValues.Add(l_oColData[Enumerable.First(l_oColData.Keys)]);
                        break;
                    default:
                        pReturnValues.Add(ScriptUtilities.EncodeDictionary(l_oColData));
                        break;
                }

            }
            else
                throw new Exception("Invalid ColumnDataGet Parameters");

            return true;

        }
    }
}
