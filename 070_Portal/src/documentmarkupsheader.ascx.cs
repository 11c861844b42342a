/*
 * Header bar for a document's markup list, with the same paging and search buttons as the list
 * header. Every click redirects to DocumentDetails.aspx carrying the did, mid and prev parameters
 * of the current request, so the same details page comes back. The page index lives in
 * Session["docMarkupListPage"], which the markup list reads when it binds; the search toggle lives
 * in Session["docMarkupListSearch"], and Last reads Session["docMarkupListPageCount"]. Page_Load
 * builds the query string first, since ASP.NET raises postback events after Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Data;

public partial class Controls_documentmarkupsheader : System.Web.UI.UserControl
{
    /// <summary>
    /// Query string starting with "?", or empty when none of the three parameters was given.
    /// </summary>
    private string m_sParam = string.Empty;

    public Label PageSelection
    {
        get
        {
            return lblPageSelection;
        } 
    }

    public Label PageSelectionItemCount
    {
        get
        {
            return lblPageSelectionItemCount;
        } 
    }

    public LinkButton ButtonFirst
    {
        get
        {
            return lnkButtonFirst;
        } 
    }

    public LinkButton ButtonPrev
    {
        get
        {
            return lnkButtonPrev;
        } 
    }

    public LinkButton ButtonNext
    {
        get
        {
            return lnkButtonNext;
        } 
    }

    public LinkButton ButtonLast
    {
        get
        {
            return lnkButtonLast;
        } 
    }

    public LinkButton ButtonSearch
    {
        get
        {
            return lnkButtonSearch;
        } 
    }

    /// <summary>
    /// Toggles the whole paging group at once; the markup list calls it with false when it has no
    /// row window.
    /// </summary>
    public void ShowPaging(Boolean show)
    {
        lblPageSelection.Visible = show;
        lblPageSelectionItemCount.Visible = show;
        lnkButtonFirst.Visible = show;
        lnkButtonPrev.Visible = show;
        lnkButtonNext.Visible = show;
        lnkButtonLast.Visible = show;
        lblOf.Visible = show;        
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // setup the params string
        string sConjunct = "";
        // Parameters are appended in a fixed order with "&" only between present ones, so did=5
        // and prev=3 without mid give "?did=5&prev=3".
        string sDocumentID = Request.Params["did"];
        if (string.IsNullOrEmpty(sDocumentID) == false)
        {   
            m_sParam = m_sParam + "did=" + sDocumentID;
            sConjunct = "&";
        }

        string sMarkupID = Request.Params["mid"];
        if (string.IsNullOrEmpty(sMarkupID) == false)
        {
            m_sParam = m_sParam + sConjunct + "mid=" + sMarkupID;
            sConjunct = "&";
        }

        string sPrevID = Request.Params["prev"];
        if (string.IsNullOrEmpty(sPrevID) == false)
        {
            m_sParam = m_sParam + sConjunct + "prev=" + sPrevID;
            sConjunct = "&";
        }

        if (string.IsNullOrEmpty(m_sParam) == false)
        {
            m_sParam = "?" + m_sParam;
        }
    }

    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // A missing value counts as off, so the first click turns the search panel on; later
        // clicks flip between 1 and 0.
        if (Session["docMarkupListSearch"] == null)
        {
            Session["docMarkupListSearch"] = 1;
        }
        else 
        {
            int val = (int)Session["docMarkupListSearch"];
            if (val == 0)
            {
                Session["docMarkupListSearch"] = 1;
            }
            else
            {
                Session["docMarkupListSearch"] = 0;
            }
        }

        Response.Redirect("DocumentDetails.aspx" + this.m_sParam, true);
    }

   

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("DocumentDetails.aspx" + this.m_sParam, true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    { 
        Session["docMarkupListPage"] = 0;
        Response.Redirect("DocumentDetails.aspx" + this.m_sParam, true);
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    { 
        int page = 0;
        if (Session["docMarkupListPage"] != null)
        {
            page = (int)Session["docMarkupListPage"];
        }

        // Clamps so Prev never stores a negative page.
        if (page > 0)
        {
            page--;
        }

        Session["docMarkupListPage"] = page;
        Response.Redirect("DocumentDetails.aspx" + this.m_sParam, true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["docMarkupListPage"] != null)
        {
            page = (int)Session["docMarkupListPage"];
        }

        // Starts from page 0 when no page is stored, so the first Next goes to page 1.
        page++;
        Session["docMarkupListPage"] = page;
        Response.Redirect("DocumentDetails.aspx" + this.m_sParam, true);
    }

    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int lastPage = 0;
        if (Session["docMarkupListPageCount"] != null)
        {
            lastPage = (int)Session["docMarkupListPageCount"];
        }        
        
        // Without a known page count the click is ignored and no redirect happens.
        if (lastPage == 0)
        {
            return; // dont know anything
        }
                
        // For example, 3 pages store index 2.
        lastPage--; // set page to 1 less than the page count (since pages are zero based);

        Session["docMarkupListPage"] = lastPage;
        Response.Redirect("DocumentDetails.aspx" + this.m_sParam, true);
    }
}
