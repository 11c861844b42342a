/*
 * Backs a dialog that edits which markup-list columns are shown, their order, and the document's
 * user-defined columns. It works on three collections: the display-order list of built-in and user
 * columns, the user-defined column list, and the user columns deleted during the session. Edits
 * stay in these collections until OK, export or save-to-profile calls SaveChanges. SaveChanges
 * writes them into the document's BSIColumns inside one annotation batch, clamps numeric
 * annotation values to new min/max ranges and rebuilds annotations. RefreshDisplay keeps the
 * display list in step with the user list after each add, edit or delete, and ColumnData hands the
 * chosen columns to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
namespace Mirilix.Windows.Dialogs.Markup.Column;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using TLColumn = Mirilix.Utilities.GUI.TreeListView.TLColumn;
public class DialogManageColumnsV2ViewModel : WindowViewModel
{
    public enum DialogManageColumnsTab
    {
        DisplayOrder,
        CustomColumns
    }

    /// <summary>
    /// Tells SaveChanges how to write each item. Loaded items already exist in the document's
    /// column catalog and get SetData or Delete. Added items are new and get Add, and deleting an
    /// Added item needs no catalog change.
    /// </summary>
    public enum BSIColumnItemLoadStatus
    {
        Loaded,
        Added
    }

    private readonly IShowMessage _messageManager;

    private readonly IAnalytics _analytics;

    private readonly IEntitlementService _entitlementService;

    /// <summary>
    /// The document whose column catalog and annotations the dialog reads and writes.
    /// </summary>
    private DradeZa.Document _doc;

    /// <summary>
    /// Set by any reorder, sort or drag. It makes IsDirty true, so SaveChanges rewrites display
    /// orders even when no column data changed.
    /// </summary>
    private bool _reordered;

    /// <summary>
    /// Set once by SetDataGrid and used only to clear the grid's own sort state.
    /// </summary>
    private System.Windows.Controls.DataGrid DisplayOrderDataGrid;

    /// <summary>
    /// Display-order list shown on the first tab. It holds built-in columns and entries for
    /// user-defined columns, and the DisplayOrder of a user entry indexes into
    /// _userCustomColumnItems.
    /// </summary>
    private RangeObservableCollection<ColumnListItem> _columnItems;

    private RangeObservableCollection<BSIUserDefinedItemListItem> _userCustomColumnItems;

    /// <summary>
    /// User columns removed in this session. RebuildUserDefinedList clears it, and SaveChanges
    /// deletes only its Loaded items from the catalog.
    /// </summary>
    private RangeObservableCollection<BSIUserDefinedItemListItem> _deletedCustomColumnItems;

    private bool _canDeleteFromProfile;

    private bool _canSaveToProfile;

    private bool _isColumnsEnabled;

    private bool _allSelected;

    private bool _isCustomColumnTabVisible;

    private BSIUserDefinedItemListItem _selectedCustomColumnItem;

    private ColumnListItem _selectedColumnItem;

    /// <summary>
    /// Sort direction flags for the header commands. Each starts true, so the first click sorts
    /// ascending and each later click on the same header flips it.
    /// </summary>
    private bool _checkAsc = true;

    private bool _nameAsc = true;

    private bool _typeAsc = true;

    private bool _customNameAsc = true;

    private bool _customTypeAsc = true;

    public RangeObservableCollection<ColumnListItem> ColumnItems
    {
        get
        {
            return _columnItems;
        }
        set
        {
            if (_columnItems != value)
            {
                _columnItems = value;
                RaisePropertyChanged("ColumnItems");
            }
        }
    }

    public RangeObservableCollection<BSIUserDefinedItemListItem> UserCustomColumnItems
    {
        get
        {
            return _userCustomColumnItems;
        }
        set
        {
            if (_userCustomColumnItems != value)
            {
                _userCustomColumnItems = value;
                RaisePropertyChanged("UserCustomColumnItems");
            }
        }
    }

    public RangeObservableCollection<BSIUserDefinedItemListItem> DeletedCustomColumnItems
    {
        get
        {
            return _deletedCustomColumnItems;
        }
        set
        {
            if (_deletedCustomColumnItems != value)
            {
                _deletedCustomColumnItems = value;
                RaisePropertyChanged("DeletedCustomColumnItems");
            }
        }
    }

    public DockTabMarkup DockTabMarkup { get; }

    public DialogManageColumnsTab SelectedTab { get; set; }

    public IBBCommand CleanupClosingCommand { get; private set; }

    public override string Title => CoreLoc.Translated.StrManageColumns1;

    public RelayCommand<object> AddCustomColumnCommand { get; }

    public RelayCommand<object> EditCustomColumnCommand { get; }

    public RelayCommand<object> DeleteCustomColumnCommand { get; }

    public RelayCommand<object> ImportCommand { get; }

    public RelayCommand<object> ExportCommand { get; }

    public RelayCommand<object> ResetCommand { get; }

    public RelayCommand<object> SaveToProfileCommand { get; }

    public RelayCommand<object> DeleteFromProfileCommand { get; }

    public bool IsDeletableFromProfile
    {
        get
        {
            return _canDeleteFromProfile;
        }
        set
        {
            if (_canDeleteFromProfile != value)
            {
                _canDeleteFromProfile = value;
                RaisePropertyChanged("IsDeletableFromProfile");
            }
        }
    }

    public bool IsSaveableToProfile
    {
        get
        {
            return _canSaveToProfile;
        }
        set
        {
            if (_canSaveToProfile != value)
            {
                _canSaveToProfile = value;
                RaisePropertyChanged("IsSaveableToProfile");
            }
        }
    }

    public bool IsColumnsEnabled
    {
        get
        {
            return _isColumnsEnabled;
        }
        set
        {
            if (_isColumnsEnabled != value)
            {
                _isColumnsEnabled = value;
                RaisePropertyChanged("IsColumnsEnabled");
            }
        }
    }

    public bool AllSelected
    {
        get
        {
            return _allSelected;
        }
        set
        {
            if (_allSelected != value)
            {
                _allSelected = value;
                // The value is pushed to Checked and Visible of built-in entries only;
                // user-defined entries keep their state.
                _columnItems.Where((ColumnListItem x) => x.BuiltIn).ToList().ForEach(delegate (ColumnListItem x)
                {
                    x.Checked = value;
                });
                _columnItems.Where((ColumnListItem x) => x.BuiltIn).ToList()
                    .ForEach(
                        delegate (ColumnListItem x)
                        {
                            x.Visible = value;
                        });
                RaisePropertyChanged("AllSelected");
            }
        }
    }

    private bool IsDirty
    {
        get
        {
            // Example: with no deletions and no reorder, a single user column whose Dirty is true
            // makes this true. With none dirty it is false, and SaveChanges then returns at once.
            bool isDirty = _deletedCustomColumnItems.Count > 0 || _reordered;
            if (!isDirty)
            {
                foreach (BSIUserDefinedItemListItem item in _userCustomColumnItems)
                {
                    if (item.Dirty)
                    {
                        isDirty = true;
                        break;
                    }
                }
            }
            return isDirty;
        }
    }

    public bool IsCustomColumnTabVisible
    {
        get
        {
            return _isCustomColumnTabVisible;
        }
        set
        {
            if (_isCustomColumnTabVisible != value)
            {
                _isCustomColumnTabVisible = value;
                RaisePropertyChanged("IsCustomColumnTabVisible");
            }
        }
    }

    public BSIUserDefinedItemListItem SelectedCustomColumnItem
    {
        get
        {
            return _selectedCustomColumnItem;
        }
        set
        {
            if (_selectedCustomColumnItem != value)
            {
                _selectedCustomColumnItem = value;
                RaisePropertyChanged("SelectedCustomColumnItem");
                SelectedCustomColumnItemChanged();
            }
        }
    }

    public ColumnListItem SelectedColumnItem
    {
        get
        {
            return _selectedColumnItem;
        }
        set
        {
            if (_selectedColumnItem != value)
            {
                _selectedColumnItem = value;
                RaisePropertyChanged("SelectedColumnItem");
            }
        }
    }

    public List<IColumnItem> ColumnData
    {
        get
        {
            // Entries come in the current display order: every checked one plus every non-built-in
            // one, checked or not. Example: built-in A checked, built-in B unchecked and user
            // column C unchecked yield A and C.
            List<IColumnItem> list = new List<IColumnItem>();
            foreach (ColumnListItem columnItem in _columnItems)
            {
                if (columnItem.Checked || !columnItem.BuiltIn)
                {
                    list.Add(columnItem);
                }
            }
            return list;
        }
    }

    public RelayCommand<object> HeaderCommand { get; }

    public RelayCommand<object> CustomHeaderCommand { get; }

    public RelayCommand<object> SendToTopCustomCommand { get; }

    public RelayCommand<object> SendToBottomCustomCommand { get; }

    public RelayCommand<object> SendToTopDisplayCommand { get; }

    public RelayCommand<object> SendToBottomDisplayCommand { get; }

    public DialogManageColumnsV2ViewModel(DockTabMarkup pDockTabMarkup, DradeZa.Document pDoc, IAnalytics pAnalytics, IEntitlementService entitlementService, IShowMessage messageManager)
    {
        DockTabMarkup = pDockTabMarkup;
        SelectedTab = DialogManageColumnsTab.DisplayOrder;
        _doc = pDoc;
        _analytics = pAnalytics;
        // The entitlement service is the only argument checked for null here.
        _entitlementService = entitlementService ?? throw new ArgumentNullException("entitlementService");
        _messageManager = messageManager;
        _columnItems = new RangeObservableCollection<ColumnListItem>();
        _userCustomColumnItems = new RangeObservableCollection<BSIUserDefinedItemListItem>();
        _deletedCustomColumnItems = new RangeObservableCollection<BSIUserDefinedItemListItem>();
        // The custom-column tab is hidden for remote documents.
        _isCustomColumnTabVisible = !pDoc.IsRemote;
        // Closing through this command ends with Cancel, which skips SaveChanges; only OnOkExecute
        // saves on close.
        CleanupClosingCommand = new RelayCommand<object>(delegate
        {
            RequestClose(BBDialogResult.Cancel);
        }, null);
        // This runs before RebuildUserDefinedList, so the user list is still empty and IsDirty is
        // false. The save flag then reduces to: a non-MIP document with no profile template yet.
        DetermineSaveAndDeleteButtonAvailability();
        RebuildColumnList();
        RebuildUserDefinedList();
        // RebuildColumnList set _allSelected from all entries; this recomputes it from built-in
        // entries only and notifies the header.
        UpdateAllColumnsCheckedHeader();
        AddCustomColumnCommand = new RelayCommand<object>(delegate
        {
            AddCustomColumn();
        }, (object s) => CanAddCustomColumn());
        EditCustomColumnCommand = new RelayCommand<object>(delegate
        {
            EditCustomColumn();
        }, (object s) => CanEditCustomColumn());
        DeleteCustomColumnCommand = new RelayCommand<object>(delegate
        {
            DeleteCustomColumn();
        }, (object s) => CanDeleteCustomColumn());
        DeleteFromProfileCommand = new RelayCommand<object>(delegate
        {
            DeleteFromProfile();
        }, null);
        SaveToProfileCommand = new RelayCommand<object>(delegate
        {
            SaveToProfile();
        }, null);
        HeaderCommand = new RelayCommand<object>(delegate (object e)
        {
            HeaderClicked(e);
        }, null);
        CustomHeaderCommand = new RelayCommand<object>(delegate (object e)
        {
            CustomHeaderClicked(e);
        }, null);
        ImportCommand = new RelayCommand<object>(delegate
        {
            ImportCustomColumns();
        }, null);
        ExportCommand = new RelayCommand<object>(delegate
        {
            ExportCustomColumns();
        }, null);
        ResetCommand = new RelayCommand<object>(delegate
        {
            ResetColumns();
        }, null);
        SendToTopCustomCommand = new RelayCommand<object>(SendToTopCustom, (object s) => SendToCustomCanExecute());
        SendToBottomCustomCommand = new RelayCommand<object>(SendToBottomCustom, (object s) => SendToCustomCanExecute());
        SendToTopDisplayCommand = new RelayCommand<object>(SendToTopDisplay, (object s) => SendToDisplayCanExecute());
        SendToBottomDisplayCommand = new RelayCommand<object>(SendToBottomDisplay, (object s) => SendToDisplayCanExecute());
    }

    private void UpdateAllColumnsCheckedHeader()
    {
        // The header is checked only when every built-in entry is checked. With no built-in
        // entries, All returns true.
        if (_columnItems.Where((ColumnListItem x) => x.BuiltIn).All((ColumnListItem x) => x.Checked))
        {
            _allSelected = true;
        }
        else
        {
            _allSelected = false;
        }
        RaisePropertyChanged("AllSelected");
    }

    private void SendToBottomDisplay(object obj)
    {
        // Remove followed by Add moves the entry to the end without duplicating it. _reordered
        // makes IsDirty true, so the new order is saved.
        if (SelectedColumnItem != null)
        {
            ColumnListItem item = _selectedColumnItem;
            _columnItems.Remove(item);
            _columnItems.Add(item);
            _reordered = true;
        }
    }

    private void SendToTopDisplay(object obj)
    {
        // Same as SendToBottomDisplay, except the entry is inserted at index 0.
        if (SelectedColumnItem != null)
        {
            ColumnListItem item = _selectedColumnItem;
            _columnItems.Remove(item);
            _columnItems.Insert(0, item);
            _reordered = true;
        }
    }

    private void SendToBottomCustom(object obj)
    {
        // SaveChanges stores each user column's position in this list as its DisplayOrder, so
        // moving an item here changes its stored order.
        if (SelectedCustomColumnItem != null)
        {
            BSIUserDefinedItemListItem item = _selectedCustomColumnItem;
            _userCustomColumnItems.Remove(item);
            _userCustomColumnItems.Add(item);
            _reordered = true;
        }
    }

    private void SendToTopCustom(object obj)
    {
        if (SelectedCustomColumnItem != null)
        {
            BSIUserDefinedItemListItem item = _selectedCustomColumnItem;
            _userCustomColumnItems.Remove(item);
            _userCustomColumnItems.Insert(0, item);
            _reordered = true;
        }
    }

    private void ResetColumns()
    {
        // After confirmation, rebuilds the display list from DockTabMarkup.DefaultColumns, all
        // marked available. It then appends one entry per user column with its list position as
        // display order and clears any grid sort so the rebuilt order shows. Cancel leaves
        // everything unchanged.
        MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrResetColumnDisplayOrder, CoreLoc.Translated.WarnStrResetColumnsBackToDefaultOrder, AlertButtons.OkCancel, AlertIcons.Information);
        if (viewModel.DialogService.ShowModal(viewModel) != BBDialogResult.OK)
        {
            return;
        }

        ColumnItems.Clear();
        foreach (TLColumn defaultColumn in DockTabMarkup.DefaultColumns)
        {
            AddColumnToList(defaultColumn, pAvailableInMarkupsList: true);
        }

        for (int i = 0; i < UserCustomColumnItems.Count; i++)
        {
            BSIUserDefinedItemListItem pUserCol = UserCustomColumnItems[i];
            AddColumnToList(pUserCol, i);
        }

        UpdateAllColumnsCheckedHeader();
        ResetDataGridSortDirection();
        RaisePropertyChanged("ColumnItems");
    }

    public void SetDataGrid(DataGrid dataGrid)
    {
        // Only the first grid passed in is kept; later calls are ignored.
        if (DisplayOrderDataGrid == null)
        {
            DisplayOrderDataGrid = dataGrid;
        }
    }

    public void ResetDataGridSortDirection()
    {
        // Without a grid this does nothing. Otherwise it clears the sort descriptions and the
        // column arrows so the grid shows the collection in its own order.
        if (DisplayOrderDataGrid == null)
        {
            return;
        }

        DisplayOrderDataGrid.Items.SortDescriptions.Clear();
        foreach (DataGridColumn column in DisplayOrderDataGrid.Columns)
        {
            column.SortDirection = null;
        }

        DisplayOrderDataGrid.Items.Refresh();
    }

    private void RefreshDisplay()
    {
        // Refreshes the calculation-order warning icons first; the returned list is not needed
        // here.
        CheckCalculationOrder();
        List<BSIUserDefinedItemListItem> list = new List<BSIUserDefinedItemListItem>();
        // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
        // Built-in entries are skipped.
        for (int index = _columnItems.Count - 1; index >= 0; index--)
        {
            ColumnListItem item = _columnItems[index];
            if (item.BuiltIn)
            {
                continue;
            }

            int displayOrder = item.DisplayOrder;
            // An entry whose display order points past the end of the user list is dropped.
            // Example: with 3 user columns and one of them deleted, the entry with order 2 goes.
            if (displayOrder >= _userCustomColumnItems.Count)
            {
                _columnItems.RemoveAt(index);
                continue;
            }

            BSIUserDefinedItemListItem bSIUserDefinedItemListItem = _userCustomColumnItems[displayOrder];
            // Surviving entries take the current text of the user column at their display order,
            // so renames show in the display list.
            item.Text = bSIUserDefinedItemListItem.Text;
            list.Add(bSIUserDefinedItemListItem);
        }

        // User columns at positions from list.Count upward get new entries. Example: 2 matched
        // entries and 3 user columns add an entry for position 2, as after an add. This relies on
        // the matched entries holding the lowest positions.
        if (list.Count < _userCustomColumnItems.Count)
        {
            for (int i = list.Count; i < _userCustomColumnItems.Count; i++)
            {
                BSIUserDefinedItemListItem pUserCol = _userCustomColumnItems[i];
                AddColumnToList(pUserCol, i);
            }
        }
    }

    private void ImportCustomColumns()
    {
        // Picks an XML file, asks for confirmation, and loads its columns into the document's
        // catalog in one transaction. The lists are then reloaded from the catalog, so pending
        // dialog edits and deletions are replaced.
        System.Windows.Forms.OpenFileDialog openFileDialog = null;
        try
        {
            openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = CoreLoc.Translated.StrFilterXML;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrImportUserDefinedColumns, CoreLoc.Translated.StrQuestionImportUserDefinedColumns, AlertButtons.YesNo, AlertIcons.Question);
                if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.Yes)
                {
                    // The root must be named MirilixUserDefinedColumns, which is the element
                    // ExportCustomColumns writes. Otherwise an error names the file and nothing is
                    // loaded.
                    XElement root = XDocument.Load(openFileDialog.FileName).Element("MirilixUserDefinedColumns");
                    if (root == null)
                    {
                        _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrErrorInvalidUserDefinedColumns, Path.GetFileName(openFileDialog.FileName)));
                    }
                    else
                    {
                        try
                        {
                            // TransactionEnd sits in finally, so the transaction closes even when
                            // LoadFromXml throws; the exception then reaches the outer catch.
                            _doc.TransactionStart(CoreLoc.Translated.StrImportUserDefinedColumns, DocTransRebuildEnum.none);
                            BSIColumns bSIColumns = _doc.DocCatalog.BSIColumns;
                            // The catalog is created on demand for documents that have no user
                            // columns yet.
                            if (bSIColumns == null)
                            {
                                bSIColumns = _doc.DocCatalog.CreateBSIColumns();
                            }

                            bSIColumns.LoadFromXml(root);
                        }
                        finally
                        {
                            _doc.TransactionEnd();
                        }
                        RebuildUserDefinedList();
                        RefreshDisplay();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including file and XML errors, is reported and shown with the same
            // import message.
            PDFUtil.Report.Err(ex);
            Redline.Core.DoErrorMessage(CoreLoc.Translated.StrCustomColumnImportNoPermission);
        }
    }

    private void ExportCustomColumns()
    {
        // Export writes the document's catalog, not the dialog lists, so unsaved edits must be
        // committed first.
        System.Windows.Forms.SaveFileDialog saveFileDialog = null;
        try
        {
            // When edits are pending, the user confirms committing them. No aborts the export
            // before any file dialog opens.
            if (IsDirty)
            {
                MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrExportUserDefinedColumns, CoreLoc.Translated.StrQuestionExportUserDefinedColumns, AlertButtons.YesNo, AlertIcons.Question);
                if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.No)
                {
                    return;
                }
            }
            saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = CoreLoc.Translated.StrFilterXML;
            saveFileDialog.FileName = CoreLoc.Translated.StrCustomColumns + ".xml";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // SaveChanges writes the pending edits. RebuildUserDefinedList then reloads the
                // lists from the catalog, so they match what is exported.
                SaveChanges();
                RebuildUserDefinedList();
                // The writer below uses FileMode.Create, which replaces an existing file; the
                // using declaration disposes it when the block ends.
                BSIColumns bsiColumns = _doc.DocCatalog.BSIColumns;
                using XmlTextWriter xmlTextWriter = new XmlTextWriter(new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8)
                {
                    Formatting = Formatting.Indented,
                    Indentation = 2
                };
                xmlTextWriter.WriteStartDocument();
                // Wraps the catalog's XML in the root element that ImportCustomColumns checks for.
                xmlTextWriter.WriteStartElement("MirilixUserDefinedColumns");
                bsiColumns.SaveToXml(xmlTextWriter);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Close();
            }
        }
        catch (Exception ex)
        {
            PDFUtil.Report.Err(ex);
            // Errors are reported and their message shown; nothing is rethrown.
            _messageManager.DoErrorMessage(ex.Message);
        }
    }

    private void SaveToProfile()
    {
        // After confirmation, commits edits and copies the document's column set into the
        // TempDocument catalog, creating that catalog if needed.
        // DetermineSaveAndDeleteButtonAvailability treats a non-null catalog there as an existing
        // profile template.
        MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrApplyColumnTemplate, CoreLoc.Translated.StrClickOKToApplyTheUserDefinedColumns, AlertButtons.OkCancel, AlertIcons.Question);
        if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
        {
            SaveChanges();
            RebuildUserDefinedList();
            BSIColumns bSIColumns = _doc.DocCatalog.BSIColumns;
            BSIColumns bSIColumns2 = Redline.Core.TempDocument.DocCatalog.BSIColumns;
            if (bSIColumns2 == null)
            {
                bSIColumns2 = Redline.Core.TempDocument.DocCatalog.CreateBSIColumns();
            }

            bSIColumns2.LoadFromExisting(bSIColumns);
            IsDeletableFromProfile = true;
        }
    }

    private void DeleteFromProfile()
    {
        // Clears the profile template. Saving becomes available again only when the dialog holds
        // user columns.
        MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrClearColumnTemplate, CoreLoc.Translated.StrClickOkToRevertBackToUsingOnlyTheStandardColumns, AlertButtons.OkCancel, AlertIcons.Question);
        if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
        {
            Redline.Core.TempDocument.DocCatalog.ClearBSIColumns();
            if (_userCustomColumnItems.Count > 0)
            {
                IsSaveableToProfile = true;
            }

            IsDeletableFromProfile = false;
        }
    }

    private void AddCustomColumn()
    {
        // Opens the add dialog with an empty name, Text type, empty data and every numeric column
        // as a formula alias, and no value-list provider. On OK the new item is appended.
        // RefreshDisplay runs either way and adds the display entry.
        DialogCustomColumnAddOrEditViewModel viewModel = new DialogCustomColumnAddOrEditViewModel("", CoreLoc.Translated.StrAddColumn, BSIColumnItem.BSIColumnItemType.Text, new Dictionary<string, string>(), GetFormulaColumns(null), _analytics, _entitlementService, _messageManager, null);
        if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
        {
            _userCustomColumnItems.Add(new BSIUserDefinedItemListItem(viewModel.ColumnName, viewModel.SelectedColumnType.Value.Type, viewModel.Data));
            IsSaveableToProfile = true;
        }
        RefreshDisplay();
    }

    public void EditCustomColumn()
    {
        // With no selection this only refreshes the display.
        if (SelectedCustomColumnItem == null)
        {
            RefreshDisplay();
            return;
        }

        // Finds the selected item by reference.
        BSIUserDefinedItemListItem customCol = _userCustomColumnItems.First((BSIUserDefinedItemListItem x) => x == SelectedCustomColumnItem);
        Func<List<string>> func = null;
        // Existing values are offered only for columns already in the catalog, whose DisplayOrder
        // indexes annotation data. The Func defers the page scan until the edit dialog calls it.
        if (customCol.LoadStatus != BSIColumnItemLoadStatus.Added)
        {
            func = () => CreateColumnValueList(customCol.BSIColumnItem.DisplayOrder);
        }
        // Passing the column's own name leaves it out of the formula aliases offered.
        DialogCustomColumnAddOrEditViewModel viewModel = new DialogCustomColumnAddOrEditViewModel(customCol.ItemName, CoreLoc.Translated.StrModifyColumn, customCol.Type, customCol.Data, GetFormulaColumns(customCol.ItemName), _analytics, _entitlementService, _messageManager, func)
        {
            WillAdjustForMinMaxRange = customCol.WillAdjustForMinMaxRange
        };
        if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
        {
            // On OK, the name, display text, type, data and range flag are copied back. Cancel
            // changes nothing.
            customCol.ItemName = viewModel.ColumnName;
            customCol.Text = viewModel.ColumnName;
            customCol.Type = viewModel.SelectedColumnType.Value.Type;
            customCol.Data = viewModel.Data;
            customCol.WillAdjustForMinMaxRange = viewModel.WillAdjustForMinMaxRange;
            IsSaveableToProfile = true;
        }
        RefreshDisplay();
    }

    private List<string> CreateColumnValueList(int pColIndex)
    {
        // Loads every page's annotations and collects the value at pColIndex from each annotation
        // whose column data is long enough. Annotations without data are skipped, and duplicates
        // are kept. Example: index 1 with data [a, b] gives b, while [a] gives nothing.
        List<string> list = new List<string>();
        foreach (DradeZa.Page page in _doc.DocCatalog.Pages)
        {
            page.Annotations.Load(false, true);
            foreach (Annotation annotation in page.Annotations)
            {
                List<string> bSIColumnData = annotation.BSIColumnData;
                if (bSIColumnData != null && pColIndex < bSIColumnData.Count)
                {
                    list.Add(bSIColumnData[pColIndex]);
                }
            }
        }
        return list;
    }

    private void DeleteCustomColumn()
    {
        // Moves the selection to the deleted list so SaveChanges can remove it from the catalog.
        // Its display entry is dropped when RefreshDisplay finds its order past the end.
        BSIUserDefinedItemListItem item = SelectedCustomColumnItem;
        if (SelectedCustomColumnItem != null)
        {
            _userCustomColumnItems.Remove(SelectedCustomColumnItem);
            _deletedCustomColumnItems.Add(item);
            IsSaveableToProfile = true;
        }
        RefreshDisplay();
    }

    private void HeaderClicked(object sender)
    {
        // Sorts the display list by the clicked header: field name by Text, markup type by Type,
        // and any other key by Checked. Ascending on Checked puts false before true.
        string key = sender?.ToString();
        List<ColumnListItem> list = new List<ColumnListItem>();
        if (key == CoreLoc.Translated.StrFieldName)
        {
            if (_nameAsc)
            {
                list = _columnItems.OrderBy((ColumnListItem x) => x.Text).ToList();
            }
            else
            {
                list = _columnItems.OrderByDescending((ColumnListItem x) => x.Text).ToList();
            }
            _nameAsc = !_nameAsc;
        }
        else if (key == CoreLoc.Translated.StrMarkupType)
        {
            if (_typeAsc)
            {
                list = _columnItems.OrderBy((ColumnListItem x) => x.Type).ToList();
            }
            else
            {
                list = _columnItems.OrderByDescending((ColumnListItem x) => x.Type).ToList();
            }
            _typeAsc = !_typeAsc;
        }
        else
        {
            if (_checkAsc)
            {
                list = _columnItems.OrderBy((ColumnListItem x) => x.Checked).ToList();
            }
            else
            {
                list = _columnItems.OrderByDescending((ColumnListItem x) => x.Checked).ToList();
            }
            _checkAsc = !_checkAsc;
        }
        // Refilling the existing collection from the sorted copy keeps the same instance bound to
        // the grid. _reordered gets the new order saved.
        _reordered = true;
        _columnItems.Clear();
        foreach (ColumnListItem item in list)
        {
            _columnItems.Add(item);
        }
        RaisePropertyChanged("ColumnItems");
    }

    private void CustomHeaderClicked(object sender)
    {
        // Sorts the user column list by name or by type, flipping direction per key as in
        // HeaderClicked.
        string key = sender?.ToString();
        List<BSIUserDefinedItemListItem> list = new List<BSIUserDefinedItemListItem>();
        if (key == CoreLoc.Translated.StrFieldName)
        {
            if (_customNameAsc)
            {
                list = _userCustomColumnItems.OrderBy((BSIUserDefinedItemListItem x) => x.Text).ToList();
            }
            else
            {
                list = _userCustomColumnItems.OrderByDescending((BSIUserDefinedItemListItem x) => x.Text).ToList();
            }
            _customNameAsc = !_customNameAsc;
        }
        else if (key == CoreLoc.Translated.StrMarkupType)
        {
            if (_customTypeAsc)
            {
                list = _userCustomColumnItems.OrderBy((BSIUserDefinedItemListItem x) => x.Type).ToList();
            }
            else
            {
                list = _userCustomColumnItems.OrderByDescending((BSIUserDefinedItemListItem x) => x.Type).ToList();
            }
            _customTypeAsc = !_customTypeAsc;
        }
        // SaveChanges uses list positions as display orders, so sorting here changes the stored
        // orders.
        _reordered = true;
        _userCustomColumnItems.Clear();
        foreach (BSIUserDefinedItemListItem item in list)
        {
            _userCustomColumnItems.Add(item);
        }
        RaisePropertyChanged("UserCustomColumnItems");
    }

    private bool SendToCustomCanExecute()
    {
        bool result = false;
        // Moving needs a selection and at least two items.
        if (SelectedCustomColumnItem != null && UserCustomColumnItems?.Count() > 1)
        {
            result = true;
        }
        return result;
    }

    private bool SendToDisplayCanExecute()
    {
        bool result = false;
        if (SelectedColumnItem != null && ColumnItems?.Count() > 1)
        {
            result = true;
        }
        return result;
    }

    private bool CanAddCustomColumn()
    {
        // Adding a column is always allowed.
        return true;
    }

    private bool CanEditCustomColumn()
    {
        bool result = false;
        // Editing needs a selected user column.
        if (SelectedCustomColumnItem != null)
        {
            result = true;
        }
        return result;
    }

    private bool CanDeleteCustomColumn()
    {
        bool result = false;
        // Deleting needs a selected user column.
        if (SelectedCustomColumnItem != null)
        {
            result = true;
        }
        return result;
    }

    public void DetermineSaveAndDeleteButtonAvailability()
    {
        // Delete-from-profile is enabled when TempDocument already has a column catalog.
        if (Redline.Core.TempDocument.DocCatalog.BSIColumns != null)
        {
            _canDeleteFromProfile = true;
        }
        else
        {
            _canDeleteFromProfile = false;
        }
        // Save is enabled for a non-MIP document when no template exists, or when one exists and
        // the dialog has user columns with pending edits. Example: template present, 2 user
        // columns, nothing dirty gives false. Fields are written directly, without change
        // notification.
        if (_doc != null && !_doc.IsMipDocument && (!_canDeleteFromProfile || (_userCustomColumnItems.Count > 0 && IsDirty)))
        {
            _canSaveToProfile = true;
        }
        else
        {
            _canSaveToProfile = false;
        }
    }

    private void RebuildUserDefinedList()
    {
        // Discards pending deletions and rebuilds the user list from the catalog, in catalog
        // order. A missing catalog leaves the list empty.
        _deletedCustomColumnItems.Clear();
        _userCustomColumnItems.Clear();
        BSIColumns bSIColumns = _doc.DocCatalog.BSIColumns;
        if (bSIColumns != null)
        {
            foreach (BSIColumnItem item in bSIColumns)
            {
                BSIUserDefinedItemListItem item2 = new BSIUserDefinedItemListItem(item);
                _userCustomColumnItems.Add(item2);
            }
        }
    }

    private void RebuildColumnList()
    {
        // Adds the columns currently in the tree view first, in view order and marked available,
        // then the remaining default columns marked unavailable.
        _columnItems.Clear();
        List<TLColumn> list = DockTabMarkup.DefaultColumns;
        foreach (TLColumn tLColumn in DockTabMarkup.TLView.TLColumns)
        {
            AddColumnToList(tLColumn, pAvailableInMarkupsList: true);
            // Removing each view column from the default list keeps it from being added twice.
            list.Remove(tLColumn);
        }
        foreach (TLColumn pColumn in list)
        {
            AddColumnToList(pColumn, pAvailableInMarkupsList: false);
        }
        _allSelected = _columnItems.All((ColumnListItem x) => x.Checked);
    }

    private void AddColumnToList(TLColumn pColumn, bool pAvailableInMarkupsList)
    {
        // The flag is true for any column that is not TLColumnUserDefined. Only user-defined
        // columns carry a display order; the others get -1.
        bool isCustomColumn = !(pColumn is TLColumnUserDefined);
        int displayOrder = -1;
        if (!isCustomColumn)
        {
            displayOrder = ((TLColumnUserDefined)pColumn).DisplayOrder;
        }
        ColumnListItem item = new ColumnListItem(pColumn.Text, pColumn.SerializationKey, pColumn.DisplayType, isCustomColumn, pAvailableInMarkupsList, pColumn.Visible, displayOrder);
        // A change to an entry's Checked updates the select-all header.
        item.PropertyChanged += new PropertyChangedEventHandler(BatchSummaryColumnItem_PropertyChanged);
        _columnItems.Add(item);
    }

    private void AddColumnToList(BSIUserDefinedItemListItem userCol, int pDisplayOrder)
    {
        // The key and display type are derived from the position through TLColumnUserDefined
        // helpers, so they follow the column's index in the user list. The entry is shown and
        // available, and no PropertyChanged handler is attached.
        ColumnListItem item = new ColumnListItem(userCol.Text, TLColumnUserDefined.GetSerializationKey(pDisplayOrder), TLColumnUserDefined.GetDisplayType(pDisplayOrder), isCustomColumn: false, pAvailableInMarkupsList: true, pShow: true, pDisplayOrder);
        _columnItems.Add(item);
    }

    public void BatchSummaryColumnItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Checked")
        {
            UpdateAllColumnsCheckedHeader();
        }
    }

    protected override void OnOkExecute(object arg)
    {
        // OK requires at least one checked built-in entry whose column, as returned by
        // GetBuiltInColumn, is visible. Otherwise a warning shows and the dialog stays open.
        bool hasVisibleBuiltIn = false;
        foreach (ColumnListItem item in ColumnItems)
        {
            TLColumn builtInColumn = DockTabMarkup.GetBuiltInColumn(item.Key);
            if (item.Checked && item.BuiltIn == true && builtInColumn != null && builtInColumn.Visible)
            {
                hasVisibleBuiltIn = true;
                break;
            }
        }
        if (!hasVisibleBuiltIn)
        {
            MessageBoxViewModel viewModel = new MessageBoxViewModel(CoreLoc.Translated.strWarning, CoreLoc.Translated.ErrStrAtLeastOneBuiltInColumnMustBeVisible, AlertButtons.Ok, AlertIcons.Warning);
            viewModel.DialogService.ShowModal(viewModel);
        }
        else
        {
            // If formula columns use later formula columns, a warning asks the user. Yes saves
            // anyway; No keeps the dialog open.
            if (CheckCalculationOrder().Count > 0)
            {
                MessageBoxViewModel viewModel2 = new MessageBoxViewModel(CoreLoc.Translated.StrErrorCaptionColumnCalculationOrder, CoreLoc.Translated.StrErrorColumnCalculationOrder, AlertButtons.YesNo, AlertIcons.Warning);
                if (viewModel2.DialogService.ShowModal(viewModel2) == BBDialogResult.No)
                {
                    return;
                }
            }
            SaveChanges();
            base.OnOkExecute(arg);
        }
    }

    private List<BSIUserDefinedItemListItem> CheckCalculationOrder()
    {
        // Flags each formula column that names a later formula column as a variable, after first
        // resetting the warning state of every item. Example: A = "B * 2" at 0 and formula B at 1
        // flags A; swapping them clears it. An item appears once per matching later column.
        List<BSIUserDefinedItemListItem> list = new List<BSIUserDefinedItemListItem>();
        for (int i = 0; i < _userCustomColumnItems.Count; i++)
        {
            BSIUserDefinedItemListItem bSIUserDefinedItemListItem = _userCustomColumnItems[i];
            bSIUserDefinedItemListItem.StateImageIndex = -1;
            bSIUserDefinedItemListItem.ToolTipText = "";
            if (bSIUserDefinedItemListItem != null && bSIUserDefinedItemListItem.Type == BSIColumnItem.BSIColumnItemType.Formula && bSIUserDefinedItemListItem.BSIColumnItem is BSIColumnItemFormula)
            {
                ExpressionEvaluator expressionEvaluator = new ExpressionEvaluator();
                expressionEvaluator.Parse(((BSIColumnItemFormula)bSIUserDefinedItemListItem.BSIColumnItem).Expression, pFromUI: false);
                foreach (string variable in expressionEvaluator.Variables)
                {
                    for (int j = i + 1; j < _userCustomColumnItems.Count; j++)
                    {
                        BSIUserDefinedItemListItem bSIUserDefinedItemListItem2 = _userCustomColumnItems[j];
                        if (bSIUserDefinedItemListItem2 != null && bSIUserDefinedItemListItem2.Type == BSIColumnItem.BSIColumnItemType.Formula && bSIUserDefinedItemListItem2.ItemName == variable)
                        {
                            bSIUserDefinedItemListItem.StateImageIndex = 0;
                            bSIUserDefinedItemListItem.ToolTipText = CoreLoc.Translated.WarnTooltipColumnCalculationOrder;
                            list.Add(bSIUserDefinedItemListItem);
                        }
                    }
                }
            }
        }
        return list;
    }

    protected void SaveChanges()
    {
        // Commits edits as one batch and does nothing when IsDirty is false.
        if (!IsDirty)
        {
            return;
        }
        try
        {
            // End runs in finally, so the batch always closes, even on the early return or an
            // exception.
            Redline.Core.BatchAnnotationManager.Begin(_doc, CoreLoc.Translated.StrChangedCustomColumns);
            BSIColumns bsiColumns = _doc.DocCatalog.BSIColumns;
            // Snapshot of the column set before this save's changes. It is handed to annotations
            // whose labels reference user-defined columns while they rebuild.
            List<BSIColumnItem> newColumnSet = _doc.DocCatalog?.BSIColumns?.ToList();
            if (_deletedCustomColumnItems.Count > 0 && bsiColumns != null)
            {
                foreach (BSIUserDefinedItemListItem deletedCustomColumnItem in _deletedCustomColumnItems)
                {
                    // Added items were never in the catalog, so only Loaded ones are deleted.
                    switch (deletedCustomColumnItem.LoadStatus)
                    {
                        case BSIColumnItemLoadStatus.Loaded:
                            bsiColumns.Delete(deletedCustomColumnItem.BSIColumnItem);
                            break;
                        case BSIColumnItemLoadStatus.Added:
                            break;
                    }
                }
            }
            int count = _userCustomColumnItems.Count;
            // With no catalog and no user columns there is nothing to write. Returning here also
            // skips the columns-updated notification.
            if (bsiColumns == null)
            {
                if (count == 0)
                {
                    return;
                }
                bsiColumns = _doc.DocCatalog.CreateBSIColumns();
            }
            List<(int, decimal?, decimal?)> list = new List<(int, decimal?, decimal?)>();
            for (int index = 0; index < _userCustomColumnItems.Count; index++)
            {
                BSIUserDefinedItemListItem bSIUserDefinedItemListItem = _userCustomColumnItems[index];
                Dictionary<string, string> data = bSIUserDefinedItemListItem.Data;
                // Each column's list position becomes its stored DisplayOrder.
                data["DisplayOrder"] = index.ToString();
                switch (bSIUserDefinedItemListItem.LoadStatus)
                {
                    case BSIColumnItemLoadStatus.Loaded:
                        bsiColumns.SetData(bSIUserDefinedItemListItem.BSIColumnItem, data);
                        break;
                    case BSIColumnItemLoadStatus.Added:
                        bsiColumns.Add(data);
                        // Only newly added columns are logged.
                        LogCreateCustomColumnAnalytics(data["Subtype"]);
                        break;
                }
                // For range-adjusted columns, collects the display order with min and max. A
                // missing or unparseable bound stays null and is not enforced.
                if (bSIUserDefinedItemListItem.WillAdjustForMinMaxRange)
                {
                    decimal? item = null;
                    decimal? item2 = null;
                    if (data.TryGetValue("Min", out var value) && BSIColumnItemNumeric.TryParse(value, out var minimum))
                    {
                        item = minimum;
                    }
                    if (data.TryGetValue("Max", out var value2) && BSIColumnItemNumeric.TryParse(value2, out var maximum))
                    {
                        item2 = maximum;
                    }
                    list.Add((bSIUserDefinedItemListItem.BSIColumnItem.DisplayOrder, item, item2));
                }
            }
            // Sorts the catalog items before they are looked up by index below.
            bsiColumns.SortColumnItems();
            bool refreshNeeded = false;
            foreach (DradeZa.Page page in _doc.DocCatalog.Pages)
            {
                page.Annotations.Load(false, true);
                foreach (Annotation annotation in page.Annotations)
                {
                    // Every annotation is put in edit and rebuilt, not only those whose values get
                    // clamped.
                    annotation.Edit();
                    foreach (var item3 in list)
                    {
                        List<string> bSIColumnData = annotation.BSIColumnData;
                        // Values are clamped into range: with min 0 and max 100, 150 becomes 100
                        // and -5 becomes 0, each written back through the column's
                        // EncodeNumberForPDF. The max check runs only when the min did not apply.
                        // Unparseable values and non-numeric columns are left alone.
                        if (bSIColumnData != null && item3.Item1 < bSIColumnData.Count && BSIColumnItemNumeric.TryParse(annotation.BSIColumnData[item3.Item1], out var number))
                        {
                            if (item3.Item2.HasValue && number < item3.Item2.Value)
                            {
                                if (bsiColumns[item3.Item1] is BSIColumnItemNumeric bSIColumnItemNumeric)
                                {
                                    string value3 = bSIColumnItemNumeric.EncodeNumberForPDF(item3.Item2.Value);
                                    annotation.SetBSIColumnData(item3.Item1, value3);
                                }
                            }
                            else if (item3.Item3.HasValue && number > item3.Item3.Value && bsiColumns[item3.Item1] is BSIColumnItemNumeric bSIColumnItemNumeric2)
                            {
                                string value4 = bSIColumnItemNumeric2.EncodeNumberForPDF(item3.Item3.Value);
                                annotation.SetBSIColumnData(item3.Item1, value4);
                            }
                        }
                    }
                    // Annotations whose label refers to user-defined columns get the old column
                    // set during Rebuild, and finally clears it even if Rebuild throws. They then
                    // get a full reformat and trigger one view refresh.
                    bool referencesUserDefined = annotation is AnnotationMarkup annotationMarkup && annotationMarkup.LabelReferencesColumn("UserDefined");
                    try
                    {
                        if (referencesUserDefined)
                        {
                            annotation.PrevBsiColumnItems = newColumnSet;
                        }
                        annotation.Rebuild();
                    }
                    finally
                    {
                        annotation.PrevBsiColumnItems = null;
                    }
                    if (referencesUserDefined)
                    {
                        annotation.EditReformatMeasureRebuild();
                        refreshNeeded = true;
                    }
                }
            }
            if (refreshNeeded)
            {
                Redline.Core.DoViewRefresh(_doc);
            }
        }
        finally
        {
            Redline.Core.BatchAnnotationManager.End(_doc);
        }
        // Runs only after a save that completed the try block.
        Redline.Core.DoDocumentCustomColumnsUpdated(_doc);
    }

    private void LogCreateCustomColumnAnalytics(string pSubtype)
    {
        // Example: a subtype X gives the event name CreateCustomX.
        string eventName = string.Format("{0}{1}", "CreateCustom", pSubtype);
        _analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Markup, eventName);
    }

    private void SelectedCustomColumnItemChanged()
    {
        // The selection changes the CanExecute result of these four commands, so the bound buttons
        // are re-queried.
        DeleteCustomColumnCommand.RaiseCanExecuteChanged();
        EditCustomColumnCommand.RaiseCanExecuteChanged();
        SendToBottomCustomCommand.RaiseCanExecuteChanged();
        SendToTopCustomCommand.RaiseCanExecuteChanged();
    }

    public void DragAndDroppedItem(bool pIsCustomColumn = false)
    {
        // Called after a drag reorder. A drag in the custom list also enables saving to the
        // profile.
        if (pIsCustomColumn)
        {
            IsSaveableToProfile = true;
        }
        _reordered = true;
    }

    internal List<FormulaColumnAlias> GetFormulaColumns(string pCurrentItem)
    {
        // Returns twelve fixed measurement aliases, then each Number, Formula or NumericRollup
        // user column under its own name, except pCurrentItem. The default branch skips all other
        // types.
        List<FormulaColumnAlias> list = new List<FormulaColumnAlias>();
        list.Add(new FormulaColumnAlias("Measurement", CoreLoc.Translated.StrMeasurement));
        list.Add(new FormulaColumnAlias("Length", CoreLoc.Translated.StrLength));
        list.Add(new FormulaColumnAlias("Measurement Width", CoreLoc.Translated.StrWidth));
        list.Add(new FormulaColumnAlias("Measurement Height", CoreLoc.Translated.StrHeight));
        list.Add(new FormulaColumnAlias("Units", CoreLoc.Translated.StrUnit));
        list.Add(new FormulaColumnAlias("Area", CoreLoc.Translated.StrArea));
        list.Add(new FormulaColumnAlias("Wall Area", CoreLoc.Translated.StrWallArea));
        list.Add(new FormulaColumnAlias("Depth", CoreLoc.Translated.StrDepth));
        list.Add(new FormulaColumnAlias("RiseDrop", CoreLoc.Translated.StrRiseDrop));
        list.Add(new FormulaColumnAlias("Slope", CoreLoc.Translated.StrSlope));
        list.Add(new FormulaColumnAlias("Volume", CoreLoc.Translated.StrVolume));
        list.Add(new FormulaColumnAlias("Count", CoreLoc.Translated.StrCount));
        foreach (BSIUserDefinedItemListItem customColumnItem in _userCustomColumnItems)
        {
            switch (customColumnItem.Type)
            {
                default:
                    continue;
                case BSIColumnItem.BSIColumnItemType.Number:
                case BSIColumnItem.BSIColumnItemType.Formula:
                case BSIColumnItem.BSIColumnItemType.NumericRollup:
                    break;
            }
            if (customColumnItem.ItemName != pCurrentItem)
            {
                list.Add(new FormulaColumnAlias(customColumnItem.ItemName, customColumnItem.ItemName));
            }
        }
        return list;
    }
}
