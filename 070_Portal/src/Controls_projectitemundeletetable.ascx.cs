/*
 * Shows deleted project items in a paged, sortable grid and lets an administrator restore one of
 * them. Page_Load reads the portal settings; on the first request it builds the columns, binds one
 * page of rows and fills the paging header. The sorting events store the field and direction in
 * session and then rebind. AddSearchOrderCriteria turns search values kept in session into query
 * filters and an ordering, and the row handler shifts the two date cells to local time. The
 * undelete click finds the row whose button was pressed and calls UnDelete, which checks the
 * Administrator role before restoring the subtree.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.WebControls;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

public partial class Controls_projectitemundeletetable : System.Web.UI.UserControl
{
    /// <summary>
    /// Items per page. The 25 is only a starting value, because Page_Load replaces it with the
    /// portal setting before any paging math runs.
    /// </summary>
    private int m_ItemsPerPage = 25;
    /// <summary>
    /// Hours between local time and the stored times. It is added when dates are shown and
    /// subtracted when search dates are turned into query bounds.
    /// </summary>
    private int m_iLocalTimeOffset;
    /// <summary>
    /// Label text appended to the two date column headers. UpdateSortedHeader must build the same
    /// header strings so that its rewrite matches what CustomizeGrid created.
    /// </summary>
    private string m_sLocalTime = System.String.Empty;
    /// <summary>
    /// Row click handler registered in OnPreRender. Clicks on INPUT elements are ignored so the row
    /// buttons still work. Otherwise it climbs at most two parents from the clicked element to find
    /// the TR, reads its did attribute (−1 when absent), goes to the details page and asks the
    /// parent frame to resize.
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

    /// <summary>
    /// Settings are read and the header event is hooked on every request, before any binding,
    /// because the grid and header code below use these values.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        m_sLocalTime = GlobalSettings.PortalSettings.LocalTime;
        m_iLocalTimeOffset = GlobalSettings.PortalSettings.LocalTimeOffset;
        projectitemundeletetableheader.Notify += new Controls_projectitemundeletetableheader.DelegateNotify(ExecuteCommand);
        m_ItemsPerPage = GlobalSettings.PortalSettings.ItemsPerPage;

        bool blVisible = false;
        // The search panel and the header's search button follow a session flag. Only the value 1
        // shows the panel and turns the button into a cancel icon.
        if (Session["projectitemundeletetableSearch"] != null && (int)Session["projectitemundeletetableSearch"] == 1)
        {
            blVisible = true;
        }
        projectitemundeletetablesearch.Visible = blVisible;
        if (blVisible)
        {
            projectitemundeletetableheader.ButtonSearch.Text = "<img class='icon' src='I/cancel.png' title='Cancel Search' />";
        }
        else
        {
            projectitemundeletetableheader.ButtonSearch.Text = "<img class='icon' src='I/search.png' title='Search' />";
        }

        // Columns are added and data is bound only on the first request. On postbacks the grid is
        // not rebound here; only the sort handler rebinds it.
        if (!this.Page.IsPostBack)
        {
            CustomizeGrid();

            int from;
            int to;
            int itemCount;
            BindToGrid(out from, out to, out itemCount);
            UpdateHeader(from, to, itemCount);
        }

        // Runs after binding so that an empty result swaps the grid for the no-documents panel. On
        // a postback the count is whatever rows the grid already holds.
        if (this.documentGrid.Rows.Count == 0)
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
    /// A from of −1 is the marker BindToGrid sets when no page can be computed, so the paging
    /// controls are hidden instead of showing a range.
    /// </summary>
    protected void UpdateHeader(int from, int to, int itemCount)
    {
        if (from == -1)
        {
            this.projectitemundeletetableheader.ShowPaging(false);
        }
        else
        {
            UpdateMeetingListHeader(this.projectitemundeletetableheader, from, to, itemCount);
        }
    }

    /// <summary>
    /// Shows the zero-based from and to as a one-based range and hides navigation buttons that
    /// would lead nowhere. It only hides buttons and never shows them. With 25 per page, from 25
    /// (the second page) hides First but keeps Prev, since Prev already reaches the first page.
    /// </summary>
    private void UpdateMeetingListHeader(Controls_projectitemundeletetableheader projectItemUnDeleteTableHeader, int from, int to, int itemCount)
    {
        projectItemUnDeleteTableHeader.PageSelection.Text = (from + 1) + " - " + (to + 1);
        projectItemUnDeleteTableHeader.PageSelectionItemCount.Text = itemCount.ToString();

        if (from == 0)
        {
            projectItemUnDeleteTableHeader.ButtonFirst.Visible = false;
            projectItemUnDeleteTableHeader.ButtonPrev.Visible = false;
        }
        else if (from + 1 < 2 * m_ItemsPerPage)
        {
            projectItemUnDeleteTableHeader.ButtonFirst.Visible = false;
        }

        // Next and Last are hidden when the range reaches the end, and Last alone is hidden when
        // the next page is the final one. With 60 items and to at 49, 60 − 25 = 35 is below 50, so
        // Last is hidden but Next stays.
        if (to + 1 >= itemCount)
        {
            projectItemUnDeleteTableHeader.ButtonLast.Visible = false;
            projectItemUnDeleteTableHeader.ButtonNext.Visible = false;
        }
        else if (itemCount - m_ItemsPerPage < to + 1)
        {
            projectItemUnDeleteTableHeader.ButtonLast.Visible = false;
        }
    }

    /// <summary>
    /// Adds the nine data columns after the columns declared in markup. RowDataBound,
    /// UpdateSortedHeader and the undelete click address columns by position and assume exactly one
    /// column before these, so Date Created and Date Deleted end up at indexes 8 and 9.
    /// </summary>
    protected void CustomizeGrid()
    {
        // Name
        BoundField bfName = new BoundField();
        bfName = GridViewUtilities.MakeColumn("Name", "Name", "Name", 240, HorizontalAlign.Left, 240, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfName);

        // ProjectItemDeletedID
        BoundField bfItemDeletedId = new BoundField();
        bfItemDeletedId = GridViewUtilities.MakeColumn("Item Deleted ID", "ProjectItemDeletedID", "ProjectItemDeletedID", 130, HorizontalAlign.Left, 130, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfItemDeletedId);

        // ProjectID
        BoundField bfProjectId = new BoundField();
        bfProjectId = GridViewUtilities.MakeColumn("Project ID", "ProjectID", "ProjectID", 100, HorizontalAlign.Left, 100, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfProjectId);

        // IsFolder
        BoundField bfIsFolder = new BoundField();
        bfIsFolder = GridViewUtilities.MakeColumn("Is Folder", "IsFolder", "IsFolder", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfIsFolder);

        // Owner
        BoundField bfOwnerEmail = new BoundField();
        bfOwnerEmail = GridViewUtilities.MakeColumn("Uploader Email", "Uploader", "Uploader", 220, HorizontalAlign.Left, 220, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfOwnerEmail);

        // Size (bytes)
        BoundField bfSize = new BoundField();
        bfSize = GridViewUtilities.MakeColumn("Size (bytes)", "Size", "Size", 75, HorizontalAlign.Left, 75, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfSize);

        // OriginalLocation
        BoundField bfOriginalLocation = new BoundField();
        bfOriginalLocation = GridViewUtilities.MakeColumn("Original Location", "OriginalLocation", "OriginalLocation", 300, HorizontalAlign.Left, 300, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfOriginalLocation);

        // DateCreated
        BoundField bfDateCreated = new BoundField();
        bfDateCreated = GridViewUtilities.MakeColumn("Date Created " + m_sLocalTime, "DateCreated", "DateCreated", 150, HorizontalAlign.Left, 150, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfDateCreated);

        // DateDeleted
        BoundField bfDateDeleted = new BoundField();
        bfDateDeleted = GridViewUtilities.MakeColumn("Date Deleted " + m_sLocalTime, "DateDeleted", "DateDeleted", 150, HorizontalAlign.Left, 150, HorizontalAlign.Left);
        this.documentGrid.Columns.Add(bfDateDeleted);

        // Reapplies the arrow for a sort remembered in session, because the columns were just
        // created with plain header text.
        UpdateSortedHeader();
    }

    /// <summary>
    /// Rewrites each column header from the parallel arrays and appends ▲ or ▼ to the one whose
    /// sort field matches the stored field. Nothing changes while no direction is stored, so
    /// headers keep plain text until the first sort.
    /// </summary>
    protected void UpdateSortedHeader()
    {
        string dlv_sdir = (string)Session["dlv_dir"];
        string dlv_sf = (string)Session["dlv_f"];

        if (System.String.IsNullOrEmpty(dlv_sdir))
        {
            return;
        }

        string dir = "▲";
        if (dlv_sdir == "desc")
        {
            dir = "▼";
        }

        // Index n in both arrays must match grid column n. Entry 0 is the leading column with an
        // empty header, and the loop needs at least ten columns in the grid.
        string[] colNames = new string[] {"",
                              "Name",
                              "Item Deleted ID",
                              "Project ID",
                              "Is Folder",
                              "Uploader Email",
                              "Size (bytes)",
                              "Original Location",
                              "Date Created " + m_sLocalTime,
                              "Date Deleted " + m_sLocalTime
                          };

        string[] colSortNames = new string[] {"",
                              "Name",
                              "ProjectItemDeletedID",
                              "ProjectID",
                              "IsFolder",
                              "Uploader",
                              "Size",
                              "OriginalLocation",
                              "DateCreated",
                              "DateDeleted"
                          };

        int nCols = colNames.Length;
        for (int n = 0; n < nCols; ++n)
        {
            documentGrid.Columns[n].HeaderText = colNames[n];
            // A stored field that is null or matches no entry leaves every header without an
            // arrow.
            if (dlv_sf == colSortNames[n])
            {
                DataControlField df = documentGrid.Columns[n];
                df.HeaderText += " " + dir;
            }
        }
    }


    /// <summary>
    /// Reads the current page from session. When items per page is positive it defaults to page 0
    /// and stores that; with a zero or negative page size the page stays −1 and from and to both
    /// become −1.
    /// </summary>
    protected void BindToGrid(out int from, out int to, out int itemCount)
    {
        int curPage = -1;
        if (Session["projectItemUnDeleteTablePage"] != null)
        {
            curPage = (int)Session["projectItemUnDeleteTablePage"];
        }

        if (curPage == -1 && m_ItemsPerPage > 0)
        {
            curPage = 0;
            Session["projectItemUnDeleteTablePage"] = curPage;
        }

        itemCount = 0;
        from = 0;
        to = m_ItemsPerPage - 1;

        if (curPage == -1)
        {
            from = -1;
            to = -1;
        }
        else
        {
            // With 25 per page and page 2, from is 50 and to is 74, both zero-based.
            from = m_ItemsPerPage * curPage;
            to = from + m_ItemsPerPage - 1;
        }
        // from and to go to GetData by reference, so the header later shows whatever values come
        // back, along with the total count.
        documentGrid.DataSource = GetData(ref from, ref to, out itemCount);
        documentGrid.DataBind();
    }

    /// <summary>
    /// Filters apply only while the session search flag is nonzero. Each filter is skipped when its
    /// session value is null or empty, and every filter narrows the query further, so they combine
    /// as AND.
    /// </summary>
    protected IQueryable<ProjItemListItem> AddSearchOrderCriteria(IQueryable<ProjItemListItem> docQuery)
    {
        int iSearchOn = 0;
        if (Session["projectItemUnDeleteTableSearch"] != null)
        {
            iSearchOn = (int)Session["projectItemUnDeleteTableSearch"];
        }

        if (iSearchOn != 0)
        {
            var nameContains = Session["projectItemDeleteTableSearchNameContains"] as string;
            if (!string.IsNullOrEmpty(nameContains))
            {
                docQuery = docQuery.Where(dl => dl.Name.Contains(nameContains));
            }

            var ownerEmailContains = Session["projectItemDeleteTableSearchOwnerEmailContains"] as string;
            if (!String.IsNullOrEmpty(ownerEmailContains))
            {
                docQuery = docQuery.Where(dl => dl.Uploader.Contains(ownerEmailContains));
            }

            var originalLocationContains = Session["projectItemDeleteTableSearchOriginalLocationContains"] as string;
            if (!String.IsNullOrEmpty(originalLocationContains))
            {
                docQuery = docQuery.Where(dl => dl.OriginalLocation.Contains(originalLocationContains));
            }

            var publicId = Session["projectItemDeleteTableSearchPublicID"] as string;
            if (!String.IsNullOrEmpty(publicId))
            {
                // Dashes are removed and the first nine characters are regrouped as three blocks
                // of three, so 123456789 and 123-456-789 both match ProjectID 123-456-789.
                // Characters after the ninth are ignored, and fewer than nine makes the query
                // return no rows.
                string simp_pid = String.Join("", publicId.Split('-'));
                if (simp_pid.Length >= 9)
                {
                    string reconstructedPublicID = simp_pid.Substring(0, 3) + "-" + simp_pid.Substring(3, 3) + "-" + simp_pid.Substring(6, 3);
                    docQuery = docQuery.Where(dl => dl.ProjectID == reconstructedPublicID);
                }
                else
                {
                    docQuery = docQuery.Where(dl => false);
                }
            }

            var createdDateFrom = Session["projectItemUnDeleteTableSearchCreatedDateFrom"] as string;
            if (!string.IsNullOrEmpty(createdDateFrom))
            {
                DateTime df = DateTime.UtcNow;
                // A from date that fails to parse is swallowed and leaves the bound at the current
                // UTC time. Parsed values are local, so the offset is subtracted: input 10:00 with
                // offset 2 becomes 08:00.
                try { df = System.Convert.ToDateTime(createdDateFrom); df = df.AddHours(-m_iLocalTimeOffset); }
                catch { }
                docQuery = docQuery.Where(dl => dl.DateCreated >= df);
            }

            var createdDateTo = Session["projectItemUnDeleteTableSearchCreatedDateTo"] as string;
            if (!String.IsNullOrEmpty(createdDateTo))
            {
                DateTime dt = DateTime.UtcNow;
                // One second is added so that items stamped within the entered second still pass.
                // A to date that fails to parse becomes the fixed 1900 bound, so only rows dated
                // on or before it remain.
                try { dt = System.Convert.ToDateTime(createdDateTo); dt = dt.AddHours(-m_iLocalTimeOffset); dt = dt.AddSeconds(1); }
                catch { dt = new System.DateTime(1900, 1, 1); }
                docQuery = docQuery.Where(dl => dl.DateCreated <= dt);
            }

            var deletedDateFrom = Session["projectItemUnDeleteTableSearchDeletedDateFrom"] as string;
            if (!String.IsNullOrEmpty(deletedDateFrom))
            {
                // The deletion date range is handled the same way as the creation range above: a
                // failed from date falls back to now, and a failed to date falls back to the early
                // fixed bound.
                DateTime df = DateTime.UtcNow;
                try { df = System.Convert.ToDateTime(deletedDateFrom); df = df.AddHours(-m_iLocalTimeOffset); }
                catch { }
                docQuery = docQuery.Where(dl => dl.DateDeleted >= df);
            }

            var deletedDateTo = Session["projectItemUnDeleteTableSearchDeletedDateTo"] as string;
            if (!String.IsNullOrEmpty(deletedDateTo))
            {
                DateTime dt = DateTime.UtcNow;
                try { dt = System.Convert.ToDateTime(deletedDateTo); dt = dt.AddHours(-m_iLocalTimeOffset); dt = dt.AddSeconds(1); }
                catch { dt = new System.DateTime(1900, 1, 1); }
                docQuery = docQuery.Where(dl => dl.DateDeleted <= dt);
            }
        }

        // Sorting falls back to DateDeleted descending, so with nothing in session the newest
        // deletions come first.
        string dlv_sf = (string)Session["dlv_f"];
        string dlv_sdir = (string)Session["dlv_dir"];

        if (String.IsNullOrEmpty(dlv_sf))
        {
            dlv_sf = "DateDeleted";
        }
        if (string.IsNullOrEmpty(dlv_sdir))
        {
            dlv_sdir = "desc";
        }

        // Only Name, ProjectID, Uploader and the two dates have their own case.
        // ProjectItemDeletedID, IsFolder, Size, OriginalLocation and any unknown field sort by
        // DateDeleted in the stored direction.
        switch (dlv_sf)
        {
            case "Name":
                if (dlv_sdir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.Name);
                else
                    docQuery = docQuery.OrderBy(dl => dl.Name);
                break;

            case "ProjectID":
                if (dlv_sdir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.ProjectID);
                else
                    docQuery = docQuery.OrderBy(dl => dl.ProjectID);
                break;

            case "Uploader":
                if (dlv_sdir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.Uploader);
                else
                    docQuery = docQuery.OrderBy(dl => dl.Uploader);
                break;

            case "DateCreated":
                if (dlv_sdir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.DateCreated);
                else
                    docQuery = docQuery.OrderBy(dl => dl.DateCreated);
                break;

            case "DateDeleted":
                if (dlv_sdir == "desc")
                    docQuery = docQuery.OrderByDescending(dl => dl.DateDeleted);
                else
                    docQuery = docQuery.OrderBy(dl => dl.DateDeleted);
                break;

            default:
                {
                    if (dlv_sdir == "desc")
                        docQuery = docQuery.OrderByDescending(dl => dl.DateDeleted);
                    else
                        docQuery = docQuery.OrderBy(dl => dl.DateDeleted);
                    break;
                }
        }

        return docQuery;
    }

    /// <summary>
    /// Registers the row click script under a fixed key and the Page type, so it is emitted once
    /// per page however many times the control renders.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "selectItem.js", _Script);
    }

    /// <summary>
    /// Row shape bound to the grid. Its property names are the data fields used by the columns, the
    /// search filters and the sort switch.
    /// </summary>
    public sealed class ProjItemListItem
    {
        public string Name { get; set; }
        public int ProjectItemDeletedID { get; set; }
        public string ProjectID { get; set; }
        public bool IsFolder { get; set; }
        public string Uploader { get; set; }
        public int Size { get; set; }
        public string OriginalLocation { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateDeleted { get; set; }
    }

    /// <summary>
    /// Header and footer rows have no data item and are skipped. Cells 8 and 9 hold the creation
    /// and deletion dates as text, so each must parse as a date before it is shifted from stored
    /// time to local time by the offset.
    /// </summary>
    protected void documentGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.DataItem != null)
        {
            e.Row.Cells[8].Text = System.Convert.ToDateTime(e.Row.Cells[8].Text).AddHours(m_iLocalTimeOffset).ToString();
            e.Row.Cells[9].Text = System.Convert.ToDateTime(e.Row.Cells[9].Text).AddHours(m_iLocalTimeOffset).ToString();
        }
    }

    /// <summary>
    /// Runs after the Sorting handler has stored the new field and direction. The page default
    /// repeats BindToGrid's own default, then the grid is rebound and the header refreshed.
    /// </summary>
    protected void documentGrid_Sorted(object sender, EventArgs e)
    {
        int curPage = -1;
        if (Session["projectItemUnDeleteTablePage"] != null)
        {
            curPage = (int)Session["projectItemUnDeleteTablePage"];
        }

        if (curPage == -1 && m_ItemsPerPage > 0)
        {
            curPage = 0;
            Session["projectItemUnDeleteTablePage"] = curPage;
        }

        int from;
        int to;
        int itemCount;
        BindToGrid(out from, out to, out itemCount);
        UpdateHeader(from, to, itemCount);
    }

    /// <summary>
    /// Flips the direction stored in session on every sort request, whichever column is clicked, so
    /// clicking a new column inverts the previous direction rather than starting fresh. The first
    /// sort takes the opposite of the GridView's current direction, so it starts at desc when the
    /// grid reports Ascending.
    /// </summary>
    protected void documentGrid_Sorting(object sender, GridViewSortEventArgs e)
    {

        // Get the session variables we need
        GridView gv = (GridView)sender;


        string dlv_sdir = (string)Session["dlv_dir"];
        if (string.IsNullOrEmpty(dlv_sdir))
        {
            if (gv.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending)
                Session["dlv_dir"] = "desc";
            else
                Session["dlv_dir"] = "asc";
        }
        else
        {
            if (dlv_sdir == "desc")
                dlv_sdir = "asc";
            else
                dlv_sdir = "desc";

            Session["dlv_dir"] = dlv_sdir;
        }

        // The clicked column's sort expression becomes the stored field that
        // AddSearchOrderCriteria and UpdateSortedHeader read.
        Session["dlv_f"] = e.SortExpression;


        // Update the header
        UpdateSortedHeader();
    }

    /// <summary>
    /// The clicked button's text is saved and then replaced with Undeleting, so the loop can tell
    /// by that text which row's button was pressed. Rows are checked in grid order.
    /// </summary>
    protected void cmdUnDeleteProject_Click(object sender, EventArgs e)
    {
        string buttonTextDefault = "Undeleting";
        string buttonTextReCreate = "Undelete with parent recreate";
        string sender_button_text = ((Button)sender).Text;
        ((Button)sender).Text = buttonTextDefault;

        foreach (GridViewRow nr in this.documentGrid.Rows) {
            Button cmdUnDelete = (Button)nr.Cells[0].FindControl("cmdUnDeleteProject");
            if (cmdUnDelete != null && cmdUnDelete.Text != null && cmdUnDelete.Text == buttonTextDefault)
            {
                int itemID = -1;
                string projID = "";
                try {
                    // Cells 2 and 3 are the deleted-item ID and project ID columns. A parse
                    // failure leaves itemID at −1 and the loop moves on to the next row.
                    itemID = System.Convert.ToInt32(nr.Cells[2].Text);
                    projID = nr.Cells[3].Text;
                    }
                catch { }

                if (itemID != -1 && projID != "")
                {
                    // The saved original text picks the mode. A button that showed the recreate
                    // label restores with parent recreation, and any other text tries a plain
                    // restore first.
                    if(sender_button_text != buttonTextReCreate)
                    {
                        string result = UnDelete(itemID, projID, false);
                        Label OutputLabel = (Label)nr.Cells[0].FindControl("UnDeleteProjectOutput");
                        // This exact message switches the button to the recreate label and keeps
                        // it visible for a second click. Any other result, success or a different
                        // error, hides the button.
                        if (result == "Error: Parent Path No Longer Exists.")
                        {
                            ((Button)sender).Text = buttonTextReCreate;
                            ((Button)sender).Visible = true;
                        }
                        else
                        {
                            ((Button)sender).Text = "Deleted";
                            ((Button)sender).Visible = false;
                        }
                        OutputLabel.Text = result;
                        OutputLabel.Visible = true;
                    }
                    else
                    {
                        string result = UnDelete(itemID, projID, true);
                        Label OutputLabel = (Label)nr.Cells[0].FindControl("UnDeleteProjectOutput");
                        ((Button)sender).Text = result;
                        ((Button)sender).Visible = false;
                        OutputLabel.Text = result;
                        OutputLabel.Visible = true;
                    }
                    // Stops after the first row with a valid ID, so one click restores one item.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns a status string for the row label instead of throwing. Any exception, including the
    /// role check, becomes Error: followed by its message, and success yields the Undeleted text
    /// with a leading non-breaking space.
    /// </summary>
    private string UnDelete(int itemID, string projID, bool reCreateParent)
    {
        string restoredItem = "Error";
        try
        {
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            {
                // Get user information
                User user = GetUser(dbContext);

                // Only Administrators may restore; anyone else gets a StudioException before any
                // restore runs.
                if (!UserSecurity.IsInRole("Administrator"))
                {
                    throw new StudioException(16000);
                }

                var undelete = new DeferredProjectDelete();
                undelete.UnDeleteProjectSubtree(dbContext, user.UserID, projID, itemID, reCreateParent);
            }
            restoredItem = "&nbsp;Undeleted";
        }
        catch (Exception ex)
        {
            restoredItem = "Error: " + ex.Message;
        }
        return restoredItem;
    }

    /// <summary>
    /// Starts from the session user and redirects to the timeout page, ending the request, when
    /// none is stored. A uid parameter that differs from the session user is honoured only for
    /// Administrators, who get that user from the database; for anyone else the session user is
    /// kept.
    /// </summary>
    private User GetUser(StudioDbContext context)
    {
        User user = (User)Session["User"];
        if (user == null)
            Response.Redirect("Admin/Timeout.aspx", true);

        string strUserId = Request.Params["uid"];
        if (String.IsNullOrEmpty(strUserId) || strUserId == user.UserID.ToString())
        {
            user = (User)Session["User"];
        }
        else if (UserSecurity.IsInRole("Administrator"))
        {
            int uid = -1;
            // A uid that does not parse leaves −1 for the lookup.
            try { uid = System.Convert.ToInt32(strUserId); }
            catch { }

            user = context.Users.FirstOrDefault(u => u.UserID == uid);
        }
        return user;
    }

    /// <summary>
    /// Handler for the header's Notify event, hooked on every request in Page_Load.
    /// </summary>
    private void ExecuteCommand(object sender, CommandEventArgs e)
    {
        
    }
}
