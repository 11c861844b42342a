/*
 * Lets the user search SharePoint principals, pick one or more from the results, and hand back the
 * picked names and IDs. buttonSearch_Click asks the DMSSharePoint object given to the constructor
 * for matches of the principal type chosen in SetUserMode. It fills listViewPeople with the
 * returned items, whose Tag holds an int ID. buttonAdd_Click copies the selected names into the
 * read-only textBoxSelectedUser, resolves any negative IDs through the same object and records the
 * IDs. Callers use SetUserMode and SetData before showing the dialog and afterwards read
 * SelectedPerson, SelectedID, SelectedIDMulti or SelectedMultiData; buttonClear_Click resets all
 * of that state.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointDocPropsPeople : Dialog
    {
        private DMSSharePoint _dmsSP;
        private string _selectedPeopleText;
        /// <summary>
        /// -1 means no person is chosen, and SelectedID turns it into an empty string.
        /// </summary>
        private int _selectedPeopleID;
        /// <summary>
        /// Holds IDs in the order they were added. After SetData it may be the caller's own list.
        /// </summary>
        private List<int> _selectedPeopleIDListMulti;
        /// <summary>
        /// Starts at -1, so the first column click always counts as a new column.
        /// </summary>
        private int _lastSortColumn;
        /// <summary>
        /// Filter passed to SearchPrincipals. The constructor sets All until SetUserMode narrows
        /// it.
        /// </summary>
        private SPPrincipalType _userPrincipalType;
        private bool _multi;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxSearch;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.ListView listViewPeople;
        private System.Windows.Forms.ColumnHeader columnHeaderDisplayName;
        private System.Windows.Forms.ColumnHeader columnHeaderAccountName;
        private System.Windows.Forms.ColumnHeader columnHeaderEmail;
        private System.Windows.Forms.ColumnHeader columnHeaderDept;
        private System.Windows.Forms.ColumnHeader columnHeaderTitle;
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        private System.Windows.Forms.Label labelWarning;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.TextBox textBoxSelectedUser;

        public DialogSharePointDocPropsPeople()
        {
            InitializeComponent();
        }

        public DialogSharePointDocPropsPeople(string pCaption, string pName, DMSSharePoint pParent, bool pMulti)
        {
            InitializeComponent();

            Text = pCaption;
            labelName.Text = pName;

            _dmsSP = pParent;
            _selectedPeopleID = -1;
            _lastSortColumn = -1;
            _userPrincipalType = SPPrincipalType.All;
            _selectedPeopleIDListMulti = new List<int>();

            _multi = pMulti;
            if (pMulti)
            {
                listViewPeople.MultiSelect = true;
            }
        }

        public void SetData(string pExistingUser, object pExistingIDs)
        {
            if (_multi)
            {
                // Existing IDs are adopted only in multi mode and only when pExistingIDs is a
                // List<int>. The list is kept by reference, so later adds and clears change the
                // caller's list too.
                List<int> ids = pExistingIDs as List<int>;
                if (ids != null)
                {
                    _selectedPeopleIDListMulti = ids;
                }
            }
            textBoxSelectedUser.Text = pExistingUser;
            // Disabled after the text is set, because that assignment can raise
            // textBoxSelectedUser_TextChanged, which enables OK. OK stays off until the selection
            // changes.
            buttonOK.Enabled = false;
        }

        public void SetUserMode(string pUserMode)
        {
            // Any value other than PeopleOnly, including null, selects users plus both group
            // kinds. This method never adds distribution lists.
            switch (pUserMode)
            {
                case "PeopleAndGroups":
                default:
                    _userPrincipalType = SPPrincipalType.User | SPPrincipalType.SecurityGroup | SPPrincipalType.SharePointGroup;
                    break;
                case "PeopleOnly":
                    _userPrincipalType = SPPrincipalType.User;
                    break;
            }
        }

        public string SelectedPerson
        {
            get
            {
                // Stays null until Add or Clear has run, because neither the constructor nor
                // SetData sets it.
                return _selectedPeopleText;
            }
        }

        public string SelectedID
        {
            get
            {
                if (_selectedPeopleID != -1)
                {
                    return _selectedPeopleID.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        public List<int> SelectedIDMulti
        {
            get { return _selectedPeopleIDListMulti; }
        }

        public string SelectedMultiData
        {
            get
            {
                char[] delims = { ';' };
                // Splits the display text on ';' and pairs the nth name with the nth ID, so
                // Ann;Bob with IDs 4 and 9 gives 4;#Ann;#9;#Bob. If the counts differ, it logs a
                // debug message and returns an empty string.
                var singles = _selectedPeopleText.Split(delims);
                if (singles.Length == _selectedPeopleIDListMulti.Count)
                {
                   var sb = new StringBuilder();
                   for (int i = 0; i < _selectedPeopleIDListMulti.Count; i++)
                   {
                       sb.Append(_selectedPeopleIDListMulti[i]);
                       sb.Append(";#");
                       sb.Append(singles[i]);
                       if (i < _selectedPeopleIDListMulti.Count - 1) { sb.Append(";#"); }
                   }
                   return sb.ToString();
                }
                PDFUtil.Report.Debug("Error in SP people picker (multi) - mismatch between number of IDs and people");
                return "";
            }
        }

        // ******************************
        //  Event Handlers/Utilities
        // 

        private void textBoxSearch_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxSearch.Text))
            {
                buttonSearch.Enabled = false;
            }
            else
            {
                buttonSearch.Enabled = true;
            }
        }

        private void textBoxSearch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return starts a search only when there is text, matching buttonSearch's enabled
            // state. The click handler ignores its arguments, so nulls are passed.
            if (e.KeyCode == Keys.Return && !string.IsNullOrEmpty(textBoxSearch.Text))
            {
                buttonSearch_Click(null, null);
            }
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // Clears the old results and warning first, so a failed search leaves an empty list.
            listViewPeople.Items.Clear();
            labelWarning.Text = "";

            List<ListViewItem> results;
            bool truncated;
            if (_dmsSP.SearchPrincipals(textBoxSearch.Text, _userPrincipalType, out results, out truncated))
            {
                foreach (ListViewItem item in results)
                {
                    listViewPeople.Items.Add(item);
                }
                // When the search stopped at its limit, the warning shows the configured maximum
                // number of matches.
                if (truncated)
                {
                    labelWarning.Text = string.Format(Resources.StrSharePointLimitedPersonMatchesFormat, APreferences.Keg.DMSSharePointPeopleMax);
                }
            }
        }

        private void listViewPeople_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewPeople.SelectedItems.Count > 0)
            {
                buttonAdd.Enabled = true;
            }
            else
            {
                buttonAdd.Enabled = false;
            }
        }

        private void listViewPeople_DoubleClick(object sender, EventArgs e)
        {
            if (listViewPeople.SelectedItems.Count > 0)
            {
                buttonAdd_Click(null, null);
            }
        }

        private void listViewPeople_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A new column always starts ascending. Repeated clicks on the same column toggle
            // between ascending and descending.
            if (e.Column != _lastSortColumn)
            {
                // first time click a new column, sort ascending.
                _lastSortColumn = e.Column;
                listViewPeople.Sorting = SortOrder.Ascending;
            }
            else
            {
                if (listViewPeople.Sorting == SortOrder.None || listViewPeople.Sorting == SortOrder.Descending)
                {
                    listViewPeople.Sorting = SortOrder.Ascending;
                }
                else
                {
                    listViewPeople.Sorting = SortOrder.Descending;
                }
            }
            // A fresh comparer captures the column and direction, because ListViewPeopleComparer
            // cannot change them after construction.
            listViewPeople.ListViewItemSorter = new ListViewPeopleComparer(e.Column, listViewPeople.Sorting);
            listViewPeople.Sort();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (listViewPeople.SelectedItems.Count > 0)
            {
                var people = listViewPeople.SelectedItems;
                var people_display = new StringBuilder();

                // Existing text is kept and followed by ';', so adds accumulate. With Ann already
                // shown, adding Bob and Cy gives Ann;Bob;Cy.
                if (!string.IsNullOrEmpty(textBoxSelectedUser.Text))
                {
                    people_display.Append(textBoxSelectedUser.Text);
                    people_display.Append(";");
                }

                for (int i = 0; i < people.Count; i++)
                {
                    var item = people[i];
                    string name = item.Text;
                    // A blank display name falls back to the second column, the account name.
                    if (string.IsNullOrWhiteSpace(name)) { name = item.SubItems[1].Text; }

                    people_display.Append(name);
                    if (i < people.Count - 1) { people_display.Append(";"); }

                    // update the ID if needed now that we know it:
                    int id = (int)item.Tag;
                    // A negative Tag marks an ID that is not yet known. The Type column text picks
                    // the principal type, with User for any text not listed. The resolved ID is
                    // stored back in Tag, so a later add skips the lookup.
                    if (id < 0)
                    {
                        SPPrincipalType principalType = SPPrincipalType.User;
                        switch (item.SubItems[5].Text)
                        {
                            case "User":
                                principalType = SPPrincipalType.User;
                                break;
                            case "SecurityGroup":
                                principalType = SPPrincipalType.SecurityGroup;
                                break;
                            case "SharePointGroup":
                                principalType = SPPrincipalType.SharePointGroup;
                                break;
                            case "DistributionList":
                                principalType = SPPrincipalType.DistributionList;
                                break;
                        }
                        id = _dmsSP.ResolvePrincipal(name, principalType);
                        item.Tag = id;
                    }
                    // The ID is appended in both single and multi mode.
                    _selectedPeopleIDListMulti.Add(id);
                }

                if (_multi) // if using multi-select dialog we need to append to what is already there
                {
                    textBoxSelectedUser.Text = people_display.ToString();
                    _selectedPeopleText = people_display.ToString();
                }
                else // if not using multi-select, they should only have one person selected anyways
                {
                    // Single mode replaces the text with only the first selected person, using the
                    // same account-name fallback.
                    string person_display = people[0].Text;
                    if (string.IsNullOrWhiteSpace(person_display)) { person_display = people[0].SubItems[1].Text; }

                    textBoxSelectedUser.Text = person_display;
                    _selectedPeopleText = person_display;
                }

                // Read after the loop, so this is the first selected item's ID as resolved above.
                _selectedPeopleID = (int)people[0].Tag;     // for single mode, we just take the first person
            }
        }

        private void textBoxSelectedUser_TextChanged(object sender, EventArgs e)
        {
            // Any change to the selection text, including the one made by Clear, enables OK.
            buttonOK.Enabled = true;
            if (string.IsNullOrEmpty(textBoxSelectedUser.Text))
            {
                buttonClear.Enabled = false;
            }
            else
            {
                buttonClear.Enabled = true;
            }
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            // Resets the text, the single ID and the ID list together so the getters agree.
            // Clearing the list also empties a list handed in through SetData.
            textBoxSelectedUser.Text = "";
            _selectedPeopleText = "";
            _selectedPeopleID = -1;
            _selectedPeopleIDListMulti.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from resources and starts listViewPeople in single-select mode until
        /// the constructor turns on MultiSelect. It hooks the search box, list and button handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsPeople));
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxSearch = new System.Windows.Forms.TextBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.listViewPeople = new System.Windows.Forms.ListView();
            this.columnHeaderDisplayName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAccountName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEmail = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDept = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.labelWarning = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonClear = new System.Windows.Forms.Button();
            this.textBoxSelectedUser = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxSearch
            // 
            resources.ApplyResources(this.textBoxSearch, "textBoxSearch");
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.TextChanged += new System.EventHandler(this.textBoxSearch_TextChanged);
            this.textBoxSearch.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxSearch_PreviewKeyDown);
            // 
            // buttonSearch
            // 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // listViewPeople
            // 
            resources.ApplyResources(this.listViewPeople, "listViewPeople");
            this.listViewPeople.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDisplayName,
            this.columnHeaderAccountName,
            this.columnHeaderEmail,
            this.columnHeaderDept,
            this.columnHeaderTitle,
            this.columnHeaderType});
            this.listViewPeople.FullRowSelect = true;
            this.listViewPeople.MultiSelect = false;
            this.listViewPeople.Name = "listViewPeople";
            this.listViewPeople.UseCompatibleStateImageBehavior = false;
            this.listViewPeople.View = System.Windows.Forms.View.Details;
            this.listViewPeople.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewPeople_ColumnClick);
            this.listViewPeople.SelectedIndexChanged += new System.EventHandler(this.listViewPeople_SelectedIndexChanged);
            this.listViewPeople.DoubleClick += new System.EventHandler(this.listViewPeople_DoubleClick);
            // 
            // columnHeaderDisplayName
            // 
            resources.ApplyResources(this.columnHeaderDisplayName, "columnHeaderDisplayName");
            // 
            // columnHeaderAccountName
            // 
            resources.ApplyResources(this.columnHeaderAccountName, "columnHeaderAccountName");
            // 
            // columnHeaderEmail
            // 
            resources.ApplyResources(this.columnHeaderEmail, "columnHeaderEmail");
            // 
            // columnHeaderDept
            // 
            resources.ApplyResources(this.columnHeaderDept, "columnHeaderDept");
            // 
            // columnHeaderTitle
            // 
            resources.ApplyResources(this.columnHeaderTitle, "columnHeaderTitle");
            // 
            // columnHeaderType
            // 
            resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.ForeColor = System.Drawing.Color.Red;
            this.labelWarning.Name = "labelWarning";
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonClear
            // 
            resources.ApplyResources(this.buttonClear, "buttonClear");
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // textBoxSelectedUser
            // 
            resources.ApplyResources(this.textBoxSelectedUser, "textBoxSelectedUser");
            this.textBoxSelectedUser.Name = "textBoxSelectedUser";
            this.textBoxSelectedUser.ReadOnly = true;
            this.textBoxSelectedUser.TextChanged += new System.EventHandler(this.textBoxSelectedUser_TextChanged);
            // 
            // DialogSharePointDocPropsPeople
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxSelectedUser);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.listViewPeople);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.textBoxSearch);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSharePointDocPropsPeople";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.textBoxSearch, 0);
            this.Controls.SetChildIndex(this.buttonSearch, 0);
            this.Controls.SetChildIndex(this.listViewPeople, 0);
            this.Controls.SetChildIndex(this.labelWarning, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.buttonClear, 0);
            this.Controls.SetChildIndex(this.textBoxSelectedUser, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Orders ListView items by the text of one sub-item column using String.Compare, which follows
    /// the current culture. For Descending the result is negated; any other order sorts ascending.
    /// </summary>
    class ListViewPeopleComparer : System.Collections.IComparer
    {
        private int _col;
        private SortOrder _order;

        public ListViewPeopleComparer()
        {
            // Sorts on the first column, with _order left at its default, SortOrder.None, which
            // compares ascending.
            _col = 0;
        }

        public ListViewPeopleComparer(int pColumn, SortOrder pOrder)
        {
            _col = pColumn;
            _order = pOrder;
        }

        public int Compare(object x, object y)
        {
            int result = -1;
            // The column index must exist in both items' SubItems, or the indexer throws.
            result = String.Compare(((ListViewItem)x).SubItems[_col].Text, ((ListViewItem)y).SubItems[_col].Text);
            if (_order == SortOrder.Descending)
            {
                result *= -1; //invert the return value.
            }
            return result;
        }
    }
}
