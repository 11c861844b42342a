using System.Reflection;
using System.Xml;
using SelviDex;
using Excel = Microsoft.Office.Interop.Excel;

namespace Mirilix.SyneZa
{
    public partial class ExcelNativeDoc
    {
        /// <summary>
        /// Prints one sheet (a worksheet, chart or dialog sheet) to the PDF printer and adds its pages to the
        /// publication; the sheet's bookmark points at its first page.
        /// </summary>
        internal AddToPubDocResultEnu PlotLayoutToPubDoc(
            PubDoc pubDoc,
            string pSheetName,
            JobOpts pJobOptions,
            bool pSilent,
            bool pPlotByView,
            XmlTextWriter pXw,
            string pOutFile)
        {
            object sheet = m_oExcelDoc.Sheets.get_Item(pSheetName);
            int pageCount = GetSheetPageCount(sheet);
            int firstPage = m_iPagesPlotted;
            m_iPagesPlottedThisSheet = 0;

            PrintFunction print;
            if (sheet is Excel.Worksheet)
                print = ((Excel.Worksheet)sheet).PrintOut;
            else if (sheet is Excel.Chart)
                print = ((Excel.Chart)sheet).PrintOut;
            else
                print = ((Excel.DialogSheet)sheet).PrintOut;

            AddToPubDocResultEnu result = PrintToPubDoc(print, Missing.Value, Missing.Value, pageCount, pubDoc, pJobOptions);
            if (result != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                return result;

            string name = GetSheetNameInternal(sheet);
            if (sheet is Excel.Worksheet)
                AddWorksheetBookmark(name, firstPage);
            else if (sheet is Excel.Chart)
                AddChartBookmark(name, firstPage);
            else
                AddDialogSheetBookmark(name, firstPage);

            m_iPagesPlotted += m_iPagesPlottedThisSheet;
            return result;
        }
    }
}
