/*
 * Script command that reads a markup's custom column values. RunHelper turns the 1-based page
 * number into a page and finds the markup by ID. It builds an optional set of requested column
 * names from the remaining arguments. It then maps each passing document column name to the entry
 * in the markup's column data at that column's display order. Run returns no value, an empty
 * string, a single bare value or an encoded dictionary, depending on what came back.
 * SCmdColumnDataGetDict reuses RunHelper with its own output rule.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Windows;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;


namespace Mirilix.Script.Commands
{
    /// <summary>
    /// This class will generate a list of custom column data depending on user supplied
    /// parameters.
    /// </summary>
    internal class SCmdColumnDataGet : ASCmd
    {
        #region Fields

        public const string NAME = "ColumnDataGet";
        public const string NAME_LOWER = "columndataget";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        #endregion Fields

        #region Overrides
        
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.Normal;
            }
        }

        #endregion Overrides

        #region Internal Functions

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdColumnDataGet.NAME,
                ScriptCmdTypeEnum.Normal,
                "Retrieves the Custom Column data associated with a particular markup \r\n" +
                "and returns the data for more than one column as a string dictionary, or a \r\n" +
                "single column as a string.",
                SCmdReturnType.String);

            oHelpCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1",
                "Page Index of the markup");
            oHelpCmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty,
                "ID associated with the markup");
            oHelpCmd.AddParam("pColumn", SCmdParamType.String, true, true,
                "Column name for which the data is associated");

            oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataGet(0, “NDFJKXLKJKLDFY”)");
            oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnDataGet(0, “NDFJKXLKJKLDFY”, “Material”, “Subtotal”)");

            return oHelpCmd;
        }

        #endregion Internal Functions

        #region Constructor

        public SCmdColumnDataGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Fewer than two arguments throws. When the document has no column set, RunHelper returns
        /// null and Run returns true with no value at all, which differs from the empty string
        /// given for zero matches.
        /// </summary>
        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();
            
            if (m_oParameters.Count >= 2)
            {
                Dictionary<string, string> dictResults = RunHelper();
                if (dictResults == null)
                    return true;
                switch (dictResults.Count)
                {
                    case 0:
                        pReturnValues.Add(string.Empty);
                        break;

                    case 1:
                        // With one result only the value is returned and the column name is
                        // dropped; two or more results go through EncodeDictionary.
                        pReturnValues.Add(dictResults[dictResults.Keys.First()]);
                        break;

                    default:
                        pReturnValues.Add(ScriptUtilities.EncodeDictionary(dictResults));
                        break;
                }
            }
            else
            {
                throw new Exception("Invalid ColumnDataGet Parameters");
            }

            return true;
        }

        #endregion Overrides

        #region Protected Functions

        protected Dictionary<string, string> RunHelper()
        {
            Document oDocument = m_oScriptEngine.ActiveDocument;

            int iPageIndex;

            // The page argument is 1-based; non-integer text becomes -1 and fails the range check.
            if (Int32.TryParse(m_oParameters[0], out iPageIndex))
            {
                iPageIndex--; //Adjust page to zero based index
            }
            else
            {
                iPageIndex = -1;
            }

            // Validate specified page
            if (iPageIndex < 0 || iPageIndex >= oDocument.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid ColumnDataGetDict PageIndex");
            }

            // Get page
            Page oPage = oDocument.DocCatalog.Pages[iPageIndex];
            oPage.Annotations.Load(false);

            // Get the markup
            string sMarkupID = m_oParameters[1];
            // A missing ID and an annotation that is not a markup both give null here and throw
            // the same error.
            AnnotationMarkup oMarkup = oPage.Annotations.Find(sMarkupID) as AnnotationMarkup;
            if (oMarkup == null)
            {
                throw new Exception("Invalid Markup ID");
            }

            // Load the document columns
            BSIColumns oBSIColumns = oDocument.DocCatalog.BSIColumns;
            if (oBSIColumns == null)
                return null;
            HashSet<string> colFilter = null;
            // Column names from the third argument on form the filter, and repeated names are
            // stored once. With only two arguments colFilter stays null, and CheckFilter receives
            // it as is.
            if (m_oParameters.Count > 2)
            {
                colFilter = new HashSet<string>();
                for (int index = 2; index < m_oParameters.Count; index++)
                {
                    string columnName = m_oParameters[index];
                    if (!colFilter.Contains(columnName))
                        colFilter.Add(columnName);
                }
            }
            
            // Get all known column data for the markup
            List<string> lstColumnData = oMarkup.BSIColumnData;
            Dictionary<string, string> dictResults = new Dictionary<string, string>();
            foreach (BSIColumnItem column in oBSIColumns)
            {
                if (!CheckFilter(column.Name, colFilter))
                    continue;
                // A column's value sits at its DisplayOrder in the markup's data list. Example:
                // with three stored entries, DisplayOrder 1 reads the second entry and
                // DisplayOrder 3 is skipped. If the list is null, every column is skipped, leaving
                // an empty dictionary.
                int order = column.DisplayOrder;
                if (lstColumnData != null && order < lstColumnData.Count)
                {
                    // The indexer overwrites, so if two columns share a name, the later one in the
                    // collection wins.
                    dictResults[column.Name] = lstColumnData[order];
                }
            }
            return dictResults;
        }

        #endregion Protected Functions
    }
}
