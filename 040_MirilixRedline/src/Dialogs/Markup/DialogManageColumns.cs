/*
 * Lets the user edit, for one markup tab and its document, the order and visibility of the markup
 * list's columns and the document's set of user-defined columns, on two tabs. Both tabs work on
 * list-view copies: the display-order list starts from the tree list's current columns, the
 * user-defined list from the document catalog's BSIColumns, and deletions are queued rather than
 * applied. UpdateDialogControls runs after most edits and keeps the display-order list's
 * user-defined rows tied by position to the user-defined list, adding, renaming or removing rows
 * to match. On OK the queued deletions and pending edits are written to the document's catalog,
 * while the new order and visibility are exposed through ColumnDisplayOrder and
 * ColumnVisibleOrder.
 */
namespace Mirilix.Redline.Dialogs.Markup {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DradeZa;
    using Mirilix.Redline.DockTabs;
    using Mirilix.Redline.DockTabs.Markup;
    using Mirilix.Redline.Properties;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.TreeListView;

    public class DialogManageColumns : Dialog {

        /// <summary>
        /// Tells whether a user-defined row wraps an item already in the catalog (Loaded) or was
        /// created in this dialog and has no catalog item (Added); AcceptUServerDefinedChanges
        /// branches on it both when deleting and when saving.
        /// </summary>
        enum BSIColumnItemType {
            Loaded,
            Added
        }

        /// <summary>
        /// Row of the display-order list: the check box is the column's visibility, the second cell
        /// its display type, and Key the serialization key returned through ColumnDisplayOrder.
        /// </summary>
        class ColumnListItem : ListViewItem {
            private string _Key;
            private bool _BuiltIn;
            /// <summary>
            /// -1 for built-in columns; for user-defined ones, the row's position in the
            /// user-defined list, which UpdateDialogControls uses to look up the name to show.
            /// </summary>
            private int _DisplayOrder;
            public ColumnListItem(string pText, string pKey, string pDisplayType, bool pBuiltIn, bool pVisible, int pDisplayOrder)
            {
                this.Text = pText;
                _Key = pKey;
                _BuiltIn = pBuiltIn;
                this.Checked = pVisible;
                _DisplayOrder = pDisplayOrder;

                this.SubItems.Add(pDisplayType);
            }

            public string Key {
                get { return _Key; }
            }

            public bool BuiltIn {
                get { return _BuiltIn; }
            }

            public int DisplayOrder {
                get { return _DisplayOrder; }
            }
        }

        /// <summary>
        /// Row of the user-defined list that keeps pending name and multiline values apart from the
        /// wrapped catalog item, so edits reach that item only in AcceptUServerDefinedChanges.
        /// </summary>
        class BSIUserDefinedItemListItem : ListViewItem {
            private BSIColumnItemType _ItemType;
            private BSIColumnItem _Item;
            private string _Name;
            private bool _Multiline;
            public BSIUserDefinedItemListItem(BSIColumnItem pItem) {
                _Item = pItem;
                _ItemType = BSIColumnItemType.Loaded;

                _Name = _Item.Name;
                _Multiline = pItem.Multiline;
                this.Text = _Name;

                // The second cell shows bool.ToString(), so "True" or "False"; the Multiline
                // setter rewrites this same cell at index 1.
                SubItems.Add(_Multiline.ToString());
            }
            /// <summary>
            /// Row for a column created in this dialog: BSIColumnItem stays null, and
            /// AcceptUServerDefinedChanges creates the catalog item through Add instead of updating
            /// one.
            /// </summary>
            public BSIUserDefinedItemListItem(string pName, bool pMultiline) {
                _Item = null;
                _ItemType = BSIColumnItemType.Added;

                _Name = pName;
                _Multiline = pMultiline;
                this.Text = _Name;

                this.SubItems.Add(_Multiline.ToString());
            }
            public string ItemName {
                get { return _Name; }
                set {
                    _Name = value;
                    this.Text = _Name;
                }
            }
            public bool Multiline {
                get { return _Multiline; }
                set { 
                    _Multiline = value;
                    this.SubItems[1].Text = _Multiline.ToString();
                }
            }

            public BSIColumnItem BSIColumnItem {
                get { return _Item; }
            }

            public BSIColumnItemType ItemType {
                get { return _ItemType; }
            }
        }

        private DockTabMarkup _DockTabMarkup;
        private Document _Document;
        /// <summary>
        /// Rows removed from the user-defined list; their catalog items are deleted only when
        /// changes are accepted, and Added rows in it are skipped.
        /// </summary>
        private List<BSIUserDefinedItemListItem> _BSIUserDefinedDeleteList;
        /// <summary>
        /// Set while rows are removed so the shared SelectedIndexChanged handler does not rerun
        /// UpdateDialogControls in the middle of a removal or of its row loop.
        /// </summary>
        private bool _Disable_Events;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxColumns;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.Button buttonUserDefinedDelete;
        private System.Windows.Forms.Button buttonUserDefinedDown;
        private System.Windows.Forms.Button buttonUserDefinedUp;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.ListView listViewUserDefinedColumns;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.Button buttonSetAsDefault;
        private System.Windows.Forms.Button buttonClearDefaults;
        private System.Windows.Forms.GroupBox groupBoxColumnTemplate;
        private System.Windows.Forms.Label labelColumnTemplateHelp;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageDisplayOrder;
        private System.Windows.Forms.TabPage tabPageUserDefined;
        private System.Windows.Forms.GroupBox groupBoxManageDisplayOrder;
        private System.Windows.Forms.ListView listViewColumns;
        private System.Windows.Forms.Button buttonManageDown;
        private System.Windows.Forms.Button buttonManageUp;
        private System.Windows.Forms.Button buttonManageReset;
        private System.Windows.Forms.ColumnHeader columnHeaderManageName;
        private System.Windows.Forms.ColumnHeader columnHeaderManageType;
        private System.Windows.Forms.ColumnHeader columnHeaderMultiline;

        /// <summary>
        /// InitializeComponent must run first because the init methods below fill its list views.
        /// </summary>
        public DialogManageColumns(Redline pRedline, DockTabMarkup pDockTabMarkup, Document pDoc) {
            this.InitializeComponent();

            m_oRedline = pRedline;
            _DockTabMarkup = pDockTabMarkup;
            _Document = pDoc;

            _BSIUserDefinedDeleteList = new List<BSIUserDefinedItemListItem>();
            _Disable_Events = false;

            // Remote documents lose the user-defined tab, so their user-defined columns can't be
            // edited here, though the hidden list is still filled below.
            if (pDoc.IsRemote) {
                this.tabControl.TabPages.Remove(this.tabPageUserDefined);
            }

            // Order matters: InitUserDefinedColumns ends in UpdateDialogControls, which reconciles
            // the display-order list's user-defined rows, so that list must already hold the tree
            // list's columns.
            InitColumnDisplayOrder();
            InitUserDefinedColumns();
        }

        /// <summary>
        /// Copies the tree list's columns in their current order, each row's check state taken from
        /// the column's visibility.
        /// </summary>
        private void InitColumnDisplayOrder() {
            listViewColumns.Items.Clear();

            List<TLColumn> columns = _DockTabMarkup.TreeList.TLColumns;

            foreach (TLColumn tlc in columns) {
                AddColumn(tlc);
            }
        }

        /// <summary>
        /// Rebuilds the display-order list with the built-in columns in a fixed order, each keeping
        /// its current visibility, followed by one checked row per user-defined column in
        /// user-defined list order.
        /// </summary>
        private void ResetColumnDisplayOrder() {
            listViewColumns.Items.Clear();
            AddColumn(_DockTabMarkup.ColumnSubject);
            AddColumn(_DockTabMarkup.ColumnPage);
            AddColumn(_DockTabMarkup.ColumnPageIndex);
            AddColumn(_DockTabMarkup.ColumnLock);
            AddColumn(_DockTabMarkup.ColumnStatus);
            AddColumn(_DockTabMarkup.ColumnChecked);
            AddColumn(_DockTabMarkup.ColumnAuthor);
            AddColumn(_DockTabMarkup.ColumnDate);
            AddColumn(_DockTabMarkup.ColumnDateCreation);
            AddColumn(_DockTabMarkup.ColumnColor);
            AddColumn(_DockTabMarkup.ColumnX);
            AddColumn(_DockTabMarkup.ColumnY);
            AddColumn(_DockTabMarkup.ColumnWidth);
            AddColumn(_DockTabMarkup.ColumnHeight);
            AddColumn(_DockTabMarkup.ColumnComments);
            AddColumn(_DockTabMarkup.ColumnMeasureLength);
            AddColumn(_DockTabMarkup.ColumnMeasureArea);
            AddColumn(_DockTabMarkup.ColumnMeasureVolume);
            AddColumn(_DockTabMarkup.ColumnLabel);
            // Keys and display types come from the position i, so the third user-defined row gets
            // the key and type for display order 2.
            for (Int32 i = 0; i < this.listViewUserDefinedColumns.Items.Count; i++) {
                BSIUserDefinedItemListItem item = this.listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                AddUserDefinedColumn(item, i);
            }
        }

        /// <summary>
        /// Built-in columns get display order -1; user-defined tree-list columns carry their own
        /// display order so UpdateDialogControls can match them to user-defined rows.
        /// </summary>
        private void AddColumn(TLColumn pColumn) {
            bool builtIn = true;
            int odrder = -1;
            if (pColumn is TLColumnUserDefined) {
                odrder = (pColumn as TLColumnUserDefined).DisplayOrder;
                builtIn = false;
            }
            ColumnListItem li = new ColumnListItem(pColumn.Text, pColumn.SerializationKey, pColumn.DisplayType, builtIn, pColumn.Visible, odrder);
            listViewColumns.Items.Add(li);
        }

        /// <summary>
        /// Creates a visible row whose key and display type are computed from pDisplayOrder instead
        /// of being read from an existing tree-list column.
        /// </summary>
        private void AddUserDefinedColumn(BSIUserDefinedItemListItem pItem, Int32 pDisplayOrder) {
            ColumnListItem li = new ColumnListItem(pItem.Text, TLColumnUserDefined.GetSerializationKey(pDisplayOrder), TLColumnUserDefined.GetDisplayType(pDisplayOrder), false, true, pDisplayOrder);
            listViewColumns.Items.Add(li);
        }

        /// <summary>
        /// Reloads the user-defined list from the catalog, making every row a Loaded row and
        /// emptying the delete queue; with no BSIColumns the list stays empty.
        /// </summary>
        private void InitUserDefinedColumns() {
            _BSIUserDefinedDeleteList.Clear();
            this.listViewUserDefinedColumns.Items.Clear();

            BSIColumns bsi = _Document.DocCatalog.BSIColumns;
            if (bsi != null) {
                BSIUserDefinedItemListItem li;
                foreach (BSIColumnItem item in bsi) {
                    li = new BSIUserDefinedItemListItem(item);
                    this.listViewUserDefinedColumns.Items.Add(li);
                }
            }

            UpdateDialogControls();
        }

        /// <summary>
        /// Sets button states on both tabs, then reconciles the display-order list with the
        /// user-defined list by position.
        /// </summary>
        private void UpdateDialogControls() {
            Boolean UserDefinedSelected = IsUserDefinedItemSelected;
            Int32 selectedIndex = -1;
            if (UserDefinedSelected) {
                selectedIndex = listViewUserDefinedColumns.SelectedItems[0].Index;
            }
            this.buttonModify.Enabled = UserDefinedSelected;
            this.buttonUserDefinedDelete.Enabled = UserDefinedSelected;
            this.buttonUserDefinedUp.Enabled = UserDefinedSelected && selectedIndex > 0;
            this.buttonUserDefinedDown.Enabled = UserDefinedSelected && selectedIndex < listViewUserDefinedColumns.Items.Count - 1;
            // Clear-defaults depends on the current document's catalog, which need not be
            // _Document's.
            this.buttonClearDefaults.Enabled = m_oRedline.CurrentDocument.DocCatalog.BSIColumns != null;
            this.buttonSetAsDefault.Enabled = listViewUserDefinedColumns.Items.Count > 0;

            Boolean ColumnsSelected = IsColumnsItemSelected;
            selectedIndex = -1;
            if (ColumnsSelected) {
                selectedIndex = listViewColumns.SelectedItems[0].Index;
            }
            this.buttonManageUp.Enabled = ColumnsSelected && selectedIndex > 0;
            this.buttonManageDown.Enabled = ColumnsSelected && selectedIndex < listViewColumns.Items.Count - 1;

            // Walks backwards so RemoveAt(i) only shifts rows already visited. A user-defined row
            // whose display order is past the end of the user-defined list is removed; the rest
            // take the name at that position. Example: rows for orders 0, 1, 2 and one
            // user-defined item deleted (count 2): the order-2 row goes, and orders 0 and 1 show
            // the names now at positions 0 and 1.
            List<BSIUserDefinedItemListItem> BSIFoundColumns = new List<BSIUserDefinedItemListItem>();
            for (Int32 i = listViewColumns.Items.Count - 1; i >= 0; i--) {
                ColumnListItem item = listViewColumns.Items[i] as ColumnListItem;
                if (!item.BuiltIn) {
                    Int32 dorder = item.DisplayOrder;
                    if (dorder >= listViewUserDefinedColumns.Items.Count) {
                        try {
                            _Disable_Events = true;
                            listViewColumns.Items.RemoveAt(i);
                        }
                        finally {
                            _Disable_Events = false;
                        }
                        continue;
                    }

                    BSIUserDefinedItemListItem buddli = listViewUserDefinedColumns.Items[dorder] as BSIUserDefinedItemListItem;
                    item.Text = buddli.Text;
                    BSIFoundColumns.Add(buddli);
                }
            }

            // Rows are appended for positions from the matched count upward; with 3 user-defined
            // items and 2 matched rows, one row is added for position 2.
            if (BSIFoundColumns.Count < listViewUserDefinedColumns.Items.Count) {
                for (Int32 i = BSIFoundColumns.Count; i < listViewUserDefinedColumns.Items.Count; i++) {
                    BSIUserDefinedItemListItem li = listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                    AddUserDefinedColumn(li, i);
                }
            }

            // Focus goes to the list on the selected tab after every update, button clicks
            // included.
            if (this.tabControl.SelectedTab == this.tabPageDisplayOrder) {
                listViewColumns.Focus();
            }
            else {
                listViewUserDefinedColumns.Focus();
            }
        }

        /// <summary>
        /// Rejects OK when no column would be visible; setting DialogResult to None keeps the
        /// dialog open.
        /// </summary>
        private void OK_Clicked(object sender, EventArgs e) {
            //check to see if at least one column is visible
            Boolean foundOne = false;
            foreach (ListViewItem item in listViewColumns.Items) {
                if (item.Checked) {
                    foundOne = true;
                    break;
                }
            }
            if (!foundOne) {
                DialogResult = DialogResult.None;
                m_oRedline.DoErrorMessage(Resources.AtLeastOneColumnMustBeVisible);
                return;
            }

            // Display order and visibility are not applied here; they stay readable through
            // ColumnDisplayOrder and ColumnVisibleOrder.
            AcceptUServerDefinedChanges();
        }
        /// <summary>
        /// Writes the user-defined list to _Document's catalog: queued deletions first, then one
        /// pass that sets each row's DisplayOrder to its list position and copies changed names and
        /// multiline flags to Loaded items, or adds Added rows as new items.
        /// </summary>
        private void AcceptUServerDefinedChanges() {
            BSIColumns bsicolumns = _Document.DocCatalog.BSIColumns;
            if (_BSIUserDefinedDeleteList.Count > 0 && bsicolumns != null) {
                foreach (BSIUserDefinedItemListItem item in _BSIUserDefinedDeleteList) {
                    switch (item.ItemType) {
                        case BSIColumnItemType.Loaded:
                            bsicolumns.Delete(item.BSIColumnItem);
                            break;
                        case BSIColumnItemType.Added:
                            //can skip, item not loaded and added and the deleted
                            break;
                    }
                }
            }
            // Without BSIColumns, an empty list writes nothing; otherwise the collection is
            // created so Added rows have somewhere to go.
            Int32 count = listViewUserDefinedColumns.Items.Count;
            if (bsicolumns == null) {
                if(count == 0) 
                    return;

                bsicolumns = _Document.DocCatalog.CreateBSIColumns();
            }

            for (Int32 i = 0; i < listViewUserDefinedColumns.Items.Count; i++) {
                BSIUserDefinedItemListItem li = listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
                switch (li.ItemType) {
                    case BSIColumnItemType.Loaded:
                        // Only values that differ are assigned.
                        if (li.BSIColumnItem.DisplayOrder != i) {
                            li.BSIColumnItem.DisplayOrder = i;
                        }
                        if (li.BSIColumnItem.Name != li.ItemName) {
                            li.BSIColumnItem.Name = li.ItemName;
                        }
                        if (li.BSIColumnItem.Multiline != li.Multiline) {
                            li.BSIColumnItem.Multiline = li.Multiline;
                        }
                        break;
                    case BSIColumnItemType.Added:
                        // The row keeps a null BSIColumnItem and its Added type, so
                        // buttonSetAsDefault_Clicked reloads the list right after calling this
                        // method to turn such rows into Loaded ones.
                        BSIColumnItem item = bsicolumns.Add(li.ItemName, li.Multiline);
                        item.DisplayOrder = i;
                        break;
                }
            }
        }

        /// <summary>
        /// Left empty: list-view edits and the delete queue reach the catalog only through
        /// AcceptUServerDefinedChanges, which this path does not call.
        /// </summary>
        private void Cancel_Clicked(object sender, EventArgs e) {
        }

        private Boolean IsUserDefinedItemSelected {
            get {
                return listViewUserDefinedColumns.SelectedItems.Count > 0;
            }
        }
        private Boolean IsColumnsItemSelected {
            get {
                return listViewColumns.SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// Serialization keys of the display-order rows in on-screen order; index i matches index i
        /// of ColumnVisibleOrder.
        /// </summary>
        public List<string> ColumnDisplayOrder {
            get {
                List<String> retList = new List<String>();

                for (Int32 i = 0; i < listViewColumns.Items.Count; i++) {
                    ColumnListItem li = listViewColumns.Items[i] as ColumnListItem;
                    retList.Add(li.Key);
                }

                return retList;
            }
        }

        /// <summary>
        /// Check states of the display-order rows, parallel to ColumnDisplayOrder.
        /// </summary>
        public List<Boolean> ColumnVisibleOrder {
            get {
                List<Boolean> retList = new List<Boolean>();

                for (Int32 i = 0; i < listViewColumns.Items.Count; i++) {
                    ColumnListItem li = listViewColumns.Items[i] as ColumnListItem;
                    retList.Add(li.Checked);
                }

                return retList;
            }
        }

        /// <summary>
        /// Accepts letters and digits, Unicode ones included per char.IsLetterOrDigit, plus the
        /// punctuation listed below, and rejects on the first other character. Example: "Cost
        /// (Net)" passes, "A/B" fails at '/'. An empty string has nothing to reject and returns
        /// true.
        /// </summary>
        private Boolean ValidateUserDefinedColRepTxt(String pText) {
            char[] chars = pText.ToCharArray();
            foreach (char c in chars) {
                if (!char.IsLetterOrDigit(c)) {
                    switch (c) {
                        case ' ':
                        case '#':
                        case '\'':
                        case '(':
                        case ')':
                        case '*':
                        case '+':
                        case ',':
                        case '-':
                        case '.':
                        case ':':
                        case ';':
                        case '[':
                        case ']':
                        case '{':
                        case '|':
                        case '}':
                            break;
                        default:
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A rejected name shows an error and returns before UpdateDialogControls; an accepted one
        /// becomes an Added row at the end of the list, which the next reconciliation gives a
        /// display-order row.
        /// </summary>
        private void ButtonAdd_Clicked(object sender, EventArgs e) {
            DialogCustomColumn d = new DialogCustomColumn(m_oRedline, Resources.AddCustom, Resources.EnterNameForCustomColumn, Resources.Name + ":");
            d.Image = DialogBoxImageEnu.Message;
            if (d.ShowDialog(this) == DialogResult.OK) {
                String text = d.Value;
                if (!ValidateUserDefinedColRepTxt(text)) {
                    m_oRedline.DoErrorMessage(Resources.NameContainsInvalidCharacters);
                    return;
                }
                this.listViewUserDefinedColumns.Items.Add(new BSIUserDefinedItemListItem(text, d.Multiline));
            }

            UpdateDialogControls();
        }

        private void listViewUserDefinedColumns_DoubleClick(Object sender, EventArgs e) {
            ModifyColumn();
        }

        private void buttonModify_Clicked(object sender, EventArgs e) {
            ModifyColumn();
        }

        /// <summary>
        /// Changes only the row's pending name and multiline flag; because display-order rows take
        /// names by position, the new name also shows there after UpdateDialogControls.
        /// </summary>
        private void ModifyColumn() {
            if (IsUserDefinedItemSelected) {
                BSIUserDefinedItemListItem item = listViewUserDefinedColumns.SelectedItems[0] as BSIUserDefinedItemListItem;
                DialogCustomColumn d = new DialogCustomColumn(m_oRedline, Resources.ModifyColumn, Resources.EnterNewNameForCustomColumn, Resources.Name + ":");
                d.Image = DialogBoxImageEnu.Message;
                d.Value = item.ItemName;
                d.Multiline = item.Multiline;
                if (d.ShowDialog(this) == DialogResult.OK) {
                    String text = d.Value;
                    if (!ValidateUserDefinedColRepTxt(text)) {
                        m_oRedline.DoErrorMessage(Resources.NameContainsInvalidCharacters);
                        return;
                    }
                    item.ItemName = text;
                    item.Multiline = d.Multiline;
                }
            }
            UpdateDialogControls();
        }

        /// <summary>
        /// Moving a user-defined row changes what display-order rows look up by position: with A at
        /// 0 and B at 1, moving B up makes the order-0 row read B.
        /// </summary>
        private void buttonUserDefinedUp_Clicked(object sender, EventArgs e) {
            if (IsUserDefinedItemSelected) {
                Int32 pos = listViewUserDefinedColumns.SelectedItems[0].Index;
                if (pos > 0) {
                    ListViewItem item = listViewUserDefinedColumns.Items[pos];
                    listViewUserDefinedColumns.Items.Remove(item);
                    listViewUserDefinedColumns.Items.Insert(--pos, item);
                }
            }
            UpdateDialogControls();
        }
        private void buttonUserDefinedDown_Clicked(object sender, EventArgs e) {
            if (IsUserDefinedItemSelected) {
                Int32 pos = listViewUserDefinedColumns.SelectedItems[0].Index;
                if (pos < listViewUserDefinedColumns.Items.Count - 1) {
                    ListViewItem item = listViewUserDefinedColumns.Items[pos];
                    listViewUserDefinedColumns.Items.Remove(item);
                    listViewUserDefinedColumns.Items.Insert(++pos, item);
                }
            }
            UpdateDialogControls();
        }

        private void buttonUserDefinedDelete_Clicked(object sender, EventArgs e) {
            DeleteUserDefinedItem();
        }

        private void listViewUserDefinedColumns_KeyDown(Object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                DeleteUserDefinedItem();
            }
        }

        /// <summary>
        /// The row is queued for deletion after leaving the list; the flag keeps the removal's
        /// selection change from running UpdateDialogControls early, and the call below runs it
        /// once the list is settled.
        /// </summary>
        private void DeleteUserDefinedItem() {
            if (IsUserDefinedItemSelected) {
                BSIUserDefinedItemListItem item = listViewUserDefinedColumns.SelectedItems[0] as BSIUserDefinedItemListItem;
                try {
                    _Disable_Events = true;
                    listViewUserDefinedColumns.Items.Remove(item);
                }
                finally {
                    _Disable_Events = false;
                }
                _BSIUserDefinedDeleteList.Add(item);
            }
            UpdateDialogControls();
        }

        /// <summary>
        /// Handles SelectedIndexChanged for both list views.
        /// </summary>
        private void listViewColumns_SelectedIndexChanged(Object sender, EventArgs e) {
            if (_Disable_Events) {
                return;
            }
            UpdateDialogControls();
        }


        /// <summary>
        /// Writes the pending changes into _Document, reloads the list so every row is Loaded, then
        /// copies _Document's columns into the current document's catalog, creating that collection
        /// first if absent.
        /// </summary>
        private void buttonSetAsDefault_Clicked(Object sender, EventArgs e) {
            DialogResult result = m_oRedline.DialogMessage.ShowDialog(DialogMessage.DialogMessageEnum.Msg, Resources.SettingDefaultHelp, Resources.AlwaysOverWriteTemplate, "BSIColumnsApplyTemplate", true);
            if (result == DialogResult.OK) {
                //apply changes to this document
                AcceptUServerDefinedChanges();

                //since the default document may be different than this document, then pull the values from our so we show correct dialog
                InitUserDefinedColumns();

                BSIColumns docBSIColumns = _Document.DocCatalog.BSIColumns;
                BSIColumns defaultBSIColumns = m_oRedline.CurrentDocument.DocCatalog.BSIColumns;
                if (defaultBSIColumns == null) {
                    defaultBSIColumns = m_oRedline.CurrentDocument.DocCatalog.CreateBSIColumns();
                }
                defaultBSIColumns.LoadFromExisting(docBSIColumns);

                UpdateDialogControls();
            }
        }

        /// <summary>
        /// After confirmation clears the current document's user-defined columns, then refreshes
        /// button states, including this one, which depends on whether that catalog still has
        /// BSIColumns.
        /// </summary>
        private void buttonClearDefaults_Clicked(Object sender, EventArgs e) {
            DialogResult result = m_oRedline.DialogMessage.ShowDialog(DialogMessage.DialogMessageEnum.Msg, Resources.ClearDefaults, Resources.ClearDefaultsBSIColumns, "BSIColumnsClearTemplate", true);

            if (result == DialogResult.OK) {
                m_oRedline.CurrentDocument.DocCatalog.ClearBSIColumns();
                UpdateDialogControls();
            }
        }

        /// <summary>
        /// Remove then insert at pos-1: a row at index 3 ends at index 2.
        /// </summary>
        private void buttonManageUp_Clicked(Object sender, EventArgs e) {
            if (IsColumnsItemSelected) {
                Int32 pos = listViewColumns.SelectedItems[0].Index;
                if (pos > 0) {
                    ListViewItem item = listViewColumns.Items[pos];
                    listViewColumns.Items.Remove(item);
                    listViewColumns.Items.Insert(--pos, item);
                }
            }
            UpdateDialogControls();
        }
        private void buttonManageDown_Clicked(Object sender, EventArgs e) {
            if (IsColumnsItemSelected) {
                Int32 pos = listViewColumns.SelectedItems[0].Index;
                if (pos < listViewColumns.Items.Count - 1) {
                    ListViewItem item = listViewColumns.Items[pos];
                    listViewColumns.Items.Remove(item);
                    listViewColumns.Items.Insert(++pos, item);
                }
            }
            UpdateDialogControls();
        }

        /// <summary>
        /// A confirmed reset rebuilds the list through ResetColumnDisplayOrder, dropping manual
        /// ordering and checking every user-defined row.
        /// </summary>
        private void buttonManageReset_Clicked(Object sender, EventArgs e) {
            DialogQuestion q = new DialogQuestion();
            q.SetupQuestion(Resources.ResetDisplayOrder, Resources.AreYouSureYouWantToResetDisplayOrder, DialogQuestion.DialogQuestionEnum.Yes_No);
            q.Image = DialogBoxImageEnu.Warning;
            if (q.ShowDialog(this) == DialogResult.Yes) {
                ResetColumnDisplayOrder();
            }
        }

        /// <summary>
        /// Runs the shared vertical button layout for each list's buttons once the form loads.
        /// </summary>
        private void DialogManageColumns_Load(Object sender, EventArgs e) {
            FormsUtil.LayoutVerticalButtons(listViewUserDefinedColumns, buttonUserDefinedUp, buttonUserDefinedDown, buttonUserDefinedDelete);
            FormsUtil.LayoutVerticalButtons(listViewColumns, buttonManageUp, buttonManageDown);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts and positions come from the form's resources; listViewColumns shows check boxes
        /// for visibility, and both list views send SelectedIndexChanged to
        /// listViewColumns_SelectedIndexChanged.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageColumns));
            this.groupBoxColumns = new System.Windows.Forms.GroupBox();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonUserDefinedDelete = new System.Windows.Forms.Button();
            this.buttonUserDefinedDown = new System.Windows.Forms.Button();
            this.buttonUserDefinedUp = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listViewUserDefinedColumns = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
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
            this.columnHeaderMultiline = new System.Windows.Forms.ColumnHeader();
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
            this.buttonOK.Click += new System.EventHandler(this.OK_Clicked);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.Cancel_Clicked);
            // 
            // groupBoxColumns
            // 
            resources.ApplyResources(this.groupBoxColumns, "groupBoxColumns");
            this.groupBoxColumns.Controls.Add(this.buttonModify);
            this.groupBoxColumns.Controls.Add(this.buttonUserDefinedDelete);
            this.groupBoxColumns.Controls.Add(this.buttonUserDefinedDown);
            this.groupBoxColumns.Controls.Add(this.buttonUserDefinedUp);
            this.groupBoxColumns.Controls.Add(this.buttonAdd);
            this.groupBoxColumns.Controls.Add(this.listViewUserDefinedColumns);
            this.groupBoxColumns.Name = "groupBoxColumns";
            this.groupBoxColumns.TabStop = false;
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.buttonModify_Clicked);
            // 
            // buttonUserDefinedDelete
            // 
            resources.ApplyResources(this.buttonUserDefinedDelete, "buttonUserDefinedDelete");
            this.buttonUserDefinedDelete.Image = Resources.Delete;
            this.buttonUserDefinedDelete.Name = "buttonUserDefinedDelete";
            this.buttonUserDefinedDelete.UseVisualStyleBackColor = true;
            this.buttonUserDefinedDelete.Click += new System.EventHandler(this.buttonUserDefinedDelete_Clicked);
            // 
            // buttonUserDefinedDown
            // 
            resources.ApplyResources(this.buttonUserDefinedDown, "buttonUserDefinedDown");
            this.buttonUserDefinedDown.Image = Resources.MoveDown;
            this.buttonUserDefinedDown.Name = "buttonUserDefinedDown";
            this.buttonUserDefinedDown.UseVisualStyleBackColor = true;
            this.buttonUserDefinedDown.Click += new System.EventHandler(this.buttonUserDefinedDown_Clicked);
            // 
            // buttonUserDefinedUp
            // 
            resources.ApplyResources(this.buttonUserDefinedUp, "buttonUserDefinedUp");
            this.buttonUserDefinedUp.Image = Resources.MoveUp;
            this.buttonUserDefinedUp.Name = "buttonUserDefinedUp";
            this.buttonUserDefinedUp.UseVisualStyleBackColor = true;
            this.buttonUserDefinedUp.Click += new System.EventHandler(this.buttonUserDefinedUp_Clicked);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAdd_Clicked);
            // 
            // listViewUserDefinedColumns
            // 
            resources.ApplyResources(this.listViewUserDefinedColumns, "listViewUserDefinedColumns");
            this.listViewUserDefinedColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderMultiline});
            this.listViewUserDefinedColumns.FullRowSelect = true;
            this.listViewUserDefinedColumns.HideSelection = false;
            this.listViewUserDefinedColumns.MultiSelect = false;
            this.listViewUserDefinedColumns.Name = "listViewUserDefinedColumns";
            this.listViewUserDefinedColumns.UseCompatibleStateImageBehavior = false;
            this.listViewUserDefinedColumns.View = System.Windows.Forms.View.Details;
            this.listViewUserDefinedColumns.SelectedIndexChanged += new System.EventHandler(this.listViewColumns_SelectedIndexChanged);
            this.listViewUserDefinedColumns.DoubleClick += new System.EventHandler(this.listViewUserDefinedColumns_DoubleClick);
            this.listViewUserDefinedColumns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewUserDefinedColumns_KeyDown);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // buttonClearDefaults
            // 
            resources.ApplyResources(this.buttonClearDefaults, "buttonClearDefaults");
            this.buttonClearDefaults.Name = "buttonClearDefaults";
            this.buttonClearDefaults.UseVisualStyleBackColor = true;
            this.buttonClearDefaults.Click += new System.EventHandler(this.buttonClearDefaults_Clicked);
            // 
            // buttonSetAsDefault
            // 
            resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
            this.buttonSetAsDefault.Name = "buttonSetAsDefault";
            this.buttonSetAsDefault.UseVisualStyleBackColor = true;
            this.buttonSetAsDefault.Click += new System.EventHandler(this.buttonSetAsDefault_Clicked);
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
            this.buttonManageReset.Click += new System.EventHandler(this.buttonManageReset_Clicked);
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
            this.listViewColumns.SelectedIndexChanged += new System.EventHandler(this.listViewColumns_SelectedIndexChanged);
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
            this.buttonManageDown.Image = Resources.MoveDown;
            this.buttonManageDown.Name = "buttonManageDown";
            this.buttonManageDown.UseVisualStyleBackColor = true;
            this.buttonManageDown.Click += new System.EventHandler(this.buttonManageDown_Clicked);
            // 
            // buttonManageUp
            // 
            resources.ApplyResources(this.buttonManageUp, "buttonManageUp");
            this.buttonManageUp.Image = Resources.MoveUp;
            this.buttonManageUp.Name = "buttonManageUp";
            this.buttonManageUp.UseVisualStyleBackColor = true;
            this.buttonManageUp.Click += new System.EventHandler(this.buttonManageUp_Clicked);
            // 
            // tabPageUserDefined
            // 
            this.tabPageUserDefined.Controls.Add(this.groupBoxColumns);
            this.tabPageUserDefined.Controls.Add(this.groupBoxColumnTemplate);
            resources.ApplyResources(this.tabPageUserDefined, "tabPageUserDefined");
            this.tabPageUserDefined.Name = "tabPageUserDefined";
            this.tabPageUserDefined.UseVisualStyleBackColor = true;
            // 
            // columnHeaderMultiline
            // 
            resources.ApplyResources(this.columnHeaderMultiline, "columnHeaderMultiline");
            // 
            // DialogManageColumns
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl);
            this.Name = "DialogManageColumns";
            this.Load += new System.EventHandler(this.DialogManageColumns_Load);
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
    }
}
