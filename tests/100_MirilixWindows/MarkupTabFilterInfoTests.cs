extern alias revu100;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Utilities.GUI.TreeListView;
using revu100::Mirilix.Windows.Tabs.Markup;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class MarkupTabFilterInfoTests
    {
        public MarkupTabFilterInfoTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
        }

        /// <summary>
        /// The markup list's hide-all toggle: hiding all markups dims them away (fraction 0) and
        /// suspends the column filters; showing them again restores the preference's dim percent and
        /// the filters' on/off state.
        /// </summary>
        [Fact]
        public void HideAllDimsMarkupsAwayAndShowingAgainRestoresDimAndFiltering()
        {
            int before = APreferences.Keg.MarkupDimPercent;
            try
            {
                APreferences.Keg.MarkupDimPercent = 40;
                var info = new MarkupTabFilterInfo(0) { FilteringEnabled = true };
                int changes = 0;
                info.OnFilterAllChanged += (s, e) => changes++;

                info.ToggleMarkups();
                Assert.True(info.FilterAll);
                Assert.False(info.FilteringEnabled);
                Assert.Equal(0f, APreferences.Keg.MarkupDimFraction);

                info.ToggleMarkups();
                Assert.False(info.FilterAll);
                Assert.True(info.FilteringEnabled);
                Assert.Equal(0.4f, APreferences.Keg.MarkupDimFraction, 3);
                Assert.Equal(2, changes);
            }
            finally
            {
                APreferences.Keg.MarkupDimPercent = before;
            }
        }

        /// <summary>
        /// Setting a column filter ends hide-all mode at once (without bringing back the backed-up
        /// on/off state); a null filter takes the column's filter away.
        /// </summary>
        [Fact]
        public void SettingAColumnFilterEndsHideAll()
        {
            int before = APreferences.Keg.MarkupDimPercent;
            try
            {
                var info = new MarkupTabFilterInfo(0) { FilteringEnabled = true };
                var column = new TLColumn("Subject", "Subject", 100, true, true);
                info.ToggleMarkups();

                var filter = new MarkupFilter("Cloud");
                info.SetFilter3(column, filter);
                Assert.False(info.FilterAll);
                Assert.False(info.FilteringEnabled);
                Assert.Same(filter, info.GetFilter3(column));

                info.SetFilter3(column, null);
                Assert.Null(info.GetFilter3(column));
            }
            finally
            {
                APreferences.Keg.MarkupDimPercent = before;
            }
        }

        /// <summary>
        /// A column rebuilt with the same serialization key takes over the old column's filter.
        /// </summary>
        [Fact]
        public void ARebuiltColumnTakesOverTheFilterOfItsKey()
        {
            var info = new MarkupTabFilterInfo(0);
            var old = new TLColumn("Subject", "Subject", 100, true, true);
            var other = new TLColumn("Author", "Author", 100, true, true);
            var filter = new MarkupFilter("Cloud");
            info.SetFilter3(old, filter);
            info.SetFilter3(other, new MarkupFilter("Ann"));

            var rebuilt = new TLColumn("Subject", "Subject", 120, true, true);
            typeof(MarkupTabFilterInfo).GetMethod("Update", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(info, new object[] { rebuilt });

            Assert.Same(filter, info.GetFilter3(rebuilt));
            Assert.Null(info.GetFilter3(old));
            Assert.NotNull(info.GetFilter3(other));
        }

    }

    public class MarkupListPageCellTests
    {
        /// <summary>
        /// The markup list's page column sorts by where the page sits, not by its label.
        /// </summary>
        [Fact]
        public void PageCellsSortByPageOrderNotByLabel()
        {
            var cells = new List<TLSubItemPageBox>
            {
                new TLSubItemPageBox("1", 4),
                new TLSubItemPageBox("iv", 3),
                new TLSubItemPageBox("A-2", 5),
            };
            cells.Sort((a, b) => a.CompareTo(b));
            Assert.Equal(new[] { "iv", "1", "A-2" }, cells.ConvertAll(c => c.Text).ToArray());
            Assert.Equal(-1, cells[0].CompareTo("iv"));
        }
    }
}
