/*
 * Shows active documents in a paged, sortable, searchable grid and purges the rows the user ticks.
 * The page index, the search flag and criteria, and the sort field and direction are all kept in
 * ASP.NET session state, so they carry across requests. Each rebind goes through BindToGrid, which
 * works out the row range. GetData joins documents to sessions, and AddSearchOrderCriteria filters
 * and orders the query. GridViewUtilities.GetPageGeneric then cuts out the page, and UpdateHeader
 * sets the paging text and buttons. A client script makes clicking a row open that document's
 * details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class Controls_documentlist : System.Web.UI.UserControl
{
    protected Controls_documentlistsearch documentlistsearch;

    protected Controls_documentlistheader documentlistheader;

    protected GridView documentGrid;

    protected Panel panelNoDocuments;

    /// <summary>
    /// Default page size, replaced in Page_Load from the portal settings before any binding
    /// happens.
    /// </summary>
    private int m_ItemsPerPage = 25;

    /// <summary>
    /// Label appended to the Uploaded column header, both when the column is built and when the
    /// sort arrow is redrawn.
    /// </summary>
    private string m_sLocalTime = string.Empty;

    /// <summary>
    /// Hours between stored upload times and the portal's local time; added when displaying and
    /// subtracted when turning searched dates back into stored time.
    /// </summary>
    private int m_iLocalTimeOffset = 0;

    #region Helper Classes
    /// <summary>
    /// One grid row, produced by the document-session join; Status is kept only so the query can be
    /// restricted to active documents.
    /// </summary>
    public sealed class DocListItem
    {
        public DocListItem()
        {
        }

        public int Size { get; set; }
        public int Status { get; set; }
        public int DocumentID { get; set; }
        public string CRC { get; set; }
        public string FileName { get; set; }
        public string Location { get; set; }
        public string SessionPublicID { get; set; }
        public DateTime Uploaded { get; set; }
    }

    /// <summary>
    /// Document ID and session public ID taken from a ticked grid row.
    /// </summary>
    protected class DocData
    {
        protected int documentID = -1;
        protected string publicSessionID = string.Empty;

        public DocData(int docID, string publicSessionID)
        {
            this.documentID = docID;
            this.publicSessionID = publicSessionID;
        }

        public int DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        public string PublicSessionID
        {
            get { return publicSessionID; }
            set { publicSessionID = value; }
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        // Subscribed on every request, since event handlers do not survive between requests; the
        // header raises this for commands such as delete.
        documentlistheader.Notify += this.ExecuteCommand;

        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        bool showSearch = false;
        // The search panel shows only when the session flag is exactly 1, while
        // AddSearchOrderCriteria applies the criteria for any nonzero value.
        if (Session["documentListSearch"] != null && ((int)Session["documentListSearch"]) == 1)
        {
            showSearch = true;
        }
        this.documentlistsearch.Visible = showSearch;
        if (showSearch)
            this.documentlistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        else
            this.documentlistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";

        // Columns are added and data bound only on the first load; later requests rebind through
        // the sort and command handlers.
        if (!Page.IsPostBack)
        {
            CustomizeGrid();

            int from;
            int to;
            int itemCount;

            BindToGrid(out from, out to, out itemCount);

            UpdateHeader(from, to, itemCount);
        }

        // Checked on every request so that the empty-list panel replaces the grid whenever the
        // bound page has no rows.
        if (documentGrid.Rows.Count <= 0)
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
    /// <summary>
    /// A from of -1 means paging is off (page size not positive), so the paging controls are hidden
    /// and no range is shown.
    /// </summary>
    protected void UpdateHeader(int from, int to, int itemCount)
    {
        if (from == -1)
        {
            this.documentlistheader.ShowPaging(false);
            return;
        }

        UpdateMeetingListHeader(this.documentlistheader, from, to, itemCount);
    }

    /// <summary>
    /// Converts the zero-based range to one-based text, e.g. from 50 and to 74 display as "51 -
    /// 75", and hides navigation buttons that would go nowhere.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_documentlistheader documentListHeader, int from, int to, int itemCount)
    {
        documentListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        documentListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        if (from == 0)
        {
            documentListHeader.ButtonFirst.Visible = false;
            documentListHeader.ButtonPrev.Visible = false;
        }
        else if (from + 1 < (2 * m_ItemsPerPage))
        {
            documentListHeader.ButtonFirst.Visible = false;
        }

        // When the range reaches the last item there is nothing further, so Next and Last are both
        // hidden.
        if (to + 1 >= itemCount)
        {
            documentListHeader.ButtonLast.Visible = false;
            documentListHeader.ButtonNext.Visible = false;
        }
        else if (itemCount - m_ItemsPerPage < to + 1)
        {
            documentListHeader.ButtonLast.Visible = false;
        }
    }

    /// <summary>
    /// Adds the data columns after the grid's first column, so DocumentID lands at index 1, Session
    /// at 2, and Uploaded at 7; RowDataBound and GetSelectedDocuments rely on these positions.
    /// </summary>
    protected void CustomizeGrid()
    {
        BoundField bf = new BoundField();
        bf = GridViewUtilities.MakeColumn("Document ID", "DocumentID", "DocumentID", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Session", "SessionPublicID", "SessionPublicID", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Name", "FileName", "FileName", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Location", "Location", "Location", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Size (bytes)", "Size", "Size", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("CRC", "CRC", "CRC", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Uploaded " + m_sLocalTime, "Uploaded", "Uploaded", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bf);

        UpdateSortedHeader();
    }

    /// <summary>
    /// Rewrites every header and appends an arrow to the column whose field matches the stored sort
    /// field. With no stored direction it returns early, so the default Uploaded-descending order
    /// shows no arrow.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        string dir = (string)Session["dlv_dir"];
        string field = (string)Session["dlv_f"];

        if (String.IsNullOrEmpty(dir))
        {
            return;
        }

        string sortChar = "▲";
        if (dir == "desc")
        {
            sortChar = "▼";
        }

        // Index 0 is the checkbox column, which GetSelectedDocuments reads from cell 0. Both
        // arrays must stay aligned with the column order built in CustomizeGrid.
        string[] headerValues = { "", "Document ID", "Session", "Name", "Location", "Size (bytes)", "CRC", "Uploaded " + m_sLocalTime };
        string[] sortFieldValues = { "", "DocumentID", "SessionPublicID", "FileName", "Location", "Size", "CRC", "Uploaded" };

        int iCount = headerValues.Length;
        for (int i = 0; i < iCount; ++i)
        {
            this.documentGrid.Columns[i].HeaderText = headerValues[i];
            if (field == sortFieldValues[i])
            {
                this.documentGrid.Columns[i].HeaderText = this.documentGrid.Columns[i].HeaderText + " " + sortChar;
            }
        }
    }

    /// <summary>
    /// Reads or initialises the stored page index and converts it to a zero-based row range, e.g.
    /// page 2 at 25 per page gives rows 50 to 74.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        int currentPage = -1;
        if (Session["documentListPage"] != null)
        {
            currentPage = (int)(Session["documentListPage"]);
        }
        // A missing page index becomes page 0 and is saved back, but only when paging is on;
        // otherwise it stays -1 and the range becomes -1 to -1.
        if (currentPage == -1 && m_ItemsPerPage > 0)
        {
            currentPage = 0;
            Session["documentListPage"] = currentPage;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;
        if (currentPage == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            from = m_ItemsPerPage * currentPage;
            to = from + m_ItemsPerPage - 1;
        }

        // The range is passed by ref, so the values later shown in the header are whatever GetData
        // and the paging helper leave in them.
        var docItemQuery = GetData(ref from, ref to, out itemCount);

        documentGrid.DataSource = docItemQuery;
        documentGrid.DataBind();
    }

    /// <summary>
    /// Builds the document query inside a fresh database context and hands it, with the session
    /// keys for page count and page index, to the shared paging helper.
    /// </summary>
    protected IEnumerable<DocListItem> GetData(ref int from, ref int to, out int itemCount)
    {
        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            var documentQuery = context.Documents;

            var sessionQuery = context.Sessions;

            Expression<Func<Document, int>> keyDocument = document => document.Session.SessionID;
            Expression<Func<Session, int>> keySession = session => session.SessionID;

            // An inner join, so a document appears only if its session's ID matches a row in
            // Sessions.
            var docItemQuery = documentQuery.Join(
                sessionQuery,
                keyDocument,
                keySession,
                (document, session) => new DocListItem
                {
                    DocumentID = document.DocumentID,
                    Status = document.Status,
                    SessionPublicID = session.PublicID,
                    FileName = document.Name,
                    Location = document.Location,
                    Size = document.Size,
                    CRC = document.CRC,
                    Uploaded = document.Uploaded
                });

            docItemQuery = AddSearchOrderCriteria(docItemQuery);

            IEnumerable<DocListItem> results =
                GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, docItemQuery, "documentListPageCount", "documentListPage", Session);

            return results;
        }
    }

    /// <summary>
    /// Adds the optional search filters, always restricts to active documents, then applies the
    /// stored sort, defaulting to Uploaded descending.
    /// </summary>
    protected IQueryable<DocListItem> AddSearchOrderCriteria(IQueryable<DocListItem> docQuery)
    {
        int isSearch = 0;
        if (Session["documentListSearch"] != null)
        {
            isSearch = (int)(Session["documentListSearch"]);
        }
        if (isSearch != 0)
        {
            string fileName = Session["documentListSearchFileName"] as string;
            if (!string.IsNullOrEmpty(fileName))
            {
                // Contains does a substring match on the file name, as it does on the session
                // public ID below.
                docQuery = docQuery.Where((DocListItem dl) => dl.FileName.Contains(fileName));
            }

            string meeting = Session["documentListSearchMeeting"] as string;
            if (!string.IsNullOrEmpty(meeting))
            {
                docQuery = docQuery.Where((DocListItem dl) => dl.SessionPublicID.Contains(meeting));
            }

            string createdDateFrom = Session["documentListSearchCreatedDateFrom"] as string;
            if (!string.IsNullOrEmpty(createdDateFrom))
            {
                // If the From date cannot be parsed, the filter falls back to the current UTC
                // time, so only documents uploaded from now on match.
                DateTime dtFrom = DateTime.UtcNow;
                try
                {
                    // Entered dates are in local time, so the offset is subtracted to compare
                    // against stored times; with an offset of 2, local 10:00 becomes 08:00.
                    dtFrom = Convert.ToDateTime(createdDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch (Exception)
                {
                }
                docQuery = docQuery.Where((DocListItem dl) => dl.Uploaded >= dtFrom);
            }

            string createDateTo = Session["documentListSearchCreatedDateTo"] as string;
            if (!string.IsNullOrEmpty(createDateTo))
            {
                DateTime dtTo = DateTime.UtcNow;
                try
                {
                    dtTo = Convert.ToDateTime(createDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch (Exception)
                {
                    // An unparsable To date becomes 1 January 1900, which leaves only uploads
                    // before that date.
                    dtTo = new DateTime(1900, 1, 1);
                }
                docQuery = docQuery.Where((DocListItem dl) => dl.Uploaded <= dtTo);
            }
        }

        // Applied whether or not a search is active, which is why documents purged by
        // DeleteSelectedDocuments disappear on the next bind.
        docQuery = docQuery.Where((DocListItem dl) => dl.Status == (int)DocumentStatus.Active);

        string field = (string)Session["dlv_f"];
        string dir = (string)Session["dlv_dir"];

        if (String.IsNullOrEmpty(field))
        {
            field = "Uploaded";
        }

        if (String.IsNullOrEmpty(dir))
        {
            dir = "desc";
        }

        switch (field)
        {
            case "DocumentID":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.DocumentID);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.DocumentID);
                }
                break;
            case "SessionPublicID":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.SessionPublicID);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.SessionPublicID);
                }

                break;
            case "CRC":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.CRC);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.CRC);
                }
                break;
            case "Size":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.Size);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.Size);
                }
                break;
            case "FileName":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.FileName);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.FileName);
                }
                break;
            case "Location":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.Location);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.Location);
                }
                break;
            case "Uploaded":
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.Uploaded);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.Uploaded);
                }
                break;
            // Any unrecognised sort expression falls back to ordering by upload time in the stored
            // direction.
            default:
                if (dir == "desc")
                {
                    docQuery = docQuery.OrderByDescending((dl) => dl.Uploaded);
                }
                else
                {
                    docQuery = docQuery.OrderBy((dl) => dl.Uploaded);
                }
                break;
        }

        return docQuery;
    }

    /// <summary>
    /// Row click handler: ignores clicks on input elements so ticking a checkbox does not navigate.
    /// It walks up at most two parents to find the row, reads its did attribute and opens the
    /// details page, using -1 when the attribute is absent.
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

                var did = tr.getAttribute('did');
                if (did == null) did = -1;
                var url = 'DocumentDetails.aspx?did=' + did;
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected override void OnPreRender(EventArgs e)
    {
        // Registered under a fixed key, so the script block is emitted at most once per page even
        // if several instances render.
        Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "selectItem.js", _Script);
    }

    protected void documentGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows have no DataItem, so only data rows become clickable and get
        // their date converted.
        if (e.Row.DataItem != null)
        {
            e.Row.Attributes.Add("onclick", "itemclicked('', event);");
            e.Row.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            // Cell 1 holds the DocumentID column; the click script reads this attribute to build
            // the details URL.
            e.Row.Attributes.Add("did", e.Row.Cells[1].Text);
            // Cell 7 is the Uploaded column; the stored time is shifted by the offset for display,
            // e.g. 08:00 with an offset of 2 shows as 10:00.
            e.Row.Cells[7].Text = Convert.ToDateTime(e.Row.Cells[7].Text).AddHours(m_iLocalTimeOffset).ToString();
        }
    }

    /// <summary>
    /// Runs after Sorting has stored the new field and direction, and rebinds from the current page
    /// so the new order shows.
    /// </summary>
    protected void documentGrid_Sorted(object sender, EventArgs e)
    {
        int currentPage = -1;
        if (Session["documentListPage"] != null)
        {
            currentPage = (int)(Session["documentListPage"]);
        }
        if (currentPage == -1 && m_ItemsPerPage > 0)
        {
            currentPage = 0;
            Session["documentListPage"] = currentPage;
        }

        int from;
        int to;
        int itemCount;

        BindToGrid(out from, out to, out itemCount);

        UpdateHeader(from, to, itemCount);
    }

    /// <summary>
    /// Flips the stored direction on every sort click, whichever column is clicked. On the first
    /// click it inverts the grid's own direction, so the initial Ascending becomes "desc", matching
    /// the default order.
    /// </summary>
    protected void documentGrid_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView tv = (GridView)sender;

        string sortDir = (string)Session["dlv_dir"];

        if (string.IsNullOrEmpty(sortDir))
        {
            if (tv.SortDirection == SortDirection.Ascending)
            {
                Session["dlv_dir"] = "desc";
            }
            else
            {
                Session["dlv_dir"] = "asc";
            }
        }
        else
        {
            if (sortDir == "desc")
            {
                sortDir = "asc";
            }
            else
            {
                sortDir = "desc";
            }

            Session["dlv_dir"] = sortDir;
        }

        // The sort expression must be one of the field names handled in AddSearchOrderCriteria and
        // listed in UpdateSortedHeader.
        Session["dlv_f"] = e.SortExpression;

        UpdateSortedHeader();
    }

    private void DeleteSelectedDocuments()
    {
        User currentUser = (User)Session["User"];
        if (currentUser == null)
        {
            // Passing true ends the response, so nothing below runs for a timed-out session.
            Response.Redirect("Admin/Timeout.aspx", true);
        }

        List<DocData> docDataLst = GetSelectedDocuments();

        // Create the db connection(s)
        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            // Look for each item in the DB
            foreach (DocData doc in docDataLst)
            {
                // IDs with no matching document are skipped.
                Document sessionDoc = context.Documents.FirstOrDefault((d) => d.DocumentID == doc.DocumentID);

                if (sessionDoc != null)
                {
                    // Documents are marked purged rather than removed, and their content is
                    // cleared; the active-only filter then hides them from the list.
                    sessionDoc.Status = (int)DocumentStatus.Purged;
                    sessionDoc.Blob = null;

                    // Each markup on the document is marked hard-deleted and its content and popup
                    // cleared.
                    var markups = sessionDoc.Markups;
                    foreach (var markup in markups)
                    {
                        markup.Status = MarkupStatus.HardDeleted;
                        markup.Blob = null;
                        markup.Popup = null;
                    }

                    // Markup resources and sequences tied to the document are removed outright.
                    var markupResources = context.MarkupResources.Where((mr) => mr.DocumentID == sessionDoc.DocumentID);
                    foreach (var res in markupResources)
                    {
                        context.MarkupResources.Remove(res);
                    }

                    var sequences = context.Sequences.Where((s) => s.DocumentID == sessionDoc.DocumentID);
                    foreach (var sequence in sequences)
                    {
                        context.Sequences.Remove(sequence);
                    }
                }
            }

            // All status changes and removals for every ticked document are saved in this one
            // call.
            context.SaveChanges();
        }
    }

    /// <summary>
    /// Reads the checkbox in cell 0 of each row, taking the ID from cell 1 and the session ID from
    /// cell 2.
    /// </summary>
    private List<DocData> GetSelectedDocuments()
    {
        List<DocData> lst = new List<DocData>();

        foreach (GridViewRow row in this.documentGrid.Rows)
        {
            CheckBox chk = (CheckBox)row.Cells[0].FindControl("chkSelected");
            if (chk != null)
            {
                if (chk.Checked)
                {
                    int id = -1;
                    try
                    {
                        // A cell that does not parse leaves the ID at -1, so the row is left out.
                        id = Convert.ToInt32(row.Cells[1].Text);
                    }
                    catch
                    {
                    }
                    if (id != -1)
                    {
                        string publicSessionID = row.Cells[2].Text;
                        DocData doc = new DocData(id, publicSessionID);
                        lst.Add(doc);
                    }
                }
            }
        }

        return lst;
    }

    /// <summary>
    /// Only the "del" command is handled; it deletes the ticked rows, rebinds and refreshes the
    /// header, and any other command is ignored.
    /// </summary>
    private void ExecuteCommand(object sender, CommandEventArgs e)
    {
        switch (e.CommandName)
        {
            case "del":
                DeleteSelectedDocuments();
                int from;
                int to;
                int itemCount;
                BindToGrid(out from, out to, out itemCount);
                UpdateHeader(from, to, itemCount);
                return;
        }
    }
}
