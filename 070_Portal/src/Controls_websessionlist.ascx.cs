/*
 * Sets SqlDataSource1's connection string from the cached Settings on every load, postbacks
 * included.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio;

public partial class Controls_websessionlist : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Settings settings = Settings.GetFromCache();
        SqlDataSource1.ConnectionString = settings.ConnectionString;
    }
}
