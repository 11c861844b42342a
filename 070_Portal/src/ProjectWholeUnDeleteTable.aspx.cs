/*
 * Page that runs AdminCheck on each load and hosts the projectwholeundeletetable control. At
 * pre-render it registers a script that turns clicks on table rows into navigation to the
 * document's details page.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Portal;

public class ProjectWholeUnDeleteTable : StudioPortalPage
{
    protected HtmlForm form1;
    protected Controls_projectwholeundeletetable projectwholeundeletetable;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }

    protected override void OnPreRender(EventArgs e)
    {
        // The key "selectItem.js" with the Page type means the script block is emitted only once
        // per page.
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "selectItem.js", this._Script);
    }

    #region javascripts functions

    /// <summary>
    /// itemclicked ignores clicks on INPUT elements and climbs at most two levels to reach the TR.
    /// For example, a span inside a td reaches the row through parentNode.parentNode. It reads the
    /// row's did attribute (-1 when absent), opens DocumentDetails.aspx?did=..., then calls
    /// bbSetFrameSize('TabbedPanel') on the parent window.
    /// </summary>
    private readonly string _Script =
        @"<script type='text/javascript'>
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

                var did = tr.getAttribute('did');
                if (did == null) did = -1;
                var url = 'DocumentDetails.aspx?did=' + did;
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    #endregion
}
