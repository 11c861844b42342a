/*
 * Reusable paging and search-toggle header whose session keys and redirect page are set by the
 * host page, a configurable form of the attendee list header. The keys default to
 * "headerSessionPage", "headerSessionPageCount" and "headerSessionSearch". A host can assign its
 * own keys so its page and search state stay apart from other users of this control. Each click
 * handler updates the state under these keys and redirects to AspxRedirect, where the host reads
 * it back.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Controls_header : System.Web.UI.UserControl
{
    /// <summary>
    /// Starts empty, so the host must set AspxRedirect before any click handler redirects.
    /// </summary>
    protected string aspxRedirect = String.Empty;

    protected string headerSessionPage = "headerSessionPage";

    protected string headerSessionPageCount = "headerSessionPageCount";

    protected string headerSessionSearch = "headerSessionSearch";

    public string AspxRedirect
    {
        get
        {
            return aspxRedirect;
        }
        set
        {
            aspxRedirect = value;
        }
    }

    public string HeaderSessionPage
    {
        get
        {
            return headerSessionPage;
        }
        set
        {
            headerSessionPage = value;
        }
    }

    public string HeaderSessionPageCount
    {
        get
        {
            return headerSessionPageCount;
        }
        set
        {
            headerSessionPageCount = value;
        }
    }

    public string HeaderSessionSearch
    {
        get
        {
            return headerSessionSearch;
        }
        set
        {
            headerSessionSearch = value;
        }
    }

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
    /// Sets every paging element to the same visibility, including the "of" label, which has no
    /// public accessor; the search button is not changed.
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

    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // A missing flag or a stored 0 turns search on, and any other value turns it off; the key
        // must hold a boxed Int32.
        if (Session[HeaderSessionSearch] == null)
        {
            Session[HeaderSessionSearch] = 1;
        }
        else
        {
            Int32 state = (Int32)Session[HeaderSessionSearch];
            if (state == 0)
            {
                Session[HeaderSessionSearch] = 1;
            }
            else
            {
                Session[HeaderSessionSearch] = 0;
            }
        }
        // Passing true ends the current response, so no code after the redirect runs.
        Response.Redirect(AspxRedirect, true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        // Pages are zero-based, so 0 is the first page.
        Session[HeaderSessionPage] = 0;
        Response.Redirect(AspxRedirect, true);
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        Int32 page = 0;
        if (Session[HeaderSessionPage] != null)
        {
            page = (Int32)Session[HeaderSessionPage];
        }
        // Never goes below zero: page 0 stays 0 and page 2 becomes 1.
        if (page > 0)
        {
            page--;
        }
        Session[HeaderSessionPage] = page;
        Response.Redirect(AspxRedirect, true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        Int32 page = 0;
        if (Session[HeaderSessionPage] != null)
        {
            page = (Int32)Session[HeaderSessionPage];
        }
        // Adds one to the stored page, starting from 0 when none is stored.
        Session[HeaderSessionPage] = page + 1;
        Response.Redirect(AspxRedirect, true);
    }

    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        Int32 pageCount = 0;
        if (Session[HeaderSessionPageCount] != null)
        {
            pageCount = (Int32)Session[HeaderSessionPageCount];
        }
        // Without a stored page count the click is ignored and no redirect happens.
        if (pageCount == 0)
        {
            return;
        }
        // Pages are zero-based, so a count of 8 stores page 7.
        Session[HeaderSessionPage] = pageCount - 1;
        Response.Redirect(AspxRedirect, true);
    }

    #endregion
}
