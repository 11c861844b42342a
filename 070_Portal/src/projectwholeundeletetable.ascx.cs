/*
 * Shows deleted projects, each joined to its owner's email, in a paged and sortable grid, and lets
 * an administrator restore one row at a time. Page_Load reads the portal settings for the
 * local-time label, the hour offset and the page size. On the first request it builds the columns,
 * binds the data and fills the pager header. BindToGrid works out the row range, GetData builds
 * the query, AddSearchOrderCriteria adds filters and ordering, and
 * GridViewUtilities.GetPageGeneric takes the page. The page index, search inputs and sort state
 * ("dlv_f", "dlv_dir") live in Session between requests.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Collections.Generic;

public partial class Controls_projectwholeundeletetable : UserControl
{
    #region Container classes

    /// <summary>
    /// Flat row shape produced by the query; its property names match the DataField names in
    /// CustomizeGrid and the sort keys in AddSearchOrderCriteria.
    /// </summary>
    public sealed class ProjListItem
    {
        public string Name { get; set; }
        public string PublicID { get; set; }
        public string Owner { get; set; }
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// Holds DateTime.MaxValue when the project has no deletion date; RowDataBound detects that
        /// value and shows it without shifting.
        /// </summary>
        public DateTime DateDeleted { get; set; }
    }

    #endregion

    #region Declarations

    /// <summary>
    /// Default that Page_Load replaces with the portal setting; it drives both the row range in
    /// BindToGrid and which pager buttons are shown.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Registered in OnPreRender. itemclicked ignores clicks on INPUT elements, such as the
    /// undelete button. It climbs at most two parent levels to reach the TR, reads its 'did'
    /// attribute (-1 when absent) and navigates to the details page.
    /// </summary>
    readonly string _Script = "<script type='text/javascript'>\r\n            function itemclicked(param, event)\r\n            {\r\n                event = event || window.event;\r\n                var target = event.srcElement || event.target;\r\n                if (target.tagName == 'INPUT')\r\n                    return;\r\n\r\n                var tr = target;\r\n                if (tr.tagName != 'TR')\r\n                    tr = target.parentNode;\r\n\r\n                if (tr.tagName != 'TR')\r\n                    tr = target.parentNode.parentNode;\r\n\r\n                var did = tr.getAttribute('did');\r\n                if (did == null) did = -1;\r\n                var url = 'DocumentDetails.aspx?did=' + did;\r\n                document.location.href = url;\r\n                window.parent.bbSetFrameSize('TabbedPanel');\r\n            }\r\n         </script>";
    /// <summary>
    /// Suffix appended to both date column titles; CustomizeGrid and UpdateSortedHeader must build
    /// identical titles from it.
    /// </summary>
    private string m_sLocalTime = string.Empty;
    /// <summary>
    /// Hours added to stored dates for display and subtracted from user-entered search dates, so
    /// both directions use the same shift.
    /// </summary>
    private int m_iLocalTimeOffset;

    #endregion

    #region Page Events

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;

        // Event subscriptions are not kept between requests, so the header's Notify handler is
        // attached again on every load, postbacks included.
        projectwholeundeletetableheader.Notify += ExecuteCommand;

        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        // 0 = no search, 1 = search active
        Boolean IsSearch = false;
        // A missing key counts as "not searching"; only the value 1 turns the search panel on.
        if (Session["projectwholeundeletetableSearch"] != null && (int)Session["projectwholeundeletetableSearch"] == 1)
            IsSearch = true;

        projectwholeundeletetablesearch.Visible = IsSearch;
        if (IsSearch)
            projectwholeundeletetableheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        else
            projectwholeundeletetableheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";

        // Columns and data are set up only on the first request; on postbacks the sort handlers
        // rebind when needed.
        if (!Page.IsPostBack)
        {
            CustomizeGrid();
            int from, to, itemCount;
            BindToGrid(out from, out to, out itemCount);
            UpdateHeader(from, to, itemCount);
        }

        // Checked after any binding above, so an empty result hides the grid and shows
        // panelNoDocuments instead.
        if (documentGrid.Rows.Count == 0)
        {
            documentGrid.Visible = false;
            panelNoDocuments.Visible = true;
        }
        else
        {
            documentGrid.Visible = true;
            panelNoDocuments.Visible = false;
        }
    }


    #endregion

    #region Grid Utilities

    /// <summary>
    /// BindToGrid returns from == -1 only when the page size is zero or negative, so paging makes
    /// no sense.
    /// </summary>
    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // -1 is a signal to turn off paging
        if (from == -1)
        {
            projectwholeundeletetableheader.ShowPaging(false);
        }
        else
        {
            UpdateMeetingListHeader(projectwholeundeletetableheader, from, to, itemCount);
        }
    }

    private void UpdateMeetingListHeader(Controls_projectwholeundeletetableheader projectWholeUnDeleteTableHeader, int from, int to, int itemCount)
    {
        // from and to are zero-based indices, so from=25, to=49 displays "26 - 50".
        projectWholeUnDeleteTableHeader.PageSelection.Text = string.Concat(from + 1, " - ", to + 1);
        projectWholeUnDeleteTableHeader.PageSelectionItemCount.Text = itemCount.ToString();

        // With 25 per page: from=0 hides First and Prev. from=25 gives 26 < 50, which hides First
        // only, since Prev already reaches page one. from=50 gives 51 ≥ 50, so both stay visible.
        if (from == 0)
        {
            projectWholeUnDeleteTableHeader.ButtonFirst.Visible = false;
            projectWholeUnDeleteTableHeader.ButtonPrev.Visible = false;
        }
        else if (from + 1 < 2 * m_ItemsPerPage)
        {
            projectWholeUnDeleteTableHeader.ButtonFirst.Visible = false;
        }

        // With 60 items and 25 per page: to=59 hides Last and Next. to=49 gives 60-25=35 < 50,
        // which hides Last because Next already reaches the final page. to=24 gives 35 < 25, which
        // is false, so both show.
        if (to + 1 >= itemCount)
        {
            projectWholeUnDeleteTableHeader.ButtonLast.Visible = false;
            projectWholeUnDeleteTableHeader.ButtonNext.Visible = false;
        }
        else if (itemCount - m_ItemsPerPage < to + 1)
        {
            projectWholeUnDeleteTableHeader.ButtonLast.Visible = false;
        }
    }

    protected void CustomizeGrid()
    {
        // These five columns are appended after column 0, which holds the cmdUnDeleteProject
        // button, so they land at indices 1–5. RowDataBound (cells 4 and 5), the click handler
        // (cell 2) and UpdateSortedHeader all depend on that order.
        var col = new BoundField();
        col = GridViewUtilities.MakeColumn("Name", "Name", "Name", 270, HorizontalAlign.Left, 270, HorizontalAlign.Left);
        documentGrid.Columns.Add(col);

        col = GridViewUtilities.MakeColumn("Public ID", "PublicID", "PublicID", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        documentGrid.Columns.Add(col);

        col = GridViewUtilities.MakeColumn("Owner Email", "Owner", "Owner", 300, HorizontalAlign.Left, 300, HorizontalAlign.Left);
        documentGrid.Columns.Add(col);

        col = GridViewUtilities.MakeColumn("Date Created " + m_sLocalTime, "DateCreated", "DateCreated", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        documentGrid.Columns.Add(col);

        col = GridViewUtilities.MakeColumn("Date Deleted " + m_sLocalTime, "DateDeleted", "DateDeleted", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        documentGrid.Columns.Add(col);

        UpdateSortedHeader();
    }

    protected void UpdateSortedHeader()
    {
        // Without a stored direction no column is marked, and headers keep the titles
        // CustomizeGrid gave them.
        var dlv_dir = (string)Session["dlv_dir"];
        var dlv_f = (string)Session["dlv_f"];
        if (string.IsNullOrEmpty(dlv_dir))
        {
            return;
        }

        const string upArrow = "▲";
        const string downArrow = "▼";
        string arrow = upArrow;
        if (dlv_dir == "desc")
        {
            arrow = downArrow;
        }

        // match the columns
        var colTitles = new[] { "", "Name", "Public ID", "Owner Email", "Date Created " + m_sLocalTime, "Date Deleted " + m_sLocalTime };
        // Parallel to the grid's column indices; entry 0 blanks the button column's header. Each
        // pass rewrites every title first, so an old arrow is dropped before a new one is added.
        // For example, dlv_f="Owner" and "asc" make column 3 read "Owner Email ▲".
        var colFields = new[] { "", "Name", "PublicID", "Owner", "DateCreated", "DateDeleted" };

        // update grid column headers
        int colCount = colTitles.Length;
        for (int c = 0; c < colCount; c++)
        {
            // update header column
            documentGrid.Columns[c].HeaderText = colTitles[c];
            if (dlv_f == colFields[c])
            {
                var col = documentGrid.Columns[c];
                col.HeaderText += " " + arrow;
            }
        }
    }

    /// <summary>
    /// Binds the current page of deleted projects to the grid.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="itemCount"></param>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        // Data information for pagination.
        var page = -1;
        // A missing index stays -1. It is reset to 0 when the page size is positive, so -1
        // survives only when paging is off.
        if (Session["projectWholeUnDeleteTablePage"] != null)
        {
            page = (int)Session["projectWholeUnDeleteTablePage"];
        }
        if (page == -1 && m_ItemsPerPage > 0)
        {
            // must have change items per page 
            // and reset to first page
            page = 0;
            Session["projectWholeUnDeleteTablePage"] = page;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;
        if (page == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            // Page 2 with 25 per page gives from=50, to=74. GetPageGeneric receives both by ref
            // and may change them before they reach UpdateHeader.
            from = m_ItemsPerPage * page;
            to = from + m_ItemsPerPage - 1;
        }

        // Bind the data/pagination information to the grid.
        // Note that this method filters projects by Status == 4, or deleted.
        documentGrid.DataSource = GetData(ref from, ref to, out itemCount);
        // Binding raises documentGrid_RowDataBound once per row, which rewrites the date cells.
        documentGrid.DataBind();
    }

    /// <summary>
    /// This method call will flatten the joined data between projects and owners, 
    /// create a queryable of all deleted projects, add to that queryable all search 
    /// and sorting criteria, then finally pass the queryable to a pagination object. 
    /// The pagination object will call to our database using LINQ.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="itemCount"></param>
    /// <returns></returns>
    protected IEnumerable<ProjListItem> GetData(ref int from, ref int to, out int itemCount)
    {
        // The whole query, including paging, runs inside this context's lifetime.
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            // join to users on project owner to arrive at e-mail for user
            IQueryable<ProjListItem> prjQuery = 
                from project in context.Projects
                join owner in context.Users on project.UserID equals owner.UserID
                where project.Status == (int)ProjectStatus.Deleted
            select new ProjListItem
            {
                // The inner join leaves out any project whose UserID has no matching user row. A
                // null Deleted becomes MaxValue so the property can stay non-nullable.
                Name = project.Name,
                PublicID = project.PublicID,
                Owner = owner.Email,
                DateCreated = project.Created,
                DateDeleted = project.Deleted ?? DateTime.MaxValue
            };

            // Filters and ordering are added before paging, so each page is cut from the filtered,
            // sorted set.
            prjQuery = AddSearchOrderCriteria(prjQuery);

            // The session key names are passed in so the helper can keep the page count and page
            // index under the keys BindToGrid and documentGrid_Sorted read.
            var projects = GridViewUtilities.GetPageGeneric(
                                            ref from, ref to, m_ItemsPerPage,
                                            out itemCount, prjQuery, 
                                            "projectWholeUnDeleteTablePageCount", 
                                            "projectWholeUnDeleteTablePage", Session);
            return projects;
        }
    }

    /// <summary>
    /// This method will add searching and sorting criteria to the
    /// queryable that was created from joining projects and user tables.
    /// </summary>
    /// <param name="docQuery"></param>
    /// <returns></returns>
    protected IQueryable<ProjListItem> AddSearchOrderCriteria(IQueryable<ProjListItem> docQuery)
    {
        // Check the page for specific search fields.
        int searchID = 0;
        // A missing or zero search ID skips every filter; ordering below is applied either way.
        if (Session["projectWholeUnDeleteTableSearch"] != null)
        {
            searchID = (int) Session["projectWholeUnDeleteTableSearch"];
        }
        if (searchID != 0)
        {
            #region Project Search Fields

            var nameContains = Session["projectWholeDeleteTableSearchNameContains"] as string;
            var ownerEmailContains = Session["projectWholeDeleteTableSearchOwnerEmailContains"] as string;

            #endregion

            #region Date Search Fields

            // Dates are entered in local time and moved back to stored time by subtracting the
            // offset; with an offset of 2, 10:00 entered becomes 08:00.
            var dateStrCreatedFrom = Session["projectWholeUnDeleteTableSearchCreatedDateFrom"] as string;
            if (!string.IsNullOrEmpty(dateStrCreatedFrom))
            {
                // If parsing fails, the lower bound stays at the current UTC time.
                DateTime dateCreatedFrom = DateTime.UtcNow;
                try
                {
                    dateCreatedFrom = Convert.ToDateTime(dateStrCreatedFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                }
                docQuery = docQuery.Where(dl => dl.DateCreated >= dateCreatedFrom);
            }

            var dateStrCreatedTo = Session["projectWholeUnDeleteTableSearchCreatedDateTo"] as string;
            if (!string.IsNullOrEmpty(dateStrCreatedTo))
            {
                DateTime dateCreatedTo = DateTime.UtcNow;
                try
                {
                    // The bound is one second past the converted value. If parsing fails, it falls
                    // back to 1 Jan 1900.
                    dateCreatedTo = Convert.ToDateTime(dateStrCreatedTo).AddHours(-m_iLocalTimeOffset).AddSeconds(1);
                }
                catch
                {
                    dateCreatedTo = new DateTime(1900, 1, 1);
                }
                docQuery = docQuery.Where(dl => dl.DateCreated <= dateCreatedTo);
            }

            // These have been repurposed to search date deleted.
            var dateStrModifiedFrom = Session["projectWholeUnDeleteTableSearchDeletedDateFrom"] as string;
            // Rows with no real deletion date carry MaxValue, so they pass any From bound on
            // DateDeleted and fail any To bound.
            if (!string.IsNullOrEmpty(dateStrModifiedFrom))
            {
                DateTime dateModifiedFrom = DateTime.UtcNow;
                try
                {
                    dateModifiedFrom = Convert.ToDateTime(dateStrModifiedFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                }
                docQuery = docQuery.Where(dl => dl.DateDeleted >= dateModifiedFrom);
            }

            var dateStrModifiedTo = Session["projectWholeUnDeleteTableSearchDeletedDateTo"] as string;
            if (!string.IsNullOrEmpty(dateStrModifiedTo))
            {
                DateTime dateModifiedTo = DateTime.UtcNow;
                try
                {
                    dateModifiedTo = Convert.ToDateTime(dateStrModifiedTo).AddHours(-m_iLocalTimeOffset).AddSeconds(1);
                }
                catch
                {
                    dateModifiedTo = new DateTime(1900, 1, 1);
                }
                docQuery = docQuery.Where(dl => dl.DateDeleted <= dateModifiedTo);
            }

            #endregion

            // Name and owner filters are substring matches added to the same query, so all given
            // criteria must hold together.
            if (!string.IsNullOrEmpty(nameContains))
            {
                docQuery = docQuery.Where(dl => dl.Name.Contains(nameContains));
            }            
            if (!string.IsNullOrEmpty(ownerEmailContains))
            {
                docQuery = docQuery.Where(dl => dl.Owner.Contains(ownerEmailContains));
            }

            var publicIDNOSPACESCONTAINED = Session["projectWholeDeleteTableSearchPublicID"] as string;
            if (!string.IsNullOrEmpty(publicIDNOSPACESCONTAINED))
            {
                // Dashes are stripped and the first nine characters are regrouped as 3-3-3, so
                // "123456789" and "123-456-789" both match "123-456-789" exactly. Characters past
                // the ninth are ignored.
                string publicID = string.Join("", publicIDNOSPACESCONTAINED.Split('-'));

                if (publicID.Length >= 9)
                {
                    var reconstructedPublicID = publicID.Substring(0, 3) + "-" + publicID.Substring(3, 3) + "-" + publicID.Substring(6, 3);
                    docQuery = docQuery.Where(dl => dl.PublicID == reconstructedPublicID);
                }
                else
                {
                    // we do not search for anything that is not a valid public ID
                    // to give the user feedback we return an empty result
                    docQuery = docQuery.Where(dl => false);
                }
            }

        }

        // Add the specific data order clause to the data.
        var order = (string)Session["dlv_f"];
        var dir = (string)Session["dlv_dir"];
        // With no stored sort, rows come newest-deleted first. An unknown field name falls to the
        // default branch, which also sorts by DateDeleted.
        if (string.IsNullOrEmpty(order))
        {
            order = "DateDeleted";
        }
        if (string.IsNullOrEmpty(dir))
        {
            dir = "desc";
        }
        switch (order)
        {
            case "Name":
                if (dir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.Name);
                else
                    docQuery = docQuery.OrderBy(dl => dl.Name);
                break;
            case "PublicID":
                if (dir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.PublicID);
                else
                    docQuery = docQuery.OrderBy(dl => dl.PublicID);
                break;
            case "Owner":
                if (dir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.Owner);
                else
                    docQuery = docQuery.OrderBy(dl => dl.Owner);
                break;
            case "DateCreated":
                if (dir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.DateCreated);
                else
                    docQuery = docQuery.OrderBy(dl => dl.DateCreated);
                break;
            case "DateDeleted":
                if (dir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.DateDeleted);
                else
                    docQuery = docQuery.OrderBy(dl => dl.DateDeleted);
                break;
            default:
                if (dir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.DateDeleted);
                else
                    docQuery = docQuery.OrderBy(dl => dl.DateDeleted);
                break;
        }

        return docQuery;
    }
    #endregion

    #region ClientScript

    protected override void OnPreRender(EventArgs e)
    {
        // The block is registered under a fixed key on the Page type, so it is emitted once per
        // page however many instances render.
        Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "selectItem.js", _Script);
    }

    #endregion

    #region GridView Events

    //
    // Date gridview cell formatting
    //
    protected void documentGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows have no DataItem, so only data rows are rewritten. The cell text
        // is parsed back into a date and shifted by the local offset.
        if (e.Row.DataItem != null)
        {
            // format date created
            e.Row.Cells[4].Text = Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString();

            // format date deleted
            var dateDeleted = Convert.ToDateTime(e.Row.Cells[5].Text);
            // Dates are compared rather than the full values because the rendered text loses
            // fractional seconds. MaxValue is left unshifted, since adding positive hours to it
            // would throw.
            e.Row.Cells[5].Text = (dateDeleted.Date == DateTime.MaxValue.Date ? dateDeleted : dateDeleted.AddHours(m_iLocalTimeOffset)).ToString();
        }
    }

    /// <summary>
    /// Runs after documentGrid_Sorting has stored the new field and direction, so the rebind below
    /// picks them up. The page reset here repeats BindToGrid's own check.
    /// </summary>
    protected void documentGrid_Sorted(object sender, EventArgs e)
    {
        int page = -1;
        if (Session["projectWholeUnDeleteTablePage"] != null)
        {
            page = (int)Session["projectWholeUnDeleteTablePage"];
        }
        if (page == -1 && m_ItemsPerPage > 0)
        {
            // must have change items per page 
            // and reset to first page
            page = 0;
            Session["projectWholeUnDeleteTablePage"] = page;
        }

        int from, to, itemCount;
        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }

    /// <summary>
    /// The first sort takes its direction from the GridView's SortDirection. After that the stored
    /// direction simply flips, even when a different column is clicked.
    /// </summary>
    protected void documentGrid_Sorting(object sender, GridViewSortEventArgs e)
    {
        var gridView = (GridView)sender;
        // Get sort direction from session
        var dir = (string)Session["dlv_dir"];

        // first column sort set descending
        if (string.IsNullOrEmpty(dir))
        {

            // flip sorting direction
            if (gridView.SortDirection == SortDirection.Ascending)
            {
                Session["dlv_dir"] = "desc";
            }
            else
            {
                Session["dlv_dir"] = "asc";
            }
        }
        // toggle sort
        else
        {
            if (dir == "desc")
            {
                dir = "asc";
            }
            else
            {
                dir = "desc";
            }

            // save new direction
            Session["dlv_dir"] = dir;
        }

        // save sort field
        Session["dlv_f"] = e.SortExpression;

        UpdateSortedHeader();
    }

    #endregion

    #region Execute Command

    /// <summary>
    /// Undelete cmd for individual project row.
    /// </summary>
    protected void cmdUnDeleteProject_Click(object sender, EventArgs e)
    {
        // The clicked button's text becomes a marker. The rows are then scanned for the button
        // carrying it, which finds the clicked row without a command argument.
        string undeleteBtnText = "Undeleting";

        ((Button)sender).Text = undeleteBtnText;

        foreach (GridViewRow row in documentGrid.Rows)
        {
            var docButton = (Button)row.Cells[0].FindControl("cmdUnDeleteProject");
            if (docButton != null && docButton.Text != null && docButton.Text == undeleteBtnText)
            {
                // get project id
                string projID = "";
                try { projID = row.Cells[2].Text; }
                catch { }
                // Cell 2 is the PublicID column; a row with empty text there is skipped.
                if (projID == "") continue; // no project id in this row, keep looking

                string output = UnDelete(projID);

                // update button
                var docBtnOutput = (Label)row.Cells[0].FindControl("UnDeleteProjectOutput");
                ((Button)sender).Text = "Undeleted";
                ((Button)sender).Visible = false;
                // Only the first matching row is handled. Its button is hidden and the result text
                // from UnDelete is shown in its place.
                docBtnOutput.Text = output;
                docBtnOutput.Visible = true;
                break;
            }
        }
    }

    /// <summary>
    /// Returns "&amp;nbsp;Undeleted" on success. Any exception, including the permission check,
    /// comes back as "Error: " plus its message instead of propagating.
    /// </summary>
    private string UnDelete(string projID)
    {
        var output = "Error";
        try
        {
            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                // get logged in user to allow undeleting of projects
                User user = GetUser(context);

                // SECURITY: this page enforces admin role ONLY
                if (!UserSecurity.IsInRole("Administrator"))
                {
                    // The role check runs after GetUser has resolved the acting user, so the
                    // admin-only rule holds for impersonated users too.
                    throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                }

                // undelete
                var dpd = new DeferredProjectDelete();
                dpd.UnDeleteProject(context, user.UserID, projID);
            }

            output = "&nbsp;Undeleted";
        }
	    catch (Exception ex)
	    {
            output = "Error: " + ex.Message;
	    }
        return output;
    }

    private User GetUser(StudioDbContext context)
    {
        // With no user in session, the request is sent to the timeout page and ended.
        var user = (User)Session["User"];
        if (user == null)
        {
            Response.Redirect("Admin/Timeout.aspx", true);
        }

        var uid = Request.Params["uid"];
        // A uid parameter that differs from the session user switches to that user, but only for
        // administrators. Otherwise the session user is kept.
        if (!string.IsNullOrEmpty(uid) && uid != user.UserID.ToString())
        {
            // if uid doesn't match, then an project admin is impersonating
            // a user. if this is the case, the logged in user must be an
            // admin, otherwise throw an exception
            if (UserSecurity.IsInRole("Administrator"))
            {
                // get impersonated user
                var newUid = -1;
                // A uid that fails to parse becomes -1, so the lookup is done with an ID of -1 and
                // FirstOrDefault returns null when no user has that ID.
                try { newUid = Convert.ToInt32(uid); } catch { }
                user = context.Users.FirstOrDefault(u => u.UserID == newUid);
            }
        }
        else user = (User)Session["User"];

        return user;
    }

    private void ExecuteCommand(object sender, CommandEventArgs e)
    {
    }

    #endregion
}
