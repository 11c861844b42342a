using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.Redline;
using Mirilix.Fonts;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs.PageSet
{
	// this class is a project to host all utility functions shared between the page set tab and page set manager.
	public class PageSetUtilities
	{
		// add templates into the combobox, list and preserve the selected template
		public static void AddTemplatesToComboBox(ComboBox pComboBox)
		{
			// The selection is captured before Clear, so it can be restored after the list is
			// rebuilt. When nothing was selected, the localized default is used instead. A name
			// that is no longer in the list leaves no selection.
			string selectedTemplate = pComboBox.SelectedItem as string;
			pComboBox.Items.Clear();
			
			// A missing Categories folder leaves the combo box empty.
			List<string> templates = GetTemplates();
			if (templates == null)
			{
				return;
			}
			// The file name is shown through its display name, so the default template appears
			// under its localized label. GetTemplateName maps it back.
			foreach (string displayName in templates)
			{
				pComboBox.Items.Add(displayName);
			}
			if (string.IsNullOrEmpty(selectedTemplate))
			{
				selectedTemplate = Mirilix.Properties.Resources.StrDefaultCategoryTemplate;
			}
			pComboBox.SelectedItem = selectedTemplate;
		}

		// lists the display names of the categories templates; null when there is no templates folder
		public static List<string> GetTemplates()
		{
			string folderPath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, "Categories");
			if (!Directory.Exists(folderPath))
			{
				return null;
			}
			List<string> templateList = new List<string>();
			foreach (string filePath in Directory.GetFiles(folderPath, "*.xml"))
			{
				templateList.Add(GetDisplayTemplateName(Path.GetFileNameWithoutExtension(filePath)));
			}
			return templateList;
		}

		// returns the display name of the template where the name 'default' is replaced with the localized string
		public static string GetDisplayTemplateName(string pTemplateName)
		{
			string displayName = pTemplateName;
			if (displayName == Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default)
			{
				displayName = Mirilix.Properties.Resources.StrDefaultCategoryTemplate;
			}
			return displayName;
		}

		// inverse operation of GetDisplayTemplateName; returns the template name of the display name where the localized string 'Default' is replaced with the default template name
		public static string GetTemplateName(string pDisplayTemplateName)
		{
			string templateName = pDisplayTemplateName;
			if (templateName == Mirilix.Properties.Resources.StrDefaultCategoryTemplate)
			{
				templateName = Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default;
			}
			return templateName;
		}

		// gets the fully qualified filename of the categories template xml file
		public static string GetTemplateFileName(string pTemplateName)
		{
			string folderPath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, "Categories");
			string returnPath = Path.Combine(folderPath, pTemplateName);

			string path = returnPath;
			// The ".xml" suffix is added only for the existence check; the returned path is the
			// bare template name joined to the folder.
			if (Path.GetExtension(path).ToLower() != ".xml")
			{
				path += ".xml";
			}
			if (!File.Exists(path)) 
			{
				// A missing template saved under the legacy "AIA Standards" name falls back to the
				// default template file. The replace runs on both the probed path and the returned
				// path, so the returned path keeps its original extension handling.
				if (path.Contains("\\AIA Standards") )
				{
					path = path.Replace("AIA Standards", Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default);
				}
				
				if (File.Exists(path))
				{
					returnPath = returnPath.Replace("AIA Standards", Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default);
				}
				else
				{
					StringBuilder messageBuilder = new StringBuilder();
    				messageBuilder.AppendFormat(Resources.ErrStrCategoriesTemplateNotFound, path);
					DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Err, messageBuilder.ToString());
					dlg.ShowDialog(Redline.Core.ParentWindow);
					// An empty string signals a missing template after the user has seen the error
					// dialog.
					returnPath = string.Empty;
				}
			}
			return returnPath;
		}

		// reads the xml file into a dataset
		public static DataSet XmlFileToDataSet(string pFileName)
		{
			XmlReader reader = XmlReader.Create(pFileName, new XmlReaderSettings());
			DataSet dataSet = new DataSet();
			try
			{
				dataSet.ReadXml(reader);
			}
			finally
			{
				// The reader is closed even when ReadXml throws.
				reader.Close();
			}

			// An XML file with no tables yields the editable 12-row blank table, so callers can
			// always index Tables[0].
			if (dataSet.Tables.Count == 0)
			{
				BuildEmptyDataSet(dataSet);
			}

			return dataSet;
		}

		// used to set the category name and category index when switching document or categoriesfile
		public static void GetCategoryAndIndex(string pFileName, DataSet pDataSet, out string pCategory, out int pCategoryIndex)
		{
			pCategory = string.Empty;
			// 999 means no category matched. It is returned unchanged when the dataset is empty or
			// no filter occurs in the filename.
			pCategoryIndex = 999;
			
			if (pDataSet == null || pDataSet.Tables == null || pDataSet.Tables.Count == 0)
			{
				return;
			}
			string filename = Path.GetFileNameWithoutExtension(pFileName).ToUpper();
			int lastFoundFirstIndex = -1;
			int lastFoundFirstIndexStrLength = -1;

			for (int k = 0; k < pDataSet.Tables[0].Rows.Count; k++)
			{
				// These casts assume both columns hold strings; a DBNull cell in either column
				// throws here.
				string category = (string)pDataSet.Tables[0].Rows[k].ItemArray[0];
				string filters = (string)pDataSet.Tables[0].Rows[k].ItemArray[1];
				filters = filters.ToUpper();
				// An empty filter, such as one produced by a trailing semicolon, is skipped.
				string[] filterList = filters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string filter in filterList)
				{
					int currentIndex = filename.IndexOf(filter);
					if (currentIndex > -1)
					{
						// if a smaller index is found earlier or 
						// if at the same index, but the filter is longer that what we found, then we prefer the longer one instead.
						if (lastFoundFirstIndex < 0 ||					
							currentIndex < lastFoundFirstIndex ||
							(currentIndex == lastFoundFirstIndex && filter.Length > lastFoundFirstIndexStrLength))
						{
							lastFoundFirstIndex = currentIndex;
							lastFoundFirstIndexStrLength = filter.Length;
							pCategoryIndex = k;
							pCategory = category;
						}
					}
				}
			}
		}
		
		// add the new category into the datatable
		public static bool AddCategory(DataTable pDataTable)
		{
			bool added = false;
			DialogNewCategory dlg = new DialogNewCategory(pDataTable);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				DataRow row = pDataTable.NewRow();
				row[0] = dlg.Category;
				row[1] = dlg.Filter;
				pDataTable.Rows.Add(row);
				added = true;
			}
			return added;
		}

		// convert the datatable into a list
		public static List<string> CategoriesToList(DataTable pDataTable)
		{
			List<string> categoryList = new List<string>();
			foreach (DataRow row in pDataTable.Rows)
			{
				string category = row.ItemArray[0] == DBNull.Value ? string.Empty : (string)row.ItemArray[0];
				categoryList.Add(category);
				string filter = row.ItemArray[1] == DBNull.Value ? string.Empty : (string)row.ItemArray[1];
				categoryList.Add(filter);
			}
			return categoryList;
		}

		// convert the datatable into a list of categories
		public static List<SetsCategoryModel> CategoriesToCategoriesList(DataTable pDataTable)
		{
			List<SetsCategoryModel> categoryList = new List<SetsCategoryModel>();
			foreach (DataRow row in pDataTable.Rows)
			{
				string category = row.ItemArray[0] == DBNull.Value ? string.Empty : (string)row.ItemArray[0];
				string filter = row.ItemArray[1] == DBNull.Value ? string.Empty : (string)row.ItemArray[1];
				categoryList.Add(new SetsCategoryModel(category, filter));
			}
			return categoryList;
		}

		// are the categories modified?
		public static bool IsCategoriesModified(RangeObservableCollection<SetsCategoryModel> pCategories, List<SetsCategoryModel> pOriginalCategories)
		{
			if (pOriginalCategories == null)
			{
				return false;
			}
			return !pCategories.SequenceEqual(pOriginalCategories);
		}

		// is the categoryfile modified?
		public static bool IsCategoriesModified(DataTable pDataTable, List<string> pOriginalCategories)
		{
			// Without an original snapshot, nothing counts as modified.
			if (pOriginalCategories == null)
			{
				return false;
			}
			List<string> updatedCategories = PageSetUtilities.CategoriesToList(pDataTable);
			// The comparison is ordered and case-sensitive over flattened category/filter pairs,
			// so reordering rows counts as a change.
			return !pOriginalCategories.SequenceEqual(updatedCategories);
		}

		// get the current category index that the doc is using. the filename is used to determine.
		public static int GetCategoryIndex(string pCategory, PageSetBEXFile pPageSetBEXFile)
		{
			int categoryIndex = 999;
			DataSet dataSet = pPageSetBEXFile.GetCategoryDataSet();
			// A document with no category type always maps to index 999, whatever its dataset
			// holds.
			if (pPageSetBEXFile.GetCategoryType() == PageSetBEXFile.CategoryType.None)
			{
				return categoryIndex;
			}
			return DoGetCategoryIndex(pCategory, dataSet);
		}

		// helper to GetCategoryIndex
		public static int DoGetCategoryIndex(string pCategory, DataSet pCategoryDataSet)
		{
			int categoryIndex = 999;
			if (pCategoryDataSet == null || pCategoryDataSet.Tables == null || pCategoryDataSet.Tables.Count == 0)
			{
				return categoryIndex;
			}

			for (int k = 0; k < pCategoryDataSet.Tables[0].Rows.Count; k++)
			{
				string category = (string)pCategoryDataSet.Tables[0].Rows[k].ItemArray[0];
				// The match here is exact and case-sensitive; the first matching row wins.
				if (pCategory == category)
				{
					categoryIndex = k;
					break;
				}
			}
			return categoryIndex;
		}

		// build the tempory file name for pdf to be placed in the preference folder. the name cannot be too long or the file may not be created.
		public static string TempFileName(string pFileName)
		{
			string path = Path.GetDirectoryName(pFileName);
			string filename = Path.GetFileNameWithoutExtension(pFileName);
			StringBuilder tempFileName = new StringBuilder();
			// The name stays short and fixed in shape whatever the source path length: hex hash of
			// the folder, hex folder length, and hex hash of the file name, for example
			// "1A2B3C-2F-9D8E7F.pdf". Files with the same name in different folders differ through
			// the folder part.
			tempFileName.Append(StringUtil.GetHashCode(path).ToString("X"));
			tempFileName.Append("-");
			tempFileName.Append(path.Length.ToString("X"));
			tempFileName.Append("-");
			tempFileName.Append(StringUtil.GetHashCode(filename).ToString("X"));
			tempFileName.Append(".pdf");
			return tempFileName.ToString();
		}

		// should the temp file be rebuilt? only rebuild if the pdf is modified.
		public static bool ShouldBuildTempFile(string pFileName, string pTempFileName)
		{
			// A missing file reports an early sentinel time from GetLastWriteTimeUtc, so a missing
			// temp file compares older and is rebuilt.
			DateTime sourceFileTime = File.GetLastWriteTimeUtc(pFileName);
			DateTime destFileTime = File.GetLastWriteTimeUtc(pTempFileName);
			return (sourceFileTime > destFileTime);
		}

		// create a dataset with 12 rows for editing
		public static void BuildEmptyDataSet(DataSet pDataSet)
		{
			DataTable dataTable = new DataTable();
			pDataSet.Tables.Add(dataTable);
			// add columns
			pDataSet.Tables[0].Columns.Add("Discipline", typeof(string));
			pDataSet.Tables[0].Columns.Add("Abbrev", typeof(string));
			// add rows
			for (int i = 0; i < 12; i++)
			{
				AddEmptyRow(dataTable);
			}
		}

		// add an empty row
		private static void AddEmptyRow(DataTable dataTable)
		{
			DataRow newRow = dataTable.NewRow();
			newRow[0] = string.Empty;
			newRow[1] = string.Empty;
			dataTable.Rows.Add(newRow);
		}

		// validate both category and filter columns.
		public static bool ValidateCategories(DataTable pDataTable)
		{
			bool valid = true;
			bool isEmpty = false;
			string duplicateCategory = string.Empty;
			List<string> categories = new List<string>();
			// check if columns are non empty and unique
			for (int i = 0; i < pDataTable.Rows.Count; i++)
			{
				// A DBNull category counts as empty and stops validation at once, before any
				// duplicate check.
				if (pDataTable.Rows[i].ItemArray[0] == DBNull.Value)
				{
					isEmpty = true;
					break;
				}
				//  process column 1
				string category = (string)pDataTable.Rows[i].ItemArray[0];
				// Fully blank rows, such as the 12 seed rows, pass and are skipped.
				if (string.IsNullOrEmpty(category))
				{
					// empty category
					// empty filter is okay, but not okay to have filters without category.
					string filter = (string)pDataTable.Rows[i].ItemArray[1];
					if (!string.IsNullOrEmpty(filter))
					{
						isEmpty = true;
						break;
					}
					continue;
				}

				// check for duplicates
				// we dont want to say Arch and ARCH to co-exist.
				string categoryUpper = category.ToUpper();
				if (categories.Contains(categoryUpper))
				{
					duplicateCategory = category;
					break;
				}
				categories.Add(categoryUpper);
			}
			if (isEmpty)
			{
				MessageBox.Show(Resources.ErrStrEmptyCategory);
				valid = false;
			}
			else if (!string.IsNullOrEmpty(duplicateCategory))
			{
				string message = String.Format(Resources.ErrStrDuplicateCategory, duplicateCategory);
				MessageBox.Show(message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
				valid = false;
			}

			return valid;
		}

		// validate filter column
		public static bool ValidateFilters(DataTable pDataTable)
		{
			bool valid = true;
			bool isEmpty = false;
			string duplicateFilter = string.Empty;

			// check if columns are non empty and unique
			List<string> filters = new List<string>();
			for (int i = 0; i < pDataTable.Rows.Count; i++)
			{
				if (pDataTable.Rows[i].ItemArray[1] == DBNull.Value)
				{
					isEmpty = true;
					break;
				}

				// process column 2 aka. filter column
				string currentFilter = (string)pDataTable.Rows[i].ItemArray[1];
				if (string.IsNullOrEmpty(currentFilter))
				{
					// if empty filter, then the category should also be empty.
					string category = (string)pDataTable.Rows[i].ItemArray[0];
					if (!string.IsNullOrEmpty(category))
					{
						isEmpty = true;
						break;
					}

				}

				// split the identifiers by semicolon
				// compare for duplicates
				string[] filterIdentifiers = currentFilter.Split(';');
				foreach (string filter in filterIdentifiers)
				{
					// Empty pieces from ";;" or a trailing ";" are ignored, so they never count as
					// duplicates.
					if (string.IsNullOrEmpty(filter))
					{
						continue;
					}
					string filterUpper = filter.ToUpper();
					// Filters must be unique across the whole table, case-insensitively, and not
					// only within a row, because GetCategoryAndIndex would otherwise match one
					// abbreviation to several categories.
					if (filters.Contains(filterUpper))
					{
						duplicateFilter = filter;
						break;
					}
					filters.Add(filterUpper);
				}
				if (!string.IsNullOrEmpty(duplicateFilter))
				{
					break;
				}
			}

			if (isEmpty)
			{
				MessageBox.Show(Resources.ErrStrEmptyCategoryFilter);
				valid = false;
			}
			else if (!string.IsNullOrEmpty(duplicateFilter))
			{
				string message = String.Format(Resources.ErrStrDuplicateCategoryFilter, duplicateFilter);
				MessageBox.Show(message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
				valid = false;
			}

			return valid;
		}

	}
}
