/*
 * Search form for the session list. On the first load it fills its text boxes from the search
 * values kept in the ASP.NET session. Its search button writes them back and reloads
 * SessionList.aspx, where AddSearchCriteria applies them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public partial class sessionlistsearch : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
            PopulateSearchFields();
    }

    protected void PopulateSearchFields()
    {
        if (Session["meetingListSearchUser"] != null)
            txtUser.Text = (string)Session["meetingListSearchUser"];

        if (Session["meetingListSearchPublicID"] != null)
            txtPublicID.Text = (string)Session["meetingListSearchPublicID"];

        if (Session["meetingListSearchDateFrom"] != null)
            txtDateFrom.Text = (string)Session["meetingListSearchDateFrom"];

        if (Session["meetingListSearchDateTo"] != null)
            txtDateTo.Text = (string)Session["meetingListSearchDateTo"];

        if (Session["meetingListSearchStatus"] != null)
            txtStatus.Text = (string)Session["meetingListSearchStatus"];
    }

    /// <summary>
    /// Each box is trimmed and blank input is stored as null, so the list skips that filter. Dates
    /// stay as raw text and are parsed only when the list filters. The stored page number is left
    /// as it is.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        string user = null;
        if (!string.IsNullOrEmpty(txtUser.Text.Trim()))
            user = txtUser.Text.Trim();

        Session["meetingListSearchUser"] = user;

        string status = null;
        if (!string.IsNullOrEmpty(txtStatus.Text.Trim()))
            status = txtStatus.Text.Trim();

        Session["meetingListSearchStatus"] = status;

        string publicID = null;
        if (!string.IsNullOrEmpty(txtPublicID.Text.Trim()))
            publicID = txtPublicID.Text.Trim();

        Session["meetingListSearchPublicID"] = publicID;

        string dateFrom = null;
        if (!string.IsNullOrEmpty(txtDateFrom.Text.Trim()))
            dateFrom = txtDateFrom.Text.Trim();

        Session["meetingListSearchDateFrom"] = dateFrom;

        string dateTo = null;
        if (!string.IsNullOrEmpty(txtDateTo.Text.Trim()))
            dateTo = txtDateTo.Text.Trim();

        Session["meetingListSearchDateTo"] = dateTo;

        Response.Redirect("SessionList.aspx", true);
    }
}
