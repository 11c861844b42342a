/*
 * Code-behind for a paged, sortable and searchable grid of markup resources, each joined to the
 * owning user's e-mail. Page_Load reads portal settings, builds the columns on the first request
 * and binds the grid through BindToGrid, GetData and AddSearchCriteria, which filters and orders
 * an IQueryable before one page is taken. The paging buttons, search toggle and sort keys all
 * travel through Session: the header control writes the page number and search flag, and the sort
 * handlers write "mkrlv_f" and "mkrlv_dir". UpdateSortedHeader and the RowDataBound cell indexes
 * both depend on the column order that CustomizeGrid creates.
 */
using System;
using System.Linq;
using System.Web;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_markupresourcelist : System.Web.UI.UserControl
{
    /// <summary>
    /// Page size from the portal settings; zero or less turns paging off in BindToGrid.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Hours added to stored times for display and subtracted from searched times, so both sides of
    /// a comparison use the stored clock.
    /// </summary>
    private int m_iLocalTimeOffset = 0;
    /// <summary>
    /// Suffix added to the Created and Modified header texts; it must be read before CustomizeGrid
    /// and UpdateSortedHeader build those texts.
    /// </summary>
    private String m_sLocalTime = String.Empty;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // The settings are read on every request, postbacks included, because the sort handlers
        // and RowDataBound use these fields too.
        m_sLocalTime = Mirilix.Studio.Data.GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = Mirilix.Studio.Data.GlobalSettings.PortalSettings.LocalTimeOffset;
        m_ItemsPerPage = Mirilix.Studio.Data.GlobalSettings.PortalSettings.ItemsPerPage;

        // The search panel shows only when the session flag is exactly 1; a missing flag or 0
        // hides it.
        bool bSearch = false;

        // Search
        if (Session["markupResourceListSearch"] != null && (int)Session["markupResourceListSearch"] == 1)
            bSearch = true;

        markupresourcelistsearch.Visible = bSearch;

        if (bSearch)
            markupresourcelistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        else
            markupresourcelistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";

        // The columns are built and bound only on a first GET. The header buttons redirect to the
        // page, so each of their clicks arrives here as a new GET and rebinds with the new session
        // state.
        if (!this.Page.IsPostBack)
        {
            CustomizeGrid();

            int from = 0;
            int to = 0;
            int itemCount = 0;

            BindToGrid(out from, out to, out itemCount);
            UpdateHeader(from, to, itemCount);
        }

        // The grid and the empty-list panel are swapped on the rows present at this point, so an
        // empty search result also shows the panel.
        if (markupResourceGridView.Rows.Count > 0)
        {
            markupResourceGridView.Visible = true;
            panelNoMarkupResources.Visible = false;
        }
        else
        {
            markupResourceGridView.Visible = false;
            panelNoMarkupResources.Visible = true;
        }
    }

    /// <summary>
    /// A from of -1 is BindToGrid's signal that paging is off, so the whole paging strip is hidden.
    /// </summary>
    protected void UpdateHeader(int from, int to, int itemCount)
    {
        if (from == -1)
            markupresourcelistheader.ShowPaging(false);
        else
            UpdateMeetingListHeader(markupresourcelistheader, from, to, itemCount);
    }

    /// <summary>
    /// Shows a 1-based range and hides the navigation buttons that would lead nowhere. The buttons
    /// are only ever hidden here, never shown.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_markupresourcelistheader markupResourceListHeader, int from, int to, int itemCount)
    {
        // For example, from 0 and to 24 display as "1 - 25".
        markupResourceListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        markupResourceListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        if (from == 0)
        {
            markupResourceListHeader.ButtonFirst.Visible = false;
            markupResourceListHeader.ButtonPrev.Visible = false;
        }
        else if ((from + 1) < (2 * m_ItemsPerPage))
        {
            markupResourceListHeader.ButtonFirst.Visible = false;
        }

        // The last page is reached when the 1-based end meets the item count. The next check hides
        // Last one page earlier. With 60 items and to 49, 60 - 25 = 35 < 50, so Last is hidden and
        // Next is left.
        if ((to + 1) >= itemCount)
        {
            markupResourceListHeader.ButtonLast.Visible = false;
            markupResourceListHeader.ButtonNext.Visible = false;
        }
        else if ((itemCount - m_ItemsPerPage) < (to + 1))
        {
            markupResourceListHeader.ButtonLast.Visible = false;
        }
    }

    #region MarkupResourceItem

    /// <summary>
    /// One grid row. Its property names are the names passed to MakeColumn, the sort keys in
    /// UpdateSortedHeader and the cases in AddSearchCriteria, so a rename must be made in all of
    /// them.
    /// </summary>
    public sealed class MarkupResourceItem
    {
        public MarkupResourceItem() { }


        public Int32 Size
        {
            get;
            set;
        }

        public String CRC
        {
            get;
            set;
        }

        public Int32 MarkupID
        {
            get;
            set;
        }

        public String UserEmail
        {
            get;
            set;
        }

        public DateTime Created
        {
            get;
            set;
        }
        public DateTime Modified
        {
            get;
            set;
        }

        public String DocumentName
        {
            get;
            set;
        }

        public String SessionPublicID
        {
            get;
            set;
        }
    }
    #endregion

    #region Grid functions
    /// <summary>
    /// Adds the eight columns in a fixed order. UpdateSortedHeader's arrays use that order by
    /// index, and RowDataBound expects Created and Modified at cells 4 and 5.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField column = new BoundField();

        // MarkupId
        column = GridViewUtilities.MakeColumn("Markup ID", "MarkupID", "MarkupID", 105, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // Document
        column = GridViewUtilities.MakeColumn("Document", "DocumentName", "DocumentName", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // Session (Meeting ID)
        column = GridViewUtilities.MakeColumn("Session", "SessionPublicID", "SessionPublicID", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);
        
        // User (email)
        column = GridViewUtilities.MakeColumn("User E-mail", "UserEmail", "UserEmail", 200, HorizontalAlign.Left, 200, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // Created
        column = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // Modified
        column = GridViewUtilities.MakeColumn("Modified " + m_sLocalTime, "Modified", "Modified", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // CRC
        column = GridViewUtilities.MakeColumn("CRC", "CRC", "CRC", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // Size
        column = GridViewUtilities.MakeColumn("Size (bytes)", "Size", "Size", 85, HorizontalAlign.Left, 85, HorizontalAlign.Left);
        this.markupResourceGridView.Columns.Add(column);

        // check and sort header
        UpdateSortedHeader();
    }

    /// <summary>
    /// Rewrites the eight header texts from scratch so that an arrow left on a previously sorted
    /// column is cleared. It then appends ▲ or ▼ to the column whose field matches the stored sort
    /// key.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        String sortDir = (String)Session["mkrlv_dir"];
        String sortExpression = (String)Session["mkrlv_f"];

        // Nothing is changed until a sort direction has been stored, which happens only in
        // markupResourceGridView_Sorting.
        if (String.IsNullOrEmpty(sortDir))
            return;

        String arrow = "▲";
        if (sortDir == "desc")
            arrow = "▼";

        // Header texts, index-aligned with the columns from CustomizeGrid and with the field names
        // in maps.
        String[] map = new String[8] { "Markup ID", "Document", "Session", "User E-mail", "Created " + m_sLocalTime, "Modified " + m_sLocalTime, "CRC", "Size (bytes)" };
        String[] maps = new String[8] { "MarkupID", "DocumentName", "SessionPublicID", "UserEmail", "Created", "Modified", "CRC", "Size" };

        int count = map.Length;
        for (int i = 0; i < count; i++)
        {
            markupResourceGridView.Columns[i].HeaderText = map[i];

            if (sortExpression == maps[i])
            {
                DataControlField field = markupResourceGridView.Columns[i];
                field.HeaderText += " " + arrow;
            }
        }
    }

    /// <summary>
    /// Turns the session page number into a zero-based row range. The from, to and itemCount values
    /// left after GetData returns are the ones UpdateHeader shows.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        int page = -1;
        if (Session["markupResourceListPage"] != null)
            page = (int)Session["markupResourceListPage"];

        // First time in
        if (page == -1 && m_ItemsPerPage > 0)
        {
            page = 0;
            Session["markupResourceListPage"] = page;
        }

        itemCount = 0;

        // Determine the range to select
        from = 0;
        to = m_ItemsPerPage - 1;

        if (page == -1)
        {
            // No paging
            from = -1;
            to = -1;
        }
        else
        {
            // For example, page 2 with 25 per page selects rows 50 to 74.
            from = m_ItemsPerPage * page;
            to = from + m_ItemsPerPage - 1;
        }

        // from and to go by ref, so the paging helper can change them before they reach the
        // header.
        markupResourceGridView.DataSource = GetData(ref from, ref to, out itemCount);

        markupResourceGridView.DataBind();
    }

    /// <summary>
    /// The markup resources as list rows, searched and ordered, cut to the range from..to; the
    /// page count goes to the session under markupResourceListPageCount. With no paging (from of
    /// -1) every row is returned.
    /// </summary>
    protected System.Collections.Generic.List<MarkupResourceItem> GetData(ref int from, ref int to, out int itemCount)
    {
        using (var sdc = StudioUtilities.CreateStudioDbContext())
        {
            // An inner join, so a resource whose UserID matches no user is not listed. The row
            // type is built inside the query, which lets the search and sort in AddSearchCriteria
            // still be part of that query.
            var markupResourceQuery = sdc.MarkupResources.Join(sdc.Users,
                                                    resource => resource.UserID,
                                                    user => user.UserID,
                                                    (resource, user) => new MarkupResourceItem
                                                            {
                                                                Size = resource.Size,
                                                                CRC = resource.CRC,
                                                                MarkupID = resource.MarkupID,
                                                                UserEmail = user.Email,
                                                                Created = resource.Created,
                                                                Modified = resource.Modified,
                                                                DocumentName = resource.Document.Name,
                                                                SessionPublicID = resource.Session.PublicID
                                                            });

            // Filters and ordering are applied before paging, so each page is a slice of the
            // sorted, searched set.
            markupResourceQuery = AddSearchCriteria(markupResourceQuery);

            // The query is run while the context is still open. Both branches turn it into a list
            // inside the using block.
            if (from < 0)
            {
                var all = markupResourceQuery.ToList();
                itemCount = all.Count;
                return all;
            }

            return GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, markupResourceQuery, "markupResourceListPageCount", "markupResourceListPage", Session);
        }
    }



    /// <summary>
    /// Adds Where clauses for each search field held in the session, but only while the search flag
    /// is non-zero. It always adds an ordering, so paging works on a stable sort.
    /// </summary>
    protected IQueryable<MarkupResourceItem> AddSearchCriteria(IQueryable<MarkupResourceItem> markupResourceQuery)
    {
        int state = 0;
        if (Session["markupResourceListSearch"] != null)
            state = (int)Session["markupResourceListSearch"];

        if (state != 0)
        {
            string searchUserState = Session["markupResourceListSearchUser"] as string;
            // The user e-mail must match exactly, while the meeting ID and document name only need
            // to contain the entered text.
            if (!String.IsNullOrEmpty(searchUserState))
                markupResourceQuery = markupResourceQuery.Where(mri => mri.UserEmail == searchUserState);
            

            string searchMeetingIDState = Session["markupResourceListSearchMeeting"] as string;
            if (!String.IsNullOrEmpty(searchMeetingIDState))
                markupResourceQuery = markupResourceQuery.Where(mri => mri.SessionPublicID.Contains(searchMeetingIDState));

            string searchMarkupIDState = Session["markupResourceListSearchID"] as string;
            if (!String.IsNullOrEmpty(searchMarkupIDState))
            {
                // A text that does not parse leaves -1, and the filter then compares MarkupID with
                // -1.
                int markupID = -1;

                try
                {
                    markupID = Int32.Parse(searchMarkupIDState);
                }
                catch
                {
                }

                markupResourceQuery = markupResourceQuery.Where(mri => mri.MarkupID == markupID);
            }

            string searchMarkupResourceDocument = Session["markupResourceListSearchDocument"] as string;
            if (!String.IsNullOrEmpty(searchMarkupResourceDocument))
                markupResourceQuery = markupResourceQuery.Where(mri => mri.DocumentName.Contains(searchMarkupResourceDocument));

            string searchCreatedDateFrom = Session["markupResourceListSearchCreatedDateFrom"] as string;
            if (!String.IsNullOrEmpty(searchCreatedDateFrom))
            {
                DateTime cdf = DateTime.UtcNow;

                try
                {
                    // Entered dates count as local time and are moved to stored time. With an
                    // offset of 2, 10:00 becomes 08:00. If the date cannot be parsed, cdf stays at
                    // the current UTC time.
                    cdf = Convert.ToDateTime(searchCreatedDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                }

                markupResourceQuery = markupResourceQuery.Where(mri => mri.Created >= cdf);
            }

            string searchCreatedDateTo = Session["markupResourceListSearchCreatedDateTo"] as string;
            if (!String.IsNullOrEmpty(searchCreatedDateTo))
            {
                DateTime cdt = DateTime.UtcNow;

                try
                {
                    cdt = Convert.ToDateTime(searchCreatedDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                    // A to-date that cannot be parsed becomes 1900-01-01, so the filter keeps only
                    // rows created on or before that date.
                    cdt = new DateTime(1900, 1, 1);
                }
                markupResourceQuery = markupResourceQuery.Where(mri => mri.Created <= cdt);
            }

            string searchModifiedDateFrom = Session["markupResourceListSearchModifiedDateFrom"] as string;
            if (!String.IsNullOrEmpty(searchModifiedDateFrom))
            {
                DateTime mdf = DateTime.UtcNow;

                try
                {
                    mdf = Convert.ToDateTime(searchModifiedDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                }

                markupResourceQuery = markupResourceQuery.Where(mri => mri.Modified >= mdf);
            }

            string searchdModifiedDateTo = Session["markupResourceListSearchModifiedDateTo"] as string;
            if (!String.IsNullOrEmpty(searchdModifiedDateTo))
            {
                DateTime mdt = DateTime.UtcNow;

                try
                {
                    mdt = Convert.ToDateTime(searchdModifiedDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                    mdt = new DateTime(1900, 1, 1);
                }

                markupResourceQuery = markupResourceQuery.Where(mri => mri.Modified <= mdt);
            }
        }

        // The sort key and direction are read from the session even when search is off. Without
        // them the list is ordered by Created, newest first.
        string sortField = (string)Session["mkrlv_f"];
        string sortDir = (string)Session["mkrlv_dir"];

        if (String.IsNullOrEmpty(sortField))
            sortField = "Created";

        if (String.IsNullOrEmpty(sortDir))
            sortDir = "desc";

        // A field with no case here falls to the default, which orders by Created.
        switch (sortField)
        {
            case "UserEmail":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.UserEmail);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.UserEmail);
                break;

            case "Created":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.Created);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.Created);
                break;

            case "SessionPublicID":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.SessionPublicID);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.SessionPublicID);
                break;

            case "CRC":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.CRC);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.CRC);
                break;

            case "Modified":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.Modified);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.Modified);
                break;

            case "MarkupID":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.MarkupID);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.MarkupID);
                break;

            case "DocumentName":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.DocumentName);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.DocumentName);
                break;

            case "Size":
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.Size);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.Size);
                break;

            default:
                if (sortDir == "desc")
                    markupResourceQuery = markupResourceQuery.OrderByDescending(mri => mri.Created);
                else
                    markupResourceQuery = markupResourceQuery.OrderBy(mri => mri.Created);
                break;
        }

        

        return markupResourceQuery;
    }
    #endregion

    #region Events
    /// <summary>
    /// Runs after markupResourceGridView_Sorting has stored the new key and direction, and rebinds
    /// so AddSearchCriteria applies them to the current page.
    /// </summary>
    protected void markupResourceGridView_Sorted(object sender, EventArgs e)
    {
        int page = -1;
        if (Session["markupResourceListPage"] != null)
            page = (int)Session["markupResourceListPage"];

        // First time in
        if (page == -1 && m_ItemsPerPage > 0)
        {
            page = 0;
            Session["markupResourceListPage"] = page;
        }

        int from = 0;
        int to = 0;
        int itemCount = 0;

        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }

    /// <summary>
    /// Flips the stored direction on every click, whichever column is clicked. The first click,
    /// with nothing stored, takes the opposite of the grid's own SortDirection.
    /// </summary>
    protected void markupResourceGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView sortableGridView = (GridView)sender;

        string sortDir = (String)Session["mkrlv_dir"];

        if (String.IsNullOrEmpty(sortDir))
        {
            
            // Default to descending order on the start date
            if (sortableGridView.SortDirection == SortDirection.Ascending)
                Session["mkrlv_dir"] = "desc";
            else
                Session["mkrlv_dir"] = "asc";
        }
        else
        {

            if (sortDir == "desc")
                sortDir = "asc";
            else
                sortDir = "desc";

            Session["mkrlv_dir"] = sortDir;
        }

        // The GridView sort expression is stored as given, and AddSearchCriteria matches it
        // against its cases.
        Session["mkrlv_f"] = e.SortExpression;

        // check the header, might need to set an arrow
        UpdateSortedHeader();
    }

    /// <summary>
    /// Rows without a data item, such as the header, are skipped.
    /// </summary>
    protected void markupResourceGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.DataItem != null)
        {
            // Show Local time
            e.Row.Cells[4].Text = Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString();
            e.Row.Cells[5].Text = Convert.ToDateTime(e.Row.Cells[5].Text).AddHours(m_iLocalTimeOffset).ToString();


        }
    }

    #endregion #Events
}
