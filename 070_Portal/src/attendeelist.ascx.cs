using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class Controls_attendeelist : System.Web.UI.UserControl
{
    protected Controls_attendeelistsearch attendeelistsearch;
    protected Controls_attendeelistheader attendeelistheader;
    protected GridView attendeeGridView;
    protected Panel panelNoAttendees;

    private int m_ItemsPerPage = 25;

    private string m_sLocalTime = String.Empty;
    private int m_iLocalTimeOffset;

    public sealed class AttendeeListItem
    {
        public string UserEmail { get; set; }
        public string SessionPublicID { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public DateTime LastConnected { get; set; }
    }

    #region Page

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;

        // Set the items-per-page from the site settings
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        // Hide or display the Advanced Search component based on the items stored in the session
        bool bShowAdvSearch = false;
        // The session flag 1 marks the advanced search panel as open. A missing value or any other
        // value keeps it closed.
        if ( (Session["attendeeListSearch"] != null) && ((int)(Session["attendeeListSearch"]) == 1) )
        {
            // The advanced search is being displayed
            bShowAdvSearch = true;
        }
        attendeelistsearch.Visible = bShowAdvSearch;

        // Change the advanced search button text based on whether or not it is shown
        if ( bShowAdvSearch )
        {
            // The button text holds markup, so the toggle shows an icon for cancel or search.
            this.attendeelistheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        }
        else
        {
            this.attendeelistheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";
        }

        // Bind the data to the grid
        if ( !Page.IsPostBack )
        {
            // Columns are only added on the first load, so this runs only when the page is not a
            // postback.
            CustomizeGrid();

            // Get the grid and header pages and item counts
            int iFrom = 0;
            int iTo = 0;
            int iItemCount = 0;
            
            BindToGrid( out iFrom, out iTo, out iItemCount );

            UpdateHeader( iFrom, iTo, iItemCount );
        }

        // Display the data-related header components
        if ( attendeeGridView.Rows.Count == 0 )
        {
            attendeeGridView.Visible = false;
            panelNoAttendees.Visible = true;
        }
        else
        {
            // Display the attendeeGridView
            attendeeGridView.Visible = true;
            panelNoAttendees.Visible = false;
        }

    }
    
    protected void UpdateHeader( Int32 from, Int32 to, Int32 itemCount )
    {
        // A from of -1 means every row is shown on one page. This only happens when items per page
        // is zero or less.
        if ( from == -1 )
        {
            attendeelistheader.ShowPaging( false );
        }
        else
        {
            // The attendeelistheader is being displayed

            // Update the attendeelistheader control
            UpdateAttendeeListHeader( attendeelistheader, from, to, itemCount );
        }
    }

    private void UpdateAttendeeListHeader( Controls_attendeelistheader attendeeListHeader,
                                       Int32 from, Int32 to, Int32 itemCount )
    {
        // Display the page range and the total list count
        attendeeListHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        attendeeListHeader.PageSelectionItemCount.Text = itemCount.ToString();

        // Hide the header pagination buttons as necessary
        if ( from == 0 )
        {
            // Hide the Last and First buttons since we are on the first page
            attendeeListHeader.ButtonFirst.Visible = false;
            attendeeListHeader.ButtonPrev.Visible = false;
        }
        else if ( (from + 1) < (2*m_ItemsPerPage) )
        {
            attendeeListHeader.ButtonFirst.Visible = false;
        }

        // The total can be smaller than the page end, for example 10 items against to 24, so >= is
        // used rather than ==.
        if ( to + 1 >= itemCount )
        {
            // Hide the Next and Last buttons since we are on the last page
            attendeeListHeader.ButtonLast.Visible = false;
            attendeeListHeader.ButtonNext.Visible = false;
        }
        else
        {
            // Last is hidden when the final page is only one step away. With 60 items and to 49,
            // 60 - 25 = 35 < 50, so Next alone reaches it.
            if ( itemCount - m_ItemsPerPage < to + 1 )
            {
                attendeeListHeader.ButtonLast.Visible = false;
            }
        }
    }

    protected void CustomizeGrid()
    {
        BoundField bFld = new BoundField();

        bFld = GridViewUtilities.MakeColumn("User E-mail", "UserEmail", "UserEmail", 275, HorizontalAlign.Left, 275, HorizontalAlign.Left);
        attendeeGridView.Columns.Add(bFld);

        bFld = GridViewUtilities.MakeColumn("Name", "Name", "Name", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        attendeeGridView.Columns.Add(bFld);

        bFld = GridViewUtilities.MakeColumn("Session", "SessionPublicID", "SessionPublicID", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        attendeeGridView.Columns.Add(bFld);

        bFld = GridViewUtilities.MakeColumn("Status", "Status", "Status", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        attendeeGridView.Columns.Add(bFld);

        bFld = GridViewUtilities.MakeColumn("Last Connected " + m_sLocalTime, "LastConnected", "LastConnected", 175, HorizontalAlign.Left, 175, HorizontalAlign.Left);
        attendeeGridView.Columns.Add(bFld);

        // Update the sorted header
        UpdateSortedHeader();
    }

    protected void UpdateSortedHeader()
    {
        // Determine the sorted column and direction as defined in the session
        string sSortDir = (string) Session["allv_dir"];
        string sSortedExp = (string) Session["allv_f"];

        if ( (sSortDir == null) || (sSortDir == string.Empty) )
            return;

        const string sSortDirImgAsc = "▲";
        const string sSortDirImgDesc = "▼";
        string sSortDirImg = sSortDirImgAsc;

        if ( sSortDir == "desc" )
            sSortDirImg = sSortDirImgDesc;

        // Compare the strings to see if we need to add the sort symbol
        string[] arrDataFields = new string[] { "User E-mail", "Name", "Session", "Status", "Last Connected " + this.m_sLocalTime };
        string[] arrSortFields = new string[] { "UserEmail", "Name", "SessionPublicID", "Status", "LastConnected" };

        Int32 iCount = arrDataFields.Length;
        for ( Int32 i = 0; i < iCount; i++ )
        {
            // Every header is reset first so that an arrow from an earlier sort does not remain.
            // Both arrays must keep the column order used in CustomizeGrid.
            attendeeGridView.Columns[i].HeaderText = arrDataFields[i];
            if (sSortedExp == arrSortFields[i])
            {
                DataControlField df = attendeeGridView.Columns[i];
                df.HeaderText = df.HeaderText + " " + sSortDirImg;
            }
        }
    }

    protected void BindToGrid( out int from, out int to, out int itemCount )
    {
        // Determine the specific page that the user would like to display. A 
        // negative number indicates that the user would like to display all
        // invitees.
        int nPage = -1;
        if ( Session["attendeeListPage"] != null )
        {
            nPage = (int) Session["attendeeListPage"];
        }

        // If the session page number is -1 reset it to 0
        if ( nPage == -1 && m_ItemsPerPage > 0 )
        {
            nPage = 0;
            Session["attendeeListPage"] = nPage;
        }

        itemCount = 0;

        // Determine the from and to indices if the page number is not -1
        from = 0;
        to = m_ItemsPerPage - 1;
        if ( nPage == -1 )
        {
            from = -1;
            to = -1;
        }
        else
        {
            // For example, page 2 with 25 per page gives from 50 and to 74.
            from = m_ItemsPerPage * nPage;
            to = from + m_ItemsPerPage - 1;
        }
        

        // Get the data and bind it to the grid
        attendeeGridView.DataSource = GetData(ref from, ref to, out itemCount);
        attendeeGridView.DataBind();
    }

    protected List<AttendeeListItem> GetData( ref int from, ref int to, out int itemCount )
    {
        using (StudioDbContext sdc = StudioUtilities.CreateStudioDbContext())
        {
            var attendeeQuery = sdc.Attendees.Join( sdc.Users, 
                                                        attendee => attendee.User.UserID, 
                                                        user => user.UserID, ( attendee, user ) => new { attendee, user } )
                                                 .Join( sdc.Sessions, 
                                                        attendeeUser => attendeeUser.attendee.Session.SessionID, 
                                                        session => session.SessionID, 
                                                        ( attendeeUser, session ) => new AttendeeListItem
                                                                {
                                                                    UserEmail = attendeeUser.user.Email,
                                                                    SessionPublicID = session.PublicID,
                                                                    Name = attendeeUser.attendee.Name,
                                                                    Status = (int)attendeeUser.attendee.Status,
                                                                    LastConnected = attendeeUser.attendee.LastConnected
                                                                } );

            // Add the search criteria
            attendeeQuery = AddSearchCriteria( attendeeQuery );

            // from and to are passed by ref, so the values UpdateHeader shows are the ones this call
            // leaves behind. The page and page count are kept in session under the two named keys.
            var attendees = GridViewUtilities.GetPageGeneric(ref from, ref to, m_ItemsPerPage, out itemCount, attendeeQuery, "attendeeListPageCount", "attendeeListPage", Session);
            // The context is disposed right after paging, so the rows must already be loaded into the
            // returned list by this point.
            return attendees;
        }
    }

    protected IQueryable<AttendeeListItem> AddSearchCriteria(IQueryable<AttendeeListItem> attendeeQuery)
    {
        int nAttendeeListSearch = 0;
        if ( Session["attendeeListSearch"] != null )
        {
            nAttendeeListSearch = (int)Session["attendeeListSearch"];
        }

        HttpSessionState session = this.Session;

        // Stored search values are only applied while advanced search is switched on. Hiding the
        // search leaves them in session without using them.
        if(nAttendeeListSearch != 0)
        {
             // Add the Email search criteria
            string sEmail = session["attendeeListSearchUserEmail"] as String;
            if ( !string.IsNullOrEmpty(sEmail) )
            {
                attendeeQuery = attendeeQuery.Where(ali => ali.UserEmail == sEmail);
            }

            // Add the Name search criteria
            string sName = session["attendeeListSearchUserName"] as String;
            if ( !string.IsNullOrEmpty(sName) )
            {
                attendeeQuery = attendeeQuery.Where(ali => ali.Name == sName);
            }

            // Add the MeetingID search criteria
            string sPublicID = session["attendeeListSearchMeeting"] as String;
            if ( !string.IsNullOrEmpty(sPublicID) )
            {
                // The session ID matches on a substring, while e-mail and name must match exactly.
                attendeeQuery = attendeeQuery.Where(ali => ali.SessionPublicID.Contains(sPublicID));
            }

            // Add the Status search criteria
            string sStatus = session["attendeeListSearchStatus"] as String;
            if ( !string.IsNullOrEmpty(sStatus) )
            {
                // Status text other than "logged in" or "logged out" adds no status filter.
                switch (sStatus.ToLower())
                {
                    case "logged in":
                        attendeeQuery = attendeeQuery.Where(ali => ali.Status == 1);
                        break;

                    case "logged out":
                        attendeeQuery = attendeeQuery.Where(ali => ali.Status == 0);
                        break;

                    default:
                        break;
                }
            }

            string sCreatedDateFrom = session["attendeeListSearchCreatedDateFrom"] as String;
            if ( !string.IsNullOrEmpty(sCreatedDateFrom) )
            {
                DateTime dtCreatedDateFrom = DateTime.UtcNow;
                try
                {
                    // The typed date is local time, so the offset is subtracted to compare it with
                    // the stored value. For example, with an offset of 2, an entry of 10:00 is
                    // matched against 08:00. If the text does not parse, the lower bound stays at
                    // the current UTC time.
                    dtCreatedDateFrom = Convert.ToDateTime(sCreatedDateFrom).AddHours(-m_iLocalTimeOffset);
                }
                catch{}
                attendeeQuery = attendeeQuery.Where(ali => ali.LastConnected >= dtCreatedDateFrom);
            }

            // Add the Created search criteria - DateTo
            string sCreatedDateTo = session["attendeeListSearchCreatedDateTo"] as String;
            if ( !string.IsNullOrEmpty(sCreatedDateTo) )
            {
                DateTime dtCreatedDateTo = DateTime.UtcNow;
                try
                {
                    dtCreatedDateTo = Convert.ToDateTime(sCreatedDateTo).AddHours(-m_iLocalTimeOffset);
                }
                catch
                {
                    // If the upper date does not parse, the bound becomes 1900-01-01. Any row
                    // connected after that date is then excluded.
                    dtCreatedDateTo = new DateTime(1900, 1, 1);
                }
                attendeeQuery = attendeeQuery.Where(ali => ali.LastConnected <= dtCreatedDateTo);
            }
        }

        //In addition to the search criteria, we want to filter out deleted attendees and only return live attendees.
        attendeeQuery = attendeeQuery.Where(ali => ali.Status < 4);

        // Add the sorting order
        string sSortedExp = (string) Session["allv_f"];
        string sSortedDir = (string) Session["allv_dir"];

        // Set to default sort if Session vars are null
        if ( string.IsNullOrEmpty(sSortedExp) )
            sSortedExp = "LastConnected";

        if ( string.IsNullOrEmpty(sSortedDir) )
            sSortedDir = "desc";

        switch (sSortedExp)
        {
            case "UserEmail":
                attendeeQuery = sSortedDir == "desc" ? attendeeQuery.OrderByDescending( x => x.UserEmail ) : attendeeQuery.OrderBy( x => x.UserEmail );
                break;

            case "Name":
                attendeeQuery = sSortedDir == "desc" ? attendeeQuery.OrderByDescending( x => x.Name ) : attendeeQuery.OrderBy( x => x.Name );
                break;

            case "SessionPublicID":
                attendeeQuery = sSortedDir == "desc" ? attendeeQuery.OrderByDescending( x => x.SessionPublicID ) : attendeeQuery.OrderBy( x => x.SessionPublicID );
                break;

            case "Status":
                attendeeQuery = sSortedDir == "desc" ? attendeeQuery.OrderByDescending( x => x.Status ) : attendeeQuery.OrderBy( x => x.Status );
                break;

            case "LastConnected":
                attendeeQuery = sSortedDir == "desc" ? attendeeQuery.OrderByDescending( x => x.LastConnected ) : attendeeQuery.OrderBy( x => x.LastConnected );
                break;

            default:
                // Set the default to sort by LastConnected Col
                attendeeQuery = sSortedDir == "desc" ? attendeeQuery.OrderByDescending( x => x.LastConnected ) : attendeeQuery.OrderBy( x => x.LastConnected );
                break;
        }

        return attendeeQuery;
    }

    #endregion

    #region FormAndDocCtrl_Events
    protected void attendeeGridView_Sorted( Object sender, EventArgs e )
    {
        // Determine the current page
        int nPage = -1;
        if ( Session["attendeeListPage"] != null )
        {
            nPage = (int) Session["attendeeListPage"];
        }

        // If the session page number is -1 reset it to 0
        if ( nPage == -1 && m_ItemsPerPage > 0 )
        {
            nPage = 0;
            Session["attendeeListPage"] = nPage;
        }

        int iFrom;
        int iTo;
        int iItemCount;

        // The grid is rebound after sorting so that the new order and header arrows apply to the
        // current page.
        BindToGrid( out iFrom, out iTo, out iItemCount );

        UpdateHeader( iFrom, iTo, iItemCount );
    }

    protected void attendeeGridView_Sorting( Object sender, GridViewSortEventArgs e )
    {
        GridView gvwGridView = (GridView) sender;

        // Get the current sort expression
        string sSortDir = (string) Session["allv_dir"];

        // Save the Sort Expression and toggle the sort direction
        if ( string.IsNullOrEmpty(sSortDir) )
        {
            // Set the direction based on the grid view's configuration
            if ( gvwGridView.SortDirection == SortDirection.Ascending )
                Session["allv_dir"] = "desc";
            else
                Session["allv_dir"] = "asc";
        }
        else
        {
            // Toggle the sort direction
            if (sSortDir == "desc")
                sSortDir = "asc";
            else
                sSortDir = "desc";

            Session["allv_dir"] = sSortDir;
        }

        // Save the sort expression
        Session["allv_f"] = e.SortExpression;
        
        // Update the header
        UpdateSortedHeader();
    }



    protected void attendeeGridView_RowDataBound( Object sender, GridViewRowEventArgs e )
    {
        // DataItem is null for header and footer rows, which have no status or date cells to
        // convert.
        if(e.Row.DataItem != null)
        {
            switch(e.Row.Cells[3].Text)
            {
                case "0":
                    e.Row.Cells[3].Text = "Logged out";
                    break;
                case "1":
                    e.Row.Cells[3].Text = "Logged in";
                    break;
            }
            // Cells[4] is the Last Connected column because CustomizeGrid adds it fifth. The
            // stored value is shifted by the portal offset for display, which is the reverse of
            // the shift applied to the date filters.
            e.Row.Cells[4].Text = Convert.ToDateTime(e.Row.Cells[4].Text).AddHours(m_iLocalTimeOffset).ToString();
        }
    }
    #endregion
}
