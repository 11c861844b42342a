extern alias revu100;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Studio.Data.ResponseObjects;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs.Pages;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class StudioMigrationSummaryPageTests
    {
        /// <summary>
        /// The migration wizard's project list: every project is listed as "Name (PublicID)" and
        /// checked, and only the projects still checked are handed back for migration.
        /// </summary>
        [Fact]
        public void Every_project_is_listed_checked_and_only_the_checked_ones_are_migrated()
        {
            var first = new Project { Name = "Tower", PublicID = "123-456-789" };
            var second = new Project { Name = "Bridge", PublicID = "987-654-321" };

            using (var page = new MigrationSummaryPage())
            {
                var list = (CheckedListBox)page.Controls.Find("m_oProjectsToMigrateListBox", true)[0];

                page.SetProjectsToMigrate(new[] { first, second });
                Assert.Equal(new[] { "Tower (123-456-789)", "Bridge (987-654-321)" }, list.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(2, list.CheckedItems.Count);

                list.SetItemChecked(0, false);
                var selected = (IEnumerable<Project>)typeof(MigrationSummaryPage)
                    .GetMethod("GetSelectedProjects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                Assert.Equal(new[] { second }, selected.ToArray());
            }
        }
    }
}
