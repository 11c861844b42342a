/*
 * Shows the chat history of the session given by the mid request parameter as a sortable, paged
 * GridView with sender, text, timestamp, document, page position and entry type. A
 * Controls_sessionchatheader above it shows the row range and the paging buttons. On the first GET
 * the columns are built, the page stored in scListPage is bound, and the header is set from the
 * bound range; sort state lives in sclv_f and sclv_dir. The header's buttons change scListPage and
 * redirect back, so paging arrives as a fresh GET through Page_Load. A page size of 0 or less
 * leaves the range at -1, which UpdateHeader treats as unpaged and answers by hiding the paging
 * controls.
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

public partial class Controls_sessionchat : System.Web.UI.UserControl
{
  private int m_ItemsPerPage = 25;
  private string m_sSessionID = string.Empty;
  private string m_sLocalTime = string.Empty;
  private int m_iLocalTimeOffset;

  protected void Page_Load(object sender, EventArgs e)
  {
    m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
    m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
    // Read on every request before binding; both the paging in BindToGrid and the header's range
    // arithmetic use this value.
    m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

    m_sSessionID = Request.Params["mid"];
    int iSessionID = Convert.ToInt32(m_sSessionID);

    // Reset on each request, then swapped for the no-entries panel below when nothing is bound.
    meetingChatGridView.Visible = true;
    panelNoEntries.Visible = false;

    if ( IsPostBack == false )
    {
      CustomizeGrid();
      int itemCount;
      int currentFrom;
      int currentTo;
      BindToGrid( out currentFrom, out currentTo, out itemCount );
      // Must follow BindToGrid, since it uses the range and item count that the bind returns.
      UpdateHeader( currentFrom, currentTo, itemCount );
    }

    if ( meetingChatGridView.Rows.Count == 0 )
    {
      meetingChatGridView.Visible = false;
      panelNoEntries.Visible = true;
    }
  }

  protected void UpdateHeader( int from, int to, int itemCount )
  {
    // A value of -1 marks an unpaged bind from BindToGrid.
    if ( from == -1 )
    {
      // If showing all, the header must altered to not contain paging.
      sessionchatheader.ShowPaging(false);
      return;
    }

    UpdateMeetingListHeader( sessionchatheader, from, to, itemCount );
  }

  /// <summary>
  /// Hides the paging buttons that have nowhere useful to go for the range from..to out of
  /// itemCount. With 25 per page, from 25 on the second page gives 26 &lt; 50, so First is hidden
  /// but Prev stays.
  /// </summary>
  private void UpdateMeetingListHeader( Controls_sessionchatheader chatListHeader, int from, int to, int itemCount )
  {
    // Shown one-based: from 25 and to 49 display as 26 - 50.
    chatListHeader.PageSelection.Text = ( from + 1 ) + " - " + ( to + 1 );
    chatListHeader.PageSelectionItemCount.Text = itemCount.ToString();

    // Determine the states of controls based on the values we just calculated.
    if ( from == 0 )
    {
      // We are starting at index zero, so disable going upwards (first & prev buttons).
      chatListHeader.ButtonFirst.Visible = false;
      chatListHeader.ButtonPrev.Visible = false;
    }
    else if ( from + 1 < ( 2 * m_ItemsPerPage ) )
    {
      // We are near the start on the second page. Thus, the "first" button should be hidden.
      chatListHeader.ButtonFirst.Visible = false;
    }

    // Buttons are only hidden here, never shown. With 25 per page and 90 items, the page whose
    // to+1 reaches 90 or more hides Next and Last. Page 2 has to+1 = 75 and 90 − 25 = 65 < 75, so
    // there only Last is hidden.
    if ( ( to + 1 ) >= itemCount )
    {
      // We've hit the end. Hide the "last" and "next" buttons.
      chatListHeader.ButtonLast.Visible = false;
      chatListHeader.ButtonNext.Visible = false;
    }
    else if ( ( itemCount - m_ItemsPerPage ) < ( to + 1 ) )
    {
      // We are near the end on the last-but-one page. Thus, the "last" button should be hidden.
      chatListHeader.ButtonLast.Visible = false;
    }
  }

  protected void CustomizeGrid()
  {
    BoundField field = new BoundField();
    // The column order here fixes the cell indexes used later: 3 for TimeStamp and 6 for Type in
    // RowDataBound, and the array order in UpdateSortedHeader.
    field = GridViewUtilities.MakeColumn( "User E-mail", "UserEmail", "UserEmail", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left );
    meetingChatGridView.Columns.Add(field);

    BoundField fieldUserName = new BoundField();
    fieldUserName = GridViewUtilities.MakeColumn( "User Name", "UserName", "UserName", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left );
    meetingChatGridView.Columns.Add(fieldUserName);

    BoundField fieldChatText = new BoundField();
    fieldChatText = GridViewUtilities.MakeColumn("Chat Text", "ChatText", "ChatText", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
    meetingChatGridView.Columns.Add(fieldChatText);

    BoundField fieldTimeStamp = new BoundField();
    fieldTimeStamp = GridViewUtilities.MakeColumn("Time Stamp " + m_sLocalTime, "TimeStamp", "TimeStamp", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
    meetingChatGridView.Columns.Add(fieldTimeStamp);

    BoundField fieldDocumentID = new BoundField();
    fieldDocumentID = GridViewUtilities.MakeColumn("Document ID", "DocumentID", "DocumentID", 125, HorizontalAlign.Left, 125, HorizontalAlign.Left);
    meetingChatGridView.Columns.Add(fieldDocumentID);

    BoundField fieldPDFPagePosition = new BoundField();
    fieldPDFPagePosition = GridViewUtilities.MakeColumn("Page Position", "PagePosition", "PagePosition", 375, HorizontalAlign.Left, 375, HorizontalAlign.Left);
    meetingChatGridView.Columns.Add(fieldPDFPagePosition);

    BoundField fieldType = new BoundField();
    fieldType = GridViewUtilities.MakeColumn("Type", "Type", "Type", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
    meetingChatGridView.Columns.Add(fieldType);

    UpdateSortedHeader();
  }

  protected void UpdateSortedHeader()
  {
    string dir = (string)Session["sclv_dir"];
    string field = (string)Session["sclv_f"];
    if ( string.IsNullOrEmpty( dir ) )
    {
      return;
    }

    string update = "▲";
    if (dir == "desc")
    {
      update = "▼";
    }

    // Every header is rewritten to clear an old arrow before the current sort column gets ▲ or ▼.
    string[] hs = {"User E-mail", "User Name", "Chat Text", "Time Stamp " + m_sLocalTime, "Document ID", "Page Position", "Type"};
    string[] hsf = {"UserEmail", "UserName", "ChatText", "TimeStamp", "DocumentID", "PagePosition", "Type"};
    
    int iSize = hs.Length;
    for (int i = 0; i < iSize; ++i)
    {
      meetingChatGridView.Columns[i].HeaderText = hs[i];
      if (field == hsf[i])
      {
        meetingChatGridView.Columns[i].HeaderText += " " + update;
      }
    }
  }

  protected void BindToGrid( out  int from, out int to, out int itemCount )
  {
    int currentPage = -1;
    if (Session["scListPage"] != null)
    {
      currentPage = (int)Session["scListPage"];
    }

    // A missing page becomes 0 and is saved; only a page size of 0 or less keeps -1, which gives
    // from and to of -1.
    if( currentPage == -1 && m_ItemsPerPage > 0 )
    {
      currentPage = 0;
      Session["scListPage"] = currentPage;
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
      // Zero-based inclusive bounds: page 3 with 25 per page gives from 75 and to 99.
      from = m_ItemsPerPage * currentPage;
      to = from + m_ItemsPerPage - 1;
    }

    DataTable accData = GetData( ref from, ref to, out itemCount );
    meetingChatGridView.DataSource = accData;
    meetingChatGridView.DataBind();
  }

  protected DataTable GetData( ref int from, ref int to, out int itemCount )
  {
    // Connection
    Mirilix.Studio.Settings settings = Mirilix.Studio.Settings.GetFromCache();
    string conn = settings.ConnectionString;

    // The session id is converted to int before it is placed in the WHERE clause.
    string sChatSelect = "SELECT T_USER.Email as UserEmail, T_HISTORYCHAT.UserName as UserName, ChatText, TimeStamp, " +
      "DocumentID, PagePosition, T_HISTORYCHAT.Type as Type " +
      "From T_HISTORYCHAT INNER JOIN T_USER ON T_HISTORYCHAT.UserID = T_USER.UserID " +
      " Where T_HISTORYCHAT.SessionID = " + Convert.ToInt32(m_sSessionID);

    string sortField = (string)Session["sclv_f"];
    string direction = (string)Session["sclv_dir"];

    if ( string.IsNullOrEmpty( sortField ) )
      sortField = "TimeStamp";

    if ( string.IsNullOrEmpty( direction ) )
      direction = "desc";

    // The stored field must be one of the seven column names, or TimeStamp is used instead; the
    // direction becomes desc unless it is exactly asc.
    if ( Array.IndexOf( new string[] {"UserEmail", "UserName", "ChatText", "TimeStamp", "DocumentID", "PagePosition", "Type"}, sortField ) < 0 )
      sortField = "TimeStamp";

    if ( direction != "asc" )
      direction = "desc";

    if ( !string.IsNullOrEmpty( sortField ) && !string.IsNullOrEmpty( direction ) )
      sChatSelect += " Order By " + sortField + " " + direction;

    // scListPage and scListPageCount are the same keys that the header's First, Prev, Next and
    // Last handlers read and write.
    return GridViewUtilities.GetPage( ref from, ref to, out itemCount, m_ItemsPerPage, conn, sChatSelect, "scListPageCount", "scListPage", Session );
  }

  protected void meetingChatGridView_Sorted( object sender, EventArgs e )
  {
    int currentPage = -1;
    if (Session["scListPage"] != null)
    {
      currentPage = (int)Session["scListPage"];
    }

    if( currentPage == -1 && m_ItemsPerPage > 0 )
    {
      currentPage = 0;
      Session["scListPage"] = currentPage;
    }

    // Rebinds after sorting and refreshes the header from the new range, matching the first-load
    // sequence in Page_Load.
    int from = 0, to = 0, itemCount = 0;
    BindToGrid( out from, out to, out itemCount );
    UpdateHeader( from, to, itemCount );
  }

  protected void meetingChatGridView_Sorting( object sender, GridViewSortEventArgs e )
  {
    GridView gridView = (GridView)sender;

    // The stored direction flips on each sort click, even when a different column is clicked. With
    // nothing stored, the grid's SortDirection picks the first value, with Ascending leading to
    // desc.
    string activeDir = (string)Session["sclv_dir"];

    if ( string.IsNullOrEmpty( activeDir ) )
    {
      if ( gridView.SortDirection == SortDirection.Ascending )
      {
        Session["sclv_dir"] = "desc";
      }
      else
      {
        Session["sclv_dir"] = "asc";
      }
    }
    else
    {
      if ( activeDir == "desc" )
        activeDir = "asc";
      else
        activeDir = "desc";

      Session["sclv_dir"] = activeDir;
    }

    // Stored so that GetData and UpdateSortedHeader see the clicked column on the rebind that
    // follows.
    Session["sclv_f"] = e.SortExpression;

    UpdateSortedHeader();
  }

  protected void meetingChatGridView_RowDataBound( object sender, GridViewRowEventArgs e )
  {
    if ( e.Row.DataItem != null )
    {
      // Column 6 is Type; codes 0 to 3 map to words, and any other value stays numeric. Column 3,
      // TimeStamp, is then shifted by the whole-hour offset, so 08:30 with an offset of −5 shows
      // 03:30.
      switch ( e.Row.Cells[6].Text )
      {
        case "0":
          e.Row.Cells[6].Text = "Chat";
          break;

        case "1":
          e.Row.Cells[6].Text = "Markup";
          break;

        case "2":
          e.Row.Cells[6].Text = "Document";
          break;

        case "3":
          e.Row.Cells[6].Text = "Attendee";
          break;
      }

      // Timezone
      e.Row.Cells[3].Text = Convert.ToDateTime( e.Row.Cells[3].Text ).AddHours( m_iLocalTimeOffset ).ToString();
    }
  }
}
