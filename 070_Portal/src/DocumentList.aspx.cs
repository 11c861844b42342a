/*
 * Admin-checked document list page that injects a click handler for its rows on every render.
 */
using System;
using System.Web.UI;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Portal;

public partial class DocumentList : StudioPortalPage
{
    /// <summary>
    /// Clicks on INPUT elements are ignored. Otherwise the script climbs at most two parents to
    /// reach the row, reads its did attribute (-1 if absent), opens DocumentDetails.aspx for it and
    /// calls bbSetFrameSize on the parent window.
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

                var did = tr.getAttribute('did');
                if (did == null) did = -1;
                var url = 'DocumentDetails.aspx?did=' + did;
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }    

    protected override void OnPreRender(EventArgs e)
    {
        // The block is keyed by type and name, so registering it again within one request emits it
        // only once.
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "selectItem.js", _Script);
    }    
}
