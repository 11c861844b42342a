/*
 * Paging and search bar for the markup list. Its properties hand out the labels and buttons so
 * that the list control can set the range text and hide buttons. Each click handler changes one
 * session entry, the page number or the search flag, and then redirects to MarkupList.aspx, which
 * rebinds from the session as a first load. Last relies on the page count that the list's paging
 * stores under markupListPageCount.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;

public partial class Controls_markuplistheader : System.Web.UI.UserControl
{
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

    /// <summary>
    /// Shows or hides the range, the count, the "of" label and all four paging buttons together;
    /// the search button is not affected.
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
    /// Toggles the search flag between 1 and 0. A missing flag counts as off and turns search on.
    /// </summary>
    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        if (Session["markupListSearch"] == null)
        {
            Session["markupListSearch"] = 1;
        }
        else
        {
            int searching = (int)Session["markupListSearch"];

            if (searching == 0)
            {
                Session["markupListSearch"] = 1;
            }
            else
            {
                Session["markupListSearch"] = 0;
            }
        }

        Response.Redirect("MarkupList.aspx", true);
    }


    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("MarkupList.aspx", true);
    }


    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["markupListPage"] = 0;
        Response.Redirect("MarkupList.aspx", true);
    }


    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int page = 0;

        if (Session["markupListPage"] != null)
        {
            page = (int)Session["markupListPage"];
        }

        // Never goes below page 0.
        if (page > 0) page--;

        Session["markupListPage"] = page;
        Response.Redirect("MarkupList.aspx", true);
    }


    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int page = 0;

        if (Session["markupListPage"] != null)
        {
            page = (int)Session["markupListPage"];
        }

        // There is no upper limit here. The list header hides Next on the final page, which keeps
        // this from running past the end.
        Session["markupListPage"] = page + 1;
        Response.Redirect("MarkupList.aspx", true);
    }


    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int totalPageCount = 0;

        if (Session["markupListPageCount"] != null)
        {
            totalPageCount = (int)Session["markupListPageCount"];
        }

        // With no stored count, or a count of 0, the click does nothing and does not redirect.
        if (totalPageCount == 0) return;

        // Pages are zero-based, so the last page is the count minus one.
        Session["markupListPage"] = totalPageCount - 1;

        Response.Redirect("MarkupList.aspx", true);
    }
}
