/*
 * Writes Custom Column values onto one markup from an encoded string dictionary. Run requires
 * exactly three parameters: a 1-based page number, a markup ID and the encoded data. It checks
 * that the document allows commenting and then finds the markup. The data is decoded, and each key
 * that matches the name of a non-formula column is stored at that column's display-order slot on
 * the markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using static DradeZa.Document;
using Mirilix.Core.Utilities;

namespace Mirilix.Script.Commands
{
    internal class SCmdColumnDataSet : ASCmd
    {
        public const string NAME = "ColumnDataSet";
        public const string NAME_LOWER = "columndataset";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType => SCmdColumnDataSet.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdColumnDataSet.NAME, SCmdColumnDataSet.CMD_TYPE, "Sets Custom Column data for a particular markup.");
            help.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            help.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            help.AddParam("pData", SCmdParamType.String, false, "{'':''}", "Custom Column data as a string dictionary");
            help.AddExample(SCmdExampleType.Script, "ColumnDataSet(0, “NDFJKXLKJKLDFY”, “{'Material':'Glass'}”)");
            return help;
        }
        public SCmdColumnDataSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            // Require 3 parameters
            if (m_oParameters.Count == 3)
            {
                Document activeDocument = this.m_oScriptEngine.ActiveDocument;
                // Make sure we are allowed to insert and modify annotations
                if (!activeDocument.DocSecurityFlags.CanComment)
                    throw new Exception("Permission Denied");
                int result;
                // Page numbers are 1-based: "1" becomes index 0, and unparsable text becomes -1
                // and is rejected.
                int _pPageIndex = int.TryParse(this.m_oParameters[0], out result) ? result - 1 : -1;
                if (_pPageIndex < 0 || _pPageIndex >= activeDocument.DocCatalog.Pages.Count)
                    throw new Exception("Invalid ColumnDataSet PageIndex");
                Page page = activeDocument.DocCatalog.Pages[_pPageIndex];
                // Annotations must be loaded before Find so that the markup can be located by ID.
                page.Annotations.Load(false, true);
                string _pMarkupID = this.m_oParameters[1];
                AnnotationMarkup annotationMarkup = page.Annotations.Find(_pMarkupID) as AnnotationMarkup;
                if (annotationMarkup == null)
                    throw new Exception("Invalid Markup ID");
                BSIColumns bsiColumns = activeDocument.DocCatalog.BSIColumns;
                // A document without column definitions gives a successful no-op, and the data
                // parameter is never decoded.
                if (bsiColumns == null)
                    return true;
                // Example: "{'Material':'Glass'}" gives one key, Material, with the value Glass.
                Dictionary<string, string> _pData = ScriptUtilities.DecodeDictionary(this.m_oParameters[2]);
                foreach (string key in _pData.Keys)
                {
                    foreach (BSIColumnItem bsiColumnItem in bsiColumns)
                    {
                        // Keys are matched by exact, case-sensitive name. Keys that match no
                        // column are ignored without error. Formula columns are skipped, so their
                        // values are never overwritten.
                        if ((key == bsiColumnItem.Name) && !(bsiColumnItem is BSIColumnItemFormula))
                            annotationMarkup.SetBSIColumnData(bsiColumnItem.DisplayOrder, _pData[key]);
                    }
                }
            }
            else
                throw new Exception("Invalid ColumnDataSet Parameters");
            return true;
        }
    }
}
