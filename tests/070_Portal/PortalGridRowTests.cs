using System;
using System.Reflection;
using System.Web.UI.WebControls;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The row formatting of the administrator's lists: the e-mail list (emaillist.ascx) and the list of
    /// deleted projects (projectwholeundeletetable.ascx), on rows as the grid binds them.</summary>
    public class PortalGridRowTests
    {
        private class EmailList : Controls_emaillist
        {
            public void Bound(GridViewRow row) { emailGridView_RowDataBound(this, new GridViewRowEventArgs(row)); }
        }

        private class DeletedProjects : Controls_projectwholeundeletetable
        {
            public void Bound(GridViewRow row) { documentGrid_RowDataBound(this, new GridViewRowEventArgs(row)); }
        }

        private static GridViewRow Row(params string[] cells)
        {
            var row = new GridViewRow(0, 0, DataControlRowType.DataRow, DataControlRowState.Normal) { DataItem = new object() };
            foreach (var text in cells)
                row.Cells.Add(new TableCell { Text = text });
            return row;
        }

        [Fact]
        public void An_email_row_carries_the_emails_id_for_the_click_that_opens_its_details()
        {
            var sent = new DateTime(2026, 3, 1, 10, 0, 0).ToString();
            var row = Row("", "42", "ann@example.com", "Welcome", "", sent, sent, "Sent", "1");
            new EmailList().Bound(row);
            Assert.Equal("42", row.Attributes["emid"]);
        }

        [Fact]
        public void A_deleted_project_without_a_deletion_time_is_shown_with_a_positive_portal_time_offset()
        {
            var projects = new DeletedProjects();
            typeof(Controls_projectwholeundeletetable).GetField("m_iLocalTimeOffset", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(projects, 2);
            var row = Row("Plan", "abc-def-ghi", "ann@example.com", "", new DateTime(2026, 3, 1, 10, 0, 0).ToString(), DateTime.MaxValue.ToString());
            projects.Bound(row);
            Assert.Equal(new DateTime(2026, 3, 1, 12, 0, 0).ToString(), row.Cells[4].Text);
        }
    }
}
