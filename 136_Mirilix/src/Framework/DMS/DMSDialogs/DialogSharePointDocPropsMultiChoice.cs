/*
 * Shows a list of checkable choices and converts between the checked items and a property value
 * string in one of two forms. SetChoices or SetLookupChoices fills the list. The Selections and
 * LookupSelections setters then check the items named in an incoming value, and their getters
 * build a value back from whatever is checked. The lookup form pairs each checked text with its
 * key from the dictionary given to SetLookupChoices, so that dictionary must be set before
 * LookupSelections is read. Dirty turns true only for check changes the user makes, because both
 * setters mute the ItemChecked handler while they check items.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointDocPropsMultiChoice : Dialog
    {
        private bool _isLookup = false;
        /// <summary>
        /// Set true while code checks items, so listViewMultiChoice_ItemChecked does not count
        /// those changes as user edits.
        /// </summary>
        private bool _suppressListViewItemCheckedEvents = false;
        /// <summary>
        /// Maps lookup keys to choice texts. SetLookupChoices replaces it wholesale, and
        /// GetLookupIDForChoice searches it.
        /// </summary>
        private SortedDictionary<int, string> _lookupLookup = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.ListView listViewMultiChoice;
        private System.Windows.Forms.ColumnHeader columnHeaderChoice;

        public DialogSharePointDocPropsMultiChoice()
        {
            InitializeComponent();
        }

        public DialogSharePointDocPropsMultiChoice(string pCaption, string pName, bool pLookup)
        {
            InitializeComponent();
            Text = pCaption;
            labelName.Text = pName;
            _suppressListViewItemCheckedEvents = false;
            Dirty = false;
            _isLookup = pLookup;
            if (pLookup) { _lookupLookup = new SortedDictionary<int, string>(); }
        }

        /// <summary>
        /// Becomes true on the first user check or uncheck and is not reset after construction.
        /// </summary>
        public bool Dirty { get; private set; } = false;

        /// <summary>
        /// Builds the value from the checked items in list order. None gives an empty string and
        /// one gives its bare text. Two or more are each wrapped in double quotes and joined by
        /// commas, so A and B give "A","B".
        /// </summary>
        public string Selections
        {
            get
            {
                var selectedTxts = new List<string>();

                foreach (ListViewItem item in listViewMultiChoice.Items)
                {
                    if (item.Checked)
                    {
                        selectedTxts.Add(item.Text);
                    }
                }

                if (selectedTxts.Count == 0) { return ""; }

                if (selectedTxts.Count == 1) { return selectedTxts[0]; }

                var sb = new StringBuilder();
                sb.Append("\"");
                for (int i = 0; i < selectedTxts.Count; i++)
                {
                    sb.Append(selectedTxts[i]);
                    if (i == selectedTxts.Count - 1) { sb.Append("\""); }
                    else { sb.Append("\",\""); }
                }
                return sb.ToString();
            }
            set
            {
                char[] quotes = { '"' };
                string[] delimiter = { "\",\"" };
                // Splitting on the quote-comma-quote sequence leaves a leading quote on the first
                // piece and a trailing quote on the last, which Trim then removes. A bare single
                // value has no delimiter and passes through whole.
                var selectedValues = value.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                _suppressListViewItemCheckedEvents = true;

                foreach (var element in selectedValues)
                {
                    string cleanElem = element.Trim(quotes);

                    // Every item whose text equals the piece is checked. Items not named keep
                    // their current state, so this only adds checks.
                    foreach (ListViewItem item in listViewMultiChoice.Items)
                    {
                        if (item.Text == cleanElem)
                        {
                            item.Checked = true;
                        }
                    }
                }

                _suppressListViewItemCheckedEvents = false;
            }
        }

        public string LookupSelections
        {
            get
            {
                var selectedTxts = new List<string>();

                foreach (ListViewItem item in listViewMultiChoice.Items)
                {
                    if (item.Checked)
                    {
                        selectedTxts.Add(item.Text);
                    }
                }

                if (selectedTxts.Count == 0) { return ""; }

                // One checked item gives only its key. Two or more give key;#text pairs joined by
                // ;#, for example 3;#Red;#7;#Blue.
                if (selectedTxts.Count == 1) { return GetLookupIDForChoice(selectedTxts[0]).ToString(); }

                var sb = new StringBuilder();
                for (int i = 0; i < selectedTxts.Count; i++)
                {
                    sb.Append(GetLookupIDForChoice(selectedTxts[i]));
                    sb.Append(";#");
                    sb.Append(selectedTxts[i]);
                    if (i < selectedTxts.Count - 1) { sb.Append(";#"); }
                }
                return sb.ToString();
            }
            set
            {
                string[] delimiter = { ";#", ";" };
                // Each piece between ';#' or ';', trimmed of whitespace, is compared with item text
                // exactly. Pieces that match no item are ignored.
                string[] selectedValues = value.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                _suppressListViewItemCheckedEvents = true;

                foreach (string element in selectedValues)
                {
                    string cleanElem = element.Trim();

                    foreach (ListViewItem item in listViewMultiChoice.Items)
                    {
                        if (item.Text == cleanElem)
                        {
                            item.Checked = true;
                        }
                    }
                }

                _suppressListViewItemCheckedEvents = false;
            }
        }

        /// <summary>
        /// Scans keys in ascending order and returns the first key whose text equals pChoice, or 0
        /// when no text matches.
        /// </summary>
        private int GetLookupIDForChoice(string pChoice)
        {
            int id = 0;
            foreach (int lookupID in _lookupLookup.Keys)
            {
                if (_lookupLookup[lookupID] == pChoice)
                {
                    id = lookupID;
                    break;
                }
            }
            return id;
        }

        public void SetChoices(List<string> pChoices)
        {
            listViewMultiChoice.Items.Clear();

            foreach (var choice in pChoices)
            {
                listViewMultiChoice.Items.Add(choice);
            }
        }

        public void SetLookupChoices(SortedDictionary<int, string> pChoices)
        {
            // Keeps the caller's dictionary itself, not a copy, and adds one item per entry in
            // ascending key order, so duplicate texts appear as separate items.
            _lookupLookup = pChoices;
            listViewMultiChoice.Items.Clear();

            foreach (int key in pChoices.Keys)
            {
                 listViewMultiChoice.Items.Add(pChoices[key]);
            }
        }

        // ************************
        //  Event Handlers/Utils
        //

        private void listViewMultiChoice_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only changes made outside the Selections and LookupSelections setters mark the
            // dialog dirty.
            if (_suppressListViewItemCheckedEvents == false)
            {
                Dirty = true;
            }
        }

        private void listViewMultiChoice_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0)
            {
                // The first click, and every click after a descending sort, gives ascending;
                // otherwise the order becomes descending. With no ListViewItemSorter set, the
                // ListView sorts by item text.
                if (listViewMultiChoice.Sorting == SortOrder.None || listViewMultiChoice.Sorting == SortOrder.Descending)
                {
                    listViewMultiChoice.Sorting = SortOrder.Ascending;
                }
                else
                {
                    listViewMultiChoice.Sorting = SortOrder.Descending;
                }
                listViewMultiChoice.Sort();
                listViewMultiChoice.Refresh();
            }
        }

        private void listViewMultiChoice_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // prevent users from clicking on the items to select - only check boxes allowed
            if (e.IsSelected)
            {
                // Clearing the selection raises this event again with IsSelected false, so it goes
                // no further.
                e.Item.Selected = false;
            }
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
        /// Builds the controls from resources, turns on check boxes for the list, and hooks the
        /// ColumnClick, ItemChecked and ItemSelectionChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsMultiChoice));
            this.labelName = new System.Windows.Forms.Label();
            this.listViewMultiChoice = new System.Windows.Forms.ListView();
            this.columnHeaderChoice = new System.Windows.Forms.ColumnHeader();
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
            // listViewMultiChoice
            // 
            resources.ApplyResources(this.listViewMultiChoice, "listViewMultiChoice");
            this.listViewMultiChoice.CheckBoxes = true;
            this.listViewMultiChoice.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderChoice});
            this.listViewMultiChoice.Name = "listViewMultiChoice";
            this.listViewMultiChoice.UseCompatibleStateImageBehavior = false;
            this.listViewMultiChoice.View = System.Windows.Forms.View.Details;
            this.listViewMultiChoice.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewMultiChoice_ColumnClick);
            this.listViewMultiChoice.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewMultiChoice_ItemChecked);
            this.listViewMultiChoice.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewMultiChoice_ItemSelectionChanged);
            // 
            // columnHeaderChoice
            // 
            resources.ApplyResources(this.columnHeaderChoice, "columnHeaderChoice");
            // 
            // DialogSharePointDocPropsMultiChoice
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewMultiChoice);
            this.Controls.Add(this.labelName);
            this.Name = "DialogSharePointDocPropsMultiChoice";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.listViewMultiChoice, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
