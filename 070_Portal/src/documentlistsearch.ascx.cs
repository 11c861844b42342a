/*
 * Search form for the document list that keeps four criteria in session (file name, meeting id,
 * created-from and created-to) so they survive the redirect to DocumentList.aspx and reappear when
 * the form loads again. On first load Page_Load copies them into the text boxes, and the search
 * button writes them back and redirects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Controls_documentlistsearch : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only on the first load: on a postback the boxes keep what the user typed, which
        // btnSearch_Click then reads.
        if (this.Page.IsPostBack == false)
        {
            this.PopulateSearchFields();
        }
    }


    protected void PopulateSearchFields()
    {
        if (Session["documentListSearchFileName"] != null)
        {
            this.txtFileName.Text = (string)Session["documentListSearchFileName"];
        }

        if (Session["documentListSearchMeeting"] != null)
        {
            this.txtPublicSessionID.Text = (string)Session["documentListSearchMeeting"];
        }

        if (Session["documentListSearchCreatedDateFrom"] != null)
        {
            this.txtCreatedDateFrom.Text = (string)Session["documentListSearchCreatedDateFrom"];
        }

        if (Session["documentListSearchCreatedDateTo"] != null)
        {
            this.txtCreatedDateTo.Text = (string)Session["documentListSearchCreatedDateTo"];
        }
    }


    protected void btnSearch_Click(object sender, EventArgs e)
    {
        string txtFileName = null;
        // Blank or whitespace-only input is stored as null, so the criterion is dropped and
        // PopulateSearchFields leaves the box empty next time; "  abc " is stored as "abc".
        if (string.IsNullOrEmpty(this.txtFileName.Text.Trim()) == false)
        {
            txtFileName = this.txtFileName.Text.Trim();
        }
        Session["documentListSearchFileName"] = txtFileName;

        string txtSessionPublicID = null;
        if (string.IsNullOrEmpty(this.txtPublicSessionID.Text.Trim()) == false)
        {
            txtSessionPublicID = this.txtPublicSessionID.Text.Trim();
        }
        Session["documentListSearchMeeting"] = txtSessionPublicID;
        
        string txtDateFrom = null;
        if (string.IsNullOrEmpty(this.txtCreatedDateFrom.Text.Trim()) == false)
        {
            txtDateFrom = this.txtCreatedDateFrom.Text.Trim();
        }
        Session["documentListSearchCreatedDateFrom"] = txtDateFrom;
        

        string txtDateTo = null;
        if (string.IsNullOrEmpty(this.txtCreatedDateTo.Text.Trim()) == false)
        {
            txtDateTo = this.txtCreatedDateTo.Text.Trim();
        }
        Session["documentListSearchCreatedDateTo"] = txtDateTo;

        // The redirect makes the list page load as a new request that reads the updated criteria
        // from session.
        Response.Redirect("DocumentList.aspx", true);
    }
}
