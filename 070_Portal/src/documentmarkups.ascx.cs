/*
 * Lists the markups of one document, whose id comes from the "did" request parameter, in a
 * GridView one page at a time, with optional search filters and column sorting held in session. On
 * a first load Page_Load builds the columns, BindToGrid works out the row window from
 * Session["docMarkupListPage"], and GetData builds SQL from the search criteria and sort settings
 * before handing it to GridViewUtilities.GetPage. UpdateHeader then sets the paging controls on
 * the embedded header. Sort clicks store the column and direction in Session["dmklv_f"] and
 * Session["dmklv_dir"] and rebind. Dates are compared as UTC in SQL and shown shifted by the
 * portal's hour offset.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Data;

public partial class Controls_documentmarkups : System.Web.UI.UserControl
{
    /// <summary>
    /// Rows per page; Page_Load replaces it from portal settings before any binding uses it.
    /// </summary>
    private int m_ItemsPerPage = 25;
    private string m_sDocumentID = string.Empty;
    private int m_iDocumentID = -1;
    private string m_sLocalTime = string.Empty;
    /// <summary>
    /// Hours added to stored times for display and subtracted from entered times when searching.
    /// </summary>
    private int m_iLocalTimeOffset;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The local time label is appended to the Created and Modified column headers.
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        m_sDocumentID = Request.Params["did"];
        // Convert.ToInt32 yields 0 for a missing (null) parameter and throws for text that is not
        // a number.
        m_iDocumentID = System.Convert.ToInt32(m_sDocumentID);
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;


        Boolean showSearch = false;
        // The search panel shows only when the header toggle has stored 1; a missing value means
        // hidden.
        if (Session["docMarkupListSearch"] != null)
        {
            if ((int)Session["docMarkupListSearch"] == 1)
            {
                showSearch = true;
            }
        }

        this.documentmarkupssearch.Visible = showSearch;

        if (showSearch == true)
        {
            // The search button doubles as a cancel button: its text is image markup whose icon
            // shows what the next click will do.
            this.documentmarkupsheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        }
        else
        {
            this.documentmarkupsheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";
        }


        // Columns are added and data bound only on a first request. The header's redirects always
        // produce such a request, so each paging or search change gets a fresh build, while
        // sorting postbacks are rebound by the Sorted handler.
        if (this.Page.IsPostBack == false)
        {
            this.CustomizeGrid();

            int from = 0;
            int to = 0;
            int itemCount = 0;
            BindToGrid(out from, out to, out itemCount);

            UpdateHeader(from, to, itemCount);
        }

        // Runs on every request after any binding above, swapping an empty grid for the "no
        // entries" panel.
        if (this.documentMarkupGridView.Rows.Count == 0)
        {
            this.documentMarkupGridView.Visible = false;
            this.panelNoEntries.Visible = true;
            return;
        }

        this.documentMarkupGridView.Visible = true;
        this.panelNoEntries.Visible = false;
    }

    protected void UpdateHeader(int from, int to, int itemCount)
    {
        // from is -1 only when BindToGrid had no page to show because items per page was not
        // positive, so the whole paging group is hidden.
        if (from == -1)
        {
            this.documentmarkupsheader.ShowPaging(false);
            return;
        }

        this.UpdateMeetingListHeader(this.documentmarkupsheader, from, to, itemCount);
    }

    private void UpdateMeetingListHeader(Controls_documentmarkupsheader markupListHeader, int from, int to, int itemCount)
    {
        // Shows a one-based range: from 25, to 49 and 60 items give "26 - 50" with an item count
        // of 60.
        markupListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        markupListHeader.PageSelectionItemCount.Text = itemCount.ToString();


        // On the first page both backward buttons are hidden. Otherwise First is hidden while at
        // most one page lies before this one: with 25 per page and from 25, 26 < 50, so First
        // hides and Prev stays.
        if (from == 0)
        {
            markupListHeader.ButtonFirst.Visible = false;
            markupListHeader.ButtonPrev.Visible = false;
        }
        else if ((from + 1) < 2 * m_ItemsPerPage)
        {
            markupListHeader.ButtonFirst.Visible = false;
        }

        // On the last page both forward buttons go, and Last also goes when less than a full page
        // follows. With to 49 and 60 items, 50 < 60 keeps Next, and 60 - 25 = 35 < 50 hides Last.
        if ((to + 1) >= itemCount)
        {
            markupListHeader.ButtonLast.Visible = false;
            markupListHeader.ButtonNext.Visible = false;
        }
        else if ((itemCount - m_ItemsPerPage) < (to + 1))
        {
            markupListHeader.ButtonLast.Visible = false;
        }
    }

    protected void CustomizeGrid()
    {
        // Each MakeColumn call replaces this initial field. The column order set below fixes the
        // cell indexes used in RowDataBound (Created is 4, Modified is 5) and must match the
        // arrays in UpdateSortedHeader.
        BoundField bf = new BoundField();

        // Add markup ID column
        bf = GridViewUtilities.MakeColumn
            (
                "Markup ID",
                "MarkupID",
                "MarkupID",
                100, HorizontalAlign.Left,
                100, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add document column
        bf = GridViewUtilities.MakeColumn
            (
                "Document",
                "DocumentName",
                "DocumentName",
                275, HorizontalAlign.Left,
                275, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);
        
        // Add sesion public id column
        bf = GridViewUtilities.MakeColumn
            (
                "Session",
                "SessionPublicID",
                "SessionPublicID",
                100, HorizontalAlign.Left,
                100, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add user column
        bf = GridViewUtilities.MakeColumn
            (
                "User E-mail",
                "UserEmail",
                "UserEmail",
                200, HorizontalAlign.Left,
                200, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);        

        // Add created date column
        bf = GridViewUtilities.MakeColumn
            (
                "Created " + m_sLocalTime,
                "Created",
                "Created",
                175, HorizontalAlign.Left,
                175, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add modified date column
        bf = GridViewUtilities.MakeColumn
            (
                "Modified " + m_sLocalTime,
                "Modified",
                "Modified",
                175, HorizontalAlign.Left,
                175, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add CRC column
        bf = GridViewUtilities.MakeColumn
            (
                "CRC",
                "CRC",
                "CRC",
                75, HorizontalAlign.Left,
                75, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add Size column
        bf = GridViewUtilities.MakeColumn
            (
                "Size (bytes)",
                "Size",
                "Size",
                75, HorizontalAlign.Left,
                75, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add page column
        bf = GridViewUtilities.MakeColumn
            (
                "Page",
                "PageNumber",
                "PageNumber",
                75, HorizontalAlign.Left,
                75, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add type column
        bf = GridViewUtilities.MakeColumn
            (
                "Type",
                "Type",
                "Type",
                75, HorizontalAlign.Left,
                75, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Add resource count column
        bf = GridViewUtilities.MakeColumn
            (
                "Resource Count",
                "ResourceCount",
                "ResourceCount",
                100, HorizontalAlign.Left,
                100, HorizontalAlign.Left
            );
        this.documentMarkupGridView.Columns.Add(bf);

        // Adds the stored sort arrow as soon as the columns exist, so the first page already marks
        // the sorted column.
        this.UpdateSortedHeader();
    }

    protected void UpdateSortedHeader()
    {
        string dir = (string)Session["dmklv_dir"]; // asc, desc
        string f = (string)Session["dmklv_f"];

        // With no stored direction no sort has been chosen, so the headers stay as CustomizeGrid
        // made them.
        if (string.IsNullOrEmpty(dir))
        {
            return;
        }

        string symb = "▲";
        if (dir == "desc")
        {
            symb = "▼";
        }
       
        // Both arrays follow CustomizeGrid's column order. Every header is reset to its plain text
        // before the arrow is added, so an arrow from an earlier sort does not stay on another
        // column.
        string[] headerText = { "Markup ID", "Document", "Session", "User E-mail", "Created " + m_sLocalTime, "Modified " + m_sLocalTime, "CRC", "Size (bytes)", "Page", "Type", "Resource Count" };
        string[] headerData = { "MarkupID", "DocumentName", "SessionPublicID", "UserEmail", "Created", "Modified", "CRC", "Size", "PageNumber", "Type", "ResourceCount" };

        int count = headerText.Length;

        for (int i = 0; i < count; i++)
        {
            this.documentMarkupGridView.Columns[i].HeaderText = headerText[i];

            // Only the column whose data field equals the stored sort field gets the arrow, for
            // example "Size (bytes) ▼" for a descending sort on Size.
            if (f == headerData[i])
            {
                DataControlField df = this.documentMarkupGridView.Columns[i];
                df.HeaderText = df.HeaderText + " " + symb;
            }
        }
    }

    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
         int blastpage = -1;
        if (Session["docMarkupListPage"] != null)
        {
            blastpage = (int)Session["docMarkupListPage"];
        }

        // A missing page is stored as 0 when paging is possible, so later Prev and Next clicks
        // start from a defined value.
        if (blastpage == -1)
        {
            // if there is not a page number already, make a new one
            if (m_ItemsPerPage > 0)
            {
                blastpage = 0;
                Session["docMarkupListPage"] = blastpage;
            }
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;

        
        // Without a page, because items per page is not positive, the window is -1..-1, which
        // UpdateHeader takes as "hide paging".
        if (blastpage == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {            
            // Zero-based row window: page 2 with 25 per page gives rows 50 through 74.
            from = (m_ItemsPerPage * blastpage);
            to = (from + m_ItemsPerPage - 1);
        }

        // from and to are passed by reference, so UpdateHeader receives whatever GetPage leaves in
        // them.
        DataTable dt = this.GetData(ref from, ref to, out itemCount);

        
        this.documentMarkupGridView.DataSource = dt;
        this.documentMarkupGridView.DataBind();
    }

    protected DataTable GetData(ref int from, ref int to, out int itemCount)
    {
        Mirilix.Studio.Settings settings = Mirilix.Studio.Settings.GetFromCache();
        string connectionString = settings.ConnectionString;


        // Joins each markup to its user, session and document so the grid shows names rather than
        // ids. The document filter comes first, so search criteria and the status filter can be
        // appended with " And ".
        string sql = "SELECT ResourceCount, T_MARKUP.MarkupID, T_USER.Email as UserEmail, T_SESSION.PublicID as SessionPublicID, T_DOCUMENT.Name as DocumentName, T_MARKUP.Created, T_MARKUP.Modified, T_MARKUP.CRC, T_MARKUP.Size, T_MARKUP.PageNumber, T_MARKUP.Type " +
                     "From ((T_MARKUP INNER JOIN T_USER ON T_MARKUP.UserID = T_USER.UserID) INNER JOIN T_SESSION ON T_MARKUP.SessionID = T_SESSION.SessionID) INNER JOIN T_DOCUMENT ON T_MARKUP.DocumentID = T_DOCUMENT.DocumentID " +
                     "Where T_DOCUMENT.DocumentID = " + m_iDocumentID;

        string criteria = GetSearchCriteria();
        if (string.IsNullOrEmpty(criteria) == false)
        {
            sql = sql + " And " + criteria;
        }

        // Added after the search criteria, so it applies whether or not a search is active.
        sql += " And T_MARKUP.Status = 0"; // we don't want deleted or pre-deleted markups to show up in this grid
        
        string sortCol = (string)Session["dmklv_f"];
        string sortDir = (string)Session["dmklv_dir"];

        string[] sortableColumns = { "MarkupID", "DocumentName", "SessionPublicID", "UserEmail", "Created", "Modified", "CRC", "Size", "PageNumber", "Type", "ResourceCount" };

        // The sort column is spliced into the SQL text, so only names from this list are used;
        // anything else, or no stored sort, falls back to Created. The direction likewise defaults
        // to desc, giving newest first.
        if (string.IsNullOrEmpty(sortCol) || Array.IndexOf(sortableColumns, sortCol) < 0)
        {
            sortCol = "Created";
        }

        if (sortDir != "asc" && sortDir != "desc")
        {
            sortDir = "desc";
        }

        if ((string.IsNullOrEmpty(sortCol) == false) && (string.IsNullOrEmpty(sortDir) == false))
        {
            sql = sql + " Order By " + sortCol + " " + sortDir;
        }

        // GetPage receives the SQL, page size, connection string, session and two session key
        // names, and fills itemCount through its out parameter.
        DataTable dt = GridViewUtilities.GetPage(ref from, ref to, out itemCount, m_ItemsPerPage, connectionString, sql, "markupListPageCount", "markupListPage", this.Session);
        return dt;
    }

    protected string GetSearchCriteria()
    {        
        string criteria = string.Empty;

        int showSearch = 0;
        if (Session["docMarkupListSearch"] != null)
        {
            showSearch = (int)Session["docMarkupListSearch"];
        }

        // Criteria apply only while the search toggle is on, and any non-zero value counts as on.
        if (showSearch == 0)
        {
            return criteria;
        }

        // Empty before the first clause and " And " after it, so clauses join without a leading
        // conjunction; a user and a type give "T_USER.Email='x' And T_MARKUP.Type LIKE 'Line%'".
        string andAssign = string.Empty; 

        if (Session["docMarkupListSearchUser"] != null)
        {
            string txtUser = (string)Session["docMarkupListSearchUser"];
            // Single quotes are doubled so the value stays inside the SQL string literal: a'b
            // becomes a''b.
            criteria = criteria + andAssign + "T_USER.Email='" + txtUser.Replace("'", "''") + "'";
            andAssign = " And ";
        }
        
        string txtType = (string)Session["docMarkupListSearchType"];
        if (string.IsNullOrEmpty(txtType) == false)
        {
            // Prefix match: the trailing % finds every type that starts with the entered text.
            criteria = criteria + andAssign + "T_MARKUP.Type LIKE '" + txtType.Replace("'", "''") + "%'";
            andAssign = " And ";
        }

        if (Session["docMarkupListSearchPage"] != null)
        {
            int txtPage = -1;
            try
            {
                // Text that is not a number leaves -1 in the clause.
                txtPage = System.Convert.ToInt32((string)Session["docMarkupListSearchPage"]);
            }
            catch
            {
            }
            criteria = criteria + andAssign + "T_MARKUP.PageNumber=" + txtPage;
            andAssign = " And ";
        }

        string txtCreatedDateFrom = (string)Session["docMarkupListSearchCreatedDateFrom"];
        if (string.IsNullOrEmpty(txtCreatedDateFrom) == false)
        {            
            
            // If the entered date cannot be parsed, the lower bound falls back to the current UTC
            // time.
            DateTime tempDateStartUtc = System.DateTime.UtcNow;
            try
            {
                DateTime tempDateStart = System.Convert.ToDateTime(txtCreatedDateFrom);
                // Entered times are local and stored times are UTC, so with an offset of 2, 12:00
                // entered becomes 10:00 in the clause.
                tempDateStartUtc = tempDateStart.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
            }

            // Dates are written in the culture-independent sortable format.
            criteria = criteria + andAssign + "T_MARKUP.Created >= '" + tempDateStartUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + "'";
            andAssign = " And ";
        }

        string txtCreatedDateTo = (string)Session["docMarkupListSearchCreatedDateTo"];
        if (string.IsNullOrEmpty(txtCreatedDateTo) == false)
        {

            DateTime tempDateEndUtc = System.DateTime.UtcNow;
            try
            {
                DateTime tempDateEnd = System.Convert.ToDateTime(txtCreatedDateTo);
                tempDateEndUtc = tempDateEnd.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
                // An end date that cannot be parsed falls back to the fixed DateTime built here as
                // the upper bound.
                tempDateEndUtc = new DateTime(1900, 1, 1);
            }

            criteria = criteria + andAssign + "T_MARKUP.Created <= '" + tempDateEndUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + "'";
            andAssign = " And ";
        }
        
        // The modified range follows the same rules as the created range: an unparseable start
        // becomes the current UTC time and an unparseable end becomes the fixed early date.
        string txtModifiedDateFrom = (string)Session["docMarkupListSearchModifiedDateFrom"];
        if (string.IsNullOrEmpty(txtModifiedDateFrom) == false)
        {

            DateTime tempDateStartUtc = System.DateTime.UtcNow;
            try
            {
                DateTime tempDateStart = System.Convert.ToDateTime(txtModifiedDateFrom);
                tempDateStartUtc = tempDateStart.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
            }

            criteria = criteria + andAssign + "T_MARKUP.Modified >= '" + tempDateStartUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + "'";
            andAssign = " And ";
        }
        
        string txtModifiedDateTo = (string)Session["docMarkupListSearchModifiedDateTo"];
        if (string.IsNullOrEmpty(txtModifiedDateTo) == false)
        {
            DateTime tempDateEndUtc = System.DateTime.UtcNow;
            try
            {
                DateTime tempDateEnd = System.Convert.ToDateTime(txtModifiedDateTo);
                tempDateEndUtc = tempDateEnd.AddHours(-m_iLocalTimeOffset);
            }
            catch
            {
                tempDateEndUtc = new DateTime(1900, 1, 1);
            }
            
             criteria = criteria + andAssign + "T_MARKUP.Modified <= '" + tempDateEndUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture) + "'";
             andAssign = " And ";
        }

        return criteria;
    }


    protected void documentMarkupGridView_Sorted(object sender, EventArgs e)        
    {
        // Runs after Sorting has stored the new column and direction, and rebinds so the query
        // picks them up.
        int blastpage = -1;
        if (Session["docMarkupListPage"] != null)
        {
            blastpage = (int)Session["docMarkupListPage"];
        }

        if (blastpage == -1)
        {
            // if there is not a page number already, make a new one
            if (m_ItemsPerPage > 0)
            {
                blastpage = 0;
                Session["docMarkupListPage"] = blastpage;
            }
        }

        int from = 0;
        int to = 0;
        int itemCount = 0;
        this.BindToGrid(out from, out to, out itemCount);

        this.UpdateHeader(from, to, itemCount);
    }

    protected void documentMarkupGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView view = (GridView)sender;
        string dir = (string)Session["dmklv_dir"];
        // With no stored direction, the first choice is the opposite of the GridView's own
        // SortDirection. After that each click flips the stored value, whichever column was
        // clicked.
        if (string.IsNullOrEmpty(dir))
        {     
            if (view.SortDirection == SortDirection.Ascending)
            {
                Session["dmklv_dir"] = "desc";
            }
            else
            {
                Session["dmklv_dir"] = "asc";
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

            Session["dmklv_dir"] = dir;
        }
        // The field comes from the column's sort expression, and GetData uses it only if it is in
        // its list of sortable columns.
        Session["dmklv_f"] = e.SortExpression;

        // Headers are refreshed here so the arrow moves to the clicked column before the Sorted
        // handler rebinds.
        UpdateSortedHeader();    
    }

    protected void documentMarkupGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows have no data item and keep their text.
        if (e.Row.DataItem != null)
        {
            // Cells 4 and 5 are Created and Modified in CustomizeGrid's order. Stored UTC times
            // are shifted to local, so 10:00 with an offset of 2 shows as 12:00, parsed and
            // re-rendered in the server's current culture.
            e.Row.Cells[4].Text = System.Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString(); // adjust to local time
            e.Row.Cells[5].Text = System.Convert.ToDateTime(e.Row.Cells[5].Text).AddHours(m_iLocalTimeOffset).ToString(); // adjust to local time
        }
    }
}
