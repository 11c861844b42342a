/*
 * Container control whose Page_Load is empty; it adds no behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_emailtemplates : System.Web.UI.UserControl
{

    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
