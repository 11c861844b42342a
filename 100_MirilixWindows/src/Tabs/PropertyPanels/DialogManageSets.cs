using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    /// <summary>
    /// Lists a set manager's sets: a checked set is shown in the pickers. Sets are added (a file
    /// imported into the configuration folder), removed and moved up or down; each change is made
    /// on the manager at once, and its owner refreshes the pickers when the dialog closes.
    /// </summary>
    public abstract class DialogManageSets<TManager, TSet> : Dialog
        where TManager : IEnumerable<TSet>
        where TSet : class
    {
        protected readonly TManager _manager;
        private readonly IShowMessage _messageManager;
        private readonly string _addTitle;
        private readonly string _filter;
        private bool _filling;

        private ListView listViewSets;
        private Button buttonAdd;
        private Button buttonRemove;
        private Button buttonMoveUp;
        private Button buttonMoveDown;

        protected DialogManageSets(TManager pManager, IShowMessage pMessageManager, string pTitle, string pAddTitle, string pSetsName, string pExtension)
        {
            _manager = pManager;
            _messageManager = pMessageManager;
            _addTitle = pAddTitle;
            _filter = pSetsName + " (*" + pExtension + ")|*" + pExtension;
            InitializeComponent(pSetsName);
            Text = pTitle;
            FillList(null);
        }

        protected abstract ListViewItem CreateItem(TSet pSet);

        /// <summary>
        /// The set a row of the list shows.
        /// </summary>
        protected abstract TSet GetSet(ListViewItem pItem);

        protected abstract void SetHidden(TSet pSet, bool pHidden);

        /// <summary>
        /// Imports the file through the manager: the set it added, or null when none was.
        /// </summary>
        protected abstract TSet ImportSet(string pFileName);

        protected abstract void DeleteSet(TSet pSet);

        protected abstract void MoveUp(TSet pSet);

        protected abstract void MoveDown(TSet pSet);

        private TSet SelectedSet
        {
            get { return listViewSets.SelectedItems.Count > 0 ? GetSet(listViewSets.SelectedItems[0]) : null; }
        }

        private void FillList(TSet pSelect)
        {
            _filling = true;
            listViewSets.BeginUpdate();
            listViewSets.Items.Clear();
            foreach (TSet set in _manager)
            {
                ListViewItem item = CreateItem(set);
                listViewSets.Items.Add(item);
                item.Selected = set == pSelect;
            }
            listViewSets.EndUpdate();
            _filling = false;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            int index = listViewSets.SelectedIndices.Count > 0 ? listViewSets.SelectedIndices[0] : -1;
            buttonRemove.Enabled = index >= 0;
            buttonMoveUp.Enabled = index > 0;
            buttonMoveDown.Enabled = index >= 0 && index < listViewSets.Items.Count - 1;
        }

        private void listViewSets_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_filling)
            {
                return;
            }
            TSet set = GetSet(e.Item);
            if (set != null)
            {
                SetHidden(set, !e.Item.Checked);
            }
        }

        private void listViewSets_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = _addTitle;
                dialog.Filter = _filter;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    TSet set = ImportSet(dialog.FileName);
                    if (set != null)
                    {
                        FillList(set);
                    }
                }
                catch (Exception ex)
                {
                    _messageManager.DoErrorMessage(ex.Message);
                }
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            TSet set = SelectedSet;
            if (set != null)
            {
                DeleteSet(set);
                FillList(null);
            }
        }

        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            TSet set = SelectedSet;
            if (set != null)
            {
                MoveUp(set);
                FillList(set);
            }
        }

        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
            TSet set = SelectedSet;
            if (set != null)
            {
                MoveDown(set);
                FillList(set);
            }
        }

        private void InitializeComponent(string pSetsName)
        {
            listViewSets = new ListView();
            buttonAdd = new Button();
            buttonRemove = new Button();
            buttonMoveUp = new Button();
            buttonMoveDown = new Button();
            SuspendLayout();

            listViewSets.CheckBoxes = true;
            listViewSets.FullRowSelect = true;
            listViewSets.HideSelection = false;
            listViewSets.MultiSelect = false;
            listViewSets.View = System.Windows.Forms.View.Details;
            listViewSets.Columns.Add(pSetsName, 180);
            listViewSets.Columns.Add(CoreLoc.Translated.StrLocation, 240);
            listViewSets.Location = new System.Drawing.Point(12, 12);
            listViewSets.Size = new System.Drawing.Size(440, 220);
            listViewSets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewSets.ItemChecked += listViewSets_ItemChecked;
            listViewSets.SelectedIndexChanged += listViewSets_SelectedIndexChanged;

            buttonAdd.Text = CoreLoc.Translated.StrAdd;
            buttonAdd.Location = new System.Drawing.Point(462, 12);
            buttonAdd.Size = new System.Drawing.Size(90, 24);
            buttonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonAdd.Click += buttonAdd_Click;

            buttonRemove.Text = CoreLoc.Translated.StrRemove;
            buttonRemove.Location = new System.Drawing.Point(462, 42);
            buttonRemove.Size = new System.Drawing.Size(90, 24);
            buttonRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonRemove.Click += buttonRemove_Click;

            buttonMoveUp.Text = CoreLoc.Translated.StrMoveUp;
            buttonMoveUp.Location = new System.Drawing.Point(462, 82);
            buttonMoveUp.Size = new System.Drawing.Size(90, 24);
            buttonMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonMoveUp.Click += buttonMoveUp_Click;

            buttonMoveDown.Text = CoreLoc.Translated.StrMoveDown;
            buttonMoveDown.Location = new System.Drawing.Point(462, 112);
            buttonMoveDown.Size = new System.Drawing.Size(90, 24);
            buttonMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonMoveDown.Click += buttonMoveDown_Click;

            buttonOK.Location = new System.Drawing.Point(462, 242);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Visible = false;

            ClientSize = new System.Drawing.Size(564, 278);
            Controls.Add(listViewSets);
            Controls.Add(buttonAdd);
            Controls.Add(buttonRemove);
            Controls.Add(buttonMoveUp);
            Controls.Add(buttonMoveDown);
            ResumeLayout(false);
        }
    }
}
