/*
 * Lists the documents of the session given by the "mid" parameter in a paged, sortable grid. On
 * first load it adds the columns, marks the sorted header and binds a page of rows, with GetData
 * building a SQL query for the session and handing it to a shared paging helper. The sort column,
 * direction and page number live in session state under "sdlv_f", "sdlv_dir" and "sdListPage", so
 * they outlast postbacks and are shared by the handlers. Each data row carries the document and
 * session IDs as attributes, and a registered script turns a row click into navigation to
 * DocumentDetails.aspx.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using Mirilix.Studio.Data;
using Mirilix.Core.Utilities.Collaboration;

public class Controls_sessiondocuments : System.Web.UI.UserControl
{
    protected Panel panelDocumentsGrid;
    protected GridView meetingDocumentsGridView;
    protected Panel panelNoEntries;

    private string m_sSessionID = string.Empty;
    private string m_sPrev = string.Empty;
    /// <summary>
    /// Rows per page; a value of 0 or less keeps the page at -1 in BindToGrid, which then requests
    /// from and to of -1.
    /// </summary>
    private int m_ItemsPerPage = 125;
    private string m_sLocalTime = string.Empty;
    /// <summary>
    /// Hours added to each upload time before it is shown.
    /// </summary>
    private int m_iLocalTimeOffset;

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;

        m_sSessionID = Request.Params["mid"];
        m_sPrev = Request.Params["prev"];
        int sid = Convert.ToInt32(m_sSessionID);

        panelDocumentsGrid.Visible = true;
        panelNoEntries.Visible = false;

        // Columns and data are set up only on first load; on postbacks the grid is rebound only by
        // the sort handlers.
        if (!this.Page.IsPostBack)
        {
            CustomizeGrid();

            int from = 0;
            int to = 0;
            int itemCount = 0;
            BindToGrid(out from, out to, out itemCount);
        }

        // Checked on every request, so an empty grid swaps in the no-entries panel.
        if (meetingDocumentsGridView.Rows.Count == 0)
        {
            panelDocumentsGrid.Visible = false;
            panelNoEntries.Visible = true;
        }
    }

    protected void CustomizeGrid()
    {
        BoundField field = new BoundField();
        field = GridViewUtilities.MakeColumn("Document ID", "DocumentID", "DocumentID", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        field = GridViewUtilities.MakeColumn("Name", "Name", "Name", 225, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        field = GridViewUtilities.MakeColumn("Location", "Location", "Location", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        field = GridViewUtilities.MakeColumn("Size (bytes)", "Size", "Size", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        field = GridViewUtilities.MakeColumn("CRC", "CRC", "CRC", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        // The local-time label is part of the header text, so UpdateSortedHeader must build the
        // same string when it rewrites the headers.
        field = GridViewUtilities.MakeColumn("Uploaded " + m_sLocalTime, "Uploaded", "Uploaded", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        field = GridViewUtilities.MakeColumn("Source", "Source", "Source", 225, HorizontalAlign.Left, 225, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        field = GridViewUtilities.MakeColumn("Status", "Status", "Status", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
        meetingDocumentsGridView.Columns.Add(field);

        UpdateSortedHeader();
    }

    /// <summary>
    /// Rewrites every header and appends ▲ or ▼ to the one whose column matches the stored sort
    /// field; with no stored direction the headers stay as they are.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        string sortDir = (string)Session["sdlv_dir"];
        string sortCol = (string)Session["sdlv_f"];

        if (string.IsNullOrEmpty(sortDir)) { return; }

        string indicator = "▲";
        if (sortDir == "desc") { indicator = "▼"; }

        // Both arrays start with an empty entry for grid column 0, so the eight added columns sit
        // at 1 to 8, the same cell indexes RowDataBound reads; the two arrays must stay aligned
        // entry by entry.
        string[] headers =
        {
             string.Empty
            ,"Document ID" ,"Name", "Location"
            ,"Size (bytes)", "CRC" ,"Uploaded " + m_sLocalTime ,"Source" ,"Status"
        };

        string[] columns =
        {
             string.Empty
            ,"DocumentID"  ,"Name", "Location"
            ,"Size"      ,"CRC"      ,"Uploaded"      ,"Source"      ,"Status"
        };

        int i;
        int max = headers.Length;
        for (i = 0; i < max; i++)
        {
            meetingDocumentsGridView.Columns[i].HeaderText = headers[i];
            if (sortCol == columns[i])
            {
                DataControlField df = meetingDocumentsGridView.Columns[i];
                df.HeaderText += " " + indicator;
            }
        }
    }

    /// <summary>
    /// Turns the stored page number into an inclusive row range: with 125 rows per page, page 2
    /// gives from 250 and to 374.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        int page = -1;
        if (Session["sdListPage"] != null)
        {
            page = (int)Session["sdListPage"];
        }

        // With no stored page, the first page (0) is used and saved.
        if (page == -1 && m_ItemsPerPage > 0)
        {
            page = 0;
            Session["sdListPage"] = page;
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
            from = m_ItemsPerPage * page;
            to = from + m_ItemsPerPage - 1;
        }

        // GetData may change from and to, and it sets itemCount; neither caller uses the three
        // values afterwards.
        DataTable table = GetData(ref from, ref to, out itemCount);

        this.meetingDocumentsGridView.DataSource = table;
        this.meetingDocumentsGridView.DataBind();
    }


    /// <summary>
    /// Fetch the requested paged data and return as a DataTable
    /// </summary>
    /// <param name="from">Input parameter. Specifies the starting index for returned data.</param>
    /// <param name="to">Input parameter. Specifies the end index for returned data.</param>
    /// <param name="itemCount">Output parameter. Total items available for this query.</param>
    protected DataTable GetData(ref int from, ref int to, out int itemCount)
    {
        Mirilix.Studio.Settings settings = Mirilix.Studio.Settings.GetFromCache();
        string connectionString = settings.ConnectionString;

        // sid is an int, so only a number ends up in the WHERE clause.
        int sid = Convert.ToInt32(m_sSessionID);

        string sqlCmd = @"SELECT * FROM T_DOCUMENT WHERE SessionID=" + sid;
        
        // Handle sorting
        string sortColumn = (string)Session["sdlv_f"];
        string sortDir = (string)Session["sdlv_dir"];
        string[] sortableColumns = { "DocumentID", "Name", "Location", "Size", "CRC", "Uploaded", "Source", "Status", "Created" };
        // Only names in this list reach the ORDER BY text; an empty or unknown field falls back to
        // Created, and any direction other than asc becomes desc.
        if (string.IsNullOrEmpty(sortColumn) || Array.IndexOf(sortableColumns, sortColumn) < 0) { sortColumn = "Created"; }
        if (sortDir != "asc") { sortDir = "desc"; }
        if (!string.IsNullOrEmpty(sortColumn) && !string.IsNullOrEmpty(sortDir))
        {
            sqlCmd += " Order By " + sortColumn + " " + sortDir;
        }
        
        // The helper receives the query, the page size, the session object and the two key names
        // used for page state.
        return GridViewUtilities.GetPage(ref from, ref to, out itemCount, m_ItemsPerPage, connectionString, sqlCmd, 
            "sdListPageCount",
            "sdListPage",
            Session);

    }

    /// <summary>
    /// The grid raises Sorted after Sorting has stored the new field and direction, so this rebinds
    /// with them on the stored page.
    /// </summary>
    protected void meetingDocumentsGridView_Sorted(object sender, EventArgs e)
    {
        int page = -1;
        if (Session["sdListPage"] != null)
        {
            page = (int)Session["sdListPage"];
        }

        if (page == -1 && m_ItemsPerPage > 0)
        {
            page = 0;
            Session["sdListPage"] = page;
        }

        int from;
        int to;
        int itemCount;
        BindToGrid(out from, out to, out itemCount);
    }
    /// <summary>
    /// Toggles the stored direction on every click, whichever column is clicked: stored desc
    /// becomes asc and asc becomes desc. With nothing stored, the grid's own direction is inverted,
    /// so Ascending stores desc.
    /// </summary>
    protected void meetingDocumentsGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView gv = (GridView)sender;
        
        string sortDir = (string)Session["sdlv_dir"];
        if (string.IsNullOrEmpty(sortDir))
        {
            if (gv.SortDirection == SortDirection.Ascending)
            {
                Session["sdlv_dir"] = "desc";
            }
            else
            {
                Session["sdlv_dir"] = "asc";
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
            Session["sdlv_dir"] = sortDir;
        }
        // Stored before UpdateSortedHeader runs so the header marks the newly chosen column.
        Session["sdlv_f"] = e.SortExpression;

        UpdateSortedHeader();
    }

    protected void meetingDocumentsGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows have no data item, so only data rows get the attributes and the
        // text conversions.
        if (e.Row.DataItem != null)
        {
            // itemclicked comes from _Script and reads the did, mid and prev attributes added
            // below.
            e.Row.Attributes.Add("onclick", "itemclicked('', event);");
            // the following attributes are URL params for DocumentDetails
            e.Row.Attributes.Add("did", e.Row.Cells[1].Text);
            e.Row.Attributes.Add("mid", this.m_sSessionID);

            // With no prev attribute, the script leaves prev off the URL.
            if (!string.IsNullOrEmpty(m_sPrev))
            {
                e.Row.Attributes.Add("prev", m_sPrev);
            }

            // Time computations based on selected timezone for page
            e.Row.Cells[6].Text = Convert.ToDateTime(e.Row.Cells[6].Text).AddHours(m_iLocalTimeOffset).ToString();

            // Text from values
            e.Row.Cells[8].Text = Enum.GetName(typeof(DocumentStatus), Convert.ToInt32(e.Row.Cells[8].Text));
        }
    }

    /// <summary>
    /// Row click handler: clicks on INPUT elements are ignored. Otherwise it climbs at most two
    /// parents to reach the TR, builds DocumentDetails.aspx?did=…&amp;mid=…&amp;prev=… from its
    /// attributes, using -1 when did is absent, navigates there and asks the parent window to
    /// resize the TabbedPanel frame.
    /// </summary>
    private readonly string _Script = "<script type='text/javascript'>\r\n" +
                                "            function itemclicked(param, event)\r\n" +
                                "            {\r\n" +
                                "                event = event || window.event;\r\n" +
                                "                var target = event.srcElement || event.target;\r\n" +
                                "                if (target.tagName == 'INPUT')\r\n" +
                                "                    return;\r\n" +
                                "\r\n" +
                                "                var tr = target;\r\n" +
                                "                if (tr.tagName != 'TR')\r\n" +
                                "                    tr = target.parentNode;\r\n" + 
                                "                \r\n" +
                                "                if (tr.tagName != 'TR')\r\n" +
                                "                    tr = target.parentNode.parentNode;\r\n" +
                                "\r\n" +
                                "                var did = tr.getAttribute('did');\r\n" +
                                "                if (did == null) did = -1;\r\n" +
                                "                var url = 'DocumentDetails.aspx?did=' + did;\r\n" +
                                "                var mid = tr.getAttribute('mid');\r\n" +
                                "                if (mid != null)\r\n" +
                                "                    url += '&mid=' + mid;\r\n" +
                                "                var prev = tr.getAttribute('prev');\r\n" +
                                "                if (prev != null)\r\n" +
                                "                    url += '&prev=' + prev;\r\n" +
                                "\r\n" +
                                "                document.location.href = url;\r\n" +
                                "                window.parent.bbSetFrameSize('TabbedPanel');\r\n" +
                                "            }\r\n" +
                                "         </script>";
    
    protected override void OnPreRender(EventArgs e)
    {
        // Registered under a fixed type and key, so the block is written once per page even if the
        // control appears more than once.
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "selectItem.js", this._Script);
    }
}
