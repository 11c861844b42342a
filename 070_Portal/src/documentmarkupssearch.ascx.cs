/*
 * Keeps a document markup search form in step with the session. On each request Page_Load rebuilds
 * a query string from the did, mid and prev request parameters, and on a first load it fills the
 * text boxes from session values. When the search button is clicked, btnSearch_Click writes each
 * trimmed box value to the session and redirects to DocumentDetails.aspx with that query string.
 * Page_Load runs before the click handler in the page lifecycle, so m_sParam is ready when it is
 * used.
 */
using System;

public class Controls_documentmarkupssearch : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.TextBox txtType;
    protected System.Web.UI.WebControls.TextBox txtPage;
    protected System.Web.UI.WebControls.TextBox txtModifiedDateFrom;
    protected System.Web.UI.WebControls.TextBox txtCreatedDateFrom;
    protected System.Web.UI.WebControls.Label lblUser;
    protected System.Web.UI.WebControls.TextBox txtUser;
    protected System.Web.UI.WebControls.Label lblType;
    protected System.Web.UI.WebControls.Label lblPage;
    protected System.Web.UI.WebControls.Label lblModifiedDateFrom;
    protected System.Web.UI.WebControls.Label lblDateFrom;
    protected System.Web.UI.WebControls.Button btnSearch;
    protected System.Web.UI.WebControls.Label lblModifiedDateTo;
    protected System.Web.UI.WebControls.Label lblDateTo;
    protected System.Web.UI.WebControls.TextBox txtModifiedDateTo;
    protected System.Web.UI.WebControls.TextBox txtCreatedDateTo;

    /// <summary>
    /// Query string passed on to the redirect target; it is rebuilt on every request because a
    /// private field does not survive between requests.
    /// </summary>
    private string m_sParam = string.Empty; 

    protected void Page_Load(object sender, EventArgs e)
    {
        // Separator to put before the next pair: empty until a pair has been added, then "&", so
        // the first pair never starts with "&".
        string sChar = "";
      
        string did = Request.Params["did"];
        if (!string.IsNullOrEmpty(did))
        {
            m_sParam += "did=" + did;
            sChar = "&";
        }

        string mid = Request.Params["mid"];
        if (!string.IsNullOrEmpty(mid))
        {
            m_sParam += sChar + "mid=" + mid;
            sChar = "&";
        }        

        string prev = Request.Params["prev"];
        if (!string.IsNullOrEmpty(prev)) m_sParam = m_sParam + sChar + "prev=" + prev;

        // The "?" is added only when some pair was added: did=5 and prev=list give
        // "?did=5&prev=list", while no parameters leave the string empty and the redirect target
        // bare.
        if (!string.IsNullOrEmpty(m_sParam)) m_sParam = "?" + m_sParam;

        // Only on a first load, so a postback keeps what the user typed.
        if (!IsPostBack) PopulateSearchFields();
    }


    /// <summary>
    /// Populates search fields with the current values stored in the session
    /// </summary>
    protected void PopulateSearchFields()
    {
        // A missing or null key leaves the box with its markup default.
        if (Session["docMarkupListSearchUser"] != null)
            txtUser.Text = (string)Session["docMarkupListSearchUser"];

        if (Session["docMarkupListSearchType"] != null)
            txtType.Text = (string)Session["docMarkupListSearchType"];

        if (Session["docMarkupListSearchPage"] != null)
            txtPage.Text = (string)Session["docMarkupListSearchPage"];

        if (Session["docMarkupListSearchCreatedDateFrom"] != null)
            txtCreatedDateFrom.Text = (string)Session["docMarkupListSearchCreatedDateFrom"];

        if (Session["docMarkupListSearchCreatedDateTo"] != null)
            txtCreatedDateTo.Text = (string)Session["docMarkupListSearchCreatedDateTo"];

        if (Session["docMarkupListSearchModifiedDateFrom"] != null)
            txtModifiedDateFrom.Text = (string)Session["docMarkupListSearchModifiedDateFrom"];

        if (Session["docMarkupListSearchModifiedDateTo"] != null)
            txtModifiedDateTo.Text = (string)Session["docMarkupListSearchModifiedDateTo"];
    }

    /// <summary>
    /// Handler to perform List search of document markups
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Blank or whitespace-only input is stored as null rather than an empty string, which
        // clears that criterion and makes PopulateSearchFields skip it later.
        string user = null;
        if (!string.IsNullOrEmpty(txtUser.Text.Trim())) user = txtUser.Text.Trim();
        Session["docMarkupListSearchUser"] = user;

        string type = null;
        if (!string.IsNullOrEmpty(txtType.Text.Trim())) type = txtType.Text.Trim();
        Session["docMarkupListSearchType"] = type;

        string page = null;
        if (!string.IsNullOrEmpty(txtPage.Text.Trim())) page = txtPage.Text.Trim();
        Session["docMarkupListSearchPage"] = page;

        string createdDateFrom = null;
        if (!string.IsNullOrEmpty(txtCreatedDateFrom.Text.Trim())) createdDateFrom = txtCreatedDateFrom.Text.Trim();
        Session["docMarkupListSearchCreatedDateFrom"] = createdDateFrom;

        string createdDateTo = null;
        if (!string.IsNullOrEmpty(txtCreatedDateTo.Text.Trim())) createdDateTo = txtCreatedDateTo.Text.Trim();
        Session["docMarkupListSearchCreatedDateTo"] = createdDateTo;

        string modifiedDateFrom = null;
        if (!string.IsNullOrEmpty(txtModifiedDateFrom.Text.Trim())) modifiedDateFrom = txtModifiedDateFrom.Text.Trim();
        Session["docMarkupListSearchModifiedDateFrom"] = modifiedDateFrom;

        string modifiedDateTo = null;
        if (!string.IsNullOrEmpty(txtModifiedDateTo.Text.Trim())) modifiedDateTo = txtModifiedDateTo.Text.Trim();
        Session["docMarkupListSearchModifiedDateTo"] = modifiedDateTo;

        // Passing true ends the current response after the redirect, so nothing after this call
        // runs.
        Response.Redirect("DocumentDetails.aspx" + m_sParam, true);
    }    
}
