/*
 * Header control for the email list page. It exposes its paging labels and link buttons to the
 * host page. Each click handler changes values in the session and then redirects to
 * EmailList.aspx. The page index in Session["emailListPage"] is zero-based, and this control only
 * reads Session["emailListPageCount"]. The resend button raises Notify with the command "resend"
 * before it redirects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_emaillistheader : System.Web.UI.UserControl
{
    public delegate void DelegateNotify(object sender, CommandEventArgs args);
    public event DelegateNotify Notify;

    public Label PageSelection
    {
        get { return (lblPageSelection); }
    }
    public Label PageSelectionItemCount
    {
        get { return (lblPageSelectionItemCount); }
    }
    public LinkButton ButtonFirst
    {
        get { return (lnkButtonFirst); }
    }
    public LinkButton ButtonPrev
    {
        get { return (lnkButtonPrev); }
    }
    public LinkButton ButtonNext
    {
        get { return (lnkButtonNext); }
    }
    public LinkButton ButtonLast
    {
        get { return (lnkButtonLast); }
    }
    public LinkButton ButtonSearch
    {
        get { return (lnkButtonSearch); }
    }

    /// <summary>
    /// Shows or hides all paging elements together, including the "of" label, which has no
    /// accessor; the search button is left as it is.
    /// </summary>
    public void ShowPaging(bool show)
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
    /// <summary>
    /// A missing value counts as off, so the first click stores 1; after that each click flips
    /// between 1 and 0, for example null → 1 → 0 → 1.
    /// </summary>
    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        if (Session["emailListSearch"] == null)
        {
            Session["emailListSearch"] = 1;
        }
        else
        {
            int v = (int)Session["emailListSearch"];

            if (v == 0)
            {
                Session["emailListSearch"] = 1;
            }
            else
            {
                Session["emailListSearch"] = 0;
            }
        }
        // Passing true ends the response, so no code after this runs.
        Response.Redirect("EmailList.aspx", true);
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("EmailList.aspx", true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["emailListPage"] = 0;

        Response.Redirect("EmailList.aspx", true);

    }

    /// <summary>
    /// A missing page counts as page 0, and the index never drops below 0, so Prev on page 0 stores
    /// 0 again.
    /// </summary>
    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["emailListPage"] != null)
            page = (int)Session["emailListPage"];

        if (page > 0)
            page--;

        Session["emailListPage"] = page;

        Response.Redirect("EmailList.aspx", true);
    }

    /// <summary>
    /// No upper bound is applied here; on page 4, Next stores 5 whatever the page count is.
    /// </summary>
    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["emailListPage"] != null)
            page = (int)Session["emailListPage"];

        page = page + 1;

        Session["emailListPage"] = page;
        Response.Redirect("EmailList.aspx", true);
    }

    /// <summary>
    /// Jumps to the last zero-based index, so a count of 5 stores page 4; with a missing or zero
    /// count it returns without changing the page or redirecting.
    /// </summary>
    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {

        int pagecount = 0;
        if (Session["emailListPageCount"] != null)
            pagecount = (int)Session["emailListPageCount"];

        if (pagecount == 0)
            return;

        Session["emailListPage"] = pagecount - 1;

        Response.Redirect("EmailList.aspx", true);
    }

    protected void resendButton_Click(object sender, EventArgs e)
    {
        // Subscribers run synchronously here, so their work finishes before the redirect ends the
        // response.
        OnNotify("resend");
        Response.Redirect("EmailList.aspx", true);
    }

    private void OnNotify(string command)
    {
        // Notify is null when nobody has subscribed; the args carry only the command name, with a
        // null argument.
        if (Notify != null)
            Notify(this, new CommandEventArgs(command, null));
    }

}
