/*
 * A user control with two buttons, each redirecting to its own page:
 * ProjectWholeUnDeleteTable.aspx or ProjectItemUnDeleteTable.aspx; its load handler does nothing.
 */
using System;

namespace Mirilix.Studio.Portal 
{

	public partial class Controls_projectundeletelander : System.Web.UI.UserControl {

		protected void Page_Load(object sender, EventArgs e) { 

	   }
		protected void cmdProjectWholeUnDelete_Click(object sender, EventArgs e){
      Response.Redirect("ProjectWholeUnDeleteTable.aspx");
    }
    protected void cmdProjectItemUnDelete_Click(object sender, EventArgs e){
      Response.Redirect("ProjectItemUnDeleteTable.aspx");
    }
  }
}
