/*
 * Search form for the whole-project undelete table that keeps its criteria in Session. On first
 * load, PopulateSearchFields copies any stored values back into the text boxes. On Search, each
 * box is trimmed and saved, blank values as null, and the browser is redirected to
 * ProjectWholeUnDeleteTable.aspx. The date keys use the projectWholeUnDeleteTableSearch prefix.
 * The name, owner email and public ID keys use projectWholeDeleteTableSearch, so readers must use
 * exactly the same spelling.
 */
using System;
using System.Web.UI.WebControls;
using Mirilix.Studio.Portal;

public class Controls_projectwholeundeletetablesearch : System.Web.UI.UserControl
{
    protected Label lblCreatedDateFrom;
    protected TextBox txtCreatedDateFrom;
    protected Label lblDeletedDateFrom;
    protected TextBox txtDeletedDateFrom;
    protected Label lblNameContains;
    protected TextBox txtNameContains;
    protected Label lblPublicID;
    protected TextBox txtPublicID;
    protected Label lblCreatedDateTo;
    protected TextBox txtCreatedDateTo;
    protected Label lblDeletedDateTo;
    protected TextBox txtDeletedDateTo;
    protected Label lblOwnerEmailContains;
    protected TextBox txtOwnerEmailContains;
    protected Button btnSearch;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request. On a postback, the boxes already hold the user's posted
        // input, and restoring here would overwrite it before btnSearch_Click reads it.
        if (!this.Page.IsPostBack)
            PopulateSearchFields();
    }

    protected void PopulateSearchFields()
    {
        // Each box is filled only when its key holds a value; the cast expects a string, which is
        // what btnSearch_Click stores.
        if (Session["projectWholeUnDeleteTableSearchCreatedDateFrom"] != null)
            txtCreatedDateFrom.Text = (string)Session["projectWholeUnDeleteTableSearchCreatedDateFrom"];
        if (Session["projectWholeUnDeleteTableSearchCreatedDateTo"] != null)
            txtCreatedDateTo.Text = (string)Session["projectWholeUnDeleteTableSearchCreatedDateTo"];
        if (Session["projectWholeUnDeleteTableSearchDeletedDateFrom"] != null)
            txtDeletedDateFrom.Text = (string)Session["projectWholeUnDeleteTableSearchDeletedDateFrom"];
        if (Session["projectWholeUnDeleteTableSearchDeletedDateTo"] != null)
            txtDeletedDateTo.Text = (string)Session["projectWholeUnDeleteTableSearchDeletedDateTo"];
        if (Session["projectWholeDeleteTableSearchNameContains"] != null)
            txtNameContains.Text = (string)Session["projectWholeDeleteTableSearchNameContains"];
        if (Session["projectWholeDeleteTableSearchOwnerEmailContains"] != null)
            txtOwnerEmailContains.Text = (string)Session["projectWholeDeleteTableSearchOwnerEmailContains"];
        if (Session["projectWholeDeleteTableSearchPublicID"] != null)
            txtPublicID.Text = (string)Session["projectWholeDeleteTableSearchPublicID"];
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Blank or whitespace-only input is saved as null, which clears an earlier criterion for
        // that field; other input is saved trimmed, so "  abc " becomes "abc".
        string valueCreatedDateFrom = null;
        if (!String.IsNullOrEmpty(txtCreatedDateFrom.Text.Trim()))
            valueCreatedDateFrom = txtCreatedDateFrom.Text.Trim();
        Session["projectWholeUnDeleteTableSearchCreatedDateFrom"] = valueCreatedDateFrom;

        string valueCreatedDateTo = null;
        if (!String.IsNullOrEmpty(txtCreatedDateTo.Text.Trim()))
            valueCreatedDateTo = txtCreatedDateTo.Text.Trim();
        Session["projectWholeUnDeleteTableSearchCreatedDateTo"] = valueCreatedDateTo;

        string valueDeletedDateFrom = null;
        if (!String.IsNullOrEmpty(txtDeletedDateFrom.Text.Trim()))
            valueDeletedDateFrom = txtDeletedDateFrom.Text.Trim();
        Session["projectWholeUnDeleteTableSearchDeletedDateFrom"] = valueDeletedDateFrom;

        string valueDeletedDateTo = null;
        if (!String.IsNullOrEmpty(txtDeletedDateTo.Text.Trim()))
            valueDeletedDateTo = txtDeletedDateTo.Text.Trim();
        Session["projectWholeUnDeleteTableSearchDeletedDateTo"] = valueDeletedDateTo;

        string valueNameContains = null;
        if (!String.IsNullOrEmpty(txtNameContains.Text.Trim()))
            valueNameContains = txtNameContains.Text.Trim();
        // This key uses the projectWholeDelete prefix, unlike the date keys above;
        // PopulateSearchFields reads the same spelling.
        Session["projectWholeDeleteTableSearchNameContains"] = valueNameContains;

        string valueOwnerEmailContains = null;
        if (!String.IsNullOrEmpty(txtOwnerEmailContains.Text.Trim()))
            valueOwnerEmailContains = txtOwnerEmailContains.Text.Trim();
        Session["projectWholeDeleteTableSearchOwnerEmailContains"] = valueOwnerEmailContains;

        string valuePublicID = null;
        if (!String.IsNullOrEmpty(txtPublicID.Text.Trim()))
            valuePublicID = txtPublicID.Text.Trim();
        Session["projectWholeDeleteTableSearchPublicID"] = valuePublicID;

        // The redirect ends this response, so the table page picks up the new criteria on a fresh
        // request.
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }

}
