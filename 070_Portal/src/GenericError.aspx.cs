/*
 * Page whose load handler is empty, so it runs no server logic of its own.
 */
using System;

public partial class GenericError : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
