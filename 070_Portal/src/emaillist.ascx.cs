/*
 * Shows a paged, sortable grid of emails, each joined to its session's public ID, and lets the
 * user mark selected emails for resending. Page_Load reads portal settings, subscribes to the
 * header's commands and binds the grid on the first request only. BindToGrid turns the page number
 * kept in session into a row range, GetData builds the query, AddSearchCriteria adds search
 * filters and ordering from session keys, and GridViewUtilities.GetPageGeneric returns one page
 * plus the total count for the header. Clicking a column stores a new sort field and direction in
 * session (Sorting), then the grid is rebound (Sorted). Each data row gets an emid attribute that
 * the client script reads to open that email's details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Core.Utilities;
using Mirilix.Studio;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class Controls_emaillist : System.Web.UI.UserControl
{
    protected Controls_emaillistsearch emaillistsearch;
    protected Controls_emaillistheader emaillistheader;
    protected GridView emailGridView;
    protected Panel panelNoEmails;

    /// <summary>
    /// Page size; Page_Load replaces it with the portal setting. A value of zero or less leaves the
    /// page number at -1 in BindToGrid, which turns paging off.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Label added to both date column headers; CustomizeGrid and UpdateSortedHeader must build the
    /// same text or the headers change after sorting.
    /// </summary>
    private string m_sLocalTime = String.Empty;
    /// <summary>
    /// itemclicked ignores clicks on INPUT elements so the row checkbox can be ticked without
    /// leaving the page, climbs one or two levels from the clicked element to the TR, reads the
    /// emid attribute set in emailGridView_RowDataBound and opens EmailDetails.aspx for that ID.
    /// </summary>
    private readonly String _Script =
        "<script type='text/javascript'>\r\n" +
            "            function itemclicked(param, event)\r\n" +
            "            {\r\n" +
                "                event = event || window.event;\r\n" +
                "                var target = event.srcElement || event.target;\r\n" +
                "                if (target.tagName == 'INPUT')\r\n" +
                    "                    return;\r\n\r\n" +

                "                var tr = target.parentNode;\r\n" +
                "                if (tr.tagName != 'TR')\r\n" +
                    "                    tr = target.parentNode.parentNode;\r\n\r\n" +

                "                var emid = tr.getAttribute('emid');\r\n" +
                "                var url = 'EmailDetails.aspx?emid=' + emid + '&prev=all';\r\n" +
                "                document.location.href = url;\r\n" +
                "                window.parent.bbSetFrameSize('TabbedPanel');\r\n" +
            "            }\r\n" +
         "         </script>";

    protected class Email_Data
    {
        /// <summary>
        /// Starts at -1 until the constructor sets it.
        /// </summary>
        protected int emailID = -1;
        public Email_Data(int emailID)
        {
            this.emailID = emailID;
        }
        public int EmailID
        {
            get { return emailID; }
            set { emailID = value; }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, because the date filters and date display use
        // the offset even when the grid is not rebuilt.
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;

        // Subscribed on every load because event handlers are not kept across postbacks; without
        // this, header commands such as resend would never reach ExecuteCommand.
        emaillistheader.Notify += new Controls_emaillistheader.DelegateNotify(this.ExecuteCommand);

        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        bool bIsSearchActive = false;
        // A missing session value counts as inactive.
        if (Session["emailListSearch"] != null && (int)Session["emailListSearch"] == (int)SearchType.e_Active)
            bIsSearchActive = true;

        emaillistsearch.Visible = bIsSearchActive;
        if (bIsSearchActive)
            emaillistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        else
            emaillistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";

        // Columns are added and data bound only on the first request; on a postback the grid is
        // rebound by emailGridView_Sorted after a sort.
        if(!this.Page.IsPostBack)
        {
            CustomizeGrid();

            int from = 0;
            int to = 0;
            int itemCount = 0;

            this.BindToGrid(out from, out to, out itemCount);
            this.UpdateHeader(from, to, itemCount);
        }

        // Runs during Load, so on a postback it sees the grid as it stands before later event
        // handlers such as sorting rebind it.
        if(emailGridView.Rows.Count == 0)
        {
            emailGridView.Visible = false;
            panelNoEmails.Visible = true;
        }
        else
        {
            emailGridView.Visible = true;
            panelNoEmails.Visible = false;
        }
    }

    /// <summary>
    /// Hour offset between local and stored times: subtracted from search dates and added to
    /// displayed dates.
    /// </summary>
    private int m_iLocalTimeOffset;

    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // BindToGrid sets from to -1 when paging is off, so no page controls are shown.
        if (from == -1)
        {
            emaillistheader.ShowPaging(false);
            return;
        }
        UpdateMeetingListHeader(emaillistheader, from, to, itemCount);
    }

    /// <summary>
    /// Example with 25 per page, itemCount 60, second page: from 25, to 49, label "26 - 50"; 26
    /// &lt; 50 hides only First, since Prev already leads to the first page; 50 &lt; 60 keeps Next,
    /// but 60 - 25 = 35 &lt; 50 hides Last, since Next already reaches the last page.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_emaillistheader emailListHeader,
                                                int from, int to, int itemCount)
    {
        emailListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        emailListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        // if we're on the first page puzzle things out
        if (from == 0)
        {
            emailListHeader.ButtonFirst.Visible = false;
            emailListHeader.ButtonPrev.Visible = false;
        }
        else if (from + 1 < (2 * m_ItemsPerPage))
            emailListHeader.ButtonFirst.Visible = false;

        // if we're on the last page puzzle things out
        if (to + 1 >= itemCount)
        {
            emailListHeader.ButtonLast.Visible = false;
            emailListHeader.ButtonNext.Visible = false;
        }
        else if (itemCount - m_ItemsPerPage < to + 1)
            emailListHeader.ButtonLast.Visible = false;
    }

    /// <summary>
    /// Adds eight bound columns after a first column already in the grid, which holds the
    /// chkSelected checkbox. The order fixes the cell indexes used elsewhere: 1 ID, 5 Created, 6
    /// Last Updated, 8 Priority, and the arrays in UpdateSortedHeader.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField bf = new BoundField();
        bf = GridViewUtilities.MakeColumn("ID", "EmailID", "EmailID",
                            100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("User E-mail", "EmailAddress", "EmailAddress",
                            275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("E-mail Template", "EmailTemplateName", "EmailTemplateName",
                    175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Session ID", "PublicID", "PublicID",
                                175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created",
                175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Last Updated " + m_sLocalTime, "LastUpdated", "LastUpdated",
                175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Status", "Status", "Status",
                100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Priority", "Priority", "Priority",
                125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        emailGridView.Columns.Add(bf);

        UpdateSortedHeader();
    }
    
    /// <summary>
    /// Rewrites every header from fixed text and adds an arrow to the column whose sort expression
    /// equals the stored field. With no stored direction nothing changes, so no arrow shows before
    /// the first sort.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        String user_sort_dir = (String)Session["elv_dir"];
        String user_sort_field = (String)Session["elv_f"];

        if (String.IsNullOrEmpty(user_sort_dir))
            return;

        String dir_indicator = "▲";
        if (user_sort_dir == "desc")
            dir_indicator = "▼";

        // Entry 0 stands for the checkbox column so that array indexes line up with grid columns;
        // the grid must hold at least nine columns.
        String[] HeaderText = new String[] {"", "ID", "User E-mail", "E-mail Template", "Session ID",
                "Created " + m_sLocalTime, "Last Updated " + m_sLocalTime, "Status", "Priority"};
        String[] SortExpressions = new String[] {"", "EmailID", "EmailAddress", "EmailTemplateName",
                "PublicID", "Created", "LastUpdated", "Status", "Priority" };

        for(int i = 0, j = HeaderText.Length; i < j; i++)
        {
            emailGridView.Columns[i].HeaderText = HeaderText[i];
            if(user_sort_field == SortExpressions[i])
                emailGridView.Columns[i].HeaderText += " " + dir_indicator;
        }
    }

    /// <summary>
    /// Example: stored page 2 with 25 per page gives from 50 and to 74. With no stored page and
    /// paging on, page 0 is stored and the range is 0 to 24.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        // pageNum is zero based so first page should be 0
        // if ems is -1 don't allow paging
        int pageNum = -1;
        if (Session["emailListPage"] != null)
            pageNum = (int)Session["emailListPage"];

        // if enabled, default to first page
        if (pageNum == -1 && m_ItemsPerPage > 0)
        {
            pageNum = 0;
            Session["emailListPage"] = pageNum;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;

        // search must override page number
        if (pageNum == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            from = m_ItemsPerPage * pageNum;
            to = (from + m_ItemsPerPage) - 1;
        }

        // from and to go in by ref, so GetPageGeneric can change them; the caller passes the final
        // values to UpdateHeader along with the total count.
        emailGridView.DataSource = GetData(ref from, ref to, out itemCount);
        emailGridView.DataBind();
    }

    protected List<EmailItem> GetData(ref int from, ref int to, out int itemCount)
    {
        Settings portalSettings = Settings.GetFromCache();
        String connectionString = portalSettings.ConnectionString;
        using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
        {
            // The left join keeps emails that have no matching session, so they still show, with
            // no public ID. The query does not run until it is paged.
            var emailQuery = from email in dbContext.Emails
                join session in dbContext.Sessions on email.SessionID equals session.SessionID
                into emailSession
                from es in emailSession.DefaultIfEmpty()
                select new EmailItem()
                  {
                      EmailID = email.EmailID,
                      EmailAddress = email.EmailAddress,
                      EmailTemplateName = email.EmailTemplateName,
                      Created = email.Created,
                      LastUpdated = email.LastUpdated,
                      Status = (int)email.Status,
                      Priority = (int)email.Priority,
                      PublicID = es.PublicID
                  };


            // Filters and ordering are added before paging, so each page is cut from the filtered,
            // sorted set.
            emailQuery = AddSearchCriteria(emailQuery);

            // Runs inside the using block because the query needs the context, which is disposed
            // on return. "emailListPage" is the same key BindToGrid reads the page number from.
            List<EmailItem> result = GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, emailQuery, "emailListPageCount", 
                "emailListPage", Session);

            return result;
        }
    }

    /// <summary>
    /// One grid row; property names must match the DataField names in CustomizeGrid and the sort
    /// expressions stored in session.
    /// </summary>
    public sealed class EmailItem
    {
        public EmailItem(){}

        public int Status { get; set; }
        public int EmailID { get; set; }
        public int Priority { get; set; }
        public string PublicID { get; set; }
        public string EmailAddress { get; set; }
        public string EmailTemplateName { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    protected IQueryable<EmailItem> AddSearchCriteria(IQueryable<EmailItem> emailQuery)
    {
        // A missing session value is taken as 0 and compared with e_NotActive. Page_Load instead
        // tests for e_Active.
        int nSearch = 0;
        if (Session["emailListSearch"] != null)
            nSearch = (int)Session["emailListSearch"];

        if (nSearch != (int)SearchType.e_NotActive)
        {
            string emailAddress = (string)Session["emailListSearchUserEmail"];
            if (!string.IsNullOrEmpty(emailAddress))
            {
                // Exact match only, not a partial one.
                emailQuery = emailQuery.Where(ei => ei.EmailAddress == emailAddress);
            }

            string emailTemplateName = (string)Session["emailListSearchEmailTemplate"];
            if (!string.IsNullOrEmpty(emailTemplateName))
            {
                emailQuery = emailQuery.Where(ei => ei.EmailTemplateName == emailTemplateName);
            }

            string strCreateDateFrom = (string)Session["emailListSearchCreatedDateFrom"];
            if (!String.IsNullOrEmpty(strCreateDateFrom))
            {
                // If parsing fails, cdf stays at the current UTC time, so only emails created from
                // now on match.
                DateTime cdf = DateTime.UtcNow;

                try
                {
                    // Local input is shifted to stored time: with offset 2, 10:00 becomes 08:00.
                    // The text is parsed with the current culture.
                    cdf = Convert.ToDateTime(strCreateDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch { }

                emailQuery = emailQuery.Where(ei => ei.Created >= cdf);
            }

            string strCreatedDateTo = (string)Session["emailListSearchCreatedDateTo"];
            if (!String.IsNullOrEmpty(strCreatedDateTo))
            {
                DateTime cdt = DateTime.UtcNow;

                try
                {
                    // If parsing fails, the 1900 date leaves nearly every email out.
                    cdt = Convert.ToDateTime(strCreatedDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch { cdt = new DateTime(1900, 1, 1); }

                emailQuery = emailQuery.Where(ei => ei.Created <= cdt);
            }
        }

        // apply sort order

        // which column to sort
        string user_sort_field = (string)Session["elv_f"];
        string user_sort_dir = (string)Session["elv_dir"];

        // With nothing stored, the list is sorted newest first by Created.
        if (string.IsNullOrEmpty(user_sort_field)) user_sort_field = "Created";
        if (string.IsNullOrEmpty(user_sort_dir)) user_sort_dir = "desc";

        switch (user_sort_field)
        {
            case "EmailAddress":
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.EmailAddress) :
                                                        emailQuery.OrderBy(ei => ei.EmailAddress);
                break; 
            
            case "EmailTemplateName": 
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.EmailTemplateName) : 
                                                        emailQuery.OrderBy(ei => ei.EmailTemplateName);
                break; 
            
            case "PublicID": 
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.PublicID) :
                                                        emailQuery.OrderBy(ei => ei.PublicID);
                break;

            case "Status":
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.Status) :
                                                        emailQuery.OrderBy(ei => ei.Status);
                break;

            case "Created":
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.Created) :
                                                        emailQuery.OrderBy(ei => ei.Created);
                break;

            case "LastUpdated":
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.LastUpdated) :
                                                        emailQuery.OrderBy(ei => ei.LastUpdated);
                break;

            case "Priority":
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.Priority) :
                                                        emailQuery.OrderBy(ei => ei.Priority);
                break;

            // Any other field, EmailID included since it has no case here, sorts by Created in the
            // stored direction.
            default:
                emailQuery = user_sort_dir == "desc" ? emailQuery.OrderByDescending(ei => ei.Created) : 
                                                        emailQuery.OrderBy(ei => ei.Created);
                break;
        }

        return emailQuery;
    }

    /// <summary>
    /// Fires after emailGridView_Sorting has stored the new field and direction, so the rebind uses
    /// them. It applies the same page default as BindToGrid; the stored page number is kept, not
    /// reset.
    /// </summary>
    protected void emailGridView_Sorted(object sender, EventArgs e)
    {
        // pageNum is zero based so first page should be 0
        // if ps is -1 don't allow paging
        int pageNum = -1;
        if (Session["emailListPage"] != null)
            pageNum = (int)Session["emailListPage"];

        // if enabled, default to first page
        if (pageNum == -1 && m_ItemsPerPage > 0)
        {
            pageNum = 0;
            Session["emailListPage"] = pageNum;
        }

        int from = 0;
        int to = 0;
        int itemCount = 0;

        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }

    /// <summary>
    /// With no stored direction, the opposite of the grid's own direction is stored; after that the
    /// stored value flips on every click, even when a different column is clicked. Example: stored
    /// "desc", click on Status gives "asc" by Status.
    /// </summary>
    protected void emailGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView thisGridView = (GridView)sender;

        String sortdir = (String)Session["elv_dir"];
        if (String.IsNullOrEmpty(sortdir))
        {
            if (thisGridView.SortDirection == SortDirection.Ascending)
                Session["elv_dir"] = "desc";
            else
                Session["elv_dir"] = "asc";
        }
        else
        {
            if (sortdir == "desc")
                sortdir = "asc";
            else
                sortdir = "desc";

            Session["elv_dir"] = sortdir;
        }

        Session["elv_f"] = e.SortExpression;

        UpdateSortedHeader();
    }

    protected override void OnPreRender(EventArgs e)
    {
        // Registered under a fixed type and key, so it is written into the page once per request.
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "selectItem.js", _Script);
    }

    protected void emailGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // DataItem is null for header and footer rows, so only data rows are changed.
        if (e.Row.DataItem != null)
        {
            // The ID cell text becomes the emid attribute the client script reads.
            String emid = e.Row.Cells[1].Text;
            e.Row.Attributes.Add("emid", emid);

            // parse priority
            try
            {
                // Replaces the priority number with its EmailPriority name; if the text is not a
                // number, the catch leaves it unchanged.
                Int32 iStatus = Convert.ToInt32(e.Row.Cells[8].Text);
                e.Row.Cells[8].Text = ((EmailPriority)iStatus).ToString();
            }
            catch { }

            // Stored times are shifted into local time for display. There is no catch here, so
            // text that does not parse as a date throws.
            DateTime dtTempDate = Convert.ToDateTime(e.Row.Cells[5].Text).AddHours(m_iLocalTimeOffset);
            e.Row.Cells[5].Text = dtTempDate.ToString();

            dtTempDate = Convert.ToDateTime(e.Row.Cells[6].Text).AddHours(m_iLocalTimeOffset);
            e.Row.Cells[6].Text = dtTempDate.ToString();
        }
    }

    private void ExecuteCommand(object sender, CommandEventArgs e)
    {
        // Only resend is handled; other command names are ignored.
        switch (e.CommandName)
        {
            case "resend":
                ResendSelectedEmails();
                break;
        }
    }

    /// <summary>
    /// Sets each selected email that still exists to Pending, one lookup per ID; missing IDs are
    /// skipped.
    /// </summary>
    private void ResendSelectedEmails()
    {
        List<int> chkList = GetSelectedEmails();

        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            foreach (int emailID in chkList)
            {
                var email = context.Emails.FirstOrDefault(e => e.EmailID == emailID);
                if (email != null)
                {
                    email.Status = EmailStatus.Pending;
                }
            }
            // All status changes are saved in one call. If the save fails, none of them is stored
            // and the error is passed on to the page.
            context.SaveChanges();
        }
    }

    /// <summary>
    /// Collects IDs from rows whose chkSelected box in cell 0 is ticked. The ID comes from the text
    /// of cell 1; if it does not parse, the row stays at -1 and is left out.
    /// </summary>
    private List<int> GetSelectedEmails()
    {
        List<int> chkList = new List<int>();
        foreach (GridViewRow gvr in this.emailGridView.Rows)
        {
            CheckBox chk = (CheckBox)gvr.Cells[0].FindControl("chkSelected");
            if (chk != null && chk.Checked)
            {
                int emailID = -1;
                try
                {
                    emailID = Convert.ToInt32(gvr.Cells[1].Text);
                }
                catch { }
                if (emailID != -1) chkList.Add(emailID);
            }
        }
        return chkList;
    }
}
