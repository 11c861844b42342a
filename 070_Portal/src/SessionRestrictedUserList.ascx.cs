/*
 * Shows a paged, sortable, searchable grid of restricted users joined to their sessions, and keeps
 * all list state in ASP.NET session keys rather than in the page. The header and search controls
 * write the current page, search mode, filter text and sort choice into session, then redirect
 * back to the list, so each action arrives as a fresh non-postback load that builds the columns
 * and binds again. On that load the query joins sessions to restricted users, AddSearchCriteria
 * narrows and orders it, and the paging helper cuts it to one page before the grid binds. Row
 * binding turns raw values into display text, and UpdateHeader sets the range labels and paging
 * button visibility from the bound range.
 */
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.UI.WebControls;
using LA = Mirilix.Studio.Data.EntityModel;
// IMPORTANT: For some reason, studio has dependencies on two different objects called Data
//            This tells the program to use our studio data over another undesirable one we don't need to concern ourselves with

public partial class Controls_sessionrestricteduserlist : System.Web.UI.UserControl
{
    /// <summary>
    /// Page size, replaced by the portal setting on every load; zero or less with no stored page
    /// turns paging off in BindToGrid.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Character limit for the e-mail cell before it is cut and given an ellipsis.
    /// </summary>
    private int m_iMaxLengthColumnData = 30;
    /// <summary>
    /// Suffix added to the Created header text, both when the column is made and when sort arrows
    /// are redrawn.
    /// </summary>
    private string m_sLocalTime = string.Empty;
    /// <summary>
    /// Hour offset between UTC and local display time: added to Created values when rows bind, and
    /// subtracted from search dates before they filter the data.
    /// </summary>
    private int m_iLocalTimeOffset = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        m_iMaxLengthColumnData = GlobalSettings.PortalSettings.MaxLengthColumnData;
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        // determine whether to show search
        bool bShowSearch = false;
        // Only a stored 1 shows the search panel; the header's search button toggles this key
        // between 0 and 1. The value must be a boxed int or the cast throws.
        if ((Session["ruserListSearch"] != null) && ((int)Session["ruserListSearch"] == 1))
        {
            bShowSearch = true;
        }

        // show/hide search
        sessionrestricteduserlistsearch.Visible = bShowSearch;

        // change search icon based on showing/hiding search
        if (bShowSearch)
        {
            sessionrestricteduserlistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        }
        else
        {
            sessionrestricteduserlistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";
        }

        // The header's paging, refresh and search buttons and the search form all redirect here,
        // so those actions arrive as non-postback loads and rebuild the grid from session state.
        if (this.Page.IsPostBack == false)
        {
            CustomizeGrid();

            int from = 0;
            int to = 0;
            int itemCount = 0;
            BindToGrid(out from, out to, out itemCount);

            UpdateHeader(from, to, itemCount);
        }

        // Runs on every load after any binding above, and swaps the grid for the empty-list panel
        // when no rows are bound.
        if (restrictedUserGridView.Rows.Count == 0)
        {
            restrictedUserGridView.Visible = false;
            panelNoUsers.Visible = true;
        }
        else
        {
            restrictedUserGridView.Visible = true;
            panelNoUsers.Visible = false;
        }
    }

    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // BindToGrid gives -1 for from when paging is off, so the range labels and paging buttons
        // are hidden.
        if (from == -1)
        {
            sessionrestricteduserlistheader.ShowPaging(false);
        }
        else
        {
            UpdateMeetingListHeader(sessionrestricteduserlistheader, from, to, itemCount);
        }
    }

    private void UpdateMeetingListHeader(Controls_sessionrestricteduserlistheader userListHeader, int from, int to, int itemCount)
    {
        // Shows the zero-based indexes as 1-based; with 25 per page, the second page's from 25 and
        // to 49 read as 26 - 49.
        userListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        userListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        // On the first page First and Prev are both hidden; on the second page (from+1 below twice
        // the page size, e.g. 26 < 50) only First is hidden, since Prev already reaches page one.
        if (from == 0)
        {
            userListHeader.ButtonFirst.Visible = false;
            userListHeader.ButtonPrev.Visible = false;
        }
        else if ((from + 1) < (2 * m_ItemsPerPage))
        {
            userListHeader.ButtonFirst.Visible = false;
        }

        // Mirror check at the end: when the range reaches the last item, Next and Last are hidden,
        // and when less than a full page lies beyond it, only Last is hidden. With 60 items at 25
        // per page, page one ends at 25 (35 is not below 25, so both show), while page two ends at
        // 50 (35 < 50, so Last is hidden).
        if ((to + 1) >= itemCount)
        {
            userListHeader.ButtonLast.Visible = false;
            userListHeader.ButtonNext.Visible = false;
        }
        else if ((itemCount - m_ItemsPerPage) < (to + 1))
        {
            userListHeader.ButtonLast.Visible = false;
        }
    }

    /// <summary>
    /// Uses the GridViewUtilties to create a grid view for our Restricted User list
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField column = new BoundField();

        // Column order is a contract: UpdateSortedHeader indexes Columns by position against its
        // parallel title and field arrays, and the row binder reads cells 1, 2 and 3 as e-mail,
        // created time and status.
        column = GridViewUtilities.MakeColumn("Session", "PublicID", "PublicID", 125,
            HorizontalAlign.Left, 125, HorizontalAlign.Left);
        restrictedUserGridView.Columns.Add(column);

        column = GridViewUtilities.MakeColumn("E-mail", "Email", "Email", 175,
            HorizontalAlign.Left, 175, HorizontalAlign.Left);
        restrictedUserGridView.Columns.Add(column);

        // This title must be built the same way as in UpdateSortedHeader, which rewrites every
        // header whole.
        column = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175,
            HorizontalAlign.Left, 175, HorizontalAlign.Left);
        restrictedUserGridView.Columns.Add(column);

        column = GridViewUtilities.MakeColumn("Status", "Status", "Status", 175,
            HorizontalAlign.Left, 175, HorizontalAlign.Left);
        restrictedUserGridView.Columns.Add(column);

        column = GridViewUtilities.MakeColumn("Message", "Message", "Message", 175,
            HorizontalAlign.Left, 175, HorizontalAlign.Left);
        restrictedUserGridView.Columns.Add(column);

        UpdateSortedHeader();
    }

    protected void UpdateSortedHeader()
    {
        //Adds the arrows to the header after the page is loaded
        string sortDir = (string)(Session["rulv_dir"]);
        string sortField = (string)(Session["rulv_f"]);

        // No stored direction means no sort click has happened yet, so the headers keep the plain
        // titles given in CustomizeGrid.
        if (string.IsNullOrEmpty(sortDir))
        {
            return; //don't have any session so we've been initialized
        }

        // Any stored direction other than desc shows the up arrow, matching AddSearchCriteria,
        // which sorts ascending for any value but desc.
        string arrow = "▲";
        if (sortDir == "desc")
        {
            arrow = "▼";
        }

        // Each header is reset to its plain title first, so an arrow from an earlier sort field is
        // removed before the current field gets one; both arrays must stay in column order.
        string[] headerTitle = new string[] { "Session", "E-mail", "Created " + m_sLocalTime, "Status", "Message" };
        string[] headerField = new string[] { "PublicID", "Email", "Created", "Status", "Message" };

        for (int x = 0; x < headerTitle.Length; x++)
        {
            restrictedUserGridView.Columns[x].HeaderText = headerTitle[x];
            if (sortField == headerField[x])
            {
                restrictedUserGridView.Columns[x].HeaderText += " " + arrow;
            }
        }
    }

    /// <summary>
    /// Fills the grid view with the Session Restricted User information
    /// </summary>
    /// <param name="from">Specifies from which item index to begin populating the grid. It will be updated to reflect
    /// the true starting index on the last page. Set to -1 to disable paging.</param>
    /// <param name="to">The "to" index in the list to be used to populate the grid. The items between 'from' and 'to' will be shown.
    /// Set to -1 to disable paging.</param>
    /// <param name="itemCount">Total number of items that could be shown if no paging was enabled.</param>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        int iReinit = -1;
        // The stored value is the zero-based page index that the header's paging buttons write; it
        // must be a boxed int.
        if (Session["ruserListPage"] != null)
        {
            iReinit = (int)(Session["ruserListPage"]);
        }
        // A missing page with paging enabled starts at page 0 and is saved, so the header buttons
        // have a page to move from.
        if ((iReinit == -1) && (m_ItemsPerPage > 0))
        {
            iReinit = 0; // need to initialize the page
            Session["ruserListPage"] = iReinit;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;

        // Only a missing page with a page size of zero or less reaches here, giving -1 for both
        // ends so the header hides paging.
        if (iReinit == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            // Page index to item range: page 2 at 25 per page gives from 50 and to 74.
            from = m_ItemsPerPage * iReinit; // Start item
            to = from + m_ItemsPerPage - 1; // End item
        }

        // from and to go into GetData by reference, so whatever range it settles on is what the
        // caller gets back for UpdateHeader.
        restrictedUserGridView.DataSource = GetData(ref from, ref to, out itemCount);
        restrictedUserGridView.DataBind();
    }

    /// <summary>
    /// Flat row for binding: property names match the column data fields, the sort field strings
    /// and the stored sort key values, so renaming one breaks binding or sorting.
    /// </summary>
    public sealed class SessionRestrictedUserItem
    {
        public string PublicID { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Compared against search dates shifted by minus the local offset, and shifted by plus the
        /// offset for display, so it is treated as UTC.
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// Shown as Pending, Allowed or Denied for 0, 1 and 2 by the row binder; any other value
        /// keeps its numeric text.
        /// </summary>
        public int Status { get; set; }
        public string Message { get; set; }
    }

    protected List<SessionRestrictedUserItem> GetData(ref int from, ref int to, out int itemCount)
    {
        // The context is disposed when this block ends, so the page must become a list before
        // returning, which GetPageGeneric's List result provides.
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            var sessions = context.Sessions;
            var restrictedUsers = context.SessionRestrictedUsers;

            // Inner join on session ID, so restricted users without a matching session are left
            // out. Nothing runs against the database yet; filters and ordering are added to this
            // query first.
            IQueryable<SessionRestrictedUserItem> sessionRestrictedUserQuery = sessions.Join(restrictedUsers, session => session.SessionID, restrictedUser => restrictedUser.Session.SessionID,
                (session, restrictedUser) => new SessionRestrictedUserItem()
                {
                    PublicID = session.PublicID,
                    Email = restrictedUser.Email,
                    Created = restrictedUser.Created,
                    Status = restrictedUser.Status,
                    Message = restrictedUser.Message
                });

            // Filtering and ordering come before paging, so each page is a slice of the filtered,
            // sorted set.
            sessionRestrictedUserQuery = AddSearchCriteria(sessionRestrictedUserQuery);

            // now page the resulting query
            List<SessionRestrictedUserItem> currentPageData = GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, sessionRestrictedUserQuery, "ruserListPageCount", "ruserListPage", Session);
            return currentPageData;
        }
    }

    protected IQueryable<SessionRestrictedUserItem> AddSearchCriteria(IQueryable<SessionRestrictedUserItem> sessionRestrictedUserQuery)
    {
        // based on the searchmode variable, setup our query results and sort (only show what we should see)
        int searchmode = 0;
        if (Session["ruserListSearch"] != null)
        {
            searchmode = (int)Session["ruserListSearch"];
        }
        // Any nonzero mode applies the stored filters; mode 0 (search cancelled) ignores them,
        // though they stay in session and refill the search form.
        if (searchmode != 0)
        {
            // we want to find restricted users based on the named filter arguments
            // given filter data, make the appropriate filter calls
            string useremail = (string)(Session["ruserListSearchEmail"] as string);
            // Substring match, so part of an address is enough; the session ID filter below works
            // the same way.
            if (!string.IsNullOrEmpty(useremail))
            {
                // have an User email restriction
                sessionRestrictedUserQuery = sessionRestrictedUserQuery.Where(srui => srui.Email.Contains(useremail));
            }

            string sessionPublicID = (string)(Session["ruserListSearchSession"] as string);
            if (!string.IsNullOrEmpty(sessionPublicID))
            {
                // have a session public id restriction
                sessionRestrictedUserQuery = sessionRestrictedUserQuery.Where(srui => srui.PublicID.Contains(sessionPublicID));
            }

            string datefrom = (string)(Session["ruserListSearchDateFrom"] as string);
            if (!string.IsNullOrEmpty(datefrom))
            {
                // have a date from restriction, need to convert to UTC before setting query
                DateTime dateUTCFrom = DateTime.UtcNow;
                try
                {
                    // Parsed with the current culture; local to UTC subtracts the offset, so 10:00
                    // with an offset of 2 becomes 08:00. If parsing fails, the bound stays at the
                    // current UTC time, so only rows created from now on pass.
                    DateTime dateRawFrom = Convert.ToDateTime(datefrom);
                    dateUTCFrom = dateRawFrom.AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                }
                sessionRestrictedUserQuery = sessionRestrictedUserQuery.Where(srui => srui.Created >= dateUTCFrom);
            }

            string dateto = (string)(Session["ruserListSearchDateTo"] as string);
            if (!string.IsNullOrEmpty(dateto))
            {
                // have a date to restriction, need to convert to UTC before setting query
                DateTime dateUTCTo = DateTime.UtcNow;
                try
                {
                    // A date with no time parses as midnight, so the upper bound is the start of
                    // that day.
                    DateTime dateRawTo = Convert.ToDateTime(dateto);
                    dateUTCTo = dateRawTo.AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                    // An unparseable To date falls back to this early fixed date, so only rows
                    // created before it remain.
                    dateUTCTo = new DateTime(1900, 1, 1);
                }
                sessionRestrictedUserQuery = sessionRestrictedUserQuery.Where(srui => srui.Created <= dateUTCTo);
            }
        }

        // handle sorting
        string sortField = (string)(Session["rulv_f"] as string);
        string sortDir = (string)(Session["rulv_dir"] as string);

        // With no sort chosen yet, the list shows newest first, matching the unmarked headers from
        // UpdateSortedHeader.
        if (string.IsNullOrEmpty(sortField))
        {
            sortField = "Created"; // default to Created
        }
        if (string.IsNullOrEmpty(sortDir))
        {
            sortDir = "desc"; // default to desc
        }

        // Each case sorts descending only for exactly desc and ascending for any other direction;
        // an unknown field falls back to Created.
        switch (sortField)
        {
            case "PublicID":
                {
                    if (sortDir == "desc")
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderByDescending(srui => srui.PublicID);
                    }
                    else
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderBy(srui => srui.PublicID);
                    }
                    break;
                }
            case "Email":
                {
                    if (sortDir == "desc")
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderByDescending(srui => srui.Email);
                    }
                    else
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderBy(srui => srui.Email);
                    }
                    break;
                }
            case "Created":
                {
                    if (sortDir == "desc")
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderByDescending(srui => srui.Created);
                    }
                    else
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderBy(srui => srui.Created);
                    }
                    break;
                }
            case "Status":
                {
                    if (sortDir == "desc")
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderByDescending(srui => srui.Status);
                    }
                    else
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderBy(srui => srui.Status);
                    }
                    break;
                }
            case "Message":
                {
                    if (sortDir == "desc")
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderByDescending(srui => srui.Message);
                    }
                    else
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderBy(srui => srui.Message);
                    }
                    break;
                }
            default:
                {
                    if (sortDir == "desc")
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderByDescending(srui => srui.Created);
                    }
                    else
                    {
                        sessionRestrictedUserQuery = sessionRestrictedUserQuery.OrderBy(srui => srui.Created);
                    }
                    break;
                }
        }

        return sessionRestrictedUserQuery;
    }

    /// <summary>
    /// Called when each row is data bound
    /// </summary>
    protected void restrictedUserGridView_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows carry no data item, so only data rows are rewritten.
        if (e.Row.DataItem != null)
        {
            // truncate long strings
            if (e.Row.Cells[1].Text.Length > m_iMaxLengthColumnData)
            {
                // Cuts the e-mail cell to the limit and adds an ellipsis: a 40 character address
                // with a limit of 30 shows 30 characters then ...
                e.Row.Cells[1].Text = e.Row.Cells[1].Text.Substring(0, m_iMaxLengthColumnData) + "...";
            }

            // transform the status into a text value
            switch (e.Row.Cells[3].Text)
            {
                case "0":
                    e.Row.Cells[3].Text = "Pending";
                    break;
                case "1":
                    e.Row.Cells[3].Text = "Allowed";
                    break;
                case "2":
                    e.Row.Cells[3].Text = "Denied";
                    break;
            }

            // update the created time to be local
            e.Row.Cells[2].Text = Convert.ToDateTime(e.Row.Cells[2].Text).AddHours(m_iLocalTimeOffset).ToString();
        }
    }

    protected void restrictedUserGridView_Sorted(Object sender, EventArgs e)
    {
        // Get the new current page
        int iReinit = -1;
        // Same page setup as in BindToGrid, which repeats it before binding.
        if (Session["ruserListPage"] != null)
        {
            iReinit = (int)(Session["ruserListPage"]);
        }
        if ((iReinit == -1) && (m_ItemsPerPage > 0))
        {
            iReinit = 0; // need to initialize the page
            Session["ruserListPage"] = iReinit;
        }

        int from = 0;
        int to = 0;
        int itemCount = 0;
        // Binds again with the sort field and direction held in session, keeping the current page.
        BindToGrid(out from, out to, out itemCount);

        UpdateHeader(from, to, itemCount);
    }

    protected void restrictedUserGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView _gridView = (GridView)sender;
        //Changes the sort direction when there is a click
        string sortDir = (string)(Session["rulv_dir"]);

        // With no stored direction, the first click goes by the grid's own direction, which is
        // Ascending unless changed, so it normally stores desc.
        if (string.IsNullOrEmpty(sortDir))
        {
            if (_gridView.SortDirection == SortDirection.Ascending)
            {
                Session["rulv_dir"] = "desc";
            }
            else
            {
                Session["rulv_dir"] = "asc";
            }
        }
        else
        {
            // Later clicks flip the stored direction whichever column is clicked, so clicking a
            // new column inverts the previous column's direction.
            if (sortDir == "desc")
            {
                sortDir = "asc";
            }
            else
            {
                sortDir = "desc";
            }
            Session["rulv_dir"] = sortDir;
        }

        // The sort expression becomes the field name that AddSearchCriteria switches on and that
        // UpdateSortedHeader marks with an arrow.
        Session["rulv_f"] = e.SortExpression; //Sets the field used when reorganizing

        UpdateSortedHeader();
    }
}
