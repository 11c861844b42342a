/*
 * Runs a modal dialog with two tabs: one orders and shows or hides the markup list's columns, the
 * other edits the document's user-defined columns. The user-defined rows are loaded from the
 * document catalog into listViewUserDefinedColumns. UpdateEnabled keeps the display-order list in
 * step with those rows and refreshes calculation-order warnings after every edit. Edits stay in
 * the list items until SaveData, which OK, export and set-as-default call, writes them back inside
 * an annotation batch and rebuilds every markup annotation. Import writes to the catalog directly
 * and then reloads the lists.
 */
namespace Mirilix.Framework.Dialogs.Markup.Column
{
    using Mirilix.Framework;
    using Mirilix.Framework.Dialogs.Markup.Column;
    using Mirilix.Framework.Tabs;
    using Mirilix.Framework.Tabs.Markup;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Columns;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;

    using Utilities.GUI.TreeListView;
    using Util;

    /// <summary>
    /// Defines a dialog for managing userdefine markup columns.
    /// </summary>
    public class DialogManageColumns: Dialog
    {
        /// <summary>
        /// The available column types.
        /// </summary>
        internal static List<BSIColumnItemTypeItem> types = new List<DialogManageColumns.BSIColumnItemTypeItem>();


        /// <summary>
        /// Cached tab markup parent.
        /// </summary>
        private DockTabMarkup parentDockTabMarkup;


        /// <summary>
        /// Container for designer components such as the tool tip; Dispose releases it.
        /// </summary>
        private IContainer components;
        #region Fields
        private GroupBox groupBoxColumns;
        private Button buttonImportColumnTemplate;
        private Button buttonModify;
        private Button buttonUserDefinedDelete;
        private Button buttonUserDefinedDown;
        private Button buttonUserDefinedUp;
        private Button buttonCustomColumnAdd;
        private ListView listViewUserDefinedColumns;
        private ColumnHeader columnHeaderName;
        private Button buttonClearDefaults;
        private Button buttonSetAsDefault;
        private GroupBox groupBoxColumnTemplate;
        private Label labelColumnTemplateHelp;
        private ColumnHeader columnHeaderType;
        private TabControl tabControl;
        private TabPage tabPageDisplayOrder;
        private TabPage tabPageUserDefined;
        private GroupBox groupBoxManageDisplayOrder;
        private Button buttonManageReset;
        private ListView listViewColumns;
        private Button buttonManageDown;
        private Button buttonManageUp;
        private ColumnHeader columnHeaderManageName;
        private ColumnHeader columnHeaderManageType;
        private ToolTip toolTip;
        #endregion
        /// <summary>
        /// The document.
        /// </summary>
        private Document TheDoc;

        /// <summary>
        /// The lsit of items of type <see cref="BSIUserDefinedItemListItem"/> previously part of the
        /// Document.DocCatalog.BSIColumns that were deleted by the user.
        /// </summary>
        private List<BSIUserDefinedItemListItem> deletedBSIColumnItems;

        /// <summary>
        /// Set only by the user-defined up and down buttons, because moving a row changes no item's
        /// own dirty flag; IsDirty combines it with deletions and per-item flags.
        /// </summary>
        private bool isDirty;

        /// <summary>
        /// While true, HandleSelectionChanged returns at once, so removing rows, which raises
        /// SelectedIndexChanged, cannot re-enter UpdateEnabled partway through a change.
        /// </summary>
        private bool isUpdating;

        private Button buttonExport;


        /// <summary>
        /// Fills the shared type list once with the six column types; FindTypeItem searches this
        /// list, so a type left out here has no display item.
        /// </summary>
        static DialogManageColumns()
        {
            types.Add(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Checkmark));
            types.Add(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Choice));
            types.Add(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Date));
            types.Add(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Formula));
            types.Add(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Number));
            types.Add(new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Text));
        }

        /// <summary>
        /// Constructs an instance of DialogManageColumns.
        /// </summary>
        /// <param name="pDockTabMarkup">the parent tab markup</param>
        /// <param name="pDoc">the document menu for the selected item</param>
        public DialogManageColumns(DockTabMarkup pDockTabMarkup, Document pDoc)
        {
            // Controls must exist before the fields below and the list views are touched.
            InitializeComponent();
            parentDockTabMarkup = pDockTabMarkup;
            TheDoc = pDoc;
            deletedBSIColumnItems = new List<BSIUserDefinedItemListItem>();
            isUpdating = false;
            isDirty = false;
            
            // For remote documents the user-defined tab is removed, so only display order and
            // visibility can be changed.
            if (pDoc.IsRemote)
            {
                tabControl.TabPages.Remove(tabPageUserDefined);
            }

            // The warning bitmap is state image 0; CalculationOrder sets StateImageIndex to 0 to
            // flag a row and -1 to clear it.
            var imageList = new ImageList();
            imageList.Images.Add(Mirilix.Properties.Resources.warning);
            listViewUserDefinedColumns.StateImageList = imageList;
            listViewUserDefinedColumns.ShowItemToolTips = true;

            // Built-in and existing user-defined columns are listed first. LoadData then fills the
            // user-defined list, and its UpdateEnabled call adds or trims user-defined display
            // rows to match.
            this.InitialSetupColumnListView(); // load all columns
            LoadData();
        }

        /// <summary>
        /// Builds the variable names a formula may use: five fixed measurement names, then every
        /// Choice, Formula or Number column except the one named forItemName. Example: with rows
        /// Price (Number), Note (Text) and Total (Formula) and forItemName "Total", the result is
        /// the five names plus "Price". A null forItemName matches no row, so every eligible column
        /// is included.
        /// </summary>
        internal List<string> GetColumnFormulaVariables(string forItemName)
        {
            // Need Measurement, Length, Area, Volume, Count
            List<string> columnVariables = new List<string>();
            columnVariables.Add("Measurement");
            columnVariables.Add("Length");
            columnVariables.Add("Area");
            columnVariables.Add("Volume");
            columnVariables.Add("Count");

            foreach (BSIUserDefinedItemListItem item in listViewUserDefinedColumns.Items)
            {
                switch (item.Type)
                {
                    case BSIColumnItem.BSIColumnItemType.Choice:
                    case BSIColumnItem.BSIColumnItemType.Formula:
                    case BSIColumnItem.BSIColumnItemType.Number:
                        if (item.ItemName != forItemName)
                        {
                            columnVariables.Add(item.ItemName);
                        }
                        break;
                }
            }


            return columnVariables;
        }

        /// <summary>
        /// Show all the columns from the current list of columns.
        /// </summary>
        private void InitialSetupColumnListView()
        {
            // Rebuilds the display-order list from the markup container's current columns, in that
            // order.
            listViewColumns.Items.Clear(); // remove all columns
            List<TLColumn> columns = this.parentDockTabMarkup.markupContainer.TLColumns;
            foreach (TLColumn tlColumn in columns)
            {
                this.AddColumn(tlColumn); // add built-in column
            }
        }

        /// <summary>
        /// Show all the default columns.
        /// </summary>
        private void InitialSetupColumnDefaults()
        {
            // Reset to defaults: the default columns come first, then each user-defined row with
            // its row index as the display order.
            listViewColumns.Items.Clear();

            List<TLColumn> columns = this.parentDockTabMarkup.DefaultColumns;
            foreach (TLColumn tlColumn in columns)
            {
                this.AddColumn(tlColumn);
            }

            for (int i = 0; i < this.listViewUserDefinedColumns.Items.Count; i++)
            {
                BSIUserDefinedItemListItem userDefinedItem = this.listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                this.AddColumn(userDefinedItem, i);
            }

        }

        /// <summary>
        /// Adds a column list item for the given TLColumn.
        /// </summary>
        private void AddColumn(TLColumn columnInfo)
        {
            // Any column that isn't a TLColumnUserDefined counts as built in and gets display
            // order -1, which UpdateEnabled ignores when syncing.
            bool isBuiltIn = !(columnInfo is TLColumnUserDefined);
            int displayOrder = -1;
            if (!isBuiltIn)
            {
                displayOrder = ((columnInfo as TLColumnUserDefined).DisplayOrder);
            }

            // The column's Visible value becomes the row's check state, and ColumnListItem.Visible
            // reads that state back.
            ColumnListItem widgetItem = new ColumnListItem(columnInfo.Text, columnInfo.SerializationKey, columnInfo.DisplayType, isBuiltIn, columnInfo.Visible, displayOrder);
            this.listViewColumns.Items.Add(widgetItem);
        }

        /// <summary>
        /// The serialization key and display type are derived from the display order, so the row at
        /// user-defined index 2 maps to the user-defined column in slot 2.
        /// </summary>
        private void AddColumn(BSIUserDefinedItemListItem bsiColumnItem, int displayOrder)
        {
            ColumnListItem widget = new ColumnListItem(bsiColumnItem.Text, TLColumnUserDefined.GetSerializationKey(displayOrder), TLColumnUserDefined.GetDisplayType(displayOrder), false, true, displayOrder);
            this.listViewColumns.Items.Add(widget);
        }

        /// <summary>
        /// Load the document's columns in the the document catalog into the form, and resets the dirty flags.
        /// </summary>
        private void LoadData()
        {
            // Pending deletions are dropped and every row is rebuilt from the catalog, so any
            // unsaved edits in the list are lost; every rebuilt row is Loaded and not dirty.
            deletedBSIColumnItems.Clear();
            listViewUserDefinedColumns.Items.Clear();
            BSIColumns bsiColumns = TheDoc.DocCatalog.BSIColumns;

            // load in the user defined column information
            if (bsiColumns != null)
            {
                foreach (BSIColumnItem bsiColumnItem in bsiColumns)
                {
                    BSIUserDefinedItemListItem newItem = new BSIUserDefinedItemListItem(bsiColumnItem);
                    listViewUserDefinedColumns.Items.Add(newItem);
                }
            }

            UpdateEnabled();
        }

        /// <summary>
        /// Update widget enabled states.
        /// </summary>
        private void UpdateEnabled()
        {
            // Recomputes every button state and then reconciles the display-order list with the
            // user-defined list; every action in the dialog ends by calling this.
            bool hasSelectedUserDefinedItem = HasSelectedUserDefinedItem;
            int userDefinedItemSelectedIndex = -1;
            if (hasSelectedUserDefinedItem)
            {
                userDefinedItemSelectedIndex = listViewUserDefinedColumns.SelectedItems[0].Index;
            }
            buttonUserDefinedDelete.Enabled = hasSelectedUserDefinedItem;
            buttonModify.Enabled = hasSelectedUserDefinedItem;
            // Up is disabled on the first row and Down on the last, so the move handlers never go
            // past either end.
            buttonUserDefinedUp.Enabled = hasSelectedUserDefinedItem && userDefinedItemSelectedIndex > 0;
            buttonUserDefinedDown.Enabled = hasSelectedUserDefinedItem && userDefinedItemSelectedIndex < (listViewUserDefinedColumns.Items.Count - 1);

            // Clear Defaults depends on whether the shared template document holds user-defined
            // columns, not on this document.
            buttonClearDefaults.Enabled = Redline.Core.TempDocument.DocCatalog.BSIColumns != null;
            buttonSetAsDefault.Enabled = listViewUserDefinedColumns.Items.Count > 0;
            buttonExport.Enabled = listViewUserDefinedColumns.Items.Count > 0;

            // Called for its side effect of refreshing the warning icons and tool tips; the
            // returned list is not used here.
            CalculationOrder();
            bool hasSelectedDisplayOrderItem = HasSelectedColumnItem;
            userDefinedItemSelectedIndex = -1;
            if (hasSelectedDisplayOrderItem)
            {
                userDefinedItemSelectedIndex = listViewColumns.SelectedItems[0].Index;
            }
            buttonManageUp.Enabled = hasSelectedDisplayOrderItem && userDefinedItemSelectedIndex > 0;
            buttonManageDown.Enabled = hasSelectedDisplayOrderItem && userDefinedItemSelectedIndex < (listViewColumns.Items.Count - 1);

            List<BSIUserDefinedItemListItem> userDefinedableColumns = new List<BSIUserDefinedItemListItem>();
            // Walks backwards so that RemoveAt(i) shifts only rows already visited.
            for (int i = (listViewColumns.Items.Count - 1); i >= 0; i--) // update column indexes in case they are out of sync.
            {
                ColumnListItem column = listViewColumns.Items[i] as ColumnListItem;
                if (!column.BuiltIn)
                {
                    int displayOrder = column.DisplayOrder;
                    // A user-defined display row whose order is at or past the user-defined count
                    // has lost its column, for example after a delete, and is removed. Example:
                    // with 3 user-defined rows, entries with orders 0, 1 and 3 lose the 3 and keep
                    // 0 and 1.
                    if (displayOrder >= listViewUserDefinedColumns.Items.Count)
                    {
                        
                        try
                        {
                            isUpdating = true;
                            listViewColumns.Items.RemoveAt(i);
                        }
                        finally
                        {
                            isUpdating = false;
                        }
                        
                    }
                    else
                    {
                        // Display order is the index into the user-defined list, so copying Text
                        // here carries renames over to the display-order tab.
                        BSIUserDefinedItemListItem corresponding = listViewUserDefinedColumns.Items[displayOrder] as BSIUserDefinedItemListItem;
                        column.Text = corresponding.Text;
                        userDefinedableColumns.Add(corresponding);
                    }
                }
            }

            // Add any new items
            if (userDefinedableColumns.Count < listViewUserDefinedColumns.Items.Count)
            {
                for (int i = userDefinedableColumns.Count; i < listViewUserDefinedColumns.Items.Count; i++)
                {
                    BSIUserDefinedItemListItem corresponding = listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                    this.AddColumn(corresponding, i);
                }
            }

            // Focus goes back to the list on the visible tab after button clicks.
            if (tabControl.SelectedTab == tabPageDisplayOrder)
            {
                listViewColumns.Focus();
            }
            else
            {
                listViewUserDefinedColumns.Focus();
            }
        }

        /// <summary>
        /// Flags every Formula row whose expression names a Formula column that sits at a later
        /// row. Such rows get the warning icon and tool tip and are returned. A row is added once
        /// for each such reference, and references to the same or earlier rows are not flagged.
        /// Example: row 0 "Total" uses "Subtotal", which is at row 2, so row 0 is flagged.
        /// </summary>
        private List<BSIUserDefinedItemListItem> CalculationOrder()
        {
            {
                // Calculations order check.
                List<BSIUserDefinedItemListItem> needReordering = new List<BSIUserDefinedItemListItem>();
                for (int i = 0; i < listViewUserDefinedColumns.Items.Count; i++)
                {
                    BSIUserDefinedItemListItem parent = listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                    // Each row's warning is cleared first, so a row whose dependency was moved
                    // above it loses its icon.
                    parent.StateImageIndex = -1;
                    parent.ToolTipText = "";
                    if (parent != null && parent.Type == BSIColumnItem.BSIColumnItemType.Formula)
                    {
                        BSIColumnItemFormula parentFormulaItem = parent.BSIColumnItem as BSIColumnItemFormula;
                        if (parentFormulaItem != null)
                        {
                            // The expression is parsed only to get the identifiers it uses, which
                            // are compared with the column names.
                            Mirilix.Util.ExpressionEvaluator expressionEvaluator = new Util.ExpressionEvaluator();
                            expressionEvaluator.Parse(parentFormulaItem.Expression, false);
                            foreach (var variable in expressionEvaluator.Variables)
                            {
                                for (int j = i + 1; j < this.listViewUserDefinedColumns.Items.Count; j++)
                                {
                                    BSIUserDefinedItemListItem candidate = listViewUserDefinedColumns.Items[j] as BSIUserDefinedItemListItem;
                                    if (candidate != null && candidate.Type == BSIColumnItem.BSIColumnItemType.Formula)
                                    {
                                        if (candidate.ItemName == variable)
                                        {
                                            parent.StateImageIndex = 0;
                                            parent.ToolTipText = Mirilix.Properties.Resources.WarnTooltipColumnCalculationOrder;
                                            needReordering.Add(parent);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return needReordering;
            }
        }


        private void listViewUserDefinedColumns_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a right-click on a flagged row, one whose state image is set, opens the resolve
            // menu.
            if (e.Button == MouseButtons.Right)
            {
                ListViewItem item = listViewUserDefinedColumns.GetItemAt(e.X, e.Y);
                if (item != null && item.StateImageIndex >= 0)
                {
                    ContextMenu contextMenu = new ContextMenu();
                    MenuItem menuItem = new MenuItem(Resources.StrResolveCalculationOrder);
                    menuItem.Tag = item;
                    menuItem.Click += new EventHandler(this.menuNeedsAutoResolution_Click);
                    contextMenu.MenuItems.Add(menuItem);
                    contextMenu.Show(listViewUserDefinedColumns, new System.Drawing.Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Repeatedly moves each flagged formula to sit directly after the furthest later formula
        /// it depends on. The pass count is the number of flags found at the start, and the flags
        /// are recomputed on every pass because earlier moves can create or clear others.
        /// </summary>
        private void menuNeedsAutoResolution_Click(object sender, EventArgs e)
        {
            for (int i = 0, count = CalculationOrder().Count; i < count; i++) // we may have to sort multiple times
            {
                List<BSIUserDefinedItemListItem> needResolution = CalculationOrder();
                foreach (BSIUserDefinedItemListItem needResolutionColumn in needResolution)
                {
                    BSIColumnItemFormula bsiColumnFormulaItem = needResolutionColumn.BSIColumnItem as BSIColumnItemFormula;
                    if (bsiColumnFormulaItem != null)
                    {
                        // Example: rows A (formula using C), B, C (formula). A starts at 0 and its
                        // furthest dependency is 2. Removing A leaves B, C; inserting at 2 gives
                        // B, C, A.
                        int furthestDependencyIndex = needResolutionColumn.Index;
                        var expressionEvaluator = new Util.ExpressionEvaluator();
                        expressionEvaluator.Parse(bsiColumnFormulaItem.Expression, false);

                        foreach (var variable in expressionEvaluator.Variables)
                        {
                            for (int j = 0; j < this.listViewUserDefinedColumns.Items.Count; j++)
                            {
                                BSIUserDefinedItemListItem candidate = listViewUserDefinedColumns.Items[j] as BSIUserDefinedItemListItem;
                                if (candidate != null && candidate.Type == BSIColumnItem.BSIColumnItemType.Formula && candidate.ItemName == variable && candidate.Index > furthestDependencyIndex)
                                {
                                    furthestDependencyIndex = candidate.Index;
                                }
                            }
                        }

                        // Removing the item moves every later row up by one, so inserting at the old
                        // target index puts the item right after that column.
                        if (furthestDependencyIndex > needResolutionColumn.Index) // if this happens, then the item is going to have to be reordered
                        {
                            this.listViewUserDefinedColumns.Items.Remove(needResolutionColumn);
                            this.listViewUserDefinedColumns.Items.Insert(furthestDependencyIndex, needResolutionColumn);
                        }
                    }
                }
            }
            // Refreshes the warnings and buttons once all moves are done. The moves don't set
            // isDirty, but SaveData still writes each row's index as its display order.
            this.UpdateEnabled();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // If all columns are hidden then popup a warning, must have at least one visible column.
            bool atLeastOneVisible = false;
            // listViewColumns has check boxes, so a checked row is a visible column.
            foreach (ListViewItem item in listViewColumns.Items)
            {
                if (item.Checked)
                {
                    atLeastOneVisible = true;
                    break;
                }
            }

            if (!atLeastOneVisible)
            {
                // Setting None cancels the close that the OK button would otherwise cause.
                DialogResult = DialogResult.None; // Keep the dialog around.
                Redline.Core.DoErrorMessage(Resources.ErrStrAtLeastOneColumnMustBeVisible);
                return;
            }

            // If there is anything in the calculationOrder list, then pop up a warning.
            if (CalculationOrder().Count > 0)
            {
                // Yes saves with the calculation-order warnings still in place; No keeps the
                // dialog open.
                DialogQuestion dialogQuestion = new DialogQuestion();
                dialogQuestion.SetupQuestion(Resources.StrErrorCaptionColumnCalculationOrder, Resources.StrErrorColumnCalculationOrder, DialogQuestion.DialogQuestionEnum.Yes_No);
                dialogQuestion.Image = DialogBoxImageEnu.Warning;
                DialogResult result = dialogQuestion.ShowDialog(this);

                if (result == DialogResult.No)
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            
            // Saving happens only after both checks pass.
            SaveData();
        }

        /// <summary>
        /// True when rows were deleted, user-defined rows were reordered, or any row's name, type
        /// or data was set since loading or adding. Reordering on the display-order tab doesn't
        /// affect this; that list is exposed through ColumnData.
        /// </summary>
        private bool IsDirty
        {
            get
            {
                //this should return true if something has changed since we last checked.
                bool hasDirty = deletedBSIColumnItems.Count > 0 || isDirty;
                if (!hasDirty)
                {
                    for (int i = 0; i < listViewUserDefinedColumns.Items.Count; i++)
                    {
                        BSIUserDefinedItemListItem item = listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                        if (item.Dirty)
                        {
                            hasDirty = true;
                            break;
                        }
                    }
                }

                return hasDirty;
            }
        }

        /// <summary>
        /// Save data into the document in the document container.
        /// </summary>
        private void SaveData()
        {
            // The local copy hides the field of the same name and holds the combined IsDirty
            // result.
            bool isDirty = IsDirty;
            if (isDirty)
            {
                try
                {
                    // Changes are grouped into one annotation batch with a document rebuild; the
                    // finally block always closes it, even on the early return or an exception.
                    Redline.Core.BatchAnnotationManager.Begin(this.TheDoc,
                     Mirilix.Properties.Resources.StrChangedCustomColumns,
                     false,
                     Mirilix.Framework.Support.Annotations.BatchAnnotationManager.BatchRebuildType.DocumentRebuild);


                    BSIColumns bsiColumns = TheDoc.DocCatalog.BSIColumns;

                    //removed deleted entries
                    if (deletedBSIColumnItems.Count > 0 && bsiColumns != null)
                    {
                        foreach (BSIUserDefinedItemListItem item in deletedBSIColumnItems)
                        {
                            switch (item.LoadStatus)
                            {
                                // This object already has a BSIColumn, so remove it from the back-end data structure.
                                case BSIColumnItemLoadStatus.Loaded:
                                    bsiColumns.Delete(item.BSIColumnItem);
                                    break;

                                // This object doesn't have a BSIColumn yet. Nothing needs to be done.
                                case BSIColumnItemLoadStatus.Added:
                                    break;
                            }
                        }
                    }

                    // With no catalog object and no rows there is nothing to save. The return
                    // still runs the finally block but skips the change notification below.
                    int itemsCount = listViewUserDefinedColumns.Items.Count;
                    if (bsiColumns == null)
                    {
                        if (itemsCount == 0)
                        {
                            return; // no custom columns
                        }

                        bsiColumns = TheDoc.DocCatalog.CreateBSIColumns();
                    }

                    for (int i = 0; i < itemsCount; i++)
                    {
                        BSIUserDefinedItemListItem listItem = listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                        Dictionary<string, string> data = listItem.Data;
                        // Each row's current index becomes its stored display order, so the third
                        // row is saved as "2". This writes straight into the item's own
                        // dictionary.
                        data["DisplayOrder"] = i.ToString();

                        switch (listItem.LoadStatus)
                        {
                            // Loaded rows replace their existing catalog item, and Added rows
                            // create new ones.
                            case BSIColumnItemLoadStatus.Loaded:
                                bsiColumns.ReplaceItem(listItem.BSIColumnItem, data);
                                break;

                            case BSIColumnItemLoadStatus.Added:
                                bsiColumns.Add(data);
                                break;
                        }

                    }

                    // The catalog applies its own formula ordering after all rows are written.
                    bsiColumns.SortFormulaItems();

                    // Every page's annotations are loaded, and each markup annotation is edited
                    // and rebuilt so the changed columns show up in it.
                    foreach (Page page in TheDoc.DocCatalog.Pages)
                    {
                        page.LoadAnnotations(false);
                        foreach (Annotation annot in page.Annotations)
                        {
                            AnnotationMarkup markup = annot as AnnotationMarkup;
                            if (markup != null)
                            {
                                markup.Edit();
                                markup.Rebuild();
                            }
                        }
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(this.TheDoc);
                }
                // Listeners are notified only after the batch has ended.
                Redline.Core.OnUserDefinedColumnsChanged(this.TheDoc);

            }
        }

        /// <summary>
        /// Nothing is written here. List edits reach the document only through SaveData, which OK,
        /// export and set-as-default call, while import writes to the catalog directly.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }

        private bool HasSelectedUserDefinedItem
        {
            get 
            {
                // Both list views are single-select, so callers read SelectedItems[0].
                return listViewUserDefinedColumns.SelectedItems.Count > 0;
            }
        }

        private bool HasSelectedColumnItem
        {
            get
            {
                return listViewColumns.SelectedItems.Count > 0;
            }
        }



        #region Getters/Setters
        /// <summary>
        /// The custom column data.
        /// </summary>
        public List<DockTabMarkup.IColumnItem> ColumnData
        {
            get
            {
                // Returns every display-order row in its current order, built-in ones included;
                // each row's Visible value is its current check state.
                List<DockTabMarkup.IColumnItem> dataToReturn = new List<DockTabMarkup.IColumnItem>();
                for (int i = 0; i < listViewColumns.Items.Count; i++)
                {
                    dataToReturn.Add(listViewColumns.Items[i] as ColumnListItem);
                }
                return dataToReturn;
            }
        }

        #endregion


        private void buttonCustomColumnAdd_Click(object sender, EventArgs e)
        {
            // A new column starts with an empty name, the Text type, empty data and every eligible
            // variable, since the null name excludes none.
            DialogCustomColumn2 dialog = new DialogCustomColumn2("", BSIColumnItem.BSIColumnItemType.Text,
                new Dictionary<string, string>(), GetColumnFormulaVariables(null));
            dialog.Text = Resources.StrAddColumn;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The new row is Added and dirty, and the UpdateEnabled call below gives it a
                // display-order row.
                listViewUserDefinedColumns.Items.Add(new BSIUserDefinedItemListItem(dialog.ColumnName, dialog.ColumnType, dialog.Data));
            }
            UpdateEnabled();
        }

        private void buttonModify_Click(object sender, EventArgs e)
        {
            ProcessModifyItemClick();
        }

        private void buttonUserDefinedModify_DoubleClick(object sender, EventArgs e)
        {
            ProcessModifyItemClick();
        }

        /// <summary>
        /// Shared by the Modify button and a double-click on the list.
        /// </summary>
        private void ProcessModifyItemClick()
        {
            if (HasSelectedUserDefinedItem)
            {
                BSIUserDefinedItemListItem item = listViewUserDefinedColumns.SelectedItems[0] as BSIUserDefinedItemListItem;
                // The column's own name is left out of the variables so a formula cannot reference
                // itself.
                DialogCustomColumn2 dialog = new DialogCustomColumn2(item.ItemName, item.Type, item.Data, GetColumnFormulaVariables(item.ItemName));
                dialog.Text = Resources.StrModifyColumn;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Each setter marks the row dirty even when the value is unchanged, so OK
                    // after a confirmed dialog always saves.
                    item.ItemName = dialog.ColumnName;
                    item.Type = dialog.ColumnType;
                    item.Data = dialog.Data;
                }
            }
            UpdateEnabled();
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            if (HasSelectedUserDefinedItem)
            {
                // Example: the row at index 2 is removed and reinserted at 1. The display-order
                // rows are re-texted by UpdateEnabled, because their text follows the user-defined
                // index.
                int index = listViewUserDefinedColumns.SelectedItems[0].Index;
                if (index > 0)
                {
                    BSIUserDefinedItemListItem item = listViewUserDefinedColumns.Items[index] as BSIUserDefinedItemListItem;
                    listViewUserDefinedColumns.Items.Remove(item);
                    listViewUserDefinedColumns.Items.Insert(--index, item);
                    this.isDirty = true;
                }
            }
            UpdateEnabled();
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            if (HasSelectedUserDefinedItem)
            {
                // The guard keeps the last row in place; removing the row and reinserting it one
                // place lower moves it down one.
                int index = listViewUserDefinedColumns.SelectedItems[0].Index;
                if (index < (listViewUserDefinedColumns.Items.Count - 1))
                {
                    BSIUserDefinedItemListItem item = listViewUserDefinedColumns.Items[index] as BSIUserDefinedItemListItem;
                    listViewUserDefinedColumns.Items.Remove(item);
                    listViewUserDefinedColumns.Items.Insert(++index, item);
                    this.isDirty = true;
                }
            }
            UpdateEnabled();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            this.DeleteSelectedItem();
        }

        private void listViewUserDefinedColumns_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                this.DeleteSelectedItem();
            }
        }

        /// <summary>
        /// Shared by the Delete button and the Delete key.
        /// </summary>
        private void DeleteSelectedItem()
        {
            if (HasSelectedUserDefinedItem)
            {
                BSIUserDefinedItemListItem item = listViewUserDefinedColumns.SelectedItems[0] as BSIUserDefinedItemListItem;
                try
                {
                    isUpdating = true;
                    // isUpdating blocks the selection-change handler during removal; UpdateEnabled
                    // runs once at the end instead.
                    listViewUserDefinedColumns.Items.Remove(item);
                }
                finally
                {
                    isUpdating = false;
                }
                // The removed row is kept so SaveData can delete its catalog item if it was
                // Loaded.
                this.deletedBSIColumnItems.Add(item);
            }
            UpdateEnabled();
        }

        private void HandleSelectionChanged(object sender, EventArgs e)
        {
            // Ignores the selection changes caused by removing rows in code.
            if (isUpdating)
            {
                return;
            }
            UpdateEnabled();
        }

        /// <summary>
        /// Handles reading in the xml column def
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonImportColumnTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = Resources.StrFilterXML;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    DialogQuestion dialogQuestion = new DialogQuestion();
                    dialogQuestion.SetupQuestion(Resources.StrImportUserDefinedColumns, Resources.StrQuestionImportUserDefinedColumns, DialogQuestion.DialogQuestionEnum.Yes_No);
                    // Confirms before the import, since LoadData afterwards discards unsaved edits
                    // in the list.
                    if (dialogQuestion.ShowDialog(this) == DialogResult.Yes)
                    {
                        // Always prompt the user before we delete anything.
                        XmlDocument document = new XmlDocument();
                        // A null resolver stops the parser from fetching external resources named
                        // in the file, and whitespace is kept as written.
                        document.XmlResolver = null;
                        document.PreserveWhitespace = true;
                        document.Load(dialog.FileName);
                        // The root element must be named MirilixUserDefinedColumns; any other file
                        // is rejected with an error message and nothing is changed.
                        XmlNode node = document.SelectSingleNode("MirilixUserDefinedColumns");
                        if (node == null)
                        {
                            Redline.Core.DoErrorMessage(String.Format(Resources.StrErrorInvalidUserDefinedColumns, Path.GetFileName(dialog.FileName)));
                            return;
                        }

                        try
                        {
                            // The catalog is created if it is missing, and the import runs in one
                            // document transaction, which the finally block always ends.
                            TheDoc.TransactionStart(Resources.StrImportUserDefinedColumns, DocTransRebuildEnum.doc);
                            BSIColumns bsiColumns = TheDoc.DocCatalog.BSIColumns;
                            if (bsiColumns == null)
                            {
                                bsiColumns = TheDoc.DocCatalog.CreateBSIColumns();
                            }

                            bsiColumns.LoadFromXml(node);
                        }
                        finally
                        {
                            TheDoc.TransactionEnd();
                        }
                        // Reloads the lists from the catalog, replacing anything shown before the
                        // import.
                        LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here, such as an unreadable file or bad XML, is reported instead of
                // being passed on.
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        private void buttonExportColumnTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                // The question appears only when there are unsaved edits, because exporting saves
                // them into the document first.
                if (IsDirty)
                {
                    DialogQuestion dialogExporeQuestion = new DialogQuestion();
                    dialogExporeQuestion.SetupQuestion(Resources.StrExportUserDefinedColumns, Resources.StrQuestionExportUserDefinedColumns, DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (dialogExporeQuestion.ShowDialog(this) != DialogResult.Yes)
                    {
                        return;
                    }
                }
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Resources.StrFilterXML;
                dialog.FileName = Resources.StrCustomColumns + ".xml";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SaveData(); //Ugh, need to know about changes we have made but not yet commited.
                    // Reloading after the save makes every row Loaded and clears the dirty state,
                    // so the export matches the catalog.
                    LoadData();
                    BSIColumns bsiColumns = TheDoc.DocCatalog.BSIColumns;
                    FileStream stream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    using XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 2;

                    writer.WriteStartDocument();
                    // Writes the same root element name that import requires, so an exported file
                    // can be imported again.
                    writer.WriteStartElement("MirilixUserDefinedColumns");
                    bsiColumns.SaveToXml(writer);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();

                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
                // Export failures are reported and also shown to the user.
                Redline.Core.DoErrorMessage(ex.Message);
            }
        }


        private void buttonSetAsDefault_Click(object sender, EventArgs e)
        {
            // Asks for confirmation through the show-again manager under the key
            // BSIColumnsApplyTemplate.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.StrApplyColumnTemplate, Resources.StrClickOKToApplyTheUserDefinedColumns, "BSIColumnsApplyTemplate");
            if (result == DialogResult.OK)
            {
                SaveData(); //Ugh, need to know about changes we have made but not yet commited.
                LoadData();
                BSIColumns bsiColumns = TheDoc.DocCatalog.BSIColumns;
                BSIColumns templateColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
                if (templateColumns == null)
                {
                    templateColumns = Redline.Core.TempDocument.DocCatalog.CreateBSIColumns();
                }
                // The template document's columns are loaded from this document's saved columns;
                // UpdateEnabled then enables Clear Defaults.
                templateColumns.LoadFromExisting(bsiColumns);
                UpdateEnabled();
            }
        }

        private void buttonClearDefaults_Click(object sender, EventArgs e)
        {
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.StrClearColumnTemplate, Resources.StrClickOkToRevertBackToUsingOnlyTheStandardColumns, "BSIColumnsClearTemplate");
            if (result == DialogResult.OK)
            {
                // Empties the template document's user-defined columns; this document is not
                // touched.
                Redline.Core.TempDocument.DocCatalog.ClearBSIColumns();
                UpdateEnabled();
            }
        }

        private void buttonManageUp_Click(object sender, EventArgs e)
        {
            if (HasSelectedColumnItem)
            {
                // Moves a row on the display-order tab only. No dirty flag is set, and the new
                // order is read back through ColumnData.
                int index = listViewColumns.SelectedItems[0].Index;
                if (index > 0)
                {
                    ListViewItem item = listViewColumns.Items[index];
                    listViewColumns.Items.Remove(item);
                    listViewColumns.Items.Insert(--index, item);
                }
            }
            UpdateEnabled();
        }

        private void buttonManageDown_Click(object sender, EventArgs e)
        {
            if (HasSelectedColumnItem)
            {
                // The guard keeps the last display row in place, so a move past the end is
                // impossible.
                int index = listViewColumns.SelectedItems[0].Index;
                if (index < (listViewColumns.Items.Count - 1))
                {
                    ListViewItem item = listViewColumns.Items[index];
                    listViewColumns.Items.Remove(item);
                    listViewColumns.Items.Insert(++index, item);
                }
            }
            UpdateEnabled();
        }

        private void buttonManageReset_Click(object sender, EventArgs e)
        {
            DialogQuestion dialogQuestion = new DialogQuestion();
            dialogQuestion.SetupQuestion(Resources.StrResetColumnDisplayOrder, Resources.WarnStrResetColumnsBackToDefaultOrder, DialogQuestion.DialogQuestionEnum.Yes_No);
            dialogQuestion.Image = DialogBoxImageEnu.Warning;
            if (dialogQuestion.ShowDialog(this) == DialogResult.Yes)
            {
                // After confirmation the list is rebuilt from the default columns plus the current
                // user-defined rows.
                this.InitialSetupColumnDefaults(); ;
            }
        }

        /// <summary>
        /// Connected with the bsi column type
        /// </summary>
        /// <param name="type">column type</param>
        /// <returns>type item</returns>
        internal static BSIColumnItemTypeItem FindTypeItem(BSIColumnItem.BSIColumnItemType type)
        {
            // Linear search over the six registered types; returns null for any type not
            // registered.
            foreach (var item in types)
            {
                if (item.Type == type)
                {
                    return item;
                }
            }
            return null;
        }

        private void DialogManageUserDefinedColumns_Load(object sender, EventArgs e)
        {
            // Lays out the side buttons and list columns once the form is loaded.
            FormsUtil.LayoutVerticalButtons(listViewUserDefinedColumns, buttonUserDefinedUp, buttonUserDefinedDown, buttonUserDefinedDelete);
            FormsUtil.LayoutVerticalButtons(listViewColumns, buttonManageUp, buttonManageDown);

            FormsUtil.LayoutListViewColumns(listViewUserDefinedColumns);
            FormsUtil.LayoutListViewColumns(listViewColumns);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. Both list views share HandleSelectionChanged, the display-order list
        /// uses check boxes for visibility, and the user-defined list also handles double-click,
        /// Delete key and right-click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageColumns));
            this.groupBoxColumns = new System.Windows.Forms.GroupBox();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonImportColumnTemplate = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonUserDefinedDelete = new System.Windows.Forms.Button();
            this.buttonUserDefinedDown = new System.Windows.Forms.Button();
            this.buttonUserDefinedUp = new System.Windows.Forms.Button();
            this.buttonCustomColumnAdd = new System.Windows.Forms.Button();
            this.listViewUserDefinedColumns = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.buttonClearDefaults = new System.Windows.Forms.Button();
            this.buttonSetAsDefault = new System.Windows.Forms.Button();
            this.groupBoxColumnTemplate = new System.Windows.Forms.GroupBox();
            this.labelColumnTemplateHelp = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageDisplayOrder = new System.Windows.Forms.TabPage();
            this.groupBoxManageDisplayOrder = new System.Windows.Forms.GroupBox();
            this.buttonManageReset = new System.Windows.Forms.Button();
            this.listViewColumns = new System.Windows.Forms.ListView();
            this.columnHeaderManageName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderManageType = new System.Windows.Forms.ColumnHeader();
            this.buttonManageDown = new System.Windows.Forms.Button();
            this.buttonManageUp = new System.Windows.Forms.Button();
            this.tabPageUserDefined = new System.Windows.Forms.TabPage();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxColumns.SuspendLayout();
            this.groupBoxColumnTemplate.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageDisplayOrder.SuspendLayout();
            this.groupBoxManageDisplayOrder.SuspendLayout();
            this.tabPageUserDefined.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxColumns
            // 
            resources.ApplyResources(this.groupBoxColumns, "groupBoxColumns");
            this.groupBoxColumns.Controls.Add(this.buttonExport);
            this.groupBoxColumns.Controls.Add(this.buttonImportColumnTemplate);
            this.groupBoxColumns.Controls.Add(this.buttonModify);
            this.groupBoxColumns.Controls.Add(this.buttonUserDefinedDelete);
            this.groupBoxColumns.Controls.Add(this.buttonUserDefinedDown);
            this.groupBoxColumns.Controls.Add(this.buttonUserDefinedUp);
            this.groupBoxColumns.Controls.Add(this.buttonCustomColumnAdd);
            this.groupBoxColumns.Controls.Add(this.listViewUserDefinedColumns);
            this.groupBoxColumns.Name = "groupBoxColumns";
            this.groupBoxColumns.TabStop = false;
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExportColumnTemplate_Click);
            // 
            // buttonImportColumnTemplate
            // 
            resources.ApplyResources(this.buttonImportColumnTemplate, "buttonImport");
            this.buttonImportColumnTemplate.Name = "buttonImport";
            this.buttonImportColumnTemplate.UseVisualStyleBackColor = true;
            this.buttonImportColumnTemplate.Click += new System.EventHandler(this.buttonImportColumnTemplate_Click);
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
            // 
            // buttonUserDefinedDelete
            // 
            resources.ApplyResources(this.buttonUserDefinedDelete, "buttonUserDefinedDelete");
            this.buttonUserDefinedDelete.Image = global::Mirilix.Properties.Resources.delete;
            this.buttonUserDefinedDelete.Name = "buttonUserDefinedDelete";
            this.toolTip.SetToolTip(this.buttonUserDefinedDelete, resources.GetString("buttonUserDefinedDelete.ToolTip"));
            this.buttonUserDefinedDelete.UseVisualStyleBackColor = true;
            this.buttonUserDefinedDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonUserDefinedDown
            // 
            resources.ApplyResources(this.buttonUserDefinedDown, "buttonUserDefinedDown");
            this.buttonUserDefinedDown.Image = global::Mirilix.Properties.Resources.down;
            this.buttonUserDefinedDown.Name = "buttonUserDefinedDown";
            this.toolTip.SetToolTip(this.buttonUserDefinedDown, resources.GetString("buttonUserDefinedDown.ToolTip"));
            this.buttonUserDefinedDown.UseVisualStyleBackColor = true;
            this.buttonUserDefinedDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonUserDefinedUp
            // 
            resources.ApplyResources(this.buttonUserDefinedUp, "buttonUserDefinedUp");
            this.buttonUserDefinedUp.Image = global::Mirilix.Properties.Resources.up;
            this.buttonUserDefinedUp.Name = "buttonUserDefinedUp";
            this.toolTip.SetToolTip(this.buttonUserDefinedUp, resources.GetString("buttonUserDefinedUp.ToolTip"));
            this.buttonUserDefinedUp.UseVisualStyleBackColor = true;
            this.buttonUserDefinedUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonCustomColumnAdd
            // 
            resources.ApplyResources(this.buttonCustomColumnAdd, "buttonAdd");
            this.buttonCustomColumnAdd.Name = "buttonAdd";
            this.buttonCustomColumnAdd.UseVisualStyleBackColor = true;
            this.buttonCustomColumnAdd.Click += new System.EventHandler(this.buttonCustomColumnAdd_Click);
            // 
            // listViewUserDefinedColumns
            // 
            resources.ApplyResources(this.listViewUserDefinedColumns, "listViewUserDefinedColumns");
            this.listViewUserDefinedColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderType});
            this.listViewUserDefinedColumns.FullRowSelect = true;
            this.listViewUserDefinedColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewUserDefinedColumns.HideSelection = false;
            this.listViewUserDefinedColumns.MultiSelect = false;
            this.listViewUserDefinedColumns.Name = "listViewUserDefinedColumns";
            this.listViewUserDefinedColumns.UseCompatibleStateImageBehavior = false;
            this.listViewUserDefinedColumns.View = System.Windows.Forms.View.Details;
            this.listViewUserDefinedColumns.SelectedIndexChanged += new System.EventHandler(this.HandleSelectionChanged);
            this.listViewUserDefinedColumns.DoubleClick += new System.EventHandler(this.buttonUserDefinedModify_DoubleClick);
            this.listViewUserDefinedColumns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewUserDefinedColumns_KeyDown);
            this.listViewUserDefinedColumns.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewUserDefinedColumns_MouseClick);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderType
            // 
            resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
            // 
            // buttonClearDefaults
            // 
            resources.ApplyResources(this.buttonClearDefaults, "buttonClearDefaults");
            this.buttonClearDefaults.Name = "buttonClearDefaults";
            this.buttonClearDefaults.UseVisualStyleBackColor = true;
            this.buttonClearDefaults.Click += new System.EventHandler(this.buttonClearDefaults_Click);
            // 
            // buttonSetAsDefault
            // 
            resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
            this.buttonSetAsDefault.Name = "buttonSetAsDefault";
            this.buttonSetAsDefault.UseVisualStyleBackColor = true;
            this.buttonSetAsDefault.Click += new System.EventHandler(this.buttonSetAsDefault_Click);
            // 
            // groupBoxColumnTemplate
            // 
            resources.ApplyResources(this.groupBoxColumnTemplate, "groupBoxColumnTemplate");
            this.groupBoxColumnTemplate.Controls.Add(this.labelColumnTemplateHelp);
            this.groupBoxColumnTemplate.Controls.Add(this.buttonClearDefaults);
            this.groupBoxColumnTemplate.Controls.Add(this.buttonSetAsDefault);
            this.groupBoxColumnTemplate.Name = "groupBoxColumnTemplate";
            this.groupBoxColumnTemplate.TabStop = false;
            // 
            // labelColumnTemplateHelp
            // 
            resources.ApplyResources(this.labelColumnTemplateHelp, "labelColumnTemplateHelp");
            this.labelColumnTemplateHelp.Name = "labelColumnTemplateHelp";
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageDisplayOrder);
            this.tabControl.Controls.Add(this.tabPageUserDefined);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageDisplayOrder
            // 
            this.tabPageDisplayOrder.Controls.Add(this.groupBoxManageDisplayOrder);
            resources.ApplyResources(this.tabPageDisplayOrder, "tabPageDisplayOrder");
            this.tabPageDisplayOrder.Name = "tabPageDisplayOrder";
            this.tabPageDisplayOrder.UseVisualStyleBackColor = true;
            // 
            // groupBoxManageDisplayOrder
            // 
            resources.ApplyResources(this.groupBoxManageDisplayOrder, "groupBoxManageDisplayOrder");
            this.groupBoxManageDisplayOrder.Controls.Add(this.buttonManageReset);
            this.groupBoxManageDisplayOrder.Controls.Add(this.listViewColumns);
            this.groupBoxManageDisplayOrder.Controls.Add(this.buttonManageDown);
            this.groupBoxManageDisplayOrder.Controls.Add(this.buttonManageUp);
            this.groupBoxManageDisplayOrder.Name = "groupBoxManageDisplayOrder";
            this.groupBoxManageDisplayOrder.TabStop = false;
            // 
            // buttonManageReset
            // 
            resources.ApplyResources(this.buttonManageReset, "buttonManageReset");
            this.buttonManageReset.Name = "buttonManageReset";
            this.buttonManageReset.UseVisualStyleBackColor = true;
            this.buttonManageReset.Click += new System.EventHandler(this.buttonManageReset_Click);
            // 
            // listViewColumns
            // 
            resources.ApplyResources(this.listViewColumns, "listViewColumns");
            this.listViewColumns.CheckBoxes = true;
            this.listViewColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderManageName,
            this.columnHeaderManageType});
            this.listViewColumns.FullRowSelect = true;
            this.listViewColumns.MultiSelect = false;
            this.listViewColumns.Name = "listViewColumns";
            this.listViewColumns.UseCompatibleStateImageBehavior = false;
            this.listViewColumns.View = System.Windows.Forms.View.Details;
            this.listViewColumns.SelectedIndexChanged += new System.EventHandler(this.HandleSelectionChanged);
            // 
            // columnHeaderManageName
            // 
            resources.ApplyResources(this.columnHeaderManageName, "columnHeaderManageName");
            // 
            // columnHeaderManageType
            // 
            resources.ApplyResources(this.columnHeaderManageType, "columnHeaderManageType");
            // 
            // buttonManageDown
            // 
            resources.ApplyResources(this.buttonManageDown, "buttonManageDown");
            this.buttonManageDown.Image = global::Mirilix.Properties.Resources.down;
            this.buttonManageDown.Name = "buttonManageDown";
            this.toolTip.SetToolTip(this.buttonManageDown, resources.GetString("buttonManageDown.ToolTip"));
            this.buttonManageDown.UseVisualStyleBackColor = true;
            this.buttonManageDown.Click += new System.EventHandler(this.buttonManageDown_Click);
            // 
            // buttonManageUp
            // 
            resources.ApplyResources(this.buttonManageUp, "buttonManageUp");
            this.buttonManageUp.Image = global::Mirilix.Properties.Resources.up;
            this.buttonManageUp.Name = "buttonManageUp";
            this.toolTip.SetToolTip(this.buttonManageUp, resources.GetString("buttonManageUp.ToolTip"));
            this.buttonManageUp.UseVisualStyleBackColor = true;
            this.buttonManageUp.Click += new System.EventHandler(this.buttonManageUp_Click);
            // 
            // tabPageUserDefined
            // 
            this.tabPageUserDefined.Controls.Add(this.groupBoxColumns);
            this.tabPageUserDefined.Controls.Add(this.groupBoxColumnTemplate);
            resources.ApplyResources(this.tabPageUserDefined, "tabPageUserDefined");
            this.tabPageUserDefined.Name = "tabPageUserDefined";
            this.tabPageUserDefined.UseVisualStyleBackColor = true;
            // 
            // DialogManageColumns
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl);
            this.Name = "DialogManageColumns";
            this.Load += new System.EventHandler(this.DialogManageUserDefinedColumns_Load);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.groupBoxColumns.ResumeLayout(false);
            this.groupBoxColumns.PerformLayout();
            this.groupBoxColumnTemplate.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageDisplayOrder.ResumeLayout(false);
            this.groupBoxManageDisplayOrder.ResumeLayout(false);
            this.groupBoxManageDisplayOrder.PerformLayout();
            this.tabPageUserDefined.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Enums
        /// <summary>
        /// An enum to track if the item has been saved to the document or if it's still un-saved.
        /// </summary>
        private enum BSIColumnItemLoadStatus
        {
            /// <summary>
            /// Loaded wraps an existing catalog item; Added is a row created in this dialog and not
            /// yet stored.
            /// </summary>
            Loaded,
            Added
        }
        #endregion

        #region ColumnListItem
        /// <summary>
        /// An object to combine the old column with the new user defined ones.
        /// </summary>
        private class ColumnListItem: ListViewItem, DockTabMarkup.IColumnItem
        {
            /// <summary>
            /// The column's serialization key, exposed through the IColumnItem interface.
            /// </summary>
            private string key;
            private bool builtIn;
            private int displayOrder;

            /// <summary>
            /// Sub-item 1 shows the display type next to the column name, and the check state
            /// stands for visibility.
            /// </summary>
            public ColumnListItem(String pText, String pKey, String pDisplayType, bool pBuiltIn, bool pVisible, int pDisplayOrder)
            {
                Text = pText;
                key = pKey;
                builtIn = pBuiltIn;
                Checked = pVisible;
                displayOrder = pDisplayOrder;
                SubItems.Add(pDisplayType);
            }

            public string Key
            {
                get { return key; }
            }

            /// <summary>
            /// Reads the live check state, so the user's toggles are visible through ColumnData
            /// without any copy.
            /// </summary>
            public bool Visible
            {
                get { return Checked; }
            }

            public bool BuiltIn
            {
                get { return builtIn; }
            }

            public int DisplayOrder
            {
                get { return displayOrder; }
            }
        }
        #endregion

        #region BSIColumnItemTypeItem
        /// <summary>
        /// An object used to combine an enum with it's String value.
        /// </summary>
        internal class BSIColumnItemTypeItem
        {
            private BSIColumnItem.BSIColumnItemType type;


            public BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType pType)
            {
                type = pType;
            }

            public BSIColumnItem.BSIColumnItemType Type
            {
                get { return type; }
            }

            /// <summary>
            /// Maps each column type to its resource label; this is what the type column shows.
            /// </summary>
            public override string ToString()
            {
                switch (type)
                {
                    case BSIColumnItem.BSIColumnItemType.Text:
                        return Resources.StrText;
                    case BSIColumnItem.BSIColumnItemType.Checkmark:
                        return Resources.StrCheckmark;
                    case BSIColumnItem.BSIColumnItemType.Choice:
                        return Resources.StrChoice;
                    case BSIColumnItem.BSIColumnItemType.Date:
                        return Resources.StrDate;
                    case BSIColumnItem.BSIColumnItemType.Formula:
                        return Resources.StrFormula;
                    case BSIColumnItem.BSIColumnItemType.Number:
                        return Resources.StrNumber;
                }
                // A type not matched above shows the Checkmark label.
                return Resources.StrCheckmark;
            }
        }
        #endregion
        
        #region BSIUserDefinedItemListItem
        /// <summary>
        /// An object how the going to be handles on the DialogUserDefinedColumns.
        /// </summary>
        private class BSIUserDefinedItemListItem: ListViewItem
        {
            private BSIColumnItemLoadStatus currentStatus;
            private BSIColumnItem bsiColumnItem;
            private String column;
            private BSIColumnItemTypeItem type;
            private Dictionary<string, string> itemData;
            private bool dirty;


            /// <summary>
            /// Wraps an existing catalog item, starting Loaded and clean. Its type must be one of
            /// the six registered ones, because FindTypeItem returns null otherwise and the
            /// ToString call here would fail.
            /// </summary>
            public BSIUserDefinedItemListItem(BSIColumnItem pItem)
            {
                bsiColumnItem = pItem;
                currentStatus = BSIColumnItemLoadStatus.Loaded;
                column = bsiColumnItem.Name;
                type = FindTypeItem(bsiColumnItem.Type);
                Text = column;
                SubItems.Add(type.ToString());
                itemData = pItem.GetData();
                dirty = false; // we just loaded this item, it is not dirty
            }

            /// <summary>
            /// A row made in the dialog has no catalog item yet; it starts Added and dirty so
            /// SaveData stores it.
            /// </summary>
            public BSIUserDefinedItemListItem(String pName, BSIColumnItem.BSIColumnItemType pType, Dictionary<string, string> pData)
            {
                bsiColumnItem = null;
                currentStatus = BSIColumnItemLoadStatus.Added;
                column = pName;
                type = FindTypeItem(pType);
                Text = column;
                SubItems.Add(type.ToString());
                itemData = pData;
                dirty = true; // This is a new item we don't have an existing object already
            }

            public String ItemName
            {
                get { return column; }
                // Renaming also updates the shown text and marks the row dirty.
                set
                {
                    column = value;
                    Text = column;
                    dirty = true;
                }
            }

            public BSIColumnItem.BSIColumnItemType Type
            {
                get { return type.Type; }
                set
                {
                    type = FindTypeItem(value);
                    // Sub-item 1, added by both constructors, holds the type label.
                    SubItems[1].Text = type.ToString();
                    dirty = true;
                }
            }

            public BSIColumnItem BSIColumnItem
            {
                get { return bsiColumnItem; }
            }

            public BSIColumnItemLoadStatus LoadStatus
            {
                get { return currentStatus; }
            }

            public bool Dirty
            {
                get { return dirty; }
                set { dirty = value; }
            }

            public Dictionary<string, string> Data
            {
                get { return itemData; }
                // Replacing the data marks the row dirty. Changes made through the getter's
                // dictionary do not.
                set
                {
                    itemData = value;
                    dirty = true;
                }
            }
        }
        #endregion
    }
}
