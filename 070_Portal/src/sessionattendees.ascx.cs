/*
 * Lists the attendees of the session whose integer id comes in the mid request parameter, as a
 * sortable, paged GridView of e-mail, name, status and last-connected time. Columns are built and
 * data bound only on the first GET. Sort field and direction live in the Session keys salv_f and
 * salv_dir, and the current page lives in saListPage. Sorting flips the stored direction in the
 * Sorting event and rebinds in the Sorted event. RowDataBound turns status codes into words and
 * shifts timestamps by the portal's hour offset, and when no rows are bound the grid panel is
 * swapped for the no-entries panel.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Data.SqlClient;

public partial class Controls_sessionattendees : System.Web.UI.UserControl
{
  private string m_sSessionID = string.Empty;
  /// <summary>
  /// Fixed page size; a value of 0 or less would leave the page at -1 in BindToGrid, giving from
  /// and to of -1.
  /// </summary>
  private int m_ItemsPerPage = 125;
  private string m_sLocalTime = string.Empty;
  private int m_iLocalTimeOffset;

  protected void Page_Load(object sender, EventArgs e)
  {
    m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
    m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;

    // Convert.ToInt32 turns a missing mid into 0 and throws FormatException on a non-numeric one,
    // before any query is built.
    m_sSessionID = Request.Params["mid"];
    int iSessionID = Convert.ToInt32(m_sSessionID);

    // Visibility is reset on every request, and the row check below then decides which panel
    // shows.
    panelAttendees.Visible = true;
    panelNoEntries.Visible = false;

    if ( IsPostBack == false )
    {
      // Columns must be added before binding, and their order must match the header arrays in
      // UpdateSortedHeader.
      CustomizeGrid();
      int itemCount;
      int currentFrom;
      int currentTo;
      BindToGrid( out currentFrom, out currentTo, out itemCount );
    }

    if ( meetingAttendeesGridView.Rows.Count == 0 )
    {
      panelAttendees.Visible = false;
      panelNoEntries.Visible = true;
    }
  }

  protected void CustomizeGrid()
  {
    BoundField fieldEmail = new BoundField();
    fieldEmail = GridViewUtilities.MakeColumn("E-mail", "Email", "Email", 125, HorizontalAlign.Left, 175, HorizontalAlign.Left);
    meetingAttendeesGridView.Columns.Add(fieldEmail);

    BoundField fieldName = new BoundField();
    fieldName = GridViewUtilities.MakeColumn("Name", "Name", "Name", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
    meetingAttendeesGridView.Columns.Add(fieldName);

    BoundField fieldStatus = new BoundField();
    fieldStatus = GridViewUtilities.MakeColumn("Status", "Status", "Status", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
    meetingAttendeesGridView.Columns.Add(fieldStatus);

    BoundField fieldLastConnected = new BoundField();
    fieldLastConnected = GridViewUtilities.MakeColumn("Last Connected " + m_sLocalTime, "LastConnected", "LastConnected", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
    meetingAttendeesGridView.Columns.Add(fieldLastConnected);

    UpdateSortedHeader();
  }

  protected void UpdateSortedHeader()
  {
    // With no stored direction no sort has been chosen yet, so the plain headers set in
    // CustomizeGrid are kept.
    string dir = (string)Session["salv_dir"];
    string field = (string)Session["salv_f"];
    if (string.IsNullOrEmpty(dir))
    {
      return;
    }

    string update = "▲";
    if (dir == "desc")
    {
      update = "▼";
    }

    // Every header is rebuilt from these arrays so that a previous arrow is removed; then ▲ or ▼
    // is appended only to the column whose data field equals the stored sort field. Index i must
    // line up with the column order from CustomizeGrid.
    string[] hs = {"E-mail", "Name", "Status", "Last Connected " + m_sLocalTime};
    string[] hsf = {"Email", "Name", "Status", "LastConnected"};
    int iSize = hs.Length;
    for (int i = 0; i < iSize; ++i)
    {
      meetingAttendeesGridView.Columns[i].HeaderText = hs[i];
      if (field == hsf[i])
      {
        meetingAttendeesGridView.Columns[i].HeaderText += " " + update;
      }
    }
  }

  protected void BindToGrid( out int from, out int to, out int itemCount )
  {
    int currentPage = -1;
    if (Session["saListPage"] != null)
    {
      currentPage = (int)Session["saListPage"];
    }

    // A missing page defaults to 0 and is saved, so the first bind shows the first page.
    if( currentPage == -1 && m_ItemsPerPage > 0 )
    {
      currentPage = 0;
      Session["saListPage"] = currentPage;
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
      // Zero-based inclusive row bounds: with 125 per page, page 2 gives from 250 and to 374.
      from = m_ItemsPerPage * currentPage;
      to = from + m_ItemsPerPage - 1;
    }

    // from and to are passed by ref, so GetPage may change them.
    DataTable accData = GetData( ref from, ref to, out itemCount );
    meetingAttendeesGridView.DataSource = accData;
    meetingAttendeesGridView.DataBind();
  }

  protected DataTable GetData( ref int from, ref int to, out int itemCount )
  {
    // Connection
    Mirilix.Studio.Settings settings = Mirilix.Studio.Settings.GetFromCache();
    string conn = settings.ConnectionString;

    int sessionID = Convert.ToInt32(m_sSessionID);

    // The session id is embedded as an int, and only attendees with status 0 or 1 are listed.
    string sChatSelect = "SELECT Email, T_ATTENDEE.Name as Name, T_ATTENDEE.Status as Status, T_ATTENDEE.LastConnected as LastConnected" +
      " FROM T_ATTENDEE INNER JOIN T_USER ON T_ATTENDEE.UserID=T_USER.UserID" +
      " WHERE T_ATTENDEE.SessionID=" + sessionID + " And T_ATTENDEE.Status <= 1";

    string sortField = (string)Session["salv_f"];
    string direction = (string)Session["salv_dir"];

    if ( string.IsNullOrEmpty( sortField ) )
      sortField = "LastConnected";

    if ( string.IsNullOrEmpty( direction ) )
      direction = "desc";

    // A stored field outside the four column names falls back to LastConnected, and any direction
    // other than asc becomes desc. Only a known column name plus asc or desc reach ORDER BY.
    if ( Array.IndexOf( new string[] {"Email", "Name", "Status", "LastConnected"}, sortField ) < 0 )
      sortField = "LastConnected";

    if ( direction != "asc" )
      direction = "desc";

    if ( !string.IsNullOrEmpty( sortField ) && !string.IsNullOrEmpty( direction ) )
      sChatSelect += " Order By " + sortField + " " + direction;

    // The page and page-count session keys are handed to GetPage together with the page size.
    return GridViewUtilities.GetPage( ref from, ref to, out itemCount, m_ItemsPerPage, conn, sChatSelect, "saListPageCount", "saListPage", Session );
  }

  protected void meetingAttendeesGridView_Sorted( object sender, EventArgs e )
  {
    int currentPage = -1;
    if (Session["saListPage"] != null)
    {
      currentPage = (int)Session["saListPage"];
    }

    if( currentPage == -1 && m_ItemsPerPage > 0 )
    {
      currentPage = 0;
      Session["saListPage"] = currentPage;
    }

    int from = 0, to = 0, itemCount = 0;
    BindToGrid( out from, out to, out itemCount );
  }

  protected void meetingAttendeesGridView_Sorting( object sender, GridViewSortEventArgs e )
  {
    GridView gridView = (GridView)sender;

    // The direction toggles on every sort click, whichever column was clicked: desc becomes asc
    // and anything else becomes desc. On the very first sort the stored value is empty, so the
    // grid's own SortDirection decides, with Ascending giving desc.
    string activeDir = (string)Session["salv_dir"];
    
    if ( string.IsNullOrEmpty( activeDir ) )
    {
      if ( gridView.SortDirection == SortDirection.Ascending )
      {
        Session["salv_dir"] = "desc";
      }
      else
      {
        Session["salv_dir"] = "asc";
      }
    }
    else
    {
      if ( activeDir == "desc" )
        activeDir = "asc";
      else
        activeDir = "desc";

      Session["salv_dir"] = activeDir;
    }

    // The clicked column's sort expression becomes the stored field that GetData validates and
    // UpdateSortedHeader marks.
    Session["salv_f"] = e.SortExpression;

    UpdateSortedHeader();
  }

  protected void meetingAttendeesGridView_RowDataBound( object sender, GridViewRowEventArgs e )
  {
    // Header and footer rows have no DataItem and are skipped. Data rows have column 2 (Status)
    // mapped to words, with codes other than 0 and 1 left as numbers. Column 3 is shifted by the
    // whole-hour offset, so 10:00 with an offset of 2 shows as 12:00.
    if ( e.Row.DataItem != null )
    {
      switch ( e.Row.Cells[2].Text )
      {
        case "0":
          e.Row.Cells[2].Text = "Logged out";
          break;

        case "1":
          e.Row.Cells[2].Text = "Logged in";
          break;
      }

      // Timezone
      e.Row.Cells[3].Text = Convert.ToDateTime( e.Row.Cells[3].Text ).AddHours( m_iLocalTimeOffset ).ToString();
    }
  }
}
