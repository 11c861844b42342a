/*
 * Shows a paged, sortable list of users in a GridView, keeping the page number, sort field, sort
 * direction and search filter in session state rather than in the control. On the first load
 * Page_Load builds six columns. BindToGrid then turns the stored page into a row range, GetData
 * and AddSearchCriteria build the filtered, ordered user query, and UpdateHeader sets the paging
 * labels and buttons. When a column is sorted, Sorting stores the new field and direction and
 * Sorted rebinds. RowDataBound reformats each data row and gives it a uid attribute, which the
 * registered script reads to open that user's settings page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities;
using Mirilix.Studio.WebControls;

public partial class Controls_userlist : System.Web.UI.UserControl
{

    #region Member Variables
    /// <summary>
    /// Rows per page; Page_Load replaces this default, and a value of zero or less leaves
    /// BindToGrid with no page to show.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Hours added to stored Created times for display and subtracted from typed search dates, so
    /// both directions use the same offset.
    /// </summary>
    private int m_iLocalTimeOffset;
    /// <summary>
    /// Character limit for the E-mail and Default Name cells; longer text is cut to this length and
    /// followed by three dots.
    /// </summary>
    private int m_iMaxLengthColumnData = 30;
    /// <summary>
    /// Suffix added to the Created column header, both when the columns are built and when the sort
    /// arrows are redrawn.
    /// </summary>
    private string m_sLocalTime = String.Empty;
    #endregion

    #region UI Methods
    protected void Page_Load(object sender, EventArgs e)
    {

        // Settings are read on every request before anything else, because CustomizeGrid,
        // RowDataBound and the search filters all use these fields.
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        m_iMaxLengthColumnData = GlobalSettings.PortalSettings.MaxLengthColumnData;
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        // Hide Search Stuff...
        Boolean searchVisible = false;
        // The search panel shows only when the session flag is exactly 1; a missing flag or 0
        // hides it, and the header's search button toggles the flag.
        if (this.Session["userListSearch"] != null && (int)this.Session["userListSearch"] == 1)
        {
            searchVisible = true;
        }

        userlistsearch.Visible = searchVisible;

        // The same button opens or cancels search, so its icon follows the current flag.
        if (searchVisible)
            userlistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search'/>";
        else
            userlistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search'/>";

        // Columns are added and data is bound only on the first request; on postback the sort
        // handlers do the rebinding.
        if (!this.IsPostBack)
        {
            CustomizeGrid();
            int from;
            int to;
            int itemCount;
            BindToGrid(out from, out to, out itemCount);
            UpdateHeader(from, to, itemCount);
        }

        // This check runs after binding, so an empty result shows the no-users panel instead of an
        // empty grid.
        if (userGrid.Rows.Count == 0)
        {
            userGrid.Visible = false;
            panelNoUsers.Visible = true;
        }
        else
        {
            userGrid.Visible = true;
            panelNoUsers.Visible = false;
        }
    }
    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // from is -1 only when BindToGrid had no page number, which happens when items per page is
        // zero or less; then the whole paging area is hidden.
        if (from == -1)
        {
            // There is nothing to display.
            userlistheader.ShowPaging(false);
            return;
        }

        UpdateMeetingListHeader(userlistheader, from, to, itemCount);
    }
    /// <summary>
    /// Shows the 1-based range and the total, and hides navigation buttons near the ends. With 25
    /// per page and 60 items, page 0 (from 0, to 24) shows 1 - 25 and hides First and Prev. Page 1
    /// (from 25, to 49) hides First because 26 &lt; 50, and hides Last because 60 - 25 = 35 &lt;
    /// 50, leaving Prev and Next.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_userlistheader userListHeader, int from, int to, int itemCount)
    {
        userListHeader.PageSelection.Text = (from + 1).ToString() + " - " + (to + 1).ToString();
        userListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        if (from == 0)
        {
            userListHeader.ButtonFirst.Visible = false;
            userListHeader.ButtonPrev.Visible = false;
        }
        else if ((from + 1) < (2 * m_ItemsPerPage))
        {
            userListHeader.ButtonFirst.Visible = false;
        }

        // Next and Last are hidden once the shown range reaches the total; Last alone is hidden
        // when less than one full page remains after this one.
        if ((to + 1) >= itemCount)
        {
            userListHeader.ButtonLast.Visible = false;
            userListHeader.ButtonNext.Visible = false;
        }
        else if (itemCount - m_ItemsPerPage < (to + 1))
        {
            userListHeader.ButtonLast.Visible = false;
        }
    }
    #endregion

    #region Client-Side Methods
    /// <summary>
    /// Client handler for row clicks. It ignores clicks on INPUT elements; otherwise it climbs at
    /// most two parents to the TR, reads its uid attribute, navigates to that user's settings page
    /// and then calls a function on the parent window.
    /// </summary>
    readonly string _Script = @"<script type='text/javascript'>
            function itemclicked(param, event)
            {
                event = event || window.event;
                var target = event.srcElement || event.target;
                if (target.tagName == 'INPUT')
                    return;

                var tr = target;
                if (tr.tagName != 'TR')
                    tr = target.parentNode;

                if (tr.tagName != 'TR')
                    tr = target.parentNode.parentNode;

                var uid = tr.getAttribute('uid');
                var url = 'UserSettings.aspx?uid=' + uid + '&prev=all';
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected override void OnPreRender(EventArgs e)
    {
        // The block is registered under a fixed type and key, so it is emitted once per page even
        // if several instances of the control register it.
        Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "selectItem.js", _Script);
    }
    #endregion

    #region GridView Events
    protected void userGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows have no DataItem, so only data rows get the click handler and the
        // formatting.
        if (e.Row.DataItem != null)
        {
            e.Row.Attributes.Add("onclick", "itemclicked('', event);");
            e.Row.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");

            // Get the UserId from e-mail...
            var userEmail = e.Row.Cells[0].Text;
            // The user is looked up again by the cell's e-mail text, opening one database context
            // per row; with no match, uid stays -1 in the row attribute. The lookup must come
            // before truncation below, or it would search with the shortened text.
            User user = null;
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
			    user = dbContext.Users.FirstOrDefault(u => u.Email == userEmail);
            int uid = -1;
            if (user != null)
            {
                uid = user.UserID;
            }

            e.Row.Attributes.Add("uid", uid.ToString());

            // ----------------------------------------
            // -- Fix Text Lengths...
            // ----------------------------------------
            // Column: 0 (E-mail)
            //         1 (Default Name)
            if (e.Row.Cells[0].Text.Length > m_iMaxLengthColumnData)
            {
                // With a limit of 30, a 42-character address becomes its first 30 characters plus
                // three dots, 33 in all.
                e.Row.Cells[0].Text = e.Row.Cells[0].Text.Substring(0, m_iMaxLengthColumnData) + "...";
            }

            // Column: 1 (Default Name)
            if (e.Row.Cells[1].Text.Length > m_iMaxLengthColumnData)
            {
                e.Row.Cells[1].Text = e.Row.Cells[1].Text.Substring(0, m_iMaxLengthColumnData) + "...";
            }

            // Column: 2 (ShowEmail)
            e.Row.Cells[2].Text = (e.Row.Cells[2].Text == "1" ? "Yes" : "No");


            // Column: 5 (EmailValidated)
            e.Row.Cells[5].Text = (e.Row.Cells[5].Text == "1" ? "Yes" : "No");

            // ----------------------------------------
            // -- Fix Date
            // ----------------------------------------

            // Column: 3 (Created)
            e.Row.Cells[3].Text = (Convert.ToDateTime(e.Row.Cells[3].Text)).AddHours(m_iLocalTimeOffset).ToString();


        }
    }
    #endregion

    #region Sorting Headers and Style
    /// <summary>
    /// Adds the six bound columns in a fixed order. UpdateSortedHeader and RowDataBound address
    /// them by index, so this order must match the arrays there and the cell numbers used in
    /// RowDataBound.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField column = new BoundField();

        // E-mail
        column = GridViewUtilities.MakeColumn("E-mail", "Email", "Email", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        userGrid.Columns.Add(column);

        // Default Name
        column = GridViewUtilities.MakeColumn("Default Name", "DefaultName", "DefaultName", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        userGrid.Columns.Add(column);

        // Show E-mail
        column = GridViewUtilities.MakeColumn("Show E-mail", "ShowEmail", "ShowEmail", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        userGrid.Columns.Add(column);

        // Created
        column = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        userGrid.Columns.Add(column);

        // User Status
        column = GridViewUtilities.MakeColumn("User Status", "UserStatus", "UserStatus", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        userGrid.Columns.Add(column);

        // Email Validated
        column = GridViewUtilities.MakeColumn("Email Validated", "EmailValidated", "EmailValidated", 130, HorizontalAlign.Left, 130, HorizontalAlign.Left);
        userGrid.Columns.Add(column);

        // Called after the columns exist, since it writes their header texts.
        UpdateSortedHeader();
    }
    /// <summary>
    /// Rewrites all six header texts from the names array and adds an up arrow for asc, or a down
    /// arrow for desc, to the column whose field equals the stored sort field. With no stored
    /// direction it leaves the headers untouched, so no arrow shows before the first sort.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        var dir = (string)this.Session["ulv_dir"];
        var sortField = (string)this.Session["ulv_f"];

        // If the dir is not set then don't do anything.
        if (String.IsNullOrEmpty(dir))
            return;

        string arrow = "▲";
        if (dir == "desc")
        {
            arrow = "▼";
        }

        var names = new string[]{"E-mail",
                                 "Default Name",
                                 "Show E-mail",
                                 ("Created " + m_sLocalTime),
                                 "User Status",
                                 "Email Validated"};

        var fields = new string[]{"Email",
                                  "DefaultName",
                                  "ShowEmail",
                                  "Created",
                                  "UserStatus",
                                  "EmailValidated"};

        var count = names.Length;
        for (var i = 0; i < count; i++)
        {
            userGrid.Columns[i].HeaderText = names[i];
            if (sortField == fields[i])
            {
                userGrid.Columns[i].HeaderText += " " + arrow;
            }
        }
    }
    #endregion

    #region Data Loading
    /// <summary>
    /// Turns the stored page into a zero-based row range and binds the grid. With 25 per page, page
    /// 2 gives from 50 and to 74. GetData may change from and to by ref, and their final values go
    /// back to the caller for the header.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        // Get Current Page.
        int pageNumber = -1;
        if (Session["userListPage"] != null)
        {
            pageNumber = (int)Session["userListPage"];
        }

        // A missing page becomes 0 and is saved, but only when paging is on; with zero or less per
        // page, both bounds become -1.
        if (pageNumber == -1 && m_ItemsPerPage > 0)
        {
            // We have no session state... This means we have just arrived from a new search.
            pageNumber = 0;
            Session["userListPage"] = pageNumber;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;

        if (pageNumber == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            from = m_ItemsPerPage * pageNumber;
            to = from + m_ItemsPerPage - 1;
        }


        userGrid.DataSource = GetData(ref from, ref to, out itemCount);
        userGrid.DataBind();
    }
    /// <summary>
    /// Builds the filtered, sorted query and hands it to GridViewUtilities.GetPageGeneric, together
    /// with the page size and the session keys for page count and page number. The returned
    /// List&lt;User&gt; is produced inside the using block, before the context is disposed.
    /// </summary>
    protected List<User> GetData(ref int from, ref int to, out int itemCount)
    {
        // Create a database connection
        using (var dbContext = StudioUtilities.CreateStudioDbContext())
        {
            // Select(user => user) only turns the DbSet into an IQueryable that later steps can
            // reassign.
            var userQuery = dbContext.Users.Select(user => user);

            // Add in the search criteria.
            userQuery = AddSearchCriteria(userQuery);

            // Get the result.
            var result = GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, userQuery, "userListPageCount", "userListPage", this.Session);

            return result;
        }
    }
    /// <summary>
    /// Adds filters from session only when the search flag is non-zero, then always adds one
    /// ordering. Sorting applies even with search off: it defaults to Created descending when no
    /// field or direction is stored, and unknown fields also sort by Created.
    /// </summary>
    protected IQueryable<User> AddSearchCriteria(IQueryable<User> userQuery)
    {
        var searchOn = 0;
        if (Session["userListSearch"] != null)
        {
            searchOn = (int)Session["userListSearch"];
        }

        if (searchOn != 0)
        {
            // Email
            var email = Session["userListSearchEmail"] as String;
            if (!String.IsNullOrEmpty(email))
            {
                // Contains matches the text anywhere in the value, not only at its start.
                userQuery = userQuery.Where(u => u.Email.Contains(email));
            }

            // Default Name
            var defaultName = Session["userListSearchDefaultName"] as String;
            if (!String.IsNullOrEmpty(defaultName))
            {
                userQuery = userQuery.Where(u => u.DefaultName.Contains(defaultName));
            }

            // Date Search...
            // Date From
            string sDateFrom = Session["userListSearchDateFrom"] as string;
            if (!string.IsNullOrEmpty(sDateFrom))
            {
                // Typed dates are local time, so the offset is subtracted: with an offset of 2, a
                // from time of 10:00 filters on Created at or after 08:00. If the text doesn't
                // parse, dFrom stays at the current UTC time.
                DateTime dFrom = DateTime.UtcNow;
                try
                {
                    dFrom = Convert.ToDateTime(sDateFrom);
                    dFrom = dFrom.AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                }
                userQuery = userQuery.Where(u => u.Created >= dFrom);
            }

            // Date To
            string sDateTo = Session["userListSearchDateTo"] as string;
            if (!string.IsNullOrEmpty(sDateTo))
            {
                DateTime dTo = DateTime.UtcNow;
                try
                {
                    dTo = Convert.ToDateTime(sDateTo);
                    dTo = dTo.AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                    // On a parse failure the upper bound becomes this fixed early value instead of
                    // the current time.
                    dTo = new DateTime(1900, 1, 1);
                }
                userQuery = userQuery.Where(u => u.Created <= dTo);
            }
        }

        // Get Sorted Column
        var sortColumn = Session["ulv_f"] as string;
        var sortDir = Session["ulv_dir"] as string;
        if (String.IsNullOrEmpty(sortColumn))
        {
            sortColumn = "Created";
        }

        if (String.IsNullOrEmpty(sortDir))
        {
            sortDir = "desc";
        }

        switch (sortColumn)
        {
            case "Email":
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.Email) : userQuery.OrderBy(u => u.Email);
                break;

            case "EmailValidated":
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.EmailValidated) : userQuery.OrderBy(u => u.EmailValidated);
                break;

            case "ShowEmail":
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.ShowEmail) : userQuery.OrderBy(u => u.ShowEmail);
                break;

            case "DefaultName":
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.DefaultName) : userQuery.OrderBy(u => u.DefaultName);
                break;

            case "Created":
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.Created) : userQuery.OrderBy(u => u.Created);
                break;

            case "UserStatus":
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.UserStatus) : userQuery.OrderBy(u => u.UserStatus);
                break;

            default:
                userQuery = (sortDir == "desc") ? userQuery.OrderByDescending(u => u.Created) : userQuery.OrderBy(u => u.Created);
                break;
        }

        return userQuery;
    }
    /// <summary>
    /// Builds a text filter from the same session values: prefix LIKE patterns for e-mail and name
    /// with single quotes doubled, and date bounds shifted by the same offset, joined with And.
    /// With search off it returns an empty string, and the e-mail part is added whenever that value
    /// is non-null.
    /// </summary>
    protected string GetSearchCriteria()
    {
        string filterString = string.Empty;

        Int32 searchOn = 0;
        if (Session["userListSearch"] != null)
        {
            searchOn = (int)Session["userListSearch"];
        }

        if (searchOn == 0)
            return filterString;

        // Format the Where Clause
        string andJoin = string.Empty;


        if (Session["userListSearchEmail"] != null)
        {
            string email = (string)Session["userListSearchEmail"];
            filterString += andJoin + "Email LIKE '" + email.Replace("'", "''") + "%'";
            andJoin = " And ";
        }

        var defaultName = (string)Session["userListSearchDefaultName"];
        if (!String.IsNullOrEmpty(defaultName))
        {
            filterString += andJoin + "DefaultName LIKE '" + defaultName.Replace("'", "''") + "%'";
            andJoin = " And ";
        }

        string sDateFrom = (string)Session["userListSearchDateFrom"];
        if (!string.IsNullOrEmpty(sDateFrom))
        {
            DateTime dFrom = DateTime.UtcNow;
            try
            {
                dFrom = Convert.ToDateTime(sDateFrom);
                dFrom = dFrom.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
            }

            filterString += andJoin + "Created >= '" + dFrom.ToString() + "'";
            andJoin = " And ";
        }

        string sDateTo = (string)Session["userListSearchDateTo"];
        if (!string.IsNullOrEmpty(sDateTo))
        {
            DateTime dTo = DateTime.UtcNow;
            try
            {
                dTo = Convert.ToDateTime(sDateTo);
                dTo = dTo.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
                dTo = new DateTime(1900, 1, 1);
            }

            filterString += andJoin + "Created <= '" + dTo.ToString() + "'";
            andJoin = " And ";
        }

        return filterString;
    }
    /// <summary>
    /// Runs after Sorting has stored the new field and direction, and rebinds so that
    /// AddSearchCriteria orders by them. Only a missing page number becomes 0; a stored page is
    /// kept.
    /// </summary>
    protected void userGrid_Sorted(object sender, EventArgs e)
    {
        // On every sort set the page count back to 1.
        int pageNumber = -1;
        if (Session["userListPage"] != null)
        {
            pageNumber = (int)Session["userListPage"];
        }

        if (pageNumber == -1 && m_ItemsPerPage > 0)
        {
            // We have no session state... This means we have just arrived from a new search.
            pageNumber = 0;
            Session["userListPage"] = pageNumber;
        }

        int from;
        int to;
        int itemCount;
        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }
    /// <summary>
    /// Stores the sort state before Sorted rebinds. The first sort uses the opposite of the
    /// GridView's own direction, which starts as Ascending, so it begins with desc. After that each
    /// sort flips the stored direction, even when a different column is clicked.
    /// </summary>
    protected void userGrid_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView gv = (GridView)sender;

        string dir = (string)Session["ulv_dir"];
        if (String.IsNullOrEmpty(dir))
        {
            if (gv.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending)
            {
                Session["ulv_dir"] = "desc";
            }
            else
            {
                Session["ulv_dir"] = "asc";
            }
        }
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

            Session["ulv_dir"] = dir;
        }


        // The sort expression must equal one of the field names that UpdateSortedHeader and
        // AddSearchCriteria compare against, or no arrow shows and the order falls back to
        // Created.
        Session["ulv_f"] = e.SortExpression;
        UpdateSortedHeader();
    }
    #endregion
}
