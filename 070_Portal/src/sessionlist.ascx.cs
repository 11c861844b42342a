/*
 * Lists sessions in a paged, sortable, searchable grid whose state is kept in the ASP.NET session.
 * Page_Load first handles a pending hand-over stored under vsid, then loads portal settings,
 * builds the columns and binds on the first request. BindToGrid turns the stored page number into
 * a row range. GetData projects sessions into SessionListItem rows, and AddSearchCriteria applies
 * the stored search, a status filter and the stored sort before paging. Row binding shortens text,
 * shifts dates to local time and tags each row with a numeric session ID for the click script,
 * while Sorting flips the stored direction and Sorted rebinds.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public partial class Controls_sessionlist : System.Web.UI.UserControl
{
    /// <summary>
    /// Hours added to stored dates for display and subtracted from typed search dates, so both
    /// sides compare in the same time frame.
    /// </summary>
    private int m_iLocalTimeOffset;
    /// <summary>
    /// Page size; Page_Load overwrites these defaults from portal settings on every request, and a
    /// value of zero or less turns paging off in BindToGrid.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Longest text kept in the Host and Name cells before "..." is appended.
    /// </summary>
    private int m_iMaxLengthColumnData = 30;
    /// <summary>
    /// Label appended to both date column headers.
    /// </summary>
    private string m_sLocalTime = string.Empty;
    /// <summary>
    /// Click handler for rows: clicks on INPUT elements pass through, otherwise it climbs at most
    /// two parents to reach the TR, reads the mid attribute set in meetingGrid_RowDataBound and
    /// navigates to SessionDetails.aspx with prev=all.
    /// </summary>
    private readonly string _Script = @"<script type='text/javascript'>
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

                var mid = tr.getAttribute('mid');
                var url = 'SessionDetails.aspx?mid=' + mid + '&prev=all';
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected void Page_Load(object sender, EventArgs e)
    {
        // A session key handed over under vsid turns this load into a redirect: the key is
        // resolved to its numeric SessionID and the browser goes straight to the details page.
        if (Session["vsid"] != null)
        {
            string vid = (string)Session["vsid"];
            Mirilix.Studio.Data.EntityModel.Session session;
            using (var db = StudioUtilities.CreateStudioDbContext())
                session = StudioUtilities.GetSession(db, vid);
            int sid = session.SessionID;

            // An optional vprev value is passed on as the prev query argument; an empty or missing
            // value leaves the URL without it.
            string prev = (string)Session["vprev"];
            if (!string.IsNullOrEmpty(prev))
                prev = "&prev=" + prev;
            else
                prev = string.Empty;

            // Both values are cleared before redirecting so the next visit shows the list instead
            // of redirecting again.
            Session["vprev"] = null;
            Session["vsid"] = null;

            // With endResponse true the rest of the request is skipped, so nothing below runs on
            // this hop.
            Response.Redirect("SessionDetails.aspx?mid=" + sid + prev, true);
            return;
        }

        // These settings must be read before CustomizeGrid and BindToGrid, which use the time
        // label, the offset and the page size.
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        m_iMaxLengthColumnData = GlobalSettings.PortalSettings.MaxLengthColumnData;
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        bool searchEnabled = false;
        // Search is shown only when the flag set by the header's search button is exactly 1, and
        // the same button then reads as cancel.
        if (Session["meetingListSearch"] != null && (int)Session["meetingListSearch"] == 1)
            searchEnabled = true;

        sessionlistsearch.Visible = searchEnabled;

        if (searchEnabled)
            sessionlistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        else
            sessionlistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";

        // Columns are added and rows bound only on the first request; sort postbacks rebind
        // through meetingGrid_Sorted.
        if (!Page.IsPostBack)
        {
            CustomizeGrid();

            int from = 0;
            int to = 0;
            int itemCount = 0;
            BindToGrid(out from, out to, out itemCount);
            UpdateHeader(from, to, itemCount);
        }

        // An empty grid is swapped for the no-meetings panel.
        if (meetingGrid.Rows.Count == 0)
        {
            meetingGrid.Visible = false;
            panelNoMeetings.Visible = true;
        }
        else
        {
            meetingGrid.Visible = true;
            panelNoMeetings.Visible = false;
        }
    }

    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // A from of -1 comes from BindToGrid when paging is off and hides the whole paging bar.
        if (from == -1) // means all !
        {
            sessionlistheader.ShowPaging(false);
            return;
        }

        UpdateMeetingListHeader(sessionlistheader, from, to, itemCount);
    }

    /// <summary>
    /// Example with 25 per page and 60 items: page 1 gives from 25 and to 49, shown as "26 - 50";
    /// First is hidden because 26 &lt; 50, Next stays because 50 &lt; 60, and Last is hidden
    /// because 60 - 25 = 35 &lt; 50. Buttons are only hidden here, never made visible.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_sessionlistheader meetingListHeader, int from, int to, int itemCount)
    {
        meetingListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        meetingListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        // On the first page there is nothing to go back to; on the second page Prev already
        // reaches the first, so First is hidden.
        if (from == 0)
        {
            meetingListHeader.ButtonFirst.Visible = false;
            meetingListHeader.ButtonPrev.Visible = false;
        }
        else if (from + 1 < 2 * m_ItemsPerPage)
            meetingListHeader.ButtonFirst.Visible = false;

        // Covers the last page, including a range that runs past itemCount.
        if ((to + 1) >= itemCount)
        {
            meetingListHeader.ButtonLast.Visible = false;
            meetingListHeader.ButtonNext.Visible = false;
        }
        else
        {
            if (itemCount - m_ItemsPerPage < to + 1)
                meetingListHeader.ButtonLast.Visible = false;
        }
    }

    #region Events

    protected override void OnPreRender(EventArgs e)
    {
        // Registered under a fixed key against the Page type, so the script block is emitted once
        // per page however often this runs.
        Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "selectItem.js", _Script);
    }

    protected void meetingGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows carry a DataItem, so header and footer rows are skipped.
        if (e.Row.DataItem != null)
        {
            e.Row.Attributes.Add("onclick", "itemclicked('', event);");

            e.Row.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            // Cell indices follow the column order in CustomizeGrid: 0 Host, 1 Public ID, 2 Name,
            // 4 Created, 5 Last Connected, 7 Type. The public ID is looked up again here, with one
            // database context per row, to get the numeric ID that the click script navigates
            // with.
            string id = e.Row.Cells[1].Text;
            Mirilix.Studio.Data.EntityModel.Session dev;
            using (var db = StudioUtilities.CreateStudioDbContext())
                dev = StudioUtilities.GetSession(db, id);

            // "-1" is sent when no session matches the public ID.
            string sid = "-1";
            if (dev != null)
                sid = dev.SessionID.ToString();

            e.Row.Attributes.Add("mid", sid);

            // Example with the limit at 30: a 42-character value becomes its first 30 characters
            // followed by "...".
            if (e.Row.Cells[0].Text.Length > m_iMaxLengthColumnData)
                e.Row.Cells[0].Text = e.Row.Cells[0].Text.Substring(0, m_iMaxLengthColumnData) + "...";

            if (e.Row.Cells[2].Text.Length > m_iMaxLengthColumnData)
                e.Row.Cells[2].Text = e.Row.Cells[2].Text.Substring(0, m_iMaxLengthColumnData) + "...";

            // The Type column shows "Restricted" for the value 1 and "Open" for anything else.
            e.Row.Cells[7].Text = (e.Row.Cells[7].Text == "1" ? "Restricted" : "Open");

            // Cell text is parsed back to a DateTime with the current culture, shifted by the
            // local offset and written back in the default format.
            e.Row.Cells[4].Text = Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString();
            e.Row.Cells[5].Text = Convert.ToDateTime(e.Row.Cells[5].Text).AddHours(m_iLocalTimeOffset).ToString();
        }
    }

    /// <summary>
    /// Column order here fixes the cell indices used in meetingGrid_RowDataBound and must match the
    /// headers and sortExpressions arrays in UpdateSortedHeader; each column's data field also
    /// serves as its sort expression.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField boundField = new BoundField();
        boundField = GridViewUtilities.MakeColumn("Host", "UserID", "UserID", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Public ID", "PublicID", "PublicID", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Name", "Name", "Name", 200, HorizontalAlign.Left, 200, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Permission", "Permission", "Permission", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Last Connected " + m_sLocalTime, "LastConnected", "LastConnected", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Status", "Status", "Status", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        boundField = GridViewUtilities.MakeColumn("Type", "Type", "Type", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        meetingGrid.Columns.Add(boundField);
        // Appends the arrow for a sort already stored in the session.
        UpdateSortedHeader();
    }

    /// <summary>
    /// Every header is rewritten from scratch, so an arrow left on a previously sorted column is
    /// removed; with no direction stored the headers keep their current text.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        string dir = (string)Session["mlv_dir"];
        string f = (string)Session["mlv_f"];

        if (string.IsNullOrEmpty(dir))
            return;

        string arrow = "▲";
        if (dir == "desc")
            arrow = "▼";

        string[] headers = { "Host", "Public ID", "Name", "Permission", "Created " + m_sLocalTime, "Last Connected " + m_sLocalTime, "Status", "Type" };
        string[] sortExpressions = { "UserID", "PublicID", "Name", "Permission", "Created", "LastConnected", "Status", "Type" };

        int i = 0;
        int count = headers.Length;
        for (; i < count; i++)
        {
            meetingGrid.Columns[i].HeaderText = headers[i];
            if (f == sortExpressions[i])
                meetingGrid.Columns[i].HeaderText += " " + arrow;
        }
    }

    /// <summary>
    /// Flat row the grid binds to, whose property names serve as data fields and sort expressions.
    /// Status holds the text from the enumerations table, while SessionStatus keeps the raw number
    /// for filtering.
    /// </summary>
    public sealed class SessionListItem
    {
        public int Type { get; set; }
        public string Name { get; set; }
        public string UserID { get; set; }
        public string Status { get; set; }
        public int Permission { get; set; }
        public string PublicID { get; set; }
        public DateTime Created { get; set; }
        public int SessionStatus { get; set; }
        public DateTime LastConnected { get; set; }
    }

    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        // A missing page number counts as -1. With a positive page size it becomes page 0 and is
        // stored, so only a page size of zero or less leaves paging off with from and to at -1.
        // Example: page 2 at 25 per page gives from 50 and to 74.
        int pageNumber = -1;
        if (Session["meetingListPage"] != null)
            pageNumber = (int)Session["meetingListPage"];

        if (pageNumber == -1 && m_ItemsPerPage > 0)
        {
            pageNumber = 0;
            Session["meetingListPage"] = pageNumber;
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
            from = m_ItemsPerPage * (pageNumber);
            to = from + m_ItemsPerPage - 1;
        }

        // Binding runs the returned query. The range passes by reference, so the values GetData
        // leaves in from and to are the ones the caller's header shows.
        meetingGrid.DataSource = GetData(ref from, ref to, out itemCount);
        meetingGrid.DataBind();
    }

    /// <summary>
    /// The sessions as list rows (host by e-mail, status by its text in the enumerations table),
    /// searched and ordered, cut to the range from..to; the page count goes to the session under
    /// meetingListPageCount. With no paging (from of -1) every row is returned.
    /// </summary>
    protected IQueryable<SessionListItem> GetData(ref int from, ref int to, out int itemCount)
    {
        // The query stays tied to this context and runs later, during DataBind, so the context has
        // to outlive this method.
        var sdc = StudioUtilities.CreateStudioDbContext();
        // The projection runs in the database: the host is the owner's e-mail, and the status text
        // comes from a subquery on the enumerations table, which gives null when no entry matches
        // the status value.
        var sessionQuery = sdc.Sessions.Select(s => new SessionListItem
        {
            Type = s.Type,
            Name = s.Name,
            UserID = s.Owner.Email,
            Status = sdc.Enumerations.Where(en => en.Type == "SessionStatus" && en.Value == (int)s.Status).Select(en => en.Text).FirstOrDefault(),
            Permission = s.Permission,
            PublicID = s.PublicID,
            Created = s.Created,
            SessionStatus = (int)s.Status,
            LastConnected = s.LastConnected
        });

        sessionQuery = AddSearchCriteria(sessionQuery);

        // Unpaged case: the count and the rows come from the same filtered and sorted query.
        if (from < 0)
        {
            itemCount = sessionQuery.Count();
            return sessionQuery;
        }

        // Paging is left to the grid helper, which receives the page size, both session keys and
        // the session itself.
        return GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, sessionQuery, "meetingListPageCount", "meetingListPage", Session).AsQueryable();
    }

    /// <summary>
    /// Search filters apply only when the search flag is non-zero, each one only when its session
    /// value is non-empty, and they combine as AND.
    /// </summary>
    protected IQueryable<SessionListItem> AddSearchCriteria(IQueryable<SessionListItem> sessionQuery)
    {
        int searchEnabled = 0;

        if (Session["meetingListSearch"] != null)
            searchEnabled = (int)Session["meetingListSearch"];

        if (searchEnabled != 0)
        {
            string userID = Session["meetingListSearchUser"] as string;
            // Host and status must match exactly, while the public ID matches as a substring.
            if (!string.IsNullOrEmpty(userID))
                sessionQuery = sessionQuery.Where(sli => sli.UserID == userID);

            string status = Session["meetingListSearchStatus"] as string;
            if (!string.IsNullOrEmpty(status))
                sessionQuery = sessionQuery.Where(sli => sli.Status == status);

            string publicID = Session["meetingListSearchPublicID"] as string;
            if (!string.IsNullOrEmpty(publicID))
                sessionQuery = sessionQuery.Where(sli => sli.PublicID.Contains(publicID));
            
            // Typed dates are read as local time and shifted back by the offset to compare with
            // stored times; text that fails to parse leaves the lower bound at the current UTC
            // time.
            string dateFrom = Session["meetingListSearchDateFrom"] as string;
            if (!string.IsNullOrEmpty(dateFrom))
            {
                DateTime dtFrom = DateTime.UtcNow;
                try
                {
                    dtFrom = Convert.ToDateTime(dateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch { /* ignore all */ }
                sessionQuery = sessionQuery.Where(sli => (sli.Created >= dtFrom));
            }

            string dateTo = Session["meetingListSearchDateTo"] as string;
            if (!string.IsNullOrEmpty(dateTo))
            {
                DateTime dtTo = DateTime.UtcNow;
                try
                {
                    dtTo = Convert.ToDateTime(dateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                  // An unparseable upper bound becomes 1 January 1900, which leaves out every row
                  // created after it.
                  dtTo = new DateTime(1900, 1, 1);
                }
                sessionQuery = sessionQuery.Where(sli => (sli.Created <= dtTo));
            }
        }

        // Applied whether or not search is on.
        sessionQuery = sessionQuery.Where(sli => (sli.SessionStatus < 5));

        string sortField = Session["mlv_f"] as string;
        string direction = Session["mlv_dir"] as string;

        // With nothing stored the list is newest first by creation time. Any field without its own
        // case below also orders by Created, and any direction other than "desc" sorts ascending.
        if (string.IsNullOrEmpty(sortField))
            sortField = "Created";

        if (string.IsNullOrEmpty(direction))
            direction = "desc";

        switch (sortField)
        {
            case "UserID":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.UserID);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.UserID);
                break;

            case "Status":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.Status);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.Status);
                break;

            case "Name":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.Name);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.Name);
                break;

            case "Permission":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.Permission);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.Permission);
                break;

            case "Created":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.Created);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.Created);
                break;

            case "LastConnected":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.LastConnected);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.LastConnected);
                break;

            case "Type":
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.Type);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.Type);
                break;

            default:
                if (direction == "desc")
                    sessionQuery = sessionQuery.OrderByDescending(sli => sli.Created);
                else
                    sessionQuery = sessionQuery.OrderBy(sli => sli.Created);
                break;
        }

        return sessionQuery;
    }

    /// <summary>
    /// Runs after meetingGrid_Sorting has stored the new field and direction, and rebinds on the
    /// current page, which a new sort does not reset.
    /// </summary>
    protected void meetingGrid_Sorted(object sender, EventArgs e)
    {
        int pageNumber = -1;
        if (Session["meetingListPage"] != null)
            pageNumber = (int)Session["meetingListPage"];

        if (pageNumber == -1 && m_ItemsPerPage > 0)
        {
            pageNumber = 0;
            Session["meetingListPage"] = pageNumber;
        }

        int from = 0;
        int to = 0;
        int itemCount = 0;
        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }

    /// <summary>
    /// Direction toggles on every click, whichever column is clicked. With nothing stored it is set
    /// to the opposite of the grid's own SortDirection, which is Ascending by default, so the first
    /// click stores "desc".
    /// </summary>
    protected void meetingGrid_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView grid = (GridView)sender;

        string direction = (string)Session["mlv_dir"];

        if (string.IsNullOrEmpty(direction))
        {
            if (grid.SortDirection == SortDirection.Ascending)
                Session["mlv_dir"] = "desc";
            else
                Session["mlv_dir"] = "asc";
        }
        else
        {
            if (direction == "desc")
                direction = "asc";
            else
                direction = "desc";

            Session["mlv_dir"] = direction;
        }

        Session["mlv_f"] = e.SortExpression;
        UpdateSortedHeader();
    }
    #endregion
}
