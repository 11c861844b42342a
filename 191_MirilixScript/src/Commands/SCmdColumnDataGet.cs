/*
 * Reads the Custom Column values stored on one markup and returns them as a script value.
 * RunHelper finds the page and markup from the first two parameters and takes the optional
 * remaining parameters as a set of column names. It then picks each column's value out of the
 * markup's data list by the column's display order. Run turns the resulting dictionary into a
 * single string. RunHelper is protected so that the dictionary-only variant can reuse the same
 * lookup.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Columns;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using System.Linq;

namespace Mirilix.Script.Commands
{
    internal class SCmdColumnDataGet : ASCmd
    {
        public const string NAME = "ColumnDataGet";
        public const string NAME_LOWER = "columndataget";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType => SCmdColumnDataGet.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdColumnDataGet.NAME, SCmdColumnDataGet.CMD_TYPE, "Retrieves the Custom Column data associated with a particular markup \r\nand returns the data for more than one column as a string dictionary, or a \r\nsingle column as a string.", SCmdReturnType.String);
            help.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            help.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            help.AddParam("pColumn", SCmdParamType.String, true, true, "Column name for which the data is associated");
            help.AddExample(SCmdExampleType.Script, "ColumnDataGet(0, “NDFJKXLKJKLDFY”)");
            help.AddExample(SCmdExampleType.Script, "ColumnDataGet(0, “NDFJKXLKJKLDFY”, “Material”, “Subtotal”)");
            return help;
        }
        public SCmdColumnDataGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run(out List<string> pReturnValues)
        {
            this.ReportRun();
            pReturnValues = new List<string>();
            // At least the page and markup ID are required. Fewer parameters throw instead of
            // returning an empty value.
            if (this.m_oParameters.Count >= 2)
            {
                Dictionary<string, string> data = this.RunHelper();
                // When the document has no column definitions the command succeeds with no return
                // value at all. This is different from the single empty string returned when no
                // column matched.
                if (data == null)
                    return true;
                // The result's shape depends on how many columns matched. None gives an empty
                // string, exactly one gives the bare value, and two or more give the encoded
                // dictionary.
                switch (data.Count)
                {
                    case 0:
                        pReturnValues.Add(string.Empty);
                        break;
                    case 1:
                        pReturnValues.Add(data[data.Keys.First<string>()]);
                        break;
                    default:
                        pReturnValues.Add(ScriptUtilities.EncodeDictionary(data));
                        break;
                }
            }
            else
                throw new Exception("Invalid ColumnDataGet Parameters");
            return true;
        }

        protected Dictionary<string, string> RunHelper()
        {
            Document activeDocument = this.m_oScriptEngine.ActiveDocument;
            int result;
            // Script page numbers are 1-based. "1" becomes index 0, and non-numeric text becomes
            // -1, which fails the range check below.
            int _pPageIndex = int.TryParse(this.m_oParameters[0], out result) ? result - 1 : -1;
            if (_pPageIndex < 0 || _pPageIndex >= activeDocument.DocCatalog.Pages.Count)
                throw new Exception("Invalid ColumnDataGetDict PageIndex");
            Page page = activeDocument.DocCatalog.Pages[_pPageIndex];
            // Annotations are loaded before Find so that a markup on a page not loaded yet can
            // still be found by ID.
            page.Annotations.Load(false, true);
            string _pMarkupID = this.m_oParameters[1];
            // A missing ID and an annotation that is not an AnnotationMarkup both end in the same
            // error.
            AnnotationMarkup annotationMarkup = page.Annotations.Find(_pMarkupID) as AnnotationMarkup;
            if (annotationMarkup == null)
                throw new Exception("Invalid Markup ID");
            BSIColumns bsiColumns = activeDocument.DocCatalog.BSIColumns;
            if (bsiColumns == null)
                return null;
            HashSet<string> _pFilter = null;
            // Names after the first two parameters restrict the output to those columns. Repeated
            // names fold into the set. With no names the filter stays null and is passed that way
            // to CheckFilter.
            if (this.m_oParameters.Count > 2)
            {
                _pFilter = new HashSet<string>();
                for (int index = 2; index < this.m_oParameters.Count; ++index)
                {
                    string columnName = this.m_oParameters[index];
                    if (!_pFilter.Contains(columnName))
                        _pFilter.Add(columnName);
                }
            }
            List<string> bsiColumnData = annotationMarkup.BSIColumnData;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (BSIColumnItem bsiColumnItem in bsiColumns)
            {
                if (this.CheckFilter(bsiColumnItem.Name, _pFilter))
                {
                    int displayOrder = bsiColumnItem.DisplayOrder;
                    // A column's value sits at its DisplayOrder position in the markup's data
                    // list. Example: DisplayOrder 3 with a data list of 2 entries leaves that
                    // column out of the result entirely. A markup with no data list yields an
                    // empty dictionary.
                    if (bsiColumnData != null && displayOrder < bsiColumnData.Count)
                        dictionary[bsiColumnItem.Name] = bsiColumnData[displayOrder];
                }
            }
            return dictionary;
        }
    }
}
