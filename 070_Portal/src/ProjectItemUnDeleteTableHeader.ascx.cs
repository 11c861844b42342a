/*
 * A header control for the undelete table page, with search, refresh and paging link buttons. Each
 * click handler changes nothing on the page itself: it writes a flag or page index into session
 * state, then calls Response.Redirect with endResponse true to reload
 * ProjectItemUnDeleteTable.aspx, which rebuilds the table from those session values. The Last
 * button relies on the page count being stored in session under
 * "projectItemUnDeleteTablePageCount" beforehand. The properties expose the paging labels and
 * buttons so the hosting page can set their text and state.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class Controls_projectitemundeletetableheader : UserControl
{
	#region Controls

	protected LinkButton lnkButtonSearch;
	protected LinkButton lnkButtonRefresh;
	protected LinkButton lnkButtonFirst;
	protected LinkButton lnkButtonPrev;
	protected Label lblPageSelection;
	protected Label lblOf;
	protected Label lblPageSelectionItemCount;
	protected LinkButton lnkButtonNext;
	protected LinkButton lnkButtonLast;

	#endregion

	#region Delegate

	public delegate void DelegateNotify(object sender, CommandEventArgs args);

	public event DelegateNotify Notify;

	#endregion

	#region Public Property

	public Label PageSelection
	{
		get
		{
			return this.lblPageSelection;
		}
	}

	public Label PageSelectionItemCount
	{
		get
		{
			return this.lblPageSelectionItemCount;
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


	#endregion

	#region Public Function

	/// <summary>
	/// Shows or hides every paging label and button as one group; the search and refresh buttons
	/// are left visible either way.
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

	#endregion

	#region Event
		
protected void Page_Load(object sender, EventArgs e)
	{

	}

	/// <summary>
	/// Flips the search-panel flag: a missing value or 0 becomes 1, and any other integer becomes
	/// 0, so the first click opens the panel and the next one closes it. A non-integer stored under
	/// this key would make the cast throw.
	/// </summary>
	protected void lnkButtonSearch_Click(object sender, EventArgs e)
	{
		if( Session["projectItemUnDeleteTableSearch"] == null )
		{
			Session["projectItemUnDeleteTableSearch"] = 1;
		}
		else
		{
			int searchMode = (int) Session["projectItemUnDeleteTableSearch"];
			if( searchMode == 0 )
			{
				Session["projectItemUnDeleteTableSearch"] = 1;
			}
			else
			{
				Session["projectItemUnDeleteTableSearch"] = 0;
			}
		}
		Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}

	/// <summary>
	/// Reloads the table page without touching session state, so it re-runs the query with the
	/// current page and search values.
	/// </summary>
	protected void lnkButtonRefresh_Click(object sender, EventArgs e)
	{
		Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}

	/*
	 * Saved "page number" to a session variable
	 */
	protected void lnkButtonFirst_Click(object sender, EventArgs e)
	{
		Session["projectItemUnDeleteTablePage"] = 0;
		Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}


	/// <summary>
	/// A missing page index counts as 0, and the index stops at 0: 3 becomes 2, while 0 stays 0.
	/// </summary>
	protected void lnkButtonPrev_Click(object sender, EventArgs e)
	{
		int page_index = 0;
		if( Session["projectItemUnDeleteTablePage"] != null )
		{
			page_index = (int) Session["projectItemUnDeleteTablePage"];
		}

		if( page_index > 0 )
		{
			page_index--;
		}
		Session["projectItemUnDeleteTablePage"] = page_index;
		Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}


	/// <summary>
	/// Increments without checking the page count: index 4 becomes 5 even if only 5 pages exist, so
	/// the table page has to handle an index past the end.
	/// </summary>
	protected void lnkButtonNext_Click(object sender, EventArgs e)
	{
		int page_index = 0;
		if( Session["projectItemUnDeleteTablePage"] != null )
		{
			page_index = (int) Session["projectItemUnDeleteTablePage"];
		}
		Session["projectItemUnDeleteTablePage"] = page_index + 1;
		Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}


	/// <summary>
	/// With a missing or zero page count the handler returns without redirecting, so nothing
	/// changes; with a count of 5 the index is set to 4, the last zero-based page.
	/// </summary>
	protected void lnkButtonLast_Click(object sender, EventArgs e)
	{
		int page_count = 0;
		if( Session["projectItemUnDeleteTablePageCount"] != null )
		{
			page_count = (int) Session["projectItemUnDeleteTablePageCount"];
		}
		if( page_count == 0 )
		{
			return;
		}
		Session["projectItemUnDeleteTablePage"] = page_count - 1;
		Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}

	#endregion

	#region Function
	private void OnNotify(string command)
	{
		// Copying the event to a local makes the null check and the call use the same delegate,
		// even if a handler is removed in between.
		DelegateNotify handler = this.Notify;
		if(handler != null)
		{
			handler(this, new CommandEventArgs(command, null));
		}
	}
	#endregion
}
