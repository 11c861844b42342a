/*
 * Paging bar for the session chat list. It exposes its labels and link buttons to the parent
 * control, which sets their text and hides buttons, while its own click handlers move the page
 * stored in Session["scListPage"]. Each handler ends by redirecting to SessionDetails.aspx with
 * the same mid and prev parameters, so the chat grid rebinds on a fresh GET at the new page.
 * Page_Load captures mid and prev before any click handler runs, and Redirect depends on those
 * values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Controls_sessionchatheader : System.Web.UI.UserControl
{
  public string m_sSessionID = string.Empty;
  public string m_sPrev = string.Empty;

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

  /// <summary>
  /// Also hides the "of" label, which has no property accessor.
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
    m_sSessionID = Request.Params["mid"];
    m_sPrev = Request.Params["prev"];
  }

  protected void lnkButtonRefresh_Click( object sender, EventArgs e )
  {
    Redirect();
  }

  protected void lnkButtonFirst_Click( object sender, EventArgs e )
  {
    Session["scListPage"] = 0;
    Redirect();
  }

  protected void lnkButtonPrev_Click( object sender, EventArgs e )
  {
    int currentPage = 0;
    if (Session["scListPage"] != null)
    {
      currentPage = (int)Session["scListPage"];
    }
    // Prev never goes below page 0.
    if( currentPage > 0 )
      currentPage--;

    Session["scListPage"] = currentPage;
    Redirect();
  }

  protected void lnkButtonNext_Click( object sender, EventArgs e )
  {
    int currentPage = 0;
    if (Session["scListPage"] != null)
    {
      currentPage = (int)Session["scListPage"];
    }
    // A missing page counts as 0, so Next from an unset state moves to page 1.
    currentPage += 1;

    Session["scListPage"] = currentPage;
    Redirect();
  }

  protected void lnkButtonLast_Click( object sender, EventArgs e )
  {
    int pageCount = 0;
    if (Session["scListPageCount"] != null)
    {
      pageCount = (int)Session["scListPageCount"];
    }
    // With no stored page count, Last does nothing and no redirect happens. Otherwise it jumps to
    // the zero-based last page, so 4 pages gives page 3.
    if( pageCount == 0 )
      return;

    Session["scListPage"] = pageCount - 1;
    Redirect();
  }

  protected void Redirect()
  {
    string postFix = string.Empty;
    if ( !string.IsNullOrEmpty( m_sPrev ) )
    {
      // prev is URL-encoded so that it survives as a single query value.
      postFix = "&prev=" + HttpUtility.UrlEncode(m_sPrev);
    }

    Response.Redirect("SessionDetails.aspx?mid=" + m_sSessionID + postFix, true);
  }
}
