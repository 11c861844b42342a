using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Lists the users and groups it is given, groups first and each kind by name, with a check
    /// box each; after OK the checked ones are read from SelectedOrganizationUnits.
    /// </summary>
    public class DialogSelectUsersAndGroups : Dialog
    {
        private CheckedListBox checkedListBoxUnits;

        public DialogSelectUsersAndGroups(IEnumerable<OrganizationUnit> pOrganizationUnits)
        {
            InitializeComponent();
            List<OrganizationUnit> units = pOrganizationUnits.ToList();
            units.Sort(OrganizationUnit.Comparison);
            foreach (OrganizationUnit unit in units)
            {
                checkedListBoxUnits.Items.Add(unit);
            }
        }

        /// <summary>
        /// The checked users and groups, in the order they are listed.
        /// </summary>
        public List<OrganizationUnit> SelectedOrganizationUnits
        {
            get { return checkedListBoxUnits.CheckedItems.Cast<OrganizationUnit>().ToList(); }
        }

        private void InitializeComponent()
        {
            checkedListBoxUnits = new CheckedListBox();
            SuspendLayout();
            ClientSize = new Size(320, 300);
            checkedListBoxUnits.Location = new Point(12, 12);
            checkedListBoxUnits.Name = "checkedListBoxUnits";
            checkedListBoxUnits.Size = new Size(ClientSize.Width - 24, 240);
            checkedListBoxUnits.CheckOnClick = true;
            checkedListBoxUnits.IntegralHeight = false;
            checkedListBoxUnits.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 264);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(buttonCancel.Left - 8 - buttonOK.Width, 264);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(checkedListBoxUnits);
            Name = "DialogSelectUsersAndGroups";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
