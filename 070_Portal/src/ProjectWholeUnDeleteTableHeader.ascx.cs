/*
 * Header bar for the whole-project undelete table. Its link buttons change paging and search
 * values held in Session, then redirect to ProjectWholeUnDeleteTable.aspx. The current page is
 * zero-based under projectWholeUnDeleteTablePage, and the page count is read from
 * projectWholeUnDeleteTablePageCount. projectWholeUnDeleteTableSearch flips between 1 and 0. The
 * properties hand the paging controls to the host, and ShowPaging shows or hides them together.
 */
using System;
using System.Web.UI.WebControls;
using Mirilix.Studio.Portal;

public class Controls_projectwholeundeletetableheader : System.Web.UI.UserControl
{
    public delegate void DelegateNotify(object sender, CommandEventArgs args);

    protected LinkButton lnkButtonSearch;
    protected LinkButton lnkButtonRefresh;
    protected LinkButton lnkButtonFirst;
    protected LinkButton lnkButtonPrev;
    protected Label lblPageSelection;
    protected Label lblOf;
    protected Label lblPageSelectionItemCount;
    protected LinkButton lnkButtonNext;
    protected LinkButton lnkButtonLast;

    #region event handlers

    public event DelegateNotify Notify;

    /// <summary>
    /// Raises Notify with the command as CommandName and a null argument, and does nothing when no
    /// handler is attached.
    /// </summary>
    private void OnNotify(string command)
    {
        if (Notify != null)
            Notify(this, new CommandEventArgs(command, null));
    }


    #endregion

    #region properties

    public Label PageSelection
    {
        get { return lblPageSelection; }
    }
    public Label PageSelectionItemCount
    {
        get { return lblPageSelectionItemCount; }
    }
    public LinkButton ButtonFirst
    {
        get { return lnkButtonFirst; }
    }
    public LinkButton ButtonPrev
    {
        get { return lnkButtonPrev; }
    }
    public LinkButton ButtonNext
    {
        get { return lnkButtonNext; }
    }
    public LinkButton ButtonLast
    {
        get { return lnkButtonLast; }
    }
    public LinkButton ButtonSearch
    {
        get { return lnkButtonSearch; }
    }

    #endregion

    /// <summary>
    /// The search and refresh buttons are not touched here, so they keep their own visibility.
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

    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // A missing flag becomes 1; otherwise a stored 0 becomes 1 and any other value becomes 0.
        if (Session["projectWholeUnDeleteTableSearch"] == null)
        {
            Session["projectWholeUnDeleteTableSearch"] = 1;
        }
        else
        {
            int searchTable = (int)Session["projectWholeUnDeleteTableSearch"];
            if (searchTable == 0)
                Session["projectWholeUnDeleteTableSearch"] = 1;
            else
                Session["projectWholeUnDeleteTableSearch"] = 0;
        }
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["projectWholeUnDeleteTablePage"] = 0;
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["projectWholeUnDeleteTablePage"] != null)
            page = (int)Session["projectWholeUnDeleteTablePage"];
        // Stays at zero, so Prev on page 0 keeps page 0.
        if (page > 0)
            --page;

        Session["projectWholeUnDeleteTablePage"] = page;
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["projectWholeUnDeleteTablePage"] != null)
            page = (int)Session["projectWholeUnDeleteTablePage"];

        // A missing page counts as 0, so the first Next stores 1, and a stored 4 becomes 5; the
        // page count is not consulted here.
        Session["projectWholeUnDeleteTablePage"] = ++page;
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }

    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int pageCount = 0;
        if (Session["projectWholeUnDeleteTablePageCount"] != null)
            pageCount = (int)Session["projectWholeUnDeleteTablePageCount"];

        // A missing or zero count means there is no last page, so nothing is stored and no
        // redirect happens.
        if (pageCount == 0)
            return;

        // Pages are zero-based, so a count of 3 stores page 2.
        Session["projectWholeUnDeleteTablePage"] = pageCount - 1;
        Response.Redirect("ProjectWholeUnDeleteTable.aspx", true);
    }
}
