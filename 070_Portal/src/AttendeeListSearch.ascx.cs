/*
 * Search form for the attendee list that keeps its criteria in session between requests. On the
 * first load it copies any saved criteria back into the text boxes. On search it trims each box,
 * stores a blank entry as null under the matching "attendeeListSearch..." key, and redirects to
 * AttendeeList.aspx. All values, dates included, are kept as raw strings without parsing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Controls_attendeelistsearch : System.Web.UI.UserControl
{
    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first load, so text typed before a postback is not replaced by the
        // older saved values.
        if (!IsPostBack)
        {
            PopulateSearchFields();
        }
    }

    #endregion

    protected void PopulateSearchFields()
    {
        // A null entry, which btnSearch_Click stores for a blank box, leaves the text box at its
        // markup default.
        if (Session["attendeeListSearchUserName"] != null)
        {
            txtUserName.Text = (String)Session["attendeeListSearchUserName"];
        }
        if (Session["attendeeListSearchUserEmail"] != null)
        {
            txtUserEmail.Text = (String)Session["attendeeListSearchUserEmail"];
        }
        if (Session["attendeeListSearchMeeting"] != null)
        {
            txtPublicSessionID.Text = (String)Session["attendeeListSearchMeeting"];
        }
        if (Session["attendeeListSearchStatus"] != null)
        {
            txtStatus.Text = (String)Session["attendeeListSearchStatus"];
        }
        if (Session["attendeeListSearchCreatedDateFrom"] != null)
        {
            txtCreatedDateFrom.Text = (String)Session["attendeeListSearchCreatedDateFrom"];
        }
        if (Session["attendeeListSearchCreatedDateTo"] != null)
        {
            txtCreatedDateTo.Text = (String)Session["attendeeListSearchCreatedDateTo"];
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Input made only of spaces, such as "  ", trims to empty and is stored as null, so it
        // clears that criterion instead of saving spaces.
        String userName = null;
        if (!String.IsNullOrEmpty(txtUserName.Text.Trim()))
        {
            userName = txtUserName.Text.Trim();
        }
        Session["attendeeListSearchUserName"] = userName;

        String userEmail = null;
        if (!String.IsNullOrEmpty(txtUserEmail.Text.Trim()))
        {
            userEmail = txtUserEmail.Text.Trim();
        }
        Session["attendeeListSearchUserEmail"] = userEmail;

        String meeting = null;
        if (!String.IsNullOrEmpty(txtPublicSessionID.Text.Trim()))
        {
            meeting = txtPublicSessionID.Text.Trim();
        }
        Session["attendeeListSearchMeeting"] = meeting;

        String status = null;
        if (!String.IsNullOrEmpty(txtStatus.Text.Trim()))
        {
            status = txtStatus.Text.Trim();
        }
        Session["attendeeListSearchStatus"] = status;

        String createdDateFrom = null;
        if (!String.IsNullOrEmpty(txtCreatedDateFrom.Text.Trim()))
        {
            createdDateFrom = txtCreatedDateFrom.Text.Trim();
        }
        Session["attendeeListSearchCreatedDateFrom"] = createdDateFrom;

        String createdDateTo = null;
        if (!String.IsNullOrEmpty(txtCreatedDateTo.Text.Trim()))
        {
            createdDateTo = txtCreatedDateTo.Text.Trim();
        }
        Session["attendeeListSearchCreatedDateTo"] = createdDateTo;

        // Ends the response; the saved criteria reach the list page through session, not through
        // the query string.
        Response.Redirect("AttendeeList.aspx", true);
    }
}
