/*
 * Lists the signed-in user's own sessions and adds a client script so that clicking a row opens
 * SessionDetails.aspx for that row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.WebControls;

public partial class UserSessionList : Mirilix.Studio.Portal.StudioPortalPage
{
    /// <summary>
    /// Clicks on INPUT elements are ignored. The script looks for the TR at most two levels up from
    /// the target, reads its mid attribute, navigates, and asks the parent window to resize the
    /// TabbedPanel frame.
    /// </summary>
    readonly string _Script = @"<script type='text/javascript'>
            function itemclicked(param, event)
            {
                event = event || window.event;
                var target = event.srcElement || event.target;
                if (target.tagName == 'INPUT')
                    return;

                var tr = target;
                if (tr.tagName != 'TR')
                    tr = target.parentNode;

                if (tr.tagName != 'TR')
                    tr = target.parentNode.parentNode;

                var mid = tr.getAttribute('mid');

                var url = 'SessionDetails.aspx?mid=' + mid;
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected void Page_Load(object sender, EventArgs e)
    {
        LoggedInCheck();
    }

    /// <summary>
    /// The script block is registered under a fixed key, so it is emitted once per page.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "selectItem.js", _Script);
    }

}
