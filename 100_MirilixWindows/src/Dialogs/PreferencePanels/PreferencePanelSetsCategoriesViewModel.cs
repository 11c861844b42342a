/*
 * Edits a list of page-set categories, each a name and filter pair, that is read from and written
 * to XML template files and shown through bound collections and relay commands. The constructor
 * creates the commands and then loads settings, which fill the template list and select the
 * default template. Setting SelectedTemplate runs SelectedTemplateChanged, which may ask the user
 * to save and then reads the chosen file into Categories. OriginalCategories holds the state as
 * last loaded or saved, and comparing it with Categories decides whether save prompts appear and
 * whether Save is enabled. Loading copies the chosen files into the preferences Categories folder
 * before they are listed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Redline;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Core.Utilities.GUI;
using System.IO;

using static Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Windows.Dialogs.PreferencePanels
	{
		public class PreferencePanelSetsCategoriesViewModel : WindowViewModel
		{
			//Original declarations
			readonly PreferencePanelSetsOptionsViewModel _optionsViewModel;
			/// <summary>
			/// Table and column names used when checking loaded tables and when writing a template;
			/// Discipline holds a category's name and Abbrev its filter, as CategoriesSource shows.
			/// </summary>
			const string KEY_CATEGORY = "Category";
			const string KEY_DISCIPLINE = "Discipline";
			const string KEY_ABBREV = "Abbrev";
			/// <summary>
			/// Full path read by XMLToDataGridView and written by SaveTemplate; it is empty while
			/// the placeholder new template is selected.
			/// </summary>
			string FileName;
			string TemplateName;
			/// <summary>
			/// Value SelectedTemplate held before its last change, restored when the user cancels
			/// the save prompt.
			/// </summary>
			string PreviousTemplate;
			static readonly FileDialogFilter[] OPEN_FILE_FILTERS = FileDialogFilter.Create(StrFilterXMLFiles1);
			/// <summary>
			/// Categories as last loaded or saved, used as the baseline by IsCategoriesModified.
			/// </summary>
			protected List<SetsCategoryModel> OriginalCategories;

			/// <summary>
			/// Shared by all instances; LoadSettings selects from it with Single, so the stored
			/// preference must match exactly one of these two values.
			/// </summary>
			static readonly IEnumerable<DropDownItem<PageSetBEXFile.CategorizeBy>> _assignToCategoriesBy = new List<DropDownItem<PageSetBEXFile.CategorizeBy>>
			{
				new DropDownItem<PageSetBEXFile.CategorizeBy>(PageSetBEXFile.CategorizeBy.FileName, StrFileName),
				new DropDownItem<PageSetBEXFile.CategorizeBy>(PageSetBEXFile.CategorizeBy.TagDrawingNumber, StrTagDrawingNumber)
			};

			const string FOLDER_CATEGORIES = "Categories";

			public RangeObservableCollection<SetsCategoryModel> Categories { get; private set; } = new RangeObservableCollection<SetsCategoryModel>();

			/// <summary>
			/// Multi-selection that RemoveCategory removes, while SelectedCategory alone drives the
			/// Edit and Remove can-execute checks.
			/// </summary>
			public ObservableCollection<SetsCategoryModel> SelectedCategories { get; set; }
			SetsCategoryModel _selectedCategory;

			/// <summary>
			/// Names shown in the template combo box, exposed through Template.
			/// </summary>
			readonly RangeObservableCollection<string> _template = new RangeObservableCollection<string>();

			/// <summary>
			/// Cached by EnableDisableSaveButton and read by CanSaveTemplate.
			/// </summary>
			bool _enableSaveTemplate;

			/// <summary>
			/// The commands must exist before LoadSettings runs, because selecting the default
			/// template raises CanExecuteChanged on NewTemplateCommand.
			/// </summary>
			public PreferencePanelSetsCategoriesViewModel(PreferencePanelSetsOptionsViewModel optionsViewModel)
			{
				_optionsViewModel = optionsViewModel;
				SelectedCategories = new RangeObservableCollection<SetsCategoryModel>();
				AddCategoryCommand = new RelayCommand<object>(a => AddCategory());
				EditCategoryCommand = new RelayCommand<object>(a => EditCategory(), s => CanEditCategory());
				RemoveCategoryCommand = new RelayCommand<object>(a => RemoveCategory(), s => CanRemoveCategory());
				NewTemplateCommand = new RelayCommand<object>(a => NewTemplate(), s => CanAddNewTemplate());
				LoadTemplateCommand = new RelayCommand<object>(a => LoadTemplate());
				SaveTemplateCommand = new RelayCommand<object>(a => SaveTemplate(), s => CanSaveTemplate());
				SaveAsTemplateCommand = new RelayCommand<object>(a => SaveAsTemplate());
				LoadSettings();
			}

			/// <summary>
			/// Only the categorize-by choice is written back to preferences.
			/// </summary>
			public void UpdateSettings()
			{
				WinPreferences.Keg.PageSetCategoriesDefaultCategorizeBy = SelectedAssignToCategoriesBy.Value;
			}
			/// <summary>
			/// Determines if the data stored in the data grid needs to be validated.
			/// If the data needs to be validated, then it is and the data is checked against
			/// what is already in the categories. If the data is not valid, then it does not save.
			/// </summary>
			/// <returns>True if a validation error exists</returns>
			public bool ValidateSettings()
			{
				// The validators run only when categories differ from the baseline, and both run
				// even when the first one fails.
				bool validationError = false;
				if (IsCategoriesModified())
				{
					if (!ValidateCategories())
						validationError = true;
					if (!ValidateFilters())
						validationError = true;
				}
				// After validation passes, the result also depends on the user's answer to the
				// save prompt in CheckForSave.
				if (!validationError)
					validationError = !CheckForSave();

				return validationError;
			}

			public SetsCategoryModel SelectedCategory
			{
				get
				{
					return _selectedCategory;
				}
				set
				{
					// A real change makes the Remove command re-query CanRemoveCategory.
					if (_selectedCategory != value)
					{
						_selectedCategory = value;
						RemoveCategoryCommand.RaiseCanExecuteChanged();
					}
				}
			}

			void LoadSettings()
			{
				//read the default template
				TemplateName = WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default;
				FileName = PageSetUtilities.GetTemplateFileName(TemplateName) + ".xml";

				//read the AssignToCategoriesBy
				SelectedAssignToCategoriesBy = AssignToCategoriesBy.Single(ac => ac.Value == WinPreferences.Keg.PageSetCategoriesDefaultCategorizeBy);

				//load templates
				AddTemplatesToComboBox();
			}


			/// <summary>
			/// The categorize-by choice is enabled only while the options panel's category mode is
			/// Auto.
			/// </summary>
			public bool AssignToCategoriesByEnabled => _optionsViewModel.SelectedCategories.Value == WinPreferences.CategoriesEnum.Auto;

			SetsCategoryModel AddNewRow(string pValue1, string pValue2)
			{
				SetsCategoryModel newSetsModel = new SetsCategoryModel(pValue1, pValue2);
				return newSetsModel;
			}

			void AddTemplatesToComboBox()
			{
				// If GetTemplates returns null, the list stays empty and no template is selected.
				_template.Clear();
				List<string> templateOptions = PageSetUtilities.GetTemplates();
				if (templateOptions == null) return;
				foreach (string template in templateOptions)
				{
					_template.Add(template);
				}
				//put the text box on the default template location, default template is null in the BBT config file
				SelectedTemplate = Template.Single(re => re == StrDefaultCategoryTemplate);
			}

			/// <summary>
			/// Runs after _selectedTemplate already holds the new value, while TemplateName and
			/// FileName still describe the previous template.
			/// </summary>
			void SelectedTemplateChanged()
			{
				bool cancel = false;
				// IsNewTemplate still tests the previous template here, so leaving an unmodified
				// placeholder template removes its entry from the list.
				if (!IsCategoriesModified())
				{
					if (IsNewTemplate)
						_template.Remove(NewTemplateName);
				}
				else
				{
					cancel = CheckForSave();
				}

				if (cancel)
				{
					// The backing field is reset directly, so the setter does not run again; the
					// setter then raises PropertyChanged, which lets the bound combo box show the
					// previous value.
					_selectedTemplate = PreviousTemplate;
				}
				else
				{
					TemplateName = SelectedTemplate;
					String fileNameWithoutExtension = TemplateName;
					// A saved template's display name is mapped to its file path through
					// PageSetUtilities and loaded, while the placeholder template gets an empty
					// FileName because it has no file until Save As.
					if (!IsNewTemplate)
					{
						fileNameWithoutExtension = PageSetUtilities.GetTemplateName(fileNameWithoutExtension) + ".xml";
						FileName = PageSetUtilities.GetTemplateFileName(fileNameWithoutExtension);
						XMLToDataGridView();
					}
					else
						FileName = String.Empty;
				}
			}

			/// <summary>
			/// Checks if data in the grid needs to be saved
			/// If the data doesn't need to be validated, then it
			/// checks to see if the user has switched up the template.
			/// Checks to see if categories are modified
			/// </summary>
			/// <returns> true if user wants to cancel </returns>
			protected virtual bool CheckForSave()
			{
				// Yes saves to the current file, or goes through Save As for the placeholder
				// template; No reloads the template names from disk, which drops the placeholder
				// entry; Cancel returns true.
				bool cancel = false;
				if (IsCategoriesModified())
				{
					const AlertButtons buttons = AlertButtons.YesNoCancel;
					const AlertIcons icon = AlertIcons.Question;
					var buttonPressed = DialogService.ShowAlert(StrSaveCategoryTemplate, StrSaveChanges, buttons, icon);
					if (buttonPressed == BBDialogResult.Cancel)
						cancel = true;
					else if (buttonPressed == BBDialogResult.Yes)
					{
						if (!IsNewTemplate)
							SaveTemplate();
						else
							SaveAsTemplate();
					}
					else
					{
						List<string> templateOptions = PageSetUtilities.GetTemplates();
						Template.SuspendNotification();
						Template.Clear();
						Template.AddRange(templateOptions);
						Template.ResumeNotification();
					}
				}
				return cancel;
			}

			/// <summary>
			/// Converts a XML file into a categoryDataSet
			/// and loads the data into a data grid view.
			/// </summary>
			protected virtual void XMLToDataGridView()
			{
				// Keeps only tables with exactly two columns, Discipline and Abbrev, each found
				// under its key or its localized name; for example, a table with Discipline,
				// Abbrev and Notes has three columns and is removed.
				DataSet dataset = PageSetUtilities.XmlFileToDataSet(FileName);
				var tablesToRemove = new List<DataTable>();
				foreach (DataTable table in dataset.Tables)
				{
					// Tables that are not a two-column category table are removed
					bool containsExtraColumn = table.Columns.Count != 2 || // Extra columns would be evident in a strange categories file
											   (!table.Columns.Contains(KEY_DISCIPLINE) && !table.Columns.Contains(StrDiscipline)) || // Each column may be stored under its key or its localized name
											   !table.Columns.Contains(KEY_ABBREV) && !table.Columns.Contains(StrAbbrev);

					if (containsExtraColumn)
						tablesToRemove.Add(table);
				}

				foreach (DataTable table in tablesToRemove)
				{
					try
					{
						// Child relations are cleared first because a DataSet will not remove a
						// table that is still in a relation; any error is ignored, and that table
						// then stays.
						table.ChildRelations.Clear();
						dataset.Tables.Remove(table);
					}
					catch
					{
						//do nothing
					}
				}
				// Building an empty set when nothing is left guarantees that Tables[0] exists for
				// the two lines below.
				if (dataset.Tables.Count == 0)
					PageSetUtilities.BuildEmptyDataSet(dataset);

				Categories.Clear();
				// Both lists are filled from the same table, so a freshly loaded template counts
				// as unmodified.
				Categories.AddRange(PageSetUtilities.CategoriesToCategoriesList(dataset.Tables[0]));
				OriginalCategories = PageSetUtilities.CategoriesToCategoriesList(dataset.Tables[0]);
			}

			protected bool IsCategoriesModified()
			{
				return PageSetUtilities.IsCategoriesModified(Categories, OriginalCategories);
			}

			bool IsNewTemplate => TemplateName == NewTemplateName;

			void EnableDisableSaveButton()
			{
				// A placeholder template has no file yet, so Save stays disabled for it and only
				// Save As applies.
				_enableSaveTemplate = IsCategoriesModified() && !IsNewTemplate;
				SaveTemplateCommand.RaiseCanExecuteChanged();
			}

			bool ValidateCategories()
			{
				return PageSetUtilities.ValidateCategories(CategoriesSource);
			}

			bool ValidateFilters()
			{
				return PageSetUtilities.ValidateFilters(CategoriesSource);
			}

			DataTable CategoriesSource
			{
				get
				{
					// Builds a new table from Categories on each read, with Name stored in
					// Discipline and Filter in Abbrev, so changing the returned table does not
					// affect Categories.
					var CategoriesSource = new DataTable();
					CategoriesSource.TableName = KEY_CATEGORY;
					CategoriesSource.Columns.Add(KEY_DISCIPLINE, typeof(string));
					CategoriesSource.Columns.Add(KEY_ABBREV, typeof(string));
					foreach (SetsCategoryModel category in Categories)
					{
						var data = CategoriesSource.NewRow();
						data.ItemArray = new object[] { category.Name, category.Filter };
						CategoriesSource.Rows.Add(data);
					}
					return CategoriesSource;
				}
			}

			void AddCategory()
			{
				bool changed = false;
				// The new category is appended, and the Save state refreshed, only when the dialog
				// returns OK.
				var dialog = new DialogNewCategoryViewModel(CategoriesSource);
				if (dialog.DialogService.ShowModal(dialog) == BBDialogResult.OK)
				{
					var categoryModel = new SetsCategoryModel(dialog.Category, dialog.Filter);
					Categories.Add(categoryModel);
					changed = true;
				}
				if (changed)
					EnableDisableSaveButton();
			}

			void EditCategory()
			{
				// The dialog starts with the selected category's values and its position in the
				// list, and on OK a new model replaces the old one at that position and becomes
				// the selection.
				var dialog = new DialogNewCategoryViewModel(CategoriesSource)
				{
					Category = SelectedCategory.Name,
					Filter = SelectedCategory.Filter,
					IsInEditMode = true,
					EditIndex = Categories.IndexOf(SelectedCategory)
				};
				if (dialog.DialogService.ShowModal(dialog) == BBDialogResult.OK)
				{
					var newCategory = new SetsCategoryModel(dialog.Category, dialog.Filter);
					Categories[Categories.IndexOf(SelectedCategory)] = newCategory;
					SelectedCategory = Categories.Single(cat => cat == newCategory);
					EnableDisableSaveButton();
				}
			}

			bool CanEditCategory()
			{
				return SelectedCategory != null;
			}

			void RemoveCategory()
			{
				// Removes every item in SelectedCategories, not only SelectedCategory.
				Categories.RemoveRange(SelectedCategories);

				EnableDisableSaveButton();
			}

			bool CanRemoveCategory()
			{
				return SelectedCategory != null;
			}

			void SaveTemplate()
			{
				// Validation failures stop the write, so nothing is written and the baseline keeps
				// its old value.
				if (!ValidateFilters())
					return;
				if (!ValidateCategories())
					return;
				DataTable data = CategoriesSource;

				// XmlTextWriter creates the file at FileName, or overwrites it if it already
				// exists.
				var xmlwriter = new XmlTextWriter(FileName, Encoding.UTF8);
				xmlwriter.Formatting = Formatting.Indented;
				xmlwriter.WriteStartDocument();
				// The leading line break puts the categories processing instruction on its own
				// line after the XML declaration.
				xmlwriter.WriteRaw("\r\n<?categories version=\"1\"?>");
				data.WriteXml(xmlwriter);
				xmlwriter.Close();
				// The written table becomes the new baseline, which turns Save off until the next
				// edit.
				OriginalCategories = (PageSetUtilities.CategoriesToCategoriesList(CategoriesSource));
				EnableDisableSaveButton();
			}

			bool CanSaveTemplate()
			{
				return _enableSaveTemplate;
			}

			void LoadTemplate()
			{
				// Show File Open Dialog
				var openFileClosedEventArgs = DialogService.ShowOpenFile(null, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OPEN_FILE_FILTERS, false);

				//Process the selected files.
				if (openFileClosedEventArgs.Result == BBDialogResult.OK)
				{
					// The first imported file's name becomes the selection after the list is
					// rebuilt.
					string newTemplate = string.Empty;

					// get the selected file
					foreach (string file in openFileClosedEventArgs.Paths)
					{
						var tempTemplate = ImportFile(file);
						if (string.IsNullOrEmpty(newTemplate))
						{
							newTemplate = tempTemplate;
						}
					}

					List<string> templateOptions = PageSetUtilities.GetTemplates();
					Template.SuspendNotification();
					Template.Clear();
					Template.AddRange(templateOptions);
					Template.ResumeNotification();

					// If that name is missing from the refreshed list, the first entry is
					// selected; First throws when the list is empty.
					SelectedTemplate = Template.SingleOrDefault(t => t == newTemplate);
					if (string.IsNullOrEmpty(SelectedTemplate))
					{
						SelectedTemplate = Template.First();
					}

				}
			}

			string ImportFile(string pFileName)
			{
				// Copies the file into the preferences Categories folder and never overwrites: if
				// plans.xml exists the copy tries plans0.xml, then plans1.xml, and so on.
				string newFile = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, FOLDER_CATEGORIES);
				string file = Path.GetFileName(pFileName);
				string pathFile = Path.Combine(newFile, file);
				int templateCount = 0;

				while (System.IO.File.Exists(pathFile))
				{
					string fileName = Path.GetFileNameWithoutExtension(file);
					string extension = Path.GetExtension(file);
					pathFile = Path.Combine(newFile, fileName + templateCount++ + extension);
				}

				System.IO.File.Copy(pFileName, pathFile);

				// Returns the copied file's name without folder or extension, which is the form
				// the Template entries use.
				return pathFile.Split(Path.DirectorySeparatorChar).Last().Replace(Path.GetExtension(pathFile), string.Empty);
			}

			void NewTemplate()
			{
				// If the current category is modified, ask user if they wish to save their changes 
				bool cancel = false;
				// The save prompt appears only when the current categories differ from their
				// baseline.
				if (IsCategoriesModified())
				{
					cancel = CheckForSave();
				}

				if (!cancel)
				{
					// Clearing both Categories and the baseline keeps the new template unmodified;
					// selecting the placeholder then sets TemplateName to it and empties FileName,
					// so Save is disabled.
					Categories.Clear();
					FileName = String.Empty;
					OriginalCategories = new List<SetsCategoryModel>();
					_template.Add(NewTemplateName);
					SelectedTemplate = Template.Single(tm => tm == NewTemplateName);
					EnableDisableSaveButton();
				}
			}

			/// <summary>
			/// Disabled while the placeholder is selected, so at most one placeholder is added from
			/// this command.
			/// </summary>
			bool CanAddNewTemplate()
			{
				return SelectedTemplate != NewTemplateName;
			}

			/// <summary>
			/// Categories are validated before filters here, which is the reverse of SaveTemplate's
			/// order.
			/// </summary>
			void SaveAsTemplate()
			{
				if (!ValidateCategories())
					return;

				if (!ValidateFilters())
					return;

				// Show File Save Dialog
				var saveFileClosedEventArgs = DialogService.ShowSaveFile(null, PreferenceCan.PREFERENCE_LOCATION_PATH + FOLDER_CATEGORIES + Path.DirectorySeparatorChar, OPEN_FILE_FILTERS);

				//Process the selected files.
				if (saveFileClosedEventArgs.Result == BBDialogResult.OK)
				{
					// FileName is set before SaveTemplate runs, so the file is written to the
					// chosen path.
					FileName = saveFileClosedEventArgs.Path;
					SaveTemplate();
					List<string> templateOptions = PageSetUtilities.GetTemplates();
					// Notifications stay suspended while the list is rebuilt; the finally block
					// resumes them and refreshes Save even if an exception was reported.
					Template.SuspendNotification();
					try
					{
						Template.Clear();
						Template.AddRange(templateOptions);
						string fileWithoutExtension = Path.GetFileNameWithoutExtension(FileName);
						// The saved template is selected when its name is in the list, otherwise
						// the first entry; either selection reloads the categories from that file.
						if (Template.Contains(fileWithoutExtension))
							SelectedTemplate = PageSetUtilities.GetDisplayTemplateName(fileWithoutExtension);
						else
							SelectedTemplate = Template[0];
					}
					catch (Exception ex)
					{
						PDFUtil.Report.Err(ex);
					}
					finally
					{
						Template.ResumeNotification();
						EnableDisableSaveButton();
					}
				}
			}
			public RangeObservableCollection<string> Template
			{
				get
				{
					return _template;
				}
			}

			public string SelectedTemplate
			{
				get { return _selectedTemplate; }
				// PreviousTemplate is stored before the change handler runs, and PropertyChanged
				// is raised afterwards, so a cancelled change is what the binding reads.
				set
				{
					if (_selectedTemplate != value)
					{
						PreviousTemplate = _selectedTemplate;
						_selectedTemplate = value;
						SelectedTemplateChanged();
						RaisePropertyChanged(nameof(SelectedTemplate));
						NewTemplateCommand.RaiseCanExecuteChanged();
					}
				}
			}

			string _selectedTemplate;

			public IEnumerable<DropDownItem<PageSetBEXFile.CategorizeBy>> AssignToCategoriesBy => _assignToCategoriesBy;

			/// <summary>
			/// Plain property without change notification; UpdateSettings writes its value back to
			/// preferences.
			/// </summary>
			public DropDownItem<PageSetBEXFile.CategorizeBy> SelectedAssignToCategoriesBy { get; set; }

			#region Commands
			/// <summary>
			/// Created in the constructor; Edit and Remove need a SelectedCategory, New needs a
			/// template other than the placeholder, and Save needs the flag set by
			/// EnableDisableSaveButton.
			/// </summary>
			public RelayCommand<object> AddCategoryCommand { get; private set; }
			public RelayCommand<object> EditCategoryCommand { get; private set; }
			public RelayCommand<object> RemoveCategoryCommand { get; private set; }
			public RelayCommand<object> NewTemplateCommand { get; private set; }
			public RelayCommand<object> LoadTemplateCommand { get; private set; }
			public RelayCommand<object> SaveTemplateCommand { get; private set; }
			public RelayCommand<object> SaveAsTemplateCommand { get; private set; }
			#endregion
		}
	}
