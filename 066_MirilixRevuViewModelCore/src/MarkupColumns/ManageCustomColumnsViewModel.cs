/*
 * Manages the list of user-defined markup columns in a window, holding edits in ColumnListModel
 * and the columns removed this session in _deletedColumns until they are pushed to the document
 * model. SaveChanges commits both lists through the batch data manager, and it runs on OK, before
 * saving to the profile, and nowhere else. Import and export read and write XML files, and import
 * loads straight into the document model before rebuilding the list. Every change to the list
 * re-runs the calculation-order check, which marks formula columns that refer to formula columns
 * placed after them. The profile commands work on the separate temporary document model, and their
 * enabled states depend on each other.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;
using DradeZa.Util;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The view model for managing the user defined markup columns
    /// </summary>
    public class ManageCustomColumnsViewModel : WindowViewModel
    {
        #region Constants

        /// <summary>
        /// Required name of the XML root element; an imported file whose root has another name is
        /// rejected as invalid.
        /// </summary>
        private const string KEY_USERDEFINEDCOLUMNS_HEADER = "MirilixUserDefinedColumns";

        /// <summary>
        /// Built once when the type is first used, and shared by the open and save dialogs.
        /// </summary>
        private static readonly FileDialogFilter[] XML_FILE_FILTER =
            FileDialogFilter.Create(CoreLoc.Translated.StrFilterXMLFiles1);

        #endregion

        #region Fields

        private readonly IDocumentModel _documentModel;
        /// <summary>
        /// Target of the save-to-profile and clear-profile actions; its state also decides whether
        /// DeleteFromProfileCommand is enabled.
        /// </summary>
        private readonly IDocumentModel _tempDocumentModel;
        private readonly IBatchDataManager _bam;
        private readonly IAutoCompleteManager _autoCompleteManager;

        private readonly IEnumerable<ColumnFormulaTermData> _defaultColumnsFormulaTerms;
        /// <summary>
        /// Columns removed in this window, kept so SaveChanges and export can hand the removals to
        /// the document model along with the remaining list.
        /// </summary>
        private readonly List<ICustomColumn> _deletedColumns;

        private IBBCommand _addCommand;
        private IBBCommand _importCommand;
        private IBBCommand _deleteCommand;
        private IBBCommand _modifyCommand;
        private IBBCommand _exportCommand;
        private IBBCommand _saveToProfileCommand;
        private IBBCommand _deleteFromProfileCommand;

        private ColumnListItem2 _selectedColumn;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the header.
        /// </summary>
        public string Header
        {
            get { return CoreLoc.Translated.StrCustomColumns; }
        }

        /// <summary>
        /// Gets the column list model.
        /// </summary>
        public ColumnListModel ColumnListModel { get; }

        /// <summary>
        /// Gets or sets the selected column.
        /// </summary>
        /// <value>The selected column.</value>
        public ColumnListItem2 SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                // No property change is raised here; only the Delete and Modify commands, whose
                // CanExecute tests the selection for null, are refreshed.
                _selectedColumn = value;
                DeleteCommand.RaiseCanExecuteChanged();
                ModifyCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageCustomColumnsViewModel"/> class.
        /// </summary>
        /// <param name="pColumnListModel">The column list model.</param>
        /// <param name="pDefaultColumnsFormulaTerms">The default columns formula terms.</param>
        /// <param name="pDocumentModel">The document model.</param>
        /// <param name="pTempDocumentModel">The temporary document model.</param>
        /// <param name="pBam">The batch data manager.</param>
        /// <param name="pAutoCompleteManager">The auto complete manager.</param>
        public ManageCustomColumnsViewModel(
            ColumnListModel pColumnListModel,
            IEnumerable<ColumnFormulaTermData> pDefaultColumnsFormulaTerms,
            IDocumentModel pDocumentModel,
            IDocumentModel pTempDocumentModel,
            IBatchDataManager pBam,
            IAutoCompleteManager pAutoCompleteManager)
        {
            ColumnListModel = pColumnListModel;
            // Any add, remove or replace in the list re-runs the order check so warning icons stay
            // current.
            ColumnListModel.CustomColumns.CollectionChanged += CheckCalculationOrder;

            _documentModel = pDocumentModel;
            _tempDocumentModel = pTempDocumentModel;
            _bam = pBam;
            _autoCompleteManager = pAutoCompleteManager;
            _deletedColumns = new List<ICustomColumn>();
            _defaultColumnsFormulaTerms = pDefaultColumnsFormulaTerms;

            // The handler ignores its arguments, so null is passed to mark conflicts in the
            // starting list before the window is shown.
            CheckCalculationOrder(null, null);
        }

        #endregion

        /// <summary>
        /// Saves the changes.
        /// </summary>
        public void SaveChanges()
        {
            // Sends the current list and the accumulated deletions together, so the document model
            // sees both kept and removed columns.
            _documentModel.CustomColumns.UpdateColumns(
                _bam,
                ColumnListModel.CustomColumns.GetCustomColumns(),
                _deletedColumns);
        }

        /// <summary>
        /// Called when OK button executed.
        /// </summary>
        /// <param name="pArg">Argument.</param>
        protected override void OnOkExecute(object pArg)
        {
            // GetConflictedItems also refreshes the warnings; on conflicts the user must confirm,
            // and answering No saves nothing and leaves the window open.
            if (GetConflictedItems().Count > 0)
            {
                if (DialogService.ShowAlert(
                    CoreLoc.Translated.StrErrorCaptionColumnCalculationOrder,
                    CoreLoc.Translated.StrErrorColumnCalculationOrder,
                    AlertButtons.YesNo,
                    AlertIcons.Information) == BBDialogResult.Yes)
                {
                    SaveChanges();
                    base.OnOkExecute(pArg);
                }
            }
            else
            {
                SaveChanges();
                base.OnOkExecute(pArg);
            }
        }

        /// <summary>
        /// Gets the formula columns that use columns calculated after them and marks them with a warning.
        /// </summary>
        /// <returns>The conflicted columns.</returns>
        public List<ICustomColumn> GetConflictedItems()
        {
            // Each formula column's expression is parsed and each variable name is compared with
            // the names of formula columns later in the list. For example, with formula columns A
            // = "B+1" at index 0 and B at index 1, A is flagged; if B came first, nothing would be
            // flagged.
            var conflictedItems = new List<ICustomColumn>();

            for (int index = 0; index < ColumnListModel.CustomColumns.Count; index++)
            {
                var column = ColumnListModel.CustomColumns[index].CustomColumn;
                var listItem = ColumnListModel.CustomColumns[index];
                // Warnings are cleared on every item first, so a column whose conflict was
                // resolved loses its old mark.
                listItem.DisplayWarningImage = false;
                listItem.ToolTipText = "";

                var formulaColumn = column as CustomColumnFormula;
                if (formulaColumn == null)
                {
                    continue;
                }

                // A new evaluator is made for each formula column, so Variables holds only that
                // column's names.
                var evaluator = new ExpressionEvaluator();
                evaluator.Parse(formulaColumn.Expression, false);
                foreach (string variable in evaluator.Variables)
                {
                    for (int laterIndex = index + 1; laterIndex < ColumnListModel.CustomColumns.Count; laterIndex++)
                    {
                        var laterColumn = ColumnListModel.CustomColumns[laterIndex].CustomColumn;
                        // Only later columns of type Formula count; a later non-formula column
                        // with a matching name is not a conflict.
                        if (laterColumn != null && laterColumn.Type == ColumnType.Formula && laterColumn.Name == variable)
                        {
                            listItem.DisplayWarningImage = true;
                            listItem.ToolTipText = CoreLoc.Translated.WarnTooltipColumnCalculationOrder;
                            // A column is added once per match, so one that uses two later formula
                            // columns appears twice; callers only test Count.
                            conflictedItems.Add(column);
                        }
                    }
                }
            }

            return conflictedItems;
        }

        private void CheckCalculationOrder(object sender, NotifyCollectionChangedEventArgs e)
        {
            GetConflictedItems();
        }

        #region Commands

        /// <summary>
        /// Gets the import command.
        /// </summary>
        /// <value>The import command.</value>
        public IBBCommand ImportCommand
        {
            get
            {
                // Each command is created on first access and cached; import availability is
                // delegated to the document model.
                return _importCommand ?? (_importCommand = new RelayCommand<object>(
                    OnImportExecute,
                    arg => _documentModel.CanImportCustomColumns));
            }
        }

        /// <summary>
        /// Gets the export command.
        /// </summary>
        /// <value>The export command.</value>
        public IBBCommand ExportCommand
        {
            get
            {
                // Export is offered only when the list has at least one column.
                return _exportCommand ?? (_exportCommand = new RelayCommand<object>(
                    OnExportExecute,
                    arg => ColumnListModel.CustomColumns.Count > 0));
            }
        }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        public IBBCommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new RelayCommand<object>(
                    OnAddExecute,
                    arg => true));
            }
        }

        /// <summary>
        /// Gets the modify command.
        /// </summary>
        /// <value>The modify command.</value>
        public IBBCommand ModifyCommand
        {
            get
            {
                return _modifyCommand ?? (_modifyCommand = new RelayCommand<object>(
                    OnModifyExecute,
                    arg => SelectedColumn != null));
            }
        }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>The delete command.</value>
        public IBBCommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new RelayCommand<object>(
                    OnDeleteExecute,
                    arg => SelectedColumn != null));
            }
        }

        /// <summary>
        /// Gets the save to profile command.
        /// </summary>
        /// <value>The save to profile command.</value>
        public IBBCommand SaveToProfileCommand
        {
            get
            {
                // Enabled when the profile has nothing to delete or the list is not empty; with a
                // saved profile and an empty list it is disabled.
                return _saveToProfileCommand ?? (_saveToProfileCommand = new RelayCommand<object>(
                    OnSaveToProfileExecute,
                    arg => !DeleteFromProfileCommand.CanExecute(null) || ColumnListModel.CustomColumns.Count > 0));
            }
        }

        /// <summary>
        /// Gets the delete from profile command.
        /// </summary>
        /// <value>The delete from profile command.</value>
        public IBBCommand DeleteFromProfileCommand
        {
            get
            {
                return _deleteFromProfileCommand ?? (_deleteFromProfileCommand = new RelayCommand<object>(
                    OnDeleteFromProfileExecute,
                    arg => _tempDocumentModel.CustomColumns.CanDeleteColumnsFromProfile()));
            }
        }

        #endregion
        
        #region Command Pipelines

        private void OnImportExecute(object pArg)
        {
            // Only one file can be picked; a cancelled dialog leaves everything unchanged.
            var openResult = DialogService.ShowOpenFile(null, null, XML_FILE_FILTER, false);
            if (openResult.Result != BBDialogResult.OK)
            {
                return;
            }

            string path = openResult.Paths.First();
            try
            {
                // DTDs are skipped and no resolver is set, so no external DTD or entity is fetched
                // while reading.
                var settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null
                };

                XElement columnsElement;
                using (var reader = XmlReader.Create(path, settings))
                {
                    // Element on the document returns the root only when its name matches the
                    // header, otherwise null.
                    columnsElement = XDocument.Load(reader, LoadOptions.PreserveWhitespace)
                        .Element(KEY_USERDEFINEDCOLUMNS_HEADER);
                }

                // A file with the wrong root shows the invalid-file error and changes nothing.
                if (columnsElement == null)
                {
                    DialogService.ShowAlert(
                        CoreLoc.Translated.strError,
                        string.Format(CoreLoc.Translated.StrErrorInvalidUserDefinedColumns, Path.GetFileName(path)),
                        AlertButtons.Ok,
                        AlertIcons.Error);
                    return;
                }

                // The user confirms before anything is loaded; any answer but OK stops here.
                if (DialogService.ShowAlert(
                    CoreLoc.Translated.StrImportUserDefinedColumns,
                    CoreLoc.Translated.StrQuestionImportUserDefinedColumns,
                    AlertButtons.OkCancel,
                    AlertIcons.Information) != BBDialogResult.OK)
                {
                    return;
                }

                // The columns go straight into the document model rather than waiting for OK, and
                // the list is then rebuilt from it so the window shows what was loaded.
                _documentModel.CustomColumns.LoadFromXml(columnsElement, _bam);
                ColumnListModel.RebuildCustomColumnsFromSource();
            }
            catch
            {
                // Any failure while opening, parsing or loading the file ends here with the same
                // invalid-file message.
                DialogService.ShowAlert(
                    CoreLoc.Translated.strError,
                    string.Format(CoreLoc.Translated.StrErrorInvalidUserDefinedColumns, Path.GetFileName(path)),
                    AlertButtons.Ok,
                    AlertIcons.Error);
            }
        }

        private void OnExportExecute(object pArg)
        {
            // Only No stops the export; a Yes answer goes on to the save dialog.
            if (DialogService.ShowAlert(
                CoreLoc.Translated.StrExportUserDefinedColumns,
                CoreLoc.Translated.StrQuestionExportUserDefinedColumns,
                AlertButtons.YesNo,
                AlertIcons.Information) == BBDialogResult.No)
            {
                return;
            }

            var saveResult = DialogService.ShowSaveFile(null, null, XML_FILE_FILTER);
            if (saveResult.Result != BBDialogResult.OK)
            {
                return;
            }

            // The current list and deletions are written to the chosen path, and the list is then
            // rebuilt from the document model.
            _documentModel.CustomColumns.SaveToXml(
                _bam,
                ColumnListModel.CustomColumns.GetCustomColumns(),
                _deletedColumns,
                saveResult.Path);
            ColumnListModel.RebuildCustomColumnsFromSource();
        }

        private void OnAddExecute(object pArg)
        {
            // The add dialog edits ColumnListModel directly, so its result reaches the order check
            // through CollectionChanged.
            var addViewModel = new AddModifyCustomColumnViewModel(ColumnListModel, _autoCompleteManager, _defaultColumnsFormulaTerms);
            addViewModel.DialogService.ShowModal(addViewModel, null);
        }

        private void OnModifyExecute(object pArg)
        {
            // SelectedColumn is non-null here when run through the command, because CanExecute
            // requires a selection.
            var modifyViewModel = new AddModifyCustomColumnViewModel(ColumnListModel, _autoCompleteManager, _defaultColumnsFormulaTerms, SelectedColumn.CustomColumn);
            modifyViewModel.DialogService.ShowModal(modifyViewModel, null);
        }

        private void OnDeleteExecute(object pArg)
        {
            // The column is recorded before removal so save and export can report it; the removal
            // itself re-runs the order check.
            _deletedColumns.Add(SelectedColumn.CustomColumn);
            ColumnListModel.CustomColumns.Remove(SelectedColumn);
        }

        private void OnSaveToProfileExecute(object pArg)
        {
            if (DialogService.ShowAlert(
                CoreLoc.Translated.StrApplyColumnTemplate, 
                CoreLoc.Translated.StrClickOKToApplyTheUserDefinedColumns,
                AlertButtons.OkCancel,
                AlertIcons.Information) != BBDialogResult.OK)
            {
                return;
            }

            // Changes are committed first so the temporary document receives the current columns,
            // then both profile commands are refreshed since each one's CanExecute depends on the
            // profile state.
            SaveChanges();
            _documentModel.CustomColumns.SaveToTempDocument(_tempDocumentModel);
            DeleteFromProfileCommand.RaiseCanExecuteChanged();
            SaveToProfileCommand.RaiseCanExecuteChanged();
        }

        private void OnDeleteFromProfileExecute(object pArg)
        {
            if (DialogService.ShowAlert(
                CoreLoc.Translated.StrClearColumnTemplate, 
                CoreLoc.Translated.StrClickOkToRevertBackToUsingOnlyTheStandardColumns,
                AlertButtons.OkCancel,
                AlertIcons.Information) != BBDialogResult.OK)
            {
                return;
            }

            // Only the temporary document's columns are cleared; the document's own columns and
            // the list are left as they are.
            _tempDocumentModel.CustomColumns.ClearColumns();
            DeleteFromProfileCommand.RaiseCanExecuteChanged();
            SaveToProfileCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
