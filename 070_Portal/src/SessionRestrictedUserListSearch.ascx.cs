using Mirilix.Core.Utilities;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_sessionrestricteduserlistsearch : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Fields are filled only on the first load, so the user's typed values are not overwritten
        // before the search click reads them.
        if (this.Page.IsPostBack == false)
        {
            PopulateSearchFields();
        }
    }

    protected void PopulateSearchFields()
    {
        if (Session["ruserListSearchEmail"] != null)
        {
            txtUserEmail.Text = (string)(Session["ruserListSearchEmail"]);
        }

        if (Session["ruserListSearchSession"] != null)
        {
            txtSession.Text = (string)(Session["ruserListSearchSession"]);
        }

        if (Session["ruserListSearchDateFrom"] != null)
        {
            txtDateFrom.Text = (string)(Session["ruserListSearchDateFrom"]);
        }

        if (Session["ruserListSearchDateTo"] != null)
        {
            txtDateTo.Text = (string)(Session["ruserListSearchDateTo"]);
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Blank input is stored as null, so the list treats the filter as absent.
        string userEmail = null; // default to no email filter
        if (txtUserEmail.Text.Trim() != string.Empty)
        {
            userEmail = txtUserEmail.Text.Trim();
        }

        // store email in drill-thru sessions, so any show or re-sort will redraw list according to filters
        Session["ruserListSearchEmail"] = userEmail;

        string sessionPublicID = null; // default to no filter
        if (txtSession.Text.Trim() != string.Empty)
        {
            sessionPublicID = txtSession.Text.Trim();
        }

        // store session in drill-thru sessions, so any show or re-sort will redraw list according to filters
        Session["ruserListSearchSession"] = sessionPublicID;

        string dateFrom = null; // default to no date restrictions
        if (txtDateFrom.Text.Trim() != string.Empty)
        {
            // need to convert to UTC in gridview
            dateFrom = txtDateFrom.Text.Trim();
        }

        // store date in drill-thru sessions, so any show or re-sort will redraw list according to filters
        Session["ruserListSearchDateFrom"] = dateFrom;

        string dateTo = null; // default to no date restrictions
        if (txtDateTo.Text.Trim() != string.Empty)
        {
            // need to convert to UTC in gridview
            dateTo = txtDateTo.Text.Trim();
        }

        // store date in drill-thru sessions, so any show or re-sort will redraw list according to filters
        Session["ruserListSearchDateTo"] = dateTo;

        // The page index is not reset here, so results open at whatever page was stored in the
        // session.
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to list first page
    }
}
