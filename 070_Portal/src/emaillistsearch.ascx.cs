/*
 * Search form for the email list. On first display it refills its four text boxes from session
 * values. The search button writes the trimmed entries back to the same session keys and then
 * redirects to EmailList.aspx. Blank fields are stored as null, so the keys read and written here
 * must stay matched.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_emaillistsearch : System.Web.UI.UserControl
{

    protected void Page_Load(object sender, EventArgs e)
    {
       
        // Fills the boxes only on first load; on postback they keep what the user typed, which
        // btnSearch_Click then reads.
        if (Page.IsPostBack == false)
        {
            PopulateSearchFields();
        }
    

    }
    protected void PopulateSearchFields()
    {
        if (Session["emailListSearchEmailTemplate"] != null)
        {
            txtEmailTemplate.Text = (string)Session["emailListSearchEmailTemplate"];
        }

        if (Session["emailListSearchUserEmail"] != null)
        {
            txtUserEmail.Text = (string)Session["emailListSearchUserEmail"];
        }


        if (Session["emailListSearchCreatedDateFrom"] != null)
        {
            txtCreatedDateFrom.Text = (string)Session["emailListSearchCreatedDateFrom"];
        }

        if (Session["emailListSearchCreatedDateTo"] != null)
        {
            txtCreatedDateTo.Text = (string)Session["emailListSearchCreatedDateTo"];
        }

    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        
        string emailTemplateName = null;
        // Whitespace-only input becomes null, so "  " is stored as null and the box shows empty on
        // the next load; each field below works the same way.
        if (String.IsNullOrEmpty(txtEmailTemplate.Text.Trim()) == false )
            emailTemplateName = txtEmailTemplate.Text.Trim();
        Session["emailListSearchEmailTemplate"] = emailTemplateName;

        string userEmail = null;
        if (String.IsNullOrEmpty(txtUserEmail.Text.Trim()) == false )
            userEmail = txtUserEmail.Text.Trim();
        Session["emailListSearchUserEmail"] = userEmail;

        string createDateFrom = null;
        if (String.IsNullOrEmpty(txtCreatedDateFrom.Text.Trim()) == false)
            createDateFrom = txtCreatedDateFrom.Text.Trim();
        // The dates are stored as the typed strings; nothing here parses or checks them.
        Session["emailListSearchCreatedDateFrom"] = createDateFrom;

        string createDateTo = null;
        if (String.IsNullOrEmpty(txtCreatedDateTo.Text.Trim()) == false)
            createDateTo = txtCreatedDateTo.Text.Trim();
        Session["emailListSearchCreatedDateTo"] = createDateTo;

        Response.Redirect("EmailList.aspx", true);
    }
   

}
