/*
 * Manages page-set category templates, which are XML files in a Categories folder under the
 * preference location. Each template loads into a DataSet whose first table has two string
 * columns: a category name at index 0 and a ';'-separated list of filters at index 1. Templates
 * are listed for combo boxes, with the stored default template name swapped for its localized
 * display name in both directions. File names are matched to categories by filter substrings, and
 * edited tables are validated with message boxes and compared against their original contents.
 * Temp PDF names are derived from hashes, and a timestamp check decides whether a temp file needs
 * rebuilding.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Tabs.PageSet;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Windows.Tabs.PageSet
{
    class PageSetUtilities
    {
        /// <summary>
        /// The current selection is read before the items are cleared so it can be restored after
        /// the list is refilled. If the Categories folder is missing, the box is left empty. If
        /// nothing was selected, the localized default template name is selected.
        /// </summary>
        public static void AddTemplatesToComboBox(ComboBox pComboBox)
        {
            string sSelectedText = (string)pComboBox.SelectedItem;
            pComboBox.Items.Clear();
            List<string> oTemplateList = GetTemplates();
            if (oTemplateList == null)
                return;
            pComboBox.Items.AddRange(oTemplateList.ToArray());
            if (string.IsNullOrEmpty(sSelectedText))
                sSelectedText = CoreLoc.Translated.StrDefaultCategoryTemplate;
            pComboBox.SelectedItem = sSelectedText;
        }

        /// <summary>
        /// Returns null rather than an empty list when the folder does not exist; callers such as
        /// AddTemplatesToComboBox rely on that to stop early. Each file name has its extension
        /// removed and is passed through GetDisplayTemplateName, so the default template appears
        /// under its translated name.
        /// </summary>
        public static List<string> GetTemplates()
        {
            List<string> templateList = new List<string>();
            string sTemplateFolder = Path.Combine(Mirilix.Core.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "Categories");
            if (!Directory.Exists(sTemplateFolder))
                return null;
            string[] dirFileList = BBDirectory.GetFilesSafe(sTemplateFolder, "*.xml");
            foreach (string sDirFile in dirFileList)
            {
                string templateName = Path.GetFileNameWithoutExtension(sDirFile);
                templateName = GetDisplayTemplateName(templateName);
                templateList.Add(templateName);
            }
            return templateList;
        }

        /// <summary>
        /// Inverse of GetTemplateName: only the stored default name is changed, and every other
        /// name passes through unchanged.
        /// </summary>
        public static string GetDisplayTemplateName(string pTemplateName)
        {
            string pDisplayTemplateName = pTemplateName;
            if (pDisplayTemplateName == WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default)
                pDisplayTemplateName = CoreLoc.Translated.StrDefaultCategoryTemplate;
            return pDisplayTemplateName;
        }

        /// <summary>
        /// Maps the localized default name back to the stored default name so it can be used to
        /// build a file path.
        /// </summary>
        public static string GetTemplateName(string pDisplayTemplateName)
        {
            string sTemplateName = pDisplayTemplateName;
            if (sTemplateName == CoreLoc.Translated.StrDefaultCategoryTemplate)
                sTemplateName = WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default;
            return sTemplateName;
        }

        /// <summary>
        /// The returned path keeps the caller's form. For "Civil" it checks
        /// ...\Categories\Civil.xml but returns ...\Categories\Civil without the extension. When
        /// the file is missing and the path contains "\AIA Standards", that name is replaced with
        /// the current default template name and tried again. If that also fails, an error dialog
        /// is shown and string.Empty is returned, which callers must treat as "no template".
        /// </summary>
        public static string GetTemplateFileName(string pTemplateName)
        {
            string sFileName = Path.Combine(Path.Combine(Mirilix.Core.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "Categories"), pTemplateName);
            string sFileNameXml = sFileName;
            if (Path.GetExtension(sFileNameXml).ToLower() != ".xml")
                sFileNameXml += ".xml";
            if (!File.Exists(sFileNameXml))
            {
                // User has trashed default template, but default template is still referenced
                if (sFileNameXml.Contains("\\AIA Standards"))
                {
                    sFileNameXml = sFileNameXml.Replace("AIA Standards", WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default);
                }
                if (File.Exists(sFileNameXml))
                    sFileName = sFileName.Replace("AIA Standards", WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default);
                else
                {
                    StringBuilder sbMsg = new StringBuilder();
                    sbMsg.AppendFormat(CoreLoc.Translated.ErrStrCategoriesTemplateNotFound, sFileNameXml);
                    DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, sbMsg.ToString());
                    oDialog.ShowDialog(Redline.Core.ParentWindow);
                    sFileName = string.Empty;
                }
            }
            return sFileName;
        }

        /// <summary>
        /// The reader is created before the try block, so a missing or unreadable file throws from
        /// XmlReader.Create with nothing to close. A file that yields no tables is given the 12
        /// blank rows from BuildEmptyDataSet, so callers can always use Tables[0].
        /// </summary>
        public static DataSet XmlFileToDataSet(string pFileName)
        {
            // The reader is closed even if ReadXml throws.
            XmlReader oReader = XmlReader.Create(pFileName, new XmlReaderSettings());
            DataSet oDataSet = new DataSet();
            try
            {
                oDataSet.ReadXml(oReader);
            }
            finally
            {
                oReader.Close();
            }
            if (oDataSet.Tables.Count == 0)
                BuildEmptyDataSet(oDataSet);
            return oDataSet;
        }

        /// <summary>
        /// Both outputs are preset to "no match" (empty category, index 999), so an empty or null
        /// data set leaves them unchanged. The name is compared in upper case without its
        /// extension. If Path rejects the name with an ArgumentException, the whole upper-cased
        /// string is used instead.
        /// </summary>
        public static void GetCategoryAndIndex(string pFileName, DataSet pDataSet, out string pCategory, out int pCategoryIndex)
        {
            pCategory = string.Empty;
            pCategoryIndex = 999;
            if (pDataSet == null || pDataSet.Tables == null || pDataSet.Tables.Count == 0)
                return;

            string sFileNameNoExt = string.Empty;
            try
            {
                sFileNameNoExt = Path.GetFileNameWithoutExtension(pFileName).ToUpper();
            }
            catch (ArgumentException)
            {
                sFileNameNoExt = pFileName.ToUpper();
            }
            int categoryLocation = -1;
            int nFilterLen = -1;
            // The earliest match position in the name wins, and at equal positions the longer
            // filter wins. For "A-101 PLAN" with rows ("Arch","A") and ("Arch Detail","A-"), both
            // match at 0, so "A-" (row 1) is chosen. An equal position and equal length keeps the
            // earlier row. Each cell must hold a string, because a DBNull cell fails the cast.
            for (int i = 0; i < pDataSet.Tables[0].Rows.Count; i++)
            {
                string category = (string)pDataSet.Tables[0].Rows[i].ItemArray[0];
                // An empty filter part, for example from a trailing ';', is skipped.
                string[] sFilterList = ((string)pDataSet.Tables[0].Rows[i].ItemArray[1]).ToUpper().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string sFilter in sFilterList)
                {
                    // Check if each filter string is found in pFileName
                    int newLocation = sFileNameNoExt.IndexOf(sFilter);
                    if (newLocation > -1)
                    {
                        // When a new match is found, check if it's a better match than the existing one
                        if ((categoryLocation < 0) ||                       // pCategory hasn't been found yet
                            (newLocation < categoryLocation) ||             // this match is found earlier in the string
                            ((newLocation == categoryLocation) && (sFilter.Length > nFilterLen)))     // possibly two identical matches, but this one is longer, ex. "UT..." and "UT-..."
                        {
                            categoryLocation = newLocation;
                            nFilterLen = sFilter.Length;
                            pCategoryIndex = i;
                            pCategory = category;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A row is added only when the modal dialog returns OK. The new row takes the dialog's
        /// category in column 0 and its filter in column 1, and the return value tells the caller
        /// whether the table changed.
        /// </summary>
        public static bool AddCategory(DataTable pDataTable, IntPtr pParentWindowHandle)
        {
            bool bReturn = false;
            DialogNewCategoryViewModel dialog = new DialogNewCategoryViewModel(pDataTable);
            if (dialog.DialogService.ShowModal(dialog, null) == BBDialogResult.OK)
            {
                DataRow oRow = pDataTable.NewRow();
                oRow[0] = dialog.Category;
                oRow[1] = dialog.Filter;
                pDataTable.Rows.Add(oRow);
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// Flattens the table into alternating name and filter entries, with DBNull stored as
        /// empty. Two tables therefore compare equal in IsCategoriesModified only if every row pair
        /// matches in the same order.
        /// </summary>
        public static List<string> CategoriesToList(DataTable pDataTable)
        {
            List<string> pReturn = new List<string>();
            foreach (DataRow oRow in pDataTable.Rows)
            {
                string sName = oRow.ItemArray[0] == DBNull.Value ? string.Empty : (string)oRow.ItemArray[0];
                pReturn.Add(sName);
                string sFilter = oRow.ItemArray[1] == DBNull.Value ? string.Empty : (string)oRow.ItemArray[1];
                pReturn.Add(sFilter);
            }
            return pReturn;
        }

        /// <summary>
        /// Uses the same DBNull-to-empty rule as CategoriesToList, but builds one SetsCategoryModel
        /// per row instead of flattening.
        /// </summary>
        public static List<SetsCategoryModel> CategoriesToCategoriesList(DataTable pDataTable)
        {
            List<SetsCategoryModel> pReturn = new List<SetsCategoryModel>();
            foreach (DataRow oRow in pDataTable.Rows)
            {
                string sName = oRow.ItemArray[0] == DBNull.Value ? string.Empty : (string)oRow.ItemArray[0];
                string sFilter = oRow.ItemArray[1] == DBNull.Value ? string.Empty : (string)oRow.ItemArray[1];
                pReturn.Add(new SetsCategoryModel(sName, sFilter));
            }
            return pReturn;
        }

        /// <summary>
        /// A null original list counts as "not modified", so nothing is reported when no snapshot
        /// was taken.
        /// </summary>
        public static bool IsCategoriesModified(DataTable pDataTable, List<string> pOriginalCategories)
        {
            if (pOriginalCategories == null)
                return false;
            return !CategoriesToList(pDataTable).SequenceEqual(pOriginalCategories);
        }

        /// <summary>
        /// Order-sensitive comparison that uses the element equality defined by SetsCategoryModel.
        /// A null original again means "not modified".
        /// </summary>
        public static bool IsCategoriesModified(RangeObservableCollection<SetsCategoryModel> observableCollection, List<SetsCategoryModel> originalCategories)
        {
            if (originalCategories == null)
                return false;
            return !observableCollection.ToList().SequenceEqual(originalCategories);
        }

        /// <summary>
        /// In NoCategories mode the index is always 999, whatever the category. The category data
        /// set is still fetched before that check.
        /// </summary>
        public static int GetCategoryIndex(string pCategory, PageSetBEXFile pPageSetBEXFile)
        {
            int nCategoryIndex = 999;
            DataSet oCategoryDataSet = pPageSetBEXFile.GetCategoryDataSet();
            if ((int)pPageSetBEXFile.CatType == (int)PageSetBEXFile.CategoriesDisplayMode.NoCategories)
                return nCategoryIndex;
            else
                return DoGetCategoryIndex(pCategory, oCategoryDataSet);
        }

        /// <summary>
        /// Exact, case-sensitive match on column 0; the first matching row's index is returned, or
        /// 999 when none matches or the data set has no tables.
        /// </summary>
        public static int DoGetCategoryIndex(string pCategory, DataSet pCategoryDataSet)
        {
            int nCategoryIndex = 999;
            if (pCategoryDataSet == null || pCategoryDataSet.Tables == null || pCategoryDataSet.Tables.Count == 0)
                return nCategoryIndex;

            for (int i = 0; i < pCategoryDataSet.Tables[0].Rows.Count; i++)
            {
                string category = (string)pCategoryDataSet.Tables[0].Rows[i].ItemArray[0];
                if (pCategory == category)
                {
                    nCategoryIndex = i;
                    break;
                }
            }
            return nCategoryIndex;
        }

        /// <summary>
        /// Builds "hash(dir)-len(dir)-hash(name).pdf", with each number in hex. A directory 12
        /// characters long contributes "C". The original extension is dropped, so "a.dwg" and
        /// "a.tif" in the same folder map to the same temp name.
        /// </summary>
        public static string TempFileName(string pFileName)
        {
            string pDir = Path.GetDirectoryName(pFileName);
            string pNameNoExt = Path.GetFileNameWithoutExtension(pFileName);

            StringBuilder oTempFile = new StringBuilder();
            oTempFile.Append(StringUtil.GetHashCode(pDir).ToString("X"));
            oTempFile.Append('-');
            oTempFile.Append(pDir.Length.ToString("X"));
            oTempFile.Append('-');
            oTempFile.Append(StringUtil.GetHashCode(pNameNoExt).ToString("X"));
            oTempFile.Append(".pdf");
            return oTempFile.ToString();
        }

        /// <summary>
        /// File.GetLastWriteTimeUtc returns its earliest possible time for a missing file instead
        /// of throwing. A missing temp file therefore yields true (rebuild), and if both are
        /// missing the result is false.
        /// </summary>
        public static bool ShouldBuildTempFile(string pFileName, string pTempFileName)
        {
            var tg = File.GetLastWriteTimeUtc(pFileName);
            var tl = File.GetLastWriteTimeUtc(pTempFileName);
            return tg > tl;
        }

        /// <summary>
        /// Adds the table and its two string columns, then 12 rows holding empty strings rather
        /// than DBNull. The validators treat such a row as the end of the list, not as an error.
        /// </summary>
        public static void BuildEmptyDataSet(DataSet pDataSet)
        {
            DataTable oDataTable = new DataTable();
            pDataSet.Tables.Add(oDataTable);
            pDataSet.Tables[0].Columns.Add("Discipline", typeof(string));
            pDataSet.Tables[0].Columns.Add("Abbrev", typeof(string));
            for (int i = 0; i < 12; i++)
            {
                AddBlankRow(oDataTable);
            }
        }

        private static void AddBlankRow(DataTable pDataTable)
        {
            DataRow oRow = pDataTable.NewRow();
            oRow[0] = string.Empty;
            oRow[1] = string.Empty;
            pDataTable.Rows.Add(oRow);
        }

        /// <summary>
        /// Rows are checked in order until the first row with an empty name. Rows after it are
        /// ignored, unless that row has a filter, which counts as an empty category. A DBNull name
        /// is also treated as empty. Names are compared in upper case, so "Arch" and "ARCH" are
        /// duplicates. Only the first problem found is reported, with empty taking priority over
        /// duplicate.
        /// </summary>
        public static bool ValidateCategories(DataTable pDataTable)
        {
            bool bSuccess = true;
            bool bEmpty = false;
            string duplicateTemplateLine1 = string.Empty;
            List<string> templateList = new List<string>();
            for (int i = 0; i < pDataTable.Rows.Count; i++)
            {
                if (pDataTable.Rows[i].ItemArray[0] == DBNull.Value)
                {
                    bEmpty = true;
                    break;
                }
                string pLine1 = (string)pDataTable.Rows[i].ItemArray[0];
                if (string.IsNullOrEmpty(pLine1))
                {
                    if (!string.IsNullOrEmpty((string)pDataTable.Rows[i].ItemArray[1]))
                    {
                        bEmpty = true;
                        break;
                    }
                    else
                        break;
                }
                string pCat = pLine1.ToUpper();
                if (templateList.Contains(pCat))
                {
                    duplicateTemplateLine1 = pLine1;
                    break;
                }
                else
                    templateList.Add(pCat);
            }
            if (bEmpty)
            {
                MessageBox.Show(CoreLoc.Translated.ErrStrEmptyCategory);
                bSuccess = false;
            }
            else if (!string.IsNullOrEmpty(duplicateTemplateLine1))
            {
                MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrDuplicateCategory, duplicateTemplateLine1),
                                string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Duplicates are checked across every filter part of every row, not only within one row.
        /// For rows "A;B" and "b", the part "b" is reported in its own casing. A row with a name
        /// but no filter is an empty-filter error. Scanning stops at the first row with neither,
        /// and empty parts from extra ';' are skipped.
        /// </summary>
        public static bool ValidateFilters(DataTable pDataTable)
        {
            bool bSuccess = true;
            bool bEmpty = false;
            string duplicateTemplateLine2 = string.Empty;
            List<string> templateList = new List<string>();
            for (int i = 0; i < pDataTable.Rows.Count; i++)
            {
                if (pDataTable.Rows[i].ItemArray[1] == DBNull.Value)
                {
                    bEmpty = true;
                    break;
                }
                string pLine2 = (string)pDataTable.Rows[i].ItemArray[1];
                if (string.IsNullOrEmpty(pLine2))
                {
                    if (!string.IsNullOrEmpty((string)pDataTable.Rows[i].ItemArray[0]))
                    {
                        bEmpty = true;
                        break;
                    }
                    else
                        break;
                }
                string[] sLine2Arr = pLine2.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string pFilter in sLine2Arr)
                {
                    string pFil = pFilter.ToUpper();
                    if (templateList.Contains(pFil))
                    {
                        duplicateTemplateLine2 = pFilter;
                        break;
                    }
                    else
                        templateList.Add(pFil);
                }
                if (!string.IsNullOrEmpty(duplicateTemplateLine2))
                    break;
            }
            if (bEmpty)
            {
                MessageBox.Show(CoreLoc.Translated.ErrStrEmptyCategoryFilter);
                bSuccess = false;
            }
            else if (!string.IsNullOrEmpty(duplicateTemplateLine2))
            {
                MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrDuplicateCategoryFilter, duplicateTemplateLine2),
                                string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                bSuccess = false;
            }
            return bSuccess;
        }
    }
}
