/*
 * Search form for the user list that keeps its criteria in session. On first load it fills the
 * text boxes from the stored values. The search button stores the trimmed inputs and redirects, so
 * the list applies them when it next builds its query.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_userlistsearch : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Filling the boxes only on first load keeps a postback from overwriting the user's edits
        // before the click handler reads them.
        if (!this.IsPostBack)
        {
            PopulateSearchFields();
        }
    }

    protected void PopulateSearchFields()
    {
        // E-mail
        if (Session["userListSearchEmail"] != null)
        {
            txtUserEmail.Text = (String)Session["userListSearchEmail"];
        }

        // Default Name
        if (Session["userListSearchDefaultName"] != null)
        {
            txtDefaultName.Text = (String)Session["userListSearchDefaultName"];
        }

        // Date From
        if (Session["userListSearchDateFrom"] != null)
        {
            txtDateFrom.Text = (String)Session["userListSearchDateFrom"];
        }

        // Date To
        if (Session["userListSearchDateTo"] != null)
        {
            txtDateTo.Text = (String)Session["userListSearchDateTo"];
        }

    }

    /// <summary>
    /// Each field is trimmed, and blank input is stored as null, which the list treats as no filter
    /// for that field. Dates are stored as typed and are parsed only when the list builds its
    /// query.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // 
        // E-mail
        //
        string sValue = null;
        if (!string.IsNullOrEmpty(txtUserEmail.Text.Trim()))
        {
            sValue = txtUserEmail.Text.Trim();
        }
        Session["userListSearchEmail"] = sValue;

        // 
        // Default Name
        //
        sValue = null;
        if (!string.IsNullOrEmpty(txtDefaultName.Text.Trim()))
        {
            sValue = txtDefaultName.Text.Trim();
        }
        Session["userListSearchDefaultName"] = sValue;

        // 
        // Date From
        //
        sValue = null;
        if (!string.IsNullOrEmpty(txtDateFrom.Text.Trim()))
        {
            sValue = txtDateFrom.Text.Trim();
        }
        Session["userListSearchDateFrom"] = sValue;

        // 
        // Date To
        //
        sValue = null;
        if (!string.IsNullOrEmpty(txtDateTo.Text.Trim()))
        {
            sValue = txtDateTo.Text.Trim();
        }
        Session["userListSearchDateTo"] = sValue;
        
        // Reload the user list.
        Response.Redirect("UserList.aspx", true);
    }
}
