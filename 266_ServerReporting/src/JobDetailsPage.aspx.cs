/*
 * Hosts the JobDetails control from the designer part; Page_Load is empty, so all behaviour lives
 * in that control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ServerReporting
{
	/// <summary>
	/// Summary description for JobDetailsPage.
	/// </summary>
	public partial class JobDetailsPage : System.Web.UI.Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
