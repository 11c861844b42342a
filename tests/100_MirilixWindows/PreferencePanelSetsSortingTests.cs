extern alias revu100;
using System.Linq;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The preferences' page set sorting panel over the program's Windows preferences (WinPreferences),
    // which the framework's host hands out.
    [Collection("Redline.Core")]
    public class PreferencePanelSetsSortingTests
    {
        private readonly RedlineContainer m_oHost = RedlineContainer.Host;

        /// <summary>
        /// With tag sorting on, the stack field stays fixed to sheet number and revision, and its
        /// selector locked, when the sort mode changes to one that leaves the field free.
        /// </summary>
        [Fact]
        public void TagSortingKeepsTheStackFieldLockedWhenTheSortModeChanges()
        {
            var keg = WinPreferences.Keg;
            bool tagBefore = keg.PageSetSortByTag;
            var sortBefore = keg.PageSetDefaultSortBy;
            try
            {
                keg.PageSetSortByTag = true;
                keg.PageSetDefaultSortBy = PageSetBEXFile.PageSortBy.PageLabelOnly;
                var panel = new PreferencePanelSetsSortingViewModel();

                panel.SelectedSortBy = panel.SortBy.Single(i => i.Value == PageSetBEXFile.PageSortBy.FileNamePageLabel);

                Assert.False(panel.StackRevisionsEnabled);
                Assert.Equal(PageSetBEXFile.AddendumFieldType.SheetNumberRevisionNumber, panel.SelectedStackRevisionsBy.Value);
            }
            finally
            {
                keg.PageSetSortByTag = tagBefore;
                keg.PageSetDefaultSortBy = sortBefore;
            }
        }
    }
}
