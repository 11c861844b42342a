extern alias revu100;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The group picker of the invitation dialogs' Import Groups (DialogSelectUsersAndGroups).
    /// </summary>
    public class DialogSelectUsersAndGroupsTests
    {
        [Fact]
        public void The_groups_are_listed_by_name_and_the_checked_ones_are_read_back_after_OK()
        {
            var units = new[]
            {
                new OrganizationUnit { Name = "Structural", Type = OrganizationUnitType.Group },
                new OrganizationUnit { Name = "Architects", Type = OrganizationUnitType.Group },
                new OrganizationUnit { Name = "MEP", Type = OrganizationUnitType.Group },
            }.ToList();

            using (var dialog = new DialogSelectUsersAndGroups(units))
            {
                var list = (CheckedListBox)dialog.Controls.Find("checkedListBoxUnits", true)[0];
                Assert.Equal(new[] { "Architects", "MEP", "Structural" }, list.Items.Cast<OrganizationUnit>().Select(u => u.Name));

                dialog.Shown += (s, e) =>
                {
                    list.SetItemChecked(0, true);
                    list.SetItemChecked(2, true);
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(new[] { "Architects", "Structural" }, dialog.SelectedOrganizationUnits.Select(u => u.Name));
            }
        }
    }
}
