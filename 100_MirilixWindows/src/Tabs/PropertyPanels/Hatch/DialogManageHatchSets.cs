using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
    /// <summary>
    /// Lists the hatch set manager's hatch pattern sets: a checked set is shown in the hatch
    /// pattern pickers. Sets are added (a .bhx file imported into the configuration folder),
    /// removed and moved up or down; each change is made on the manager at once, and its owner
    /// refreshes the pickers when the dialog closes.
    /// </summary>
    public class DialogManageHatchSets : Dialog
    {
        private readonly HatchSetManager _hatchSetManager;
        private readonly IShowMessage _messageManager;
        private bool _filling;

        private ListView listViewSets;
        private Button buttonAdd;
        private Button buttonRemove;
        private Button buttonMoveUp;
        private Button buttonMoveDown;

        public DialogManageHatchSets(HatchSetManager pHatchSetManager, IShowMessage pMessageManager)
        {
            _hatchSetManager = pHatchSetManager;
            _messageManager = pMessageManager;
            InitializeComponent();
            Text = CoreLoc.Translated.StrManageHatchPatternSets;
            FillList(null);
        }

        private HatchSet SelectedSet
        {
            get { return listViewSets.SelectedItems.Count > 0 ? (listViewSets.SelectedItems[0] as HatchSetItem)?.HatchSet as HatchSet : null; }
        }

        private void FillList(HatchSet pSelect)
        {
            _filling = true;
            listViewSets.BeginUpdate();
            listViewSets.Items.Clear();
            foreach (HatchSet set in _hatchSetManager)
            {
                HatchSetItem item = new HatchSetItem(set);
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
            if (e.Item is HatchSetItem item)
            {
                item.HatchSet.Hidden = !item.Checked;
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
                dialog.Title = CoreLoc.Translated.StrAddHatchPatternSet;
                dialog.Filter = CoreLoc.Translated.StrHatchPatternsSets + " (*.bhx)|*.bhx";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    if (_hatchSetManager.ImportSet(dialog.FileName, false))
                    {
                        FillList(_hatchSetManager.FindHatchSetByPath(Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(dialog.FileName))));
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
            HatchSet set = SelectedSet;
            if (set != null)
            {
                _hatchSetManager.DeleteSet(set);
                FillList(null);
            }
        }

        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            HatchSet set = SelectedSet;
            if (set != null)
            {
                _hatchSetManager.MoveUp(set);
                FillList(set);
            }
        }

        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
            HatchSet set = SelectedSet;
            if (set != null)
            {
                _hatchSetManager.MoveDown(set);
                FillList(set);
            }
        }

        private void InitializeComponent()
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
            listViewSets.Columns.Add(CoreLoc.Translated.StrHatchPatternsSets, 180);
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
