/*
 * Shows a meeting session's restricted-user records in a grid, with the sort column and direction
 * kept in the ASP.NET session state under "mru_f" and "mru_dir". On first load the columns are
 * built and the rows are bound for the session id taken from the "mid" request parameter. Later
 * sort events flip the stored direction, refresh the header arrows and rebind. GetData reads the
 * rows with ADO.NET, first forcing the sort field and direction into fixed words. RowDataBound
 * turns numeric status codes into words and shifts creation times by the portal's local-time
 * offset. When the grid has no rows, a "no restricted users" panel replaces it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;

using Mirilix.Studio;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public partial class Controls_sessionrestrictedusers : System.Web.UI.UserControl
{
    /// <summary>
    /// Raw "mid" value, converted to int before each bind; a missing value converts to 0 through
    /// Convert.ToInt32.
    /// </summary>
    private string m_sSessionID = String.Empty;
    /// <summary>
    /// Suffix for the Created header, reused by UpdateSortedHeader so that rebuilt headers match
    /// the ones CustomizeGrid made.
    /// </summary>
    private string m_sLocalTime = String.Empty;
    /// <summary>
    /// Hours added to each Created time in RowDataBound; it may be negative.
    /// </summary>
    private int m_iLocalTimeOffset;
    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        m_sSessionID = Request.Params["mid"];
        meetingRestrictedUsersGridView.Visible = true;
        panelNoRestrictedUsers.Visible = false;

        // Columns and data are set up only on the first request; postbacks keep the grid's
        // existing state, and the sort handlers rebind it.
        if (!Page.IsPostBack)
        {
            CustomizeGrid();
            BindToGrid(Convert.ToInt32(m_sSessionID));
        }

        // Checked on every load, so an empty result, or an unknown session that BindToGrid never
        // binds, shows the empty-state panel instead of the grid.
        if (meetingRestrictedUsersGridView.Rows.Count == 0)
        {
            meetingRestrictedUsersGridView.Visible = false;
            panelNoRestrictedUsers.Visible = true;
        }
    }
    protected void meetingRestrictedUsersGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.DataItem != null)
        {
            // Cells[1] is the Status column, given its place by the column order in CustomizeGrid;
            // codes other than 0, 1 and 2 keep their raw text.
            switch (e.Row.Cells[1].Text)
            {
                case "0":
                    e.Row.Cells[1].Text = "Pending";
                    break;
                case "1":
                    e.Row.Cells[1].Text = "Allowed";
                    break;
                case "2":
                    e.Row.Cells[1].Text = "Denied";
                    break;
            }

            // Cells[3] is Created, parsed back from its rendered text and then shifted; for
            // example 10:00 with an offset of -5 displays as 05:00.
            DateTime time = Convert.ToDateTime(e.Row.Cells[3].Text);
            time = time.AddHours(m_iLocalTimeOffset);
            e.Row.Cells[3].Text = time.ToString();   
        }
    }

    /// <summary>
    /// Confirms through the entity context that the session exists, then binds the rows for the id
    /// that entity reports; an unknown id returns without binding, so the grid keeps its previous
    /// contents.
    /// </summary>
    protected void BindToGrid(int sessionID)
    {
        Session session;
        using (StudioDbContext studioDb = StudioUtilities.CreateStudioDbContext())
            session = StudioUtilities.GetSession(studioDb, sessionID);

        if (session == null)
            return;

        DataTable dt = GetData(session.SessionID);
        this.meetingRestrictedUsersGridView.DataSource = dt;
        this.meetingRestrictedUsersGridView.DataBind();
    }

    protected void CustomizeGrid()
    {
        BoundField bf = new BoundField();
        // The order of these four columns fixes the cell indexes used in RowDataBound (1 is
        // Status, 3 is Created) and the header indexes used in UpdateSortedHeader.
        bf = GridViewUtilities.MakeColumn("E-mail", "Email", "Email", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingRestrictedUsersGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Status", "Status", "Status", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingRestrictedUsersGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Message", "Message", "Message", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingRestrictedUsersGridView.Columns.Add(bf);

        bf = GridViewUtilities.MakeColumn("Created " + m_sLocalTime, "Created", "Created", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        meetingRestrictedUsersGridView.Columns.Add(bf);

        UpdateSortedHeader();
    }

    /// <summary>
    /// Rewrites all four headers and appends ▲, or ▼ for "desc", to the header whose field matches
    /// the stored sort; it does nothing until some direction has been stored.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        string dir = (string)Session["mru_dir"];
        string sort = (string)Session["mru_f"];
        if (string.IsNullOrEmpty(dir))
        {
            return;
        }

        string arrow = "\u25b2";
        if (dir == "desc")
            arrow = "\u25bc";

        // Both arrays must stay in the same order as the columns built in CustomizeGrid, because
        // they are matched to the columns by index.
        string[] headers = new string[4] { "E-mail", "Status", "Message", "Created " + m_sLocalTime };
        string[] sortby = new string[4] { "Email", "Status", "Message", "Created" };
        int len = headers.Length;
        for(int i = 0; i < len; i++)
        {
            meetingRestrictedUsersGridView.Columns[i].HeaderText = headers[i];
            if (sort == sortby[i])
            {
                meetingRestrictedUsersGridView.Columns[i].HeaderText = meetingRestrictedUsersGridView.Columns[i].HeaderText + " " + arrow;
            }
        }
    }

    /// <summary>
    /// Returns the session's rows ordered by a normalised sort field and direction.
    /// </summary>
    protected DataTable GetData(int sessionID)
    {
        Settings s = Settings.GetFromCache();
        string _connectionString = s.ConnectionString;
        string _selectString = "SELECT * FROM T_SessionRestrictedUser WHERE SessionID=@SessionID";

        string sort = (string)Session["mru_f"];
        string dir = (string)Session["mru_dir"];

        // A missing sort means Created and a missing direction means desc, which matches the
        // newest-first default before any click.
        if (string.IsNullOrEmpty(sort))
            sort = "Created";

        if (string.IsNullOrEmpty(dir))
            dir = "desc";

        // Only the four known field names and the words asc or desc ever reach the ORDER BY text;
        // for example sort "Foo" with dir "up" becomes "Order By Created desc".
        if (Array.IndexOf(new string[] { "Email", "Status", "Message", "Created" }, sort) < 0)
            sort = "Created";

        if (dir != "asc")
            dir = "desc";

        // After the normalisation above both values are always non-empty, so the clause is always
        // appended.
        if (!string.IsNullOrEmpty(sort) && !string.IsNullOrEmpty(dir))
        {
            _selectString = _selectString + " Order By " + sort + " " + dir;
        }

        DataSet ds = new DataSet();
        DataTable dt = new DataTable();

        using (SqlConnection sqlConn = new SqlConnection(_connectionString))
        {
            sqlConn.Open();
            SqlCommand selectCommand = new SqlCommand(_selectString, sqlConn);
            // The session id goes in as a parameter rather than as part of the query text.
            selectCommand.Parameters.AddWithValue("@SessionID", sessionID);
            SqlDataAdapter sqlda = new SqlDataAdapter {
                SelectCommand = selectCommand
            };
            sqlda.Fill(ds);
            // Fill puts the single result set into the first table of the DataSet.
            dt = ds.Tables[0];
        }

        return dt;

    }

    /// <summary>
    /// Runs after Sorting has stored the new field and direction, and rebinds with them; "mid" is
    /// read again from the request.
    /// </summary>
    protected void meetingRestrictedUsersGridView_Sorted(object sender, EventArgs e)
    {
        m_sSessionID = Request.Params["mid"];
        BindToGrid(Convert.ToInt32(m_sSessionID));
    }

    /// <summary>
    /// With no stored direction, the first click takes the reverse of the grid's own SortDirection;
    /// after that each click flips asc and desc no matter which column was clicked, so desc on
    /// Email followed by a click on Status gives asc on Status.
    /// </summary>
    protected void meetingRestrictedUsersGridView_Sorting(object sender, GridViewSortEventArgs e)
    {
        GridView view = (GridView)sender;
        string dir = (string)Session["mru_dir"];

        if (string.IsNullOrEmpty(dir))
        {
            if (view.SortDirection == SortDirection.Ascending)
            {
                Session["mru_dir"] = "desc";
            }
            else
            {
                Session["mru_dir"] = "asc";
            }
        }
        else
        {
            if (dir == "desc")
                dir = "asc";
            else
                dir = "desc";

            Session["mru_dir"] = dir;
        }

        Session["mru_f"] = e.SortExpression;
        UpdateSortedHeader();
    }

}
