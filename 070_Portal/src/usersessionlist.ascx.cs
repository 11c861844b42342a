using System;

using System.Linq;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using System.Data;
using System.Data.SqlClient;
using Mirilix.Studio.Data.EntityModel;

public partial class Controls_usersessionlist : System.Web.UI.UserControl
{
    private int m_ItemsPerPage = 25;
    private int m_iMaxLengthColumnData = 30;
    private string m_sLocalTime = string.Empty;
    private int m_iLocalTimeOffset;

    protected void Page_Init(object sender, EventArgs e)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // if opened from the search lightbox, then just redirect instead of populating the gridview
        if (Session["vsid"] != null)
        {
            // A session lookup from the search lightbox is handled before anything else, so the
            // list is never bound for that request.
            var sessionData = new
            {
                vsid = (string)Session["vsid"]
            };

            Session tmpSession = null;
            using (var context = StudioUtilities.CreateStudioDbContext())
                tmpSession = context.Sessions.Where(s => s.PublicID == sessionData.vsid)
                    .FirstOrDefault();

            if (tmpSession != null)
            {
                int iSessionID = tmpSession.SessionID;

                string sCurrentUserUid = (string)Session["vprev"];

                // build uiser redirect url
                string sUserRedirect = string.Empty;
                if (!string.IsNullOrEmpty(sCurrentUserUid))
                {
                    sUserRedirect = "&prev=" + sCurrentUserUid;
                }
                else
                {
                    sUserRedirect = string.Empty;
                }


                // Both keys are cleared before redirecting, so the next load of this control shows
                // the list instead of redirecting again.
                Session["vprev"] = null;
                Session["vsid"] = null;

                // redirect to the session details
                Response.Redirect("SessionDetails.aspx?mid=" + iSessionID + sUserRedirect, true);
            }

            // Returns even when no session matches the public ID; the grid and header are then
            // left in their markup state for this request.
            Session["vprev"] = null;
            Session["vsid"] = null;
            return;
        }

        // get time offset to display for the gridview
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;

        // verify appropriate user settings
        User user = GetUser();
        // Without a resolvable user there is no UserID to filter by, so the list is not queried at
        // all.
        if (user == null)
        {
            meetingGridView.Visible = false;
            panelNoEntries.Visible = true;
            return;
        }

        // gridview/page settings
        meetingGridView.Visible = true;
        panelNoEntries.Visible = false;
        m_iMaxLengthColumnData = GlobalSettings.PortalSettings.MaxLengthColumnData;
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        bool bDoSearch = false;
        if (Session["usListSearch"] != null)
        {
            int iSearch = (int)Session["usListSearch"];
            if (iSearch == 1)
            {
                bDoSearch = true;
            }
        }

        // make search controls visible if applicable
        usersessionlistsearch.Visible = bDoSearch;

        // update search button appearance
        if (bDoSearch)
        {
            usersessionlistheader.ButtonSearch.Text =
                "<img class='icon' src='I/cancel.png' title='Cancel Search'/>";
        }
        else
        {
            usersessionlistheader.ButtonSearch.Text =
                "<img class='icon' src='I/search.png' title='Search'/>";
        }

        // one time only update
        if (!Page.IsPostBack)
        {
            // fill in gridview search columns
            CustomizeGrid();

            // populate data items in the gridview
            int from = 0;
            int to = 0;
            int itemCount = 0;
            BindToGrid(out from, out to, out itemCount);

            // update the header by specifying the page from and to data items
            UpdateHeader(from, to, itemCount);
        }


        // hide the grid view if there are no data rows
        if (meetingGridView.Rows.Count == 0)
        {
            meetingGridView.Visible = false;
            panelNoEntries.Visible = true;
        }
        else
        {
            meetingGridView.Visible = true;
            panelNoEntries.Visible = false;
        }
    }

    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // A from of -1 marks an unpaged list, so the whole paging bar is hidden rather than
        // showing "0 - 0".
        if (from == -1)
        {
            // update the header by specifying the page from and to data items
            usersessionlistheader.ShowPaging(false);
        }
        else
        {
            // update the header by specifying the page from and to data items
            UpdateMeetingListHeader(usersessionlistheader, from, to, itemCount);
        }
    }

    /// <summary>
    /// The labels are 1-based while from and to are 0-based, so a page of items 0 to 24 shows as "1
    /// - 25".
    /// </summary>
    private void UpdateMeetingListHeader(Controls_usersessionlistheader meetingListHeader, int from, int to, int itemCount)
    {
        meetingListHeader.PageSelection.Text = (from + 1).ToString() + " - " + (to + 1).ToString();
        meetingListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        if (from == 0)
        {
            meetingListHeader.ButtonFirst.Visible = false;
            meetingListHeader.ButtonPrev.Visible = false;
        }
        else if (from + 1 < 2 * m_ItemsPerPage)
        {
            meetingListHeader.ButtonFirst.Visible = false;
        }

        if (to + 1 >= itemCount)
        {
            meetingListHeader.ButtonLast.Visible = false;
            meetingListHeader.ButtonNext.Visible = false;
        }
        else if (itemCount - m_ItemsPerPage < to + 1)
        {
            meetingListHeader.ButtonLast.Visible = false;
        }
    }

    protected void meetingGridView_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        if (e.Row.DataItem == null)
        {
            return;
        }

        // The row's mid attribute below carries the internal SessionID for the client click
        // handler; "-1" means no session matched the public ID.
        e.Row.Attributes.Add("onclick", "itemclicked('', event);");
        e.Row.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");

        // add the session id for the item to the gridview, if it exists
        string sPublicID = e.Row.Cells[0].Text;

        string sSID = "-1";
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            var session = StudioUtilities.GetSession(context, sPublicID);
            if (session != null)
            {
                sSID = session.SessionID.ToString();
            }
        }

        e.Row.Attributes.Add("mid", sSID);


        // now do modifications to data items in the gridview
        if (e.Row.Cells[1].Text.Length > m_iMaxLengthColumnData)
        {
            e.Row.Cells[1].Text = e.Row.Cells[1].Text.Substring(0, m_iMaxLengthColumnData) + "...";
        }

        // convert the status numbers to their name
        try
        {
            e.Row.Cells[5].Text = ((SessionStatus)Convert.ToInt32(e.Row.Cells[5].Text)).ToString();
        }
        catch { }

        e.Row.Cells[6].Text = e.Row.Cells[6].Text == "1" ? "Restricted" : "Open";

        // convert the dates to local time
        e.Row.Cells[3].Text = Convert.ToDateTime(e.Row.Cells[3].Text).AddHours(m_iLocalTimeOffset).ToString();
        e.Row.Cells[4].Text = Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString();

    }

    /// <summary>
    /// The column order here must match the header and field arrays in UpdateSortedHeader, which
    /// address columns by index.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField bField = new BoundField();

        bField = GridViewUtilities.MakeColumn("Public ID", "PublicID", "PublicID", 100,
            HorizontalAlign.Left, 100, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        bField = GridViewUtilities.MakeColumn("Name", "Name", "Name", 200,
            HorizontalAlign.Left, 200, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        bField = GridViewUtilities.MakeColumn("Permission", "Permission", "Permission", 100,
            HorizontalAlign.Left, 100, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        bField = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175,
            HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        bField = GridViewUtilities.MakeColumn("Last Connected " + m_sLocalTime, "LastConnected", "LastConnected", 175,
            HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        bField = GridViewUtilities.MakeColumn("Status", "Status", "Status", 75,
            HorizontalAlign.Left, 75, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        bField = GridViewUtilities.MakeColumn("Type", "Type", "Type", 75,
            HorizontalAlign.Left, 75, HorizontalAlign.Left);
        meetingGridView.Columns.Add(bField);

        // update the sorted header arrows
        UpdateSortedHeader();
    }

    /// <summary>
    /// Update the arrow direction of the gridview sorted column
    /// </summary>
    protected void UpdateSortedHeader()
    {
        // Header texts are rebuilt from scratch each time, so an arrow from an earlier sort is
        // never left on another column.
        string sDir = (string)Session["umlv_dir"];
        string sField = (string)Session["umlv_f"];

        if (string.IsNullOrEmpty(sDir))
        {
            return;
        }

        string sSymbol = "▲";
        if (sDir == "desc")
        {
            sSymbol = "▼";
        }

        string[] sColumns = new string[] { "Public ID", "Name", "Permission", "Created " + m_sLocalTime, "Last Connected " + m_sLocalTime, "Status", "Type" };
        string[] sFields = new string[] { "PublicID", "Name", "Permission", "Created", "LastConnected", "Status", "Type" };

        for (int i = 0, len = sColumns.Length; i < len; i++)
        {
            meetingGridView.Columns[i].HeaderText = sColumns[i];
            if (sField == sFields[i])
            {
                meetingGridView.Columns[i].HeaderText += " " + sSymbol;
            }
        }
    }

    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        // contains the pages the user is on
        int iPage = -1;

        // contains the page number the user is on
        if (Session["usListPage"] != null)
        {
            iPage = (int)Session["usListPage"];
        }

        // this is a new gridview, so set the page number to 0, to reset the page
        if (iPage == -1 && m_ItemsPerPage > 0)
        {
            iPage = 0;
            Session["usListPage"] = iPage;
        }

        // current item count
        itemCount = 0;

        // the default assumes that there are more items than the number of items per page
        from = 0;
        to = (m_ItemsPerPage - 1);

        if (iPage == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            from = m_ItemsPerPage * iPage;
            to = from + m_ItemsPerPage - 1;
        }


        // get the select query
        DataTable dtQuery = GetData(ref from, ref to, out itemCount);

        meetingGridView.DataSource = dtQuery;
        meetingGridView.DataBind();
    }

    protected string GetSearchCriteria()
    {
        // build the criteria string
        string sCriteria = string.Empty;

        // get search value
        int iSearch = 0;
        if (Session["usListSearch"] != null)
        {
            iSearch = (int)Session["usListSearch"];
        }
        // Criteria apply only while search mode is on; the saved field values stay in session but
        // are ignored while it is off.
        if (iSearch == 0)
        {
            // not searching
            return sCriteria;
        }

        // start off
        string sAnd = string.Empty;

        // status
        string sStatus = (string)Session["usListSearchStatus"];
        if (!string.IsNullOrEmpty(sStatus))
        {
            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                // check if num or the name of the status
                var statusTmp = context.Enumerations
                    .Where(a => a.Type == "SessionStatus" && a.Text == sStatus)
                    .FirstOrDefault();

                if (statusTmp != null)
                {
                    // send to the searchCriteria builder with numeric
                    sCriteria += sAnd + "Status = '" + statusTmp.Value + "'";

                    // add an AND for the next search item
                    sAnd = " And ";
                }
            }
        }

        // publicID
        string sPublicID = (string)Session["usListSearchPublicID"];
        if (!string.IsNullOrEmpty(sPublicID))
        {
            // Quotes are doubled so the prefix stays inside one SQL string literal, and the
            // trailing % makes it a prefix match.
            sCriteria += sAnd + "PublicID LIKE '" + sPublicID.Replace("'", "''") + "%'";

            // add an AND for the next search item
            sAnd = " And ";
        }

        // date from
        string sDateFrom = (string)Session["usListSearchDateFrom"];
        if (!string.IsNullOrEmpty(sDateFrom))
        {
            // use universal time
            DateTime dtDateFrom = DateTime.UtcNow;

            try
            {
                dtDateFrom = Convert.ToDateTime(sDateFrom);

                // need to adjust the local time for the DB, which stores all times as universal
                dtDateFrom = dtDateFrom.AddHours(-m_iLocalTimeOffset);
            }
            catch { }

            sCriteria += sAnd + "T_SESSION.Created >= '" + dtDateFrom.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + "'";

            // add an AND for the next search item
            sAnd = " And ";
        }

        // date to
        string sDateTo = (string)Session["usListSearchDateTo"];
        if (!string.IsNullOrEmpty(sDateTo))
        {
            // use universal time
            DateTime dtDateTo = DateTime.UtcNow;

            try
            {
                dtDateTo = Convert.ToDateTime(sDateTo);

                // need to adjust the local time for the DB, which stores all times as universal
                dtDateTo = dtDateTo.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
                // An unparsable to-date becomes 1900-01-01, which in practice matches nothing.
                dtDateTo = new DateTime(1900, 1, 1);
            }

            sCriteria += sAnd + "T_SESSION.Created <= '" + dtDateTo.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + "'";

            // add an AND for the next search item
            sAnd = " And ";
        }

        return sCriteria;
    }

    /// <summary>
    /// Get the rows of data to fill in.
    /// </summary>
    /// <param name="from">This is the item number that starts the gridview,
    /// like from item number 0 to 20.</param>
    /// <param name="to">This is the item number that ends the gridview,
    /// like from item number 0 to 20.</param>
    /// <param name="itemCount">Total number of items.</param>
    /// <returns>data table</returns>
    protected DataTable GetData(ref int from, ref int to, out int itemCount)
    {
        Mirilix.Studio.Settings settings = Mirilix.Studio.Settings.GetFromCache();
        string sConnection = settings.ConnectionString;

        // get the current user
        User user = GetUser();

        // do get only the pagePath of items in the DB
        string sSelectQuery = "SELECT PublicID, Name, Permission, Created, LastConnected, Status, Type " +
            "From T_SESSION Where UserID=" + user.UserID;

        string sCriteria = GetSearchCriteria();
        if (!string.IsNullOrEmpty(sCriteria))
        {
            sSelectQuery += " And " + sCriteria;
        }

        // add the status criteria
        sSelectQuery += " And Status < " + 5;

        // sort or default
        string sSortField = (string)Session["umlv_f"];
        string sSortDir = (string)Session["umlv_dir"];
        if (string.IsNullOrEmpty(sSortField))
        {
            sSortField = "Created";
        }
        if (string.IsNullOrEmpty(sSortDir))
        {
            sSortDir = "desc";
        }

        // only known columns and directions may be sorted on
        string[] sSortFields = new string[] { "PublicID", "Name", "Permission", "Created", "LastConnected", "Status", "Type" };
        if (Array.IndexOf(sSortFields, sSortField) < 0)
        {
            sSortField = "Created";
        }
        if (sSortDir != "asc" && sSortDir != "desc")
        {
            sSortDir = "desc";
        }

        if (!string.IsNullOrEmpty(sSortField) && !string.IsNullOrEmpty(sSortDir))
        {
            sSelectQuery += " Order By " + sSortField + " " + sSortDir;
        }


        // get the sql select query
        DataTable dtQuery = GridViewUtilities.GetPage(ref from, ref to, out itemCount, m_ItemsPerPage,
            sConnection, sSelectQuery, "usListPageCount", "usListPage", Session);

        return dtQuery;
    }

    protected void meetingGridView_Sorted(object sender, EventArgs e)
    {
        // contains the pages the user is on
        int iPage = -1;

        // contains the page number the user is on
        if (Session["usListPage"] != null)
        {
            iPage = (int)Session["usListPage"];
        }

        // this is a new gridview, so set the page number to 0, to reset the page
        if (iPage == -1 && m_ItemsPerPage > 0)
        {
            iPage = 0;
            Session["usListPage"] = iPage;
        }

        // get data rows
        int from = 0;
        int to = 0;
        int itemCount = 0;
        BindToGrid(out from, out to, out itemCount);


        // update the header by specifying the page from and to data items
        UpdateHeader(from, to, itemCount);
    }

    protected void meetingGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView gView = (GridView)sender;

        // determine asc or desc from session
        string sDir = (string)Session["umlv_dir"];

        // if there is no session dir stored, then this is the first sort.
        if (string.IsNullOrEmpty(sDir))
        {
            // This works similar to the gView SortDirection when the call is passed to page load
            if (gView.SortDirection == SortDirection.Ascending)
            {
                Session["umlv_dir"] = "desc";
            }
            else
            {
                Session["umlv_dir"] = "asc";
            }
        }
        else
        {
            // update the direction
            if (sDir == "desc")
            {
                sDir = "asc";
            }
            else
            {
                sDir = "desc";
            }

            Session["umlv_dir"] = sDir;
        }

        // update the field name
        Session["umlv_f"] = e.SortExpression;

        // we know that sorting has been called, the only remaining thing to do is to update the arrows
        UpdateSortedHeader();
    }
    protected Mirilix.Studio.Data.EntityModel.User GetUser()
    {
        Mirilix.Studio.Data.EntityModel.User user = (Mirilix.Studio.Data.EntityModel.User)Session["User"];
        if (user == null)
            Response.Redirect("Admin/Timeout.aspx", true);

        // Another user's list is shown only to administrators; a non-admin with a foreign uid gets
        // their own user, and an unparsable uid looks up -1, which gives null.
        string sUID = Request.Params["uid"];
        if (string.IsNullOrEmpty(sUID) ||
            sUID == user.UserID.ToString())
        {
            user = (Mirilix.Studio.Data.EntityModel.User)Session["User"];
        }
        else if (UserSecurity.IsInRole("Administrator"))
        {
            int uid = -1;
            try
            {
                uid = Convert.ToInt32(sUID);
            }
            catch { }

            using (var context = StudioUtilities.CreateStudioDbContext())
                user = context.Users
                    .FirstOrDefault(u => u.UserID == uid);
        }

        return user;
    }
}
