/*
 * Header bar for the document list. It exposes its paging labels and buttons so a host control can
 * fill them in and hide them, and it turns each click into a session change followed by a redirect
 * back to DocumentList.aspx. The page index lives in Session["documentListPage"] and is zero
 * based. The search toggle lives in Session["documentListSearch"] as 1 or 0, and the Last button
 * reads Session["documentListPageCount"]. Because every handler redirects, the list page loads as
 * a fresh request and rebuilds itself from those session values, while deletion is left to whoever
 * subscribes to Notify.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Data;

public partial class Controls_documentlistheader : System.Web.UI.UserControl
{
    /// <summary>
    /// Subscribers read the requested action from CommandEventArgs.CommandName, for example "del"
    /// from deleteButton_Click.
    /// </summary>
    public delegate void DelegateNotify(object sender, CommandEventArgs args);
    public event DelegateNotify Notify;
    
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
    /// Hides or shows every paging piece together, including the "of" label, so a host can drop the
    /// whole group in one call.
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
        
    }

    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // A missing value counts as "search off", so the first click turns the search panel on,
        // and each later click flips between 1 and 0.
        if (Session["documentListSearch"] == null)
        {
            Session["documentListSearch"] = 1;
        }
        else 
        {
            int val = (int)Session["documentListSearch"];
            if (val == 0)
            {
                Session["documentListSearch"] = 1;
            }
            else
            {
                Session["documentListSearch"] = 0;
            }
        }

        Response.Redirect("DocumentList.aspx", true);
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("DocumentList.aspx", true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    { 
        Session["documentListPage"] = 0;
        Response.Redirect("DocumentList.aspx", true);
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    { 
        int page = 0;
        if (Session["documentListPage"] != null)
        {
            page = (int)Session["documentListPage"];
        }

        // Clamps at zero, so Prev on the first page keeps page 0 instead of storing -1.
        if (page > 0)
        {
            page--;
        }

        Session["documentListPage"] = page;
        Response.Redirect("DocumentList.aspx", true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["documentListPage"] != null)
        {
            page = (int)Session["documentListPage"];
        }

        page++;
        Session["documentListPage"] = page;
        Response.Redirect("DocumentList.aspx", true);
    }

    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int lastPage = 0;
        if (Session["documentListPageCount"] != null)
        {
            lastPage = (int)Session["documentListPageCount"];
        }        
        
        // With no stored page count, or a count of zero, there is no valid last page, so the click
        // does nothing and no redirect happens.
        if (lastPage == 0)
        {
            return; // dont know anything
        }
                
        // For example, a count of 4 pages stores page index 3.
        lastPage--; // set page to 1 less than the page count (since pages are zero based);

        Session["documentListPage"] = lastPage;
        Response.Redirect("DocumentList.aspx", true);
    }
    
    protected void deleteButton_Click(object sender, EventArgs e)
    {
        string command = "del";
        // Subscribers run synchronously inside this call, so their work is finished before the
        // redirect below ends the response.
        OnNotify(command);

        Response.Redirect("DocumentList.aspx", true);
    }

    private void OnNotify(string command)
    {
        if (Notify != null)
        {
            // sender is the object to have raised the event 
            Notify(this, new CommandEventArgs(command, null));
        }
    }


}
