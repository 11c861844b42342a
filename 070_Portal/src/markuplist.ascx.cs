/*
 * Lists markups in a paged, sortable grid with optional search filters, and keeps all of the list
 * state in the session rather than in the page. Page_Load reads the portal settings and the search
 * flag. On a first load it builds the columns, then BindToGrid works out the row range for the
 * stored page. GetData projects the markup rows, has AddSearchOrderCriteria filter and order them,
 * and cuts them to that range, after which UpdateHeader sets the paging controls. Sorting stores
 * the field and direction under mklv_f and mklv_dir, and Sorted rebinds with them. The column
 * order is shared by CustomizeGrid, UpdateSortedHeader and the cell indexes in RowDataBound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;

public partial class Controls_markuplist : System.Web.UI.UserControl
{
    protected Controls_markuplistsearch markuplistsearch;
    protected Controls_markuplistheader markuplistheader;
    /// <summary>
    /// Rows per page. The 25 is replaced by the portal setting on every load before any binding. A
    /// value of zero or less turns paging off when no page is stored.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Hours between stored times and local display time: added to the Created and Modified cells
    /// for display, and subtracted from dates typed into the search form.
    /// </summary>
    private int m_iLocalTimeOffset = 0;
    /// <summary>
    /// Label appended to the Created and Modified headers; UpdateSortedHeader rebuilds those
    /// headers with it, so both places must produce the same text.
    /// </summary>
    private string m_sLocalTime = string.Empty;

    /// <summary>
    /// One grid row. The property names are the data fields that the columns bind to and the sort
    /// names that the sort switch and UpdateSortedHeader compare against.
    /// </summary>
    public sealed class MarkupListItem
    {
        public int          MarkupID      { get; set; }

        public string       CRC           { get; set; }
        public string       UserEmail     { get; set; }
        public string       DocumentName  { get; set; }
        public string       SessionPublicID { get; set; }
        public string       Type          { get; set; }

        public DateTime     Created       { get; set; }
        public DateTime     Modified      { get; set; }
        
        public int          Size          { get; set; }
        public int          PageNumber    { get; set; }
        /// <summary>
        /// Only rows whose Status is 0 are ever listed; AddSearchOrderCriteria filters on it.
        /// </summary>
        public int          Status        { get; set; }
        public int          ResourceCount { get; set; }
    }

    /// <summary>
    /// Settings are read first because CustomizeGrid, BindToGrid and the search filters all use the
    /// offset, label and page size.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        bool searching = false;

        // Search counts as on only when the session holds the int 1; a missing entry means off.
        if ((Session["markupListSearch"] != null) && (((int)Session["markupListSearch"]) == 1))
        {
            searching = true;
        }

        markuplistsearch.Visible = searching;

        // The same header button starts and cancels a search, so its image follows the stored
        // flag.
        if (searching)
        {
            //We're searching change the search icon so the user can cancel.
            markuplistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        }
        else
        {
            markuplistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";
        }

        // Columns and data are built only on a first request. The header and search controls
        // change session state and then redirect back to the page, so those changes arrive here as
        // first loads.
        if (!Page.IsPostBack)
        {
            // Columns must exist before binding, and before UpdateSortedHeader indexes them.
            CustomizeGrid();
            int from;
            int to;
            int itemCount;
            BindToGrid(out from, out to, out itemCount);
            UpdateHeader(from, to, itemCount);
        }

        // Runs on every load, postbacks included, and swaps the grid for the no-markups panel when
        // there are no rows.
        if (markupGridView.Rows.Count == 0)
        {
            markupGridView.Visible = false;
            panelNoMarkups.Visible = true;
        }
        else
        {
            markupGridView.Visible = true;
            panelNoMarkups.Visible = false;
        }
    }


    /// <summary>
    /// A from of -1 means BindToGrid chose no paging, so the range and every paging control are
    /// hidden instead.
    /// </summary>
    protected void UpdateHeader(int from, int to, int itemCount)
    {
        if (from == -1)
        {
            markuplistheader.ShowPaging(false);
            return;
        }

        UpdateMeetingListHeader(markuplistheader, from, to, itemCount);
    }


    /// <summary>
    /// This method updates the Markup list header with new information.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_markuplistheader markupListHeader, int from, int to, int itemCount)
    {
        // Example with 25 per page on the second page: from 25 and to 49 display as "26 - 50".
        markupListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        markupListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        // On the first page there is nothing before it. Below 2 × page size the previous page is
        // the first one, so First is redundant. With 25 per page and from 25, 26 < 50 hides First
        // but keeps Prev.
        if (from == 0)
        {
            markupListHeader.ButtonFirst.Visible = false;
            markupListHeader.ButtonPrev.Visible = false;
        }
        else if ((from + 1) < (2 * m_ItemsPerPage))
        {
            markupListHeader.ButtonFirst.Visible = false;
        }

        // If the last shown row reaches the count, there is nothing after it. Otherwise, when
        // fewer than one page remains beyond it, Next already leads to the last page. With 60
        // items and to 49, 60 − 25 = 35 < 50 hides Last only.
        if ((to + 1) >= itemCount)
        {
            markupListHeader.ButtonLast.Visible = false;
            markupListHeader.ButtonNext.Visible = false;
        }
        else
        {
            if (itemCount - m_ItemsPerPage < to + 1)
            {
                markupListHeader.ButtonLast.Visible = false;
            }
        }
    }


    /// <summary>
    /// Adds the eleven columns in a fixed order. UpdateSortedHeader's arrays and RowDataBound's
    /// cells 4 and 5, Created and Modified, rely on this order.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField bf = new BoundField();

        // The field name is passed twice; stored sort fields must match these names for the arrow
        // and the sort switch to find them.
        bf = GridViewUtilities.MakeColumn("Markup ID", "MarkupID", "MarkupID", 105, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Document", "DocumentName", "DocumentName", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Session", "SessionPublicID", "SessionPublicID", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("User E-mail", "UserEmail", "UserEmail", 200, HorizontalAlign.Left, 200, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Modified " + m_sLocalTime, "Modified", "Modified", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("CRC", "CRC", "CRC", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Size (bytes)", "Size", "Size", 85, HorizontalAlign.Left, 85, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Page", "PageNumber", "PageNumber", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Type", "Type", "Type", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Resource Count", "ResourceCount", "ResourceCount", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        markupGridView.Columns.Add(bf);

        UpdateSortedHeader();
    }


    /// <summary>
    /// Rebuilds every header from scratch, so an arrow left on a previously sorted column is
    /// removed, then appends ▲ or ▼ to the column whose field matches mklv_f.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        string sSortDirection = (string)Session["mklv_dir"];
        string sSortField = (string)Session["mklv_f"];

        // With no stored direction the headers are not rewritten, so they keep the text
        // CustomizeGrid gave them.
        if (string.IsNullOrEmpty(sSortDirection))
        {
            //No preference don't update header.
            return;
        }

        string sSortArrow = "▲";

        if (sSortDirection == "desc")
        {
            sSortArrow = "▼";
        }


        // Must list the same headers, in the same order, as CustomizeGrid.
        string[] sColumnHeaders =

        new string[11]
        {
            "Markup ID",
            "Document",
            "Session",
            "User E-mail",
            "Created " + m_sLocalTime,
            "Modified " + m_sLocalTime,
            "CRC",
            "Size (bytes)",
            "Page",
            "Type",
            "Resource Count"
                                     };

        // Field names at the same positions as the headers; a column gets the arrow when its field
        // equals the stored sort field.
        string[] sColumnFields =

        new string[11]
        {
            "MarkupID",
            "DocumentName",
            "SessionPublicID",
            "UserEmail",
            "Created",
            "Modified",
            "CRC",
            "Size",
            "PageNumber",
            "Type",
            "ResourceCount"
                                     };

        int iColumnCount = sColumnHeaders.Length;

        // Indexes grid columns directly, so the grid must hold at least these eleven columns in
        // CustomizeGrid's order.
        for (int i = 0; i < iColumnCount; i++)
        {
            markupGridView.Columns[i].HeaderText = sColumnHeaders[i];

            if (sSortField == sColumnFields[i])
            {
                DataControlField df = markupGridView.Columns[i];
                df.HeaderText += " " + sSortArrow;
            }
        }
    }


    /// <summary>
    /// Turns the stored page into a zero-based row range, binds the grid to the matching rows, and
    /// returns the range and the total for UpdateHeader.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        int page = -1; ;

        if (Session["markupListPage"] != null)
        {
            page = (int)Session["markupListPage"];
        }

        // With paging on and no stored page, it starts at page 0 and saves it, so the header
        // buttons later read a value.
        if ((page == -1) && (m_ItemsPerPage > 0))
        {
            page = 0;
            Session["markupListPage"] = page;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;

        // Only when paging is off and no page was stored does the range become -1 to -1, which
        // GetData and UpdateHeader read as "no paging".
        if (page == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            // Example: page 2 with 25 per page gives rows 50 to 74.
            from = m_ItemsPerPage * page;
            to = from + m_ItemsPerPage - 1;
        }

        // from and to go in by reference, so UpdateHeader displays whatever values GetData hands
        // back.
        System.Linq.IQueryable<MarkupListItem> query = GetData(ref from, ref to, out itemCount);
        markupGridView.DataSource = query;
        markupGridView.DataBind();
    }

    /// <summary>
    /// The markups as list rows, searched and ordered, cut to the range from..to; the page count
    /// goes to the session under markupListPageCount. With no paging (from of -1) every row is
    /// returned.
    /// </summary>
    protected IQueryable<MarkupListItem> GetData(ref int from, ref int to, out int itemCount)
    {
        var sdc = StudioUtilities.CreateStudioDbContext();
        // Builds a query of list rows from the markups, following their user, document and session
        // links. Filtering, ordering and counting are composed onto it before anything is
        // enumerated.
        var markupQuery = sdc.Markups.Select(m => new MarkupListItem
        {
            MarkupID = m.MarkupID,
            CRC = m.CRC,
            UserEmail = m.User.Email,
            DocumentName = m.Document.Name,
            SessionPublicID = m.Session.PublicID,
            Type = m.Type,
            Created = m.Created,
            Modified = m.Modified,
            Size = m.Size,
            PageNumber = m.PageNumber,
            Status = (int)m.Status,
            ResourceCount = m.ResourceCount
        });

        markupQuery = AddSearchOrderCriteria(markupQuery);

        // No paging: the full filtered and ordered query is counted and returned whole.
        if (from < 0)
        {
            itemCount = markupQuery.Count();
            return markupQuery;
        }

        // The page-count and page session keys are the ones the header's Last, Prev and Next
        // handlers read and write.
        return GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, markupQuery, "markupListPageCount", "markupListPage", Session).AsQueryable();
    }


    /// <summary>
    /// Applies the stored search filters only while the search flag is nonzero, always keeps Status
    /// 0 rows, then orders by the stored field and direction, defaulting to Created descending.
    /// </summary>
    protected IQueryable<MarkupListItem> AddSearchOrderCriteria(IQueryable<MarkupListItem> markupQuery)
    {
        int iSearching = 0;

        if (Session["markupListSearch"] != null)
        {
            iSearching = (int)Session["markupListSearch"];
        }

        if (iSearching != 0)
        {
            var email = Session["markupListSearchUser"] as string;

            // Text filters are substring matches on the trimmed text that the search form saved.
            // An empty or missing entry adds no condition.
            if (!string.IsNullOrEmpty(email))
            {
                markupQuery = markupQuery.Where(ml => (ml.UserEmail.Contains(email)));
            }

            var meeting = Session["markupListSearchMeeting"] as string;

            if (!string.IsNullOrEmpty(meeting))
            {
                markupQuery = markupQuery.Where(ml => (ml.SessionPublicID.Contains(meeting)));
            }

            var markupType = Session["markupListSearchType"] as string;

            if (!string.IsNullOrEmpty(markupType))
            {
                markupQuery = markupQuery.Where(ml => (ml.Type.Contains(markupType)));
            }

            var documentName = Session["markupListSearchDocument"] as string;

            if (!string.IsNullOrEmpty(documentName))
            {
                markupQuery = markupQuery.Where(ml => (ml.DocumentName.Contains(documentName)));
            }

            var pageNumber = Session["markupListSearchPage"] as string;

            if (!string.IsNullOrEmpty(pageNumber))
            {
                // If the stored text is not an integer, the parse fails silently and the filter
                // compares PageNumber with -1.
                int markupPageNumber = -1;

                try
                {
                    markupPageNumber = int.Parse(pageNumber);
                }
                catch { }

                markupQuery = markupQuery.Where(ml => (ml.PageNumber == markupPageNumber));
            }

            var createdDateFrom = Session["markupListSearchCreatedDateFrom"] as string;

            if (!string.IsNullOrEmpty(createdDateFrom))
            {
                // Dates are entered in local time and shifted back by the offset, the reverse of
                // RowDataBound's display shift. With an offset of 2, 10:00 becomes 08:00. If
                // parsing fails, the bound stays at the current UTC time. The from bound is
                // inclusive.
                DateTime markupCreatedDateFrom = DateTime.UtcNow;

                try
                {
                    markupCreatedDateFrom = Convert.ToDateTime(createdDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch { }

                markupQuery = markupQuery.Where(ml => (ml.Created >= markupCreatedDateFrom));
            }

            var createdDateTo = Session["markupListSearchCreatedDateTo"] as string;
            
            if (!string.IsNullOrEmpty(createdDateTo))
            {
                // The to bound is exclusive. If parsing fails, it becomes 1 January 1900, so only
                // rows created before then pass.
                DateTime markupCreatedDateTo = DateTime.UtcNow;

                try
                {
                    markupCreatedDateTo = Convert.ToDateTime(createdDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch 
                {
                    markupCreatedDateTo = new DateTime(1900, 1, 1);
                }

                markupQuery = markupQuery.Where(ml => (ml.Created < markupCreatedDateTo));
            }

            var modifiedDateFrom = Session["markupListSearchModifiedDateFrom"] as string;

            if (!string.IsNullOrEmpty(modifiedDateFrom))
            {
                DateTime markupModifiedDateFrom = DateTime.UtcNow;

                try
                {
                    markupModifiedDateFrom = Convert.ToDateTime(modifiedDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch { }

                markupQuery = markupQuery.Where(ml => (ml.Modified >= markupModifiedDateFrom));
            }

            var modifiedDateTo = Session["markupListSearchModifiedDateTo"] as string;
            
            if (!string.IsNullOrEmpty(modifiedDateTo))
            {
                // Same handling as the created range: the offset is subtracted, the bound is
                // exclusive, and an unparseable date falls back to 1900.
                DateTime markupModifiedDateTo = DateTime.UtcNow;

                try
                {
                    markupModifiedDateTo = Convert.ToDateTime(modifiedDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                    markupModifiedDateTo = new DateTime(1900, 1, 1);
                }

                markupQuery = markupQuery.Where(ml => (ml.Modified < markupModifiedDateTo));
            }
        }

        markupQuery = markupQuery.Where(ml => (ml.Status == 0));

        string sortField = (string)Session["mklv_f"];

        string sortDirection = (string)Session["mklv_dir"];

        // With no stored preference the list is ordered by Created, newest first.
        if (string.IsNullOrEmpty(sortField))
        {
            sortField = "Created";
        }

        if (string.IsNullOrEmpty(sortDirection))
        {
            sortDirection = "desc";
        }

        if (!string.IsNullOrEmpty(sortField) && !string.IsNullOrEmpty(sortDirection))
        {
            // Any direction other than "desc" sorts ascending. A field with no case, MarkupID
            // among them, falls to the default and sorts by Created.
            switch (sortField)
            {
                case "DocumentName":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.DocumentName);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.DocumentName);
                        }

                        break;
                    }
                case "SessionPublicID":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.SessionPublicID);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.SessionPublicID);
                        }

                        break;
                    }
                case "CRC":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.CRC);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.CRC);
                        }

                        break;
                    }
                case "Size":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.Size);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.Size);
                        }

                        break;
                    }
                case "Created":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.Created);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.Created);
                        }

                        break;
                    }
                case "Modified":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.Modified);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.Modified);
                        }

                        break;
                    }
                case "PageNumber":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.PageNumber);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.PageNumber);
                        }

                        break;
                    }
                case "UserEmail":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.UserEmail);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.UserEmail);
                        }

                        break;
                    }
                case "ResourceCount":
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.ResourceCount);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.ResourceCount);
                        }

                        break;
                    }
                case "Type":
                {
                    if (sortDirection == "desc")
                    {
                        markupQuery = markupQuery.OrderByDescending(ml => ml.Type);
                    }
                    else
                    {
                        markupQuery = markupQuery.OrderBy(ml => ml.Type);
                    }
                
                    break;
                }

                default:
                    {
                        if (sortDirection == "desc")
                        {
                            markupQuery = markupQuery.OrderByDescending(ml => ml.Created);
                        }
                        else
                        {
                            markupQuery = markupQuery.OrderBy(ml => ml.Created);
                        }

                        break;
                    }
            }
        }

        return markupQuery;
    }


    /// <summary>
    /// Runs after Sorting has stored the new field and direction, and rebinds with them. The stored
    /// page is kept, so the sort applies to the same page position.
    /// </summary>
    protected void markupGridView_Sorted(object sender, EventArgs e)
    {
        int page = -1;

        if (Session["markupListPage"] != null)
        {
            page = (int)Session["markupListPage"];
        }

        // Same normalisation as BindToGrid, which repeats it.
        if ((page == -1) && (m_ItemsPerPage > 0))
        {
            page = 0;
            Session["markupListPage"] = page;
        }

        int from;
        int to;
        int itemCount;
        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }


    /// <summary>
    /// Flips the stored direction on every sort click and records the clicked field. The direction
    /// flips even when a different column is clicked.
    /// </summary>
    protected void markupGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView gridView = (GridView)(sender);

        //Sorter session vars are organized like so:
        //mklv_dir = mklist_sort_direction
        //mklv_f = mklist_sort_field
        //mklv_dir values = desc, asc
        //Save the direction and sort order (ascending or descending)
        string sortDirection = (string)Session["mklv_dir"];

        // With nothing stored yet, the direction is the opposite of the grid's own SortDirection.
        if (string.IsNullOrEmpty(sortDirection))
        {
            if (gridView.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending)
            {
                Session["mklv_dir"] = "desc";
            }
            else
            {
                Session["mklv_dir"] = "asc";
            }
        }
        else
        {
            if (sortDirection == "desc")
            {
                sortDirection = "asc";
            }
            else
            {
                sortDirection = "desc";
            }

            Session["mklv_dir"] = sortDirection;
        }

        Session["mklv_f"] = e.SortExpression;

        // Headers are updated here, and the rows are rebound in markupGridView_Sorted.
        UpdateSortedHeader();
    }


    /// <summary>
    /// Header and footer rows carry no data item, so only data rows are touched.
    /// </summary>
    protected void markupGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.DataItem != null)
        {
            // Cells 4 and 5 are Created and Modified. Their rendered text is parsed back to a date
            // and shifted by the offset into local time.
            e.Row.Cells[4].Text = (Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString());
            e.Row.Cells[5].Text = (Convert.ToDateTime(e.Row.Cells[5].Text).AddHours(m_iLocalTimeOffset).ToString());
        }
    }
}
