extern alias revu100;
using System;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using revu100::Mirilix.Windows.Tabs.Studio.Extensions;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The version-history list of a project file and the state texts of the collaboration tabs.
    /// </summary>
    public class StudioHistoryDisplayTests
    {
        [Fact]
        public void A_history_record_becomes_a_list_row_in_column_order_that_keeps_the_record()
        {
            var when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            var record = new ProjectItemHistoryDTO
            {
                Type = ProjectItemHistoryRecordType.CheckedIn,
                Timestamp = when,
                UserName = "Ann Lee",
                UserEmail = "ann@example.com",
                Comment = "revised grid lines"
            };

            var row = record.ToListViewItem();

            Assert.Equal(5, row.SubItems.Count);
            Assert.Equal(when.ToLocalTime().ToString(), row.SubItems[0].Text);
            Assert.Equal(CoreLoc.Translated.StrCheckedIn, row.SubItems[1].Text);
            Assert.Equal("Ann Lee", row.SubItems[2].Text);
            Assert.Equal("ann@example.com", row.SubItems[3].Text);
            Assert.Equal("revised grid lines", row.SubItems[4].Text);
            Assert.Same(record, row.Tag);
        }

        [Fact]
        public void A_file_checked_out_by_me_shows_its_state_text_without_the_lock_owner()
        {
            var text = ProjectFileState.CheckedOutByMe.ToDisplayString("bob@example.com");

            Assert.Equal(CoreLoc.Translated.StrCheckedOut, text);
            Assert.DoesNotContain("bob@example.com", text);
        }
    }
}
