/*
 * Search form for the markup list. It keeps its criteria as strings in session entries that
 * AddSearchOrderCriteria reads on the list page. On a first load the text boxes are filled back
 * from those entries, so a search stays visible across the redirects. Clicking Search trims each
 * field, stores null for a blank field so that no filter applies to it, and redirects to
 * MarkupList.aspx so the list rebinds as a first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Mirilix.Studio.Data;

public partial class Controls_markuplistsearch : System.Web.UI.UserControl
{

    protected void Page_Load(object sender, EventArgs e)
    {
        // Filled only on a first load, so text typed before a postback is not replaced by the
        // stored values.
        if (!Page.IsPostBack)
        {
            PopulateSearchFields();
        }

    }


    protected void PopulateSearchFields()
    {
        // Entries hold either null or trimmed text, so a cleared field leaves its box at the
        // markup default.
        if (Session["markupListSearchUser"] != null)
        {
            txtUser.Text = (string)Session["markupListSearchUser"];
        }

        if (Session["markupListSearchMeeting"] != null)
        {
            txtPublicSessionID.Text = (string)Session["markupListSearchMeeting"];
        }

        if (Session["markupListSearchType"] != null)
        {
            txtMarkupType.Text = (string)Session["markupListSearchType"];
        }

        if (Session["markupListSearchDocument"] != null)
        {
            txtDocument.Text = (string)Session["markupListSearchDocument"];
        }

        if (Session["markupListSearchPage"] != null)
        {
            txtPage.Text = (string)Session["markupListSearchPage"];
        }

        if (Session["markupListSearchCreatedDateFrom"] != null)
        {
            txtCreatedDateFrom.Text = (string)Session["markupListSearchCreatedDateFrom"];
        }

        if (Session["markupListSearchCreatedDateTo"] != null)
        {
            txtCreatedDateTo.Text = (string)Session["markupListSearchCreatedDateTo"];
        }

        if (Session["markupListSearchModifiedDateFrom"] != null)
        {
            txtModifiedDateFrom.Text = (string)Session["markupListSearchModifiedDateFrom"];
        }

        if (Session["markupListSearchModifiedDateTo"] != null)
        {
            txtModifiedDateTo.Text = (string)Session["markupListSearchModifiedDateTo"];
        }
    }


    /// <summary>
    /// Every criterion is overwritten, so a field left blank clears its earlier filter. Page
    /// numbers and dates are saved unparsed; parsing and time-zone shifting happen when the list
    /// builds its query.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        string email = null;
        if (!string.IsNullOrEmpty(txtUser.Text.Trim())) email = txtUser.Text.Trim();
        Session["markupListSearchUser"] = email;

        string meeting = null;
        if (!string.IsNullOrEmpty(txtPublicSessionID.Text.Trim())) meeting = txtPublicSessionID.Text.Trim();
        Session["markupListSearchMeeting"] = meeting;

        string markupType = null;
        if (!string.IsNullOrEmpty(txtMarkupType.Text.Trim())) markupType = txtMarkupType.Text.Trim();
        Session["markupListSearchType"] = markupType;

        string document = null;
        if (!string.IsNullOrEmpty(txtDocument.Text.Trim())) document = txtDocument.Text.Trim();
        Session["markupListSearchDocument"] = document;

        string pageNumber = null;
        if (!string.IsNullOrEmpty(txtPage.Text.Trim())) pageNumber = txtPage.Text.Trim();
        Session["markupListSearchPage"] = pageNumber;

        string createdDateFrom = null;
        if (!string.IsNullOrEmpty(txtCreatedDateFrom.Text.Trim())) createdDateFrom = txtCreatedDateFrom.Text.Trim();
        Session["markupListSearchCreatedDateFrom"] = createdDateFrom;

        string createdDateTo = null;
        if (!string.IsNullOrEmpty(txtCreatedDateTo.Text.Trim())) createdDateTo = txtCreatedDateTo.Text.Trim();
        Session["markupListSearchCreatedDateTo"] = createdDateTo;

        string modifiedDateFrom = null;
        if (!string.IsNullOrEmpty(txtModifiedDateFrom.Text.Trim())) modifiedDateFrom = txtModifiedDateFrom.Text.Trim();
        Session["markupListSearchModifiedDateFrom"] = modifiedDateFrom;

        string modifiedDateTo = null;
        if (!string.IsNullOrEmpty(txtModifiedDateTo.Text.Trim())) modifiedDateTo = txtModifiedDateTo.Text.Trim();
        Session["markupListSearchModifiedDateTo"] = modifiedDateTo;

        // The redirect ends the response and reloads the list with the new criteria.
        Response.Redirect("MarkupList.aspx", true);
    }
}
